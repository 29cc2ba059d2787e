/*
 * Defines two bound entities: PPAG, a row of amounts, VAT and billing dates, and PSAL, a stage
 * with a description and dates, each tied to a parent PREV through IDPREV_UID. PPAG's lifecycle
 * hooks run inside the caller's SqlTransaction. Before a create or update they read the PREV,
 * apply the rules for billing mode "S", ask ValidateRight for "UPDATE" on the PREV and on its
 * RDAC, and derive VAT and gross amount from the net amount. After a create, update or delete they
 * have the PREV recompute its total. UI helpers supply choice lists, and CalcolaDate derives
 * period and payment dates from the PREV's rows ordered by a query's ROWNUMBER.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Security.Principal;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
    /// <summary>
    /// Each instance belongs to one PREV, and its hooks keep that PREV's total in step.
    /// CalcolaImportoTotale recomputes IVATOTAL_IMP and IMPORTO_IMP before every create and update,
    /// so values written straight into those two fields are replaced on save.
    /// </summary>
    [ModelNumber("MSTMDL-PRJ-ERP-ACQ-PPAG")]
    [TableBinding("MDL_ACQ_PPAG", false, true, false)]
    public class PPAG : BoundEntity
    {
        /// <summary>
        /// Gross amount, set by CalcolaImportoTotale as IMPNETTO_IMP plus IVATOTAL_IMP.
        /// </summary>
        [FieldBinding("IMPORTO__IMP", null, true, false, "Importo Totale")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [PartNumber("NN4386XD")]
        public decimal IMPORTO_IMP = 0.000000m;
        /// <summary>
        /// The current value is kept in the choice list built by UIGetListaTipiPagamento even when
        /// it is missing from the rows read there.
        /// </summary>
        [FieldBinding("IDTPAG___UID", null, true, true, "Id Tipo di Pagamento")]
        [ParentBinding(typeof(Modules.CNT.Classes.TPAG))]
        [FieldRuleString("UID", true)]
        [PartNumber("NN5386XD")]
        public string IDTPAG_UID;
        /// <summary>
        /// Every hook and helper loads the parent PREV through this id, and any failed Read is
        /// turned into an error result.
        /// </summary>
        [FieldBinding("IDPREV___UID", null, false, false, "Id Preventivo")]
        [ParentBinding(typeof(PREV))]
        [FieldRuleString("UID", true)]
        [PartNumber("NN6386XD")]
        public string IDPREV_UID;
        /// <summary>
        /// Required only when MODFATT_TXC is "S": both pre-save hooks then refuse a null value with
        /// a LogicalViolation. In that mode CalcolaDate reads this PSAL's DTEFFETT_DTC as its
        /// reference date.
        /// </summary>
        [FieldBinding("IDPSAL___UID", null, true, true, "Id SAL del Preventivo")]
        [ParentBinding(typeof(PSAL))]
        [FieldRuleString("UID", false)]
        [PartNumber("UN6396BD")]
        public string IDPSAL_UID;
        /// <summary>
        /// UIGetListaModalitaFatturazione offers the codes "C", "O" and "S". CalcolaDate chooses
        /// its reference date by these codes, and any other value leaves that date null.
        /// </summary>
        [FieldBinding("MODFATT__TXC", null, true, true, "Modalità di Fatturazione")]
        [FieldRuleString(1, 1)]
        [PartNumber("DN1386ZD")]
        public string MODFATT_TXC;
        /// <summary>
        /// Number of months CalcolaDate adds to the reference date to get the start of the period.
        /// It is cast to int there.
        /// </summary>
        [FieldBinding("PERMESI__ING", null, true, true, "Periodo in Mesi")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("DN2386ZD")]
        public long PERMESI_ING;
        /// <summary>
        /// When false, CalcolaDate puts the payment date on the period start. When true, it puts it
        /// on the day after the period end, or leaves it null if no end could be computed.
        /// </summary>
        [FieldBinding("POSTICIP_SNG", null, true, true, "Fatturazione Posticipata")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("DN3386ZD")]
        public bool POSTICIP_SNG;
        /// <summary>
        /// In mode "S", a null value is filled from the linked PSAL's DESCRIZ_TXX before saving.
        /// Any non-null value, including an empty string, is kept.
        /// </summary>
        [FieldBinding("SALDESCR_TXG", null, true, true, "Descrizione SAL")]
        [FieldRuleString("TXG", false)]
        [PartNumber("DN4386ZD")]
        public string SALDESCR_TXG;

        /// <summary>
        /// Net amount, the only amount CalcolaImportoTotale takes as input.
        /// </summary>
        [FieldBinding("IMPNETTO_IMP", null, true, true, "Importo Netto")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [PartNumber("HN9386ZD")]
        public decimal IMPNETTO_IMP = 0.000000m;
        /// <summary>
        /// Derived from IMPNETTO_IMP and RATEOIVA_ALI on every create and update.
        /// </summary>
        [FieldBinding("IVATOTAL_IMP", null, true, false, "Totale IVA")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [PartNumber("IN2386ZD")]
        public decimal IVATOTAL_IMP = 0.000000m;
        /// <summary>
        /// A percentage: CalcolaImportoTotale divides it by 100, so 22 means 22 percent.
        /// </summary>
        [FieldBinding("RATEOIVA_ALI", null, true, false, "Rateo IVA")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("IN3386ZD")]
        public decimal RATEOIVA_ALI = 0.000000m;
        [FieldBinding("CODICIVA_TXG", null, true, true, "Codice IVA")]
        [FieldRuleString("TXG", false)]
        [PartNumber("IN0386ZD")]
        public string CODICIVA_TXG;
        [FieldBinding("DESCRIVA_TXG", null, true, false, "Descrizione IVA")]
        [FieldRuleString("TXG", false)]
        [PartNumber("IN1386ZD")]
        public string DESCRIVA_TXG;
        /// <summary>
        /// CalcolaDate computes values for this field, DTINIRIF_DTC and DTPAGAM_DTC, but returns
        /// them through out parameters and does not assign them.
        /// </summary>
        [FieldBinding("DTFINRIF_DTC", null, true, true, "Data Fine Riferimento")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("UN3396BD")]
        public DateTime? DTFINRIF_DTC;
        [FieldBinding("DTINIRIF_DTC", null, true, true, "Data Inizio Riferimento")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("UN4396BD")]
        public DateTime? DTINIRIF_DTC;
        [FieldBinding("DTPAGAM__DTC", null, true, true, "Data Pagamento")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("UN5396BD")]
        public DateTime? DTPAGAM_DTC;
        [FieldBinding("PREVIS___SNG", null, true, true, "Previsionale")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("JN1396RD")]
        public bool PREVIS_SNG;

        /// <summary>
        /// Runs before insert. The steps are: read the PREV, apply the mode "S" rules, ask
        /// ValidateRight on the PREV and then on the RDAC named by its IDRDAC_UID, derive the
        /// amounts, and only then call the base hook. A missing SAL returns false directly. A
        /// failed Read is thrown as ErrorMessageException and, like any other exception, ends as
        /// theErrorMessage with a false result.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                PREV lPREV = new PREV();
                lPREV.ID_RGD = this.IDPREV_UID;
                if (!lPREV.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The comparison is ordinal and case-sensitive, so a lowercase "s" skips the SAL
                // rules.
                if (this.MODFATT_TXC == "S")
                {
                    if (this.IDPSAL_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Se il Pagamento ha una modalità di fatturazione di tipo 'SAL' occorre indicare il SAL di riferimento.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }

                    // The PSAL is read only when the description is still null, which saves a read
                    // when the caller already supplied one.
                    if (this.SALDESCR_TXG == null)
                    {
                        PSAL lSAL = new PSAL();
                        lSAL.ID_RGD = this.IDPSAL_UID;
                        if (!lSAL.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        this.SALDESCR_TXG = lSAL.DESCRIZ_TXX;
                    }
                }

                // The checks target the parent PREV and its RDAC, because the after-hooks change
                // the PREV's total.
                lPREV.ValidateRight(theSqlTransaction, "UPDATE");
                RDAC lRDAC = new RDAC();
                lRDAC.ID_RGD = lPREV.IDRDAC_UID;
                if (!lRDAC.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                lRDAC.ValidateRight(theSqlTransaction, "UPDATE");

                // The amounts are derived before the base hook, so IVATOTAL_IMP and IMPORTO_IMP
                // already hold their new values when base.OnBeforeCreate runs.
                CalcolaImportoTotale();

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
        /// <summary>
        /// After insert, the PREV is read again in the same transaction and
        /// AggiornaImportoTotalePreventivo recomputes its total with the new row included. A
        /// failure there makes the hook return false.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {

                PREV lPREV = new PREV();
                lPREV.ID_RGD = this.IDPREV_UID;
                if (!lPREV.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (!lPREV.AggiornaImportoTotalePreventivo(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
        /// <summary>
        /// Repeats OnBeforeCreate step for step before an update. A change to either copy has to be
        /// made in both, or creates and updates will follow different rules.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                PREV lPREV = new PREV();
                lPREV.ID_RGD = this.IDPREV_UID;
                if (!lPREV.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (this.MODFATT_TXC == "S")
                {
                    if (this.IDPSAL_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Se il Pagamento ha una modalità di fatturazione di tipo 'SAL' occorre indicare il SAL di riferimento.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }

                    if (this.SALDESCR_TXG == null)
                    {
                        PSAL lSAL = new PSAL();
                        lSAL.ID_RGD = this.IDPSAL_UID;
                        if (!lSAL.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        this.SALDESCR_TXG = lSAL.DESCRIZ_TXX;
                    }
                }

                lPREV.ValidateRight(theSqlTransaction, "UPDATE");
                RDAC lRDAC = new RDAC();
                lRDAC.ID_RGD = lPREV.IDRDAC_UID;
                if (!lRDAC.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                lRDAC.ValidateRight(theSqlTransaction, "UPDATE");

                CalcolaImportoTotale();

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
        /// <summary>
        /// Recomputes the parent PREV's total after an update, as OnAfterCreate does after an
        /// insert.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                PREV lPREV = new PREV();
                lPREV.ID_RGD = this.IDPREV_UID;
                if (!lPREV.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (!lPREV.AggiornaImportoTotalePreventivo(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage); ;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
        /// <summary>
        /// After a delete, the parent is found through IDPREV_UID of this in-memory instance, and
        /// its total is recomputed without the removed row.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                PREV lPREV = new PREV();
                lPREV.ID_RGD = this.IDPREV_UID;
                if (!lPREV.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (!lPREV.AggiornaImportoTotalePreventivo(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
        /// <summary>
        /// Before a delete, only ValidateRight on the PREV and its RDAC is called. No SAL rule or
        /// amount calculation applies.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                PREV lPREV = new PREV();
                lPREV.ID_RGD = this.IDPREV_UID;
                if (!lPREV.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                lPREV.ValidateRight(theSqlTransaction, "UPDATE");
                RDAC lRDAC = new RDAC();
                lRDAC.ID_RGD = lPREV.IDRDAC_UID;
                if (!lRDAC.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                lRDAC.ValidateRight(theSqlTransaction, "UPDATE");

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Builds the payment-type choices as pairs of upper-cased TPAG id and NOME_TXG. The
        /// default value is the IDTPAG_UID of the FORN linked from the PREV, or null when the PREV
        /// has no IDFORN_UID. All reads here use the overloads without a transaction. On failure
        /// every out value is null and the method returns false.
        /// </summary>
        public bool UIGetListaTipiPagamento(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiPagamento, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDefaultValue = null;

                PREV lPREV = new PREV();
                lPREV.ID_RGD = this.IDPREV_UID;

                if (!lPREV.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (lPREV.IDFORN_UID != null)
                {
                    Modules.CNT.Classes.FORN lFORN = new Modules.CNT.Classes.FORN();
                    lFORN.ID_RGD = lPREV.IDFORN_UID;
                    if (!lFORN.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    theDefaultValue = lFORN.IDTPAG_UID;
                }

                theListaTipiPagamento = new List<KeyValuePair<object, string>>();

                System.Data.DataTable lDataTablePND;
                lDataTablePND = new System.Data.DataTable();
                Modules.CNT.Classes.TPAG lTPAG = new Modules.CNT.Classes.TPAG();
                if (!lTPAG.Read(new ParentReference(null, ""), lDataTablePND, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                bool lTPAGTrovato = false;

                foreach (DataRow lDataRowPND in lDataTablePND.Rows)
                {
                    lTPAG = new Modules.CNT.Classes.TPAG();
                    lTPAG.LoadFromDataRow(lDataRowPND);
                    // Keys are upper-cased, so the match test below lowercases both sides to find
                    // the current value whatever its case.
                    theListaTipiPagamento.Add(new KeyValuePair<object, string>(lTPAG.ID_RGD.ToUpper(), lTPAG.NOME_TXG));

                    if (this.IDTPAG_UID != null && this.IDTPAG_UID.ToLower() == lTPAG.ID_RGD.ToLower())
                        lTPAGTrovato = true;
                }

                // If the current IDTPAG_UID was not among the rows read, it is read on its own and
                // appended so that the current choice stays selectable. This entry's key keeps its
                // original case rather than being upper-cased.
                if (this.IDTPAG_UID != null && !lTPAGTrovato)
                {
                    lTPAG = new Modules.CNT.Classes.TPAG();
                    lTPAG.ID_RGD = this.IDTPAG_UID;
                    if (!lTPAG.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    theListaTipiPagamento.Add(new KeyValuePair<object, string>(lTPAG.ID_RGD, lTPAG.NOME_TXG));
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaTipiPagamento = null;
                theDefaultValue = null;
                return false;
            }
        }
        /// <summary>
        /// A fixed list of three billing modes with no data access. theDefaultValue stays null.
        /// </summary>
        public bool UIGetListaModalitaFatturazione(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaModalitaFatturazione, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaModalitaFatturazione = new List<KeyValuePair<object, string>>();
                theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("C", "Alla Consegna"));
                theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("O", "All'Ordine"));
                theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("S", "SAL (Stato avanzamento lavori)"));
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaModalitaFatturazione = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Example: IMPNETTO_IMP 10.05 and RATEOIVA_ALI 22 give 10.05 × 0.22 = 2.211, which rounds
        /// to 2.21, so IMPORTO_IMP becomes 12.26. Math.Round with two decimals uses banker's
        /// rounding by default, so 0.125 becomes 0.12. The total itself is not rounded again.
        /// </summary>
        private void CalcolaImportoTotale()
        {
            this.IVATOTAL_IMP = Math.Round(this.IMPNETTO_IMP * (this.RATEOIVA_ALI / 100), 2);
            this.IMPORTO_IMP = this.IMPNETTO_IMP + this.IVATOTAL_IMP;
        }
        /// <summary>
        /// Computes this row's period start, period end and payment date without saving them. With
        /// a null transaction it opens its own through SqlServerDriver, commits on success and
        /// rolls back on error. With a given transaction it leaves commit and rollback to the
        /// caller. Errors in the inner block are rethrown to the outer catch, which returns false
        /// with all three dates null.
        /// </summary>
        public bool CalcolaDate(SqlTransaction theSqlTransaction, out DateTime? theDataInizioRiferimento, out DateTime? theDataFineRiferimento, out DateTime? theDataPagamento, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theDataInizioRiferimento = null;
                theDataFineRiferimento = null;
                theDataPagamento = null;

                // When RequireCreate reports true, the method returns success with all dates null
                // before touching any data.
                if (this.RequireCreate())
                    return true;

                SqlTransaction lSqlTransaction = theSqlTransaction;

                if (theSqlTransaction == null)
                    lSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    PREV lPREV = new PREV();
                    lPREV.ID_RGD = this.IDPREV_UID;
                    if (!lPREV.Read(lSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    RDAC lRDAC = new RDAC();
                    lRDAC.ID_RGD = lPREV.IDRDAC_UID;
                    if (!lRDAC.Read(lSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    DataTable lDataTable = new DataTable();
                    // The query receives the PREV id and this row's billing mode. The code reads
                    // ID_PAGAMENTO, ROWNUMBER and PERIODO_MESI from its rows.
                    if (!SqlServerDriver.ReadCustomTable(new Modules.ACQ.Queries.GETPAGAMENTIPREVDATE() { INPUT_ID_PREVENTIVO = { Value = lPREV.ID_RGD }, INPUT_MOD_FATTURAZIONE = { Value = this.MODFATT_TXC } }, lSqlTransaction, out lDataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    int lPosizione;
                    // This row's position in the result. Its neighbours are the rows whose
                    // ROWNUMBER is one less and one more: at 3 they are 2 and 4, the first row has
                    // no previous and the last has no next.
                    lPosizione = Convert.ToInt32(lDataTable.Select("ID_PAGAMENTO = '" + this.ID_RGD + "'")[0]["ROWNUMBER"]);

                    DataRow[] lDataRowPrec = lDataTable.Select("ROWNUMBER = " + (lPosizione - 1).ToString());
                    DataRow[] lDataRowSucc = lDataTable.Select("ROWNUMBER = " + (lPosizione + 1).ToString());

                    Nullable<DateTime> lDataRiferimento;
                    lDataRiferimento = null;

                    // "C" takes the RDAC's CONSDATA_DTC and "O" takes the PREV's DATA_DTC. "S"
                    // takes the linked PSAL's DTEFFETT_DTC only when it has a value. In every
                    // other case the date stays null, and all three results stay null.
                    switch (this.MODFATT_TXC)
                    {
                        case "C":
                            lDataRiferimento = lRDAC.CONSDATA_DTC;
                            break;
                        case "O":
                            lDataRiferimento = lPREV.DATA_DTC;
                            break;
                        case "S":
                            PSAL lPSAL = new PSAL();
                            lPSAL.ID_RGD = this.IDPSAL_UID;
                            if (!lPSAL.Read(lSqlTransaction, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            if (lPSAL.DTEFFETT_DTC.HasValue)
                                lDataRiferimento = lPSAL.DTEFFETT_DTC;
                            break;
                    }

                    if (lDataRiferimento.HasValue)
                    {
                        // Start is the reference date plus PERMESI_ING months, so PERMESI_ING 2
                        // gives a start two months after the reference. AddMonths clamps to month
                        // end, so the 31st plus one month can land on the 30th or earlier.
                        theDataInizioRiferimento = lDataRiferimento.Value.AddMonths((int)this.PERMESI_ING);

                        // With a single row there is no neighbour, so no end date is set and a
                        // deferred payment date stays null.
                        if (lDataTable.Rows.Count > 1)
                        {
                            // When a next row exists, the period ends one day before the reference
                            // date plus the next row's PERIODO_MESI months. For example, a next
                            // value of 3 ends this period the day before the reference plus three
                            // months.
                            if (lDataRowSucc.Length == 1)
                            {
                                int lGiorniPeriodo = Convert.ToInt32(lDataRowSucc[0]["PERIODO_MESI"]);
                                DateTime lDataInizio = lDataRiferimento.Value.AddMonths(lGiorniPeriodo);
                                theDataFineRiferimento = lDataInizio.AddDays(-1);
                            }
                            else if (lDataRowPrec.Length == 1)
                            {
                                int lGiorniPeriodo;
                                DateTime lDataInizio;

                                // For the last row, the period length is copied from the gap to
                                // the previous row. lPeriodoCorrente is the number of days from
                                // the reference plus the previous row's PERIODO_MESI months to
                                // this start, and the end is start plus that gap minus one. A
                                // 30-day gap therefore gives an end 29 days after the start.
                                lGiorniPeriodo = Convert.ToInt32(lDataRowPrec[0]["PERIODO_MESI"]);
                                lDataInizio = lDataRiferimento.Value.AddMonths(lGiorniPeriodo);

                                int lPeriodoCorrente = Convert.ToInt32((theDataInizioRiferimento - lDataInizio).Value.TotalDays);
                                theDataFineRiferimento = theDataInizioRiferimento.Value.AddDays(lPeriodoCorrente - 1);
                            }
                        }

                        // A deferred payment falls on the day after the end. When a next row
                        // exists, that is the reference date plus the next row's PERIODO_MESI
                        // months.
                        if (!this.POSTICIP_SNG)
                            theDataPagamento = theDataInizioRiferimento;
                        else if (theDataFineRiferimento.HasValue)
                            theDataPagamento = theDataFineRiferimento.Value.AddDays(1);
                    }

                    // Commits only a transaction this method opened itself.
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(lSqlTransaction);
                }
                catch (Exception)
                {
                    // Rolls back only its own transaction, then rethrows so the outer catch builds
                    // the error and clears the dates.
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(lSqlTransaction);
                    throw;
                }

                return true;

            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);

                theDataInizioRiferimento = null;
                theDataFineRiferimento = null;
                theDataPagamento = null;

                return false;
            }
        }
    }

    /// <summary>
    /// A PREV child that PPAG rows in mode "S" point to. They take their description from it and,
    /// through DTEFFETT_DTC, their reference date.
    /// </summary>
    [TableBinding("MDL_ACQ_PSAL", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ACQ-PSAL")]
    public class PSAL : BoundEntity
    {
        [FieldBinding("IDPREV___UID", null, false, false, "Id Preventivo")]
        [ParentBinding(typeof(PREV))]
        [FieldRuleString("UID", true)]
        [PartNumber("UN2396BD")]
        public string IDPREV_UID;
        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [FieldRuleString("TXX", true)]
        [PartNumber("TN9396BD")]
        public string DESCRIZ_TXX;
        /// <summary>
        /// PPAG.CalcolaDate uses this as the reference date in mode "S". While it is null, those
        /// rows get no dates.
        /// </summary>
        [FieldBinding("DTEFFETT_DTC", null, true, true, "Data effettiva")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("UN0396BD")]
        public DateTime? DTEFFETT_DTC;
        /// <summary>
        /// The estimated date shown at the start of GetSummary's text.
        /// </summary>
        [FieldBinding("DTSTIMA__DTC", null, true, true, "Data stimata")]
        [FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        [PartNumber("UN1396BD")]
        public DateTime? DTSTIMA_DTC;

        /// <summary>
        /// The text is "Data stimata: ", then the short date of DTSTIMA_DTC in the current culture,
        /// then " - " and the description. A description longer than 50 characters is cut to its
        /// first 50 followed by " ...", so an 80-character one shows 50 plus the marker. Any
        /// exception gives false and a null summary.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theSummaryText = "Data stimata: " + this.DTSTIMA_DTC.Value.ToShortDateString() + " - ";
                if (this.DESCRIZ_TXX.Length <= 50)
                    theSummaryText += this.DESCRIZ_TXX;
                else
                {
                    string lSummaryText = this.DESCRIZ_TXX.Substring(0, 50);
                    theSummaryText += lSummaryText + " ...";
                }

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
