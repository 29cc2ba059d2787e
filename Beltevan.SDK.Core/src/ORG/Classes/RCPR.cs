/*
 * Stores one convened participant's attendance at a meeting: when they entered and left, and an
 * optional proxy contact whose name and surname are copied onto the row. Validate rejects an exit
 * time without an entry time, and it also rejects the record while another attendance row of the
 * same participant is still open. EntrataPresenza and UscitaPresenza stamp the database server
 * time as entry or exit and save through Create or Update. Both open and commit a transaction of
 * their own only when the caller passes null. OnBeforeCreate and OnBeforeUpdate refresh the copied
 * names from the linked contact, and OnBeforeDelete removes the dependent RCPV vote-attendance
 * rows before the record goes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Windows.Forms;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
    /// <summary>
    /// One row per attendance interval, so a participant who leaves and comes back gets a second
    /// row; an empty DATAUSCI_DTC marks the interval still open.
    /// </summary>
    [Beltevan.SDK.Core.Platform.Data.TableBinding("MDL_ORG_RCPR", false, true, false)]
    [Beltevan.SDK.Core.Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-ORG-RCPR")]
    public class RCPR : Beltevan.SDK.Core.Platform.Data.BoundEntity
    {
        /// <summary>
        /// Parent RCON key; Validate and EntrataPresenza both read the RCON by this value, so it
        /// must be set before either runs, and the RCPV checks reach the participant through it.
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.FieldBinding("IDRCON___UID", null, false, false, "Id Convocato della Riunione")]
        [Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", true, null)]
        [Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(RCON))]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("ON9386ZD")]
        public string IDRCON_UID;
        /// <summary>
        /// Empty until EntrataPresenza stamps the server time; EntrataPresenza refuses to run again
        /// once it is set, and UscitaPresenza refuses to run while it is empty.
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.FieldBinding("DATAENTR_DTC", null, false, false, "Data di Entrata")]
        [Beltevan.SDK.Core.Platform.Data.FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("PN0386ZD")]
        public DateTime? DATAENTR_DTC;
        /// <summary>
        /// An empty value means the attendance is still open; Validate and UscitaPresenza both test
        /// exactly this field for that.
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.FieldBinding("DATAUSCI_DTC", null, true, false, "Data di Uscita")]
        [Beltevan.SDK.Core.Platform.Data.FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("PN1386ZD")]
        public DateTime? DATAUSCI_DTC;
        /// <summary>
        /// Proxy contact. EntrataPresenza sets it either to a contact found by name, surname and
        /// e-mail or to a newly created one, and OnBeforeCreate and OnBeforeUpdate derive NOME_NOM
        /// and COGNOME_COG from it.
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.FieldBinding("IDCONTDE_UID", null, true, true, "Id Contatto delega a vista")]
        [Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", false, null)]
        [Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEG.Classes.CONT))]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("GN4396OD")]
        public string IDCONTDE_UID;
        /// <summary>
        /// Overwritten from the contact in IDCONTDE_UID on every create and update, and set to null
        /// when there is no contact, so a value assigned directly is replaced before saving.
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.FieldBinding("NOME_____NOM", null, true, false, "Nome delega a vista")]
        [Beltevan.SDK.Core.Platform.Data.FieldRuleString("NOM", false, null)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("GN5396OD")]
        public string NOME_NOM;
        /// <summary>
        /// Kept in step with NOME_NOM by the same two hooks, from the contact's PERSCOGN_COG.
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.FieldBinding("COGNOME__COG", null, true, false, "Cognome delega a vista")]
        [Beltevan.SDK.Core.Platform.Data.FieldRuleString("COG", false, null)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("GN6396OD")]
        public string COGNOME_COG;
        [Beltevan.SDK.Core.Platform.Data.FieldBinding("IDFPTR___UID", null, true, true, "Delega a vista")]
        [Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", false, null)]
        [Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(Beltevan.SDK.Core.Modules.DMS.Classes.FPTR))]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("GN7396OD")]
        public string IDFPTR_UID;
        [Beltevan.SDK.Core.Platform.Data.FieldBinding("DELEMAIL_EML", null, true, true, "E-Mail del delegato")]
        [Beltevan.SDK.Core.Platform.Data.FieldRuleString("EML", false, null)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("GN8396OD")]
        public string DELEMAIL_EML;

        /// <summary>
        /// Runs its own checks first and passes to the base validation only when they all succeed.
        /// Any exception, including a failed read rethrown as ErrorMessageException, ends in the
        /// catch and comes back as false with a message built from it.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                // verifico che non sia stata indicata la data di uscita senza la data di entrata
                if (DATAENTR_DTC == null && DATAUSCI_DTC != null)
                {
                    // Only an exit without an entry is rejected here; an entry without an exit is
                    // the normal state of an open attendance.
                    theErrorMessage = new Platform.ErrorMessage("Impossibile uscire da una Presenza senza che sia presente una Data di Entrata.",
                        Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }



                // istanzio l'oggetto convocato
                RCON iRCON = new RCON();
                // The participant is loaded only so it can serve as the parent reference that
                // selects the participant's other attendance rows below.
                iRCON.ID_RGD = IDRCON_UID;
                // carico l'oggetto convocato
                if (!iRCON.Read(theSqlTransaction, out theErrorMessage))
                    throw new Platform.ErrorMessageException(theErrorMessage);


                // istanzio l'oggetto di lettura delle presenze
                RCPR iRCPR = new RCPR();
                // The rows read into this table include the record being validated when it is
                // already stored, which is why the update branch skips it by ID.
                DataTable theEntities = new DataTable();
                // leggo tutte le presenze di questo convocato
                if (!iRCPR.Read(new Platform.Data.BoundEntity.ParentReference(iRCON, "IDRCON___UID"), theEntities, theSqlTransaction, out theErrorMessage))
                    throw new Platform.ErrorMessageException(theErrorMessage);

                // cerco in quante presenze risulta il convocato contemporaneamente
                // se non trvo in almeno una un solo record di convocato valido, non lo posso ammettere alla riunione


                // setto l'esito della validazione al valore di default
                bool theEsito = true;
                // For example, take a participant with a closed row A and an open row B. Creating
                // a new row C fails because B is open, while updating B passes because B is
                // skipped and A is closed.
                foreach (DataRow Entity in theEntities.Rows)
                {
                    // carico l'oggetto presenza
                    iRCPR = new RCPR();
                    // Each row is loaded into a fresh instance so that its DATAUSCI_DTC and ID_RGD
                    // can be read as typed fields.
                    iRCPR.LoadFromDataRow(Entity);
                    // On insert every existing row must be closed. On update the row being edited
                    // is excluded, matched by ID without regard to letter case, so an open record
                    // can still save its own changes; an ID_RGD that is null on either side throws
                    // and comes back as false.
                    if (RequireCreate())
                    {
                        // se è un inserimento basta verificare che tutti i record di presenza siano "chiusi"
                        if (iRCPR.DATAUSCI_DTC == null)
                        {
                            // The first open row is enough to refuse, so the loop stops here.
                            theEsito = false;
                            break;
                        }
                    }
                    else
                    {
                        // se è una modifica a un record di presenza, per ciascun record di presenza, verifico sempre che sia chiuso,
                        // tranne che per il record che sto modificando in questo momento
                        if (ID_RGD.ToLower() != iRCPR.ID_RGD.ToLower() && iRCPR.DATAUSCI_DTC == null)
                        {
                            // Reached only for another row of the same participant whose exit is
                            // still empty.
                            theEsito = false;
                            break;
                        }
                    }
                }

                if (!theEsito)
                {
                    // The same message covers both the insert and the update case.
                    theErrorMessage = new Platform.ErrorMessage("Il convocato risulta già presente.",
                        Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // Reached only when no other open attendance was found.
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new Platform.ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes every RCPV row whose IDRCPR___UID points at this attendance, inside the caller's
        /// transaction, so the votes tied to it do not remain after it is removed. A failed delete
        /// is thrown, caught and returned as false, which stops the deletion of the attendance.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                // istanzio oggetto della presenza al voto
                RCPV iRCPV = new RCPV();

                // elimino la presenza al voto di tutti i punti ordine del giorno a cui partecipa il convocato
                if (!iRCPV.Delete(theSqlTransaction, new Beltevan.SDK.Core.Platform.Data.BoundEntity.ParentReference(this, "IDRCPR___UID"), out theErrorMessage))
                    throw new Platform.ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new Platform.ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Records entry for a record that is not yet stored, since it finishes with Create and not
        /// with Update. The three proxy arguments are optional as a group, but once any of them is
        /// non-empty all three are required. All checks, the contact handling and the insert share
        /// one transaction, so a failure at any step rolls back what was written before it when the
        /// transaction is local.
        /// </summary>
        public bool EntrataPresenza(SqlTransaction theSqlTransaction,
            string theCognomeDelegato,
            string theNomeDelegato,
            string theEmailDelegato,
            out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                // Assigned up front because the out parameter must have a value on every return
                // path, including the early return just below.
                theErrorMessage = null;

                // verifico che non sia già presente una data di entrata, quindi è già stata registrata l'entrata
                if (DATAENTR_DTC != null)
                {
                    theErrorMessage = new Platform.ErrorMessage("E' già presente una Data di Entrata.",
                        Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // inizalizzo la transazione
                SqlTransaction theLocalSqlTransaction = theSqlTransaction;
                // With a null argument the method owns the transaction: it commits or rolls back
                // only in that case, and leaves a caller's transaction for the caller to finish.
                if (theLocalSqlTransaction == null)
                    theLocalSqlTransaction = Platform.Data.SqlServerDriver.GetTransaction();

                try
                {
                    // carico l'oggetto convocato
                    RCON iConvocato = new RCON();
                    iConvocato.ID_RGD = IDRCON_UID;
                    // A failed read is thrown, so the inner catch rolls back and the outer catch
                    // turns it into the returned message.
                    if (!iConvocato.Read(theSqlTransaction, out theErrorMessage))
                        throw new Platform.ErrorMessageException(theErrorMessage);


                    // istanzio la lista delle deleghe attive di questo partecipante
                    RDEL iRDEL = new RDEL();
                    // Filled with the RDEL rows whose IDRCONDN_UID refers to this participant,
                    // that is, the delegations the participant has granted.
                    DataTable theDeleghe = new DataTable();
                    // filtro la lista delle deleghe per il partecipante corrente e per quelle non ancora sciolte
                    // carico la lista delle deleghe attive di cui il convocato è delegante
                    if (!iRDEL.Read(new Platform.Data.BoundEntity.ParentReference(iConvocato, "IDRCONDN_UID"), theDeleghe, theSqlTransaction, out theErrorMessage))
                        throw new Platform.ErrorMessageException(theErrorMessage);


                    // se ho trovato delle deleghe non sciolte, non posso registrare l'entrata
                    foreach (DataRow Delega in theDeleghe.Rows)
                    {
                        RDEL iDelega = new RDEL();
                        iDelega.LoadFromDataRow(Delega);

                        // An empty DTRITIRO_DTC marks a delegation not yet withdrawn. With one
                        // withdrawn delegation and one still empty, the entry is refused.
                        if (iDelega.DTRITIRO_DTC == null)
                        {
                            theErrorMessage = new Platform.ErrorMessage("Non è possibile registrare la presenza perché il Partecipante ha almeno una Delega attiva come Delegante.",
                                Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            // A locally opened transaction is rolled back before returning.
                            if (theSqlTransaction == null)
                                Platform.Data.SqlServerDriver.RollbackTransaction(theLocalSqlTransaction);
                            return false; 
                        }
                    }



                    // posso registrare la data di entrata
                    DateTime? theCurrentDate = null;
                    // Taken from the database server rather than the local clock, so every entry
                    // and exit time comes from the same clock.
                    if (!Platform.Data.SqlServerDriver.GetServerDate(out theCurrentDate, theLocalSqlTransaction, out theErrorMessage))
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    DATAENTR_DTC = theCurrentDate;

                    // For example, surname and e-mail given with the name left empty fails on the
                    // name. The checks run name, surname, then e-mail, so only the first missing
                    // value is reported.
                    if ((!string.IsNullOrEmpty(theCognomeDelegato)) ||
                        (!string.IsNullOrEmpty(theNomeDelegato)) ||
                        (!string.IsNullOrEmpty(theEmailDelegato)))
                    {
                        // These exceptions travel through the inner catch, which rolls back a
                        // local transaction, and then through the outer catch, which returns false
                        // with this message.
                        if (String.IsNullOrEmpty(theNomeDelegato))
                            throw new Platform.ErrorMessageException(
                                new Platform.ErrorMessage("Specificare anche il nome del delegato.", Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation));
                        if (string.IsNullOrEmpty(theCognomeDelegato))
                            throw new Platform.ErrorMessageException(
                                new Platform.ErrorMessage("Specificare anche il cognome del delegato.", Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation));
                        if (string.IsNullOrEmpty(theEmailDelegato))
                            throw new Platform.ErrorMessageException(
                                new Platform.ErrorMessage("Specificare anche l'indirizzo e-mail del delegato.", Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation));

                        DataTable theSqlDataTable = new DataTable();
                        List<SqlParameter> theFindParameters = new List<SqlParameter>();
                        theFindParameters.Add(
                            Platform.Data.SqlServerDriver.GetTypedParameter("@NOME", theNomeDelegato));
                        theFindParameters.Add(
                            Platform.Data.SqlServerDriver.GetTypedParameter("@COGNOME", theCognomeDelegato));
                        theFindParameters.Add(
                            Platform.Data.SqlServerDriver.GetTypedParameter("@EMAIL", theEmailDelegato));
                        // Looks up an existing contact by name, surname and e-mail through the
                        // stored procedure, using its first result column as the contact ID.
                        if (!Platform.Data.SqlServerDriver.ReadCustomTable(
                            "ORG_FINDCONTATTODELEGATO", theFindParameters, theSqlTransaction, out theSqlDataTable, out theErrorMessage))
                            throw new Platform.ErrorMessageException(theErrorMessage);

                        // Exactly one match is reused. Zero matches, or several (for example two
                        // contacts with the same name and e-mail), both lead to a new contact.
                        if (theSqlDataTable.Rows.Count == 1)
                        {
                            this.IDCONTDE_UID = theSqlDataTable.Rows[0][0].ToString();
                        }
                        else
                        {

                            // creo una nuova entità di contatto, e un nuovo contatto verranno creati automaticamente
                            SEG.Classes.CONT iContatto = new SEG.Classes.CONT.CONTP();
                            iContatto.PERSCOGN_COG = theCognomeDelegato;
                            iContatto.PERSNOME_NOM = theNomeDelegato;
                            // The contact must be created first, because its ID_RGD becomes the
                            // IDRECORD_UID of the e-mail record below and the proxy link.
                            if (iContatto.Create(theLocalSqlTransaction, out theErrorMessage) != CreateResult.Success)
                                throw new Platform.ErrorMessageException(theErrorMessage);

                            string IDTCON_UID = null;
                            // Resolves the contact type ID for the fixed code passed here, which
                            // the e-mail record needs.
                            if (!DDB.Classes.TCON.GetTipoContattoByCodice(theLocalSqlTransaction, "APEML1", out IDTCON_UID, out theErrorMessage))
                                throw new Platform.ErrorMessageException(theErrorMessage);

                            // The new contact itself receives only surname and name; the e-mail is
                            // stored in this separate CNTT record that points at the contact.
                            DDB.Classes.CNTT theContattoreferenteNEW = new Modules.DDB.Classes.CNTT();
                            theContattoreferenteNEW.IDRECORD_UID = iContatto.ID_RGD;
                            theContattoreferenteNEW.PECEMAIL_EML = theEmailDelegato;
                            theContattoreferenteNEW.IDTCON_UID = IDTCON_UID;
                            if (theContattoreferenteNEW.Create(theLocalSqlTransaction, out theErrorMessage) != CreateResult.Success)
                                throw new Platform.ErrorMessageException(theErrorMessage);

                            // collego la nuova delega al contatto appena creato
                            this.IDCONTDE_UID = iContatto.ID_RGD;
                        }

                    }

                    // salvo la presenza
                    if (Create(theLocalSqlTransaction, out theErrorMessage) != CreateResult.Success)
                        throw new Platform.ErrorMessageException(theErrorMessage);


                    // Reached only after Create has succeeded, so a local transaction commits the
                    // contact, the e-mail record and the attendance together.
                    if (theSqlTransaction == null)
                        Platform.Data.SqlServerDriver.CommitTransaction(theLocalSqlTransaction);
                }
                catch (Exception)
                {
                    // The bare throw keeps the original exception, so the outer catch reports the
                    // real cause, not the last value of theErrorMessage.
                    if (theSqlTransaction == null)
                        Platform.Data.SqlServerDriver.RollbackTransaction(theLocalSqlTransaction);

                    // The original exception is rethrown, and the outer catch then wraps it into
                    // the result.
                    throw;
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
        /// Closes an open attendance by stamping the server time as exit and saving with Update, so
        /// the record must already be stored. It needs an entry time and no exit time; both
        /// conditions are checked before any transaction is opened.
        /// </summary>
        public bool UscitaPresenza(SqlTransaction theSqlTransaction, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // verifico che sia stata registrata la data di entrata
                if (DATAENTR_DTC == null)
                {
                    theErrorMessage = new Platform.ErrorMessage("Impossibile uscire da una Presenza senza che sia presente una Data di Entrata.",
                        Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // verifico che non sia già presente una data di uscita, quindi è già stata registrata l'uscita
                if (DATAUSCI_DTC != null)
                {
                    theErrorMessage = new Platform.ErrorMessage("E' già presente una Data di Uscita.",
                        Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }


                // inizalizzo la transazione
                SqlTransaction theLocalSqlTransaction = theSqlTransaction;
                // As in EntrataPresenza, a null argument means this method opens, commits and
                // rolls back its own transaction.
                if (theLocalSqlTransaction == null)
                    theLocalSqlTransaction = Platform.Data.SqlServerDriver.GetTransaction();

                try
                {
                    DateTime? theCurrentDate = null;

                    // posso registrare la data di uscita
                    if (!Platform.Data.SqlServerDriver.GetServerDate(out theCurrentDate, theLocalSqlTransaction, out theErrorMessage))
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    // Set on the instance before Update, so Update saves the new exit time.
                    DATAUSCI_DTC = theCurrentDate;

                    // salvo la data di uscita
                    if (Update(theLocalSqlTransaction, out theErrorMessage) != UpdateResult.Success)
                        throw new Platform.ErrorMessageException(theErrorMessage);

                    if (theSqlTransaction == null)
                        Platform.Data.SqlServerDriver.CommitTransaction(theLocalSqlTransaction);
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                        Platform.Data.SqlServerDriver.RollbackTransaction(theLocalSqlTransaction);

                    // The new exception is built from theErrorMessage, so the returned message is
                    // whatever the last failing step wrote there.
                    throw new Platform.ErrorMessageException(theErrorMessage);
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
        /// Copies the proxy contact's name and surname onto the row before the base insert logic
        /// runs. A failed contact read is thrown and returned as false, which stops the insert.
        /// </summary>
        protected override bool  OnBeforeCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
 	        try
            {
                // estrapolo il nome del contatto delegato
                if (IDCONTDE_UID != null)
                {
                    SEG.Classes.CONT iContatto = new Modules.SEG.Classes.CONT();
                    iContatto.ID_RGD = IDCONTDE_UID;
                    if (!iContatto.Read(theSqlTransaction, out theErrorMessage))
                        throw new Platform.ErrorMessageException(theErrorMessage);

                    // The contact's name and surname overwrite whatever these fields held.
                    NOME_NOM = iContatto.PERSNOME_NOM;
                    COGNOME_COG = iContatto.PERSCOGN_COG;
                }
                else
                {
                    // With no proxy contact both copies are cleared, so a row never keeps names
                    // without a contact.
                    NOME_NOM = null;
                    COGNOME_COG = null;
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception Exception)
            {
                theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(Exception);
                return false;
            }


        }

        /// <summary>
        /// Same derivation as OnBeforeCreate, so that changing or clearing IDCONTDE_UID on an
        /// update also refreshes or clears the copied names.
        /// </summary>
        protected override bool OnBeforeUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
 	        try
            {
                // estrapolo il nome del contatto delegato
                if (IDCONTDE_UID != null)
                {
                    SEG.Classes.CONT iContatto = new Modules.SEG.Classes.CONT();
                    iContatto.ID_RGD = IDCONTDE_UID;
                    if (!iContatto.Read(theSqlTransaction, out theErrorMessage))
                        throw new Platform.ErrorMessageException(theErrorMessage);

                    NOME_NOM = iContatto.PERSNOME_NOM;
                    COGNOME_COG = iContatto.PERSCOGN_COG;
                }
                else
                {
                    NOME_NOM = null;
                    COGNOME_COG = null;
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception Exception)
            {
                theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(Exception);
                return false;
            }


        }
    }
}
