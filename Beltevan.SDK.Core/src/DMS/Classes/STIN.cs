/*
 * Binds SYS_DMS_STIN, a row under an STDC document state holding an email address and flags for
 * processed, privacy exclusion and attaching the document file. Both methods run custom queries
 * through SqlServerDriver.ReadCustomTable without a transaction argument and return the resulting
 * DataTable. On failure the table is null and the message is rebuilt from the exception.
 */
using System;
using System.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.DMS.Queries;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_STIN", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-STIN")]
    public class STIN : BoundEntity
    {
        #region Fiels
        [FieldBinding("IDSTDC___UID", null, false, false, "Id Stato del Documento")]
        [PartNumber("UN7366XD")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(STDC))]
        public string IDSTDC_UID;
        [FieldBinding("EMAIL____EML", null, true, false, "Indirizzo Email")]
        [PartNumber("UN5366XD")]
        [FieldRuleString("EML", true)]
        public string EMAIL_EML;
        [FieldBinding("LAVORATO_SNG", null, true, false, "Lavorato")]
        [PartNumber("VN8366XD")]
        [FieldRuleBoolean("SNG", false)]
        public bool LAVORATO_SNG;
        [FieldBinding("ESCPRI___SNG", null, true, false, "Esclusione per motivi privacy")]
        [PartNumber("VN9366XD")]
        [FieldRuleBoolean("SNG", false)]
        public bool ESCPRI_SNG;
        [FieldBinding("ALLDOCUM_SNG", null, true, false, "Allega File Documento")]
        [PartNumber("UN4366XD")]
        [FieldRuleBoolean("SNG", false)]
        public bool ALLDOCUM_SNG;
        #endregion

        #region Public Methods

        /// <summary>
        /// The query is built with no data from this instance, so any instance, even an empty one,
        /// gives the same result.
        /// </summary>
        public bool GetInviiLavorabili(out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;

                if (!SqlServerDriver.ReadCustomTable(new GETINVIILAVORABILI(), out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException); theDataTable = null; return false;
            }
        }

        public bool GetMessaggiDaEliminare(out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;

                // Passes this record's ID_RGD as the query's INPUT_ID_INVIO value, so ID_RGD must
                // be set before the call.
                if (!SqlServerDriver.ReadCustomTable(new GETMESSAGGIDAELIMINAREINVIO() { INPUT_ID_INVIO = { Value = this.ID_RGD } }, out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Success clears theErrorMessage, whatever ReadCustomTable left in it.
                theErrorMessage = null; return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException); theDataTable = null; return false;
            }
        }
        #endregion
    }
}
