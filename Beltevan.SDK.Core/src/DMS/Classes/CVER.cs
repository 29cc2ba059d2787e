/*
 * Binds SYS_DMS_CVER, a verification under a parent CCOP that records error text and three
 * timestamps backing a status flow. The attributes map DTINIZIO_DTC to status INIZI, reached from
 * no status. DTTERMIN_DTC and DTERRORE_DTC map to TERMS and TERME, both reachable only from INIZI.
 * OnBeforeSetNativeStatus guards the move to TERME so that a failed verification cannot be closed
 * without describing its errors.
 */
using System;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    // Classe di Binding per la tabella SYS_DMS_CVER
    [Platform.Data.TableBinding("SYS_DMS_CVER", false, true, false)]
    [Platform.Data.ModelNumber("MSTSYS-PRJ-ERP-DMS-CVER")]
    public class CVER : Platform.Data.BoundEntity
    {
        [Platform.Data.FieldBinding("IDCCOP___UID", null, false, false, "Id Copia di Firma del Lotto")]
        [Platform.Data.FieldRuleString("UID", true)]
        [Platform.Data.ParentBinding(typeof(CCOP))]
        [Platform.Data.PartNumber("SN7396GD")]
        public string IDCCOP_UID;

        [Platform.Data.FieldBinding("ERRORI___TXX", null, true, true, "Errori")]
        [Platform.Data.FieldRuleString("TXX")]
        [Platform.Data.PartNumber("SN8396GD")]
        public string ERRORI_TXX;

        /// <summary>
        /// GETDATE() is passed as the database default expression for the start date.
        /// </summary>
        [Platform.Data.FieldBinding("DTINIZIO_DTC", "GETDATE()", true, true, "Data di Inizio")]
        [Platform.Data.FieldRuleDate]
        [Platform.Data.PartNumber("SN9396GD")]
        [Platform.Data.FieldStatusBinding("Iniziata", "INIZI")]
        [Platform.Data.FieldStatusTransition(null, 10, "Inizia")]
        public DateTime? DTINIZIO_DTC;

        [Platform.Data.FieldBinding("DTTERMIN_DTC", null, true, true, "Data di termine con successo")]
        [Platform.Data.FieldRuleDate]
        [Platform.Data.PartNumber("TN0396GD")]
        [Platform.Data.FieldStatusBinding("Terminata con successo", "TERMS")]
        [Platform.Data.FieldStatusTransition("INIZI", 10, "Termina con successo")]
        public DateTime? DTTERMIN_DTC;

        [Platform.Data.FieldBinding("DTERRORE_DTC", null, true, true, "Data di termine con errore")]
        [Platform.Data.FieldRuleDate]
        [Platform.Data.PartNumber("TN1396GD")]
        [Platform.Data.FieldStatusBinding("Terminata con errore", "TERME")]
        [Platform.Data.FieldStatusTransition("INIZI", 10, "Termina con errore")]
        public DateTime? DTERRORE_DTC;

        /// <summary>
        /// Only the target status is examined; the current status, note and custom data are
        /// ignored, and every target other than TERME passes.
        /// </summary>
        protected override bool OnBeforeSetNativeStatus(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string theTargetNativeStatusCode, string theWorkflowTransitionNote, object theCustomData, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // ToUpper lets "terme" or "Terme" match as well.
                if (theTargetNativeStatusCode.ToUpper() == "TERME")
                {
                    // Whitespace-only text counts as missing: "   " trims to "" and the transition
                    // is refused with a LogicalViolation message.
                    if (this.ERRORI_TXX == null || this.ERRORI_TXX.Trim() == "")
                    {
                        theErrorMessage = new Platform.ErrorMessage("Per terminare una Verifica non andata a buon fine occorre indicare gli errori riscontrati.", Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new Platform.ErrorMessage(ex);
                return false;
            }
        }
    }
}
