/*
 * Configures the MVC form for a VADC value record, its two combo fields and its role checks. When
 * an existing record id is given, the form definition reads it as a RECO and, if its SCHDMODN_TXG
 * equals one fixed code, reroutes the record id through the IDCAMPO__UID field. The IDCAMPO__UID
 * combo is tied to the IDGESDOC_UID control and fills from UIGetListaCampi, and after its value
 * changes GetDatiCampo sends the chosen field's type code and cardinality to the client. The combo
 * callbacks catch every exception and report it through the error out parameter with a false
 * result. Reads accept four roles, creates and updates three.
 */
using System;
using MX = Beltevan.SRV.Core.Endpoints;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
namespace Beltevan.WEB.CRM.Controllers
{
  public partial class DMS_VADCController : ControllerFormBase
  {
    
    #region Actions

    public ActionResult DMS_VADC()
    {
      return
        View();
    }

    #endregion

    #region Event Handlers

    protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
    {
      var myFormDefinition1 = new FormDefinition();

      myFormDefinition1.TELNEREXEntityType = typeof(Beltevan.SDK.Core.Modules.DMS.Classes.VADC);
      
      myFormDefinition1.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction;
      
      // A null or empty id skips the lookup, so a new record gets no rerouting.
      if (theEntityId != null && theEntityId != "") 
          {
          ErrorMessage lErrorMessage = null;
          // The entity is obtained bound to the request's endpoint and the session account, then
          // loaded by setting ID_RGD before calling Read.
          var myTMP = (RECO)MX.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(RECO), SessionManager.GetAccountId(Session));
          myTMP.ID_RGD = theEntityId;
          // A failed read aborts building the form definition with the returned error.
          if (!myTMP.Read(out lErrorMessage))
          {
        	  throw new ErrorMessageException(lErrorMessage);
          }

          // Only this exact code sets the reroute field; any other value leaves the form's
          // default.
          if (myTMP.SCHDMODN_TXG == "MSTSYS-PRJ-ERP-DMS-CMPO") 
          { 
             myFormDefinition1.TELNEREXRerouteRecordIdFieldName = "IDCAMPO__UID";
          }

          }

      return 
        myFormDefinition1;
    }

    protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
    {  
      ComboFieldDefinition lF = null; 
  
      // Field names other than these two return null.
      switch(theFieldName) 
      { 
  
        case "IDCAMPO__UID":
  
          {
  
            lF = new ComboFieldDefinition();
  
            // Registers IDGESDOC_UID as the parent HTML control of this combo.
            lF.TELNEREXParentHtmlControls.Add("IDGESDOC_UID");
  
            lF.TELNEREXOnRetrieveFieldValuesFunction= UIGetListaCampi;
          
          // After a value change, GetDatiCampo runs with the selected value.
          lF.TELNEREXAfterValueChange += new FieldDefinitionBase.TELNEREXAfterValueChangeEventHandler(GetDatiCampo);

          break;
  
          }


          case "VALLKTAR_TXG":
  
          {
  
            lF = new ComboFieldDefinition();
 
            lF.TELNEREXOnRetrieveFieldValuesFunction= UIGetListaTarget;
  
          break;
  
          }


      }
  
      return lF;
  
    }
    #endregion
    #region ComboField Definition Callback Functions 
    private Boolean GetDatiCampo(BoundEntity theBoundEntity, String theParentRecordId, String theCustomData, String theValue, Object theClientData, out serverFieldData theServerFieldData, out ErrorMessage theErrorMessage)
    {
      try 
      {

         theServerFieldData = new serverFieldData();
         // The default payload is {"0"}, and it is returned unchanged when no value is selected.
         theServerFieldData.data= new String[]{"0"};

         if (theValue != null && theValue !="") 
         {

          // carico il dato scheda della scheda campo 

          CMPO myField = (CMPO)MX.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CMPO),SessionManager.GetAccountId(Session)); myField.ID_RGD = theValue; if (!myField.Read(out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); };
          // The field's IDTIPCAM_UID selects its TCMP type record; a failed read of either record
          // throws, and the catch below turns that into a false result carrying the error.
          TCMP myType = (TCMP)MX.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(TCMP),SessionManager.GetAccountId(Session)); myType.ID_RGD = myField.IDTIPCAM_UID; if (!myType.Read(out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage);}

          // The type code is cast to long before formatting, so the text holds no fraction; for
          // example, type code 4 and cardinality "N" give data {"4", "N"}.
          string myCODICE = ((long)myType.CODICE_ING).ToString();
          string myCARDINAL = myField.CARDINAL_TXC;
          theServerFieldData.data= new String[]{myCODICE, myCARDINAL};
      
		  }

        // Reached on both paths, so a successful call never carries an error message.
        theErrorMessage = null;
        return true;
      }
      catch(Exception ex) 
      {  theErrorMessage = new ErrorMessage(ex);
         // On failure the client receives no data, only the wrapped exception.
         theServerFieldData = null;
         return false; 
      
      }
    }


    private Boolean UIGetListaCampi(BoundEntity theBoundEntity, String theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
    {
      try 
      {
        // The cast to VADC throws if the bound entity is of another type; like any other exception
        // it is caught and reported as false, with null items and a null default.
        return ((VADC)theBoundEntity).UIGetListaCampi(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
      }
      catch(Exception ex) 
      {  theErrorMessage = new ErrorMessage(ex);
         theItems = null;
         theDefaultValue = null;
         return false; 
      
      }
    }
    private Boolean UIGetListaTarget(BoundEntity theBoundEntity, String theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
    {
      try 
      {
        // Target values come from the VADC entity's own UIGetListaTarget, called with the same
        // arguments.
        return ((VADC)theBoundEntity).UIGetListaTarget(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
      }
      catch(Exception ex) 
      {  theErrorMessage = new ErrorMessage(ex);
         theItems = null;
         theDefaultValue = null;
         return false; 
      
      }
    }
    #endregion
    #region Form Definition Callback Functions 
    public string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
    {
      // Returns "Nuovo Valore" when RequireCreate() is true for the bound entity, otherwise
      // "Valore".
      if(theBoundEntity.RequireCreate()) 
      {
        return "Nuovo Valore";
      }
      else
      {
        return "Valore";
      }
    }
    

    #endregion
    #region Validation Event Handlers 
    protected override bool TELNEREXOnValidateForRead()
    {
      return SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR,CRM_DMSREADER");
    
    }

    protected override bool TELNEREXOnValidateForCreate()
    {
      // Unlike titles, values can also be created and updated by CRM_DMSEDITOR.
      return SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
    
    }

    protected override bool TELNEREXOnValidateForUpdate()
    {
      return SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
    
    }
    #endregion
  }
}
