/*
 * Maps a user record to the SYS_SEC_USER table through the attribute-driven BoundEntity base and
 * adds the user rules on top of it. Password and PIN changes first pass ValidatePassword or
 * Utility.TELNEREX_ValidatePIN. They store only the output of CreatePassword or CreatePIN and
 * rotate a three-slot password history. Each write goes through a freshly read copy of the row,
 * and the changed fields are then copied back onto this instance. The notification methods build
 * plain-text MESS records that are created and then marked READY, and a set of static lookups
 * wraps stored queries that return upper-cased id lists. A static slot holds the active user once
 * SetActiveUSER has been called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
  /// <summary>
  /// Each field's FieldBinding names its stored column, which can differ from the field name in its
  /// underscores, as TIPO_____TXC does for TIPO_TXC.
  /// </summary>
  [TableBinding("SYS_SEC_USER", false, true, false)]
  [ModelNumber("MSTSYS-PRJ-ERP-SEC-USER")]
  public class USER : BoundEntity
  {
    /// <summary>
    /// Starts as "U", the first of the three codes (U, D, S) that UIGetListaTipi offers; a change
    /// to it makes EvaluateSystemRecordUpdate refuse the update.
    /// </summary>
    [FieldBinding("TIPO_____TXC", null, true, true, "Tipo di Utente")]
    [FieldRuleString(1, 1, null, true, "U")]
    [PartNumber("ON1376DD")]
    public string TIPO_TXC = "U";
    /// <summary>
    /// Written by ResetPassword from its theSetChangePasswordNextLogin argument; ChangePassword
    /// leaves it as it is.
    /// </summary>
    [FieldBinding("CHANGEPW_SNG", null, true, true, "Cambio password prossimo accesso")]
    [FieldRuleBoolean]
    [PartNumber("JN6356YD")]
    public bool CHANGEPW_SNG;
    [FieldBinding("SISTEMA__SNG", null, true, true, "User di sistema")]
    [FieldRuleBoolean]
    [PartNumber("NN9356YD")]
    public bool SISTEMA_SNG;
    /// <summary>
    /// Holds the CreatePassword output, never the typed text; ChangePassword compares a hashed old
    /// password against it, and on replacement its value moves into LASTPWD1_TXG.
    /// </summary>
    [FieldBinding("PASSWORD_TXG", null, true, true, "Password")]
    [FieldRuleString("TXG", true)]
    [PartNumber("JN2356YD")]
    public string PASSWORD_TXG;
    /// <summary>
    /// ChangePassword and ResetPassword set this from the database server's date, not from the
    /// local clock.
    /// </summary>
    [FieldBinding("PASSCREA_DTC", "GETDATE()", true, false, "Data password")]
    [FieldRuleDate("DTC", true, 0)]
    [PartNumber("JN4356YD")]
    public DateTime? PASSCREA_DTC;
    /// <summary>
    /// ValidatePassword rejects a password equal to this name ignoring case, and a change to it
    /// makes EvaluateSystemRecordUpdate refuse the update.
    /// </summary>
    [FieldBinding("USERNAME_TXG", null, false, true, "Username")]
    [FieldRuleString("TXG", true)]
    [PartNumber("JN1356YD")]
    public string USERNAME_TXG;
    [FieldBinding("ISLOCKED_SNG", null, true, true, "Utente bloccato")]
    [FieldRuleBoolean]
    [PartNumber("JN5356YD")]
    public bool ISLOCKED_SNG;
    /// <summary>
    /// Middle slot of the password history: LASTPWD1_TXG is the newest, LASTPWD3_TXG the oldest,
    /// and each rotation moves this value into LASTPWD3_TXG.
    /// </summary>
    [FieldBinding("LASTPWD2_TXG", null, true, false, "Password precedente 2")]
    [FieldRuleString]
    [PartNumber("TN4376FD")]
    public string LASTPWD2_TXG;
    /// <summary>
    /// Newest history slot; it receives the previous PASSWORD_TXG value on each rotation.
    /// </summary>
    [FieldBinding("LASTPWD1_TXG", null, true, false, "Password precedente 1")]
    [FieldRuleString]
    [PartNumber("TN3376FD")]
    public string LASTPWD1_TXG;
    /// <summary>
    /// A change to this flag makes EvaluateSystemRecordUpdate refuse the update.
    /// </summary>
    [FieldBinding("ISADMIN__SNG", null, true, true, "Utente amministratore")]
    [FieldRuleBoolean]
    [PartNumber("ON8366VD")]
    public bool ISADMIN_SNG;
    [FieldBinding("USERCREA_DTR", "GETDATE()", false, false, "Data creazione")]
    [FieldRuleDate]
    [PartNumber("JN3356YD")]
    public DateTime? USERCREA_DTR;
    [FieldBinding("TRUSTED__TXG", null, true, true, "Utente trusted")]
    [FieldRuleString]
    [PartNumber("JN8356YD")]
    public string TRUSTED_TXG;
    [FieldBinding("PWDNEXP__SNG", null, true, true, "La password non scade mai")]
    [FieldRuleBoolean]
    [PartNumber("TN6376FD")]
    public bool PWDNEXP_SNG;
    /// <summary>
    /// Used as the summary text and the greeting in notifications, and split on spaces by
    /// ValidatePassword; a change to it makes EvaluateSystemRecordUpdate refuse the update.
    /// </summary>
    [FieldBinding("FULLNAME_TXG", null, true, true, "Nome completo")]
    [FieldRuleString("TXG", true)]
    [PartNumber("JN7356YD")]
    public string FULLNAME_TXG;
    /// <summary>
    /// Destination address of the password and PIN notification messages.
    /// </summary>
    [FieldBinding("EMAIL____EML", null, true, true, "Email")]
    [FieldRuleString("EML", true)]
    [PartNumber("IN9366ED")]
    public string EMAIL_EML;
    /// <summary>
    /// When not null, Validate refuses to save if another user row is already linked to the same
    /// contact id; a null value skips that check.
    /// </summary>
    [FieldBinding("IDCONTAT_UID", null, true, true, "Id Contatto")]
    [FieldRuleString("UID")]
    [PartNumber("CN9366ZD")]
    public string IDCONTAT_UID;
    /// <summary>
    /// Oldest history slot; its earlier value is overwritten and lost on each rotation.
    /// </summary>
    [FieldBinding("LASTPWD3_TXG", null, true, false, "Password precedente 3")]
    [FieldRuleString]
    [PartNumber("TN5376FD")]
    public string LASTPWD3_TXG;
    /// <summary>
    /// Holds the CreatePIN output of the last PIN accepted by ChangePIN, never the typed digits.
    /// </summary>
    [FieldBinding("PIN______TXG", null, true, true, "PIN numerico a 6 caratteri")]
    [FieldRuleString]
    [PartNumber("DN0386ZD")]
    public string PIN_TXG;
    [FieldBinding("OTPWIN___SNG", null, true, true, "OTP Windows")]
    [FieldRuleBoolean]
    [PartNumber("GN2396DD")]
    public bool OTPWIN_SNG;
    [FieldBinding("OTPWEB___SNG", null, true, true, "OTP Web")]
    [FieldRuleBoolean]
    [PartNumber("GN3396DD")]
    public bool OTPWEB_SNG;
    [FieldBinding("WINPASSW_TXG", null, true, false, "Hash Password Windows")]
    [FieldRuleString]
    [PartNumber("HN6396DD")]
    public string WINPASSW_TXG;
    [FieldBinding("DTWINPAS_DTC", null, true, false, "Data Password Windows")]
    [FieldRuleDate(true)]
    [PartNumber("HN7396DD")]
    public DateTime? DTWINPAS_DTC;
    [FieldBinding("DTWINIAE_DTC", null, true, false, "Data inizio autenticazione di emergenza")]
    [FieldRuleDate(true)]
    [PartNumber("HN8396DD")]
    public DateTime? DTWINIAE_DTC;
    [FieldBinding("FIRMFOLD_TXG", null, true, true, "Cartella di Firma digitale")]
    [FieldRuleString]
    [PartNumber("ZN2396ND")]
    public string FIRMFOLD_TXG;

    /// <summary>
    /// Static, so a single active user is shared by every caller in the process; it stays null
    /// until SetActiveUSER is called.
    /// </summary>
    private static USER ourActiveUSER;

    /// <summary>
    /// True only while the stored active user is non-null, so calling SetActiveUSER with null makes
    /// it false again.
    /// </summary>
    public static bool ActiveUserHasSet
    {
      get
      {
        return ourActiveUSER != null;
      }
    }

    /// <summary>
    /// Internal, so only this assembly can replace the active user; other code can read it through
    /// ActiveUSER but cannot set it.
    /// </summary>
    internal static void SetActiveUSER(USER theUSER)
    {
      USER.ourActiveUSER = theUSER;
    }

    /// <summary>
    /// May return null before SetActiveUSER has run; check ActiveUserHasSet first.
    /// </summary>
    public static USER ActiveUSER
    {
      get
      {
        return USER.ourActiveUSER;
      }
    }

    /// <summary>
    /// Uses the full name as the summary without touching the database; the transaction is ignored
    /// and the result is always true.
    /// </summary>
    public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
    {
      theSummaryText = FULLNAME_TXG;
      theErrorMessage = null;
      return true;
    }

    /// <summary>
    /// Removes the linked USGR rows before the user row itself, inside the caller's transaction,
    /// and converts any failure into a false return with an ErrorMessage.
    /// </summary>
    protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
    {
      try
      {
        USGR usgr = new Modules.SEC.Classes.USGR();
        // The ParentReference ties the USGR delete to this user through IDUSER___UID; if it fails,
        // base.OnBeforeDelete is never reached.
        if (!usgr.Delete(theSqlTransaction, new ParentReference(this, "IDUSER___UID"), out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        // Runs only after the linked rows are gone, so the base hook sees the user without its
        // USGR rows.
        return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        return false;
      }
    }

    /// <summary>
    /// Adds a one-user-per-contact rule before the base validation; a duplicate yields false with a
    /// user-facing message rather than an exception.
    /// </summary>
    public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      try
      {
        if (IDCONTAT_UID != null)
        {
          DataTable dataTable = null;
          List<SqlParameter> spParams = new List<SqlParameter>();
          // While RequireCreate() is true a newly generated Guid is sent as @ID_USER; otherwise
          // the stored ID_RGD is sent.
          spParams.Add(new SqlParameter("@ID_USER", !RequireCreate() ? ID_RGD : Guid.NewGuid().ToString()));
          spParams.Add(new SqlParameter("@ID_CONTATTO", IDCONTAT_UID));
          if (!SqlServerDriver.ReadCustomTable("SEC_FINDUSERDOUBLEBYCONTACT", spParams, theSqlTransaction, out dataTable, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);
          // Any returned row counts as a clash, whatever the row holds.
          if (dataTable.Rows.Count != 0)
          {
            theErrorMessage = new ErrorMessage("Attenzione! Non è possibile salvare l'Utente perché ne esiste già uno abbinato allo stesso Contatto.");
            return false;
          }
        }

        // Base validation runs only when the contact check is skipped or finds no rows.
        return base.Validate(theSqlTransaction, out theErrorMessage);
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        return false;
      }
    }

    /// <summary>
    /// Decides whether a system record may be updated by comparing this instance with the stored
    /// row; a true return means the check ran, and the verdict is in theCanUpdate.
    /// </summary>
    public override bool EvaluateSystemRecordUpdate(SqlTransaction theSqlTransaction, out bool theCanUpdate, out string theCannotUpdateMessage, out ErrorMessage theErrorMessage)
    {
      try
      {
        theCannotUpdateMessage = null;
        // A separate instance is read by ID_RGD in the same transaction, so the comparison is
        // against the stored values and this object's pending edits are left untouched.
        USER user = new USER();
        user.ID_RGD = ID_RGD;
        if (!user.Read(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        // String != is an ordinal, case-sensitive comparison, so renaming "admin" to "Admin"
        // counts as a change and blocks the update.
        if (USERNAME_TXG != user.USERNAME_TXG || FULLNAME_TXG != user.FULLNAME_TXG || ISADMIN_SNG != user.ISADMIN_SNG || TIPO_TXC != user.TIPO_TXC)
        {
          theCanUpdate = false;
          theCannotUpdateMessage = "Non è possibile modificare i campi 'Nome' o 'Codice'";
        }
        else
          theCanUpdate = true;

        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theCanUpdate = false;
        theCannotUpdateMessage = null;
        return false;
      }
    }

    /// <summary>
    /// Returns the id from the first column only when exactly one row matches; zero or several rows
    /// give a null id with a true return.
    /// </summary>
    public static bool FindByUserName(SqlTransaction theSqlTransaction, string theUserName, out string theUserId, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable dataTable = null;

        List<SqlParameter> spParams = new List<SqlParameter>();
        spParams.Add(new SqlParameter("@USERNAME_TXG", theUserName));
        if (!SqlServerDriver.ReadCustomTable("SEC_FINDUSER", spParams, theSqlTransaction, out dataTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        theUserId = dataTable.Rows.Count == 1 ? dataTable.Rows[0][0].ToString() : null;
        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theUserId = null;
        return false;
      }
    }

    /// <summary>
    /// ChangePassword pairs every value except Error with a true return; Error comes with false and
    /// an ErrorMessage.
    /// </summary>
    public enum ChangePasswordResultTypes
    {
      PasswordWrong,
      WeakPassword,
      NotDifferent,
      Changed,
      None,
      Error
    }

    /// <summary>
    /// The checks run in a fixed order: old password, strength of the new one, then equality. The
    /// first check that fails sets the result and returns true without writing anything.
    /// </summary>
    public bool ChangePassword(string thePassword, string theNewPassword, out ChangePasswordResultTypes theChangePaswordResultTypes, out ErrorMessage theErrorMessage)
    {
      try
      {
        // The typed old password is hashed and compared with the stored hash, so only equal
        // CreatePassword outputs count as a match.
        if (CreatePassword(thePassword) != PASSWORD_TXG)
        {
          theChangePaswordResultTypes = ChangePasswordResultTypes.PasswordWrong;
          theErrorMessage = null;
          return true;
        }
        else
        {
          // Strength is checked against this instance's FULLNAME_TXG and USERNAME_TXG, not against
          // freshly read values.
          if (!ValidatePassword(theNewPassword, FULLNAME_TXG, USERNAME_TXG))
          {
            theChangePaswordResultTypes = ChangePasswordResultTypes.WeakPassword;
            theErrorMessage = null;
            return true;
          }
          else
          {
            // Compares only the two typed strings; the history slots are not consulted here.
            if (theNewPassword == thePassword)
            {
              theChangePaswordResultTypes = ChangePasswordResultTypes.NotDifferent;
              theErrorMessage = null;
              return true;
            }
            else
            {
              // The server date is fetched before the row is read so that PASSCREA_DTC reflects
              // the database clock.
              DateTime? serverDate = null;
              if (!SqlServerDriver.GetServerDate(out serverDate, out theErrorMessage))
                throw new ErrorMessageException(theErrorMessage);

              // The write goes through a freshly read copy without a transaction, so any other
              // unsaved edits on this instance are not written by this call.
              USER user = new USER();
              user.ID_RGD = ID_RGD;
              if (!user.Read(out theErrorMessage))
                throw new ErrorMessageException(theErrorMessage);

              // The history shifts one step. For example, slots (h1, h2, h3) and current hash P
              // become (P, h1, h2), h3 is dropped, and PASSWORD_TXG takes the hash of the new
              // password.
              user.PASSCREA_DTC = serverDate;
              user.LASTPWD3_TXG = user.LASTPWD2_TXG;
              user.LASTPWD2_TXG = user.LASTPWD1_TXG;
              user.LASTPWD1_TXG = user.PASSWORD_TXG;
              user.PASSWORD_TXG = CreatePassword(theNewPassword);
              if (user.Update(out theErrorMessage) != UpdateResult.Success)
                throw new ErrorMessageException(theErrorMessage);

              // Copies the written values back so this instance matches the stored row for the
              // password fields.
              PASSCREA_DTC = user.PASSCREA_DTC;
              PASSWORD_TXG = user.PASSWORD_TXG;
              LASTPWD1_TXG = user.LASTPWD1_TXG;
              LASTPWD2_TXG = user.LASTPWD2_TXG;
              LASTPWD3_TXG = user.LASTPWD3_TXG;
              theChangePaswordResultTypes = ChangePasswordResultTypes.Changed;
              return true;
            }
          }
        }
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theChangePaswordResultTypes = ChangePasswordResultTypes.Error;
        return false;
      }
    }

    /// <summary>
    /// ResetPassword pairs WeakPassword and Changed with a true return and Error with false.
    /// </summary>
    public enum ResetPasswordResultTypes
    {
      WeakPassword,
      Changed,
      None,
      Error
    }

    /// <summary>
    /// Sets a new password without asking for the old one and sets the next-login change flag from
    /// the argument.
    /// </summary>
    public bool ResetPassword(string theNewPassword, bool theSetChangePasswordNextLogin, out ResetPasswordResultTypes theResetPasswordResultTypes, out ErrorMessage theErrorMessage)
    {
      try
      {
        if (!(ValidatePassword(theNewPassword, FULLNAME_TXG, USERNAME_TXG)))
        {
          theResetPasswordResultTypes = ResetPasswordResultTypes.WeakPassword;
          theErrorMessage = null;
          return true;
        }
        else
        {
          DateTime? serverDate = null;
          if (!SqlServerDriver.GetServerDate(out serverDate, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);

          USER user = new USER();
          user.ID_RGD = ID_RGD;
          if (!user.Read(out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);

          // PASSCREA_DTC is refreshed even when the new password hashes to the current value.
          user.PASSCREA_DTC = serverDate;
          // The history rotates only when the new hash differs from the current one, so resetting
          // to the same password does not push a duplicate into LASTPWD1_TXG.
          if (user.PASSWORD_TXG != CreatePassword(theNewPassword))
          {
            user.LASTPWD3_TXG = user.LASTPWD2_TXG;
            user.LASTPWD2_TXG = user.LASTPWD1_TXG;
            user.LASTPWD1_TXG = user.PASSWORD_TXG;
          }
          user.PASSWORD_TXG = CreatePassword(theNewPassword);
          user.CHANGEPW_SNG = theSetChangePasswordNextLogin;
          if (user.Update(out theErrorMessage) != UpdateResult.Success)
            throw new ErrorMessageException(theErrorMessage);

          // Only these three fields are copied back; this instance's LASTPWD fields keep their
          // earlier values until the row is read again.
          PASSCREA_DTC = user.PASSCREA_DTC;
          PASSWORD_TXG = user.PASSWORD_TXG;
          CHANGEPW_SNG = user.CHANGEPW_SNG;
          theResetPasswordResultTypes = ResetPasswordResultTypes.Changed;
          return true;
        }
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theResetPasswordResultTypes = ResetPasswordResultTypes.Error;
        return false;
      }
    }

    /// <summary>
    /// Returns true only if every check passes. A null password or user name throws at the first
    /// ToLower or Length use; ChangePassword and ResetPassword catch that and report Error.
    /// </summary>
    public static bool ValidatePassword(string thePassword, string theFullName, string theUserName)
    {
      // Controlli password:
      // -  Deve essere composta da almeno 8 caratteri.
      // -  Deve contare almeno 3 delle caratteristiche tra : lettere minuscole e maiuscole, 
      //    lettere, numeri, caratteri speciali.
      // -  La password non può coincidere con lo username né contenere 
      //    le parti del nominativo del proprietario dell'account.
      // -  Non può contenere 3 caratteri consecutivi uguali
      // -  Non può ripetere una sequenza di 3 caratteri.

      if (thePassword.Length < 8)
        // Password troppo breve
        return false;

      // Only exact equality with the user name is rejected here, ignoring case; a password that
      // merely contains the user name passes this step.
      if (thePassword.ToLower() == theUserName.ToLower())
        // Non può contenere il nominativo dell'utente
        return false;

      // An empty or null full name skips the name-part check entirely.
      if (theFullName != null && theFullName != "")
      {
        char[] trimChars = { ' ' };
        // Splitting on single spaces leaves empty parts where spaces repeat, which is why the next
        // check skips empty parts; "Alpha  Beta" yields "Alpha", "", "Beta".
        foreach (string theFullNamePart in theFullName.Trim().Split(trimChars))
        {
          // Rejects any password containing a name part, ignoring case; with full name "Alpha
          // Beta", the password "xxbeta99!" fails.
          if (theFullNamePart != "" && thePassword.ToLower().Contains(theFullNamePart.ToLower()))
            // Non può contenere componenti del nomitavivo dell'utente
            return false;
        }
      }

      // True only when the text changes under both ToLower and ToUpper, meaning both cases are
      // present: "abc12345" gives false, "Abc12345" gives true.
      bool hasMinuscole = (thePassword != thePassword.ToLower()) && (thePassword != thePassword.ToUpper());

      bool hasNumeri = false;
      // Only the ASCII digits 0 to 9 count as numbers.
      foreach (char aChar in "0123456789")
      {
        if (thePassword.Contains(aChar.ToString()))
        {
          hasNumeri = true;
          break;
        }
      }

      bool hasLettere = false;
      // Only the ASCII letters a to z count, after lowercasing; accented letters do not set this
      // flag.
      foreach (char aChar in "qwertyuiopasdfghjklzxcvbnm")
      {
        if (thePassword.ToLower().Contains(aChar.ToString()))
        {
          hasLettere = true;
          break;
        }
      }

      bool hasCarSpeciali = false;
      // Any character outside ASCII digits and lowercase letters counts as special, including
      // spaces and accented letters such as "è".
      foreach (char aChar in thePassword.ToLower())
      {
        if (!("0123456789" + "qwertyuiopasdfghjklzxcvbnm").Contains(aChar.ToString()))
        {
          hasCarSpeciali = true;
          break;
        }
      }

      // The four flags are summed. For example, "Abcdef12" has both cases, digits and letters but
      // no special character, so it scores 3 and passes this step.
      if ((0 + (hasMinuscole ? 1 : 0) + (hasNumeri ? 1 : 0) + (hasLettere ? 1 : 0) + (hasCarSpeciali ? 1 : 0)) < 3)
        // Password personalizzata troppo debole (meno di 3 caratteristiche)
        return false;

      // Verifica tre caratteri uguali in sequenza
      char prevChar_1 = '\0';
      char prevChar_2 = '\0';
      // Keeps the two previous characters; "xaaay" fails when the third "a" matches both of them.
      foreach (char curChar in thePassword)
      {
        if (curChar == prevChar_1 && curChar == prevChar_2)
          // Stessi caratteri in sequenza
          return false;

        prevChar_2 = prevChar_1;
        prevChar_1 = curChar;
      }

      // Each three-character window is searched for again from the next position, so overlapping
      // repeats count too. "abc1Xabc" fails on "abc" at index 5, and "ababa" fails because "aba"
      // reappears at index 2.
      for (int ccIndex = 0; ccIndex < thePassword.Length - 2; ccIndex++)
      {
        string subString = thePassword.Substring(ccIndex, 3);
        if (thePassword.IndexOf(subString, ccIndex + 1) >= 0)
          return false;
      }

      return true;
    }

    /// <summary>
    /// The stored password is whatever Utility.GetTextHashSHA256 returns for the text;
    /// ChangePassword depends on equal inputs giving equal outputs.
    /// </summary>
    public static string CreatePassword(string thePassword)
    {
      return Utility.GetTextHashSHA256(thePassword);
    }

    /// <summary>
    /// Queues a plain-text notice to EMAIL_EML that the password changed. The message is created
    /// first and then moved to READY, and any failure comes back as false with an ErrorMessage.
    /// </summary>
    public bool CreaMessaggioPasswordChanged(out ErrorMessage theErrorMessage)
    {
      try
      {
        theErrorMessage = null;

        String MessageString = "";
        MessageString = MessageString + "Gentile " + FULLNAME_TXG + "," + Environment.NewLine;
        MessageString = MessageString + "ti informiamo che la tua password Beltevan sul sistema Taldaro è stata appena cambiata." + Environment.NewLine;
        MessageString = MessageString + "Se non sei stato tu a cambiare la password contatta urgentemente l'amministratore di sistema e informalo della situazione." + Environment.NewLine;
        MessageString = MessageString + "Grazie della collaborazione." + Environment.NewLine;
        string WebmailSender = null;

        //Recupero configurazione 
        WBCF wConfig = new WBCF();
        // The out argument replaces wConfig with the configuration found for "it-IT", which may be
        // null.
        if (!wConfig.GetCurrentConfiguration("it-IT", out wConfig, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        // The sender falls back to a fixed address when no configuration exists or when the
        // SEC_MITTENTE_CAMBIOPASSOWORD parameter yields null.
        if (wConfig == null)
          WebmailSender = "info@mailer.example";
        else if (!PARM.StaticGetValore("SEC_MITTENTE_CAMBIOPASSOWORD", out WebmailSender, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        if (WebmailSender == null)
          WebmailSender = "info@mailer.example";

        // ID_RGD is null before Create, and IDENTITY_UID links the message to this user's id.
        MESS Message = new MESS() {
          ID_RGD = null,
          OGGETTO_TXG = "Notifica cambio password Beltevan",
          TESTO_TXX = MessageString,
          MAILDEST_EML = EMAIL_EML,
          MAILMITT_EML = WebmailSender,
          HTML_SNG = false,
          MAILREPL_EML = null,
          PRIORITA_NMC = 5,
          STATO_TXC = null,
          IDENTITY_UID = ID_RGD, 
        };
        if (Message.Create(out theErrorMessage) != CreateResult.Success)
          throw new ErrorMessageException(theErrorMessage);

        // The state is set only after Create has succeeded, so a message never reaches READY
        // without a stored record.
        Message.STATO_TXC = "READY";
        if (Message.Update(out theErrorMessage) != UpdateResult.Success)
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
    /// ChangePIN pairs every value except Error with a true return; Error comes with false and an
    /// ErrorMessage.
    /// </summary>
    public enum ChangePINResultTypes
    {
      PINWrong,
      WeakPIN,
      NotDifferent,
      Changed,
      None,
      Error
    }

    /// <summary>
    /// Sets a new PIN. A null old PIN skips the old-PIN check, so this method can also set a PIN
    /// without knowing the current one.
    /// </summary>
    public bool ChangePIN(string thePIN, string theNewPIN, out ChangePINResultTypes theChangePINResultTypes, out ErrorMessage theErrorMessage)
    {
      try
      {
        if (thePIN != null)
        {
          // The typed old PIN is hashed and compared with the stored PIN_TXG.
          if (CreatePIN(thePIN) != PIN_TXG)
          {
            theChangePINResultTypes = ChangePINResultTypes.PINWrong;
            theErrorMessage = null;
            return true;
          }
          else
          {
            // Rejected when the typed PINs are equal or when the new PIN hashes to the value
            // already stored.
            if (theNewPIN == thePIN || (CreatePIN(theNewPIN) == PIN_TXG))
            {
              theChangePINResultTypes = ChangePINResultTypes.NotDifferent;
              theErrorMessage = null;
              return true;
            }
          }
        }

        // Strength is decided by Utility.TELNEREX_ValidatePIN alone; it runs only after the
        // old-PIN checks have passed or been skipped.
        if (!Utility.TELNEREX_ValidatePIN(theNewPIN))
        {
          theChangePINResultTypes = ChangePINResultTypes.WeakPIN;
          theErrorMessage = null;
          return true;
        }
        else
        {
          // As with the password, the write goes through a fresh copy read by ID_RGD, changing
          // only PIN_TXG, and the result is copied back afterwards.
          USER user = new USER();
          user.ID_RGD = ID_RGD;
          if (!user.Read(out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);

          user.PIN_TXG = CreatePIN(theNewPIN);
          if (user.Update(out theErrorMessage) != UpdateResult.Success)
            throw new ErrorMessageException(theErrorMessage);

          PIN_TXG = user.PIN_TXG;
          theChangePINResultTypes = ChangePINResultTypes.Changed;
          return true;
        }
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theChangePINResultTypes = ChangePINResultTypes.Error;
        return false;
      }
    }

    /// <summary>
    /// Uses the same function as CreatePassword, so a PIN and a password with the same text produce
    /// the same stored value.
    /// </summary>
    public static string CreatePIN(string thePIN)
    {
      return Utility.GetTextHashSHA256(thePIN);
    }

    /// <summary>
    /// Queues a reset or change notice for the PIN, chosen by theReset. It uses the same sender
    /// parameter key as the password notice.
    /// </summary>
    public bool CreaMessaggioPINChanged(bool theReset, out ErrorMessage theErrorMessage)
    {
      try
      {
        theErrorMessage = null;

        String strMittennte = null;
        if (!PARM.StaticGetValore("SEC_MITTENTE_CAMBIOPASSOWORD", out strMittennte, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        // With no sender configured, the method returns false and leaves theErrorMessage as set by
        // the lookup, so a false result may come without an error.
        if (strMittennte == null)
          return false;

        String MessageString = "";
        MessageString = MessageString + "Gentile " + FULLNAME_TXG + "," + Environment.NewLine;
        // theReset selects both the body sentences here and the subject further down.
        if (theReset)
        {
          MessageString = MessageString + "ti informiamo che il tuo PIN Beltevan sul sistema Taldaro è stato appena resettato." + Environment.NewLine;
          MessageString = MessageString + "Se non sei stato tu a richiedere il reset del PIN contatta urgentemente l'amministratore di sistema e informalo della situazione." + Environment.NewLine;
        }
        else
        {
          MessageString = MessageString + "ti informiamo che il tuo PIN Beltevan sul sistema Taldaro è stato appena cambiato." + Environment.NewLine;
          MessageString = MessageString + "Se non sei stato tu a cambiare il PIN contatta urgentemente l'amministratore di sistema e informalo della situazione." + Environment.NewLine;
        }
        MessageString = MessageString + "Grazie della collaborazione." + Environment.NewLine;

        MESS Message = new MESS();
        Message.ID_RGD = null;
        if (theReset)
          Message.OGGETTO_TXG = "Notifica reset PIN Beltevan";
        else
          Message.OGGETTO_TXG = "Notifica cambio PIN Beltevan";
        Message.TESTO_TXX = MessageString;
        Message.MAILDEST_EML = EMAIL_EML;
        Message.MAILMITT_EML = strMittennte;
        Message.HTML_SNG = false;
        Message.MAILREPL_EML = null;
        Message.PRIORITA_NMC = 5;
        Message.STATO_TXC = null;
        Message.IDENTITY_UID = ID_RGD;
        if (Message.Create(out theErrorMessage) != CreateResult.Success)
          throw new ErrorMessageException(theErrorMessage);

        Message.STATO_TXC = "READY";
        if (Message.Update(out theErrorMessage) != UpdateResult.Success)
          throw new ErrorMessageException(theErrorMessage);

        return true;

      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        return false;
      }
    }

    public static bool GetUsersSameOffice(SqlTransaction theSqlTransaction, string theUserId, out List<string> theUsersId, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable dataTable = null;

        List<SqlParameter> spParams = new List<SqlParameter>();
        spParams.Add(new SqlParameter("@USERID", theUserId));
        if (!SqlServerDriver.ReadCustomTable("SEC_GETSAMEOFFICEUSERS", spParams, theSqlTransaction, out dataTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        theUsersId = new List<string>();
        foreach (DataRow reader in dataTable.Rows)
          theUsersId.Add(reader[0].ToString().ToUpper());

        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theUsersId = null;
        return false;
      }
    }

    /// <summary>
    /// Same pattern as GetUsersSameOffice, using the rows returned by SEC_GETOFFICEDEPENDENTUSERS.
    /// </summary>
    public static bool GetUsersInDependentOffice(SqlTransaction theSqlTransaction, string theUserId, out List<string> theUsersId, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable dataTable = null;

        List<SqlParameter> spParams = new List<SqlParameter>();
        spParams.Add(new SqlParameter("@USERID", theUserId));
        if (!SqlServerDriver.ReadCustomTable("SEC_GETOFFICEDEPENDENTUSERS", spParams, theSqlTransaction, out dataTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        theUsersId = new List<string>();
        foreach (DataRow reader in dataTable.Rows)
          theUsersId.Add(reader[0].ToString().ToUpper());
        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theUsersId = null;
        return false;
      }
    }

    /// <summary>
    /// Same pattern as GetUsersSameOffice, using the rows returned by SEC_GETCHIEFDEPENDENTUSERS.
    /// </summary>
    public static bool GetUsersInDependentOfficeOfChief(SqlTransaction theSqlTransaction, string theUserId, out List<string> theUsersId, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable dataTable = null;

        List<SqlParameter> spParams = new List<SqlParameter>();
        spParams.Add(new SqlParameter("@USERID", theUserId));
        if (!SqlServerDriver.ReadCustomTable("SEC_GETCHIEFDEPENDENTUSERS", spParams, theSqlTransaction, out dataTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        theUsersId = new List<string>();
        foreach (DataRow reader in dataTable.Rows)
          theUsersId.Add(reader[0].ToString().ToUpper());
        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theUsersId = null;
        return false;
      }
    }

    public static bool GetUsersInOffice(SqlTransaction theSqlTransaction, string theOfficeId, out List<string> theUsersId, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable dataTable = null;

        List<SqlParameter> spParams = new List<SqlParameter>();
        spParams.Add(new SqlParameter("@OFFICEID", theOfficeId));
        if (!SqlServerDriver.ReadCustomTable("SEC_GETOFFICEUSERS", spParams, theSqlTransaction, out dataTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        theUsersId = new List<string>();
        foreach (DataRow reader in dataTable.Rows)
          theUsersId.Add(reader[0].ToString().ToUpper());

        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theUsersId = null;
        return false;
      }
    }

    /// <summary>
    /// Same pattern as GetUsersSameOffice, using the rows returned by SEC_GETOFFICECHIEFUSERS.
    /// </summary>
    public static bool GetChiefUsers(SqlTransaction theSqlTransaction, string theUserId, out List<string> theUsersId, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable dataTable = null;

        List<SqlParameter> spParams = new List<SqlParameter>();
        spParams.Add(new SqlParameter("@USERID", theUserId));
        if (!SqlServerDriver.ReadCustomTable("SEC_GETOFFICECHIEFUSERS", spParams, theSqlTransaction, out dataTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        theUsersId = new List<string>();
        foreach (DataRow reader in dataTable.Rows)
          theUsersId.Add(reader[0].ToString().ToUpper());
        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theUsersId = null;
        return false;
      }
    }

    /// <summary>
    /// Same pattern as GetUsersSameOffice, using the rows returned by SEC_GETOFFICECHAINCHIEFUSERS.
    /// </summary>
    public static bool GetChiefChainUsers(SqlTransaction theSqlTransaction, string theUserId, out List<string> theUsersId, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable dataTable = null;

        List<SqlParameter> spParams = new List<SqlParameter>();
        spParams.Add(new SqlParameter("@USERID", theUserId));
        if (!SqlServerDriver.ReadCustomTable("SEC_GETOFFICECHAINCHIEFUSERS", spParams, theSqlTransaction, out dataTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        theUsersId = new List<string>();
        foreach (DataRow reader in dataTable.Rows)
          theUsersId.Add(reader[0].ToString().ToUpper());
        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theUsersId = null;
        return false;
      }
    }

    /// <summary>
    /// Contact counterpart of GetUsersSameOffice: same parameter and list handling, returning
    /// contact ids from SEC_GETSAMEOFFICECONTACTS.
    /// </summary>
    public static bool GetContactsSameOffice(SqlTransaction theSqlTransaction, string theUserId, out List<string> theContactsId, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable dataTable = null;

        List<SqlParameter> spParams = new List<SqlParameter>();
        spParams.Add(new SqlParameter("@USERID", theUserId));
        if (!SqlServerDriver.ReadCustomTable("SEC_GETSAMEOFFICECONTACTS", spParams, theSqlTransaction, out dataTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        theContactsId = new List<string>();
        foreach (DataRow reader in dataTable.Rows)
          theContactsId.Add(reader[0].ToString().ToUpper());

        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theContactsId = null;
        return false;
      }
    }

    /// <summary>
    /// Contact ids from SEC_GETOFFICEDEPENDENTCONTACTS, with the same empty and failure handling.
    /// </summary>
    public static bool GetContactsInDependentOffice(SqlTransaction theSqlTransaction, string theUserId, out List<string> theContactsId, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable dataTable = null;

        List<SqlParameter> spParams = new List<SqlParameter>();
        spParams.Add(new SqlParameter("@USERID", theUserId));
        if (!SqlServerDriver.ReadCustomTable("SEC_GETOFFICEDEPENDENTCONTACTS", spParams, theSqlTransaction, out dataTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        theContactsId = new List<string>();
        foreach (DataRow reader in dataTable.Rows)
          theContactsId.Add(reader[0].ToString().ToUpper());
        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theContactsId = null;
        return false;
      }
    }

    /// <summary>
    /// Contact ids from SEC_GETCHIEFDEPENDENTCONTACTS, with the same empty and failure handling.
    /// </summary>
    public static bool GetContactsInDependentOfficeOfChief(SqlTransaction theSqlTransaction, string theUserId, out List<string> theContactsId, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable dataTable = null;

        List<SqlParameter> spParams = new List<SqlParameter>();
        spParams.Add(new SqlParameter("@USERID", theUserId));
        if (!SqlServerDriver.ReadCustomTable("SEC_GETCHIEFDEPENDENTCONTACTS", spParams, theSqlTransaction, out dataTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        theContactsId = new List<string>();
        foreach (DataRow reader in dataTable.Rows)
          theContactsId.Add(reader[0].ToString().ToUpper());
        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theContactsId = null;
        return false;
      }
    }

    public static bool GetContactsInOffice(SqlTransaction theSqlTransaction, string theOfficeId, out List<string> theContactsId, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable dataTable = null;

        List<SqlParameter> spParams = new List<SqlParameter>();
        spParams.Add(new SqlParameter("@OFFICEID", theOfficeId));
        if (!SqlServerDriver.ReadCustomTable("SEC_GETOFFICECONTACTS", spParams, theSqlTransaction, out dataTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        theContactsId = new List<string>();
        foreach (DataRow reader in dataTable.Rows)
          theContactsId.Add(reader[0].ToString().ToUpper());

        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theContactsId = null;
        return false;
      }
    }

    /// <summary>
    /// Contact ids from SEC_GETOFFICECHIEFCONTACTS, with the same empty and failure handling.
    /// </summary>
    public static bool GetChiefContacts(SqlTransaction theSqlTransaction, string theUserId, out List<string> theContactsId, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable dataTable = null;

        List<SqlParameter> spParams = new List<SqlParameter>();
        spParams.Add(new SqlParameter("@USERID", theUserId));
        if (!SqlServerDriver.ReadCustomTable("SEC_GETOFFICECHIEFCONTACTS", spParams, theSqlTransaction, out dataTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        theContactsId = new List<string>();
        foreach (DataRow reader in dataTable.Rows)
          theContactsId.Add(reader[0].ToString().ToUpper());

        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theContactsId = null;
        return false;
      }
    }

    /// <summary>
    /// Contact ids from SEC_GETOFFICECHAINCHIEFCONTACTS, with the same empty and failure handling.
    /// </summary>
    public static bool GetChiefChainContacts(SqlTransaction theSqlTransaction, string theUserId, out List<string> theContactsId, out ErrorMessage theErrorMessage)
    {
      try
      {
        DataTable dataTable = null;

        List<SqlParameter> spParams = new List<SqlParameter>();
        spParams.Add(new SqlParameter("@USERID", theUserId));
        if (!SqlServerDriver.ReadCustomTable("SEC_GETOFFICECHAINCHIEFCONTACTS", spParams, theSqlTransaction, out dataTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        theContactsId = new List<string>();
        foreach (DataRow reader in dataTable.Rows)
          theContactsId.Add(reader[0].ToString().ToUpper());

        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theContactsId = null;
        return false;
      }
    }

    /// <summary>
    /// Instance wrapper that forwards unchanged to the static GetContactsInOffice.
    /// </summary>
    public bool InstanceGetContactsInOffice(SqlTransaction theSqlTransaction, string theOfficeId, out List<string> theContactsId, out ErrorMessage theErrorMessage)
    {
      return GetContactsInOffice(theSqlTransaction, theOfficeId, out theContactsId, out theErrorMessage);
    }

    /// <summary>
    /// Returns full USER objects loaded from each matching row. It opens and closes its own
    /// transaction only when the caller passes none.
    /// </summary>
    public static bool GetUsersByEmail(SqlTransaction theSqlTransaction, string theEmail, out List<USER> theUsers, out ErrorMessage theErrorMessage)
    {
      try
      {
        theErrorMessage = null;
        theUsers = new List<USER>();

        SqlTransaction sqlTransaction = theSqlTransaction;
        // The method owns the transaction only in this case, and only then does it commit or roll
        // back.
        if (theSqlTransaction == null)
          sqlTransaction = Platform.Data.SqlServerDriver.GetTransaction();

        try
        {
          DataTable dataTable = null;

          List<SqlParameter> spParams = new List<SqlParameter>();
          spParams.Add(new SqlParameter("@EMAIL", theEmail));
          if (!SqlServerDriver.ReadCustomTable("SEC_GETUSERBYEMAIL", spParams, sqlTransaction, out dataTable, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);

          foreach (DataRow dataRow in dataTable.Rows)
          {
            USER user = new USER();
            user.LoadFromDataRow(dataRow);
            theUsers.Add(user);
          }

          // A caller's transaction is never committed here; that stays with the caller.
          if (theSqlTransaction == null)
            Platform.Data.SqlServerDriver.CommitTransaction(sqlTransaction);
        }
        catch (Exception)
        {
          // Rolls back its own transaction and rethrows, so the outer catch still turns the
          // failure into false with a null list.
          if (theSqlTransaction == null)
            Platform.Data.SqlServerDriver.RollbackTransaction(sqlTransaction);
          throw;
        }

        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theUsers = null;
        return false;
      }
    }

    /// <summary>
    /// Runs without a transaction. It returns an id only when exactly one user is linked to the
    /// contact; zero or several rows give null with a true return.
    /// </summary>
    public bool GetUserByContact(string theContactId, out string theUserId, out ErrorMessage theErrorMessage)
    {
      try
      {
        theErrorMessage = null;
        DataTable dataTable = null;

        List<SqlParameter> spParams = new List<SqlParameter>();
        spParams.Add(new SqlParameter("@CONTACTID", theContactId));
        if (!SqlServerDriver.ReadCustomTable("SEC_GETUSERBYCONTACT", spParams, out dataTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        if (dataTable.Rows.Count == 1)
          theUserId = dataTable.Rows[0][0].ToString();
        else
          theUserId = null;

        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theUserId = null;
        return false;
      }
    }

    /// <summary>
    /// Returns the fixed code and label pairs offered for TIPO_TXC, with a null default value; the
    /// custom data and parent keys do not affect the list.
    /// </summary>
    public bool UIGetListaTipi(object theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipi, out object theDefaultValue, out ErrorMessage theErrorMessage)
    {
      try
      {
        theErrorMessage = null;
        theDefaultValue = null;

        theListaTipi = new List<KeyValuePair<object, string>>();
        theListaTipi.Add(new KeyValuePair<object, string>("U", "UTENTE"));
        theListaTipi.Add(new KeyValuePair<object, string>("D", "DISPOSITIVO"));
        theListaTipi.Add(new KeyValuePair<object, string>("S", "SERVIZIO"));

        return true;
      }
      catch (Exception theException)
      {
        theErrorMessage = new ErrorMessage(theException);
        theListaTipi = null;
        theDefaultValue = null;
        return false;
      }
    }

  }
}
