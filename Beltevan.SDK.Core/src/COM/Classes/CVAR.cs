/*
 * Maps one record of table MDL_COM_CVAR, tied through IDPTAR_UID to a PTAR parent, and overrides
 * two hooks that the BoundEntity base calls. GetSummary builds a one-line label from the name and
 * the two reference dates. OnBeforeDelete first deletes the CVAT rows that reference this record
 * through IDCVAR___UID, using the caller's transaction. Both methods report failure through the
 * returned bool and the out ErrorMessage rather than by throwing.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    [TableBinding("MDL_COM_CVAR", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-CVAR")]
    public class CVAR : BoundEntity
    {
        /// <summary>
        /// Parent key: ParentBinding links this field to PTAR, and the label marks it as the tariff
        /// plan the record belongs to.
        /// </summary>
        [FieldBinding("IDPTAR___UID", null, false, false, "Piano Tariffario")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PTAR))]
        [PartNumber("WN1356VD")]
        public string IDPTAR_UID = null;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("UN8356VD")]
        public string NOME_TXG = null;

        [FieldBinding("POSITION_ING", null, true, true, "Posizione in Gruppo")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("VN0356VD")]
        public long POSITION_ING = 0;

        [FieldBinding("DATAFNRF_DTC", null, true, true, "Data Fine Riferimento")]
        [FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        [PartNumber("VN6356VD")]
        public DateTime? DATAFNRF_DTC = null;

        [FieldBinding("POSGRUP__ING", null, true, true, "Posizione Gruppo")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("VN1356VD")]
        public long POSGRUP_ING = 0;

        [FieldBinding("DATAINRF_DTC", null, true, true, "Data Inizio Riferimento")]
        [FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        [PartNumber("VN5356VD")]
        public DateTime? DATAINRF_DTC = null;

        [FieldBinding("STIMA____SNG", null, true, true, "Stima")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("HN9376CD")]
        public bool STIMA_SNG = false;

        [FieldBinding("NOMEGRUP_TXG", null, true, true, "Nome Gruppo")]
        [FieldRuleString("TXG", false)]
        [PartNumber("UN9356VD")]
        public string NOMEGRUP_TXG = null;

        [FieldBinding("CODICIVA_TXG", null, true, true, "Codice IVA")]
        [FieldRuleString("TXG", true)]
        [PartNumber("JN9386ZD")]
        public string CODICIVA_TXG = null;

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // For a name "Base" the text is "Base (dal <start> al <end>)", with both dates in
                // the current culture's short date format. A null name concatenates as empty text.
                // If either date is null, .Value throws, and the catch returns false with a null
                // summary.
                theSummaryText = NOME_TXG + " (dal " + DATAINRF_DTC.Value.ToShortDateString() + " al " + DATAFNRF_DTC.Value.ToShortDateString() + ")";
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

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // A fresh CVAT instance serves only as the entry point for a delete filtered by
                // parent, not as a loaded record.
                CVAT oCVATs = new CVAT();

                // Children that point at this record through IDCVAR___UID are removed in the same
                // transaction before the parent row goes. A failed delete is rethrown and then
                // wrapped again by the catch, so the method returns false.
                if (!oCVATs.Delete(theSqlTransaction, new ParentReference(this, "IDCVAR___UID"), out theErrorMessage))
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
