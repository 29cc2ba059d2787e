/*
 * Configures the portal form that edits a PRAF record linked to a PROTE protocol.
 * ControllerFormBase calls these overrides: the form definition supplies the entity type and the
 * title callback. The link-field definition first resolves the owning PROTE, either from the owner
 * id or through the PRAF's PROTID_UID, so that the IDPRAP___UID lookup lists only rows of that
 * protocol.
 */
using System.Collections;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using System.Web.Mvc;
using System.Collections.Generic;
using SEG = Beltevan.SDK.Core.Modules.SEG;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;
using Beltevan.SDK.Web.Platform;
using static Beltevan.SDK.Core.Modules.SEG.Classes.PROT;
namespace Beltevan.WEB.CRM.Controllers
{
  public class SEG_PRAFController : ControllerFormBase
  {
    public ActionResult SEG_PRAF()
    {
      return View();
    }
    protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
    {
      FormDefinition myReturn = new FormDefinition();
      myReturn.TELNEREXEntityType = typeof(SEG.Classes.PRAF);
      myReturn.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition_TELNEREXOnRetrieveFormTitleFunction;
      
      return myReturn;
    }

    protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
    {          
      PROTE myPROTE = null;
      // && binds tighter than ||, so this block runs when either id is non-empty. With both empty,
      // no PROTE is loaded and @ID_PROTOCOLLO below becomes null.
      if (theOwnerEntityId != null && theOwnerEntityId!="" || theEntityId != null && theEntityId != "")
      {
        myPROTE = (PROTE)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(PROTE), SessionManager.GetAccountId(Session));
        ErrorMessage myErrorMessage = null;
        // An owner id is used directly as the PROTE id. Otherwise the PRAF is read and its
        // PROTID_UID gives the protocol. Any failed read throws ErrorMessageException, and this
        // happens before the field name is checked.
        if (theOwnerEntityId != null && theOwnerEntityId != "")
          myPROTE.ID_RGD = theOwnerEntityId;
        else
        {
          PRAF myPRAF = (PRAF)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(PRAF), SessionManager.GetAccountId(Session));
          myPRAF.ID_RGD = theEntityId;
          if (!myPRAF.Read(out myErrorMessage))
            throw new ErrorMessageException(myErrorMessage);

          myPROTE.ID_RGD = myPRAF.PROTID_UID;
        }

        if (!myPROTE.Read(out myErrorMessage))
          throw new ErrorMessageException(myErrorMessage);
      }

      LinkFieldDefinition myReturn = null;
      switch (theFieldName)
      {
        case "IDPRAP___UID":
          myReturn = new LinkFieldDefinition();
          myReturn.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
          // The resolved protocol id filters the SEG_PRAP_QRY1 view. Any field name other than
          // IDPRAP___UID returns null.
          myReturn.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_PROTOCOLLO", myPROTE != null ? myPROTE.ID_RGD : null);
          myReturn.TELNEREXDatalistDefinition.MSTDBViewName = "SEG_PRAP_QRY1";
          break;
        default:
          break;
      }

      return myReturn;
    }

    public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
    {
      // When RequireCreate reports true, the "Nuovo" title is used. Every other record gets the
      // fixed title.
      if (theBoundEntity.RequireCreate() == true)
        return "Nuovo Affidatario Protocollo";

      PRAF myPRAF = (PRAF)theBoundEntity;
      return "Affidatario Protocollo";
    }

  }
}
