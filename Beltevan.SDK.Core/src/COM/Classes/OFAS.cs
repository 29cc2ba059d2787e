/*
 * Binds a record to table MDL_COM_OFAS and enforces its workflow and scheduling rules inside the
 * caller's SqlTransaction. Field attributes declare columns, validation rules and the status codes
 * BOZZA, APPRV, INLAV, ANNUL and COMPL, each attached to a date field. OnBeforeSetNativeStatus
 * guards entry into four of those codes using dependency counts, the parent CORD's status and
 * SALPERC_ALI. The create and update hooks read the parent CORD, derive DATAFINE_DTC through
 * CalcolaDataFine from the order's minute-of-day bounds TULAVINI_ING and TULAVFIN_ING, and then
 * call AggiornaDatiPianificazione on the order; delete keeps the order in ourOrdineForDelete so
 * that call can still run afterwards. Every method reports failure as false plus an ErrorMessage
 * instead of letting an exception escape.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.COM.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    [TableBinding("MDL_COM_OFAS", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-OFAS")]
    public class OFAS : BoundEntity
    {
        /// <summary>
        /// Key of the parent CORD; every hook that reads the order copies this value into
        /// CORD.ID_RGD, so it must be set before create, update or delete.
        /// </summary>
        [FieldBinding("IDCORD___UID", null, false, false, "Id Ordine della Commessa")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CORD))]
        [PartNumber("TN0396ED")]
        public string IDCORD_UID;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("TN1396ED")]
        public string CODICE_TXC;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("TN2396ED")]
        public string NOME_TXG;

        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("TN3396ED")]
        public string DESCRIZ_TXX;

        /// <summary>
        /// Work length in minutes: CalcolaDataFine divides it by NUMADDET_ING, and AggiornaDatiFase
        /// uses it as the divisor of ERLAVPER_ALI, which is why Validate rejects zero.
        /// </summary>
        [FieldBinding("DURATMIN_ING", null, true, true, "Durata in minuti")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("TN4396ED")]
        public long DURATMIN_ING;

        /// <summary>
        /// OnBeforeCreate may move a midnight value to the order's start minute, and
        /// CalcolaDataFine starts counting from here; both read .Value, so a null start makes them
        /// fail through their catch.
        /// </summary>
        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data Inizio")]
        [FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
        [PartNumber("TN5396ED")]
        public Nullable<DateTime> DATAINIZ_DTC;

        /// <summary>
        /// Written only by OnAfterCreate and OnAfterUpdate, using the result of CalcolaDataFine.
        /// </summary>
        [FieldBinding("DATAFINE_DTC", null, true, false, "Data Fine")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("TN6396ED")]
        public Nullable<DateTime> DATAFINE_DTC;

        [FieldBinding("DATASCAD_DTC", null, true, true, "Data Scadenza")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("TN7396ED")]
        public Nullable<DateTime> DATASCAD_DTC;

        [FieldBinding("RICHCOLL_SNG", null, true, true, "Richiesto Collaudo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("TN8396ED")]
        public Boolean RICHCOLL_SNG;

        [FieldBinding("VALORE___IMP", null, true, true, "Valore contrattuale")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0d)]
        [PartNumber("TN9396ED")]
        public decimal VALORE_IMP = 0.000000M;

        /// <summary>
        /// This field, ERLAVPER_ALI and SALPERC_ALI are recomputed together by AggiornaDatiFase
        /// from the OFAG rows.
        /// </summary>
        [FieldBinding("ERLAVNUM_ING", null, true, false, "Erogazione della lavorazione rispetto alla durata in valore numerico")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("UN1396ED")]
        public long ERLAVNUM_ING;

        [FieldBinding("ERLAVPER_ALI", null, true, false, "Percentuale di erogazione della lavorazione rispetto alla durata")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("UN0396ED")]
        public decimal ERLAVPER_ALI = 0.000000M;

        /// <summary>
        /// OnBeforeSetNativeStatus allows COMPL only when this holds exactly 100.
        /// </summary>
        [FieldBinding("SALPERC__ALI", null, true, false, "SAL in percentuale")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("UN2396ED")]
        public decimal SALPERC_ALI = 0.000000M;

        /// <summary>
        /// Each FieldStatusBinding ties a status code to the date field under it; the codes APPRV,
        /// INLAV, ANNUL and COMPL below are the ones switched on in OnBeforeSetNativeStatus.
        /// </summary>
        [FieldStatusBinding("Bozza", "BOZZA")]
        [FieldBinding("DTBOZZA__DTR", "GETDATE()", false, false, "Data di messa in Bozza")]
        [FieldRuleDate("DTR", true, 0L)]
        [PartNumber("UN3396ED")]
        public Nullable<DateTime> DTBOZZA_DTR;

        [FieldStatusBinding("Approvata", "APPRV")]
        [FieldStatusTransition("BOZZA", 10, "Approva")]
        [FieldBinding("DTAPPROV_DTC", null, true, true, "Data di approvazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("UN4396ED")]
        public Nullable<DateTime> DTAPPROV_DTC;

        /// <summary>
        /// This status carries two transition attributes, naming APPRV and COMPL with orders 10 and
        /// 20.
        /// </summary>
        [FieldStatusBinding("In lavorazione", "INLAV")]
        [FieldStatusTransition("APPRV", 10, "In lavorazione")]
        [FieldStatusTransition("COMPL", 20, "Rimetti in lavorazione")]
        [FieldBinding("DTLAVORZ_DTC", null, true, true, "Data di messa in lavorazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("UN5396ED")]
        public Nullable<DateTime> DTLAVORZ_DTC;

        /// <summary>
        /// Entering this status runs GestisciAnnullamentoFasiDipendenti first.
        /// </summary>
        [FieldStatusBinding("Annullata", "ANNUL")]
        [FieldStatusTransition("APPRV", 10, "Annulla")]
        [FieldStatusTransition("INLAV", 20, "Annulla")]
        [FieldBinding("DTANNULL_DTC", null, true, true, "Data annullamento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("UN6396ED")]
        public Nullable<DateTime> DTANNULL_DTC;

        [FieldStatusBinding("Completata", "COMPL")]
        [FieldStatusTransition("INLAV", 10, "Completa")]
        [FieldBinding("DTCOMPL__DTC", null, true, true, "Data di completamento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("UN7396ED")]
        public Nullable<DateTime> DTCOMPL_DTC;

        /// <summary>
        /// Starts at 1 so a new instance never divides by zero in CalcolaDataFine.
        /// </summary>
        [FieldBinding("NUMADDET_ING", null, true, true, "Numero Addetti")]
        [FieldRuleNumeric("ING", 1)]
        [PartNumber("XN1396ED")]
        public long NUMADDET_ING = 1;

        /// <summary>
        /// Builds "CODICE - NOME"; a null field joins as empty text, so CODICE_TXC "A01" with a
        /// null name gives "A01 - ".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction,
                                        out string theSummaryText,
                                        out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";
                theSummaryText += this.CODICE_TXC + " - " + this.NOME_TXG;

                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }    
        }

        /// <summary>
        /// Checks only for zero in the two divisor fields; negative values pass this method.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction,
                                      out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (this.DURATMIN_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("La Durata della Fase non può essere uguale a zero.",
                                                       ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                // A zero here would make the division in CalcolaDataFine throw.
                if (this.NUMADDET_ING == 0)
                {
                    theErrorMessage = new ErrorMessage("Il numero di Addetti della Fase non può essere uguale a zero.",
                                                       ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        protected override bool OnBeforeSetNativeStatus(SqlTransaction theSqlTransaction,
                                                        string theCurrentNativeStatusCode,
                                                        string theTargetNativeStatusCode,
                                                        string theWorkflowTransitionNote,
                                                        object theCustomData,
                                                        out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // ToUpper lets lowercase targets match; any other code skips all checks and
                // returns true, and a null target throws and comes back as false.
                switch (theTargetNativeStatusCode.ToUpper())
                {
                    case "APPRV":
                        // A helper's failure is rethrown so that the catch below turns it into the
                        // returned ErrorMessage.
                        if (!this.VerificaApprovazioneFase(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        break;
                    case "INLAV":
                        if (!this.VerificaInLavorazioneFase(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        break;
                    case "ANNUL":
                        // Runs before this record's own status changes, so dependents are handled
                        // even while this record is still in its previous state.
                        if (!this.GestisciAnnullamentoFasiDipendenti(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        break;
                    case "COMPL":
                        // Exact decimal comparison, so 99.99 is refused; the value comes from
                        // AggiornaDatiFase, which therefore has to run after the latest OFAG
                        // changes.
                        if (this.SALPERC_ALI != 100)
                        {
                            theErrorMessage = new ErrorMessage("La verifica per il Completamento della Fase ha dato esito negativo. " +
                                                               "Il SAL totale non ha raggiunto il 100%.",
                                                               ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                        break;
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction,
                                               out ErrorMessage theErrorMessage)
        {
            try
            {
                // Integro la data scelta in creazione con la prima ora possibile che prevede quella fase
                if (this.DATAINIZ_DTC.Value.Hour == 0 && this.DATAINIZ_DTC.Value.Minute == 0)
                {
                    // A start of exactly 00:00 (seconds are ignored) is treated as a date with no
                    // chosen time and is moved to the order's TULAVINI_ING minute.
                    CORD ordine = new CORD();
                    ordine.ID_RGD = this.IDCORD_UID;
                    if (!ordine.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // A zero start minute leaves the date at midnight.
                    if (ordine.TULAVINI_ING != 0)
                    {
                        // Converto i minuti di tolleranza in ore e minuti
                        int ore = (int)Math.Round((decimal)ordine.TULAVINI_ING / 60);
                        // Splits TULAVINI_ING with half-to-even rounding, and the two parts always
                        // add back to the full value: 510 gives 8.5, which rounds to 8 hours plus
                        // 30 minutes (08:30); 450 gives 7.5, which rounds to 8 hours minus 30
                        // minutes (07:30).
                        int minuti = (int)ordine.TULAVINI_ING - (ore * 60);
                        this.DATAINIZ_DTC = this.DATAINIZ_DTC.Value.AddHours(ore).AddMinutes(minuti);
                    }
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction,
                                              ref bool theNeedReload,
                                              out ErrorMessage theErrorMessage)
        {
            try
            {
                // The order is read again on each call, so the window always reflects its current
                // values.
                CORD ordine = new CORD();
                ordine.ID_RGD = this.IDCORD_UID;
                if (!ordine.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // CalcolaDataFine is only reached when the end minute exceeds the start minute,
                // which its loop needs in order to finish.
                if (ordine.TULAVFIN_ING - ordine.TULAVINI_ING > 0)
                {
                    Nullable<DateTime> dataFine;
                    if (!this.CalcolaDataFine(ordine, out dataFine, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    this.DATAFINE_DTC = dataFine;
                    // DATAFINE_DTC is computed after the row exists, so it is saved with a second
                    // write through UpdateRaw.
                    if (this.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }

                // Runs even when no end date was computed.
                if(!ordine.AggiornaDatiPianificazione(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction,
                                               out ErrorMessage theErrorMessage)
        {
            try
            {
                // Verifico se ci sono fasi padre che impediscono la scelta della data di inizio 
                // prima della Data Inizio di quelle fasi dalle quali attualmente dipende
                OFDP ofdp = new OFDP();
                DataTable dtOfdp = new DataTable();
                // Selects the OFDP links whose IDOFASFG_UID is this record; each one names in
                // IDOFASPD_UID a record this one depends on, the reverse direction of the read in
                // GestisciAnnullamentoFasiDipendenti.
                if (!ofdp.Read(new BoundEntity.ParentReference(this, "IDOFASFG_UID"), dtOfdp, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                foreach (DataRow row in dtOfdp.Rows)
                {
                    ofdp = new OFDP();
                    ofdp.LoadFromDataRow(row);
                    OFAS faggio = new OFAS();
                    faggio.ID_RGD = ofdp.IDOFASPD_UID;
                    if (!faggio.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Verifico che la data per l'ora di inizio scelta sia >= di quella della Fase con cui è legato
                    if (this.DATAINIZ_DTC < faggio.DATAINIZ_DTC)
                    {
                        // Reached only when both dates have values, because a lifted < on
                        // Nullable<DateTime> is false if either side is null; an equal start is
                        // accepted. The first earlier dependency ends the loop.
                        theErrorMessage = new ErrorMessage("La Data di Inizio della Fase non può essere " +
                                                            "precedente a quella della Fase con Codice '" + faggio.CODICE_TXC +
                                                            "' da cui attualmente dipende.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction,
                                              ref bool theNeedReload,
                                              out ErrorMessage theErrorMessage)
        {
            try
            {
                CORD ordine = new CORD();
                ordine.ID_RGD = this.IDCORD_UID;
                if (!ordine.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Same end-date and planning refresh as OnAfterCreate, so edits to the start,
                // duration or worker count carry through to DATAFINE_DTC.
                if (ordine.TULAVFIN_ING - ordine.TULAVINI_ING > 0)
                {
                    Nullable<DateTime> dataFine;
                    if (!this.CalcolaDataFine(ordine, out dataFine, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    this.DATAFINE_DTC = dataFine;
                    if (this.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }

                if(!ordine.AggiornaDatiPianificazione(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Filled by OnBeforeDelete while the row can still be read and emptied by OnAfterDelete;
        /// null means no planning refresh is pending.
        /// </summary>
        private CORD ourOrdineForDelete;

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction,
                                               string theCausal,
                                               out ErrorMessage theErrorMessage)
        {
            try
            {
                CORD ordine = new CORD();
                ordine.ID_RGD = this.IDCORD_UID;
                if (!ordine.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                this.ourOrdineForDelete = new CORD();
                this.ourOrdineForDelete = ordine;

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction,
                                              out ErrorMessage theErrorMessage)
        {
            try
            {
                // Skips the refresh when OnBeforeDelete did not store an order, and clears the
                // field afterwards so a later delete on the same instance cannot reuse a stale
                // order.
                if (this.ourOrdineForDelete != null)
                {
                    if (!this.ourOrdineForDelete.AggiornaDatiPianificazione(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    this.ourOrdineForDelete = null;
                }

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        public bool AggiornaDatiFase(SqlTransaction theSqlTransaction,
                                     out ErrorMessage theErrorMessage)
        {
            try
            {
                OFAG ofag = new OFAG();
                DataTable dtOfag = new DataTable();
                // Loads the OFAG rows whose IDOFAS___UID points to this record.
                if (!ofag.Read(new ParentReference(this, "IDOFAS___UID"), dtOfag, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                decimal sal = 0;
                long errM = 0;

                foreach (DataRow row in dtOfag.Rows)
                {
                    ofag = new OFAG();
                    ofag.LoadFromDataRow(row);
                    // Only rows whose TIPO_TXC is exactly "SAL" (case-sensitive) add weight, while
                    // every row adds its EROGZMIN_ING minutes.
                    if (ofag.TIPO_TXC == "SAL")
                        sal += ofag.PESOSAL_ALI;

                    errM += ofag.EROGZMIN_ING;
                }

                // The check comes before any field is assigned, so a rejection leaves the three
                // totals unchanged.
                if (sal > 100)
                {
                    theErrorMessage = new ErrorMessage("Non è possibile che la percentuale di SAL possa superare il 100%.",
                                                       ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                this.ERLAVNUM_ING = errM;
                // Percentage of the duration already delivered, for example 90 minutes on a
                // DURATMIN_ING of 240 gives 37.50; a zero duration throws and is returned as
                // false.
                this.ERLAVPER_ALI = Math.Round((decimal)errM / this.DURATMIN_ING * 100, 2);
                this.SALPERC_ALI = sal;
                // Uses Update rather than UpdateRaw to save the three totals.
                if (this.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        private bool VerificaApprovazioneFase(SqlTransaction theSqlTransaction,
                                              out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable dt;
                VERIFICAAPPROVAZIONEFASEORDINE query = new VERIFICAAPPROVAZIONEFASEORDINE();
                query.INPUT_ID_FASE.Value = this.ID_RGD;
                if(!SqlServerDriver.ReadCustomTable(query, theSqlTransaction, out dt, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Expects the query to return at least one row of counts; an empty result throws
                // and the method returns false.
                long figli = Convert.ToInt64(dt.Rows[0]["CONTEGGIO_FIGLI"]);
                long padri = Convert.ToInt64(dt.Rows[0]["CONTEGGIO_PADRI"]);
                long figliApprovati = Convert.ToInt64(dt.Rows[0]["CONTEGGIO_FIGLI_APPROVATI"]);
                // Approval needs every dependent approved and, when there are parents, at least
                // one of them not cancelled: 3 dependents with 2 approved fail; 2 parents with 0
                // not cancelled fail; no parents and no dependents pass.
                long padriNonAnnullati = Convert.ToInt64(dt.Rows[0]["CONTEGGIO_PADRI_NONANNULLATI"]);

                // Se la Fase possiede delle fasi dipendenti, accetto solo se TUTTE sono già in stato di approvate.
                if (figli != figliApprovati)
                    throw new ErrorMessageException(new ErrorMessage("Prima di approvare questa fase è necessario approvare tutte le " +
                                                "fasi dipendenti", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                // Se la Fase è dipendente di altre fasi, accetto se ALMENO UNA non è annullata.
                if (padri > 0 && padriNonAnnullati == 0)
                    throw new ErrorMessageException(new ErrorMessage("Non è possibile approvare questa fase in quanto tutte la fasi da " +
                                                "cui dipende sono annullate", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        private bool VerificaInLavorazioneFase(SqlTransaction theSqlTransaction,
                                              out ErrorMessage theErrorMessage)
        {
            try
            {
                CORD ordine = new CORD();
                ordine.ID_RGD = this.IDCORD_UID;
                if (!ordine.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Case-sensitive comparison with the order's status code.
                if (ordine.GetNativeStatusCode() != "ESECU")
                {
                    theErrorMessage = new ErrorMessage("Non è possibile mettere 'In lavorazione' la Fase perché l'Ordine non è " +
                                                       "'In esecuzione'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                DataTable dt;
                VERIFICAINLAVORAZIONEFASEORDIN query = new VERIFICAINLAVORAZIONEFASEORDIN();
                query.INPUT_ID_FASE.Value = this.ID_RGD;
                if (!SqlServerDriver.ReadCustomTable(query, theSqlTransaction, out dt, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                long padri = Convert.ToInt64(dt.Rows[0]["CONTEGGIO_PADRI"]);
                long padriCompletati = Convert.ToInt64(dt.Rows[0]["CONTEGGIO_PADRI_COMPLETATI"]);
                long padriInLav = Convert.ToInt64(dt.Rows[0]["CONTEGGIO_PADRI_CONSENSO_INIZIO"]);

                // Fails only if parents exist, not all are completed, and none counts toward
                // CONTEGGIO_PADRI_CONSENSO_INIZIO: 3 parents with 2 completed and 0 consenting
                // fail, while 3 completed, or 1 completed plus 1 consenting, pass.
                if (padri > 0 && padri > padriCompletati && padriInLav == 0)
                    throw new ErrorMessageException(new ErrorMessage("Non è possibile mettere in lavorazione questa fase in quanto le " +
                                    "fasi da cui dipende non sono 'Completate' o 'In lavorazione'", 
                                    ErrorMessage.ErrorMessageTypes.LogicalViolation));

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        private bool GestisciAnnullamentoFasiDipendenti(SqlTransaction theSqlTransaction,
                                                        out ErrorMessage theErrorMessage)
        {
            try
            {
                OFDP ofdp = new OFDP();
                DataTable dtOfdp = new DataTable();
                // Selects the links where this record is the IDOFASPD_UID side, so each row names
                // a dependent in IDOFASFG_UID.
                if (!ofdp.Read(new ParentReference(this, "IDOFASPD_UID"), dtOfdp, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                foreach (DataRow row in dtOfdp.Rows)
                {
                    ofdp = new OFDP();
                    ofdp.LoadFromDataRow(row);
                    // With EREDANNU_SNG set, the dependent record is read and moved to ANNUL in
                    // the same transaction; without it, only the link row is deleted. The first
                    // failure stops the loop.
                    if (ofdp.EREDANNU_SNG)
                    {
                        OFAS faggio = new OFAS();
                        faggio.ID_RGD = ofdp.IDOFASFG_UID;
                        if (!faggio.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        if (faggio.SetNativeStatus("ANNUL", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }
                    else
                    {
                        if (!ofdp.Delete(theSqlTransaction, (ParentReference)null, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        public bool CalcolaDataFine(CORD theOrdine, out Nullable<DateTime> theDataFine,
                                    out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDataFine = null;

                // Calcolo della durata utile alla fase considerando il coefficiente con il numero degli addetti
                int ore = (int)Math.Round((decimal)DURATMIN_ING / NUMADDET_ING);
                // ore counts minutes, because it is later passed to AddMinutes: DURATMIN_ING
                // divided by NUMADDET_ING with half-to-even rounding, so 600 with 2 workers gives
                // 300 and 100 with 3 gives 33.
                DateTime dataFinePossibile = this.DATAINIZ_DTC.Value;
                Nullable<DateTime> dataFine = null;
                // Each pass spends minutes on one weekday between the current time and
                // TULAVFIN_ING, then jumps to the next day at TULAVINI_ING. If TULAVFIN_ING does
                // not exceed TULAVINI_ING, later days add nothing and the loop does not end, which
                // is why the callers check the difference first.
                while (ore > 0)
                {
                    if (dataFinePossibile.DayOfWeek != System.DayOfWeek.Saturday &&
                        dataFinePossibile.DayOfWeek != System.DayOfWeek.Sunday)
                    {
                        int minutiDataIni = dataFinePossibile.Minute + (dataFinePossibile.Hour * 60);
                        // Minutes left before the day's end, floored at zero: a start after
                        // TULAVFIN_ING adds 0 but still sets dataFine to that start.
                        int minutiTolleranzaFine = Math.Max(0, (int)theOrdine.TULAVFIN_ING - minutiDataIni);
                        int ore2Incrementare = (ore < minutiTolleranzaFine) ? ore : minutiTolleranzaFine;
                        dataFine = dataFinePossibile.AddMinutes(ore2Incrementare);
                        ore -= ore2Incrementare;
                    }

                    // Incremento al giorno successivo impostando l'ora come quella di limite di inizio lavoro giornaliera
                    DateTime giornoSuccessivo = dataFinePossibile.AddDays(1);
                    // Adding a day and subtracting the time of day gives the next midnight, and
                    // the next line adds the start minute.
                    giornoSuccessivo = giornoSuccessivo.Subtract(dataFinePossibile.TimeOfDay);
                    dataFinePossibile = giornoSuccessivo.Add(new TimeSpan(0, (int)theOrdine.TULAVINI_ING, 0));
                }

                // Worked example with 1000 minutes and a window of 480 to 1020, starting Friday
                // 14:00: Friday uses 180 minutes (ending 17:00), Saturday and Sunday are skipped,
                // Monday uses 540, and Tuesday uses the last 280, ending at 12:40. A result of
                // zero minutes leaves dataFine null, so .Value throws and the method returns
                // false.
                theDataFine = dataFine.Value;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theDataFine = null;
                return false;
            }
        }
    }
}
