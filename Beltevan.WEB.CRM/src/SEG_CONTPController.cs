/*
 * Drives a CRM form for a natural-person contact record (CONT.CONTP). It declares the form, its
 * computed fields, one button, one alert, one datalist and three cascading combo boxes, and it
 * hooks three save events. The computed fields are filled from the stored contacts and the visible
 * employment relations (RAPP), and the save handlers read custom values under the same keys. The
 * before-save handler rejects missing values and, for new records, same-name persons; the
 * after-save handler writes the contacts through ManageContactSave and creates or updates the
 * single RAPP. Editability of fields, buttons and lists follows a read-only flag from
 * COMP.TELNEREX_GetModificaAnagraficaInibita, plus ownership for the title field.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SRV.Core;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Core.Modules.DDB.Classes;
using Beltevan.SDK.Core.Modules.ORG.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
namespace Beltevan.WEB.CRM.Controllers
{
  public class SEG_CONTPController : ControllerFormBase
  {
    public SEG_CONTPController()
    {
      // The three handlers are attached once per controller instance. The before-save one
      // validates and throws to block the save, while the after-save one persists the
      // computed-field values.
      TELNEREXOnBeforeSave += SEG_CONTPController_TELNEREXOnBeforeSave;
      TELNEREXOnAfterSave += SEG_CONTPController_TELNEREXOnAfterSave;
      TELNEREXOnAfterCreate += SEG_CONTPController_TELNEREXOnAfterCreate;
    }

    private void SEG_CONTPController_TELNEREXOnAfterCreate(BoundEntity theBoundEntity, ref string theWarningMessage)
    {
      // Only sets the message returned after creation; the entity itself is not touched here.
      theWarningMessage = "La scheda anagrafica della persona fisica è stata creata con successo. Per inserire la persona in un organismo utilizzare la sezione \"Organi > Rappresentanza\".";
    }

    private void SEG_CONTPController_TELNEREXOnAfterSave(ref BoundEntity theBoundEntity, string theCustomData, List<KeyValuePair<string, string>> theCustomValues, ref string theWarningMessage)
    {
      // Relation values are collected in one pass and used only after the loop, so the order of
      // the custom values does not matter. A key that is absent leaves its variable null, and a
      // repeated key keeps its last value. Contact keys are handled inside the loop instead, and
      // each call is independent of the others.
      string IDPRCL___UID = null;
      string IDFUNZ___UID = null;
      string IDSETT___UID = null;
      string NOTE_FUNZIONE = null;
      foreach (KeyValuePair<string, string> myCouple in theCustomValues)
      {
        string key = myCouple.Key;
        string myValue = myCouple.Value;
        switch (key)
        {
          case "CONTATTO_EMAIL":
            // Each contact value is stored under a fixed contact-type code. The computed-field
            // builder reads the same three codes back, so changing one here needs the matching
            // change there.
            ManageContactSave(theBoundEntity.ID_RGD, myValue, "APEML1");
            break;
          case "CONTATTO_MOBILE":
            ManageContactSave(theBoundEntity.ID_RGD, myValue, "APCEL1");
            break;
          case "CONTATTO_FISSO":
            ManageContactSave(theBoundEntity.ID_RGD, myValue, "APTEL1");
            break;
          case "IDPRCL___UID":
            {
              IDPRCL___UID = myValue;
              break;
            }

          case "IDFUNZ___UID":
            {
              IDFUNZ___UID = myValue;
              break;
            }

          case "IDSETT___UID":
            {
              IDSETT___UID = myValue;
              break;
            }

          case "NOTE_FUNZIONE":
            {
              NOTE_FUNZIONE = myValue;
              break;
            }
        }
      }

      // Ricavo il rapporto di lavoro
      List<RAPP> myMatchingRapporti = null;
      ErrorMessage myError = null;
      var myCont = (CONT)theBoundEntity;
      // The contact has just been saved, so its visible RAPP list can be read; a failed read
      // aborts with the returned error.
      if (!myCont.TELNEREX_GetRapportiLavoroVisibili(null, SessionManager.GetCompanyId(Session), out myMatchingRapporti, out myError))
      {
        throw new ErrorMessageException(myError);
      }

      RAPP myRAPP = null;
      // Exactly one visible relation is reused and reassigned to the current account before any
      // write. With none, a new RAPP is prepared for the session company and this contact. With
      // two or more, myRAPP stays null and the profile values are ignored, which matches the
      // before-save rule that only demands them when at most one relation is visible.
      if (myMatchingRapporti.Count == 1)
      {
        myRAPP = myMatchingRapporti[0];
        myRAPP.SetAccountId(SessionManager.GetAccountId(Session));
      }
      else if (myMatchingRapporti.Count == 0)
      {
        // Creo il record del rapporto di lavoro
        myRAPP = (RAPP)Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(RAPP), SessionManager.GetAccountId(Session));
        myRAPP.IDAZIEND_UID = SessionManager.GetCompanyId(Session);
        myRAPP.IDPRIVAT_UID = myCont.ID_RGD;
      }

      if (myRAPP is object)
      {
        // Gestione profilo funzione
        if (myRAPP.RequireCreate())
        {
          // An empty string from the form becomes null, so choosing the blank entry clears the
          // reference. For example IDFUNZ___UID "" (the "(Altro)" item added in
          // UIGetListaFunzioniProfilo_) stores null and relies on NOTE_FUNZIONE, as the
          // before-save check requires.
          myRAPP.IDPRCL_UID = IDPRCL___UID == "" ? null : IDPRCL___UID;
          myRAPP.IDFUNZ_UID = IDFUNZ___UID == "" ? null : IDFUNZ___UID;
          myRAPP.IDSETT_UID = IDSETT___UID == "" ? null : IDSETT___UID;
          myRAPP.NOTE_TXX = NOTE_FUNZIONE;
          if (myRAPP.Create(out myError) != BoundEntity.CreateResult.Success)
          {
            throw new ErrorMessageException(myError);
          }
        }
        else
        {
          // An existing relation is updated only when at least one of the four values differs, so
          // an unchanged form causes no write. The comparison uses the raw form values, while the
          // assignment below maps "" to null.
          bool myMustUpdate = false;
          if (!Utility.TELNEREX_GuidsEquals(myRAPP.IDPRCL_UID, IDPRCL___UID))
            myMustUpdate = true;
          if (!Utility.TELNEREX_GuidsEquals(myRAPP.IDFUNZ_UID, IDFUNZ___UID))
            myMustUpdate = true;
          if (!Utility.TELNEREX_GuidsEquals(myRAPP.IDSETT_UID, IDSETT___UID))
            myMustUpdate = true;
          if (!Utility.TELNEREX_StringsEquals(myRAPP.NOTE_TXX, NOTE_FUNZIONE))
            myMustUpdate = true;
          if (myMustUpdate)
          {
            myRAPP.IDPRCL_UID = IDPRCL___UID == "" ? null : IDPRCL___UID;
            myRAPP.IDFUNZ_UID = IDFUNZ___UID == "" ? null : IDFUNZ___UID;
            myRAPP.IDSETT_UID = IDSETT___UID == "" ? null : IDSETT___UID;
            myRAPP.NOTE_TXX = NOTE_FUNZIONE;
            if (myRAPP.Update(out myError) != BoundEntity.UpdateResult.Success)
            {
              throw new ErrorMessageException(myError);
            }
          }
        }
      }
    }

    /// <summary>
    /// Validates the form before the contact is saved and throws ErrorMessageException with a
    /// LogicalViolation message to reject it. Unlike the after-save handler, it does not read
    /// IDSETT___UID, matching the sector field's required = false in the computed fields.
    /// </summary>
    private void SEG_CONTPController_TELNEREXOnBeforeSave(ref BoundEntity theBoundEntity, string theCustomData, List<KeyValuePair<string, string>> theCustomValues, ref string theWarningMessage)
    {
      string IDPRCL___UID = null;
      string IDFUNZ___UID = null;
      string NOTE_FUNZIONE = null;
      foreach (KeyValuePair<string, string> myCouple in theCustomValues)
      {
        string key = myCouple.Key;
        string myValue = myCouple.Value;
        switch (key)
        {
          case "CONTATTO_EMAIL":
            {
              // E-mail and mobile must be present and non-blank; the fixed-phone key is not
              // checked, matching its required = false computed field. Only keys that are sent are
              // checked, so an absent CONTATTO_EMAIL key passes.
              if (myValue is null || myValue.Trim() == "")
              {
                throw new ErrorMessageException(new ErrorMessage("Compilare il campo \"E-mail\"", ErrorMessage.ErrorMessageTypes.LogicalViolation));
              }

              break;
            }

          case "CONTATTO_MOBILE":
            {
              if (myValue is null || myValue.Trim() == "")
              {
                throw new ErrorMessageException(new ErrorMessage("Compilare il campo \"Cellulare\"", ErrorMessage.ErrorMessageTypes.LogicalViolation));
              }

              break;
            }

          case "IDPRCL___UID":
            {
              IDPRCL___UID = myValue;
              break;
            }

          case "IDFUNZ___UID":
            {
              IDFUNZ___UID = myValue;
              break;
            }

          case "NOTE_FUNZIONE":
            {
              NOTE_FUNZIONE = myValue;
              break;
            }
        }
      }

      // Ricavo il rapporto di lavoro
      List<RAPP> myMatchingRapporti = null;
      ErrorMessage myError = null;
      var myCont = (CONT)theBoundEntity;
      // For a new contact the lookup is skipped because RequireCreate() is true, which leaves
      // myMatchingRapporti null. The next test relies on RequireCreate() coming first, so Count is
      // never read on that null list.
      if (!myCont.RequireCreate() && !myCont.TELNEREX_GetRapportiLavoroVisibili(null, SessionManager.GetCompanyId(Session), out myMatchingRapporti, out myError))
      {
        throw new ErrorMessageException(myError);
      }

      // Quando l'utente vede 1 solo rapporto allora i codici gestiti devono essere obbligatoriamente compilati
      if (myCont.RequireCreate() || myMatchingRapporti.Count <= 1)
      {
        // The profile is mandatory, and the function may be left empty only when free-text notes
        // are given. For example, IDFUNZ___UID "" with NOTE_FUNZIONE "  " fails, while the same
        // empty function with non-blank notes passes. With two or more visible relations none of
        // this applies, and SHOWSINGLEFUNCTION is then False.
        if (IDPRCL___UID is null || IDPRCL___UID == "")
        {
          throw new ErrorMessageException(new ErrorMessage("Compilare il campo \"Profilo funzione\"", ErrorMessage.ErrorMessageTypes.LogicalViolation));
        }

        if (IDFUNZ___UID is null || IDFUNZ___UID == "")
        {
          if (NOTE_FUNZIONE is null || NOTE_FUNZIONE.Trim() == "")
          {
            throw new ErrorMessageException(new ErrorMessage("Compilare il campo \"Funzione\". Se la funzione svolta dalla persona fisica non è presente in elenco indicarla nel campo \"Altra funzione/settore\"", ErrorMessage.ErrorMessageTypes.LogicalViolation));
          }
        }
      }

      // Homonym checks run only for new contacts and only after the field checks, so a record with
      // missing fields fails on those first. Both checks run before either result is examined, and
      // a failed call aborts with its error.
      if (myCont.RequireCreate())
      {
        // Verifico la presenza di persone omonime
        bool myPresenzaOmonimiOblio = false;
        bool myPresenzaOmonimiAttivi = false;
        bool myMTSOmonimoCRM = false;
        if (!myCont.TELNEREXVerificaOmonimi(out myPresenzaOmonimiOblio, out myPresenzaOmonimiAttivi, out myError))
          throw new ErrorMessageException(myError);
        // The second check uses the session id and the fixed context name to look for the same
        // person in the company's CRM list, and its result takes precedence below.
        if (!myCont.TELNEREXVerificaOmonimiWithCRMContext(SessionManager.GetSessionId(Session), "beltevan.crm", out myMTSOmonimoCRM, out myError))
          throw new ErrorMessageException(myError);
        // A match in the company's CRM list is a hard stop with its own message. It is tested
        // before the looser same-name matches among forgotten and active contacts, which use the
        // message set up in ViewBag.
        if (myMTSOmonimoCRM)
        {
          throw new ErrorMessageException(new ErrorMessage("Non è possibile inserire i dati anagrafici indicati in quanto già presenti nella lista anagrafiche dell’azienda, che si prega di controllare", ErrorMessage.ErrorMessageTypes.LogicalViolation));
        }
        else if (myPresenzaOmonimiOblio | myPresenzaOmonimiAttivi)
        {
          // The non-short-circuit | evaluates both flags and gives the same result as || here.
          throw new ErrorMessageException(new ErrorMessage(ViewBag.CRMMessageOmonymousPersons, ErrorMessage.ErrorMessageTypes.LogicalViolation));
        }
      }
    }

    public ActionResult SEG_CONTP()
    {
      return View();
    }

    /// <summary>
    /// Builds the form description: the entity type, the two callbacks that adjust bound fields and
    /// add computed ones, the add-function button and the read-only alert. The names declared here
    /// must match those handled in the button and alert callbacks.
    /// </summary>
    protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
    {
      var myFormDefinition = new FormDefinition();
      myFormDefinition.TELNEREXEntityType = typeof(CONT.CONTP);
      myFormDefinition.TELNEREXOnFormattingBoundFieldsFunction = myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction;
      myFormDefinition.TELNEREXOnRetrieveComputedFieldsFunction = myFormDefinition1_TELNEREXOnRetrieveComputedFieldsFunction;
      myFormDefinition.TELNEREXButtonDeclarations.Add("CMD_AGGIUNGIFUNZIONE");
      myFormDefinition.TELNEREXAlertDeclarations = new List<string> { "ALERT_READONLY" };
      return myFormDefinition;
    }

    protected override ButtonDefinition TELNEREXOnRetrieveButtonDefinition(string theButtonName, string theOwnerEntityId, string theEntityId, string theCustomData)
    {
      ButtonDefinition myButton = null;
      bool myReadOnly = false;
      // Se sto lavorando su una scheda esistente allora verifico se devono poterla modificare oppure no
      if (theEntityId is object && theEntityId != "")
      {
        // A new record has no id, so myReadOnly stays false and the button is visible. Otherwise
        // the COMP lookup with the entity id decides whether the record is locked.
        ErrorMessage myError = null;
        var myAzi = (COMP)Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(COMP), SessionManager.GetAccountId(Session));
        if (!myAzi.TELNEREX_GetModificaAnagraficaInibita(null, theEntityId, out myReadOnly, out myError))
        {
          throw new ErrorMessageException(myError);
        }
      }

      // Any other button name returns null.
      if (theButtonName == "CMD_AGGIUNGIFUNZIONE")
      {
        myButton = new ButtonDefinition();
        myButton.TELNEREXVisible = !myReadOnly;
        // The button saves the form first and needs an existing entity, then opens the SEG_RAPP
        // form with this record as its IDPRIVAT_UID parent.
        myButton.TELNEREXSaveFormBeforeExecution = true;
        myButton.TELNEREXRequireExistingEntity = true;
        myButton.TELNEREXEntityFormToOpen = "SEG_RAPP";
        myButton.TELNEREXParentField = "IDPRIVAT_UID";
      }

      return myButton;
    }

    protected override AlertDefinition TELNEREXOnRetrieveAlertDefinition(string theAlertName, string theOwnerEntityId, string theEntityId)
    {
      // For ALERT_READONLY an alert is always returned: its text is empty when the record is
      // editable and holds the locked-record warning otherwise, and its status stays "warning" in
      // both cases. Other alert names go to the base implementation.
      if (theAlertName == "ALERT_READONLY")
      {
        bool myReadOnly = false;
        // Se sto lavorando su una scheda esistente allora verifico se devono poterla modificare oppure no
        if (theEntityId is object && theEntityId != "")
        {
          ErrorMessage myError = null;
          var myAzi = (COMP)Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(COMP), SessionManager.GetAccountId(Session));
          if (!myAzi.TELNEREX_GetModificaAnagraficaInibita(null, theEntityId, out myReadOnly, out myError))
          {
            throw new ErrorMessageException(myError);
          }
        }

        var myAlert = new AlertDefinition();
        myAlert.TELNEREXText = (myReadOnly ? "Questa scheda anagrafica non può essere modificata in quanto si riferisce ad un componente di un Organo istituzionale" : "");
        myAlert.TELNEREXStatus = "warning";
        myAlert.TELNEREXName = theAlertName;
        return myAlert;
      }
      else
      {
        return base.TELNEREXOnRetrieveAlertDefinition(theAlertName, theOwnerEntityId, theEntityId);
      }
    }

    /// <summary>
    /// Adjusts the bound fields. On a new record ownership is assumed and the organ lock is off, so
    /// only the name rules below restrict editing. On an existing record the master record gives
    /// ownership and, through its id, the organ lock.
    /// </summary>
    public void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<formField> theFormFields)
    {
      bool myIsOwner = true;
      bool myReadOnlyOrgan = false;
      // Se sto lavorando su una scheda esistente allora verifico se devono poterla modificare oppure no
      if (!theBoundEntity.RequireCreate())
      {
        ErrorMessage myError = null;
        RECO myMasterRecord = null;
        if (!theBoundEntity.FindMasterRecord(out myMasterRecord, out myError))
        {
          throw new ErrorMessageException(myError);
        }

        if (!myMasterRecord.CurrentUserIsOwner(null, out myIsOwner, out myError))
        {
          throw new ErrorMessageException(myError);
        }

        var myAzi = (COMP)Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(COMP), SessionManager.GetAccountId(Session));
        if (!myAzi.TELNEREX_GetModificaAnagraficaInibita(null, myMasterRecord.ID_RGD, out myReadOnlyOrgan, out myError))
        {
          throw new ErrorMessageException(myError);
        }
      }

      foreach (formField myField in theFormFields)
      {
        switch (myField.boundFieldName ?? "")
        {
          case "PERSCOGN_COG":
          case "PERSNOME_NOM":
            {
              // Surname and first name can be entered, and are required, only at creation. For
              // example, an existing record has RequireCreate() false, so both become non-editable
              // and get the locked tooltip below.
              myField.editable = theBoundEntity.RequireCreate();
              myField.required = theBoundEntity.RequireCreate();
              break;
            }

          case "PERSTITL_TXG":
            {
              // The title is editable only for the owner of an unlocked record: owner true with
              // organ lock false gives true, and any other combination gives false.
              myField.editable = myIsOwner ? !myReadOnlyOrgan : false;
              myField.required = false;
              break;
            }
        }

        // The locked tooltip is applied to every field left non-editable, including fields not
        // named in the switch.
        if (!myField.editable)
        {
          myField.toolTip = ViewBag.CRMToolTipLockedFields;
        }
      }
    }

    /// <summary>
    /// Builds the non-bound fields of the form. For an existing record it reads the three contacts
    /// by type code, the visible RAPP list and the read-only flag. For a new record all of these
    /// stay null or false, so the fields are empty and editable. Their names are the keys the save
    /// handlers look for in the custom values.
    /// </summary>
    private List<formField> myFormDefinition1_TELNEREXOnRetrieveComputedFieldsFunction(BoundEntity theBoundEntity)
    {
      bool myReadOnly = false;
      CNTT myMatchingContactEMAIL = null;
      CNTT myMatchingContactMOBILE = null;
      CNTT myMatchingContactPHONE = null;
      List<RAPP> myMatchingRapporti = null;
      // Se sto lavorando su una scheda esistente allora verifico se devono poterla modificare oppure no
      if (!theBoundEntity.RequireCreate())
      {
        ErrorMessage myError = null;
        RECO myMasterRecord = null;
        if (!theBoundEntity.FindMasterRecord(out myMasterRecord, out myError))
        {
          throw new ErrorMessageException(myError);
        }

        // The TCON instance serves only as an entry point for the lookups by contact type; a null
        // result leaves the matching field empty.
        var myTCON = (TCON)Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(TCON), SessionManager.GetAccountId(Session));
        if (!myTCON.TELNEREX_GetEntityContanctByTypeCode(null, theBoundEntity.ID_RGD, "APEML1", out myMatchingContactEMAIL, out myError))
        {
          throw new ErrorMessageException(myError);
        }

        if (!myTCON.TELNEREX_GetEntityContanctByTypeCode(null, theBoundEntity.ID_RGD, "APCEL1", out myMatchingContactMOBILE, out myError))
        {
          throw new ErrorMessageException(myError);
        }

        if (!myTCON.TELNEREX_GetEntityContanctByTypeCode(null, theBoundEntity.ID_RGD, "APTEL1", out myMatchingContactPHONE, out myError))
        {
          throw new ErrorMessageException(myError);
        }

        // Prelevo i rapporti di lavoro visibili per questo utente e azienda
        var myCont = (CONT)theBoundEntity;
        if (!myCont.TELNEREX_GetRapportiLavoroVisibili(null, SessionManager.GetCompanyId(Session), out myMatchingRapporti, out myError))
        {
          throw new ErrorMessageException(myError);
        }

        // The lock is checked on the master record id, as in the formatting callback, not on the
        // entity id used by the button and alert callbacks.
        var myAzi = (COMP)Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(COMP), SessionManager.GetAccountId(Session));
        if (!myAzi.TELNEREX_GetModificaAnagraficaInibita(null, myMasterRecord.ID_RGD, out myReadOnly, out myError))
        {
          throw new ErrorMessageException(myError);
        }
      }

      var theComputedFormFields = new List<formField>();
      var formfieldCONTATTO_EMAIL = new formField();
      formfieldCONTATTO_EMAIL.boundFieldName = "CONTATTO_EMAIL";
      formfieldCONTATTO_EMAIL.editable = !myReadOnly;
      formfieldCONTATTO_EMAIL.required = true;
      // E-mail reads PECEMAIL_EML while both phone fields read TELEFONO_TEL, the same columns
      // ManageContactSave writes for those media.
      formfieldCONTATTO_EMAIL.value = myMatchingContactEMAIL == null ? "" : myMatchingContactEMAIL.PECEMAIL_EML;
      formfieldCONTATTO_EMAIL.toolTip = formfieldCONTATTO_EMAIL.editable ? "" : ViewBag.CRMToolTipLockedFields;
      var formfieldCONTATTO_MOBILE = new formField();
      formfieldCONTATTO_MOBILE.boundFieldName = "CONTATTO_MOBILE";
      formfieldCONTATTO_MOBILE.editable = !myReadOnly;
      formfieldCONTATTO_MOBILE.required = true;
      formfieldCONTATTO_MOBILE.value = myMatchingContactMOBILE == null ? "" : myMatchingContactMOBILE.TELEFONO_TEL;
      formfieldCONTATTO_MOBILE.toolTip = formfieldCONTATTO_MOBILE.editable ? "" : ViewBag.CRMToolTipLockedFields;
      var formfieldCONTATTO_FISSO = new formField();
      formfieldCONTATTO_FISSO.boundFieldName = "CONTATTO_FISSO";
      formfieldCONTATTO_FISSO.editable = !myReadOnly;
      formfieldCONTATTO_FISSO.required = false;
      formfieldCONTATTO_FISSO.value = myMatchingContactPHONE == null ? "" : myMatchingContactPHONE.TELEFONO_TEL;
      formfieldCONTATTO_FISSO.toolTip = formfieldCONTATTO_FISSO.editable ? "" : ViewBag.CRMToolTipLockedFields;
      // Visualizzo i campi del profilo funzione in caso di inserimento o di modifica di un contatto con 1 solo rapporto
      var formfieldSHOWSINGLEFUNCTION = new formField();
      formfieldSHOWSINGLEFUNCTION.boundFieldName = "SHOWSINGLEFUNCTION";
      // && binds tighter than || and == tighter than &&, so this is RequireCreate() || (list not
      // null && !(Count > 1)). It yields "True" for a new record or for at most one visible
      // relation, and "False" for two or more.
      formfieldSHOWSINGLEFUNCTION.value = (theBoundEntity.RequireCreate() || (myMatchingRapporti is object) && (myMatchingRapporti.Count > 1) == false).ToString();
      var formfieldIDPRCL___UID = new formField();
      formfieldIDPRCL___UID.boundFieldName = "IDPRCL___UID";
      formfieldIDPRCL___UID.editable = !myReadOnly;
      formfieldIDPRCL___UID.required = true;
      // Profile, function and sector are prefilled only when exactly one relation is visible,
      // upper-cased like the default chosen in UIGetListaSettoriFunzione_. With zero or several
      // relations they are null.
      formfieldIDPRCL___UID.value = myMatchingRapporti is object && myMatchingRapporti.Count == 1 && myMatchingRapporti[0].IDPRCL_UID is object ? myMatchingRapporti[0].IDPRCL_UID.ToUpper() : null;
      formfieldIDPRCL___UID.toolTip = formfieldIDPRCL___UID.editable ? "" : ViewBag.CRMToolTipLockedFields;
      var formfieldIDFUNZ___UID = new formField();
      formfieldIDFUNZ___UID.boundFieldName = "IDFUNZ___UID";
      formfieldIDFUNZ___UID.editable = !myReadOnly;
      formfieldIDFUNZ___UID.required = true;
      formfieldIDFUNZ___UID.value = myMatchingRapporti is object && myMatchingRapporti.Count == 1 && myMatchingRapporti[0].IDFUNZ_UID is object ? myMatchingRapporti[0].IDFUNZ_UID.ToUpper() : null;
      formfieldIDFUNZ___UID.toolTip = formfieldIDFUNZ___UID.editable ? "" : ViewBag.CRMToolTipLockedFields;
      var formfieldIDSETT___UID = new formField();
      formfieldIDSETT___UID.boundFieldName = "IDSETT___UID";
      formfieldIDSETT___UID.editable = !myReadOnly;
      formfieldIDSETT___UID.required = false;
      formfieldIDSETT___UID.value = myMatchingRapporti is object && myMatchingRapporti.Count == 1 && myMatchingRapporti[0].IDSETT_UID is object ? myMatchingRapporti[0].IDSETT_UID.ToUpper() : null;
      formfieldIDSETT___UID.toolTip = formfieldIDSETT___UID.editable ? "" : ViewBag.CRMToolTipLockedFields;
      var formfieldNOTE_FUNZIONE = new formField();
      formfieldNOTE_FUNZIONE.boundFieldName = "NOTE_FUNZIONE";
      formfieldNOTE_FUNZIONE.editable = !myReadOnly;
      // Notes follow the same one-relation rule, but they are not upper-cased and no required flag
      // is set here.
      formfieldNOTE_FUNZIONE.value = myMatchingRapporti is object && myMatchingRapporti.Count == 1 ? myMatchingRapporti[0].NOTE_TXX : null;
      formfieldNOTE_FUNZIONE.toolTip = formfieldNOTE_FUNZIONE.editable ? "" : ViewBag.CRMToolTipLockedFields;
      // The fields are returned in this order. Each has editable = !myReadOnly except
      // SHOWSINGLEFUNCTION, whose editable flag and tooltip are left unset.
      theComputedFormFields.Add(formfieldCONTATTO_EMAIL);
      theComputedFormFields.Add(formfieldCONTATTO_MOBILE);
      theComputedFormFields.Add(formfieldCONTATTO_FISSO);
      theComputedFormFields.Add(formfieldSHOWSINGLEFUNCTION);
      theComputedFormFields.Add(formfieldIDPRCL___UID);
      theComputedFormFields.Add(formfieldIDFUNZ___UID);
      theComputedFormFields.Add(formfieldIDSETT___UID);
      theComputedFormFields.Add(formfieldNOTE_FUNZIONE);
      return theComputedFormFields;
    }

    /// <summary>
    /// Synchronises one contact of the given type code with a form value. A blank value deletes the
    /// existing contact, a changed value updates it, and a value with no existing contact creates
    /// one. The contact type's medium (MEZZO_TXC) chooses which column holds the value, and a
    /// failure at any step throws ErrorMessageException.
    /// </summary>
    private void ManageContactSave(string theEntityId, string theValue, string theContactTypeCode)
    {
      ErrorMessage myError = null;
      var myTCON = (TCON)Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(TCON), SessionManager.GetAccountId(Session));
      CNTT myMatchingDDCONT = null;

      // Ricavo il contatto esistente
      if (theEntityId is object)
      {
        // With a null entity id no lookup is made, so a non-blank value always goes to the create
        // branch.
        if (!myTCON.TELNEREX_GetEntityContanctByTypeCode(null, theEntityId, theContactTypeCode, out myMatchingDDCONT, out myError))
        {
          throw new ErrorMessageException(myError);
        }
      }

      if (theValue is null || theValue.Trim() == "")
      {
        // Valore vuoto
        if (myMatchingDDCONT is object)
        {
          // A blank or whitespace-only value removes the existing contact; with no existing
          // contact there is nothing to do.
          myMatchingDDCONT.SetAccountId(SessionManager.GetAccountId(Session));
          if (!myMatchingDDCONT.Delete(null, out myError))
          {
            throw new ErrorMessageException(myError);
          }
        }
      }
      else if (myMatchingDDCONT is object)
      {
        // Valorizzato e trovato il contatto
        myTCON.ID_RGD = myMatchingDDCONT.IDTCON_UID;
        // myTCON is repointed at the existing contact's type and read, so the medium below is that
        // of the stored contact.
        if (!myTCON.Read(out myError))
        {
          throw new ErrorMessageException(myError);
        }

        bool myUpdate = false;
        // Only the column for the medium is compared and set. For example, medium CEL with stored
        // "333" and value "334" sets TELEFONO_TEL and triggers an update. An unlisted medium
        // leaves myUpdate false, so nothing is written.
        switch (myTCON.MEZZO_TXC ?? "")
        {
          case "EML":
          case "PEC":
            {
              if (!Utility.TELNEREX_StringsEquals(myMatchingDDCONT.PECEMAIL_EML, theValue))
              {
                myUpdate = true;
                myMatchingDDCONT.PECEMAIL_EML = theValue;
              }

              break;
            }

          case "FAX":
          case "TEL":
          case "CEL":
            {
              if (!Utility.TELNEREX_StringsEquals(myMatchingDDCONT.TELEFONO_TEL, theValue))
              {
                myUpdate = true;
                myMatchingDDCONT.TELEFONO_TEL = theValue;
              }

              break;
            }

          case "WEB":
            {
              if (!Utility.TELNEREX_StringsEquals(myMatchingDDCONT.WEB_TXG, theValue))
              {
                myUpdate = true;
                myMatchingDDCONT.WEB_TXG = theValue;
              }

              break;
            }
        }

        if (myUpdate)
        {
          myMatchingDDCONT.SetAccountId(SessionManager.GetAccountId(Session));
          if (myMatchingDDCONT.Update(out myError) != BoundEntity.UpdateResult.Success)
          {
            throw new ErrorMessageException(myError);
          }
        }
      }
      else
      {
        // Valorizzato e non trovato il contatto
        if (!myTCON.TELNEREX_GetContactTypeByCode(null, theContactTypeCode, out myTCON, out myError))
        {
          throw new ErrorMessageException(myError);
        }

        // myTCON has just been replaced by the type found for the code. A new CNTT then gets the
        // value in the column for that medium, and an unlisted medium creates the contact without
        // a value.
        myMatchingDDCONT = (CNTT)Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(CNTT), SessionManager.GetAccountId(Session));
        switch (myTCON.MEZZO_TXC ?? "")
        {
          case "EML":
          case "PEC":
            {
              myMatchingDDCONT.PECEMAIL_EML = theValue;
              break;
            }

          case "FAX":
          case "TEL":
          case "CEL":
            {
              myMatchingDDCONT.TELEFONO_TEL = theValue;
              break;
            }

          case "WEB":
            {
              myMatchingDDCONT.WEB_TXG = theValue;
              break;
            }
        }

        // Links the new contact to the record and to its type before creation.
        myMatchingDDCONT.IDRECORD_UID = theEntityId;
        myMatchingDDCONT.IDTCON_UID = myTCON.ID_RGD;
        if (myMatchingDDCONT.Create(out myError) != BoundEntity.CreateResult.Success)
        {
          throw new ErrorMessageException(myError);
        }
      }
    }

    /// <summary>
    /// Only datalist_rapp is defined, and any other name returns null. The list opens relations in
    /// the SEG_RAPP form, and its add, edit and delete buttons are hidden when the parent record is
    /// locked.
    /// </summary>
    protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
    {
      string myUserDB = SessionManager.GetCompanyId(Session);
      string mySessionId = SessionManager.GetSessionId(Session);
      ErrorMessage myError = null;
      bool myReadOnly = false;
      // Calcolo il parametro di sola lettura sulle funzioni applicate alle anagrafiche
      if (theParentRecordId is object && theParentRecordId != "")
      {
        var myAzi = (COMP)Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(COMP), SessionManager.GetAccountId(Session));
        if (!myAzi.TELNEREX_GetModificaAnagraficaInibita(null, theParentRecordId, out myReadOnly, out myError))
        {
          throw new ErrorMessageException(myError);
        }
      }

      DatalistDefinition myDatalist = null;
      switch (theDataListName ?? "")
      {
        case "datalist_rapp":
          {
            myDatalist = new DatalistDefinition();
            myDatalist.TELNEREXShowAddButton = !myReadOnly;
            myDatalist.TELNEREXShowDeleteButton = !myReadOnly;
            myDatalist.TELNEREXShowEditButton = !myReadOnly;
            myDatalist.MSTDBViewName = "SEG_WEBCRM_RAPP2_LIST";
            myDatalist.TELNEREXTargetFormName = "SEG_RAPP";
            myDatalist.TELNEREXTargetFormParentFieldName = "IDPRIVAT_UID";
            myDatalist.TELNEREXParentRecordIdParameterName = "@ID";
            myDatalist.TELNEREXOffsetWhereClause = "ID_CONTATTO = @ID";
            myDatalist.TELNEREXOffsetWhereClauseParameters = new SortedList();
            // The company and session ids are passed as extra parameters alongside @ID, which is
            // filled from the parent record id.
            myDatalist.TELNEREXOffsetWhereClauseParameters.Add("@ID_AZIENDA", myUserDB);
            myDatalist.TELNEREXOffsetWhereClauseParameters.Add("@ID_SESSIONE", mySessionId);
            myDatalist.TELNEREXGiveFeedBackToParent = true;
            break;
          }
      }

      return myDatalist;
    }

    /// <summary>
    /// The three combos cascade: functions depend on the chosen profile, and sectors depend on both
    /// profile and function. Any other field name returns null.
    /// </summary>
    protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
    {
      ComboFieldDefinition myCB = null;
      switch (theFieldName ?? "")
      {
        case "IDPRCL___UID":
          {
            myCB = new ComboFieldDefinition();
            myCB.TELNEREXOnRetrieveFieldValuesFunction = UIWebCrmGetListaProfiliClassificazione_;
            break;
          }

        case "IDFUNZ___UID":
          {
            myCB = new ComboFieldDefinition();
            myCB.TELNEREXParentHtmlControls.Add("IDPRCL___UID");
            myCB.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaFunzioniProfilo_;
            break;
          }

        case "IDSETT___UID":
          {
            myCB = new ComboFieldDefinition();
            myCB.TELNEREXParentHtmlControls.Add("IDPRCL___UID");
            myCB.TELNEREXParentHtmlControls.Add("IDFUNZ___UID");
            myCB.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaSettoriFunzione_;
            break;
          }
      }

      return myCB;
    }

    /// <summary>
    /// Each combo callback binds a fresh RAPP and delegates to it. Any exception, including the one
    /// thrown for a false result, is caught and becomes a false return with null items and a null
    /// default.
    /// </summary>
    private bool UIWebCrmGetListaProfiliClassificazione_(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
    {
      try
      {
        var theEntityToBind = (RAPP)Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(RAPP), SessionManager.GetAccountId(Session));
        // The incoming parent keys are replaced by a new list holding only the session id, so the
        // profile list depends on the session alone.
        theParentKeys = new SortedList();
        theParentKeys.Add("ID_SESSIONE", SessionManager.GetSessionId(Session));
        if (!theEntityToBind.UIWebCrmGetListaProfiliClassificazione(theParentKeys, out theItems, out theDefaultValue, out theErrorMessage))
        {
          throw new ErrorMessageException(theErrorMessage);
        }

        return true;
      }
      catch (System.Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        theItems = null;
        theDefaultValue = null;
        return false;
      }
    }

    private bool UIGetListaFunzioniProfilo_(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
    {
      try
      {
        var theEntityToBind = (RAPP)Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(RAPP), SessionManager.GetAccountId(Session));
        if (!theEntityToBind.UIGetListaFunzioniProfilo(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage))
        {
          throw new ErrorMessageException(theErrorMessage);
        }

        // Adds an "(Altro)" entry with an empty key at the end. Choosing it sends "" for
        // IDFUNZ___UID, which the before-save handler accepts only with notes and the after-save
        // handler stores as null.
        theItems.Add(new KeyValuePair<object, string>("", "(Altro)"));
        return true;
      }
      catch (System.Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        theItems = null;
        theDefaultValue = null;
        return false;
      }
    }

    private bool UIGetListaSettoriFunzione_(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
    {
      try
      {
        var theEntityToBind = (RAPP)Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(RAPP), SessionManager.GetAccountId(Session));
        if (!theEntityToBind.UIGetListaSettoriFunzione(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage))
        {
          throw new ErrorMessageException(theErrorMessage);
        }

        // Se e' l'unica riga allora la seleziono per l'utente
        if (theBoundEntity.RequireCreate() && theItems.Count == 1)
        {
          // When creating a record and only one sector is offered, that sector is preselected,
          // upper-cased like the prefilled values. On an existing record, or when several sectors
          // are offered, the default from the RAPP call is kept.
          theDefaultValue = theItems[0].Key.ToString().ToUpper();
        }

        return true;
      }
      catch (System.Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        theItems = null;
        theDefaultValue = null;
        return false;
      }
    }
  }
}
