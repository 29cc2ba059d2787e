/*
 * Maps one row of table SYS_DMS_FPTD to an entity with a parent key of type FPCP, an external file
 * identifier, an error note and a retry counter. Each of its four nullable date fields is tied by
 * attributes to a status code. The transition attributes allow these moves: from no status to
 * SELEC, from SELEC to IELIM, from IELIM to FELIM or EELIM, and from EELIM back to IELIM. The
 * status hook override raises the retry counter on an IELIM to EELIM move and then hands on to the
 * base implementation.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.BMS.Classes;
using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Core.Modules.ORG.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;

//  [tweak:ONLYINCLUDE_97443,65420]
namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_FPTD")]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-FPTD")]
    public class FPTD : BoundEntity
    {
        [FieldBinding("IDFPCP___UID", null, false, false, "Id Canale di Pubblicazione")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(FPCP))]
        [PartNumber("XN1396FD")]
        public string IDFPCP_UID;

        [FieldBinding("DTSELEZ__DTR", "GETDATE()", false, false, "Data di selezione")]
        [FieldRuleDate("DTR", true, 0)]
        [PartNumber("WN4396FD")]
        [FieldStatusBinding("Selezionato", "SELEC")]
        [FieldStatusTransition(null, 10, "Seleziona")]
        public Nullable<DateTime> DTSELEZ_DTR;

        [FieldBinding("DTFINELI_DTC", null, true, false, "Data Fine Eliminazione")]
        [FieldRuleDate(0, 3155378112000000000L, true, false)]
        [PartNumber("WN6396FD")]
        [FieldStatusBinding("Eliminazione Terminata", "FELIM")]
        [FieldStatusTransition("IELIM", 10, "Termina Eliminazione")]
        public Nullable<DateTime> DTFINELI_DTC;

        /// <summary>
        /// IELIM can be entered from SELEC or, as a retry, from EELIM, and the two transitions
        /// carry different numbers, 10 and 20.
        /// </summary>
        [FieldBinding("DTINIELI_DTC", null, true, false, "Data Inizio Eliminazione")]
        [FieldRuleDate(0, 3155378112000000000L, true, false)]
        [PartNumber("WN7396FD")]
        [FieldStatusBinding("Eliminazione iniziata", "IELIM")]
        [FieldStatusTransition("SELEC", 10, "Inizia Eliminazione")]
        [FieldStatusTransition("EELIM", 20, "Riprova Eliminazione")]
        public Nullable<DateTime> DTINIELI_DTC;

        [FieldBinding("DTERRELI_DTC", null, true, false, "Data Errore Eliminazione")]
        [FieldRuleDate(0, 3155378112000000000L, true, false)]
        [PartNumber("WN8396FD")]
        [FieldStatusBinding("Eliminazione con errore", "EELIM")]
        [FieldStatusTransition("IELIM", 10, "Errore di eliminazione")]
        public Nullable<DateTime> DTERRELI_DTC;

        [FieldBinding("ERRNOTA__TXX", null, true, false, "Nota Errore")]
        [FieldRuleString("TXX", false)]
        [PartNumber("WN9396FD")]
        public string ERRNOTA_TXX;

        /// <summary>
        /// Raised only by the status hook below, on each IELIM to EELIM move; for example the
        /// sequence SELEC, IELIM, EELIM, IELIM, EELIM adds 2 to it.
        /// </summary>
        [FieldBinding("NUMRETRY_ING", null, true, false, "Numero Retry")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("XN0396FD")]
        public long NUMRETRY_ING;

        [FieldBinding("IDFILECP_TXG", null, false, false, "Identificativo File presso il provider esterno")]
        [FieldRuleString("TXG", true)]
        [PartNumber("XN2396FD")]
        public string IDFILECP_TXG;

        protected override bool OnAfterSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string thePreviousNativeStatusCode, object theCustomData, out ErrorMessage theErrorMessage)
        {
            //	this implements the method OnAfterSetNativeStatus of the BoundEntity
            //	it sets some fields if some status become the current one

            try
            {
                // Codes are upper-cased so the match ignores case; a null previous code (first
                // SELEC) is treated as empty and does not match.
                if ((thePreviousNativeStatusCode ?? "").ToUpper() + "-" + theCurrentNativeStatusCode.ToUpper() == "IELIM-EELIM")
                {
                    // The increment happens before the base call, so the base logic runs with the
                    // count already raised.
                    NUMRETRY_ING++;
                }

                return base.OnAfterSetNativeStatus(theSqlTransaction, theCurrentNativeStatusCode, thePreviousNativeStatusCode, theCustomData, out theErrorMessage);
            }
            catch (Exception e)
            {
                // Any exception becomes an ErrorMessage and a false result, so the out parameter
                // is set on every path. This includes one from the base call and one from calling
                // ToUpper on a null current code.
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
    }
}
