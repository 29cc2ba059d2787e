/*
 * Describes a product that makes up a system component, keyed to a TPCM component type. GetSummary
 * reads that TPCM row in the caller's transaction and joins its name with this product's producer
 * and model. Any failure, from Read or elsewhere, comes back as false with a null summary and an
 * ErrorMessage built from the exception.
 */
#region		using directives

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

#endregion
namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_PRTC")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-PRTC")]

    public class PRTC : BoundEntity
    {
        /*
         * GESTIONE DEI PRODOTTI CHE DETERMINANO I COMPONENTI DI UN SISTEMA
         */
        [FieldBinding("IDTPCM___UID", null, false, true, "Id Tipo Componente")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPCM))]
        [PartNumber("IN8366XD")]
        public string IDTPCM_UID;
        

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("LN2366XD")]
        public string NOME_TXG;

        [FieldBinding("PRODUTT__TXG", null, true, true, "Produttore")]
        [FieldRuleString("TXG")]
        [PartNumber("IN7366XD")]
        public string PRODUTT_TXG;

        [FieldBinding("PARTNUM__TXG", null, true, true, "Part Number")]
        [FieldRuleString("TXG")]
        [PartNumber("IN6366XD")]
        public string PARTNUM_TXG;

        [FieldBinding("MODELLO__TXG", null, true, true, "Modello")]
        [FieldRuleString("TXG")]
        [PartNumber("IN5366XD")]
        public string MODELLO_TXG;

        /// <summary>
        /// This field has no initialiser, so a newly constructed instance starts inactive.
        /// </summary>
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG",false)]
        [PartNumber("IN3366XD")]
        public bool ATTIVO_SNG;

        public override bool GetSummary(
            System.Data.SqlClient.SqlTransaction theSqlTransaction,
            out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";
                TPCM tpcm = new TPCM();
                tpcm.ID_RGD = IDTPCM_UID;
                // A false Read is rethrown as ErrorMessageException so the catch handles it
                // together with every other error.
                if (!tpcm.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Example: type name Disk, producer P and model M1 give "Disk P M1". This
                // product's own NOME_TXG and PARTNUM_TXG are not part of the summary. A null part
                // shows as an empty slot between the spaces.
                theSummaryText = tpcm.NOME_TXG + " " + PRODUTT_TXG + " " + MODELLO_TXG;
                theErrorMessage = null;
                return true;
            }
            catch (System.Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theSummaryText = null;
                return false;
            }
        }
    }
}
