/*
 * Maps a row of table MDL_BMS_RCNF tied to a ROOM through IDROOM_UID, and hooks two points of the
 * BoundEntity life cycle. GetSummary follows the ROOM link and then the room's IDSEDE_UID to a
 * SEDE, and builds a text holding both names. OnBeforeDelete removes, inside the caller's
 * transaction, the RCNI, FIRC, RCRS and RCRE rows that point at this record before the record
 * itself goes.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.SEC.Classes;


namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding("MDL_BMS_RCNF")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-RCNF")]
    public class RCNF : BoundEntity
    {
        [FieldBinding("IDROOM___UID", null, false, false, "Id Sala")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(ROOM))]
        [PartNumber("NN6376GD")]
        public string IDROOM_UID;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("NN9376GD")]
        public string NOME_TXG;

        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("NN8376GD")]
        public string DESCRIZ_TXG;

        /// <summary>
        /// The two reads are chained: the SEDE id comes from the ROOM just read, so the ROOM read
        /// must succeed first. Example: NOME_TXG "Plenaria", sede "Centro" and sala "A1" give
        /// "Plenaria (Sede: Centro - Sala: A1)".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage
            )
        {
            try
            {
                theSummaryText = this.NOME_TXG;

                // Leggo la room e la sede

                ROOM roomAssociata = new ROOM();
                roomAssociata.ID_RGD = this.IDROOM_UID;
                // A failed read is rethrown so that the catch below turns it into the returned
                // error and a null summary.
                if (!roomAssociata.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                SEDE sedeAssociata = new SEDE();
                sedeAssociata.ID_RGD = roomAssociata.IDSEDE_UID;
                if (!sedeAssociata.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theSummaryText = theSummaryText + " (" + "Sede: " + sedeAssociata.NOME_TXG + " - Sala: "
                                                       + roomAssociata.NOME_TXG + ")";

                // concluso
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
        /// Each child table is cleared by a delete filtered on the column that holds this record's
        /// id, all within theSqlTransaction. The first failing delete throws, the remaining tables
        /// are skipped, and false is returned with that error.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Elimino le relazioni di blocco tra le configurazioni ove questa configurazione è il blocco

                RCNI rcniBlocking = new RCNI();
                // RCNI refers to an RCNF in two roles, so rows must be cleared for both
                // IDRCNFBL_UID and IDRCNFBT_UID. Deleting only one side would leave rows pointing
                // at the removed RCNF.
                if (!rcniBlocking.Delete(theSqlTransaction, new ParentReference(this, "IDRCNFBL_UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Elimino le relazioni di blocco tra le configurazioni per le quali questa configurazione è da bloccare

                RCNI rcniToBlock = new RCNI();
                if (!rcniToBlock.Delete(theSqlTransaction, new ParentReference(this, "IDRCNFBT_UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Elimino le relazioni con le finalità

                FIRC findip = new FIRC();
                // FIRC, RCRS and RCRE all refer back through the same IDRCNF___UID column name.
                if (!findip.Delete(theSqlTransaction, new ParentReference(this, "IDRCNF___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Elimino le relazioni coi servizi

                RCRS rcrs = new RCRS();
                if (!rcrs.Delete(theSqlTransaction, new ParentReference(this, "IDRCNF___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Elimino le relazioni coi tipi di apparecchiature

                RCRE rere = new RCRE();
                if (!rere.Delete(theSqlTransaction, new ParentReference(this, "IDRCNF___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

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
