/*
 * Records that one office depends on another for a period set by start and end dates. Before both
 * insert and update, it calls the inherited CheckOverlapping with the two date column names and a
 * list holding IDUFFC___UID. A failure there stops the save before the base hook runs, and the
 * error comes back as false with an ErrorMessage.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    [TableBinding("SYS_SEC_UVER")]
    [ModelNumber("MSTSYS-PRJ-ERP-SEC-UVER")]
    public class UVER : BoundEntity
    {
        #region FIELDS
        [FieldBinding("IDUFFC___UID", null, false, true, "Id Ufficio"), FieldRuleString("UID", true), ParentBinding(typeof(UFFC)), PartNumber("YN8376JD")]
        public string IDUFFC_UID;
        /// <summary>
        /// Both office links point at UFFC: IDUFFC_UID is the dependent office and this field holds
        /// the office it depends on.
        /// </summary>
        [FieldBinding("IDUFFCDP_UID", null, false, true, "Id Ufficio da cui dipende"), FieldRuleString("UID", true), ParentBinding(typeof(UFFC)), PartNumber("EN8376KD")]
        public string IDUFFCDP_UID;
        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data Inizio"), FieldRuleDate(0, 3155378112000000000, false, true), PartNumber("YN9376JD")]
        public DateTime? DATAINIZ_DTC;
        [FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine"), FieldRuleDate(0, 3155378112000000000, false, true), PartNumber("ZN0376JD")]
        public DateTime? DATAFINE_DTC;


        #endregion FIELD

        #region METHODS
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            #region LOGIC

            try
            {
                // Verifichiamo che non ci siano sovrapposizioni con altri record che siano stati memorizzati sul db per il medesimo ufficio
                List<string> puvORDERS = new List<string>();
                // IDUFFC___UID is the only column listed. IDUFFCDP_UID is not passed, so the
                // parent office is not among the arguments given to the check.
                puvORDERS.Add("IDUFFC___UID");

                if (!CheckOverlapping(theSqlTransaction, "DATAINIZ_DTC", "DATAFINE_DTC", puvORDERS, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

            #endregion LOGIC
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            #region LOGIC

            try
            {
                // Verifichiamo che non ci siano sovrapposizioni con altri record che siano stati memorizzati sul db per il medesimo ufficio
                List<string> puvORDERS = new List<string>();
                // Update repeats the check with the same arguments as create, so an edited date or
                // office goes through the same check as a new record.
                puvORDERS.Add("IDUFFC___UID");

                if (!CheckOverlapping(theSqlTransaction, "DATAINIZ_DTC", "DATAFINE_DTC", puvORDERS, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

            #endregion LOGIC
        }
        #endregion METHODS
    }
}
