/*
 * Models a travel mission stored in table MDL_ACQ_MISS. Its public fields carry binding,
 * validation and status attributes for the BoundEntity base, and each status date is tied to a
 * status code (BOZZA, RIAPP, APPRV, RIFIU, INLAV, COMPL, ANNUL) and to the source codes its
 * transitions name. The base class calls the overridden hooks around each write: Validate checks
 * the advance-payment fields, and the before-hooks assign the mission number, derive the day
 * count, and block edits or deletion while linked expense items or expense notes exist. The
 * after-hooks copy the assignee onto the owner of the master RECO record, which shares this
 * mission's ID_RGD. The RDCC rows under that record are the cost allocations, which the TELNEREX
 * methods, RipartisciScostamento and CalcolaScostamentoImputazioniCC read or rewrite against the
 * estimated budget. The UIGet methods build key/label lists for the currency, nation,
 * attendance-justification and transport pickers.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.DDB.Classes;
using Beltevan.SDK.Core.Modules.DDB.Queries;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.ACQ.Queries;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
    /// <summary>
    /// La Missione.
    /// </summary>
    [TableBinding("MDL_ACQ_MISS", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ACQ-MISS")]
    public class MISS : BoundEntity, RDCC.IAllocante
    {
        /// <summary>
        /// La Valuta richiesta.
        /// </summary>
        [FieldBinding("IDVALUAN_UID", null, true, true, "Valuta per Anticipo")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(VALU))]
        [PartNumber("PN9396BD")]
        public string IDVALUAN_UID;

        /// <summary>
        /// L'Utente incaricato
        /// </summary>
        [FieldBinding("IDRESPON_UID", null, true, true, "Utente Incaricato")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(USER))]
        [PartNumber("VN8396BD")]
        public string IDRESPON_UID;

        /// <summary>
        /// La Nazione
        /// </summary>
        [FieldBinding("IDNAZION_UID", null, true, true, "Nazione")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(NAZI))]
        [PartNumber("YN0396BD")]
        public string IDNAZION_UID;

        /// <summary>
        /// L'Oggetto della Missione.
        /// </summary>
        [FieldBinding("OGGETTO__TXG", null, true, true, "Oggetto")]
        [FieldRuleString("TXG", true)]
        [PartNumber("PN1396BD")]
        public string OGGETTO_TXG;

        /// <summary>
        /// Il Motivo della Missione.
        /// </summary>
        [FieldBinding("MOTIVO___TXX", null, true, true, "Motivo")]
        [FieldRuleString("TXX", true)]
        [PartNumber("PN2396BD")]
        public string MOTIVO_TXX;

        /// <summary>
        /// Il Luogo della Missione.
        /// </summary>
        [FieldBinding("LUOGO____TXG", null, true, true, "Luogo")]
        [FieldRuleString("TXG", true)]
        [PartNumber("PN3396BD")]
        public string LUOGO_TXG;

        /// <summary>
        /// La Data Inizio.
        /// </summary>
        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data Inizio")]
        [FieldRuleDate(
           0L,
           3155378112000000000L,
           false,
           true,
           0L)]
        [PartNumber("PN4396BD")]
        public DateTime? DATAINIZ_DTC;

        /// <summary>
        /// La Data Fine.
        /// </summary>
        [FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine")]
        [FieldRuleDate(
            0L,
            3155378112000000000L,
            false,
            true,
            0L)]
        [PartNumber("PN5396BD")]
        public DateTime? DATAFINE_DTC;

        /// <summary>
        /// Il Numero di Giorni.
        /// </summary>
        [FieldBinding("NUMEROGG_ING", null, true, true, "Numero di Giorni")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("PN6396BD")]
        public Int64 NUMEROGG_ING;

        /// <summary>
        /// Richiesto Anticipo Contanti.
        /// </summary>
        [FieldBinding("RCANTCON_SNG", null, true, true, "Richiesto Anticipo Contanti")]
        [FieldRuleBoolean("SNG")]
        [PartNumber("PN7396BD")]
        public Boolean RCANTCON_SNG;

        /// <summary>
        /// L'Anticipo del Contante. 6 Decimali.
        /// </summary>
        [FieldBinding("ANTICIPO_IMP", null, true, true, "Importo Anticipo")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2)]
        [PartNumber("PN8396BD")]
        public Decimal ANTICIPO_IMP = new Decimal(0, 0, 0, false, 6);

        /// <summary>
        /// Mezzo Trasporto Andata.
        /// </summary>
        [FieldBinding("TRASPAND_TXG", null, true, true, "Trasporto Andata")]
        [FieldRuleString("TXG", true)]
        [PartNumber("QN0396BD")]
        public string TRASPAND_TXG;

        /// <summary>
        /// Mezzo Trasporto Ritorno.
        /// </summary>
        [FieldBinding("TRASPRIT_TXG", null, true, true, "Trasporto Ritorno")]
        [FieldRuleString("TXG", true)]
        [PartNumber("QN1396BD")]
        public string TRASPRIT_TXG;

        /// <summary>
        /// NOTE.
        /// </summary>
        [FieldBinding("NOTE_____TXX", null, true, true, "Note")]
        [FieldRuleString("TXX", false)]
        [PartNumber("QN4396BD")]
        public string NOTE_TXX;

        /// <summary>
        /// Suggerimento Alloggio.
        /// </summary>
        [FieldBinding("SUGALLOG_TXX", null, true, true, "Suggerimento Alloggio")]
        [FieldRuleString("TXX", false)]
        [PartNumber("QN5396BD")]
        public string SUGALLOG_TXX;

        /// <summary>
        /// Budget Stimato. 6 Decimali.
        /// </summary>
        [FieldBinding("BUDGSTIM_IMP", null, true, true, "Budget Stimato")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2)]
        [PartNumber("QN6396BD")]
        public Decimal BUDGSTIM_IMP = new Decimal(0, 0, 0, false, 6);

        /// <summary>
        /// Fuori Budget.
        /// </summary>
        [FieldBinding("OUTBUDG__SNG", null, true, true, "Fuori Budget")]
        [FieldRuleBoolean("SNG")]
        [PartNumber("SN5396BD")]
        public Boolean OUTBUDG_SNG;

        /// <summary>
        /// Il Numero della Missione.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, false, false, "Numero")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("UN7396BD")]
        public Int64 NUMERO_ING;

        /// <summary>
        /// Cambio in Euro. 5 Decimali.
        /// </summary>
        [FieldBinding("CAMBEURO_NMC", null, true, true, "Cambio in Euro")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 5)]
        [PartNumber("VN7396BD")]
        public Decimal CAMBEURO_NMC = new Decimal(0, 0, 0, false, 6);

        /// <summary>
        /// Data di richiesta approvazione.
        /// </summary>
        [FieldBinding("DTRICH___DTC", null, true, true, "Data di richiesta approvazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("VN2396BD")]
        [FieldStatusTransition(
            "BOZZA",
            10,
            "Richiedi approvazione")]
        [FieldStatusBinding("Richiesta approvazione", "RIAPP")]
        public DateTime? DTRICH_DTC;

        /// <summary>
        /// Data di messa in lavorazione.
        /// </summary>
        [FieldBinding("DTLAVOR__DTC", null, true, true, "Data di messa in lavorazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("VN3396BD")]
        [FieldStatusTransition(
            "APPRV",
            10,
            "Metti in lavorazione")]
        [FieldStatusTransition(
            "COMPL",
            20,
            "Rimetti in lavorazione")]
        [FieldStatusBinding("In lavorazione", "INLAV")]
        public DateTime? DTLAVOR_DTC;

        /// <summary>
        /// Data di approvazione.
        /// </summary>
        [FieldBinding("DTAPPROV_DTC", null, true, true, "Data di approvazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("VN4396BD")]
        [FieldStatusTransition(
            "RIAPP",
            10,
            "Approva")]
        [FieldStatusBinding("Approvata", "APPRV")]
        public DateTime? DTAPPROV_DTC;

        /// <summary>
        /// Data di annullamento.
        /// </summary>
        [FieldBinding("DTANNULL_DTC", null, true, true, "Data di annullamento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("VN5396BD")]
        [FieldStatusTransition(
            "RIAPP",
            40,
            "Annulla")]
        [FieldStatusTransition(
            "APPRV",
            20,
            "Annulla")]
        [FieldStatusTransition(
            "INLAV",
            20,
            "Annulla")]
        [FieldStatusBinding("Annullata", "ANNUL")]
        public DateTime? DTANNULL_DTC;

        /// <summary>
        /// Richiesta di Assicurazione.
        /// </summary>
        [FieldBinding("RICASSIC_SNG", null, true, true, "Richiesta di Assicurazione")]
        [FieldRuleBoolean("SNG")]
        [PartNumber("VN6396BD")]
        public Boolean RICASSIC_SNG;

        /// <summary>
        /// Descrizione dell'orario della partenza di andata del viaggio.
        /// </summary>
        [FieldBinding("PANDORAR_TXC", null, true, true, "Descrizione dell'orario della partenza di andata del viaggio")]
        [FieldRuleString(0, 50, null, true)]
        [PartNumber("VN9396BD")]
        public string PANDORAR_TXC;

        /// <summary>
        /// Descrizione dell'orario della partenza di ritorno del viaggio.
        /// </summary>
        [FieldBinding("PRITORAR_TXC", null, true, true, "Descrizione dell'orario della partenza di ritorno del viaggio")]
        [FieldRuleString(0, 50, null, true)]
        [PartNumber("WN0396BD")]
        public string PRITORAR_TXC;

        /// <summary>
        /// Data di rifiuto.
        /// </summary>
        [FieldBinding("DTRIFIUT_DTC", null, true, true, "Data di rifiuto")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("AN8396CD")]
        [FieldStatusTransition(
            "RIAPP",
            30,
            "Rifiuta")]
        [FieldStatusBinding("Rifiutata", "RIFIU")]
        public DateTime? DTRIFIUT_DTC;

        /// <summary>
        /// Data di messa in bozza.
        /// </summary>
        [FieldBinding("DTBOZZA__DTC", "GETDATE()", true, true, "Data di messa in bozza")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("CN3396CD")]
        [FieldStatusTransition(
            "RIAPP",
            20,
            "Rimetti in bozza")]
        [FieldStatusTransition(
            "RIFIU",
            10,
            "Rimetti in bozza")]
        [FieldStatusBinding("Bozza", "BOZZA")]
        [FieldStatusTransition(
            null,
            10,
            "Crea in bozza")]
        public DateTime? DTBOZZA_DTC;

        /// <summary>
        /// Data di completamento
        /// </summary>
        [FieldBinding("DTCOMPL__DTC", null, true, true, "Data di completamento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("NN6396CD")]
        [FieldStatusTransition(
            "INLAV",
            10,
            "Completa")]
        [FieldStatusTransition(
            "BOZZA",
            20,
            "Completa")]
        [FieldStatusBinding("Completata", "COMPL")]
        public DateTime? DTCOMPL_DTC;

        /// <summary>
        /// L'Id del Giustificativo Presenze collegato a questa Missione.
        /// </summary>
        [FieldBinding("IDGIPR___UID", null, true, true, "ID Giustificativo Presenze")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(GIPR))]
        [PartNumber("QN1396PD")]
        public string IDGIPR_UID;

        /// <summary>
        /// Richiesto Alloggio.
        /// </summary>
        [FieldBinding("ALLOGGIO_SNG", null, true, true, "Richiesto alloggio")]
        [FieldRuleBoolean("SNG")]
        [PartNumber("WN1396PD")]
        public Boolean ALLOGGIO_SNG;

        /// <summary>
        /// La Città di partenza all'andata.
        /// </summary>
        [FieldBinding("CITTAPAR_TXG", null, true, true, "Citta partenza andata")]
        [FieldRuleString("TXG", true)]
        [PartNumber("WN2396PD")]
        public string CITTAPAR_TXG;

        /// <summary>
        /// La Città di arrivo all'andata.
        /// </summary>
        [FieldBinding("CITTAARR_TXG", null, true, true, "Città arrivo andata")]
        [FieldRuleString("TXG", true)]
        [PartNumber("WN3396PD")]
        public string CITTAARR_TXG;

        /// <summary>
        /// La Città di partenza al ritorno.
        /// </summary>
        [FieldBinding("CITTRPAR_TXG", null, true, true, "Città partenza ritorno")]
        [FieldRuleString("TXG", true)]
        [PartNumber("WN8396PD")]
        public string CITTRPAR_TXG;

        /// <summary>
        /// La Città di arrivo al ritorno.
        /// </summary>
        [FieldBinding("CITTRARR_TXG", null, true, true, "Città arrivo ritorno")]
        [FieldRuleString("TXG", true)]
        [PartNumber("WN9396PD")]
        public string CITTRARR_TXG;

        /// <summary>
        /// I Servizi Richiesti.
        /// </summary>
        [FieldBinding("SERVRICH_TXX", null, true, true, "Servizi richiesti")]
        [FieldRuleString("TXX", false)]
        [PartNumber("XN0396PD")]
        public string SERVRICH_TXX;

        #region Beltevan Interface Functions

        /// <summary>
        /// Reports the stored out-of-budget flag to the allocation code. Like every method here, it
        /// returns true with a null error on success, or false with the flag cleared and an
        /// ErrorMessage built from the caught exception, so callers only test the bool and never
        /// see an exception.
        /// </summary>
        public bool TELNEREXGetFuoriBudget(out Boolean theFuoriBudget, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theFuoriBudget = this.OUTBUDG_SNG;
                return true;
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                theFuoriBudget = false;
                return false;
            }
        }

        /// <summary>
        /// The whole amount to allocate across the allocation rows is simply the estimated budget
        /// BUDGSTIM_IMP. RipartisciScostamento reads it through this method and refuses to run when
        /// it is zero.
        /// </summary>
        public bool TELNEREXGetImportoTotaleAllocabile(out Decimal theImportoTotaleAllocabile, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theImportoTotaleAllocabile = this.BUDGSTIM_IMP;

                return true;
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                theImportoTotaleAllocabile = new Decimal();
                return false;
            }
        }

        /// <summary>
        /// Asks the database for the share of the allocations not yet covered. The query is keyed
        /// on this mission's own ID_RGD, which is also the ID of its master RECO record. The
        /// transaction is passed through, so uncommitted allocation changes in the same transaction
        /// are visible.
        /// </summary>
        public bool TELNEREXGetQuotaRimanenteRipartizioni(SqlTransaction theSqlTransaction, out Decimal theQuotaRimanente, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // The out value is set to zero before the query runs, so any result other than a
                // single row leaves zero in place.
                theQuotaRimanente = new decimal();

                DataTable tabellaRipartizioni;

                GETQUOTARIMANENTERDCC query = new GETQUOTARIMANENTERDCC();
                query.INPUT_ID_RECO.Value = this.ID_RGD;

                if (!SqlServerDriver.ReadCustomTable(query, theSqlTransaction, out tabellaRipartizioni, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Only a result of exactly one row is read. Zero rows, or more than one, leave the
                // quota at zero and the method still returns true, so a caller cannot tell "no
                // row" from "nothing left".
                if (tabellaRipartizioni.Rows.Count == 1)
                {
                    // Convert.ToDecimal throws on a DBNull column value. That exception is caught
                    // below and turned into a false return with a zero quota.
                    theQuotaRimanente = Convert.ToDecimal(tabellaRipartizioni.Rows[0]["QUOTA_RIMANENTE"]);
                }

                return true;
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                theQuotaRimanente = new decimal();
                return false;
            }
        }

        #endregion

        #region BoundEntity Implementation

        /// <summary>
        /// Builds the one-line label for the record: the mission number padded to at least five
        /// digits, then the subject. For example, number 42 with subject "Audit" gives "N. 00042 -
        /// Audit", while 123456 is printed in full. The transaction is not used.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theSummaryText = "N. " + this.NUMERO_ING.ToString("#00000") + " - " + OGGETTO_TXG;

                return true;
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Checks the advance-payment fields as one consistent group, then hands over to the base
        /// validation. Each rule returns false with a LogicalViolation message at the first
        /// failure, so only one message reaches the user per attempt.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The nation record is read for every mission. Its code is needed only for the
                // Italy rule further down, but a failed read aborts validation either way, through
                // the catch block.
                NAZI theNazione = new NAZI();

                theNazione.ID_RGD = IDNAZION_UID;

                if (!theNazione.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Two mirrored rule sets apply. If a cash advance is requested, the currency, the
                // amount and the exchange rate must all be filled in. If it is not requested, all
                // three must be empty or zero.
                if (RCANTCON_SNG)
                {
                    if (IDVALUAN_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Se si richiede un anticipo è obbligatorio inserire il tipo di valuta richiesta.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                    // This is a numeric decimal comparison, so the field's initial value (zero
                    // with scale 6, which prints as 0.000000) counts as zero here, just like a
                    // plain 0.
                    if (ANTICIPO_IMP == 0)
                    {
                        theErrorMessage = new ErrorMessage("Se si richiede un anticipo è obbligatorio inserire l'importo richiesto.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                    if (CAMBEURO_NMC == 0)
                    {
                        theErrorMessage = new ErrorMessage("Se si richiede un anticipo è obbligatorio inserire il cambio in Euro.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }

                    // Extra rule for missions whose nation has code "IT": the advance currency is
                    // loaded to check its code. This runs only after the three presence checks
                    // above have passed, so IDVALUAN_UID is known to be non-null here.
                    if (theNazione.CODICE_TXC == "IT")
                    {
                        VALU theValuta = new VALU();
                        theValuta.ID_RGD = IDVALUAN_UID;

                        if (!theValuta.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        // The check is an exact, case-sensitive string comparison with "EUR". A
                        // currency whose code is stored as "eur" would be rejected.
                        if (theValuta.CODICE_TXC != "EUR")
                        {
                            theErrorMessage = new ErrorMessage("Se la Missione si svolge in Italia e si richiede un anticipo è obbligatorio che la valuta sia in Euro.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                        // The rate must equal 1 numerically. A rate of 1.00000 passes because
                        // decimal equality ignores scale, while 0.99999 fails.
                        if (CAMBEURO_NMC != 1)
                        {
                            theErrorMessage = new ErrorMessage("Se la Missione si svolge in Italia e si richiede un anticipo è obbligatorio che il cambio sia uguale ad 1.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                }
                else
                {
                    // Without a requested advance, leftover values are rejected rather than
                    // cleared. A user who unticks the advance must also empty the currency, the
                    // amount and the rate before saving.
                    if (IDVALUAN_UID != null)
                    {
                        theErrorMessage = new ErrorMessage("Se non si richiede un anticipo non è possibile inserire il tipo di valuta richiesta.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                    if (ANTICIPO_IMP != 0)
                    {
                        theErrorMessage = new ErrorMessage("Se non si richiede un anticipo non è possibile inserire l'importo richiesto.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                    if (CAMBEURO_NMC != 0)
                    {
                        theErrorMessage = new ErrorMessage("Se non si richiede un anticipo non è possibile inserire il cambio in Euro.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }
                // The base validation runs only after every mission-specific rule has passed. Its
                // result and message become this method's result.
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                return false;
            }
        }

        /// <summary>
        /// Runs before the insert. It fills in the values the user does not supply, the mission
        /// number and the day count, and then defers to the base hook, which decides whether the
        /// create proceeds.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                Int64 theLastMissioneNumber = 0;
                // A failure to fetch the number aborts the create. The error is rethrown so the
                // catch block below returns it as a false result.
                if (!GetLastMissioneNumber(theSqlTransaction, out theLastMissioneNumber, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The value from GetLastMissioneNumber is stored exactly as returned, with no
                // increment here. Any "next number" arithmetic must come from the
                // GETLASTMISSIONENUMBER query itself.
                NUMERO_ING = theLastMissioneNumber;

                // The day count is derived only when the user left it at zero and both dates are
                // set. The cast truncates: an end three and a half days after the start gives
                // TotalDays 3.5 and stores 3. An end before the start gives a negative count.
                if ((this.NUMEROGG_ING == 0) && (this.DATAFINE_DTC.HasValue && this.DATAINIZ_DTC.HasValue))
                {
                    this.NUMEROGG_ING = (long)(this.DATAFINE_DTC - this.DATAINIZ_DTC).Value.TotalDays;
                }

                // The number and day count are assigned before the base hook runs, so the base
                // create sees the final values.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                return false;
            }
        }

        /// <summary>
        /// Runs before the update and compares the incoming values with the stored copy. A change
        /// of nation or of assignee is refused while dependent records exist. The day count is then
        /// derived as on creation.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // ATTENZIONE: rileggo il record dal database
                MISS missioneOriginaria = new MISS();
                // A fresh MISS is read with the same ID inside the same transaction. This gives
                // the values currently stored, not the edited ones held by this instance.
                missioneOriginaria.ID_RGD = this.ID_RGD;
                if (!missioneOriginaria.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // se cambia la nazione della missione, non devono esserci voci di spesa dipendenti da questa missione
                if (missioneOriginaria.IDNAZION_UID.ToLower() != this.IDNAZION_UID.ToLower())
                {
                    DataTable tabellaVociDiSpesaMissione = new DataTable();

                    GETVOCISPESAASSOCIATEMISSIONE query = new GETVOCISPESAASSOCIATEMISSIONE();
                    query.INPUT_ID_MISSIONE.Value = this.ID_RGD;

                    // The query lists the expense items tied to this mission by its ID.
                    if (!SqlServerDriver.ReadCustomTable(query, theSqlTransaction, out tabellaVociDiSpesaMissione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // A single matching expense item is enough to block the nation change. The
                    // method returns false without throwing, so the message reaches the caller
                    // unchanged.
                    if (tabellaVociDiSpesaMissione.Rows.Count > 0)
                    {
                        theErrorMessage = new ErrorMessage("Non è possibile modificare la Nazione della Missione perché sono " +
                            "state trovate Voci di spesa i cui importi dipendono da questa Missione.");
                        return false;
                    }
                }

                //se cambia l'incaricato (il proprietario del record) la missione non deve essere legata ad alcuna nota spesa
                if (missioneOriginaria.IDRESPON_UID.ToLower() != this.IDRESPON_UID.ToLower())
                {
                    NTSP notaSpesaMissione = new NTSP();
                    DataTable tabellaNoteSpese = new DataTable();

                    // Reads the expense notes whose IDMISS___UID column points to this mission.
                    // Any row blocks the change of assignee.
                    if (!notaSpesaMissione.Read(new BoundEntity.ParentReference(this, "IDMISS___UID"), tabellaNoteSpese, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    if (tabellaNoteSpese.Rows.Count > 0)
                    {
                        theErrorMessage = new ErrorMessage("Non è possibile modificare l' Incaricato della Missione perché sono " +
                            "state trovate Note di spesa che dipendono da questa Missione.");
                        return false;
                    }
                }

                // Because the count is recomputed only while it is zero, a day count saved earlier
                // is kept even when the dates change in this update.
                if ((this.NUMEROGG_ING == 0) && (this.DATAFINE_DTC.HasValue && this.DATAINIZ_DTC.HasValue))
                {
                    // As on creation, the count is derived only when both dates are present.
                    this.NUMEROGG_ING = (long)(this.DATAFINE_DTC - this.DATAINIZ_DTC).Value.TotalDays;
                }

                // Only after both dependency checks pass does control reach the base update hook.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                return false;
            }
        }

        /// <summary>
        /// Runs before the delete. It refuses when expense notes still reference the mission, and
        /// otherwise removes the mission's allocation rows first, in the same transaction, so no
        /// RDCC row is left pointing to a missing master record.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, String theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // prima di cancellare la Missione, verifico che non sia legata ad alcuna Nota Spesa
                DataTable tabellaNoteSpese = new DataTable();
                NTSP notaSpesaMissione = new NTSP();

                // The expense-note lookup matches on the IDMISS___UID column, the same link that
                // OnBeforeUpdate checks.
                if (!notaSpesaMissione.Read(new BoundEntity.ParentReference(this, "IDMISS___UID"), tabellaNoteSpese, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (tabellaNoteSpese.Rows.Count > 0)
                {
                    // The refusal is reported as a LogicalViolation and returns false without
                    // touching the allocations.
                    theErrorMessage = new ErrorMessage("La Missione non può essere eliminata perché è legata ad almeno una Nota Spese.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // The master RECO record shares the mission's ID. It is read so it can serve as
                // the parent reference for the allocation rows.
                RECO masterRECO = new RECO();
                masterRECO.ID_RGD = this.ID_RGD;

                if (!masterRECO.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // cancellazione ripartizioni allegate alla missione
                RDCC tabellaRipartizioni = new RDCC();

                // Deletes every RDCC row whose IDRECO___UID points to the master record. Any
                // failure rethrows, so the base delete is never reached.
                if (!tabellaRipartizioni.Delete(theSqlTransaction, new BoundEntity.ParentReference(masterRECO, "IDRECO___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                return false;
            }
        }

        /// <summary>
        /// Runs after the insert. It copies the assignee onto the master record's owner, so record
        /// ownership follows IDRESPON_UID from the start. theNeedReload is passed on so the caller
        /// knows whether to reload.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!SetOwnerByIncaricato(theSqlTransaction, ref theNeedReload, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                return false;
            }
        }

        /// <summary>
        /// The same owner sync runs after each update, so changing the assignee, when
        /// OnBeforeUpdate allows it, also moves ownership of the master record.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!SetOwnerByIncaricato(theSqlTransaction, ref theNeedReload, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                return false;
            }
        }

        #endregion

        #region Global functions

        /// <summary>
        /// Makes the master RECO owner equal to the assignee. The master record is written only
        /// when the two differ, and theNeedReload is then raised so the caller rereads data that
        /// changed outside this instance.
        /// </summary>
        private bool SetOwnerByIncaricato(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // reperisco il proprietario del record master
                RECO theMasterRecord = null;
                // When the master record cannot be found, the method returns false directly,
                // keeping the ErrorMessage that FindMasterRecord produced instead of wrapping it.
                if (!FindMasterRecord(theSqlTransaction, out theMasterRecord, out theErrorMessage))
                {
                    return false;
                }

                // The owner and the assignee are compared in lower case, so a difference in letter
                // case alone does not trigger a write.
                if (theMasterRecord.OWNER_OWN.ToLower() != IDRESPON_UID.ToLower())
                {
                    theMasterRecord.OWNER_OWN = IDRESPON_UID;
                    // Any update result other than Success is treated as an error, and the
                    // exception is turned into a false return by the catch block.
                    if (theMasterRecord.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    // The flag is only ever raised here, never lowered, so a true value set
                    // earlier by the caller survives.
                    theNeedReload = true;
                }

                return true;
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                return false;
            }
        }

        /// <summary>
        /// Reads the single value returned by the GETLASTMISSIONENUMBER query inside the caller's
        /// transaction. OnBeforeCreate uses it as the new mission's number.
        /// </summary>
        private bool GetLastMissioneNumber(SqlTransaction theSqlTransaction, out Int64 theLastMissioneNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable tabellaNumeroMax;
                if (!SqlServerDriver.ReadCustomTable(new GETLASTMISSIONENUMBER(), theSqlTransaction, out tabellaNumeroMax, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The first column of the first row must hold an Int64. An empty result or a
                // DBNull value throws here, and the method returns false with the number set to
                // zero.
                theLastMissioneNumber = (Int64)tabellaNumeroMax.Rows[0][0];

                return true;
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                theLastMissioneNumber = 0;
                return false;
            }
        }

        /// <summary>
        /// Questa funzione è utilizzata da TOOLBAR dell'entità MISS, per individuare se esiste
        /// almeno una ripartizione che può essere soggetta a ripartizione scostamenti manuale (QUOTA_ALI = 0).
        /// </summary>
        /// <param name="theRisultato">True, se la ripartizione dello scostamento è abilitabile, false altrimenti.</param>
        /// <param name="theErrorMessage">Messaggio di errore nel caso in cui la funzione restituisca false.</param>
        public bool AbilitaRipartizioneScostamento(out bool theRisultato, out ErrorMessage theErrorMessage)
        {
            try
            {
                theRisultato = false;
                theErrorMessage = null;

                // A record not yet created has no allocation rows, so the method succeeds with
                // theRisultato still false.
                if (this.RequireCreate())
                {
                    return true;
                }

                RECO theMasterRecord = new RECO();
                theMasterRecord.ID_RGD = this.ID_RGD;

                // This read and the allocation read below run without a transaction, so they see
                // only committed data.
                if (!theMasterRecord.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                RDCC theRipartizioni = new RDCC();
                DataTable ripartizioni = new DataTable();

                if (!theRipartizioni.Read(new BoundEntity.ParentReference(theMasterRecord, "IDRECO___UID"), ripartizioni, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The scan stops at the first allocation whose QUOTA_ALI is zero. One such row is
                // enough to report true.
                foreach (DataRow theDataRow in ripartizioni.Rows)
                {
                    RDCC theRipartizione = new RDCC();

                    theRipartizione.LoadFromDataRow(theDataRow);

                    if (theRipartizione.QUOTA_ALI == 0)
                    {
                        theRisultato = true;
                        break;
                    }
                }

                return true;
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                theRisultato = false;
                return false;
            }
        }

        /// <summary>
        /// Questa funzione è utilizzata da TOOLBAR dell'entita MISS, per ripartire lo scostamento tra le ripartizioni
        /// indicato dalla missione.
        /// Ad ogni ripartizione che ha di default l'indicazione di ripartizione allocabile, viene imposto il
        /// riporto dell'importo della quota.
        /// Ripartisce solo se almeno una ripartizione ha invece indicato l'utilizzo dell'importo come fisso e non come quota
        /// mentre le altre sono invece indicati come quote.
        /// </summary>
        /// <param name="theSqlTransaction">La transazione SQL.</param>
        /// <param name="theErrorMessage">Eventuale messaggio di errore.</param>
        /// <returns>True se l'operazione si conclude positivamente, false altrimenti.</returns>
        public bool RipartisciScostamento(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                decimal importoTotaleAllocabile = 0;

                // The total to distribute is the estimated budget, taken through the same method
                // the allocation code uses.
                if (!this.TELNEREXGetImportoTotaleAllocabile(out importoTotaleAllocabile, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // l'importo deve essere necessariamente diverso da zero

                if (importoTotaleAllocabile == 0)
                {
                    // A zero budget is rejected before any transaction is opened, so nothing has
                    // to be rolled back.
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile eseguire una ripartizione perché " +
                        "tutti gli Importi utili per l'attribuzione sono pari a zero.");
                    return false;
                }

                // When the caller passes no transaction, one is opened here and this method
                // commits or rolls it back. A transaction from the caller is used but never
                // committed or rolled back here.
                SqlTransaction localTransaction = theSqlTransaction;

                //  Se la transazione è null, la transazione viene aperta qui.
                if (theSqlTransaction == null)
                    localTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    // The allocations hang under the master RECO record that shares the mission's
                    // ID, so it is read first to act as the parent reference.
                    RECO theMasterRecord = new RECO();
                    theMasterRecord.ID_RGD = this.ID_RGD;

                    if (!theMasterRecord.Read(localTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    RDCC theRipartizioni = new RDCC();
                    DataTable ripartizioni = new DataTable();

                    if (!theRipartizioni.Read(new BoundEntity.ParentReference(theMasterRecord, "IDRECO___UID"), ripartizioni, localTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // With no allocation rows nothing is updated, but the method still commits its
                    // own transaction and returns true.
                    if (ripartizioni.Rows.Count > 0)
                    {
                        List<RDCC> ripartizioniInPercentuale = new List<RDCC>();
                        List<RDCC> ripartizioniAdImportoFisso = new List<RDCC>();

                        decimal totaleRiets = 0;
                        decimal totaleFissi = 0;

                        // per prima cosa leggo tutte le ripartizioni per scoprire quali basate su percentuale
                        // e quali invece su importo fisso
                        foreach (DataRow theDataRow in ripartizioni.Rows)
                        {
                            // Each row is loaded into its own RDCC instance, so the two lists hold
                            // separate objects that can be updated one by one.
                            theRipartizioni = new RDCC();
                            theRipartizioni.LoadFromDataRow(theDataRow);

                            totaleRiets += theRipartizioni.IMPORTO_IMP;

                            // A non-zero QUOTA_ALI marks a quota-based row. A zero quota marks a
                            // fixed-amount row, whose amount is also added to totaleFissi for the
                            // proportional split below.
                            if (theRipartizioni.QUOTA_ALI != 0)
                            {
                                ripartizioniInPercentuale.Add(theRipartizioni);
                            }
                            else
                            {
                                ripartizioniAdImportoFisso.Add(theRipartizioni);
                                totaleFissi += theRipartizioni.IMPORTO_IMP;
                            }
                        }

                        // This is the gap between the budget and the sum of all current amounts.
                        // For example, a budget of 1000 with rows holding 200 and 600 leaves 200
                        // to spread.
                        var importoRiportatoInBasePercquote = importoTotaleAllocabile - totaleRiets;

                        decimal totaleCalcolato = 0;

                        // The counter runs across both loops, so comparing it with the total row
                        // count singles out the very last row processed overall as the one that
                        // absorbs rounding.
                        int contatoreIterazioni = 0;

                        // innanzitutto, consideriamo le percentuali
                        foreach (RDCC theRipartizioneInPerc in ripartizioniInPercentuale)
                        {
                            contatoreIterazioni++;

                            // Each quota row gets budget times QUOTA_ALI percent times
                            // FRAZNUM/FRAZDEN, rounded to 2 decimals. For example, a budget of
                            // 1000 with quota 100 and fraction 1/3 gives 333.33.
                            decimal importoQuotaPiuDelta = Math.Round((importoTotaleAllocabile * theRipartizioneInPerc.QUOTA_ALI / 100) * theRipartizioneInPerc.FRAZNUM_ING / theRipartizioneInPerc.FRAZDEN_ING, 2);

                            totaleCalcolato = totaleCalcolato + importoQuotaPiuDelta;

                            // This adds the rounding remainder to the last row. With three rows of
                            // quota 100 and fraction 1/3, the rows give 333.33 each, totalling
                            // 999.99, so the last row gets 333.34 and the sum is exactly 1000.
                            // This applies only when no fixed rows follow.
                            if (contatoreIterazioni == ripartizioni.Rows.Count)
                            {
                                importoQuotaPiuDelta += (importoTotaleAllocabile - totaleCalcolato);
                            }

                            // Only quota rows are flagged as manually allocated before saving.
                            // Fixed rows keep whatever flag they were loaded with.
                            theRipartizioneInPerc.ourRipartizioneManuale = true;
                            theRipartizioneInPerc.IMPORTO_IMP = importoQuotaPiuDelta;

                            // Every row is saved straight away in the shared transaction. A
                            // failure leaves the rows saved so far to be undone by the rollback
                            // below, or by the caller when the transaction is the caller's.
                            if (theRipartizioneInPerc.Update(localTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            {
                                // se la transazione non è null, quindi è condivisa e non posso annullarla perché magari stanno facendo altre update
                                // semplicemente lancio errore
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }

                        foreach (RDCC theRipartizioneFissa in ripartizioniAdImportoFisso)
                        {
                            contatoreIterazioni++;

                            // Each fixed row gets its share of the gap in proportion to its
                            // current amount. With rows of 200 and 600 and a gap of 200:
                            // 200/800×200+200 = 250 and 600/800×200+600 = 750, totalling the 1000
                            // budget.
                            decimal importoFissoPiuDelta = Math.Round((theRipartizioneFissa.IMPORTO_IMP / totaleFissi) * importoRiportatoInBasePercquote + theRipartizioneFissa.IMPORTO_IMP, 2);

                            totaleCalcolato = totaleCalcolato + importoFissoPiuDelta;

                            // When the fixed rows come last, the final one takes the difference
                            // between the budget and everything computed so far, so the rounded
                            // amounts add up to the budget.
                            if (contatoreIterazioni == ripartizioni.Rows.Count)
                            {
                                importoFissoPiuDelta += (importoTotaleAllocabile - totaleCalcolato);
                            }

                            theRipartizioneFissa.IMPORTO_IMP = importoFissoPiuDelta;

                            // The fixed rows are saved the same way as the quota rows: the update
                            // must return Success or the whole operation fails.
                            if (theRipartizioneFissa.Update(localTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            {
                                // se la transazione non è null, quindi è condivisa e non posso annullarla perché magari stanno facendo altre update
                                // semplicemente lancio errore
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }

                    //  Se la transazione è null, si conclude qui.
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(localTransaction);
                }
                catch (Exception)
                {
                    // ATTENZIONE
                    // se la transazione è stata passata dal chiamante, lascio la palla a chi mi ha chiamata
                    // altrimenti la transazione è stata creata qui e la annullo qui
                    if (theSqlTransaction == null)
                    {
                        // Only a transaction opened by this method is rolled back. Either way the
                        // outer catch turns the failure into a false return with an ErrorMessage.
                        SqlServerDriver.RollbackTransaction(localTransaction);
                    }
                    // in tutti i casi, rilancio l'errore a chi mi ha chiamata per garantire consistenza dei dati di ritorno
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Reaching this line means every allocation row has been updated and, when the
                // transaction was local, committed.
                return true;
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                return false;
            }
        }

        /// <summary>
        /// Calcola l'importo di scostamento indicato dalla missione rispetto alle sue ripartizioni.
        /// Il calcolo tiene conto delle ripartizioni basate su quote così come di quelle che hanno
        /// invece importi fissi.
        /// </summary>
        /// <param name="theSqlTransaction">La transazione SQL.</param>
        /// <param name="theUsaPercentuale">Ritorna falso se lo scostamento rimanente nella ripartizione è calcolabile in importo.
        /// Ritorna vero se lo scostamento è calcolabile in percentuale.</param>
        /// <param name="theScostamento">Il totale dello scostamento rimanente indicato dalla missione.</param>
        /// <param name="theErrorMessage">Eventuale messaggio di errore.</param>
        /// <returns>True se l'operazione si conclude positivamente, false altrimenti.</returns>
        public bool CalcolaScostamentoImputazioniCC(SqlTransaction theSqlTransaction, out bool theUsaPercentuale, out decimal theTotaleImputazioni, out decimal theScostamento, out ErrorMessage theErrorMessage)
        {
            try
            {
                // All out values are cleared first, so early exits and failures report zero offset
                // and amount mode.
                theErrorMessage = null;
                theUsaPercentuale = false;
                theScostamento = 0;
                theTotaleImputazioni = 0;

            // This uses the same local-or-caller transaction pattern as RipartisciScostamento,
            // even though the method only reads data.
            SqlTransaction localTransaction = theSqlTransaction;

                //  Se la transazione è null, la transazione viene aperta qui.
                if (theSqlTransaction == null)
                    localTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    RECO theMasterRecord = new RECO();
                    theMasterRecord.ID_RGD = this.ID_RGD;

                    if (!theMasterRecord.Read(localTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    RDCC theRipartizioni = new RDCC();
                    DataTable ripartizioni = new DataTable();

                    if (!theRipartizioni.Read(new BoundEntity.ParentReference(theMasterRecord, "IDRECO___UID"), ripartizioni, localTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    decimal totaleRiets = 0;
                    decimal totalePercq = 0;

                    // One pass adds up both the current amounts and the quotas of all allocation
                    // rows. Both totals are kept because the mode is chosen only afterwards.
                    foreach (DataRow theDataRow in ripartizioni.Rows)
                    {
                        theRipartizioni = new RDCC();

                        theRipartizioni.LoadFromDataRow(theDataRow);

                        totaleRiets += theRipartizioni.IMPORTO_IMP;
                        totalePercq += theRipartizioni.QUOTA_ALI;
                    }

                    // A non-zero budget selects amount mode. For example, a budget of 1000 against
                    // rows summing 800 gives an offset of 200 and a total of 800.
                    if (this.BUDGSTIM_IMP != 0)
                    {
                        theScostamento = this.BUDGSTIM_IMP - totaleRiets;
                    }
                    else
                    {
                        // A zero budget switches to percentage mode. For example, quotas of 60 and
                        // 30 give an offset of 10 and a total of 90. A negative offset means the
                        // quotas or amounts exceed the target.
                        theUsaPercentuale = true;
                        theScostamento = 100 - totalePercq;
                    }

                    // The reported total is in the same unit as the offset, percentage points or
                    // currency, so the two can be shown side by side.
                    if (theUsaPercentuale)
                    {
                        theTotaleImputazioni = totalePercq;
                    }
                    else
                    {
                        theTotaleImputazioni = totaleRiets;
                    }

                    //  Se la transazione è null, si conclude qui.
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(localTransaction);
                }
                catch (Exception)
                {
                    // ATTENZIONE
                    // se la transazione è stata passata dal chiamante, lascio la palla a chi mi ha chiamata
                    // altrimenti la transazione è stata creata qui e la annullo qui
                    if (theSqlTransaction == null)
                    {
                        // Only a transaction opened here is rolled back. The bare throw keeps the
                        // original exception for the outer catch, which resets every out value
                        // before returning false.
                        SqlServerDriver.RollbackTransaction(localTransaction);
                    }
                    // in tutti i casi, rilancio l'errore a chi mi ha chiamata per garantire consistenza dei dati di ritorno
                    throw;
                }

                return true;
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                theUsaPercentuale = false;
                theScostamento = 0;
                theTotaleImputazioni = 0;
                return false;
            }
        }

        #endregion

        #region User Interface Functions

        /// <summary>
        /// Popola l'elenco delle valute.
        /// </summary>
        /// <param name="theCustomData">Imposta il tipo di dato.</param>
        /// <param name="theListaValute">Ritorna la lista delle valute se l'operazione si conclude senza errori, nulla altrimenti.</param>
        public bool UIGetListaValute(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaValute, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // No default is ever chosen for currencies, so theDefaultValue stays null on
                // success too.
                theErrorMessage = null;
                theDefaultValue = null;
                theListaValute = new List<KeyValuePair<object, string>>();

                DataTable listValute = new DataTable();

                // This query runs outside any transaction and returns the currency rows the list
                // is built from.
                if (!SqlServerDriver.ReadCustomTable(new GETLISTAVALUTEBYUSD(), out listValute, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                bool valoreTrovato = false;

                foreach (DataRow theDataRow in listValute.Rows)
                {
                    VALU valutaAttuale = new VALU();
                    valutaAttuale.LoadFromDataRow(theDataRow);

                    string visualNomeValuta = null;

                    // Active currencies are labelled as name then code, for example "Euro (EUR)".
                    // A currency with no code shows its name alone.
                    if (valutaAttuale.CODICE_TXC != null)
                    {
                        visualNomeValuta = valutaAttuale.NOME_TXG + " (" + valutaAttuale.CODICE_TXC + ")";
                    }
                    else
                    {
                        visualNomeValuta = valutaAttuale.NOME_TXG;
                    }
                    // Only active currencies are offered. The loop also notes whether the
                    // mission's current currency is among them.
                    if (valutaAttuale.ATTIVA_SNG)
                    {
                        theListaValute.Add(new KeyValuePair<object, string>(valutaAttuale.ID_RGD, visualNomeValuta));
                        // IDs are compared in lower case, so a stored ID that differs only in
                        // letter case still counts as found.
                        if ((this.IDVALUAN_UID != null) && (this.IDVALUAN_UID.ToLower() == valutaAttuale.ID_RGD.ToLower()))
                        {
                            valoreTrovato = true;
                        }
                    }
                }

                // If the mission already points to a currency missing from the active list, that
                // currency is read and added at the end, so the existing value can still be shown.
                // Its label puts the code first, as in "(EUR) Euro".
                if ((this.IDVALUAN_UID != null) && (!valoreTrovato))
                {
                    VALU valutaAttuale = new VALU();

                    valutaAttuale.ID_RGD = this.IDVALUAN_UID;

                    // The read runs without a transaction. A failed read makes the whole list call
                    // fail rather than return a partial list.
                    if (!valutaAttuale.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    string visualNomeValuta = null;

                    if (valutaAttuale.CODICE_TXC != null)
                    {
                        visualNomeValuta = "(" + valutaAttuale.CODICE_TXC + ") " + valutaAttuale.NOME_TXG;
                    }
                    else
                    {
                        visualNomeValuta = valutaAttuale.NOME_TXG;
                    }

                    theListaValute.Add(new KeyValuePair<object, string>(valutaAttuale.ID_RGD, visualNomeValuta));
                }

                return true;
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                theListaValute = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Popola l'elenco delle nazioni
        /// </summary>
        /// <param name="theCustomData">Imposta il tipo di dato.</param>
        /// <param name="theListaNazioni">Ritorna la lista delle nazioni se l'operazione si conclude senza errori, nulla altrimenti.</param>
        public bool UIGetListaNazioni(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaNazioni, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaNazioni = new List<KeyValuePair<object, string>>();

                DataTable listNazioni = new DataTable();

                // Leggo la lista delle nazioni attive per la visualizzazione
                if (!SqlServerDriver.ReadCustomTable(new LISTNAZIONIATTIVE(), out listNazioni, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Every row the query returns is added with its name as the label. The result
                // order is whatever the query gives.
                foreach (DataRow theDataRow in listNazioni.Rows)
                {
                    NAZI quellaAttuale = new NAZI();

                    quellaAttuale.LoadFromDataRow(theDataRow);

                    theListaNazioni.Add(new KeyValuePair<object, string>(quellaAttuale.ID_RGD, quellaAttuale.NOME_TXG));

                    // The comparison lowers the row ID to match the lowercase literal. If no row
                    // matches, theDefaultValue stays null.
                    if (quellaAttuale.ID_RGD.ToLower() == "3f5c7652-d84d-43b1-8999-46cf131861e1") // italia
                    {
                        theDefaultValue = quellaAttuale.ID_RGD;
                    }
                }

                return true;
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                theListaNazioni = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Popola l'elenco dei giustificativi presenze.
        /// </summary>
        /// <param name="theCustomData">Imposta il tipo di dato.</param>
        /// <param name="theLista">Ritorna la lista dei giustificativi se l'operazione si conclude senza errori, nulla altrimenti.</param>
        public bool UIGetListaGiustificativiPresenze(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theLista, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theLista = new List<KeyValuePair<object, string>>();

                // A local message variable collects errors from the GIPR reads. The outer catch
                // then wraps the thrown exception into theErrorMessage.
                ErrorMessage theMessage = null;
                DataTable theTable = new DataTable();
                GIPR tabellaGiustificativiPresenze = new GIPR();

                // The read uses an empty parent reference, and its rows are filtered and sorted
                // locally below.
                if (!tabellaGiustificativiPresenze.Read(new BoundEntity.ParentReference(null, null), theTable, out theMessage))
                    throw new ErrorMessageException(theMessage);
                bool valoreTrovato = false;
                // DataTable.Select with an empty filter and the NOME_____TXG sort returns every
                // row ordered by name ascending.
                foreach (DataRow theRow in theTable.Select("", "NOME_____TXG"))
                {
                    tabellaGiustificativiPresenze = new GIPR();
                    tabellaGiustificativiPresenze.LoadFromDataRow(theRow);

                    // Only active justifications are listed. Matching the current IDGIPR_UID
                    // against them decides whether the stored value needs to be appended below.
                    if (tabellaGiustificativiPresenze.ATTIVO_SNG)
                    {
                        theLista.Add(new KeyValuePair<object, string>(tabellaGiustificativiPresenze.ID_RGD, tabellaGiustificativiPresenze.NOME_TXG));

                        if ((this.IDGIPR_UID != null) && Utility.TELNEREX_GuidsEquals(this.IDGIPR_UID, tabellaGiustificativiPresenze.ID_RGD))
                        {
                            valoreTrovato = true;
                        }
                    }
                }
                // A justification that is referenced by the mission but inactive is read on its
                // own and appended last, keeping the stored choice visible.
                if ((this.IDGIPR_UID != null) && (!valoreTrovato))
                {
                    tabellaGiustificativiPresenze = new GIPR();

                    tabellaGiustificativiPresenze.ID_RGD = this.IDGIPR_UID;

                    if (!tabellaGiustificativiPresenze.Read(out theMessage))
                    {
                        throw new ErrorMessageException(theMessage);
                    }

                    theLista.Add(new KeyValuePair<object, string>(tabellaGiustificativiPresenze.ID_RGD, tabellaGiustificativiPresenze.NOME_TXG));
                }

                return true;
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                theLista = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Popola l'elenco dei mezzi di trasporto
        /// </summary>
        /// <param name="theCustomData">Imposta il tipo di dato.</param>
        /// <param name="theListaMezziTrasporto">Ritorna la lista dei mezzi di trasporto se l'operazione si conclude senza errori, nulla altrimenti.</param>
        public bool UIGetListaMezziTrasporto(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaMezziTrasporto, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaMezziTrasporto = new List<KeyValuePair<object, string>>();

                DataTable tabellaMezziTrasporto = new DataTable();

                // The query runs outside any transaction. No default is set for transport means.
                if (!SqlServerDriver.ReadCustomTable(new GETLISTAMEZZITRASPORTO(), out tabellaMezziTrasporto, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Rows are not filtered here: every row the query returns becomes an entry,
                // labelled with NOME_TXC.
                foreach (DataRow theDataRow in tabellaMezziTrasporto.Rows)
                {
                    TMTR quellaAttuale = new TMTR();

                    quellaAttuale.LoadFromDataRow(theDataRow);

                    theListaMezziTrasporto.Add(new KeyValuePair<object, string>(quellaAttuale.ID_RGD, quellaAttuale.NOME_TXC));
                }

                return true;
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                theListaMezziTrasporto = null;
                theDefaultValue = null;
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Verifica se l'utente è autorizzato alle missioni per conto di terzi.
        /// </summary>
        public static bool VerificaAutorizzazioneMissionePerTerzi(String theIdUser, out bool theAutorizzazione, out ErrorMessage theErrorMessage)
        {
            // This static helper needs no mission instance. It answers only for the given user ID.
            try
            {
                theErrorMessage = null;
                theAutorizzazione = false;

                DataTable dtLista = new DataTable();
                VERIFICAUSERPERMISSIONETERZI actionQuery = new VERIFICAUSERPERMISSIONETERZI();

                // The user ID is the only query input. A null ID is passed through as given.
                actionQuery.INPUT_ID_USER.Value = theIdUser;

                if (!SqlServerDriver.ReadCustomTable(actionQuery, out dtLista, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Permission is granted only when the query returns exactly one row. No rows, or
                // several, leave theAutorizzazione false while the method still returns true.
                if (dtLista.Rows.Count == 1)
                {
                    theAutorizzazione = true;
                }

                return true;
            }
            catch (Exception error)
            {
                theErrorMessage = new ErrorMessage(error);
                theAutorizzazione = false;
                return false;
            }
        }
    }
}
