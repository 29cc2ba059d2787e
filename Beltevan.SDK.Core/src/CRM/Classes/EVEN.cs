/*
 * Models an event recorded against a ticket, and each event it creates or changes acts on that
 * ticket. Validate and OnBeforeCreate decide which fields each event type may or must carry.
 * OnBeforeCreate also clears estimate fields on non-estimate events and fills in a start time and
 * a default delivery type. OnAfterCreate moves the referenced ticket to the status that matches
 * the event type, and both after-hooks then call the ticket's AggiornaTicketDaEventi. The UI
 * methods build picklists of delivery types and outcomes for the ticket, and GetTariffeApplicabili
 * picks tariff rows by event and, when the ticket has one, by its LINT record.
 */
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Modules.CRM.Queries;
using Beltevan.SDK.Core.Modules.PSW.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    /// <summary>
    /// Entity bound to MDL_CRM_EVEN; each instance field is tied to a column by its FieldBinding,
    /// and TIPOEVEN_TXC is the value that the validation, the lifecycle hooks and the outcome
    /// picklist branch on.
    /// </summary>
    [TableBinding("MDL_CRM_EVEN", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-EVEN")]
    public class EVEN : BoundEntity
    {
        [FieldBinding("IDNRIL___UID", null, false, false, "Id Nota di Rilascio del modulo Produzione")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(NRIL))]
        [PartNumber("WN9376DD")]
        public string IDNRIL_UID;

        [FieldBinding("IDTASK___UID", null, false, false, "Id Task del Progetto")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(TASK))]
        [PartNumber("XN9376DD")]
        public string IDTASK_UID;

        [FieldBinding("IDACCCMS_UID", null, false, false, "Id Account CMS")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(Modules.CMS.Classes.ACCN))]
        [PartNumber("FN3376CD")]
        public string IDACCCMS_UID;

        /// <summary>
        /// Delivery type; if it is null on create, OnBeforeCreate may fill it from the first row of
        /// LISTTIPIEROGAZIONEEVENTO for the ticket, and UIGetListaTipiErogazione offers the same
        /// rows as choices.
        /// </summary>
        [FieldBinding("IDEVER___UID", null, true, true, "Id Tipo di Erogazione dell'Evento")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(EVER))]
        [PartNumber("UN6376AD")]
        public string IDEVER_UID;

        /// <summary>
        /// Owning ticket; OnBeforeCreate, OnAfterCreate, OnAfterUpdate and GetTariffeApplicabili
        /// read the TICK with this key first, and a failed read makes them return false before any
        /// further step.
        /// </summary>
        [FieldBinding("IDTICKET_UID", null, false, false, "Id Ticket")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TICK))]
        [PartNumber("FN0366DD")]
        public string IDTICKET_UID;

        /// <summary>
        /// Duplicate-ticket reference; Validate rejects any non-null value unless TIPOEVEN_TXC
        /// equals TIPO_ANNULLAMENTO.
        /// </summary>
        [FieldBinding("IDTICKDP_UID", null, true, true, "Id Ticket duplicato")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(TICK))]
        [PartNumber("EN3396HD")]
        public string IDTICKDP_UID;

        /// <summary>
        /// Outcome; Validate accepts it only on TIPO_CHIUSURA events, and UIGetListaEsiti offers
        /// choices only for that type.
        /// </summary>
        [FieldBinding("IDESIT___UID", null, true, true, "Id Esito del Ticketing")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(ESIT))]
        [PartNumber("EN4396HD")]
        public string IDESIT_UID;

        /// <summary>
        /// Estimated release date; it is required when TIPOEVEN_TXC is TIPO_STIMAINACCETTAZIONE,
        /// and on create for any other type it is reset to null together with STDTSCAD_DTC,
        /// STDURMIN_ING and STDURMAX_ING.
        /// </summary>
        [FieldBinding("STDTRILA_DTC", null, true, true, "Data di Rilascio stimata")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("IN4376CD")]
        public DateTime? STDTRILA_DTC;

        /// <summary>
        /// Event type; it is compared with the TIPO_ constants by exact, case-sensitive string
        /// equality. A value that differs only in case or spacing is therefore treated like an
        /// unlisted type: no text is required, estimate fields are cleared and OnAfterCreate
        /// changes no status.
        /// </summary>
        [FieldBinding("TIPOEVEN_TXC", null, false, false, "Tipo Evento")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("EN8366DD")]
        public string TIPOEVEN_TXC;

        [FieldBinding("STDTSCAD_DTC", null, true, true, "Data di Scadenza della Stima effettuata")]
        [FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
        [PartNumber("IN5376CD")]
        public DateTime? STDTSCAD_DTC;

        /// <summary>
        /// Activity start; when it is null and INSMINUT_ING is positive, OnBeforeCreate and
        /// OnBeforeUpdate set it to the server time minus INSMINUT_ING minutes, and GetSummary
        /// shows it in preference to REGDATA_DTR.
        /// </summary>
        [FieldBinding("DTINIATT_DTC", null, true, true, "Data Inizio Attività")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("DN3366ID")]
        public DateTime? DTINIATT_DTC;

        /// <summary>
        /// Upper bound of the estimate in minutes; on estimate events it and STDURMIN_ING must not
        /// both be zero, and it must be at least STDURMIN_ING.
        /// </summary>
        [FieldBinding("STDURMAX_ING", null, true, true, "Durata Massima Stimata in minuti")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("IN3376CD")]
        public Int64 STDURMAX_ING;

        [FieldBinding("STDURMIN_ING", null, true, true, "Durata Minima Stimata in minuti")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("IN2376CD")]
        public Int64 STDURMIN_ING;

        [FieldBinding("OWNER____OWN", "NEWID()", false, false, "Autore Registrazione")]
        [FieldRuleString("OWN", false)]
        [PartNumber("EN7366DD")]
        public string OWNER_OWN;

        /// <summary>
        /// GetSummary falls back to this value when DTINIATT_DTC is null.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true)]
        [FieldStatusBinding("In bozza", "BOZZA")]
        [PartNumber("EN6366DD")]
        public DateTime? REGDATA_DTR;

        [FieldBinding("TESTO____TXC", null, true, true, "Testo")]
        [FieldRuleString(0, 900, null, false, null)]
        [PartNumber("EN9366DD")]
        public string TESTO_TXC;

        /// <summary>
        /// Minutes to back-date the start by; zero or a negative value leaves DTINIATT_DTC
        /// untouched, and the value is cast to int before use.
        /// </summary>
        [FieldBinding("INSMINUT_ING", null, true, true, "Inserimento Minuti")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("NN3366DD")]
        public Int64 INSMINUT_ING;

        [FieldBinding("DTCOMPL__DTC", null, true, true, "Data di Completamento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("WN6396ED")]
        [FieldStatusBinding("Completato", "COMPL"), FieldStatusTransition("BOZZA", 10, "Completa")]
        public DateTime? DTCOMPL_DTC;

        /// <summary>
        /// Values stored in TIPOEVEN_TXC. OnAfterCreate maps TIPO_PRESACARICO and TIPO_RIAPERTURA
        /// to status INLAV, TIPO_STIMAINACCETTAZIONE to STIAC, TIPO_ANNULLAMENTO to ANNUL and
        /// TIPO_CHIUSURA to COMPL, while TIPO_AGGIORNAMENTO only stamps the ticket's DATAULAG_DTC.
        /// </summary>
        public const string TIPO_PRESACARICO = "Presa in carico";

        public const string TIPO_STIMAINACCETTAZIONE = "Stima in accettazione";

        /// <summary>
        /// Has no case in OnAfterCreate, so creating this type changes no ticket status;
        /// OnBeforeCreate still requires text for it.
        /// </summary>
        public const string TIPO_STIMARIFIUTATA = "Stima rifiutata";

        public const string TIPO_AGGIORNAMENTO = "Aggiornamento";

        public const string TIPO_CHIUSURA = "Chiusura";

        public const string TIPO_RIAPERTURA = "Riapertura";

        public const string TIPO_ANNULLAMENTO = "Annullamento";

        #region Entity user interface methods

        /// <summary>
        /// Ritorna la descrizione evento
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theSummaryText"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Uses DTINIATT_DTC when it is set and REGDATA_DTR otherwise; the '/' in the
                // format becomes the current culture's date separator. If both dates are null,
                // .Value throws InvalidOperationException, and the catch turns that into a false
                // result with a null summary.
                theSummaryText = "Evento del " + (DTINIATT_DTC ?? REGDATA_DTR).Value.ToString("dd/MM/yyyy HH:mm") + " (Tipo: " + TIPOEVEN_TXC + ")";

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
        /// Validazioni su evento
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The duplicate-ticket rule runs first, so an event with both references set on a
                // type other than TIPO_ANNULLAMENTO reports only the duplicate error.
                if (IDTICKDP_UID != null && TIPOEVEN_TXC != TIPO_ANNULLAMENTO)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! E' possibile indicare un Ticket duplicato solo in caso di Evento di tipo 'Annullamento'.");
                    return false;
                }

                if (IDESIT_UID != null && TIPOEVEN_TXC != TIPO_CHIUSURA)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! E' possibile indicare un Esito solo in caso di Evento di tipo 'Chiusura'.");
                    return false;
                }

                // The base validation runs only after both type rules have passed.
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        #endregion

        #region Entity lifecycle
        
        /// <summary>
        /// Runs before insert: it reads the ticket, checks the type-specific requirements, fills
        /// derived fields and then hands over to the base hook. Any failed step returns false with
        /// the reason in theErrorMessage, and field changes made before a later failure stay on the
        /// instance.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Reading the ticket first makes a missing or unreadable IDTICKET_UID abort the
                // create; the ticket's ID_RGD later feeds the delivery-type query.
                var theTicket = new TICK { ID_RGD = IDTICKET_UID };

                if (!theTicket.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                #region Validazione parametri
                                
                // Text is mandatory for five of the seven types; TIPO_PRESACARICO, TIPO_CHIUSURA
                // and any unlisted value may be saved without it.
                if (TESTO_TXC == null)
                {
                    switch (TIPOEVEN_TXC)
                    {
                        case TIPO_STIMAINACCETTAZIONE:
                        case TIPO_STIMARIFIUTATA:
                        case TIPO_AGGIORNAMENTO:
                        case TIPO_RIAPERTURA:
                        case TIPO_ANNULLAMENTO:
                        {
                            theErrorMessage = new ErrorMessage("Per questo tipo di evento è obbligatorio inserire un testo.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                }

                // For an estimate in acceptance, the checks run in the order expiry date, release
                // date, durations, so only the first missing item is reported.
                if (TIPOEVEN_TXC == TIPO_STIMAINACCETTAZIONE)
                {
                    if (STDTSCAD_DTC == null)
                    {
                        theErrorMessage = new ErrorMessage("Per una stima corretta è obbligatorio inserire una data di scadenza.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }

                    if (STDTRILA_DTC == null)
                    {
                        theErrorMessage = new ErrorMessage("Per una stima corretta è obbligatorio inserire una data di rilascio.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }

                    // Both durations at zero is rejected, but a single zero is allowed: min 0 and
                    // max 60 passes here and below, while min 30 and max 0 passes here and then
                    // fails the min-max check.
                    if (STDURMIN_ING == 0 && STDURMAX_ING == 0)
                    {
                        theErrorMessage = new ErrorMessage("Per una stima corretta è obbligatorio inserire una durata di previsione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }

                    if (STDURMIN_ING > STDURMAX_ING)
                    {
                        theErrorMessage = new ErrorMessage("La durata minima della stima deve essere inferiore o uguale alla durata massima.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }
                else
                {
                    // Any other type drops the estimate data, so only estimate events keep it;
                    // this happens before later steps that can still fail.
                    STDTRILA_DTC = null;
                    STDTSCAD_DTC = null;
                    STDURMIN_ING = 0;
                    STDURMAX_ING = 0;
                }

                // Back-dates the start: with INSMINUT_ING 90 and server time T, DTINIATT_DTC
                // becomes T minus 1 hour 30 minutes. A start date that is already set is never
                // overwritten.
                if (DTINIATT_DTC == null && INSMINUT_ING > 0)
                {
                    DateTime? dataAttività;

                    if (!AggiornaDataAttivita((int)INSMINUT_ING, out dataAttività, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    DTINIATT_DTC = dataAttività;
                }

                // When no delivery type is given, the first row returned for the ticket becomes
                // the default. If no rows come back, the field stays null. This runs only when
                // TELNEREXAccountId is set.
                if (IDEVER_UID == null && TELNEREXAccountId != null)
                {
                    DataTable theDataTable = null;

                    if (!SqlServerDriver.ReadCustomTable(new LISTTIPIEROGAZIONEEVENTO() { INPUT_ID_TICKET = { Value = theTicket.ID_RGD } }, out theDataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Only the first row is loaded into an EVER to take its ID_RGD, so the query's
                    // row order decides the default.
                    if (theDataTable.Rows.Count > 0)
                    {
                        var theEVER = new EVER();
                        theEVER.LoadFromDataRow(theDataTable.Rows[0]);

                        IDEVER_UID = theEVER.ID_RGD;
                    }
                }

                #endregion

                // The base hook runs last, so it sees the derived start date and delivery type.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }                    
        }

        /// <summary>
        /// Runs after insert: it re-reads the ticket, applies the status change for the event type,
        /// then calls the ticket's AggiornaTicketDaEventi, all within the caller's transaction.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                var theTicket = new TICK { ID_RGD = IDTICKET_UID };

                if (!theTicket.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The record named by the ticket's IDCOSVAR_UID is read here, so a ticket whose
                // CVAR cannot be read makes this hook fail.
                var theCostoVariabile = new CVAR { ID_RGD = theTicket.IDCOSVAR_UID };

                if (!theCostoVariabile.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Server time comes from the database within the same transaction and is used only
                // for the TIPO_AGGIORNAMENTO stamp.
                DateTime? theServerDate = null;

                if (!SqlServerDriver.GetServerDate(out theServerDate, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Types without a case here, such as TIPO_STIMARIFIUTATA, change no status but
                // still reach AggiornaTicketDaEventi below.
                switch (TIPOEVEN_TXC)
                {
                    //Lo stato avanza a in lavorazione
                    case TIPO_PRESACARICO:
                    case TIPO_RIAPERTURA:
                    {
                        // SetNativeStatus must return Success; any other result is turned into an
                        // exception, and the hook returns false.
                        if (theTicket.SetNativeStatus("INLAV", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                            throw new ErrorMessageException(theErrorMessage);

                        break;
                    }
                    //Lo stato avanza a da accettare
                    case TIPO_STIMAINACCETTAZIONE:
                    {
                        if (theTicket.SetNativeStatus("STIAC", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                            throw new ErrorMessageException(theErrorMessage);

                        break;
                    }
                    //Aggiornamento su data ultimo aggiornamento
                    case TIPO_AGGIORNAMENTO:
                    {
                        // Stamps the ticket's last-update date with database server time rather
                        // than local machine time, and saves the ticket through Update.
                        theTicket.DATAULAG_DTC = theServerDate;

                        if (theTicket.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                        
                        break;
                    }
                    //Lo stato avanza ad annullato
                    case TIPO_ANNULLAMENTO:
                    {
                        if (theTicket.SetNativeStatus("ANNUL", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                            throw new ErrorMessageException(theErrorMessage);

                        break;
                    }
                    //Lo stato avanza a completato
                    case TIPO_CHIUSURA:
                    {
                        if (theTicket.SetNativeStatus("COMPL", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                            throw new ErrorMessageException(theErrorMessage);

                        break;
                    }                                            
                }

                // Runs for every event type after any status change, on the same TICK instance.
                if (!theTicket.AggiornaTicketDaEventi(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                                                
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Only re-derives DTINIATT_DTC; none of the create-time type checks, estimate clearing or
        /// delivery-type default run again on update.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {            
                // Same rule as on create: a start date that is null is recomputed from
                // INSMINUT_ING when that value is positive.
                if (DTINIATT_DTC == null && INSMINUT_ING > 0)
                {
                    DateTime? dataAttività;

                    if (!AggiornaDataAttivita((int)INSMINUT_ING, out dataAttività, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    DTINIATT_DTC = dataAttività;
                }
                
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Keeps the ticket in step after edits: it re-reads the ticket and calls
        /// AggiornaTicketDaEventi within the same transaction, with no status change.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                var theTicket = new TICK { ID_RGD = IDTICKET_UID };

                if (!theTicket.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (!theTicket.AggiornaTicketDaEventi(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        #endregion

        #region Entity utility methods

        /// <summary>
        /// Aggiorna la data dell'evento sottraendo dalla data corrente della macchina server il numero di minuti specificati
        /// </summary>
        /// <param name="theMinuti"></param>
        /// <param name="theDataAttività"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        private bool AggiornaDataAttivita(int theMinuti, out DateTime? theDataAttività, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                DateTime? theServerDate = null;
                
                if (!SqlServerDriver.GetServerDate(out theServerDate, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Splits the minutes into whole hours and leftover minutes. For 135, TotalHours is
                // 2.25, cast to 2, and Minutes is 15, so 2 h 15 min is subtracted. For 1500 the
                // split is 25 hours and 0 minutes, which TimeSpan's hour argument accepts.
                var theTime = TimeSpan.FromMinutes(theMinuti);
                var theDureHours = (int)theTime.TotalHours;
                var theDureMinutes = theTime.Minutes;

                theDataAttività = theServerDate.Value.Subtract(new TimeSpan(theDureHours, theDureMinutes, 0));

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theDataAttività = DateTime.Now;

                return false;
            }
        }

        #endregion

        #region User interface methods

        /// <summary>
        /// Ritorna la lista dei tipi di erogazione utilizzabili tra costo variabile collegato al ticket e i parametri standard
        /// </summary>
        /// <param name="theCustomData"></param>
        /// <param name="theParentKeys"></param>
        /// <param name="theListaTipiErogazione"></param>
        /// <param name="theDefaultValue"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool UIGetListaTipiErogazione(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiErogazione, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                // Outputs are set up front, so the list is never null on a true result.
                theListaTipiErogazione = new List<KeyValuePair<object, string>>();
                
                var theTicket = new TICK { ID_RGD = IDTICKET_UID };

                if (!theTicket.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                DataTable theDataTableTipiErogazione = null;

                // This is the same query that OnBeforeCreate uses for its default, so the picklist
                // and the create-time default come from the same rows.
                if (!SqlServerDriver.ReadCustomTable(new LISTTIPIEROGAZIONEEVENTO() { INPUT_ID_TICKET = { Value = theTicket.ID_RGD } }, out theDataTableTipiErogazione, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                var theBool = false;

                foreach (DataRow theDataRow in theDataTableTipiErogazione.Rows)
                {
                    var theEVER = new EVER();
                    theEVER.LoadFromDataRow(theDataRow);

                    theListaTipiErogazione.Add(new KeyValuePair<object, string>(theEVER.ID_RGD, theEVER.CODICE_TXG));

                    // The ID comparison ignores case, so the current value is recognised whatever
                    // the letter case of the UID text.
                    if (IDEVER_UID != null && IDEVER_UID.ToLower() == theEVER.ID_RGD.ToLower())
                        theBool = true;
                }

                // If the stored value is not in the query result, it is read and appended so the
                // current selection still shows: rows A and B with current C yield A, B, C. A
                // failed read of C fails the whole call.
                if (IDEVER_UID != null && !theBool) 
                {
                    var theEVER = new EVER { ID_RGD = IDEVER_UID };

                    if (!theEVER.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    theListaTipiErogazione.Add(new KeyValuePair<object, string>(theEVER.ID_RGD, theEVER.CODICE_TXG));
                }

                // A default is proposed only when RequireCreate() returns true, no value is chosen
                // and the list is non-empty. It is then the first query row, the same one
                // OnBeforeCreate would pick.
                if (RequireCreate() && IDEVER_UID == null && theListaTipiErogazione.Count > 0)
                    theDefaultValue = theListaTipiErogazione[0].Key;

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theListaTipiErogazione = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Ritorna la lista esiti utilizzabile sul tipo di evento
        /// </summary>
        /// <param name="theCustomData"></param>
        /// <param name="theParentKeys"></param>
        /// <param name="theListaEsiti"></param>
        /// <param name="theDefaultValue"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool UIGetListaEsiti(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaEsiti, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaEsiti = new List<KeyValuePair<object, string>>();

                // Non-closing events get an empty list and a true result, which matches Validate
                // rejecting an outcome on them.
                if (TIPOEVEN_TXC != TIPO_CHIUSURA)
                    return true;

                TICK theTicket = null;

                // Without a ticket reference, the method returns an empty list rather than
                // failing.
                if (IDTICKET_UID != null)
                {
                    theTicket = new TICK { ID_RGD = IDTICKET_UID };

                    if (!theTicket.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                if (theTicket != null)
                {
                    DataTable theDataTableEsiti = null;

                    // Outcomes are looked up by the ticket's IDCOSVAR_UID, not by the event
                    // itself.
                    if (!SqlServerDriver.ReadCustomTable(new LISTESITIEVENTO() { INPUT_ID_COSTO_VARIABILE = { Value = theTicket.IDCOSVAR_UID } }, out theDataTableEsiti, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    
                    var theBool = false;

                    foreach (DataRow theDataRow in theDataTableEsiti.Rows)
                    {
                        var theESIT = new ESIT();

                        // Only the ID_ESITO column is taken from each row, and each outcome is
                        // then read to get its NOME_TXG; N rows mean N reads, and any failed read
                        // fails the whole list.
                        theESIT.ID_RGD = theDataRow["ID_ESITO"].ToString();

                        if (!theESIT.Read(out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        
                        theListaEsiti.Add(new KeyValuePair<object, string>(theESIT.ID_RGD, theESIT.NOME_TXG));
                        
                        if (IDESIT_UID != null && IDESIT_UID.ToLower() == theESIT.ID_RGD.ToLower())
                            theBool = true;
                    }
                    
                    // Same append rule as for delivery types; theDefaultValue stays null here, so
                    // no default outcome is proposed.
                    if (IDESIT_UID != null && !theBool) 
                    {
                        var theESIT = new ESIT { ID_RGD = IDESIT_UID };

                        if (!theESIT.Read(out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        theListaEsiti.Add(new KeyValuePair<object, string>(theESIT.ID_RGD, theESIT.NOME_TXG));
                    }
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theListaEsiti = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Ottiene l'elenco delle tariffe applicabili su evento + LINT
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theDataTableTariffe"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool GetTariffeApplicabili(SqlTransaction theSqlTransaction, out DataTable theDataTableTariffe, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Starts as an empty table; on a true return, it holds the result of whichever
                // query ran.
                theDataTableTariffe = new DataTable();
                var theTicket = new TICK { ID_RGD = IDTICKET_UID };

                if (!theTicket.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                LINT theLivelloIntervento = null;

                // The query is chosen by whether the ticket has an IDLINT_UID; a non-null key
                // whose LINT cannot be read fails the call rather than falling back to the
                // event-only query.
                if (theTicket.IDLINT_UID != null)
                {
                    theLivelloIntervento = new LINT { ID_RGD = theTicket.IDLINT_UID };

                    if (!theLivelloIntervento.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                // Both queries take this event's ID_RGD, so the event's key must be set before
                // this method is called.
                if (theLivelloIntervento != null)
                {
                    if (!SqlServerDriver.ReadCustomTable(new GETTARIFFAAPPLICBYEVENTANDLINT { INPUT_ID_EVENTO = { Value = ID_RGD }, INPUT_ID_LIVELLO_INTERV = { Value = theLivelloIntervento.ID_RGD } }, theSqlTransaction, out theDataTableTariffe, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                else
                {
                    if (!SqlServerDriver.ReadCustomTable(new GETTARIFFAAPPLICABILEBYEVENTO() { INPUT_ID_EVENTO = { Value = ID_RGD } }, theSqlTransaction, out theDataTableTariffe, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theDataTableTariffe = null;

                return false;
            }
        }
        #endregion
    }
}
