/*
 * Maps table MDL_COM_ARTC: an entity that references PSER, FPTR, CART and UNMI and holds codes, a
 * name, a description and list-price data. Its summary reads a chain of related records in the
 * caller's transaction, each keyed by an id from the record read before it. The create and update
 * hooks recompute PREZSCON_IMP from PREZLIST_IMP and SCONPREZ_ALI before calling the base hook, so
 * on each save the stored value follows the other two.
 */
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    [TableBinding("MDL_COM_ARTC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-ARTC")]
    public class ARTC : BoundEntity
    {

        [FieldBinding("IDPSER___UID", null, false, true, "Id Serie del Produttore")]
        [ParentBinding(typeof(PSER))]
        [FieldRuleString("UID", true, null)]
        [PartNumber("AN2376MD")]
        public string IDPSER_UID;

        [FieldBinding("IDFPTRIM_UID", null, true, true, "Id Puntatore al File Immagine")]
        [ParentBinding(typeof(Modules.DMS.Classes.FPTR))]
        [FieldRuleString("UID", false, null)]
        [PartNumber("CN3376MD")]
        public string IDFPTRIM_UID;

        [FieldBinding("IDCART___UID", null, true, true, "Id Classe di Articolo")]
        [ParentBinding(typeof(CART))]
        [FieldRuleString("UID", false, null)]
        [PartNumber("EN1376MD")]
        public string IDCART_UID;

        [FieldBinding("IDUNMI___UID", null, true, true, "Id unità di misura")]
        [ParentBinding(typeof(UNMI))]
        [FieldRuleString("UID", true, null)]
        [PartNumber("MN9376MD")]
        public string IDUNMI_UID;

        [FieldBinding("PARTNUMB_TXC", null, true, true, "Part Number")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("AN3376MD")]
        public string PARTNUMB_TXC;

        [FieldBinding("MODELLO__TXG", null, true, true, "Modello")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("AN4376MD")]
        public string MODELLO_TXG;

        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("AN5376MD")]
        public string DESCRIZ_TXX;

        [FieldBinding("CODICEPR_TXC", null, true, true, "Codice del Produttore")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("AN6376MD")]
        public string CODICEPR_TXC;

        [FieldBinding("CODICEIN_TXC", null, true, true, "Codice Interno")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("AN7376MD")]
        public string CODICEIN_TXC;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("HN7376MD")]
        public string NOME_TXG;

        [FieldBinding("PREZLIST_IMP", null, true, true, "Prezzo di listino")]
        [FieldRuleNumeric("IMP", 0d)]
        [PartNumber("AN8376MD")]
        public decimal PREZLIST_IMP = 0.000000M;
        /// <summary>
        /// This is a percentage of PREZLIST_IMP that the hooks below divide by 100. A value of 100
        /// gives a discounted price of zero, and a value above 100 gives a negative one.
        /// </summary>
        [FieldBinding("SCONPREZ_ALI", null, true, true, "Sconto sul Prezzo di Listino")]
        [FieldRuleNumeric("ALI", 0d)]
        [PartNumber("UN2376MD")]
        public decimal SCONPREZ_ALI = 0.000000M;

        /// <summary>
        /// Derived field: any value assigned here is overwritten by OnBeforeCreate and
        /// OnBeforeUpdate.
        /// </summary>
        [FieldBinding("PREZSCON_IMP", null, true, false, "Prezzo finale di Listino Scontato")]
        [FieldRuleNumeric("IMP", 0d)]
        [PartNumber("UN3376MD")]
        public decimal PREZSCON_IMP = 0.000000M;

        [FieldBinding("DATAPREZ_DTC", null, true, true, "Data del Prezzo di Listino")]
        [FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        [PartNumber("UN1376MD")]
        public DateTime? DATAPREZ_DTC;

        /// <summary>
        /// Builds a one-line description from this record's producer code and name, plus the
        /// producer, line and series names. IDPSER_UID must point at a readable PSER. Any failed
        /// read ends in the catch, which returns false with a null summary.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                PSER pser = new PSER();
                pser.ID_RGD = this.IDPSER_UID;
                // Every Read shares theSqlTransaction. A false result becomes an exception so that
                // it reaches the single catch. The order PSER, PLIN, PRDR, CONT is fixed because
                // each id comes from the previous record.
                if (!pser.Read(
                    theSqlTransaction,
                    out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }

                PLIN plin = new PLIN();
                plin.ID_RGD = pser.IDPLIN_UID;
                if (!plin.Read(
                    theSqlTransaction,
                    out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }

                PRDR prdr = new PRDR();
                prdr.ID_RGD = plin.IDPRDR_UID;
                if (!prdr.Read(
                    theSqlTransaction,
                    out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }

                Modules.SEG.Classes.CONT cont = new Modules.SEG.Classes.CONT();
                cont.ID_RGD = prdr.IDCONT_UID;
                if (!cont.Read(
                    theSqlTransaction,
                    out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }

                string prodNome = null;
                // Type "A" takes the company name. Any other value, including null, builds a
                // personal name from the surname, an optional title and the first name.
                if (cont.TIPO_TXC == "A")
                {
                    prodNome = cont.AZNDNOME_DNM;
                }
                else
                {
                    // The title is inserted only when it is non-null and non-empty. For example,
                    // surname S, title T and name N give "S T N", or "S N" with no title.
                    if (cont.PERSTITL_TXG != null && cont.PERSTITL_TXG != "") prodNome = cont.PERSCOGN_COG + " " + cont.PERSTITL_TXG + " " + cont.PERSNOME_NOM;
                    else prodNome = cont.PERSCOGN_COG + " " + cont.PERSNOME_NOM;
                }

                // Example: code X1, name Pump, producer P, line L and series R give "X1 - Pump
                // (Produttore: P - Linea: L - Serie: R)". Null parts join as empty text.
                theSummaryText = this.CODICEPR_TXC
                    + " - "
                    + this.NOME_TXG
                    + " (Produttore: "
                    + prodNome
                    + " - Linea: "
                    + plin.NOME_TXG
                    + " - Serie: "
                    + pser.NOME_TXG
                    + ")";

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                // The caught exception, including the ErrorMessageException thrown above, is
                // wrapped in a new ErrorMessage.
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                return false;
            }

        }

        protected override bool OnBeforeCreate(
            SqlTransaction theSqlTransaction,
            out ErrorMessage theErrorMessage
        )
        {
            try
            {
                // Example: list price 200 with discount 15 gives 200 - 200 * 15 / 100 = 200 - 30 =
                // 170. The multiplication runs before the division, in decimal arithmetic.
                this.PREZSCON_IMP = this.PREZLIST_IMP - this.PREZLIST_IMP * this.SCONPREZ_ALI /100.0M;
                // The base hook runs after the derived price is set, so it sees the new value. An
                // exception such as decimal overflow returns false with its message.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        protected override bool OnBeforeUpdate(
          SqlTransaction theSqlTransaction,
          out ErrorMessage theErrorMessage
      )
        {
            try
            {
                // Same formula as in OnBeforeCreate; the two must stay identical.
                this.PREZSCON_IMP = this.PREZLIST_IMP - this.PREZLIST_IMP * this.SCONPREZ_ALI /100.0M ;

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
    }
}
