/*
 * Configures the portal form that edits a PRES record linked to a PROTU protocol.
 * ControllerFormBase calls these overrides for the entity type, the title and the IDPRAU___UID
 * link. That link is limited to the owning protocol, resolved from the owner id or through the
 * PRES's PROTID_UID.
 */
using System.Web.Mvc;
using System.Collections.Generic;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.UI.Definitions;

using Beltevan.SDK.Core.Modules.COM.Classes;
using System.Collections;
using SEG = Beltevan.SDK.Core.Modules.SEG;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using static Beltevan.SDK.Core.Modules.SEG.Classes.PROT;

namespace Beltevan.WEB.CRM.Controllers
{
  public class SEG_PRESController : ControllerFormBase
  {
    public ActionResult SEG_PRES()
    {
      return View();
    }
    protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
    {
      FormDefinition myReturn = new FormDefinition();
      myReturn.TELNEREXEntityType = typeof(SEG.Classes.PRES);
      myReturn.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition_TELNEREXOnRetrieveFormTitleFunction;

      return myReturn;
    }

    protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
    {
      PROTU myPROTU = null;
      // && binds tighter than ||, so either non-empty id is enough. With both empty, no PROTU is
      // read and @ID_PROTOCOLLO is null.
      if (theOwnerEntityId != null && theOwnerEntityId != "" || theEntityId != null && theEntityId != "")
      {
        myPROTU = (PROTU)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(PROTU), SessionManager.GetAccountId(Session));
        ErrorMessage myErrorMessage = null;

        // An owner id is taken as the PROTU id. Otherwise the PRES is read to find it. A failed
        // read of either entity throws, for every field name, before the switch runs.
        if (theOwnerEntityId != null && theOwnerEntityId != "")
          myPROTU.ID_RGD = theOwnerEntityId;
        else
        {
          PRES myPRES = (PRES)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(PRES), SessionManager.GetAccountId(Session));
          myPRES.ID_RGD = theEntityId;
          if (!myPRES.Read(out myErrorMessage))
            throw new ErrorMessageException(myErrorMessage);

          myPROTU.ID_RGD = myPRES.PROTID_UID;
        }

        if (!myPROTU.Read(out myErrorMessage))
          throw new ErrorMessageException(myErrorMessage);
      }

      LinkFieldDefinition myReturn = null;

      switch (theFieldName)
      {
        case "IDPRAU___UID":
          myReturn = new LinkFieldDefinition();
          myReturn.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
          // Passes the protocol id to the SEG_PRAU_QRY1 view. Field names other than IDPRAU___UID
          // return null.
          myReturn.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_PROTOCOLLO", myPROTU != null ? myPROTU.ID_RGD : null);
          myReturn.TELNEREXDatalistDefinition.MSTDBViewName = "SEG_PRAU_QRY1";
          break;
        default:
          break;
      }

      return myReturn;
    }

    public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
    {
      // RequireCreate true gives the "Nuovo" title. Otherwise a fixed title is returned.
      if (theBoundEntity.RequireCreate() == true)
        return "Nuovo Estensore Protocollo";

      PRES myPRES = (PRES)theBoundEntity;
      return "Estensore Protocollo";
    }

  }
}
