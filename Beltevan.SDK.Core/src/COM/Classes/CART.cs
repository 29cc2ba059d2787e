/*
 * Maps table MDL_COM_CART, an entity with a required SCAT reference, an optional UNMI reference, a
 * code, a name and estimated price and cost. Its summary joins the code and the name without
 * reading any other record.
 */
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using System;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    [TableBinding("MDL_COM_CART", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-CART")]
    public class CART : BoundEntity
    {

        [FieldBinding("IDSCAT___UID", null, false, true, "Id Sub Categoria Catalogo")]
        [ParentBinding(typeof(SCAT))]
        [FieldRuleString("UID", true, null)]
        [PartNumber("DN6376MD")]
        public string IDSCAT_UID;

        [FieldBinding("IDUNMI___UID", null, true, true, "Id Unità di Misura")]
        [ParentBinding(typeof(UNMI))]
        [FieldRuleString("UID", false, null)]
        [PartNumber("EN0376MD")]
        public string IDUNMI_UID;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("DN7376MD")]
        public string CODICE_TXC;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("DN8376MD")]
        public string NOME_TXG;

        /// <summary>
        /// Both estimates start at 0.000000M. Decimal keeps that scale, so an untouched value
        /// formats as 0.000000.
        /// </summary>
        [FieldBinding("PREZZOST_IMP", null, true, true, "Prezzo stimato")]
        [FieldRuleNumeric("IMP", 0d)]
        [PartNumber("DN9376MD")]
        public decimal PREZZOST_IMP = 0.000000M;

        [FieldBinding("COSTOST__IMP", null, true, true, "Costo Stimato")]
        [FieldRuleNumeric("IMP", 0d)]
        [PartNumber("UN4376MD")]
        public decimal COSTOST_IMP = 0.000000M;

        /// <summary>
        /// Needs no database access, so theSqlTransaction goes unused. For example, code C01 and
        /// name Cavo give "C01 - Cavo". A null part becomes empty text, leaving the " - " separator
        /// at the edge.
        /// </summary>
        public override bool GetSummary(System.Data.SqlClient.SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = this.CODICE_TXC
                    + " - "
                    + this.NOME_TXG;
                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                return false;
            }
        }
    }
}
