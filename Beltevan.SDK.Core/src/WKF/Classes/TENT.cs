/*
 * Models a workflow transition from an optional source STTO state to a required destination STTO
 * state, grouped under a SENT record and assigned to at most one user, group, office-with-role or
 * SQL query. Validate enforces that the assignee options exclude one another. OnBeforeCreate and
 * OnBeforeUpdate load the sibling transitions through the parent SENT to reject duplicates and
 * clashing priorities. OnBeforeDelete removes dependent NOTI, PRTE and TEMS rows before the base
 * deletion runs. The UI helpers build pick lists, and GetAlertCondizionali runs warning-type TCON
 * queries against an entity id and joins their results into one alert text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
[TableBinding("SYS_WKF_TENT", false, true, false)]
[ModelNumber("MSTSYS-PRJ-ERP-WKF-TENT")]
public class TENT : BoundEntity
{
  #region Chiavi

  /// <summary>
  /// Required destination state; it is compared case-insensitively with siblings when checking for
  /// duplicate transitions.
  /// </summary>
  [FieldBinding("IDSTTODS_UID", null, false, true, "Id Stato generico di Destinazione")]
  [FieldRuleString("UID", true, null)]
  [ParentBinding(typeof(STTO))]
  [PartNumber("LN0376DD")]
  public string IDSTTODS_UID;

  [FieldBinding("IDSENT___UID", null, false, false, "Id Stato Entità")]
  [FieldRuleString("UID", true, null)]
  [ParentBinding(typeof(SENT))]
  [PartNumber("LN1376DD")]
  public string IDSENT_UID;

  /// <summary>
  /// Optional source state. When it is null, GetSummary shows only the destination, and two
  /// transitions with a null source and the same destination count as duplicates.
  /// </summary>
  [FieldBinding("IDSTTOPR_UID", null, false, true, "Id Stato generico di Provenienza")]
  [FieldRuleString("UID", false, null)]
  [ParentBinding(typeof(STTO))]
  [PartNumber("KN9376DD")]
  public string IDSTTOPR_UID;

  #endregion

  #region Colonne

  [FieldBinding("IDQMOD___UID", null, true, true, "Id Modello Questionario della Qualità")]
  [FieldRuleString("UID", false, null)]
  [ParentBinding(typeof(QMOD))]
  [PartNumber("TN8386XD")]
  public string IDQMOD_UID;

  [FieldBinding("IDUSEINC_UID", null, true, true, "Id User Incaricato")]
  [FieldRuleString("UID", false, null)]
  [ParentBinding(typeof(USER))]
  [PartNumber("LN4396AD")]
  public string IDUSEINC_UID;

  [FieldBinding("IDGRUINC_UID", null, true, true, "Id Gruppo Incaricato")]
  [FieldRuleString("UID", false, null)]
  [ParentBinding(typeof(GRUP))]
  [PartNumber("LN5396AD")]
  public string IDGRUINC_UID;

  [FieldBinding("IDUFFINC_UID", null, true, true, "Id Ufficio Incaricato")]
  [FieldRuleString("UID", false, null)]
  [ParentBinding(typeof(UFFC))]
  [PartNumber("LN6396AD")]
  public string IDUFFINC_UID;

  /// <summary>
  /// Zero is rejected on create and update. Within one SENT, no two transitions with the same
  /// non-null source may share a priority.
  /// </summary>
  [FieldBinding("PRIORITA_ING", null, true, true, "Priorità a parità di Stato di Provenienza")]
  [FieldRuleNumeric("ING", 0)]
  [PartNumber("RN4376ID")]
  public long PRIORITA_ING;

  [FieldBinding("TXTSQL___TXX", null, true, true, "Testo della Query SQL per effettuare la Transizione dello Stato")]
  [FieldRuleString("TXX", false, null)]
  [PartNumber("RN5376ID")]
  public string TXTSQL_TXX;

  [FieldBinding("MESALERT_TXX", null, true, true, "Messaggio di Alert")]
  [FieldRuleString("TXX", false, null)]
  [PartNumber("BN3376ND")]
  public string MESALERT_TXX;

  /// <summary>
  /// Defaults to true, so a newly built transition is enabled unless it is switched off explicitly.
  /// </summary>
  [FieldBinding("ABILITAT_SNG", null, true, true, "Abilitata")]
  [FieldRuleBoolean("SNG", true)]
  [PartNumber("BN4386ZD")]
  public bool ABILITAT_SNG = true;

  [FieldBinding("AZNOME___TXG", null, true, true, "Nome Azione")]
  [FieldRuleString("TXG", true, null)]
  [PartNumber("BN4376ND")]
  public string AZNOME_TXG;

  [FieldBinding("AZDESCR__TXX", null, true, true, "Descrizione Azione")]
  [FieldRuleString("TXX", false, null)]
  [PartNumber("BN5376ND")]
  public string AZDESCR_TXX;

  [FieldBinding("NOTAOBBL_SNG", null, true, true, "Inserimento obbligatorio della Nota nello Stato del RECO")]
  [FieldRuleBoolean("SNG", false)]
  [PartNumber("BN6376ND")]
  public bool NOTAOBBL_SNG;

  /// <summary>
  /// Three-character office role code, always paired with IDUFFINC_UID by Validate;
  /// UIGetListaRuoliUfficio offers DIR, PRT and COM.
  /// </summary>
  [FieldBinding("INCRUOLO_TXC", null, true, true, "Ruolo Ufficio Incaricato")]
  [FieldRuleString(3, 3, null, false, null)]
  [PartNumber("LN3396AD")]
  public string INCRUOLO_TXC;

  [FieldBinding("TXSQLINC_SQL", null, true, true, "Testo Query SQL per individuazione Incaricato")]
  [FieldRuleString("SQL", false, null)]
  [PartNumber("LN7396AD")]
  public string TXSQLINC_SQL;

  #endregion

  #region Relazioni verso entità figlie
  #endregion

  #region Relazioni verso entità genitori
  #endregion

  #region Metodi ereditati dalla classe base BoundEntity

  /// <summary>
  /// Reads the state records and builds text such as "da 'Aperto' a 'Chiuso' (Azione: Chiudi)", or
  /// "verso 'Chiuso' (Azione: Chiudi)" when there is no source state. A failed read throws into the
  /// catch, which returns false with a null summary.
  /// </summary>
  public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
  {
    try
    {
      theSummaryText = "";

      STTO theProvenienzaSTTO = null;

      // The source state is read only when one is set; otherwise it stays null and the "verso"
      // form is used below.
      if (IDSTTOPR_UID != null)
      {
        theProvenienzaSTTO = new STTO();
        
theProvenienzaSTTO.ID_RGD = IDSTTOPR_UID;
        
if (!theProvenienzaSTTO.Read(theSqlTransaction, out theErrorMessage))
        { throw new ErrorMessageException(theErrorMessage); }
      }

      STTO theDestinazioneSTTO = new STTO();
      theDestinazioneSTTO.ID_RGD = IDSTTODS_UID;
      if (!theDestinazioneSTTO.Read(theSqlTransaction, out theErrorMessage))
      { throw new ErrorMessageException(theErrorMessage); }

      if (theProvenienzaSTTO != null)
        theSummaryText += "da '" + theProvenienzaSTTO.NOME_TXG + "' a '" + theDestinazioneSTTO.NOME_TXG + "'";
      else
        theSummaryText += "verso '" + theDestinazioneSTTO.NOME_TXG + "'";

      theSummaryText += " (Azione: " + AZNOME_TXG + ")";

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
  /// Checks the assignee fields before delegating to the base validation; the first conflict found
  /// returns false with its message.
  /// </summary>
  public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
  {
    try
    {
      // Verifica soccorso valorizzazioni alternative del campo Impiegato Incaricato
      if (IDUSEINC_UID !=  null) { if (IDGRUINC_UID != null || IDUFFINC_UID != null || INCRUOLO_TXC != null || TXSQLINC_SQL != null) { theErrorMessage = new ErrorMessage("Attenzione! I campi Utente, Gruppo, Ufficio e Query SQL sono obbligatoriamente alternativi tra di loro. Non è possibile indicarne simultaneamente due o più."); return false; } }
      if (IDGRUINC_UID != null) { if (IDUSEINC_UID !=  null || IDUFFINC_UID != null || INCRUOLO_TXC != null || TXSQLINC_SQL != null) { theErrorMessage = new ErrorMessage("Attenzione! I campi Utente, Gruppo, Ufficio e Query SQL sono obbligatoriamente alternativi tra di loro. Non è possibile indicarne simultaneamente due o più."); return false; } }
      // Office and role form one option, so each of these two branches excludes the other fields
      // but requires its partner. For example, office plus role passes; office alone fails with
      // "role required"; office plus user fails as a conflict.
      if (IDUFFINC_UID != null) { if (IDUSEINC_UID !=  null || IDGRUINC_UID != null || TXSQLINC_SQL != null) { theErrorMessage = new ErrorMessage("Attenzione! I campi Utente, Gruppo, Ufficio e Query SQL sono obbligatoriamente alternativi tra di loro. Non è possibile indicarne simultaneamente due o più."); return false; } if (INCRUOLO_TXC == null) { theErrorMessage = new ErrorMessage("Attenzione! Se si indica un Ufficio occorre anche indicare un Ruolo."); return false; } }
      if (INCRUOLO_TXC != null) { if (IDUSEINC_UID !=  null || IDGRUINC_UID != null || TXSQLINC_SQL != null) { theErrorMessage = new ErrorMessage("Attenzione! I campi Utente, Gruppo, Ufficio e Query SQL sono obbligatoriamente alternativi tra di loro. Non è possibile indicarne simultaneamente due o più."); return false; } if (IDUFFINC_UID == null) { theErrorMessage = new ErrorMessage("Attenzione! Se si indica un Ruolo occorre anche indicare un Ufficio."); return false; } }
      if (TXSQLINC_SQL != null) { if (IDUSEINC_UID != null || IDUFFINC_UID != null || INCRUOLO_TXC != null || IDGRUINC_UID != null) { theErrorMessage = new ErrorMessage("Attenzione! I campi Utente, Gruppo, Ufficio e Query SQL sono obbligatoriamente alternativi tra di loro. Non è possibile indicarne simultaneamente due o più."); return false; } }

      // Reached only when no assignee conflict was found.
      return base.Validate(theSqlTransaction, out theErrorMessage);
    }
    catch (Exception ex)
    {
      theErrorMessage = new ErrorMessage(ex);
      return false;
    }
  }

  /// <summary>
  /// Rejects a transition whose source equals its destination, a zero priority, a duplicate
  /// source/destination pair, or a source plus priority that is already taken among the transitions
  /// of the same SENT.
  /// </summary>
  protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
  {
    try
    {
      // The comparison ignores case, so identifiers that differ only in letter case count as the
      // same state.
      if (IDSTTOPR_UID != null && IDSTTOPR_UID.ToLower() == IDSTTODS_UID.ToLower())
      { theErrorMessage = new ErrorMessage("Attenzione! Gli Stati di Provenienza e Destinazione sono identici."); return false; }

      if (PRIORITA_ING == 0)
      { theErrorMessage = new ErrorMessage("Attenzione! E' obbligatorio assegnare una Priorità maggiore di zero alla transizione."); return false; }

      // The parent SENT is read so that it can serve as the ParentReference used to load every
      // sibling transition.
      SENT theSENT = new SENT();
      theSENT.ID_RGD = IDSENT_UID;
      if (!theSENT.Read(theSqlTransaction, out theErrorMessage))
      { throw new ErrorMessageException(theErrorMessage); }

      TENT theTENT = new TENT();
      DataTable theDataTable = new DataTable();
      // A failed sibling read returns false directly, passing on the error message set by Read,
      // instead of throwing.
      if (!theTENT.Read(new BoundEntity.ParentReference(theSENT, "IDSENT___UID"), theDataTable, theSqlTransaction, out theErrorMessage)) { return false; }
      foreach (DataRow theRow in theDataTable.Rows)
      {
        theTENT = new TENT(); 
theTENT.LoadFromDataRow(theRow);

        // Duplicate rule for the same destination: both sources are non-null and equal ignoring
        // case, or both are null. For example, null-to-B conflicts with an existing null-to-B but
        // not with A-to-B.
        if (theTENT.IDSTTODS_UID.ToLower() == IDSTTODS_UID.ToLower())
        {
          if (theTENT.IDSTTOPR_UID != null && IDSTTOPR_UID != null && theTENT.IDSTTOPR_UID.ToLower() == IDSTTOPR_UID.ToLower()) { theErrorMessage = new ErrorMessage("Attenzione! Esiste già una Transizione con gli stessi Stati di Provenienza e Destinazione."); return false; }
          if (theTENT.IDSTTOPR_UID == null && IDSTTOPR_UID == null) { theErrorMessage = new ErrorMessage("Attenzione! Esiste già una Transizione con gli stessi Stati di Provenienza e Destinazione."); return false; }
        }

        // Priority uniqueness applies only when both sources are non-null, so transitions without
        // a source never clash on priority.
        if (theTENT.IDSTTOPR_UID != null && IDSTTOPR_UID != null && theTENT.IDSTTOPR_UID.ToLower() == IDSTTOPR_UID.ToLower() && theTENT.PRIORITA_ING == PRIORITA_ING)
        { theErrorMessage = new ErrorMessage("Attenzione! Esiste già una Transizione con lo stesso Stato di Provenienza e Priorità."); return false; }
      }

      return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
    }
    catch (Exception ex)
    {
      theErrorMessage = new ErrorMessage(ex);
      return false;
    }
  }

  /// <summary>
  /// Update checks only priority; changes to the states of system records are governed separately
  /// by EvaluateSystemRecordUpdate.
  /// </summary>
  protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
  {
    try
    {
      if (PRIORITA_ING == 0)
      { theErrorMessage = new ErrorMessage("Attenzione! E' obbligatorio assegnare una Priorità maggiore di zero alla transizione."); return false; }

      SENT theSENT = new SENT();
      theSENT.ID_RGD = IDSENT_UID;
      if (!theSENT.Read(theSqlTransaction, out theErrorMessage))
      { throw new ErrorMessageException(theErrorMessage); }

      TENT theTENT = new TENT();
      DataTable theDataTable = new DataTable();
      if (!theTENT.Read(new BoundEntity.ParentReference(theSENT, "IDSENT___UID"), theDataTable, theSqlTransaction, out theErrorMessage)) { return false; }
      foreach (DataRow theRow in theDataTable.Rows)
      {
        theTENT = new TENT(); 
theTENT.LoadFromDataRow(theRow);

        // The ID_RGD comparison excludes the record being updated, so keeping its own priority
        // does not count as a clash with itself.
        if (theTENT.IDSTTOPR_UID != null && IDSTTOPR_UID != null && theTENT.IDSTTOPR_UID.ToLower() == IDSTTOPR_UID.ToLower() && theTENT.ID_RGD.ToLower() != ID_RGD.ToLower() && theTENT.PRIORITA_ING == PRIORITA_ING)
        { theErrorMessage = new ErrorMessage("Attenzione! Esiste già una Transizione con lo stesso Stato di Provenienza e Priorità."); return false; }
      }

      return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
    }
    catch (Exception ex)
    {
      theErrorMessage = new ErrorMessage(ex);
      return false;
    }
  }

  /// <summary>
  /// Dependent rows that point to this transition through IDTENT___UID are deleted first. Any
  /// failure throws, so the base deletion is not reached and false is returned.
  /// </summary>
  protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
  {
    try
    {
      NOTI theNOTI = new NOTI();
      if (!theNOTI.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDTENT___UID"), out theErrorMessage))
      { throw new ErrorMessageException(theErrorMessage); }

      PRTE thePRTE = new PRTE();
      if (!thePRTE.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDTENT___UID"), out theErrorMessage))
      { throw new ErrorMessageException(theErrorMessage); }

      TEMS theTEMS = new TEMS();
      if (!theTEMS.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDTENT___UID"), out theErrorMessage))
      { throw new ErrorMessageException(theErrorMessage); }

      return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
    }
    catch (Exception ex)
    {
      theErrorMessage = new ErrorMessage(ex);
      return false;
    }
  }

  #region Eventi User Interface

  /// <summary>
  /// Lists the active generic states as id/name pairs. If the current source state is not among
  /// them, it is read on its own and appended, so the stored selection still appears in the list.
  /// The default value is always null.
  /// </summary>
  public bool UIGetListaStatiProvenienza(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaStatiProvenienza, out object theDefaultValue, out ErrorMessage theErrorMessage)
  {
    try
    {
      theErrorMessage = null;
      theDefaultValue = null;
      theListaStatiProvenienza = new List<KeyValuePair<object,string>>();

      DataTable theListaStatiAttivi = new DataTable();
      if (!SqlServerDriver.ReadCustomTable("WKF_LISTSTATIGENERICIATTIVI", new List<SqlParameter>(), out theListaStatiAttivi, out theErrorMessage))
      { throw new ErrorMessageException(theErrorMessage); }
      bool found = false;
      foreach (DataRow theRow in theListaStatiAttivi.Rows)
      {
        STTO theSTTO = new STTO();
        theSTTO.LoadFromDataRow(theRow);

        theListaStatiProvenienza.Add(new KeyValuePair<object, string>(theSTTO.ID_RGD, theSTTO.NOME_TXG));
        // The comparison ignores case, matching the way state identifiers are compared elsewhere
        // in this class.
        if (IDSTTOPR_UID != null && IDSTTOPR_UID.ToLower() == theSTTO.ID_RGD.ToLower())
        { found = true; }
      }

      if (IDSTTOPR_UID != null && found == false)
      {
        STTO theSTTO = new STTO();
        theSTTO.ID_RGD = IDSTTOPR_UID;
        // This read passes no transaction, unlike the reads in the validation hooks.
        if (!theSTTO.Read(out theErrorMessage))
        { throw new ErrorMessageException(theErrorMessage); }
        theListaStatiProvenienza.Add(new KeyValuePair<object, string>(theSTTO.ID_RGD, theSTTO.NOME_TXG));
      }

      return true;
    }
    catch (Exception ex)
    {
      theErrorMessage = new ErrorMessage(ex);
      theListaStatiProvenienza = null;
      theDefaultValue = null;
      return false;
    }
  }

  /// <summary>
  /// Works the same way as UIGetListaStatiProvenienza, but checks and appends the current
  /// destination state.
  /// </summary>
  public bool UIGetListaStatiDestinazione(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaStatiDestinazione, out object theDefaultValue, out ErrorMessage theErrorMessage)
  {
    try
    {
      theErrorMessage = null;
      theDefaultValue = null;
      theListaStatiDestinazione = new List<KeyValuePair<object, string>>();

      DataTable theListaStatiAttivi = new DataTable();
      if (!SqlServerDriver.ReadCustomTable("WKF_LISTSTATIGENERICIATTIVI", new List<SqlParameter>(), out theListaStatiAttivi, out theErrorMessage))
      { throw new ErrorMessageException(theErrorMessage); }
      bool found = false;
      foreach (DataRow theRow in theListaStatiAttivi.Rows)
      {
        STTO theSTTO = new STTO();
        theSTTO.LoadFromDataRow(theRow);
        
        theListaStatiDestinazione.Add(new KeyValuePair<object, string>(theSTTO.ID_RGD, theSTTO.NOME_TXG));
        if (IDSTTODS_UID != null && IDSTTODS_UID.ToLower() == theSTTO.ID_RGD.ToLower())
        { found = true; }
      }

      if (IDSTTODS_UID != null && found == false)
      {
        STTO theSTTO = new STTO();
        theSTTO.ID_RGD = IDSTTODS_UID;
        if (!theSTTO.Read(out theErrorMessage))
        { throw new ErrorMessageException(theErrorMessage); }
        theListaStatiDestinazione.Add(new KeyValuePair<object, string>(theSTTO.ID_RGD, theSTTO.NOME_TXG));
      }

      return true;
    }
    catch (Exception ex)
    {
      theErrorMessage = new ErrorMessage(ex);
      theListaStatiDestinazione = null;
      theDefaultValue = null;
      return false;
    }
  }

  /// <summary>
  /// Returns a fixed list of three role codes with their display labels; nothing is read from the
  /// database.
  /// </summary>
  public bool UIGetListaRuoliUfficio(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaRuoli, out object theDefaultValue, out ErrorMessage theErrorMessage)
  {
    try
    {
      theErrorMessage = null;
      theDefaultValue = null;
      theListaRuoli = new List<KeyValuePair<object, string>>();

      theListaRuoli.Add(new KeyValuePair<object, string>("DIR", "Direttore"));
      theListaRuoli.Add(new KeyValuePair<object, string>("PRT", "Pro Tempore"));
      theListaRuoli.Add(new KeyValuePair<object, string>("COM", "Componente"));

      return true;
    }
    catch (Exception ex)
    {
      theErrorMessage = new ErrorMessage(ex);
      theListaRuoli = null;
      theDefaultValue = null;
      return false;
    }
  }

  #endregion

  /// <summary>
  /// Reads the stored copy of this transition and the RECO record with the same ID_RGD. For system
  /// records, any change to the source or destination state sets theCanUpdate to false with a
  /// message. The method still returns true because the evaluation itself succeeded. False is
  /// returned only when an exception occurs.
  /// </summary>
  public override bool EvaluateSystemRecordUpdate(SqlTransaction theSqlTransaction, out bool theCanUpdate, out string theCannotUpdateMessage, out ErrorMessage theErrorMessage)
  {
    try
    {
      TENT theTENTOld = new TENT();
      theTENTOld.ID_RGD = ID_RGD;
      if (!theTENTOld.Read(theSqlTransaction, out theErrorMessage))
      { throw new ErrorMessageException(theErrorMessage); }

      RECO theRECO = new RECO() { ID_RGD = ID_RGD };
      if (!theRECO.Read(out theErrorMessage))
      { throw new ErrorMessageException(theErrorMessage); }
      if (theRECO.SISTEMA_SNG)
      {
        // Example: the stored source is A and the edited source is B on a record with SISTEMA_SNG
        // set, so the update is refused. Changing only the priority is allowed.
        if (!Utility.NullableStringEquals(theTENTOld.IDSTTODS_UID, IDSTTODS_UID)
         || !Utility.NullableStringEquals(theTENTOld.IDSTTOPR_UID, IDSTTOPR_UID))
        {
          theCanUpdate = false;
          theCannotUpdateMessage = "Non è possibile modificare i campi Stato provenienza e Stato destinazione";
          return true;
        }
      }

      theCanUpdate = true;
      theCannotUpdateMessage = "";
      return true;
    }
    catch (Exception ex)
    {
      theErrorMessage = new ErrorMessage(ex);
      theCanUpdate = false;
      theCannotUpdateMessage = null;
      return false;
    }
  }

  #endregion

  #region Metodi specifici

  public bool GetAlertCondizionali(string theEntityId, out string theAlert, out ErrorMessage theErrorMessage)
  {
    try
    {
      theErrorMessage = null;

      TCON theTCON = new TCON();
      DataTable theDataTable = new DataTable();
      if (!theTCON.Read(new BoundEntity.ParentReference(this, "IDTENT___UID"), theDataTable, out theErrorMessage))
      { throw new ErrorMessageException(theErrorMessage); }

      theAlert = null;
      string theErrorMessageLocal = null;
      // Only condition rows whose type code is 'w' are evaluated; all other types are ignored
      // here.
      foreach (DataRow theRow in theDataTable.Select("TIPO_____TXC='w'"))
      {
        theTCON = new TCON();
        theTCON.LoadFromDataRow(theRow);
        // Inactive conditions are skipped without running their query.
        if (theTCON.ATTIVA_SNG)
        {
          DataTable theResults = new DataTable();
          List<SqlParameter> theParameters = new List<SqlParameter>();
          theParameters.Add(new SqlParameter("@ID", theEntityId));

          // On a query failure, the message names the failing condition and the loop stops, so
          // later conditions do not run and any alert text gathered so far is discarded.
          if (!SqlServerDriver.ReadCustomTable(theTCON.TXTSQL_TXX, theParameters, out theResults, out theErrorMessage))
          {
            theErrorMessageLocal = "La condizione \"" + theTCON.NOME_TXG + "\" ha riportato un errore nell'esecuzione della Query:" + Environment.NewLine;
            theErrorMessageLocal += theErrorMessage.Message;
            break;
          }
          else
          {
            foreach (DataRow theResult in theResults.Rows)
            {
              // Lines are separated by newlines only after the first. For example, rows "X" and
              // "Y" give "X", a newline, then "Y".
              if (theAlert == null) {  theAlert = ""; }
              theAlert += (theAlert != "" ? Environment.NewLine : "") + theResult[0].ToString();
            }
          }
        }
      }

      // The failure message is turned into an ErrorMessage here, after the loop, which is why it
      // was collected in a local string.
      if  (theErrorMessageLocal != null)
      {
        theErrorMessage = new ErrorMessage(theErrorMessageLocal);
        theAlert = null;
        return false;
      }
      else
      {
        // Success is returned even when theAlert is null, which means no warning applies.
        return true;
      }
    }
    catch (Exception ex)
    {
      theErrorMessage = new ErrorMessage(ex);
      theAlert = null;
      return false;
    }
  }

  #endregion
}
}
