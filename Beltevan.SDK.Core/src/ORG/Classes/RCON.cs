/*
 * Stores one invited participant (convocato) of a meeting, meaning the RIUN and CONT it points to,
 * its votes, chair and secretary flags and a link to a generated card. Validate and the create,
 * update and delete hooks tie every change to the parent RIUN: inserts and edits are refused once
 * the meeting has a start date, and each write is followed by a call to that RIUN's
 * AggiornaAventiDirittoVoti. The vote helpers turn RDEL delegation rows into head and vote shares,
 * and open and close their own transaction when the caller passes none. The remaining methods
 * render a PDF card from a report definition and store it in IDDOCCON_UID. They also send the
 * convocation by e-mail (MESS with FPTR attachments) and by WhatsApp (WAME), to recipients fetched
 * by the two destinatari methods.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.SqlClient;

using System.IO;
using System.Drawing;
using System.IO.Compression;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Xml;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Microsoft.Reporting.WinForms;


using Beltevan.SDK.Core.Modules.ORG.Classes;


using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.EML.Classes;
using Beltevan.SDK.Core.Modules.AGE.Classes;
using Beltevan.SDK.Core.Modules.MSG.Classes;
using System.Web;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
    /// <summary>
    /// Classe RCON (in italiano: Riunione Convocati)
    /// </summary>
    [TableBinding("MDL_ORG_RCON", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ORG-RCON")]
    public class RCON : BoundEntity
    {
        #region "Identity relations"

        /// <summary>
        /// Key of the parent RIUN. All six create, update and delete hooks read that RIUN through
        /// this value before doing anything else, so a key that cannot be read makes them fail.
        /// </summary>
        [FieldBinding("IDRIUN___UID", null, false, false, "Id Riunione")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RIUN))]
        [PartNumber("ON5386ZD")]
        public string IDRIUN_UID;

        /// <summary>
        /// Key of the CONT whose surname and first name feed GetSummary, the [NOME] and [COGNOME]
        /// placeholders and the WhatsApp body parameters.
        /// </summary>
        [FieldBinding("IDCONT___UID", null, false, true, "Id Contatto")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("YN0386ZD")]
        public string IDCONT_UID;

        #endregion

        #region "Properties"

        /// <summary>
        /// Votes held by this convocato. It is the starting figure in GetVotiDeleganteRimanenti. In
        /// both share methods the delegating RCON's value is the divisor that turns delegated votes
        /// into a fraction of a head, so a 0 there makes the decimal division throw and the method
        /// return false.
        /// </summary>
        [FieldBinding("VOTI_____NMC", null, true, true, "Numero di Voti")]
        [FieldRuleNumeric(0, 999999999999, 3, 0)]
        [PartNumber("XN9386ZD")]
        public decimal VOTI_NMC = 0.000000M;

        /// <summary>
        /// Unlike the rule on VOTI_NMC, this numeric rule accepts negative values.
        /// </summary>
        [FieldBinding("VOTIMORO_NMC", null, true, true, "Voti non esercitabili per morosità")]
        [FieldRuleNumeric(-999999999999, 999999999999, 3, 0)]
        [PartNumber("IN2396OD")]
        public decimal VOTIMORO_NMC = 0.000M;

        /// <summary>
        /// Chair flag. Validate refuses it when SEGRETAR_SNG is also set, when this convocato is
        /// already a delegante, and when another RCON of the same RIUN already has it.
        /// </summary>
        [FieldBinding("PRESIDEN_SNG", null, true, true, "Presidente")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("BN3396AD")]
        public bool PRESIDEN_SNG = false;

        /// <summary>
        /// Secretary flag, under the same three checks in Validate as PRESIDEN_SNG; the uniqueness
        /// check compares it with SEGRETAR_SNG on the other rows.
        /// </summary>
        [FieldBinding("SEGRETAR_SNG", null, true, true, "Segretario")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("BN4396AD")]
        public bool SEGRETAR_SNG = false;

        /// <summary>
        /// FPTR key of the generated representative card. The parameterless
        /// TELNEREXGeneraSchedaRappresentante fills it and saves the row, and
        /// TELNEREXInviaConvocazione generates the card first while this is still null.
        /// </summary>
        [FieldBinding("IDDOCCON_UID", null, true, true, "Id FPTR documento di convocazione")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(FPTR))]
        [PartNumber("EN9396OD")]
        public string IDDOCCON_UID = null;

        #endregion

        #region "BoundEntity Members"

        /// <summary>
        /// The summary is the contact's surname, a space, then the first name, read through
        /// IDCONT_UID inside the caller's transaction. A failed read is rethrown into the catch,
        /// which nulls the text and returns false, so a true result always comes with the full
        /// text.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                // Lettura dati convocato.
                CONT _convocato = new CONT();
                _convocato.ID_RGD = this.IDCONT_UID;
                if (!_convocato.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                theSummaryText += _convocato.PERSCOGN_COG + " " + _convocato.PERSNOME_NOM;

                theErrorMessage = null;
                return true;
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Role checks run only when PRESIDEN_SNG or SEGRETAR_SNG is set; a convocato with neither
        /// flag goes straight to base.Validate. The first broken rule returns false with a
        /// LogicalViolation message. Any read failure is thrown, caught at the end and returned as
        /// false, and base.Validate is then skipped.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (this.PRESIDEN_SNG || this.SEGRETAR_SNG)
                {
                    // Presidente e Segretario sono per forza diversi.
                    if (this.PRESIDEN_SNG && this.SEGRETAR_SNG)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Impossibile per il Convocato essere sia Presidente che Segretario.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }

                    // Controllo se il Convocato per la riunione non sia già delegante di some altro Partecipante.
                    // In tal caso il delegante risulterebbe _partecipante_ della riunione ma non con diritto di voto e di conseguenza
                    // non potrebbe rivestire un ruolo come Presidente o Segretario.
                    DataTable _rcon = new DataTable();
                    // The query receives this record's own ID_RGD, and any returned row, whatever
                    // it holds, is enough to refuse the role.
                    List<SqlParameter> _params = new List<SqlParameter>();
                    _params.Add(new SqlParameter("@ID_CONVOCATO", this.ID_RGD));
                    if (!SqlServerDriver.ReadCustomTable("ORG_FINDCONVOCATODELEGANTE", _params, theSqlTransaction, out _rcon, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (_rcon.Rows.Count > 0)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Impossibile per il Convocato essere Presidente o Segretario perché è già un Delegante.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }

                    // Read RIUN.
                    RIUN _riun = new RIUN();
                    // This RIUN is read only to build the parent reference for the sibling query
                    // below.
                    _riun.ID_RGD = this.IDRIUN_UID;
                    if (!_riun.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Per tutti gli altri Convocati che non siano il corrente, verifico se il ruolo non sia già stato assegnato.
                    RCON _check = new RCON();
                    DataTable _rcons = new DataTable();
                    // Loads every RCON row whose IDRIUN___UID matches the parent. When this record
                    // is already stored, its own row is among them.
                    if (!_check.Read(new ParentReference(_riun, "IDRIUN___UID"), _rcons, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    foreach (DataRow _row in _rcons.Rows)
                    {
                        _check = new RCON();
                        _check.LoadFromDataRow(_row);
                        // IDs are compared case-insensitively so that this record's own stored row
                        // is skipped. Otherwise an update that keeps the flag would clash with
                        // itself.
                        if (_check.ID_RGD.ToLower() != this.ID_RGD.ToLower())
                        {
                            // Only the flags this record sets are compared, so a secretary
                            // candidate is not blocked by another row's chair flag.
                            if (PRESIDEN_SNG && _check.PRESIDEN_SNG == true)
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! In una Riunione non possono essere nominati più Presidenti.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                return false;
                            }
                            if (SEGRETAR_SNG && _check.SEGRETAR_SNG == true)
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! In una Riunione non possono essere nominati più Segretari.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                return false;
                            }
                        }
                    }

                }

                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                return false;
            }
        }

        /// <summary>
        /// Refuses the insert as soon as the parent RIUN has any DATAINIZ_DTC, past or future. A
        /// RIUN that cannot be read also stops the insert, through the catch.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Read Riunione di carico ERP collegata.
                RIUN _riun = new RIUN();
                _riun.ID_RGD = this.IDRIUN_UID;
                if (!_riun.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Se la Riunione ha già data di inizio, non si può procedere alla modifica.
                if (_riun.DATAINIZ_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile aggiungere il Partecipante perché la Riumione è gia iniziata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                return true;
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                return false;
            }
        }

        /// <summary>
        /// Runs after the row is written. It rereads the parent RIUN in the same transaction and
        /// calls its AggiornaAventiDirittoVoti, so that call sees the new row. A false return there
        /// becomes this hook's error.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Read Riunione di carico ERP collegata.
                RIUN _riun = new RIUN();
                _riun.ID_RGD = this.IDRIUN_UID;
                if (!_riun.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Aggiornamento aventi diritto sulla riunione.
                if (!_riun.AggiornaAventiDirittoVoti(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                return false;
            }
        }

        /// <summary>
        /// Same start-date guard as OnBeforeCreate, with its own message. Changes to votes and
        /// changes to roles alike are blocked once DATAINIZ_DTC is set.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Read Riunione di carico ERP collegata.
                RIUN _riun = new RIUN();
                _riun.ID_RGD = this.IDRIUN_UID;
                if (!_riun.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Se la Riunione ha già data di inizio, non si può procedere alla modifica.
                if (_riun.DATAINIZ_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Non è possibile modificare il Partecipante perché la riunione è gia iniziata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                return true;
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                return false;
            }
        }

        /// <summary>
        /// Reruns AggiornaAventiDirittoVoti on the parent after each update, since VOTI_NMC or the
        /// role flags may have changed.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Read Riunione di carico ERP collegata.
                RIUN _riun = new RIUN();
                _riun.ID_RGD = this.IDRIUN_UID;
                if (!_riun.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Aggiornamento aventi diritto sulla riunione.
                if (!_riun.AggiornaAventiDirittoVoti(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                return false;
            }
        }

        /// <summary>
        /// Unlike create and update, deletion has no start-date guard; the RIUN read only makes
        /// deletion fail when the parent cannot be read. The RCPR rows bound to this record through
        /// IDRCON___UID are deleted in the same transaction before the RCON row itself.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Verifico che la Riunione collegata sia leggibile.
                RIUN _riun = new RIUN();
                _riun.ID_RGD = this.IDRIUN_UID;
                if (!_riun.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Elimino le deleghe di cui è delegante.
                RCPR _dele = new RCPR();
                if (!_dele.Delete(theSqlTransaction, new ParentReference(this, "IDRCON___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                return false;
            }
        }

        /// <summary>
        /// Runs after the row is gone, so the AggiornaAventiDirittoVoti call sees the meeting
        /// without it. IDRIUN_UID is still available from the in-memory object.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Read Riunione di carico ERP collegata.
                RIUN _riun = new RIUN();
                _riun.ID_RGD = this.IDRIUN_UID;
                if (!_riun.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Aggiornamento aventi diritto sulla riunione.
                if (!_riun.AggiornaAventiDirittoVoti(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                return false;
            }
        }

        #endregion

        #region "Helper methods"

        /// <summary>
        /// Returns VOTI_NMC minus the VOTI_NMC of every RDEL whose IDRCONDN_UID points here,
        /// floored at 0. Example: 100 votes with delegations of 30 and 50 give 20, while
        /// delegations of 80 and 40 give -20, returned as 0. With a null transaction it opens one,
        /// commits on success and rolls back before rethrowing; a transaction passed by the caller
        /// is never committed or rolled back here.
        /// </summary>
        public bool GetVotiDeleganteRimanenti(SqlTransaction theSqlTransaction, out decimal theVotiRimanenti, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Inizializzo.
                theErrorMessage = null;
                theVotiRimanenti = 0;

                // Inizio o ricavo transazione.
                SqlTransaction _tr = theSqlTransaction;
                // Only a transaction opened here is closed here. The later checks on
                // theSqlTransaction == null follow the same rule.
                if (theSqlTransaction == null)
                    _tr = SqlServerDriver.GetTransaction();

                try
                {
                    // Legge deleghe di cui il presente Partecipante è stato delegante.
                    RDEL _rdel = new RDEL();
                    DataTable _dtDeleghe = new DataTable();
                    if (!_rdel.Read(new ParentReference(this, "IDRCONDN_UID"), _dtDeleghe, _tr, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    decimal _votiDeleghe = 0;
                    foreach (DataRow _row in _dtDeleghe.Rows)
                    {
                        _rdel = new RDEL();
                        _rdel.LoadFromDataRow(_row);
                        _votiDeleghe += _rdel.VOTI_NMC;
                    }

                    // Sottraggo i voti delle deleghe al totale per avere quelli rimanenti disponibili.
                    theVotiRimanenti = this.VOTI_NMC - _votiDeleghe;
                    if (theVotiRimanenti < 0) theVotiRimanenti = 0;

                    // Chiudo transazione (se aperta da me).
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(_tr);
                }
                catch (Exception)
                {
                    // Chiudo transazione (se aperta da me).
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(_tr);
                    // Rethrown after the rollback so that the outer catch builds the ErrorMessage
                    // and zeroes the result.
                    throw;
                }

                // Restituisco risultato.
                return true;
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                theVotiRimanenti = 0;
                return false;
            }
        }

        /// <summary>
        /// Gives this convocato's contribution at the reference date as four figures: heads and
        /// vote weight, each with the part that comes from delegation. Present in person, it counts
        /// one head and all of VOTI_NMC, and the delegation parts stay 0. Absent, only delegations
        /// whose delegate is present count, each as a fraction of a head. Absent with no
        /// delegations, all four figures stay 0. Transaction handling matches
        /// GetVotiDeleganteRimanenti.
        /// </summary>
        public bool GetValoriPresenzaConvocato(SqlTransaction theSqlTransaction, DateTime? theDataRiferimento, out decimal theQuotaAventiDiritto, out decimal theQuotaAventiDirittoDiCuiDelega, out decimal theQuotaPesoVoti, out decimal theQuotaPesoVotiDiCuiDelega, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Inizializzo.
                theErrorMessage = null;
                theQuotaAventiDiritto = 0;
                theQuotaAventiDirittoDiCuiDelega = 0;
                theQuotaPesoVoti = 0;
                theQuotaPesoVotiDiCuiDelega = 0;

                // Inizio o ricavo transazione.
                SqlTransaction _tr = theSqlTransaction;
                if (theSqlTransaction == null)
                    _tr = SqlServerDriver.GetTransaction();

                try
                {
                    // Verifico se il Convocato sia di persona in riunione.
                    DataTable _drpn = new DataTable();
                    List<SqlParameter> _params = new List<SqlParameter>();
                    _params.Add(new SqlParameter("@ID_CONVOCATO", this.ID_RGD));
                    _params.Add(new SqlParameter("@DATA_RIFERIMENTO", theDataRiferimento));
                    if (!SqlServerDriver.ReadCustomTable("ORG_FINDCONVOCATOPRESENTEAPERTURA", _params, _tr, out _drpn, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    bool _convocatoInRiunionePresente = false;
                    // Exactly one row means present. Zero rows, and also two or more rows, leave
                    // the flag false.
                    if (_drpn.Rows.Count == 1)
                    {
                        _convocatoInRiunionePresente = true;
                    }

                    // Verifico se il Convocato abbia deleghe.
                    DataTable _drdl = new DataTable();
                    _params = new List<SqlParameter>();
                    _params.Add(new SqlParameter("@ID_CONVOCATO", this.ID_RGD));
                    // These rows are used only in the absent branch below.
                    if (!SqlServerDriver.ReadCustomTable("ORG_FINDCONVOCATODELEGANTE", _params, _tr, out _drdl, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);


                    // Inizializzo valori di ritorno.
                    if (_convocatoInRiunionePresente)
                    {
                        // Di persona, presente al momento dell'apertura (quindi sia con diritto che con peso voti).
                        theQuotaAventiDiritto += 1;
                        // Present in person, the whole VOTI_NMC counts and the delegation branch
                        // is skipped, so both DiCuiDelega outputs stay 0.
                        theQuotaPesoVoti = this.VOTI_NMC;
                    }
                    else
                    {
                        // Non di persona (quindi mancato diritto e peso voti).

                        // Se lui ha delega.
                        if (_drdl.Rows.Count > 0)
                        {
                            // Hanno diritto solo se il Delegato sia presente.
                            decimal _quotaAventiDiritto = 0;
                            decimal _quotaAventiDirittoDiCuiDelega = 0;
                            decimal _quotaPesoVoti = 0;
                            decimal _quotaPesoVotiDiCuiDelega = 0;
                            // Each row is loaded as an RDEL. Its IDRCONDT_UID names the delegate,
                            // and that delegate's own presence decides whether the share counts.
                            foreach (DataRow _row in _drdl.Rows)
                            {
                                // Leggo delega e delegato per avere percentuale del delegante e se il delegato presente.
                                RDEL _rdel = new RDEL();
                                _rdel.LoadFromDataRow(_row);
                                RCON _rconDele = new RCON();
                                _rconDele.ID_RGD = _rdel.IDRCONDT_UID;
                                if (!_rconDele.Read(_tr, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                // Verifico se il delegate sia di persona in riunione.
                                DataTable _drpnDele = new DataTable();
                                _params = new List<SqlParameter>();
                                _params.Add(new SqlParameter("@ID_CONVOCATO", _rconDele.ID_RGD));
                                _params.Add(new SqlParameter("@DATA_RIFERIMENTO", theDataRiferimento));
                                if (!SqlServerDriver.ReadCustomTable("ORG_FINDCONVOCATOPRESENTEAPERTURA", _params, _tr, out _drpnDele, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);
                                bool _convocatoDelegatoInRiunionePresente = false;
                                if (_drpnDele.Rows.Count == 1)
                                {
                                    _convocatoDelegatoInRiunionePresente = true;
                                }

                                // Calcolo se il delegato sia presente al momento dell'apertura della riunione.
                                if (_convocatoDelegatoInRiunionePresente)
                                {
                                    // The share of a head is the delegated votes divided by this
                                    // convocato's own votes. Example: VOTI_NMC 200 and a
                                    // delegation of 50 to a present delegate give _percentuale 25,
                                    // adding 0.25 to both head figures and 50 to both vote
                                    // figures. A second delegation of 150 to an absent delegate
                                    // adds nothing.
                                    decimal _percentuale = (_rdel.VOTI_NMC * 100) / this.VOTI_NMC;
                                    _quotaAventiDiritto += (1 * (_percentuale / 100));
                                    _quotaAventiDirittoDiCuiDelega += (1 * (_percentuale / 100));
                                    _quotaPesoVoti += _rdel.VOTI_NMC;
                                    _quotaPesoVotiDiCuiDelega += _rdel.VOTI_NMC;
                                }
                            }

                            // The totals replace the zero starting values. In this branch each
                            // head or vote figure equals its DiCuiDelega counterpart, because
                            // every part comes from delegation.
                            theQuotaAventiDiritto = _quotaAventiDiritto;
                            theQuotaAventiDirittoDiCuiDelega = _quotaAventiDirittoDiCuiDelega;
                            theQuotaPesoVoti = _quotaPesoVoti;
                            theQuotaPesoVotiDiCuiDelega = _quotaPesoVotiDiCuiDelega;
                        }
                    }

                    // Chiudo transazione (se aperta da me).
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(_tr);
                }
                catch (Exception)
                {
                    // Chiudo transazione (se aperta da me).
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(_tr);
                    throw;
                }

                // Restituisco risultato.
                return true;
            }
            catch (Exception _ex)
            {
                // All four outputs are zeroed on failure, so a false result carries no partial
                // sums.
                theErrorMessage = new ErrorMessage(_ex);
                theQuotaAventiDiritto = 0;
                theQuotaAventiDirittoDiCuiDelega = 0;
                theQuotaPesoVoti = 0;
                theQuotaPesoVotiDiCuiDelega = 0;
                return false;
            }
        }

        /// <summary>
        /// Gives this convocato's weight in a vote, taking presence as given: one head and its own
        /// VOTI_NMC. For each delegation received (rows of ORG_FINDCONVOCATODELEGATO) it adds a
        /// fraction of a head and the delegated votes. The fraction divides by the VOTI_NMC of the
        /// delegating RCON, read through IDRCONDN_UID. Unlike GetValoriPresenzaConvocato,
        /// delegation amounts are added to the personal ones rather than replacing them.
        /// Transaction handling matches the other helpers.
        /// </summary>
        public bool GetValoriVotazioneConvocato(SqlTransaction theSqlTransaction, out decimal theQuotaVotanti, out decimal theQuotaVotantiDiCuiDelega, out decimal theQuotaVotiEspressi, out decimal theQuotaVotiEspressiDiCuiDelega, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Inizializzo.
                theErrorMessage = null;
                theQuotaVotanti = 0;
                theQuotaVotantiDiCuiDelega = 0;
                theQuotaVotiEspressi = 0;
                theQuotaVotiEspressiDiCuiDelega = 0;

                // Inizio o ricavo transazione.
                SqlTransaction _tr = theSqlTransaction;
                if (theSqlTransaction == null)
                    _tr = SqlServerDriver.GetTransaction();

                try
                {
                    // Assumo che il Convocato sia delegato.

                    // Il rispettivo contributo vale 1.
                    theQuotaVotanti += 1;

                    // I voti rappresentati vanno sommati ai voti del partecipante.
                    theQuotaVotiEspressi = this.VOTI_NMC;

                    // Verifico se il Convocato abbia ricevuto deleghe.
                    DataTable _drdl = new DataTable();
                    List<SqlParameter> _params = new List<SqlParameter>();
                    _params.Add(new SqlParameter("@ID_CONVOCATO", this.ID_RGD));
                    if (!SqlServerDriver.ReadCustomTable("ORG_FINDCONVOCATODELEGATO", _params, _tr, out _drdl, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Se ci sono deleghe, sommo le quote dei deleganti.
                    if (_drdl.Rows.Count > 0)
                    {
                        decimal _quotaAventiDiritto = 0;
                        decimal _quotaAventiDirittoDiCuiDelega = 0;
                        decimal _quotaPesoVoti = 0;
                        decimal _quotaPesoVotiDiCuiDelega = 0;
                        foreach (DataRow _row in _drdl.Rows)
                        {
                            // Leggo delega e delegante per avere percentuale del delegante.
                            RDEL _rdel = new RDEL();
                            _rdel.LoadFromDataRow(_row);
                            RCON _rconDel = new RCON();
                            _rconDel.ID_RGD = _rdel.IDRCONDN_UID;
                            // The delegating RCON is read only for its VOTI_NMC, which is the
                            // divisor of the share.
                            if (!_rconDel.Read(_tr, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            // Calcolo la quota rappresentata dalla delega.
                            decimal _percentuale = (_rdel.VOTI_NMC * 100) / _rconDel.VOTI_NMC;
                            // Example: own VOTI_NMC 100 and one received delegation of 30 from a
                            // delegante holding 120 give _percentuale 25. The outputs end as 1.25
                            // heads, 0.25 of them by delegation, and 130 votes, 30 of them by
                            // delegation.
                            _quotaAventiDiritto += (1 * (_percentuale / 100));
                            _quotaAventiDirittoDiCuiDelega += (1 * (_percentuale / 100));
                            _quotaPesoVoti += _rdel.VOTI_NMC;
                            _quotaPesoVotiDiCuiDelega += _rdel.VOTI_NMC;
                        }

                        // Aggiorno valori di ritorno.
                        theQuotaVotanti += _quotaAventiDiritto;
                        theQuotaVotantiDiCuiDelega += _quotaAventiDirittoDiCuiDelega;
                        theQuotaVotiEspressi += _quotaPesoVoti;
                        theQuotaVotiEspressiDiCuiDelega += _quotaPesoVotiDiCuiDelega;
                    }

                    // Chiudo transazione (se aperta da me).
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(_tr);
                }
                catch (Exception)
                {
                    // Chiudo transazione (se aperta da me).
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(_tr);
                    throw;
                }

                // Restituisco risultato.
                return true;
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                theQuotaVotanti = 0;
                theQuotaVotantiDiCuiDelega = 0;
                theQuotaVotiEspressi = 0;
                theQuotaVotiEspressiDiCuiDelega = 0;
                return false;
            }
        }

        /// <summary>
        /// Renders the card, stores it as a new FILE named SCHEDA_RAPPRESENTANTE.PDF, binds it
        /// through FPTR.Prepare to the IDDOCCON_UID field, then saves this RCON.
        /// NotAuthorizedException leaves as an exception; any other failure gives false.
        /// </summary>
        public bool TELNEREXGeneraSchedaRappresentante(out ErrorMessage theErrorMessage)
        {
            try
            {
                // Genero scheda.
                byte[] _schedaData = null;
                if (!this.TELNEREXGeneraSchedaRappresentante(out _schedaData, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Salvo scheda elettronica su file.
                FILE _file = new DMS.Classes.FILE();
                // The file is stamped with local DateTime.Now, whereas the WhatsApp QR file uses
                // server time.
                if (!_file.Create(_schedaData, "SCHEDA_RAPPRESENTANTE.PDF", System.DateTime.Now, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Associo scheda al rappresentante.
                DMS.Classes.FPTR _iddocfptr = null;
                if (!DMS.Classes.FPTR.Prepare(null, this, "IDDOCCON_UID", _file.ID_RGD, out _iddocfptr, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                this.IDDOCCON_UID = _iddocfptr.ID_RGD;
                // Only Success counts. Any other UpdateResult makes the method return false with
                // the update's message.
                if (this.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                // Restituisco risultato.
                return true;
            }
            catch (NotAuthorizedException _naex)
            {
                // Riverso sull'esterno.
                throw _naex;
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                return false;
            }
        }

        /// <summary>
        /// Builds the card in memory and returns the PDF bytes without changing this RCON. It reads
        /// RIUN, its COMM and the CONT, and requires a convocation text and at least one RCVZ row.
        /// It then hands report parameters, two data tables and a report definition to
        /// ReportsManager. The reads here pass no transaction. NotAuthorizedException propagates;
        /// other failures give false with null data.
        /// </summary>
        public bool TELNEREXGeneraSchedaRappresentante(out byte[] theSchedaData, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Verifico se ci siano documenti di convocazione.
                RIUN _riun = new RIUN();
                _riun.ID_RGD = this.IDRIUN_UID;
                if (!_riun.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                COMM _comm = new COMM();
                _comm.ID_RGD = _riun.IDCOMM_UID;
                if (!_comm.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // Without a convocation text there is nothing to print, so the card is refused
                // with a LogicalViolation.
                if (_comm.TESTCONV_TXX == null)
                    throw new ErrorMessageException(new ErrorMessage("Non risulta configurata il testo per la convocazione", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                CONT _cont = new CONT();
                _cont.ID_RGD = this.IDCONT_UID;
                if (!_cont.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Preparo le due riunioni di convocazione.
                RCVZ _rcvz_prima = new RCVZ();
                DataTable _dtrcvz = new DataTable();
                // Reads all RCVZ rows of the meeting. Below, only the first and second by
                // NUMERO___ING are used, and any further rows are ignored.
                if (!_rcvz_prima.Read(new ParentReference(_riun, "IDRIUN___UID"), _dtrcvz, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                if (_dtrcvz.Rows.Count == 0)
                    throw new ErrorMessageException(new ErrorMessage("Non risulta configurata nemmeno una convocazione", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                _rcvz_prima = new RCVZ();
                // Select with an empty filter and NUMERO___ING as the sort returns all rows in
                // ascending order. Index 0 is the lowest number, and its APPU gives the first
                // call's date and place.
                _rcvz_prima.LoadFromDataRow(_dtrcvz.Select("", "NUMERO___ING")[0]);
                APPU _appu_prima = new APPU();
                _appu_prima.ID_RGD = _rcvz_prima.IDAPPU_UID;
                if (!_appu_prima.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // Stays null when the meeting has a single RCVZ row. ReplacePlaceholder then
                // blanks every placeholder ending in 2.
                APPU _appu_seconda = null;
                if (_dtrcvz.Rows.Count >= 2)
                {
                    _rcvz_prima = new RCVZ();
                    // Index 1 is the second-lowest NUMERO___ING; the _rcvz_prima variable is
                    // reused to load it.
                    _rcvz_prima.LoadFromDataRow(_dtrcvz.Select("", "NUMERO___ING")[1]);
                    _appu_seconda = new APPU();
                    _appu_seconda.ID_RGD = _rcvz_prima.IDAPPU_UID;
                    if (!_appu_seconda.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                // Preapro l'header del report.
                string _titolo = _comm.NOME_TXG + Environment.NewLine;
                // The title is the COMM name and a line break, then "city, " only when the first
                // APPU has a city, then its start date.
                if (_appu_prima.CITTA_CIT != null) _titolo = _titolo + _appu_prima.CITTA_CIT + ", ";
                // Value throws when the first APPU has no start date, which ends in a false
                // return. The month name follows the current thread culture.
                _titolo = _titolo + _appu_prima.DATAINIZ_DTC.Value.ToString("dd MMMM yyyy");

                // Get QR Code
                byte[] _qrCode = null;
                // Without a check-in URL there is no QR image. GetQRCode can also return null when
                // ZXing is not available. Both cases reach the report as DBNull.
                if (_comm.URLCHKIN_TXG != null)
                {
                    if (!this.GetQRCode(_comm.URLCHKIN_TXG, out _qrCode, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                // Get logo.
                byte[] _logo = null;
                // The logo bytes come from the COMM's logo FPTR, then its FILE, opened into
                // memory.
                if (_comm.IDLOGOSR_UID != null)
                {
                    FPTR _logoFptr = new FPTR();
                    _logoFptr.ID_RGD = _comm.IDLOGOSR_UID;
                    if (!_logoFptr.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    FILE _file = new FILE();
                    _file.ID_RGD = _logoFptr.IDFILE_UID;
                    if (!_file.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (!_file.Open(out _logo, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                // Scarico dati che rimangono fissi.
                DataTable _dt = new DataTable();
                List<SqlParameter> _reportParms = new List<SqlParameter>();
                _reportParms.Add(SqlServerDriver.GetTypedParameter("@QRCODE", _qrCode != null ? (object)_qrCode : DBNull.Value));
                _reportParms.Add(SqlServerDriver.GetTypedParameter("@LOGO", _logo != null ? (object)_logo : DBNull.Value));
                // This query only turns the two byte arrays into a one-row table with QRCODE and
                // LOGO varbinary columns, which becomes the CONVOCAZIONE_LETTERA data source.
                // DBNull parameters give NULL columns.
                if (!SqlServerDriver.ReadCustomTable("SELECT CONVERT(varbinary(MAX), @QRCODE) AS QRCODE, CONVERT(varbinary(MAX), @LOGO) AS LOGO", _reportParms, out _dt, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Carico i datatabe e le configurazioni del report.
                DataTable _voti = new DataTable();
                List<SqlParameter> _reportParmsVoti = new List<SqlParameter>();
                _reportParmsVoti.Add(SqlServerDriver.GetTypedParameter("@IDRCON", this.ID_RGD));
                // Returns the rows for this RCON that become the CONVOCAZIONE_VOTI data source.
                if (!SqlServerDriver.ReadCustomTable("ORG_REPORT_VOTIPARTECIPANTE", _reportParmsVoti, out _voti, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                string _ente = null;
                if (!Beltevan.SDK.Core.Modules.APP.Classes.PARM.StaticGetValore("DMS_ENTE", out _ente, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                DateTime? _adesso = new DateTime?();
                // Server time, not local time, stamps the DATAGENERAZIONE text.
                if (!SqlServerDriver.GetServerDate(out _adesso, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                string _dataGenerazione = "Elaborato il " + _adesso.Value.ToString("dd/MM/yyyy HH:mm:ss");
                string _codiceReport = "ORG_CONVOCAZIONE";
                // Both texts go through the same placeholders, filled from the first and second
                // APPU and the contact.
                string _testoConvocazione = this.ReplacePlaceholder(_comm.TESTCONV_TXX, _appu_prima, _appu_seconda, _cont);
                string _testoDelega = this.ReplacePlaceholder(_comm.TESTDELE_TXX, _appu_prima, _appu_seconda, _cont);
                List<ReportParameter> _parameters = new List<ReportParameter>();
                _parameters.Add(new ReportParameter("ENTE", _ente));
                _parameters.Add(new ReportParameter("TITOLO", _titolo));
                _parameters.Add(new ReportParameter("TESTOCONVOCAZIONE", _testoConvocazione));
                _parameters.Add(new ReportParameter("TESTODELEGA", _testoDelega));
                _parameters.Add(new ReportParameter("DATAGENERAZIONE", _dataGenerazione));
                _parameters.Add(new ReportParameter("CODICEREPORT", _codiceReport));
                _parameters.Add(new ReportParameter("NOME", _cont.PERSNOME_NOM));
                _parameters.Add(new ReportParameter("COGNOME", _cont.PERSCOGN_COG));
                // The report receives this flag as the string "True" or "False", matching the logo
                // check below.
                _parameters.Add(new ReportParameter("MOSTRALOGO", _logo != null ? "True" : "False"));
                List<ReportDataSource> _datasources = new List<ReportDataSource>();
                _datasources.Add(new ReportDataSource("CONVOCAZIONE_LETTERA", _dt));
                _datasources.Add(new ReportDataSource("CONVOCAZIONE_VOTI", _voti));
                Stream _report = null;
                // _codiceReport both selects the report definition and is passed as the
                // CODICEREPORT parameter.
                if (!ReportsManager.GetReportStream(_codiceReport, out _report, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Without a logo, the report definition XML is edited before rendering. The page
                // header height becomes 1.7cm, the element named Rectangle2 becomes 9.85cm tall,
                // and the edited XML replaces the stream.
                if (_logo == null)
                {
                    // Modifico Layout del report al volo.
                    var _xml = new XmlDocument();
                    _xml.Load(_report);
                    var _namespaceManager = new XmlNamespaceManager(_xml.NameTable);
                    // The XPath queries need the RP prefix bound to the report-definition
                    // namespace the file uses. With any other namespace, SelectSingleNode returns
                    // null and the InnerText assignment throws.
                    _namespaceManager.AddNamespace("RP", "http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition");
                    XmlNode _nodeHeaderH = _xml.SelectSingleNode("//RP:Page/RP:PageHeader/RP:Height", _namespaceManager);
                    _nodeHeaderH.InnerText = "1.7cm";
                    XmlNode _nodeH = _xml.SelectSingleNode("//RP:Rectangle[@Name='Rectangle2']/RP:Height", _namespaceManager);
                    _nodeH.InnerText = "9.85cm";
                    _report = new MemoryStream();
                    _xml.Save(_report);
                }

                ReportViewer _report_solid = null;
                // The stream, parameters and data sources are combined into a ReportViewer, which
                // is then rendered as PDF into theSchedaData.
                if (!ReportsManager.PrepareReportViewer(_report, _parameters, _datasources, ref _report_solid, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.PDF, _report_solid, out theSchedaData, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (NotAuthorizedException _naex)
            {
                // Riverso sull'esterno.
                throw _naex;
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                theSchedaData = null;
                return false;
            }
        }

        /// <summary>
        /// Encodes the check-in URL plus this RCON's ID_RGD as a 1000 by 1000 QR code and returns
        /// it as JPEG bytes. When ZXing is not available the result is true with a null array, so
        /// callers must read null as "no QR code", not as an error. Any exception, including one
        /// from a null URL, gives false.
        /// </summary>
        private bool GetQRCode(string theCheckInUrl, out byte[] theQRCode, out ErrorMessage theErrorMesage)
        {
            // A separating "/" is added only when it is missing. A base ending in "checkin"
            // becomes "checkin/" plus the ID, and a base ending in "checkin/" gets the ID
            // directly.
            try
            {
                // Composizione dell'URL di check-in
                string _url = theCheckInUrl + (theCheckInUrl.EndsWith("/") ? "" : "/") + this.ID_RGD;

                if (ZXingProcessor.TestZXingAvailability())
                {
                    // Generazione del codice QR
                    Bitmap _barcode = null;
                    ErrorMessage _ge = null;
                    if (!ZXingProcessor.GenerateBarCode(_url, 1000, 1000, ZXingProcessor.BarcodeFormats.QRCode, out _barcode, out _ge))
                        throw new ErrorMessageException(_ge);

                    using (MemoryStream ms = new MemoryStream())
                    {
                        // The bitmap is saved as JPEG into a MemoryStream and copied out with
                        // ToArray. The WhatsApp path stores these bytes under a .jpg name.
                        _barcode.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                        theQRCode = ms.ToArray();
                    }
                }
                else
                {
                    theQRCode = null;
                }

                // Restituisco risultato.
                theErrorMesage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Restituisco errore.
                theErrorMesage = new ErrorMessage(ex);
                theQRCode = null;
                return false;
            }
        }

        /// <summary>
        /// Fills the bracketed tokens of a text from the contact and up to two APPU calls. theAPPU1
        /// and its DATAINIZ_DTC must be set, otherwise member access or Value throws. theAPPU2 may
        /// be null, and then [CITTA2], [DATA2], [ORA2] and [LUOGO2] become empty strings. A null
        /// city or address becomes empty, while a null name or surname makes string.Replace remove
        /// the token. Example: with a second APPU, "[DATA2] alle [ORA2]" becomes its date as dd
        /// MMMM yyyy and its time as HH:mm.
        /// </summary>
        private string ReplacePlaceholder(string theInputText, APPU theAPPU1, APPU theAPPU2, CONT theCONT)
        {
            DateTime? _data1 = theAPPU1?.DATAINIZ_DTC;
            DateTime? _data2 = theAPPU2?.DATAINIZ_DTC;
            return theInputText
                .Replace("[NOME]", theCONT.PERSNOME_NOM)
                .Replace("[COGNOME]", theCONT.PERSCOGN_COG)

                .Replace("[CITTA1]", theAPPU1.CITTA_CIT != null ? theAPPU1.CITTA_CIT : "")
                .Replace("[DATA1]", _data1.Value.ToString("dd MMMM yyyy"))
                .Replace("[ORA1]", _data1.Value.ToString("HH:mm"))
                .Replace("[LUOGO1]", theAPPU1.INDIRIZZ_TXG != null ? theAPPU1.INDIRIZZ_TXG : "")

                .Replace("[CITTA2]", theAPPU2 != null ? (theAPPU2.CITTA_CIT != null ? theAPPU2.CITTA_CIT : "") : "")
                .Replace("[DATA2]", theAPPU2 != null ? _data2.Value.ToString("dd MMMM yyyy") : "")
                .Replace("[ORA2]", theAPPU2 != null ? _data2.Value.ToString("HH:mm") : "")
                .Replace("[LUOGO2]", theAPPU2 != null ? (theAPPU2.INDIRIZZ_TXG != null ? theAPPU2.INDIRIZZ_TXG : "") : "")

                ;
        }

        /// <summary>
        /// Sends the convocation e-mail to each [recipient, sender] pair, in the shape
        /// TELNEREXGetDestinatariConvocazione returns. For every pair it creates a MESS with the
        /// filled subject and body, attaches the card, each attachment and each template resource
        /// as FPTR rows, and only then sets the status to READY. theAllegati must not be null,
        /// while theRisorseModello may be. No transaction is passed here, and a failure stops the
        /// loop at that recipient, so later recipients get no message.
        /// </summary>
        public bool TELNEREXInviaConvocazione(List<FPTR> theAllegati, MODL theModello, List<FPTR> theRisorseModello, List<string[]> theDestinatari, APPU theAPPU1, APPU theAPPU2, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage _em = null;

                // Verifico se ci sia scheda rappresentante.
                if (this.IDDOCCON_UID == null)
                {
                    // The parameterless overload sets and saves IDDOCCON_UID, so the read below
                    // finds the new card.
                    if (!this.TELNEREXGeneraSchedaRappresentante(out _em))
                        throw new ErrorMessageException(_em);
                }

                // Dati della scheda rappresentante.
                FPTR _schedaRappresentante = new FPTR();
                _schedaRappresentante.ID_RGD = this.IDDOCCON_UID;
                if (!_schedaRappresentante.Read(out _em))
                    throw new ErrorMessageException(_em);

                // Read degli alri dati.
                CONT _cont = new CONT();
                _cont.ID_RGD = this.IDCONT_UID;
                if (!_cont.Read(out _em))
                    throw new ErrorMessageException(_em);

                // Preparo testo di convocazione.
                string _testo = this.ReplacePlaceholder(theModello.TESTO_TXX, theAPPU1, theAPPU2, _cont);
                // The subject gets the same placeholders as the body.
                string _oggetto = this.ReplacePlaceholder(theModello.OGGETTO_TXG, theAPPU1, theAPPU2, _cont);
                _oggetto = _oggetto.Replace("[NOME]", _cont.PERSNOME_NOM);
                _oggetto = _oggetto.Replace("[COGNOME]", _cont.PERSCOGN_COG);

                // Invio del messaggio di avviso convocazione e richiesta delega a partecipare alla riunione.
                foreach (string[] _destinatario in theDestinatari)
                {
                    // Creo MESS.
                    MESS _mess = new MESS();
                    // ID_RGD is null so that Create gives the message its ID, which then serves as
                    // IDENTITY_UID of every FPTR below.
                    _mess.ID_RGD = null;
                    _mess.IDENTITY_UID = this.ID_RGD;
                    // Index 0 of the pair is the recipient and index 1 the sender, the order built
                    // by TELNEREXGetDestinatariConvocazione.
                    _mess.MAILDEST_EML = _destinatario[0];
                    _mess.MAILMITT_EML = _destinatario[1];
                    _mess.OGGETTO_TXG = _oggetto;
                    _mess.TESTO_TXX = _testo;
                    _mess.MAILREPL_EML = null;
                    _mess.HTML_SNG = true;
                    _mess.PRIORITA_NMC = 3;
                    // Created with a null status. READY is set only after every attachment row
                    // exists, so a failure while attaching leaves this MESS without READY.
                    _mess.STATO_TXC = null;
                    if (_mess.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    // Associazione scheda prima dell'invio.
                    FPTR _es = new FPTR();
                    _es.ID_RGD = null;
                    _es.IDENTITY_UID = _mess.ID_RGD;
                    // Each recipient's message gets its own FPTR row carrying the same IDFILE_UID
                    // as the card.
                    _es.IDFILE_UID = _schedaRappresentante.IDFILE_UID;
                    // Role ALMS is used for the card and for the caller's attachments, and RIME
                    // for template resources.
                    _es.RUOLO_TXC = "ALMS";
                    _es.NOTE_TXG = null;
                    _es.INDEX_ING = 0;
                    _es.CMPONOME_TXC = null;
                    if (_es.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    // Associazione allegati prima dell'invio.
                    foreach (FPTR _allegato in theAllegati)
                    {
                        // Associo allegati.
                        FPTR _allegatofptr = new FPTR();
                        _allegatofptr.ID_RGD = null;
                        _allegatofptr.IDENTITY_UID = _mess.ID_RGD;
                        _allegatofptr.IDFILE_UID = _allegato.IDFILE_UID;
                        _allegatofptr.RUOLO_TXC = "ALMS";
                        _allegatofptr.NOTE_TXG = null;
                        _allegatofptr.INDEX_ING = 0;
                        _allegatofptr.CMPONOME_TXC = null;
                        if (_allegatofptr.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }
                    if (theRisorseModello != null)
                    {
                        foreach (FPTR _risorsa in theRisorseModello)
                        {
                            // Associo allegati.
                            FPTR _risorsafptr = new FPTR();
                            _risorsafptr.ID_RGD = null;
                            _risorsafptr.IDENTITY_UID = _mess.ID_RGD;
                            _risorsafptr.IDFILE_UID = _risorsa.IDFILE_UID;
                            _risorsafptr.RUOLO_TXC = "RIME";
                            _risorsafptr.NOTE_TXG = null;
                            _risorsafptr.INDEX_ING = 0;
                            _risorsafptr.CMPONOME_TXC = null;
                            if (_risorsafptr.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    // Passo il messaggio alla coda di invio.
                    _mess.STATO_TXC = "READY";
                    // Update saves the READY status. Its failure ends the method after the earlier
                    // recipients have already been processed.
                    if (_mess.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }

                // Restituisco risultato.
                theErrorMessage = null;
                return true;
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                return false;
            }
        }

        /// <summary>
        /// Per phone number, creates a WAME on template qr_partecipazione_riunione with four
        /// "|"-joined body parameters. When the COMM has a check-in URL and a QR image can be made,
        /// it attaches that image as the header, then hands the message on with
        /// SetNativeStatus("COMPL"). The QR image is rebuilt for each recipient, but it depends
        /// only on the URL and this RCON's ID, so its content is the same each time.
        /// </summary>
        public bool TELNEREXInviaConvocazioneWhatsApp(List<string> theDestinatari, APPU theAPPU1, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage _em = null;

                // Read di Riunione.
                RIUN _riun = new RIUN();
                _riun.ID_RGD = this.IDRIUN_UID;
                if (!_riun.Read(out _em))
                    throw new ErrorMessageException(_em);

                // Read di Convocazione.
                COMM _comm = new COMM();
                _comm.ID_RGD = _riun.IDCOMM_UID;
                if (!_comm.Read(out _em))
                    throw new ErrorMessageException(_em);

                // Read di Convocato.
                CONT _cont = new CONT();
                _cont.ID_RGD = this.IDCONT_UID;
                if (!_cont.Read(out _em))
                    throw new ErrorMessageException(_em);

                // Prepara alcuni dati.
                string _nomeCognome = _cont.PERSNOME_NOM + " " + _cont.PERSCOGN_COG;
                string _nomeComm = _comm.NOME_TXG;
                // Value below throws when theAPPU1 has no start date, so the method returns false
                // before any message is created.
                DateTime? _dataInizio = theAPPU1.DATAINIZ_DTC;
                string _dataOra = _dataInizio.Value.ToString("dd/MM/yyyy ore HH:mm");
                string _citta = theAPPU1.CITTA_CIT;

                // Invio del messaggio di avviso convocazione.
                foreach (string _destinatario in theDestinatari)
                {
                    // A) Messaggio QR Code.

                    // Preparo registrazione WAME.
                    WAME _wame = new WAME();
                    _wame.ID_RGD = null;
                    // Each number is normalized with the IT national prefix option before it is
                    // stored on the WAME.
                    _wame.DESTNUMB_TXG = Utility.TELNEREX_NormalizeMobilePhoneNumber(_destinatario, Utility.PhoneNumberNationalPrefixes.IT, true);
                    _wame.TEMPLATE_TXG = "qr_partecipazione_riunione";
                    // Order: first name and surname | COMM name | date and time | city. A null
                    // city contributes an empty field, since string concatenation treats null as
                    // empty.
                    _wame.BODYPARM_TXX = _nomeCognome + "|" + _nomeComm + "|" + _dataOra + "|" + _citta;
                    // The same fixed IDWAEP_UID is used by both WhatsApp methods.
                    _wame.IDWAEP_UID = "A260F837-0E99-4B9F-8B8A-EF6249F03C74";
                    // Created before any attachment so that its ID_RGD can own the QR FPTR.
                    // SetNativeStatus("COMPL") at the end of each iteration runs only after the
                    // header link is saved.
                    if (_wame.Create(out _em) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(_em);

                    // Informazioni documentali
                    if (_comm.URLCHKIN_TXG != null)
                    {
                        // Get QR Code
                        byte[] _qrCode = null;
                        if (!this.GetQRCode(_comm.URLCHKIN_TXG, out _qrCode, out _em))
                            throw new ErrorMessageException(_em);

                        // GetQRCode returns null without error when ZXing is not available, and
                        // the message then goes without a header image.
                        if (_qrCode != null)
                        {
                            // Prepara riferimenti temporali.
                            DateTime? _adesso = null;
                            if (!SqlServerDriver.GetServerDate(out _adesso, out _em))
                                throw new ErrorMessageException(_em);

                            // Salvo il file nel DMS.
                            FILE _qrCodeFile = new FILE();
                            // A new GUID gives each stored image a distinct file name, dated with
                            // server time.
                            if (!_qrCodeFile.Create(_qrCode, Guid.NewGuid().ToString() + ".jpg", _adesso.Value, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            // Attacco il file.
                            FPTR _attachment = new FPTR();
                            _attachment.ID_RGD = null;
                            _attachment.IDENTITY_UID = _wame.ID_RGD;
                            _attachment.IDFILE_UID = _qrCodeFile.ID_RGD;
                            // CMPONOME_TXC is set to the name of the WAME field that receives this
                            // FPTR just below.
                            _attachment.CMPONOME_TXC = "IDFPTRHE_UID";
                            if (_attachment.Create(out _em) != BoundEntity.CreateResult.Success)
                                throw new ErrorMessageException(_em);

                            // Collego il file in cornice header.
                            _wame.IDFPTRHE_UID = _attachment.ID_RGD;
                            if (_wame.Update(out _em) != BoundEntity.UpdateResult.Success)
                                throw new ErrorMessageException(_em);
                        }
                    }

                    // Invio al provider.
                    if (_wame.SetNativeStatus("COMPL", null, null, out _em) != BoundEntity.SetNativeStatusResult.Success)
                        throw new ErrorMessageException(_em);
                }

                // Restituisco risultato.
                theErrorMessage = null;
                return true;
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                return false;
            }
        }

        /// <summary>
        /// Sends a reminder on template reminder_partecipazione_riunione to each number, with no
        /// attachment. The body order differs from the convocation: first name and surname | start
        /// date and time | city plus address | COMM name. Each WAME is created and handed on with
        /// SetNativeStatus("COMPL") in the same iteration, so a failure for one number stops the
        /// loop after the earlier ones were already handed on.
        /// </summary>
        public bool TELNEREXInviaMemoWhatsApp(List<string> theDestinatari, APPU theAPPU1, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage _em = null;

                // Read di Riunione.
                RIUN _riun = new RIUN();
                // The RIUN is read only to reach its IDCOMM_UID.
                _riun.ID_RGD = this.IDRIUN_UID;
                if (!_riun.Read(out _em))
                    throw new ErrorMessageException(_em);

                // Read di Convocazione.
                COMM _comm = new COMM();
                _comm.ID_RGD = _riun.IDCOMM_UID;
                if (!_comm.Read(out _em))
                    throw new ErrorMessageException(_em);

                // Read di Convocato.
                CONT _cont = new CONT();
                _cont.ID_RGD = this.IDCONT_UID;
                if (!_cont.Read(out _em))
                    throw new ErrorMessageException(_em);

                // Prepara alcuni dati.
                DateTime? _archivedAt = theAPPU1.DATAINIZ_DTC;
                string _cognomeNome = _cont.PERSNOME_NOM + " " + _cont.PERSCOGN_COG;
                string _archivedat = _archivedAt.Value.ToString("dd/MM/yyyy ore HH:mm");
                // Example: city X and address Y give "X Y"; with no address the result is "X"; a
                // null city with address Y gives " Y" with a leading space.
                string _recapito = theAPPU1.CITTA_CIT + (theAPPU1.INDIRIZZ_TXG != null ? " " + theAPPU1.INDIRIZZ_TXG : "");
                string _datacomm = _comm.NOME_TXG;

                // Invio del messaggio di avviso convocazione.
                foreach (string _destinatario in theDestinatari)
                {
                    // Preparo registrazione WAME.
                    WAME _wame = new WAME();
                    _wame.ID_RGD = null;
                    _wame.DESTNUMB_TXG = Utility.TELNEREX_NormalizeMobilePhoneNumber(_destinatario, Utility.PhoneNumberNationalPrefixes.IT, true);
                    _wame.TEMPLATE_TXG = "reminder_partecipazione_riunione";
                    _wame.BODYPARM_TXX = _cognomeNome + "|" + _archivedat + "|" + _recapito + "|" + _datacomm;
                    _wame.IDWAEP_UID = "A260F837-0E99-4B9F-8B8A-EF6249F03C74";
                    if (_wame.Create(out _em) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(_em);

                    // Invio al provider.
                    if (_wame.SetNativeStatus("COMPL", null, null, out _em) != BoundEntity.SetNativeStatusResult.Success)
                        throw new ErrorMessageException(_em);
                }

                // Restituisco risultato.
                theErrorMessage = null;
                return true;
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                return false;
            }
        }

        /// <summary>
        /// Returns [recipient, sender] pairs from ORG_GETDESTINATARICONVOCAZIONE, in the shape
        /// TELNEREXInviaConvocazione expects. An empty result gives an empty list, not an error.
        /// </summary>
        public bool TELNEREXGetDestinatariConvocazione(out List<string[]> theDestinatari, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage _em = null;

                // Verifico i contatti principali scaricando quelli che ricadano negli SP collegati alla STCA.
                DataTable _cond = new DataTable();
                List<SqlParameter> _params = new List<SqlParameter>();
                _params.Add(SqlServerDriver.GetTypedParameter("@IDRCON", this.ID_RGD));
                // The stored procedure receives this RCON's ID_RGD as @IDRCON. Column 0 of each
                // row is the recipient and column 1 the sender.
                if (!SqlServerDriver.ReadCustomTable("ORG_GETDESTINATARICONVOCAZIONE", _params, out _cond, out _em))
                    throw new ErrorMessageException(_em);
                theDestinatari = new List<string[]>();
                foreach (DataRow _row in _cond.Rows)
                {
                    // A row without a sender is not skipped. It makes the whole call fail with a
                    // message naming that recipient, and no partial list is returned.
                    if (_row[1] == DBNull.Value)
                        throw new ErrorMessageException(new ErrorMessage("Mittente non disponibile per indirizzo di destinazione '" + _row[0].ToString() + "'", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    theDestinatari.Add(new string[] { _row[0].ToString(), _row[1].ToString() });
                }


                // Restituisco risultato.
                theErrorMessage = null;
                return true;
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                theDestinatari = null;
                return false;
            }
        }

        /// <summary>
        /// Returns the WhatsApp numbers from ORG_GETDESTINATARICONVOCAZIONEWA for this RCON, taking
        /// column 0 of each row. An empty result is an empty list; a failure gives null and false.
        /// </summary>
        public bool TELNEREXGetDestinatariConvocazioneWhatsApp(out List<string> theDestinatari, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage _em = null;

                // Verifico i contatti principali scaricando quelli che ricadano negli SP collegati alla STCA.
                DataTable _cond = new DataTable();
                List<SqlParameter> _params = new List<SqlParameter>();
                _params.Add(SqlServerDriver.GetTypedParameter("@IDRCON", this.ID_RGD));
                if (!SqlServerDriver.ReadCustomTable("ORG_GETDESTINATARICONVOCAZIONEWA", _params, out _cond, out _em))
                    throw new ErrorMessageException(_em);
                theDestinatari = new List<string>();
                // Removes "+", spaces and "-" from each number: "+12 34-56" becomes "123456".
                foreach (DataRow _row in _cond.Rows)
                    theDestinatari.Add(_row[0].ToString().Replace("+", "").Replace(" ", "").Replace("-", ""));

                // Restituisco risultato.
                theErrorMessage = null;
                return true;
            }
            catch (Exception _ex)
            {
                theErrorMessage = new ErrorMessage(_ex);
                theDestinatari = null;
                return false;
            }
        }

        #endregion

    }
}
