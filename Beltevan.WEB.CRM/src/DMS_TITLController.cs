/*
 * Configures the MVC form for a TITL record and its "datalist_fasc" child list, and checks session
 * role codes before each operation. The form definition binds the entity type and the title
 * callback. The datalist definition first resolves the current client through a CUST entity and
 * throws if that fails, then describes the child list. Record reads accept four roles, while
 * record creates and updates accept only CRM_ADMIN and CRM_DMSMANAGER. The child list's operations
 * also admit CRM_DMSEDITOR, and any other list name falls back to the base class rules.
 */
using MX = Beltevan.SRV.Core.Endpoints;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform;
using System.Data.SqlClient;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.CNT.Classes;
namespace Beltevan.WEB.CRM.Controllers
{
  public partial class DMS_TITLController : ControllerFormBase
  {
    
    #region Actions

    public ActionResult DMS_TITL()
    {
      return
        View();
    }

    #endregion

    #region Event Handlers

    protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
    {
      var myFormDefinition1 = new FormDefinition();

      // The form is bound to the TITL entity type, and its title is produced for each record by
      // the callback further down.
      myFormDefinition1.TELNEREXEntityType = typeof(Beltevan.SDK.Core.Modules.DMS.Classes.TITL);
      
      myFormDefinition1.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction;
      
      return 
        myFormDefinition1;
    }
    
    protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
    {
      ErrorMessage lErrorMessage = null;
      DatalistDefinition myDatalistDefinition1 = null;

 // Recupera il cliente attuale
      CUST myClient = 
        (CUST)Beltevan.SRV.Core.Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CUST), SessionManager.GetAccountId(Session));

      // recupera l'account id partendo da ID_CNT
      string myID_RGD = null;
      // Resolves an id from the session's company id and throws the returned error on failure, so
      // every datalist request fails when this lookup fails, even one for an unknown list name.
      if (!myClient.GetIdClienteByContatto( SessionManager.GetCompanyId(Session), out myID_RGD, out lErrorMessage))
        {
          throw new ErrorMessageException(lErrorMessage);
        }

      // Only "datalist_fasc" gets a definition; any other name returns null.
      if (theDataListName == "datalist_fasc")
      { 
      
      myDatalistDefinition1 = new DatalistDefinition();
     
      myDatalistDefinition1.MSTDBViewName = "DMS_WEBCRM_FASC_LIST"; 
      
      // Child rows are filtered by IDTITOLO_UID = @ID, with @ID bound to the parent record id, so
      // only entries of the title being shown are listed; the same field is named as the parent
      // field of the target form "DMS_FASC".
      myDatalistDefinition1.TELNEREXTargetFormParentFieldName = "IDTITOLO_UID"; 
      
      myDatalistDefinition1.TELNEREXParentRecordIdParameterName = "@ID"; 
      
      myDatalistDefinition1.TELNEREXOffsetWhereClause = "IDTITOLO_UID = @ID"; 
      
      // Add, delete and edit buttons are all shown, but each action is still gated by the
      // list-level validation handlers below.
      myDatalistDefinition1.TELNEREXShowAddButton = true;
      
      myDatalistDefinition1.TELNEREXShowDeleteButton = true;
      
      myDatalistDefinition1.TELNEREXShowEditButton = true;
      
      myDatalistDefinition1.TELNEREXTargetFormName = "DMS_FASC";
      
      
      }


      return 
        myDatalistDefinition1;
    }

  


    #endregion
    #region Form Definition Callback Functions 
    /// <summary>
    /// Returns "Nuovo Titolo" when RequireCreate() is true for the bound entity, otherwise
    /// "Titolo".
    /// </summary>
    public string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
    {
      if(theBoundEntity.RequireCreate()) 
      {
        return "Nuovo Titolo";
      }
      else
      {
        return "Titolo";
      }
    }
    

    #endregion
    #region Validation Event Handlers 
    protected override bool TELNEREXOnValidateForRead()
    {
      // The allowed roles are passed as one comma-separated string, and the check passes when the
      // session holds at least one of the listed codes.
      return SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR,CRM_DMSREADER");
    
    }

    protected override bool TELNEREXOnValidateForCreate()
    {
      // Creating and updating a title require CRM_ADMIN or CRM_DMSMANAGER, a narrower set than the
      // one allowed to read.
      return SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER");
    
    }

    protected override bool TELNEREXOnValidateForUpdate()
    {
      return SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER");
    
    }
    /// <summary>
    /// For "datalist_fasc", editors may also create child rows even though they cannot create the
    /// title itself; other lists keep the base rule.
    /// </summary>
    protected override bool TELNEREXOnValidateForCreate(DatalistDefinition theDatalistDefinition)
    {
      string myDataListName = theDatalistDefinition.TELNEREXName;
  
      switch(myDataListName) 
      { 
        case "datalist_fasc":

          return SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
    
        default:
  
          return base.TELNEREXOnValidateForCreate(theDatalistDefinition);
            
      }
    
    }

    /// <summary>
    /// Reading the child list leaves out CRM_DMSREADER, who can still read the title record.
    /// </summary>
    protected override bool TELNEREXOnValidateForRead(string theDataListName)
    {
      switch(theDataListName) 
      { 
        case "datalist_fasc":

          return SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
    
        default:
  
          return base.TELNEREXOnValidateForRead(theDataListName);
            
      }
    
    }

    protected override bool TELNEREXOnValidateForUpdate(DatalistDefinition theDatalistDefinition)
    {
      string myDataListName = theDatalistDefinition.TELNEREXName;
  
      switch(myDataListName) 
      { 
        case "datalist_fasc":

          return SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
    
        default:
  
          return base.TELNEREXOnValidateForUpdate(theDatalistDefinition);
            
      }
    
    }

    /// <summary>
    /// Deleting child rows follows the same three-role rule as the other operations on this list.
    /// </summary>
    protected override bool TELNEREXOnValidateForDelete(DatalistDefinition theDatalistDefinition)
    {
      string myDataListName = theDatalistDefinition.TELNEREXName;
  
      switch(myDataListName) 
      { 
        case "datalist_fasc":

          return SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
    
        default:
  
          return base.TELNEREXOnValidateForDelete(theDatalistDefinition);
            
      }
    
    }

    /// <summary>
    /// Listing "datalist_fasc" also needs one of the three roles; any other list name is decided by
    /// the base class.
    /// </summary>
    protected override bool TELNEREXOnValidateForList(string theDataListName)
    {
      switch(theDataListName) 
      { 
        case "datalist_fasc":

          return SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
    
        default:
  
          return base.TELNEREXOnValidateForList(theDataListName);
            
      }
    
    }


    #endregion
  }
}
