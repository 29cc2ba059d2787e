/*
 * Maps one row of table SYS_DMS_FPTP to an entity keyed to two parents, FPTR and FPCP, with an
 * error note and a retry counter. Each of its four nullable date fields is tied to a status code.
 * SELEC is entered from no status, IINVI from SELEC or from EINVI as a retry, and FINVI or EINVI
 * from IINVI. The status hook override counts each IINVI to EINVI move in NUMRETRY_ING, then
 * defers to the base implementation.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

//  [tweak:ONLYINCLUDE_65420]
namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_FPTP")]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-FPTP")]
    public class FPTP : BoundEntity
    {
        /// <summary>
        /// This is a parent key of type FPTR, the same class that PDOC reaches through its document
        /// key.
        /// </summary>
        [FieldBinding("IDFPTR___UID", null, false, false, "Id Puntatore al File")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(FPTR))]
        [PartNumber("AN9396ED")]
        public string IDFPTR_UID;

        [FieldBinding("IDFPCP___UID", null, false, false, "Id Canale di Pubblicazione")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(FPCP))]
        [PartNumber("BN0396ED")]
        public string IDFPCP_UID;

        [FieldBinding("ERRNOTA__TXX", null, true, false, "Nota Errore")]
        [FieldRuleString("TXX", false)]
        [PartNumber("BN1396ED")]
        public string ERRNOTA_TXX;

        /// <summary>
        /// Raised only on an IINVI to EINVI move; for example the sequence SELEC, IINVI, EINVI,
        /// IINVI, FINVI adds 1 to it.
        /// </summary>
        [FieldBinding("NUMRETRY_ING", null, true, false, "Numero Retry")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("BN2396ED")]
        public long NUMRETRY_ING;

        [FieldBinding("DTSELEZ__DTR", "GETDATE()", false, false, "Data di selezione")]
        [FieldRuleDate("DTR", true, 0)]
        [PartNumber("BN3396ED")]
        [FieldStatusBinding("Selezionato", "SELEC")]
        [FieldStatusTransition(null, 10, "Seleziona")]
        public Nullable<DateTime> DTSELEZ_DTR;

        /// <summary>
        /// Both SELEC and EINVI lead into IINVI, so a failed send can be started again; no
        /// attribute here lists FINVI as the source of a transition.
        /// </summary>
        [FieldBinding("DTINIINV_DTC", null, true, false, "Data Inizio Invio")]
        [FieldRuleDate(0, 3155378112000000000L, true, false)]
        [PartNumber("BN4396ED")]
        [FieldStatusBinding("Invio iniziato", "IINVI")]
        [FieldStatusTransition("SELEC", 10, "Inizia Invio")]
        [FieldStatusTransition("EINVI", 20, "Riprova Invio")]
        public Nullable<DateTime> DTINIINV_DTC;

        [FieldBinding("DTFININV_DTC", null, true, false, "Data Fine Invio")]
        [FieldRuleDate(0, 3155378112000000000L, true, false)]
        [PartNumber("BN5396ED")]
        [FieldStatusBinding("Invio Finito", "FINVI")]
        [FieldStatusTransition("IINVI", 10, "Finisci Invio")]
        public Nullable<DateTime> DTFININV_DTC;

        [FieldBinding("DTERRINV_DTC", null, true, false, "Data Errore Invio")]
        [FieldRuleDate(0, 3155378112000000000L, true, false)]
        [PartNumber("BN6396ED")]
        [FieldStatusBinding("Invio con errore", "EINVI")]
        [FieldStatusTransition("IINVI", 10, "Errore di invio")]
        public Nullable<DateTime> DTERRINV_DTC;

        protected override bool OnAfterSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string thePreviousNativeStatusCode, object theCustomData, out ErrorMessage theErrorMessage)
        {
            //	this implements the method OnAfterSetNativeStatus of the BoundEntity
            //	it sets some fields if some status become the current one

            try
            {
                // Case-insensitive match on the pair; a null previous code is treated as empty.
                if ((thePreviousNativeStatusCode ?? "").ToUpper() + "-" + theCurrentNativeStatusCode.ToUpper() == "IINVI-EINVI")
                {
                    // The count grows by one for each failed send, not for each retry.
                    NUMRETRY_ING++;
                }

                return base.OnAfterSetNativeStatus(theSqlTransaction, theCurrentNativeStatusCode, thePreviousNativeStatusCode, theCustomData, out theErrorMessage);
            }
            catch (Exception e)
            {
                // Exceptions from the upper-casing or from the base call are turned into an
                // ErrorMessage with a false result.
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
    }
}
