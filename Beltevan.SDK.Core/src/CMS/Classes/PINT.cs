using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
    /// <summary>
    /// PIN verification transaction (MDL_CMS_PINT), the PIN counterpart of SEC's OTPT: opened for an account on
    /// behalf of a record (RECO) with a code naming what it verifies. Reaching COMPL or ANNUL calls the record's
    /// entity back (TELNEREX_PINVerificationSucceed / TELNEREX_PINVerificationFails).
    /// </summary>
    [TableBinding("MDL_CMS_PINT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CMS-PINT")]
    public class PINT : BoundEntity
    {
        /// <summary>
        /// The record the transaction verifies for; OnAfterSetNativeStatus notifies its entity.
        /// </summary>
        [FieldBinding("IDRECO___UID", null, false, false, "Id Entità")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RECO))]
        public string IDRECO_UID;

        /// <summary>
        /// The account whose PIN is verified.
        /// </summary>
        [FieldBinding("IDACCN___UID", null, false, false, "Id Account")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(ACCN))]
        public string IDACCN_UID;

        /// <summary>
        /// What the transaction verifies.
        /// </summary>
        [FieldBinding("CODICE___TXG", null, false, false, "Codice")]
        [FieldRuleString("TXG", true)]
        public string CODICE_TXG;

        [FieldBinding("DTCREAZ__DTR", "GETDATE()", false, false, "Data creazione")]
        [FieldRuleDate("DTR", true, 0)]
        [FieldStatusBinding("Transazione creata", "CREAT")]
        [FieldStatusTransition(null, 10, "Crea transazione")]
        public DateTime? DTCREAZ_DTR;

        /// <summary>
        /// Set in OnBeforeCreate from the database server clock.
        /// </summary>
        [FieldBinding("DTSCAD___DTC", null, false, false, "Data scadenza")]
        [FieldRuleDate(0, 3155378112000000000, true, true, 0)]
        public DateTime? DTSCAD_DTC;

        [FieldBinding("DTANNULL_DTC", null, true, true, "Data annullamento")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [FieldStatusBinding("Annullata", "ANNUL")]
        [FieldStatusTransition("CREAT", 20, "Annulla transazione")]
        public DateTime? DTANNULL_DTC;

        [FieldBinding("DTCOMPL__DTC", null, true, false, "Data completamento")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [FieldStatusBinding("Transazione completata", "COMPL")]
        [FieldStatusTransition("CREAT", 10, "Completa transazione")]
        public DateTime? DTCOMPL_DTC;

        /// <summary>
        /// The transaction expires 30 minutes after creation, by the database server clock (as OTPT).
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                DateTime? aDateTime = null;
                if (!SqlServerDriver.GetServerDate(out aDateTime, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                DTSCAD_DTC = aDateTime.Value.AddMinutes(30);
                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// On COMPL or ANNUL, calls the entity of the record back; on COMPL its result goes to theCustomData[0]
        /// (a string[]) when given.
        /// </summary>
        protected override bool OnAfterSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string thePreviousNativeStatusCode, object theCustomData, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (theCurrentNativeStatusCode == "COMPL" || theCurrentNativeStatusCode == "ANNUL")
                {
                    RECO aRECO = new RECO { ID_RGD = this.IDRECO_UID };
                    if (!aRECO.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    BoundEntity anEntity = null;
                    if (!aRECO.GetBoundEntityInstance(theSqlTransaction, out anEntity, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    object aResult = null;
                    if (theCurrentNativeStatusCode == "COMPL")
                    {
                        if (!anEntity.TELNEREX_PINVerificationSucceed(theSqlTransaction, this, out aResult, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if (aResult != null && theCustomData is string[])
                        {
                            ((string[])theCustomData)[0] = aResult.ToString();
                        }
                    }
                    else if (!anEntity.TELNEREX_PINVerificationFails(theSqlTransaction, this, out aResult, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }
    }
}
