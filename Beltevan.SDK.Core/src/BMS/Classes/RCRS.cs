/*
 * Maps a row of table MDL_BMS_RCRS that ties an RSER to an RCNF, with quantity bounds and two
 * minute counts. GetSummary walks RSER to TSER to CSER and, separately, RCNF to ROOM, all within
 * the given transaction, to compose a readable label. OnBeforeDelete first removes the RCRO rows
 * that reference this record.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.SEC.Classes;


namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding("MDL_BMS_RCRS")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-RCRS")]
    public class RCRS : BoundEntity
    {
        [FieldBinding("IDRSER___UID", null, false, true, "Id Serizio della Sala")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RSER))]
        [PartNumber("ZN5376GD")]
        public string IDRSER_UID;

        [FieldBinding("IDRCNF___UID", null, false, false, "Id Configurazione della Sala")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RCNF))]
        [PartNumber("ZN4376GD")]
        public string IDRCNF_UID;

        [FieldBinding("QTAMIN___ING", null, true, true, "Quantità Minima")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("JN6376HD")]
        public Int64 QTAMIN_ING;

        [FieldBinding("QTAMAX___ING", null, true, true, "Quantità Massima")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("JN5376HD")]
        public Int64 QTAMAX_ING;

        [FieldBinding("MINUTIAL_ING", null, true, true, "Minuti necessari per l'allestimento della Sala")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("JN7376HD")]
        public Int64 MINUTIAL_ING;

        [FieldBinding("MINUTIRS_ING", null, true, true, "Minuti necessari per il Riassetto della Sala")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("JN8376HD")]
        public Int64 MINUTIRS_ING;

        /// <summary>
        /// Five reads in two chains: each id in a chain comes from the entity read just before it,
        /// so the order inside each chain is fixed. The quantity and minute fields are not part of
        /// the text. Example: TSER "Catering", CSER "Ristoro", RCNF "Teatro" and ROOM "A1" give
        /// "Servizio 'Catering' di Classe 'Ristoro' (Configurazione 'Teatro' della Room 'A1')".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                // Leggo il servizio associato della room
                
                RSER rs = new RSER();
                rs.ID_RGD = this.IDRSER_UID;
                // Any failed read is rethrown and caught below, which yields false, a null summary
                // and that read's error.
                if (!rs.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                TSER tsassociato = new TSER();
                tsassociato.ID_RGD = rs.IDTSER_UID;
                if (!tsassociato.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                CSER cssassociata = new CSER();
                cssassociata.ID_RGD = tsassociato.IDCSER_UID;
                if (!cssassociata.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Leggo la configurazione in cui è servita
                RCNF rcnfAssociata = new RCNF();
                rcnfAssociata.ID_RGD = this.IDRCNF_UID;
                if (!rcnfAssociata.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);

                }

                //leggo la room 
                ROOM roomAssociata = new ROOM();
                roomAssociata.ID_RGD = rcnfAssociata.IDROOM_UID;
                if (!roomAssociata.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }


                theSummaryText = theSummaryText + "Servizio '" + tsassociato.NOME_TXG + "' di Classe '" + cssassociata.NOME_TXG +"'";
                theSummaryText = theSummaryText + " (" + "Configurazione '" + rcnfAssociata.NOME_TXG + "'"
                    + " della Room '" + roomAssociata.NOME_TXG + "')";

                // Concluso
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }

        }
        /// <summary>
        /// Child RCRO rows are deleted by their IDRCRS___UID column within theSqlTransaction. A
        /// failure throws into the catch, and false is returned with the error.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {

                // Elimino le opzioni relative
                RCRO rois = new RCRO();
                if (!rois.Delete(theSqlTransaction, new ParentReference(this, "IDRCRS___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Concludo
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }

        }
    }
}
