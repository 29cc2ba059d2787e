/*
 * Models an invitation that links a contact to an invitation profile and moves through draft, sent
 * and registered statuses. Hooks on create and on status change enforce its rules. A contact with
 * type code A, or one that already has a still-valid sent invite for the same profile, blocks
 * creation. Sending stamps an expiry from the server clock plus the profile's day count, and
 * registering is refused once that expiry has passed. The registration methods work inside one
 * transaction, either the caller's or one they open and close themselves, to create an account,
 * grant roles, copy an email and optionally start OTP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CMS.Queries;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
    /// <summary>
    /// Bound to the MDL_CMS_INVI table. Each public field below maps to the column named in its
    /// FieldBinding, and the three status-bound date fields declare the native status codes BOZZA,
    /// INVIA and REGIS that the hooks below test.
    /// </summary>
    [TableBinding("MDL_CMS_INVI", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CMS-INVI")]
    public class INVI : BoundEntity
    {
        /// <summary>
        /// Required contact reference. OnBeforeCreate reads this contact to reject type code A and
        /// to look for a duplicate valid invite, and the username overload copies its surname and
        /// name onto the new account.
        /// </summary>
        [FieldBinding("IDCONT___UID", null, false, false, "Id Contatto")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("EN3396DD")]
        [ParentBinding(typeof(CONT))]
        public String IDCONT_UID;

        /// <summary>
        /// Profile reference. Its day count sets the expiry on send, and its role rows and optional
        /// role query decide which roles registration grants.
        /// </summary>
        [FieldBinding("IDINPR___UID", null, false, true, "Id Profilo per Invito")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("EN4396DD")]
        [ParentBinding(typeof(INPR))]
        public String IDINPR_UID;

        [FieldBinding("IDACCN___UID", null, true, false, "Id Account")]
        [FieldRuleString("UID", false, null)]
        [PartNumber("EN5396DD")]
        [ParentBinding(typeof(ACCN))]
        public String IDACCN_UID;

        /// <summary>
        /// The column defaults in the database to GETDATE(), and the transition declared here has a
        /// null source status, which makes BOZZA the code a new invite enters first.
        /// </summary>
        [FieldBinding("DTBOZZA__DTR", "GETDATE()", false, false, "Data di messa in bozza")]
        [FieldRuleDate("DTR", false, 0)]
        [PartNumber("EN6396DD")]
        [FieldStatusBinding("Bozza", "BOZZA")]
        [FieldStatusTransition(null, 10, "Crea in Bozza")]
        public DateTime? DTBOZZA_DTR;

        /// <summary>
        /// The transition declared here starts from BOZZA. OnAfterSetNativeStatus reacts to entry
        /// into INVIA by computing DATASCAD_DTC.
        /// </summary>
        [FieldBinding("DTINVIO__DTC", null, true, true, "Data Invio")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("EN7396DD")]
        [FieldStatusBinding("Inviato", "INVIA")]
        [FieldStatusTransition("BOZZA", 10, "Invia")]
        public DateTime? DTINVIO_DTC;

        /// <summary>
        /// The registration transition starts from INVIA. OnBeforeSetNativeStatus blocks it once
        /// the server clock has passed DATASCAD_DTC.
        /// </summary>
        [FieldBinding("DTREGIST_DTC", null, true, true, "Data Registrazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("EN8396DD")]
        [FieldStatusBinding("Registrato", "REGIS")]
        [FieldStatusTransition("INVIA", 10, "Registrazione")]
        public DateTime? DTREGIST_DTC;

        [FieldBinding("MSGOPZ___TXX", null, true, true, "Messaggio opzionale")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("EN9396DD")]
        public String MSGOPZ_TXX;

        /// <summary>
        /// Expiry instant, written only by OnAfterSetNativeStatus when the invite enters INVIA.
        /// While it is null, both the registration check and TELNEREX_VerifyInviteValidity treat
        /// the invite as not expired, because a lifted comparison against null yields false.
        /// </summary>
        [FieldBinding("DATASCAD_DTC", null, true, false, "Data Scadenza")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("FN0396DD")]
        public DateTime? DATASCAD_DTC;

        /// <summary>
        /// Runs before insert inside the caller's transaction, so its reads see that transaction's
        /// own uncommitted rows. It returns false with a LogicalViolation for a type A contact or
        /// for a duplicate valid invite, and otherwise defers to the base check.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                // Verifica che il contatto non sia di tipo aziendale (si deve creare un invito per il referente, non per l'azienda!)
                CONT theContat = new CONT();
                theContat.ID_RGD = this.IDCONT_UID;

                // A failed read is turned into an exception, so the single catch below returns it
                // as an ErrorMessage built from that exception.
                if (!theContat.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                // The comparison is exact and case-sensitive, so only an uppercase A blocks
                // creation, and this check runs before the duplicate query.
                if (theContat.TIPO_TXC == "A")
                {
                    theErrorMessage = new Platform.ErrorMessage("Non è possibile creare un'Invito per un Contatto di tipo aziendale.", Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // Verifica che il contatto non sia già stato invitato per lo stesso profilo
                DataTable theInvitesDataTable = null;

                // The query receives the contact and profile ids. Which invites count as valid
                // sent ones is decided inside GETINVITIINVIATIVALIDI.
                GETINVITIINVIATIVALIDI theGetInvitesQuery = new GETINVITIINVIATIVALIDI();
                theGetInvitesQuery.INPUT_ID_CONTATTO.Value = this.IDCONT_UID;
                theGetInvitesQuery.INPUT_ID_PROFILO.Value = this.IDINPR_UID;

                if (!SqlServerDriver.ReadCustomTable(theGetInvitesQuery, theSqlTransaction, out theInvitesDataTable, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                // Even a single returned row blocks the insert.
                if(theInvitesDataTable.Rows.Count > 0)
                {
                    theErrorMessage = new Platform.ErrorMessage("Non è possibile inserire l'Invito per il Contatto perché ne ha già uno ancora valido per lo stesso Profilo.", Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // Base validation runs only after both domain checks have passed.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                // Every exception ends here, including the ErrorMessageException thrown above, so
                // callers get false and a message rather than an exception.
                theErrorMessage = new Platform.ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Runs before every status change but only checks entry into REGIS. The target code is
        /// upper-cased, so a lowercase regis is checked too, while a null target skips the check.
        /// </summary>
        protected override bool OnBeforeSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string theTargetNativeStatusCode, string theWorkflowTransitionNote, object theCustomData, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                // Prima di completare la registrazione verifica che l'invito non sia scaduto
                if (theTargetNativeStatusCode != null && theTargetNativeStatusCode.ToUpper() == "REGIS")
                {
                    DateTime? theServerDateTime = null;

                    // The database server clock is the same source that set DATASCAD_DTC at send
                    // time, so a client clock difference cannot shift the test.
                    if (!SqlServerDriver.GetServerDate(out theServerDateTime, theSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }

                    DateTime? theScadenza = this.DATASCAD_DTC;

                    // Only a time strictly later than the expiry fails. Example: with the expiry
                    // at T plus 30 days, registering at exactly that instant passes, and one
                    // second later fails. A null DATASCAD_DTC makes the comparison false, so
                    // registration goes ahead.
                    if (theServerDateTime > theScadenza)
                    {
                        // The expiry in the message is formatted with the current culture's short
                        // date pattern.
                        theErrorMessage = new Platform.ErrorMessage("Attenzione! L'Invito non può essere utilizzato perché non è più valido (scadenza: " + theScadenza.Value.ToShortDateString() + ")");
                        return false;
                    }
                }

                // Only a change that is not to REGIS, or a registration before expiry, reaches the
                // base hook.
                return base.OnBeforeSetNativeStatus(theSqlTransaction, theCurrentNativeStatusCode, theTargetNativeStatusCode, theWorkflowTransitionNote, theCustomData, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new Platform.ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Runs after a status change. On entry into INVIA it computes and saves the expiry. The
        /// current code is upper-cased with no null check, so a null code raises an exception,
        /// which the catch turns into a false result.
        /// </summary>
        protected override bool OnAfterSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string thePreviousNativeStatusCode, object theCustomData, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                // Dopo aver messo in invito come INVIATO aggiorna solo il campo calcolato della data di scadenza
                if (theCurrentNativeStatusCode.ToUpper() == "INVIA")
                {
                    // The profile is read on each send, so its current day count applies.
                    INPR theProfilo = new INPR();
                    theProfilo.ID_RGD = this.IDINPR_UID;

                    if (!theProfilo.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }                    

                    DateTime? theServerDateTime = null;

                    if (!SqlServerDriver.GetServerDate(out theServerDateTime, theSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }

                    // Example: server time T and SCADGIOR_ING of 30 give an expiry of T plus 30
                    // days, with the time of day kept. Each later entry into INVIA recomputes it
                    // from the new server time.
                    this.DATASCAD_DTC = theServerDateTime.Value.AddDays(theProfilo.SCADGIOR_ING);

                    // The save uses the same transaction as the status change, so a failed update
                    // makes the hook return false.
                    if (this.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }
                }

                return base.OnAfterSetNativeStatus(theSqlTransaction, theCurrentNativeStatusCode, thePreviousNativeStatusCode, theCustomData, out theErrorMessage); 
            }
            catch (Exception theException)
            {
                theErrorMessage = new Platform.ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Metodo per creare l'account e registrare l'invito
        /// </summary>
        /// <param name="theSqlTransaction">SqlTransaction</param>
        /// <param name="theUsername">Username per il nuovo account</param>
        /// <param name="thePassword">Password per il nuovo account</param>
        /// <param name="theEmailContactTypeId">Id Tipologia Contatto per Mail Preferita Su Account (Opzionale - Se Non Specificato Non Viene Registrata Alcuna Mail Su Account)</param>
        /// <param name="theActivateOTP">Indica se attivare anche l'OTP per l'account registrato</param>
        /// <param name="theOTPActivated">Indica se l'OTP è stato attivato</param>
        /// <param name="theErrorMessage">ErrorMessage</param>
        /// <returns>Se Riuscito - True, Se Fallito - False</returns>
        public bool TELNEREX_RegistraInvito(SqlTransaction theSqlTransaction, string theUsername, string thePassword, string theEmailContactTypeId, bool theActivateOTP, out bool theOTPActivated, out Platform.ErrorMessage theErrorMessage)
        {
            // Creates an account for the invite's contact, then registers the invite through the
            // account-id overload. It passes its own transaction along, so both steps commit or
            // roll back together.
            try
            {
                // Trova un culture (it-IT)
                CULT theCulture = null;

                // The culture lookup and the password check run before any transaction is opened,
                // so these failures leave nothing to roll back.
                if (!CULT.GetCulture("it-IT", out theCulture, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }
                // A successful lookup can still yield no culture. That case is reported as a
                // LogicalViolation rather than as an exception.
                if (theCulture == null)
                {
                    theErrorMessage = new Platform.ErrorMessage("Impossibile registrare l'Invito! Creazione dell'Account fallita (nessun Culture trovato)", Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    theOTPActivated = false;
                    return false;
                }

                // Verifica password
                if (!USER.ValidatePassword(thePassword, "", theUsername))
                {
                    // The requirements quoted in this message are not checked here; the outcome
                    // comes only from USER.ValidatePassword.
                    theErrorMessage = new Platform.ErrorMessage("La password impostata non soddisfa i requisiti minimi di sicurezza (lunghezza minima 8 caratteri, almeno tre tra queste caratteristiche: una cifra, una lettera minuscola, una lettera maiuscola, un carattere non alfabetico).", Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    theOTPActivated = false;
                    return false;
                }

                // Inizializza transazione
                SqlTransaction theInternalSqlTransaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();

                // When the caller passes no transaction, this method owns the one it opened, and
                // only it commits or rolls that one back. A transaction supplied by the caller is
                // left open for the caller.
                try
                {
                    // Carica contatto
                    CONT theContat = new CONT();
                    theContat.ID_RGD = this.IDCONT_UID;

                    if (!theContat.Read(theInternalSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }

                    // Crea account
                    ACCN theAccount = new ACCN();
                    theAccount.ID_RGD = null;
                    theAccount.REGDATA_DTR = null;
                    // Surname and name come from the contact's person fields. Both contact links
                    // on the account point to the invite's contact, and IDCONTUT_UID is the one
                    // the other overload later reads to find the email.
                    theAccount.COGNOME_TXG = theContat.PERSCOGN_COG;
                    theAccount.NOME_TXG = theContat.PERSNOME_NOM;
                    theAccount.USERNAME_TXG = theUsername;
                    theAccount.PASSWORD_TXG = ACCN.CreatePassword(thePassword);
                    theAccount.IDCULTUR_UID = theCulture.ID_RGD;
                    theAccount.IDCONTAT_UID = theContat.ID_RGD;
                    theAccount.IDCONTUT_UID = theContat.ID_RGD;

                    // The account's ID_RGD, read after Create, links the invite registration to
                    // this account.
                    if (theAccount.Create(theInternalSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }

                    // Registra invito                    
                    if (!this.TELNEREX_RegistraInvito(theInternalSqlTransaction, theAccount.ID_RGD, theEmailContactTypeId, theActivateOTP, out theOTPActivated, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }

                    // Commit happens only after account creation and invite registration have both
                    // succeeded. The nested call does not commit, because it receives a non-null
                    // transaction.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(theInternalSqlTransaction);
                    }
                }
                catch (Exception e)
                {
                    // Rollback is limited to a transaction this method opened. The exception is
                    // then rethrown to the outer catch, which returns false.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(theInternalSqlTransaction);
                    }
                    throw e;
                }

                return true;
            }
            catch (Exception theException)
            {
                // theOTPActivated is reset to false on every failure path, even when the nested
                // call had already set it to true.
                theErrorMessage = new Platform.ErrorMessage(theException);
                theOTPActivated = false;
                return false;
            }
        }

        /// <summary>
        /// Metodo per registrare l'invito (mette in stato Registrato)
        /// </summary>
        /// <param name="theSqlTransaction">SqlTransaction</param>
        /// <param name="theIdAccount">Id Account (collegato all'invito)</param>
        /// <param name="theEmailContactTypeId">Id Tipologia Contatto per Mail Preferita Su Account (Opzionale - Se Non Specificato Non Viene Registrata Alcuna Mail Su Account)</param>
        /// <param name="theActivateOTP">Indica se attivare anche l'OTP per l'account registrato</param>
        /// <param name="theOTPActivated">Indica se l'OTP è stato attivato</param>
        /// <param name="theErrorMessage">ErrorMessage</param>
        /// <returns>Se Riuscito - True, Se Fallito - False</returns>
        public bool TELNEREX_RegistraInvito(SqlTransaction theSqlTransaction, string theIdAccount, string theEmailContactTypeId, bool theActivateOTP, out bool theOTPActivated, out Platform.ErrorMessage theErrorMessage)
        {
            // Moves the invite to REGIS and grants the account every role from the profile and
            // from its optional role query that it lacks. It also copies the contact's email of
            // the given type onto the account and can create and send an OTP configuration, all
            // within one transaction.
            try
            {
                // Inizializza
                theErrorMessage = null;
                // Out values start cleared. theOTPActivated becomes true only when a new OTP
                // configuration is created and sent.
                theOTPActivated = false;

                // Inizializza Transazione
                SqlTransaction theInternalSqlTransaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();

                // The status change comes first, so the expiry check in OnBeforeSetNativeStatus
                // can abort before any role, email or OTP row is written.
                try
                {
                    // Assegna stato "Registrato" all'Invito (con verifica validità/scadenza)
                    if (this.SetNativeStatus("REGIS", theInternalSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }

                    // Carica Account
                    ACCN theAccount = new ACCN();
                    // The account comes from the id argument, not from this invite's IDACCN_UID
                    // field.
                    theAccount.ID_RGD = theIdAccount;

                    if (!theAccount.Read(theInternalSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }

                    // Carica Listino Ruoli Dell'Account
                    RUAC theAssignedRoles = new RUAC();
                    DataTable theAssignedRolesDataTable = new DataTable();

                    // The account's existing role rows, selected through IDACCOUN_UID, are kept in
                    // a table and used below to skip roles it already holds.
                    if (!theAssignedRoles.Read(new Platform.Data.BoundEntity.ParentReference(theAccount, "IDACCOUN_UID"), theAssignedRolesDataTable, theInternalSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }                    

                    // Carica Profilo Per Invito
                    INPR theInvitationProfile = new INPR();
                    theInvitationProfile.ID_RGD = this.IDINPR_UID;

                    if (!theInvitationProfile.Read(theInternalSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }

                    // Carica Listino Dei Ruoli Del Profilo
                    IPRR theInvitationProfileRoles = new IPRR();
                    DataTable theInvitationProfileRolesDataTable = new DataTable();

                    // Role rows of the invitation profile, selected through IDINPR___UID.
                    if (!theInvitationProfileRoles.Read(new Platform.Data.BoundEntity.ParentReference(theInvitationProfile, "IDINPR___UID"), theInvitationProfileRolesDataTable, theInternalSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }

                    // Esegui Query Di Sicurezza Del Profilo - Cerca ID Ruoli Da Assegnare
                    DataTable theInvitationProfileSecurityQueryDataTable = new DataTable();

                    // The profile's role query is optional. When it is null, the result table
                    // stays empty and adds no roles.
                    if (theInvitationProfile.QRYRUOLI_SQL != null)
                    {
                        List<SqlParameter> theSqlParameterList = new List<SqlParameter>();
                        // The query text comes from the profile record and receives this invite's
                        // id as @ID. Its rows must expose the role id in column ID_______RGD.
                        theSqlParameterList.Add(new SqlParameter("@ID", this.ID_RGD));

                        if (!SqlServerDriver.ReadCustomTable(theInvitationProfile.QRYRUOLI_SQL, theSqlParameterList, theInternalSqlTransaction, out theInvitationProfileSecurityQueryDataTable, out theErrorMessage))
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }
                    }

                    // Componi Listino Dei Ruoli Da Assegnare
                    SortedList theRequiredRolesSortedList = new SortedList();

                    // Role ids are lowercased and used as keys, so the profile list and the query
                    // list merge without duplicates. Example: AB12 from the profile and ab12 from
                    // the query give the single key ab12.
                    foreach (DataRow theDataRow in theInvitationProfileRolesDataTable.Rows)
                    {
                        theInvitationProfileRoles = new IPRR();
                        theInvitationProfileRoles.LoadFromDataRow(theDataRow);

                        if (!theRequiredRolesSortedList.ContainsKey(theInvitationProfileRoles.IDRUOL_UID.ToLower()))
                        {
                            theRequiredRolesSortedList.Add(theInvitationProfileRoles.IDRUOL_UID.ToLower(), theInvitationProfileRoles.IDRUOL_UID.ToLower());
                        }
                    }

                    foreach (DataRow theDataRow in theInvitationProfileSecurityQueryDataTable.Rows)
                    {
                        String theProfileSecurityQueryAssignedRoleId = theDataRow["ID_______RGD"].ToString();

                        if (!theRequiredRolesSortedList.ContainsKey(theProfileSecurityQueryAssignedRoleId.ToLower()))
                        {
                            theRequiredRolesSortedList.Add(theProfileSecurityQueryAssignedRoleId.ToLower(), theProfileSecurityQueryAssignedRoleId.ToLower());
                        }
                    }

                    // Assegna Ruoli
                    foreach (DictionaryEntry theDictionaryEntry in theRequiredRolesSortedList)
                    {
                        String theIdRuol = theDictionaryEntry.Key.ToString();
                        // Roles the account already holds are skipped, so a repeated registration
                        // adds no duplicate assignments. The match tests the lowercased key
                        // against the stored column through DataTable.Select.
                        if (theAssignedRolesDataTable.Select("IDRUOLO__UID = '" + theIdRuol + "'").Length == 0)
                        {
                            RUAC theIdAccountRoleToCreateAssignation = new RUAC();
                            theIdAccountRoleToCreateAssignation.ID_RGD = null;
                            theIdAccountRoleToCreateAssignation.REGDATA_DTR = null;
                            theIdAccountRoleToCreateAssignation.IDRUOLO_UID = theIdRuol;
                            // New assignments are stored with the lowercased role id.
                            theIdAccountRoleToCreateAssignation.IDACCOUN_UID = theAccount.ID_RGD;

                            if (theIdAccountRoleToCreateAssignation.Create(theInternalSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new Platform.ErrorMessageException(theErrorMessage);
                            }
                        }
                    }

                    // Cerca Email
                    if (theEmailContactTypeId != null)
                    {
                        // Runs only when an email contact type is given. The contact is the
                        // account's IDCONTUT_UID, which for accounts made by the username overload
                        // is the invite's own contact.
                        CONT theContat = new CONT();
                        theContat.ID_RGD = theAccount.IDCONTUT_UID;

                        if (!theContat.Read(theInternalSqlTransaction, out theErrorMessage))
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }

                        String theEmail = null;

                        if (!theContat.TELNEREX_GetEmailByType(theInternalSqlTransaction, theEmailContactTypeId, out theEmail, out theErrorMessage))
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }

                        // When the contact has no email of that type, the account is left
                        // unchanged. An email that differs only in letter case from the stored one
                        // also skips the update.
                        if (theEmail != null)
                        {
                            if (theAccount.EMAIL_EML == null || theAccount.EMAIL_EML.ToLower() != theEmail.ToLower())
                            {
                                theAccount.EMAIL_EML = theEmail;

                                if (theAccount.Update(theInternalSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                {
                                    throw new Platform.ErrorMessageException(theErrorMessage);
                                }
                            }
                        }
                    }

                    // Attiva OTP Se Richiesto
                    if (theActivateOTP)
                    {
                        // OTP setup runs only on request, and only when the account has no
                        // configuration yet. An existing configuration leaves theOTPActivated
                        // false.
                        OTPA theOtpConfigurationReadInstance = new OTPA();
                        OTPA theOtpConfiguration = null;

                        if (!theOtpConfigurationReadInstance.TELNEREX_FindByRecord(theInternalSqlTransaction, theIdAccount, out theOtpConfiguration, out theErrorMessage))
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }

                        if (theOtpConfiguration == null)
                        {
                            theOtpConfiguration = new OTPA();
                            theOtpConfiguration.IDRECO_UID = theIdAccount;

                            if (theOtpConfiguration.Create(theInternalSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new Platform.ErrorMessageException(theErrorMessage);
                            }

                            // The new configuration is sent right after it is created, inside the
                            // same transaction.
                            if (!theOtpConfiguration.TELNEREX_Send(theInternalSqlTransaction, out theErrorMessage))
                            {
                                throw new Platform.ErrorMessageException(theErrorMessage);
                            }

                            theOTPActivated = true;
                        }
                    }

                    // Commit happens only for a transaction opened here. Under the username
                    // overload, that outer method commits instead.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(theInternalSqlTransaction);
                    }
                }
                catch (Exception e)
                {
                    // After the rollback of an owned transaction, the last error message is
                    // rethrown, and the outer catch rebuilds it into the returned message.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(theInternalSqlTransaction);
                    }
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new Platform.ErrorMessage(theException);
                theOTPActivated = false;
                return false;
            }
        }

        /// <summary>
        /// Metodo per verificare la validità di un invito
        /// </summary>
        /// <param name="theSqlTransaction">SqlTransaction</param>
        /// <param name="theInviteValidityVerificationResultType">Stato di validità dell'invito</param>
        /// <param name="theErrorMessage">ErrorMessage</param>
        /// <returns>Se Riuscito - True, Se Fallito - False</returns>
        public bool TELNEREX_VerifyInviteValidity(SqlTransaction theSqlTransaction, out TELNEREX_InviteValidityVerificationResultTypes theInviteValidityVerificationResultType, out Platform.ErrorMessage theErrorMessage)
        {
            // Classifies the invite as Used, Expired or Valid. The return value reports only
            // whether the check ran, and a false return always comes with Unverified.
            try
            {
                theErrorMessage = null;

                // A registered invite is reported as Used without reading the clock or opening a
                // transaction. This comparison is exact, unlike the upper-cased one in the status
                // hook.
                if(this.GetNativeStatusCode() == "REGIS")
                {
                    theInviteValidityVerificationResultType = TELNEREX_InviteValidityVerificationResultTypes.Used;
                }
                else
                {
                    SqlTransaction theInternalSqlTransaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();

                    // When no transaction is given, one is opened just for the clock and profile
                    // reads and committed right after.
                    try
                    {
                        DateTime? theServerDateTime = null;

                        if (!SqlServerDriver.GetServerDate(out theServerDateTime, theInternalSqlTransaction, out theErrorMessage))
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }

                        // Carica Profilo per Invito
                        INPR theProfilo = new INPR();
                        theProfilo.ID_RGD = this.IDINPR_UID;

                        // A failed profile read makes the whole check return false with
                        // Unverified.
                        if (!theProfilo.Read(theInternalSqlTransaction, out theErrorMessage))
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }

                        // Verifica Scadenza
                        DateTime? theScadenza = this.DATASCAD_DTC;

                        // This is the same test registration uses: a time strictly later than
                        // DATASCAD_DTC gives Expired. A null expiry, as on a draft never sent,
                        // compares false and gives Valid.
                        if (theServerDateTime.Value > theScadenza)
                        {
                            theInviteValidityVerificationResultType = TELNEREX_InviteValidityVerificationResultTypes.Expired;
                        }
                        else
                        {
                            theInviteValidityVerificationResultType = TELNEREX_InviteValidityVerificationResultTypes.Valid;
                        }

                        if (theSqlTransaction == null)
                        {
                            SqlServerDriver.CommitTransaction(theInternalSqlTransaction);
                        }
                    }
                    catch (Exception e)
                    {
                        if (theSqlTransaction == null)
                        {
                            SqlServerDriver.RollbackTransaction(theInternalSqlTransaction);
                        }
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new Platform.ErrorMessage(theException);
                theInviteValidityVerificationResultType = TELNEREX_InviteValidityVerificationResultTypes.Unverified;
                return false;
            }
        }

        /// <summary>
        /// Stato di validità invito
        /// </summary>
        public enum TELNEREX_InviteValidityVerificationResultTypes
        {
            /// <summary>
            /// Valido
            /// </summary>
            Valid,

            /// <summary>
            /// Scaduto
            /// </summary>
            Expired,

            /// <summary>
            /// Utilizzato
            /// </summary>
            Used,

            /// <summary>
            /// Non Verificato
            /// </summary>
            Unverified
        }
    }
}
