/*
 * Records one vote cast by an attendance (RCPR) on a ballot (VTZN): either a chosen option (PSCL)
 * or an abstention. Validate requires exactly one of the two. OnBeforeCreate admits a vote only
 * when the ballot is open, the attendance did not begin after the ballot started, no vote for that
 * ballot exists yet for the attendance, and the participant either holds votes or appears in the
 * stored-procedure delegation lookup; OnBeforeUpdate refuses every update. UIGetListaScelteOdG
 * builds the option list for a ballot by walking from the ballot to its agenda item to that item's
 * options. SelezionaVotazioneAperta finds the one open ballot of the participant's meeting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Windows.Forms;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
    [Beltevan.SDK.Core.Platform.Data.TableBinding("MDL_ORG_RCPV", false, true, false)]
    [Beltevan.SDK.Core.Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-ORG-RCPV")]
    public class RCPV : Beltevan.SDK.Core.Platform.Data.BoundEntity
    {
        /// <summary>
        /// Parent attendance; RCPR.OnBeforeDelete deletes RCPV rows by this key, and OnBeforeCreate
        /// reaches the participant through it.
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.FieldBinding("IDRCPR___UID", null, false, false, "Id Presenza del Convocato alla Riunione")]
        [Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", true, null)]
        [Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(RCPR))]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("PN3386ZD")]
        public string IDRCPR_UID;
        /// <summary>
        /// Must be null exactly when ASTENUTO_SNG is true, as Validate enforces.
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.FieldBinding("IDPSCL___UID", null, false, true, "Id Scelta del Punto Ordine del Giorno")]
        [Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", false, null)]
        [Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(PSCL))]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("PN6386ZD")]
        public string IDPSCL_UID;
        /// <summary>
        /// Compared without regard to letter case in the duplicate-vote check of OnBeforeCreate,
        /// which calls ToLower on it.
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.FieldBinding("IDVTZN___UID", null, false, false, "Id Votazione del Punto Ordine del Giorno")]
        [Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", true, null)]
        [Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(VTZN))]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("WN4386ZD")]
        public string IDVTZN_UID;
        [Beltevan.SDK.Core.Platform.Data.FieldBinding("ASTENUTO_SNG", null, false, true, "Astenuto")]
        [Beltevan.SDK.Core.Platform.Data.FieldRuleBoolean("SNG", false)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("PN5386ZD")]
        public bool ASTENUTO_SNG;

        /// <summary>
        /// The four cases: abstention with an option fails, no abstention and no option fails, and
        /// the other two go on to base validation. Only null counts as "no option", so an empty
        /// string is accepted as an option.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                if (ASTENUTO_SNG)
                {
                    if (IDPSCL_UID != null)
                    {
                        theErrorMessage = new Platform.ErrorMessage("Impossibile validare la Votazione! Non si può esprimere l'Astensione e contemporaneamente una Scelta.",
                            Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }
                else
                {
                    if (IDPSCL_UID == null)
                    {
                        theErrorMessage = new Platform.ErrorMessage("Impossibile validare la Votazione! E' obbligatorio esprimere l'Astensione oppure una Scelta.",
                            Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new Platform.ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order: entry time against ballot start, ballot opened, ballot
        /// not closed, no duplicate vote, then voting right. The first failing check returns its
        /// message. A failed read is thrown and comes back as false.
        /// </summary>
        protected override bool OnBeforeCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                // carico l'oggetto votazione
                VTZN votazione = new VTZN();
                votazione.ID_RGD = IDVTZN_UID;
                if (!votazione.Read(theSqlTransaction, out theErrorMessage))
                    throw new Platform.ErrorMessageException(theErrorMessage);

                // carico l'oggetto presenza
                RCPR iPresenza = new RCPR();
                iPresenza.ID_RGD = IDRCPR_UID;
                if (!iPresenza.Read(theSqlTransaction, out theErrorMessage))
                    throw new Platform.ErrorMessageException(theErrorMessage);


                // verifico la presenza alla votazione
                if ((iPresenza.DATAENTR_DTC > votazione.DATAINIZ_DTC) && (votazione.DATAINIZ_DTC != null))
                {
                    // Reached when entry is strictly later than the start, for example entry 10:05
                    // against start 10:00; an entry exactly at the start passes. An attendance
                    // with no entry time is not refused by this check, because the lifted
                    // comparison with null is false.
                    theErrorMessage = new Platform.ErrorMessage("Attenzione! Non è possibile votare perché la Data di Entrata della Presenza è successiva a quella di Inizio della Votazione.",
                        Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // verifico che la votazione sia stata aperta
                if (votazione.DATAINIZ_DTC == null)
                {
                    // A ballot with no start time falls through the entry check above and is
                    // refused here.
                    theErrorMessage = new Platform.ErrorMessage("Attenzione! Non è possibile votare prima dell'inizio della Votazione.",
                        Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // verifico che la votazione non sia stata chiusa
                if (votazione.DATAFINE_DTC != null)
                {
                    theErrorMessage = new Platform.ErrorMessage("Attenzione! Non è possibile votare dopo la fine della Votazione.",
                        Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }


                // carico la presenza preparo a eseguire le verifiche prima di salvare
                RCPV RCPV = new RCPV();
                // carico la lista delle presenze al voto relative a questa presenza generale del convocato alla riunione
                DataTable theEntities = new DataTable();
                // Reads every vote already cast under the same attendance, so the loop can enforce
                // one vote per ballot for each attendance row.
                if (!RCPV.Read(new Platform.Data.BoundEntity.ParentReference(iPresenza, "IDRCPR___UID"), theEntities, theSqlTransaction, out theErrorMessage))
                    throw new Platform.ErrorMessageException(theErrorMessage);

                foreach (DataRow Voto in theEntities.Rows)
                {
                    RCPV iPresenzaAlVoto = new RCPV();
                    iPresenzaAlVoto.LoadFromDataRow(Voto);
                    // Compared in lower case, so two IDs that differ only in letter case count as
                    // the same ballot.
                    if (iPresenzaAlVoto.IDVTZN_UID.ToLower() == this.IDVTZN_UID.ToLower())
                    {
                        theErrorMessage = new Platform.ErrorMessage("Attenzione! Non è possibile votare perché il Convocato ha già espresso un Voto su questo punto.",
                            Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                // carico l'oggetto convocato
                RCON iConvocato = new RCON();
                iConvocato.ID_RGD = iPresenza.IDRCON_UID;
                if (!iConvocato.Read(theSqlTransaction, out theErrorMessage))
                    throw new Platform.ErrorMessageException(theErrorMessage);

                // A participant with any non-zero vote count skips the delegation lookup. At zero,
                // a row from the lookup (for example from a delegation) is still enough to allow
                // voting.
                if (iConvocato.VOTI_NMC == 0)
                {
                    // se il convocato non ha alcun voto, devo comunque verificare se il delegato ha dei voti:

                    // trovo eventuali deleghe collegate a questa presenza
                    DataTable theDataTableFoundDelegations = new DataTable();

                    List<SqlParameter> theParameters = new List<SqlParameter>();
                    theParameters.Add(new SqlParameter("@ID_CONVOCATO", iConvocato.ID_RGD));
                    if (!Platform.Data.SqlServerDriver.ReadCustomTable(
                        "ORG_FINDCONVOCATODELEGATO", theParameters, theSqlTransaction, out theDataTableFoundDelegations, out theErrorMessage))
                        throw new Platform.ErrorMessageException(theErrorMessage);

                    // Only an empty result blocks the vote; the content of the rows is not
                    // inspected.
                    if (theDataTableFoundDelegations.Rows.Count == 0)
                    {
                        // se non ha alcun voto e non ci sono deleghe, non posso registrare il voto
                        theErrorMessage = new Platform.ErrorMessage("Attenzione! Non è possibile esprimere la Votazione perché non si detiene il diritto al Voto.",
                            Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }


                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new Platform.ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Every update attempt fails with this message, so a stored vote cannot be changed through
        /// Update.
        /// </summary>
        protected override bool OnBeforeUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = new Platform.ErrorMessage("Attenzione! Non è possibile modificare la Votazione.",
                    Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                return false;
            }
            catch (Exception ex)
            {
                theErrorMessage = new Platform.ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Missing parent keys, or a missing IDVTZN___UID entry, return true with an empty list.
        /// Otherwise each option of the ballot's agenda item becomes a pair of its ID and NOME_TXC.
        /// theDefaultValue is always returned null, and on failure the list is null too.
        /// </summary>
        public bool UIGetListaScelteOdG(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaScelteOdG, out object theDefaultValue, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // Both out values are set before any early return, because every path must assign
                // them.
                theDefaultValue = null;

                // preparo la lista da restituire
                theListaScelteOdG = new List<KeyValuePair<object, string>>();

                // verifico che sia stato specificato l'id della votazione
                if ((theParentKeys == null) || (theParentKeys["IDVTZN___UID"] == null))
                    return true;

                

                // carico l'oggetto votazione
                VTZN iVotazione = new VTZN();
                iVotazione.ID_RGD = theParentKeys["IDVTZN___UID"].ToString();
                // Reads here use the overloads without a transaction, unlike the other methods of
                // this class.
                if (!iVotazione.Read(out theErrorMessage))
                    throw new Platform.ErrorMessageException(theErrorMessage);

                // carico l'oggetto punto ordine del giorno
                PODG iPuntoOdG = new PODG();
                iPuntoOdG.ID_RGD = iVotazione.IDPODG_UID;
                if (!iPuntoOdG.Read(out theErrorMessage))
                    throw new Platform.ErrorMessageException(theErrorMessage);

                // carico le possibili scelte relative a questo punto dell'ordine del giorno
                PSCL iPuntoOdGScelta = new PSCL();
                DataTable oEntities = new DataTable();
                // Selects the PSCL rows whose IDPODG___UID refers to the agenda item of the
                // ballot.
                if (!iPuntoOdGScelta.Read(new Platform.Data.BoundEntity.ParentReference(iPuntoOdG, "IDPODG___UID"), oEntities, out theErrorMessage))
                    throw new Platform.ErrorMessageException(theErrorMessage);


                foreach (DataRow Scelta in oEntities.Rows)
                {
                    // carico l'oggetto punto ordine del giorno scelta
                    iPuntoOdGScelta = new Modules.ORG.Classes.PSCL();
                    // The same variable is reused: the instance that did the parent read is
                    // replaced by one instance per row.
                    iPuntoOdGScelta.LoadFromDataRow(Scelta);

                    // aggiungo la scelta alla lista delle scelte possibili
                    theListaScelteOdG.Add(new KeyValuePair<object, string>(iPuntoOdGScelta.ID_RGD, iPuntoOdGScelta.NOME_TXC));
                }

                // restituisco la lista
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new Platform.ErrorMessage(ex);

                // restituisco i default per le variabili di output
                theListaScelteOdG = null;
                theDefaultValue = null;

                return false;
            }
        }

        /// <summary>
        /// Acts only while the record still requires creation; otherwise it returns true with
        /// theRisultato false and no ID. It walks from the vote to the attendance, then to the
        /// participant, then to the meeting ID, and asks the stored procedure for that meeting's
        /// open ballots. Exactly one row yields its first column as the ballot ID.
        /// </summary>
        public bool SelezionaVotazioneAperta(SqlTransaction theSqlTransaction, out bool theRisultato, out string theIdVotazione, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theIdVotazione = null;
                // Assigned before the RequireCreate test so that the early return already hands
                // back "no ballot".
                theRisultato = false;

                // il filtraggio delle votazioni viene eseguito solo al momento del salvataggio
                if (!RequireCreate())
                    return true;

                // inizalizzo la transazione
                SqlTransaction theLocalSqlTransaction = theSqlTransaction;
                if (theLocalSqlTransaction == null)
                    theLocalSqlTransaction = Platform.Data.SqlServerDriver.GetTransaction();

                try
                {
                    // carico l'oggetto della presenza
                    RCPR iPresenzaConvocato = new RCPR();
                    iPresenzaConvocato.ID_RGD = IDRCPR_UID;
                    if (!iPresenzaConvocato.Read(theLocalSqlTransaction, out theErrorMessage))
                        throw new Platform.ErrorMessageException(theErrorMessage);

                    // carico l'oggetto del convocato
                    RCON iConvocato = new RCON();
                    // The meeting ID used by the search comes from the participant (IDRIUN_UID),
                    // not from the vote or the attendance.
                    iConvocato.ID_RGD = iPresenzaConvocato.IDRCON_UID;
                    if (!iConvocato.Read(theLocalSqlTransaction, out theErrorMessage))
                        throw new Platform.ErrorMessageException(theErrorMessage);

                    DataTable theFoundVotazioniPunteggio = null;
                    List<SqlParameter> theFindParameters = new List<SqlParameter>();
                    theFindParameters.Add(new SqlParameter("@ID_RIUNIONE", iConvocato.IDRIUN_UID));
                    if (!Platform.Data.SqlServerDriver.ReadCustomTable(
                        "ORG_FINDVOTAZIONEPUNTOORDINEGIORNO",
                        theFindParameters,
                        theLocalSqlTransaction,
                        out theFoundVotazioniPunteggio,
                        out theErrorMessage))
                        throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                    // None or several open ballots both return false with a message, and both
                    // paths roll back a locally opened transaction.
                    if (theFoundVotazioniPunteggio.Rows.Count == 0)
                    {
                        theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage("Attenzione! Non è stata trovata nessuna Votazione aperta da votare per il Punto dell'Ordine del Giorno.",
                            Beltevan.SDK.Core.Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        if (theSqlTransaction == null)
                            Platform.Data.SqlServerDriver.RollbackTransaction(theLocalSqlTransaction);
                        return false;
                    }
                    if (theFoundVotazioniPunteggio.Rows.Count > 1)
                    {
                        theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage("Attenzione! E' stata trovata più di una Votazione aperta per il Punto dell'Ordine del Giorno.",
                            Beltevan.SDK.Core.Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        if (theSqlTransaction == null)
                            Platform.Data.SqlServerDriver.RollbackTransaction(theLocalSqlTransaction);
                        return false;
                    }
                    // Reached only with exactly one row. theRisultato becomes true together with
                    // the ID, so a caller can rely on theIdVotazione only when theRisultato is
                    // true.
                    if (theFoundVotazioniPunteggio.Rows.Count == 1)
                    {
                        theIdVotazione = theFoundVotazioniPunteggio.Rows[0][0].ToString();
                        theRisultato = true;
                    }

                    if (theSqlTransaction == null)
                        Platform.Data.SqlServerDriver.CommitTransaction(theLocalSqlTransaction);
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                        Platform.Data.SqlServerDriver.RollbackTransaction(theLocalSqlTransaction);

                    // As in UscitaPresenza, the rethrown exception carries theErrorMessage, and
                    // the outer catch clears both result outputs.
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new Platform.ErrorMessage(ex);
                theIdVotazione = null;
                theRisultato = false;
                return false;
            }
        }
    }
}
