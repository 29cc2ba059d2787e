/*
 * Stores one instalment, or payment term, of a passive invoice and keeps its derived amounts in
 * step with the invoice and with the payments linked to it. Before a create or an update it
 * recomputes IMDAPAGA_IMP as IMPORTO_IMP minus every linked INCA amount. After a create, update or
 * delete it re-reads the parent FPAS and calls AggiornaImportiDerivati, so the invoice totals
 * reflect the change inside the same transaction. Validate first checks MODPAGAM_TXC against the
 * payment methods of the standard in force on the invoice date, and the UI picker offers only that
 * same list. Every method reports through a bool result plus an ErrorMessage, turning any
 * exception into an ErrorMessage and a false result.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using Taldaro.SDK.Core.Fattura_PA;
    using Beltevan.SDK.Core.Modules.CNT.Queries;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;
    using Beltevan.SDK.Core.Modules.SEG.Classes;

    /// <summary>Classe che rappresenta la Rata di Fattura Passiva, o Termine di Pagamento, contenuta nell'elemento DatiPagamento del documento XML Fattura Elettronica.
    /// 
    ///</summary>
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-FPRT")]
    [TableBinding("MDL_CNT_FPRT", false, true, false)]
    public class FPRT : BoundEntity
    {
        /// <summary>Riferimento alla Fattura Passiva.
        /// </summary>
        [FieldBinding("FPASID___UID", null, false, false, "Id Fattura Passiva")]
        [PartNumber("MN4356XD")]
        [ParentBinding(typeof(FPAS))]
        [FieldRuleString("UID", true, null)]
        public string FPASID_UID;
        /// <summary>Data di creazione del record in MSTMAE.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [PartNumber("MN1356XD")]
        [FieldRuleDate("DTR", true, 0L)]
        public DateTime? REGDATA_DTR;
        /// <summary>Data di scadenza del rata di fattura passiva.
        /// </summary>
        [FieldBinding("DATA_____DTC", null, true, true, "Data Rata")]
        [PartNumber("MN2356XD")]
        [FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        public DateTime? DATA_DTC;
        /// <summary>Importo della rata di fattura passiva.
        /// </summary>
        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo Rata")]
        [PartNumber("MN3356XD")]
        [FieldRuleNumeric("IMP", 0)]
        public decimal IMPORTO_IMP = 0.000000M;
        /// <summary>Importo della rata di fattura passiva che residua da pagare.
        /// </summary>
        [FieldBinding("IMDAPAGA_IMP", null, true, false, "Importo da Pagare")]
        [PartNumber("YN5366FD")]
        [FieldRuleNumeric("IMP", 0)]
        public decimal IMDAPAGA_IMP = 0.000000M;
        /// <summary>Data relative al pagamento anticipato.
        /// </summary>
        [FieldBinding("ANTDTLIM_DTC", null, true, true, "Data Limite del Pagamento Anticipato")]
        [PartNumber("GN4396AD")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        public DateTime? ANTDTLIM_DTC;
        /// <summary>Sconto del pagamento anticipato.
        /// </summary>
        [FieldBinding("ANTSCONT_IMP", null, true, true, "Sconto del Pagamento Anticipato")]
        [PartNumber("GN5396AD")]
        [FieldRuleNumeric("IMP", 0)]
        public decimal ANTSCONT_IMP = 0.000000M;
        /// <summary>
        /// Beneficiary of the payment; the string rule is given the bounds 0 and 200.
        /// </summary>
        [FieldBinding("BENEFIC__TXC", null, true, true, "Beneficiario")]
        [PartNumber("GN6396AD")]
        [FieldRuleString(0, 200, null, false, null)]
        public string BENEFIC_TXC;
        /// <summary>
        /// BIC of the bank; the bounds 8 and 11 match the 8- and 11-character BIC forms.
        /// </summary>
        [FieldBinding("BIC______TXC", null, true, true, "BIC")]
        [PartNumber("GN7396AD")]
        [FieldRuleString(8, 11, null, false, null)]
        public string BIC_TXC;
        /// <summary>
        /// Payment code, with string bounds 0 and 60.
        /// </summary>
        [FieldBinding("CODPAGAM_TXC", null, true, true, "Codice Pagamento")]
        [PartNumber("GN8396AD")]
        [FieldRuleString(0, 60, null, false, null)]
        public string CODPAGAM_TXC;
        /// <summary>
        /// Post office code, with string bounds 0 and 20.
        /// </summary>
        [FieldBinding("CODUFFPS_TXC", null, true, true, "Codice Ufficio Postale")]
        [PartNumber("GN9396AD")]
        [FieldRuleString(0, 20, null, false, null)]
        public string CODUFFPS_TXC;
        /// <summary>
        /// IBAN of the account; it uses the named "IBA" rule instead of numeric length bounds.
        /// </summary>
        [FieldBinding("IBAN_____IBA", null, true, true, "IBAN")]
        [PartNumber("HN0396AD")]
        [FieldRuleString("IBA", false, null)]
        public string IBAN_IBA;
        /// <summary>
        /// Financial institution name, with string bounds 0 and 80.
        /// </summary>
        [FieldBinding("ISTFINAN_TXC", null, true, true, "Istituto Finanziario")]
        [PartNumber("HN1396AD")]
        [FieldRuleString(0, 80, null, false, null)]
        public string ISTFINAN_TXC;
        /// <summary>Rappresenta la modalità di pagamento.
        /// 
        ///MP01 contanti
        ///MP02 assegno
        ///MP03 assegno circolare
        ///MP04 contanti presso Tesoreria
        ///MP05 bonifico
        ///MP06 vaglia cambiario
        ///MP07 bollettino bancario
        ///MP08 carta di pagamento
        ///MP09 RID
        ///</summary>
        [FieldBinding("MODPAGAM_TXC", null, true, true, "Modalità Pagamento")]
        [PartNumber("HN2396AD")]
        [FieldRuleString(4, 4, null, false, null)]
        public string MODPAGAM_TXC;
        /// <summary>Data relativa alla decorrenza delle penalità per pagamenti in ritardo.
        /// </summary>
        [FieldBinding("PENDTDEC_DTC", null, true, true, "Data di Decorrenza Penalità")]
        [PartNumber("HN3396AD")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        public DateTime? PENDTDEC_DTC;
        /// <summary>Importo della penalità di pagamenti in ritardo.
        /// </summary>
        [FieldBinding("PENIMPOR_IMP", null, true, true, "Importo Penalità")]
        [PartNumber("HN4396AD")]
        [FieldRuleNumeric("IMP", 0)]
        public decimal PENIMPOR_IMP = 0.000000M;
        /// <summary>
        /// Fiscal code of the quietanzante; this field and the three after it describe that person
        /// and use the named rules CFS, COG and NOM.
        /// </summary>
        [FieldBinding("QUICODFS_CFS", null, true, true, "Quietanzante Codice Fiscale")]
        [PartNumber("HN5396AD")]
        [FieldRuleString("CFS", false, null)]
        public string QUICODFS_CFS;
        [FieldBinding("QUICOGN__COG", null, true, true, "Quietanzante Cognome")]
        [PartNumber("HN6396AD")]
        [FieldRuleString("COG", false, null)]
        public string QUICOGN_COG;
        [FieldBinding("QUINOME__NOM", null, true, true, "Quietanzante Nome")]
        [PartNumber("HN7396AD")]
        [FieldRuleString("NOM", false, null)]
        public string QUINOME_NOM;
        /// <summary>
        /// Title of the quietanzante, with string bounds 2 and 10.
        /// </summary>
        [FieldBinding("QUITITOL_TXC", null, true, true, "Quietanzante Titolo")]
        [PartNumber("HN8396AD")]
        [FieldRuleString(2, 10, null, false, null)]
        public string QUITITOL_TXC;
        /// <summary>Data di riferimento del termine di pagamento.
        /// </summary>
        [FieldBinding("TERDTRIF_DTC", null, true, true, "Data di Riferimento del Termine di Pagamento")]
        [PartNumber("HN9396AD")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        public DateTime? TERDTRIF_DTC;
        /// <summary>Numero di giorni per cui è valido il termine di pagamento.
        /// </summary>
        [FieldBinding("TERGIORN_ING", null, true, true, "Giorni Termine di Pagamento")]
        [PartNumber("IN0396AD")]
        [FieldRuleNumeric("ING", 0)]
        public long TERGIORN_ING;

        /// <summary>
        /// Builds a one-line description by walking three reads inside the caller's transaction:
        /// the parent FPAS from FPASID_UID, then its FORN from FORNID_UID, then that supplier's
        /// CONT from IDCONTAT_UID. If any read fails, the error is thrown and returned as false,
        /// with a null summary.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";
                FPAS lFPAS = new FPAS();
                lFPAS.ID_RGD = this.FPASID_UID;
                if (!lFPAS.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                FORN lFORN = new FORN();
                lFORN.ID_RGD = lFPAS.FORNID_UID;
                if (!lFORN.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                CONT lCONT = new CONT();
                lCONT.ID_RGD = lFORN.IDCONTAT_UID;
                if (!lCONT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                string lContatto = "";
                // A company name takes precedence; otherwise surname and first name are joined
                // with one space, so a contact that has neither gives a single space.
                if (lCONT.AZNDNOME_DNM != null) lContatto = lCONT.AZNDNOME_DNM;
                else lContatto = lCONT.PERSCOGN_COG + " " + lCONT.PERSNOME_NOM;
                DateTime? lData = lFPAS.DATA_DTC;
                // Both dates are read through .Value, so a null instalment date or a null invoice
                // date raises an exception that the catch below turns into a false result.
                // IMPORTO_IMP is printed with decimal.ToString, so the digits kept in the decimal
                // show up in the text.
                theSummaryText = "Data: " + this.DATA_DTC.Value.ToShortDateString() + " - Importo: " + this.IMPORTO_IMP.ToString() + " Euro - Fornitore: " + lContatto + " - Fattura n. " + lFPAS.NUMERO_TXG + " del " + lData.Value.ToShortDateString();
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
        /// Runs the payment-method check before the base rules, so an incompatible MODPAGAM_TXC
        /// stops validation before base.Validate is reached. The failure is rethrown and wrapped in
        /// a new ErrorMessage built from the exception.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!this.VerificaModalitaPagamentiImplementati(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Sets the residual before the base hook runs, so the row written by the create already
        /// carries IMDAPAGA_IMP.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!this.CalcolaValorePagato(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs once the row exists in the transaction, so the parent's derived amounts can include
        /// this instalment. It returns true and leaves theNeedReload as it was.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!this.CalcolaTotaliFattura(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Recomputes the residual on every update, because a change to IMPORTO_IMP or to the
        /// linked payments changes IMDAPAGA_IMP.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!this.CalcolaValorePagato(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Refreshes the parent's totals after the update is written, in the same way as after a
        /// create.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!this.CalcolaTotaliFattura(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// After deletion, the parent recomputation runs without this instalment. It reads FPAS
        /// from this object's FPASID_UID, which is still held in memory.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!this.CalcolaTotaliFattura(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Reads a fresh FPAS by FPASID_UID, so the parent's stored values are used rather than any
        /// object held by the caller. It then returns AggiornaImportiDerivati's result and error
        /// message unchanged.
        /// </summary>
        private bool CalcolaTotaliFattura(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                FPAS reg_FPAS = new FPAS() { ID_RGD = this.FPASID_UID };
                if (!reg_FPAS.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                return reg_FPAS.AggiornaImportiDerivati(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        private bool CalcolaValorePagato(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Assigned before the try so the success path hands back a null error.
            theErrorMessage = null;
            try
            {
                // The residual is reset to the full amount first; without this, each save would
                // subtract the same payments again from the value already stored.
                this.IMDAPAGA_IMP = this.IMPORTO_IMP;
                // When RequireCreate() is true no INCA rows are read, so the residual equals
                // IMPORTO_IMP.
                if (!this.RequireCreate())
                {
                    INCA reg_INCA = new INCA();
                    DataTable lINCAs = new DataTable();
                    // Loads every INCA row whose IDRATAFP_UID points at this instalment into a
                    // DataTable within the caller's transaction.
                    if (!reg_INCA.Read(new BoundEntity.ParentReference(this, "IDRATAFP_UID"), lINCAs, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    // Example: IMPORTO_IMP 1000 with linked payments of 300 and 200 gives
                    // IMDAPAGA_IMP 500. No rows leave it at 1000, and payments summing above the
                    // amount make it negative, because no lower bound is applied.
                    foreach (DataRow reg_lINCA in lINCAs.Rows)
                    {
                        // Each row is loaded into its own INCA instance before its IMPORTO_IMP is
                        // subtracted.
                        reg_INCA = new INCA();
                        reg_INCA.LoadFromDataRow(reg_lINCA);
                        this.IMDAPAGA_IMP = this.IMDAPAGA_IMP - reg_INCA.IMPORTO_IMP;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>Restituisce il valore incassato del documento corrente.
        /// </summary>
        public bool GetImportoIncassato(out decimal theImportoIncassato, out ErrorMessage theErrorMessage)
        {
            // Both outputs are set before the try so that the RequireCreate() path returns 0 with
            // no error.
            theErrorMessage = null;
            theImportoIncassato = 0;
            try
            {
                if (!this.RequireCreate())
                {
                    DataTable lvalore = null;
                    // The amount comes from the GETRATAFATTURAPASSIVAIMPORTPAG query, keyed by
                    // this instalment's ID_RGD, and not from summing INCA rows as
                    // CalcolaValorePagato does. No transaction is passed to this read.
                    if (!SqlServerDriver.ReadCustomTable(new GETRATAFATTURAPASSIVAIMPORTPAG() { INPUT_IDRATAFP_UID = { Value = this.ID_RGD } }, out lvalore, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    // Takes the first column of the first row. An empty result, or a value that
                    // cannot be unboxed to decimal such as DBNull, throws and is returned as
                    // false.
                    theImportoIncassato = (decimal)lvalore.Rows[0][0];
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
        /// Supplies the values for the payment-method picker. Each pair's key is the code string
        /// that VerificaModalitaPagamentiImplementati compares with MODPAGAM_TXC, and its text
        /// comes from InfoModalitaPagamenti, so the picker offers only codes that pass validation
        /// for the same invoice date. theDefaultValue is left null.
        /// </summary>
        public bool UIGetListaModalitaPagamento(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object,string>> theListaModalitaPagamento, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaModalitaPagamento = new List<KeyValuePair<object, string>>();
                FPAS reg_FPAS = new FPAS();
                reg_FPAS.ID_RGD = this.FPASID_UID;
                // This read of the parent invoice takes no transaction, unlike the reads done
                // during validation.
                if (!reg_FPAS.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                List<Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti> lModalitaPagamenti = this.GetModalitaPagamentiImplementati(reg_FPAS.DATA_DTC);
                foreach (Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti lModalitaPagamento in lModalitaPagamenti)
                {
                    theListaModalitaPagamento.Add(new KeyValuePair<object, string>(Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiModalitaPagamenti(lModalitaPagamento), Taldaro.SDK.Core.Fattura_PA.Documento.InfoModalitaPagamenti(lModalitaPagamento)));
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaModalitaPagamento = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Picks the standard from the invoice date with GetStandard, passing null as its second
        /// argument, and returns that standard's payment methods. The picker and the validation
        /// both call it, so the two use the same set of methods.
        /// </summary>
        private List<Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti> GetModalitaPagamentiImplementati(DateTime? theDataFattura)
        {
            return Taldaro.SDK.Core.Fattura_PA.Documento.GetModalitaPagamentiDocumento(Taldaro.SDK.Core.Fattura_PA.Documento.GetStandard(theDataFattura, null));
        }

        /// <summary>
        /// Returns false with a LogicalViolation message when MODPAGAM_TXC matches none of the
        /// codes allowed for the invoice date. It returns false without throwing, so the message
        /// reaches Validate as produced here.
        /// </summary>
        private bool VerificaModalitaPagamentiImplementati(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // Only null skips the check; an empty string still goes through the list and fails
                // unless some converted code is empty.
                if (this.MODPAGAM_TXC == null)
                    return true;
                FPAS reg_FPAS = new FPAS();
                reg_FPAS.ID_RGD = this.FPASID_UID;
                if (!reg_FPAS.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                List<Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti> lModalitaPagamenti = this.GetModalitaPagamentiImplementati(reg_FPAS.DATA_DTC);
                bool trovato = false;
                foreach (Taldaro.SDK.Core.Fattura_PA.Documento.ModalitaPagamenti lModalitaPagamento in lModalitaPagamenti)
                {
                    string lMP = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiModalitaPagamenti(lModalitaPagamento);
                    // String == compares ordinally and is case-sensitive, so "mp05" would not
                    // match a converted "MP05".
                    if (this.MODPAGAM_TXC == lMP)
                    {
                        trovato = true;
                        break;
                    }
                }
                if (!trovato)
                {
                    theErrorMessage = new ErrorMessage("La 'Modalità di Pagamento' non è compatibile con il periodo di emissione della fattura.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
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
