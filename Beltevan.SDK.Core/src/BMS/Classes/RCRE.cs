/*
 * Binds a row of MDL_BMS_RCRE that pairs an equipment item with a room configuration, and builds a
 * readable summary of that pairing. The summary reads five related rows inside the caller's
 * transaction, each id taken from this row or from a row read just before it. Any failed read ends
 * the method with false and a null summary.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.SEC.Classes;


namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    /// <summary>
    /// Links a room equipment item (REQP) to a configuration of the room.
    /// </summary>
    [TableBinding("MDL_BMS_RCRE")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-RCRE")]
    public class RCRE : BoundEntity
    {
        /// <summary>
        /// RCNF.OnBeforeDelete deletes these rows through this column when a configuration is
        /// removed.
        /// </summary>
        [FieldBinding("IDRCNF___UID", null, false, false, "Id Configurazione della Sala")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RCNF))]
        [PartNumber("ZN0376GD")]
        public string IDRCNF_UID;

        /// <summary>
        /// REQP.OnBeforeDelete deletes these rows through this column when an equipment item is
        /// removed.
        /// </summary>
        [FieldBinding("IDREQP___UID", null, false, true, "Id Apparecchiatura della Sala")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(REQP))]
        [PartNumber("ZN1376GD")]
        public string IDREQP_UID;

        /// <summary>
        /// Summary walks REQP, TEQP and CEQP for the equipment name and class, then RCNF and ROOM
        /// for the place.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                // Leggo lo Apparecchiatura associata della room

                REQP reqpassociata = new REQP();
                reqpassociata.ID_RGD = this.IDREQP_UID;
                if (!reqpassociata.Read(theSqlTransaction, out theErrorMessage))
                {
                    // Turning a false read into an exception sends every failure to the single
                    // catch below.
                    throw new ErrorMessageException(theErrorMessage);
                }
                TEQP teqpassociato = new TEQP();
                // The TEQP id comes from the equipment item just read, and the CEQP id from that
                // TEQP, so these three reads must run in this order.
                teqpassociato.ID_RGD = reqpassociata.IDTEQP_UID;
                if (!teqpassociato.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                CEQP ceqpassociata = new CEQP();
                ceqpassociata.ID_RGD = teqpassociato.IDCEQP_UID;
                if (!ceqpassociata.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Leggo la configurazione in cui è servita
                RCNF rcnfAssociata = new RCNF();
                // This chain of reads starts again from this row's own configuration id and does
                // not depend on the equipment reads.
                rcnfAssociata.ID_RGD = this.IDRCNF_UID;
                if (!rcnfAssociata.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);

                }

                //leggo la room 
                ROOM roomAssociata = new ROOM();
                // The room is taken from the configuration, not from the equipment item's own
                // IDROOM_UID.
                roomAssociata.ID_RGD = rcnfAssociata.IDROOM_UID;
                if (!roomAssociata.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }


                // Example: "Apparecchiatura 'Proiettore' di Classe 'Video' (Configurazione
                // 'Platea' della Room 'A')".
                theSummaryText = theSummaryText + "Apparecchiatura '" + teqpassociato.NOME_TXG + "' di Classe '" + ceqpassociata.NOME_TXG + "'";
                // The equipment name shown is the TEQP type's name, not the REQP item's own
                // NOME_TXG.
                theSummaryText = theSummaryText + " (" + "Configurazione '" + rcnfAssociata.NOME_TXG + "'"
                    + " della Room '" + roomAssociata.NOME_TXG + "')";

                // Concluso
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including a rethrown failed read, yields false with a null
                // summary.
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }

        }
    }
}
