/*
 * Defines an attribute-mapped record bound to table MDL_CNT_FART, whose ParentBinding ties each
 * row to a FATT record. Each field carries a column binding and a validation rule. GetSummary
 * follows the chain FATT, then CUST, then CONT inside the caller's transaction to build a one-line
 * description. OnBeforeDelete loads the parent FATT and hands the deletion check to it.
 * GetImportoIncassato runs a custom query keyed by this record's ID_RGD, and
 * UIGetListaModalitaPagamento turns the payment methods from Documento into key/label pairs. Every
 * method returns a bool and reports failure through an ErrorMessage out parameter, turning any
 * exception into that message.
 */
using System;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CNT.Queries;
using System.Windows.Forms;
using System.Collections;
using Taldaro.SDK.Core.Fattura_PA;
using Beltevan.SDK.Core.Modules.SEG.Classes;
namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-FART")]
    [TableBinding("MDL_CNT_FART")]
    public class FART : BoundEntity
    {
        /// <summary>
        /// Key of the parent FATT row. GetSummary and OnBeforeDelete both load the parent by
        /// copying this value into FATT.ID_RGD and calling Read.
        /// </summary>
        [PartNumber("UN1356YD")]
        [FieldBinding("FATTIVID_UID", null, false, false, "Id Fattura Attiva")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(FATT))]
        public string FATTIVID_UID;

        [PartNumber("GN2376FD")]
        [FieldBinding("CODPAGAM_TXC", null, true, true, "Codice Pagamento")]
        [FieldRuleString("TXC", 0, 60, null, false, null)]
        public string CODPAGAM_TXC;

        [PartNumber("GN5376FD")]
        [FieldBinding("ISTFINAN_TXC", null, true, true, "Istituto Finanziario")]
        [FieldRuleString("TXC", 0, 80, null, false, null)]
        public string ISTFINAN_TXC;

        [PartNumber("HN0376FD")]
        [FieldBinding("TERDTRIF_DTC", null, true, true, "Data di Riferimento del Termine di Pagamento")]
        [FieldRuleDate()]
        public DateTime? TERDTRIF_DTC;

        /// <summary>
        /// The rule sets both the minimum and the maximum length to 4, so any non-null value must
        /// be exactly four characters long.
        /// </summary>
        [PartNumber("YN4366AD")]
        [FieldBinding("MODPAGAM_TXC", null, true, true, "Modalità Pagamento")]
        [FieldRuleString("TXC", 4, 4, null, false, null)]
        public string MODPAGAM_TXC;

        [PartNumber("GN4376FD")]
        [FieldBinding("CODUFFPS_TXC", null, true, true, "Codice Ufficio Postale")]
        [FieldRuleString("TXC", 0, 20, null, false, null)]
        public string CODUFFPS_TXC;

        /// <summary>
        /// The column name has a double underscore while the field name has one, and the binding
        /// supplies GETDATE() as the column default.
        /// </summary>
        [PartNumber("SN1356YD")]
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", false, 0L)]
        public DateTime? REGDATA_DTR;

        [PartNumber("SN2356YD")]
        [FieldBinding("DATA_____DTC", null, true, true, "Data Rata")]
        [FieldRuleDate(0L, 3155378112000000000, true, false)]
        public DateTime? DATA_DTC;

        [PartNumber("GN0376FD")]
        [FieldBinding("QUINOME__NOM", null, true, true, "Quietanzante Nome")]
        [FieldRuleString("NOM")]
        public string QUINOME_NOM;

        [PartNumber("HN3376FD")]
        [FieldBinding("ANTSCONT_IMP", null, true, true, "Sconto del Pagamento Anticipato")]
        [FieldRuleNumeric("IMP", 0)]
        public decimal ANTSCONT_IMP;

        [PartNumber("HN2376FD")]
        [FieldBinding("ANTDTLIM_DTC", null, true, true, "Data Limite del Pagamento Anticipato")]
        [FieldRuleDate()]
        public DateTime? ANTDTLIM_DTC;

        [PartNumber("HN5376FD")]
        [FieldBinding("PENIMPOR_IMP", null, true, true, "Importo Penalità")]
        [FieldRuleNumeric("IMP", 0)]
        public decimal PENIMPOR_IMP;

        [PartNumber("HN1376FD")]
        [FieldBinding("TERGIORN_ING", null, true, true, "Giorni Termine di Pagamento")]
        [FieldRuleNumeric("ING", 0)]
        public long TERGIORN_ING;

        /// <summary>
        /// The length rule accepts values from 8 to 11 characters.
        /// </summary>
        [PartNumber("GN9376FD")]
        [FieldBinding("BIC______TXC", null, true, true, "BIC")]
        [FieldRuleString("TXC", 8, 11, null, false, null)]
        public string BIC_TXC;

        [PartNumber("FN7376FD")]
        [FieldBinding("BENEFIC__TXC", null, true, true, "Beneficiario")]
        [FieldRuleString("TXC", 0, 200, null, false, null)]
        public string BENEFIC_TXC;

        /// <summary>
        /// The length rule accepts values from 2 to 10 characters.
        /// </summary>
        [PartNumber("FN8376FD")]
        [FieldBinding("QUITITOL_TXC", null, true, true, "Quietanzante Titolo")]
        [FieldRuleString("TXC", 2, 10, null, false, null)]
        public string QUITITOL_TXC;

        [PartNumber("SN3356YD")]
        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo Rata")]
        [FieldRuleNumeric("IMP", 0)]
        public decimal IMPORTO_IMP;

        [PartNumber("GN1376FD")]
        [FieldBinding("QUICODFS_CFS", null, true, true, "Quietanzante Codice Fiscale")]
        [FieldRuleString("CFS", false)]
        public string QUICODFS_CFS;

        [PartNumber("GN6376FD")]
        [FieldBinding("IBAN_____IBA", null, true, true, "IBAN")]
        [FieldRuleString("IBA", false)]
        public string IBAN_IBA;

        [PartNumber("FN9376FD")]
        [FieldBinding("QUICOGN__COG", null, true, true, "Quietanzante Cognome")]
        [FieldRuleString("COG", false)]
        public string QUICOGN_COG;

        [PartNumber("HN4376FD")]
        [FieldBinding("PENDTDEC_DTC", null, true, true, "Data di Decorrenza Penalità")]
        [FieldRuleDate()]
        public DateTime? PENDTDEC_DTC;

        /// <summary>
        /// Builds the text as a chain of three reads, each keyed by an id from the previous record.
        /// A failed Read throws an ErrorMessageException, which the catch turns back into an out
        /// error.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The text is set before any read, so the out parameter is already assigned on the
                // success path.
                theSummaryText = "";
                FATT xFATT = new FATT();
                xFATT.ID_RGD = this.FATTIVID_UID;

                if (!xFATT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                CUST xCUST = new CUST();
                xCUST.ID_RGD = xFATT.CLIENTID_UID;

                if (!xCUST.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                CONT xCONT = new CONT();
                xCONT.ID_RGD = xCUST.IDCONTAT_UID;

                if (!xCONT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                string xNomeCliente = "";

                // A non-null company name wins. Otherwise the text is surname, a space and first
                // name, and a null part concatenates as empty text.
                if(xCONT.AZNDNOME_DNM != null)
                {
                    xNomeCliente = xCONT.AZNDNOME_DNM;
                }else
                    xNomeCliente = xCONT.PERSCOGN_COG + " " + xCONT.PERSNOME_NOM;

                long xNumeroFattura = xFATT.NUMERO_ING;
                DateTime? xDataFatturaAttiva = xFATT.DATA_DTC;

                // Only the " del <date>" suffix depends on the parent's date. this.DATA_DTC.Value
                // is read in both branches, so a null instalment date throws
                // InvalidOperationException and the method returns false. The invoice number is
                // padded to four digits: 7 becomes "0007", while 12345 stays "12345".
                if (xFATT.DATA_DTC.HasValue == true)
                {
                    theSummaryText = "Data: " + this.DATA_DTC.Value.ToShortDateString() + " - Importo: " + this.IMPORTO_IMP.ToString() + " Euro - Cliente: " +
                                        xNomeCliente  + " - Fattura n. " + xNumeroFattura.ToString("0000") + " del " + xDataFatturaAttiva.Value.ToShortDateString();
                }

                else
                    theSummaryText = "Data: " + this.DATA_DTC.Value.ToShortDateString() + " - Importo: " + this.IMPORTO_IMP.ToString() + " Euro - Cliente: " +
                                        xNomeCliente  + " - Fattura n. " + xNumeroFattura.ToString("0000");



                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Every failure, including a failed Read, ends here with a null summary text and
                // false.
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Deletion of this row depends on two steps in the given transaction: reading the parent
        /// FATT, then FATT.VerificaCancellazioneFattura. If either step fails, the method returns
        /// false with that step's error.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                FATT xFATT = new FATT { ID_RGD = this.FATTIVID_UID };
                if (!xFATT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (!xFATT.VerificaCancellazioneFattura(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        public bool GetImportoIncassato(out decimal theImportoIncassato, out ErrorMessage theErrorMessage)
        {
            // The outputs are preset so that the skipped-query path returns true with an amount of
            // 0 and no error.
            theErrorMessage = null;
            theImportoIncassato = default(decimal);

            try
            {
                // The query runs only when RequireCreate returns false. Otherwise the result stays
                // 0.
                if (!this.RequireCreate())
                {
                    System.Data.DataTable xDataTable = null;
                    GETRATAFATTURAATTIVAIMPORTOPAG xGETRATAFATTURAATTIVAIMPORTOPAG = new GETRATAFATTURAATTIVAIMPORTOPAG();
                    // The query is keyed by this record's own ID_RGD, not by FATTIVID_UID.
                    xGETRATAFATTURAATTIVAIMPORTOPAG.INPUT_IDRATAFA_UID.Value = this.ID_RGD;
                    if (!SqlServerDriver.ReadCustomTable(xGETRATAFATTURAATTIVAIMPORTOPAG, out xDataTable,out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Takes the first column of the first row as a decimal. An empty result or a
                    // DBNull value throws, so the catch returns false.
                    theImportoIncassato = (decimal)xDataTable.Rows[0][0];
                }

                return true; 
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
 
            }
        }

        /// <summary>
        /// Builds the pick list in the order that Documento.GetAllModalitaPagamentiDocumento yields
        /// its values. theDefaultValue stays null on every path, so no entry is preselected.
        /// </summary>
        public bool UIGetListaModalitaPagamento(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaModalitaPagamento, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaModalitaPagamento = new List<KeyValuePair<object, string>>();

                foreach (Documento.ModalitaPagamenti xModalitaPagamenti in Documento.GetAllModalitaPagamentiDocumento())
                {
                    // The key is the converted form from ConvertiModalitaPagamenti and the label
                    // comes from InfoModalitaPagamenti, both computed from the same enum value.
                    theListaModalitaPagamento.Add(new KeyValuePair<object, string>(Documento.ConvertiModalitaPagamenti(xModalitaPagamenti), Documento.InfoModalitaPagamenti(xModalitaPagamenti)));
                }

                return true;
            }
            catch (Exception ex)
            {
                // On failure both list outputs are reset to null, so callers must check the return
                // value before using the list.
                theErrorMessage = new ErrorMessage(ex);
                theListaModalitaPagamento = null;
                theDefaultValue = null;

                return false;
            }
        }
    }
}
