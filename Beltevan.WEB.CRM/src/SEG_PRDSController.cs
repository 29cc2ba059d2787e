/*
 * Configures the portal form for a PRDS record: its entity type, title, a TINV combo and the
 * DESCONID_UID contact link. Each entity is obtained through Endpoints.GetBoundEntity, for the
 * endpoint named by the request's host header and the session's account. The link opens the
 * contact form that matches the stored contact's type. When its value changes,
 * GetValoriDestinatario calls PRDS.UIGetValoriDestinatario and returns the contact's details to
 * the page as a positional array.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using System.Web.Mvc;
using SEG = Beltevan.SDK.Core.Modules.SEG;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;
using Beltevan.SDK.Web.Platform;
using static Beltevan.SDK.Core.Modules.SEG.Classes.PROT;
namespace Beltevan.WEB.CRM.Controllers
{
  public class SEG_PRDSController : ControllerFormBase
  {
    public ActionResult SEG_PRDS()
    {
      return View();
    }
    protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
    {
      FormDefinition myReturn = new FormDefinition();
      myReturn.TELNEREXEntityType = typeof(SEG.Classes.PRDS);
      myReturn.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition_TELNEREXOnRetrieveFormTitleFunction;

      return myReturn;
    }

    protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
    {
      LinkFieldDefinition myReturn = null;
      ErrorMessage myErrorMessage = null;
      switch (theFieldName)
      {
        case "DESCONID_UID":
          myReturn = new LinkFieldDefinition();
          myReturn.TELNEREXDatalistDefinition.MSTDBViewName = "SEG_CONT_LOOKUP2";
          // The current PRDS is read by theEntityId. If that read fails or no contact is stored,
          // the link keeps no target form and the failure is not raised.
          SEG.Classes.PRDS myPRDS = (SEG.Classes.PRDS)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(SEG.Classes.PRDS), SessionManager.GetAccountId(Session));
          myPRDS.ID_RGD = theEntityId;
          if (myPRDS.Read(out myErrorMessage) && myPRDS.DESCONID_UID != null)
          {
            CONT myCONT = (CONT)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CONT), SessionManager.GetAccountId(Session));
            myCONT.ID_RGD = myPRDS.DESCONID_UID;
            // A contact id that is stored but cannot be read is raised as an exception.
            if (!myCONT.Read(out myErrorMessage))
              throw new ErrorMessageException(myErrorMessage);

            // TIPO_TXC "P" opens SEG_CONTP and "A" opens SEG_CONTA. Any other value leaves the
            // target form unset.
            if (myCONT.TIPO_TXC == "P")
            {
              myReturn.TELNEREXTargetFormName = "SEG_CONTP";
            }
            else if (myCONT.TIPO_TXC == "A")
            {
              myReturn.TELNEREXTargetFormName = "SEG_CONTA";
            }

          }

          // The handler is attached whether or not a contact was found, so every value change runs
          // the lookup.
          myReturn.TELNEREXAfterValueChange += GetValoriDestinatario;

          break;
        default:
          break;
      }

      return myReturn;
    }

    /// <summary>
    /// theValue is the chosen contact id. On success it returns true with exactly 14 strings, in
    /// the order of the out parameters below. Values are matched by position, so changing the order
    /// moves data into other slots.
    /// </summary>
    private bool GetValoriDestinatario(BoundEntity theBoundEntity, string theParentRecordId, string theCustomData, string theValue, object theClientData, out serverFieldData theServerFieldData, out ErrorMessage theErrorMessage)
    {
      try
      {
        theServerFieldData = new serverFieldData();
        // A null or empty value yields 14 empty strings, so the array keeps the same length as a
        // successful lookup.
        if (theValue != null && theValue != "")
        { 
          SEG.Classes.PRDS myPRDS = (SEG.Classes.PRDS)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(SEG.Classes.PRDS), SessionManager.GetAccountId(Session));
          string RAJ40020UNDCONOME_TXT;
          string RAJ40020UNDCONINDIR_TXT;
          string RAJ40020UNDCONLOCA_TXT;
          string RAJ40020UNDCON_PROV_E;
          string RAJ40020UNDCON_CAP_TXT;
          string RAJ40020UNDCON_NAZ_E;
          string RAJ40020UNDCONTELEFO_TXC;
          string RAJ40020UNDCONFAX_____TXC;
          string RAJ40020UNDCONEMAIL___TXG;
          string RAJ40020STATICONTATTO_TXT;
          string RAJ40020PRIACONINDIR_TXT;
          string RAJ40020PRIACONLOCA_TXT;
          string RAJ40020PRIACON_PROV_E;
          string RAJ40020PRIACON_CAP_TXT;
          
  
          // A failed lookup is thrown and then caught below. It therefore surfaces as false with a
          // new ErrorMessage built from the exception, not the one UIGetValoriDestinatario
          // returned.
          if (!myPRDS.UIGetValoriDestinatario(theValue, out RAJ40020UNDCONOME_TXT, out RAJ40020UNDCONINDIR_TXT, out RAJ40020UNDCONLOCA_TXT, out RAJ40020UNDCON_PROV_E, out RAJ40020UNDCON_CAP_TXT, out RAJ40020UNDCON_NAZ_E, out RAJ40020UNDCONTELEFO_TXC, out RAJ40020UNDCONFAX_____TXC, out RAJ40020UNDCONEMAIL___TXG, out RAJ40020STATICONTATTO_TXT, out RAJ40020PRIACONINDIR_TXT, out RAJ40020PRIACONLOCA_TXT, out RAJ40020PRIACON_PROV_E, out RAJ40020PRIACON_CAP_TXT, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);
          else
            theServerFieldData.data = new[] { RAJ40020UNDCONOME_TXT, RAJ40020UNDCONINDIR_TXT, RAJ40020UNDCONLOCA_TXT, RAJ40020UNDCON_PROV_E, RAJ40020UNDCON_CAP_TXT, RAJ40020UNDCON_NAZ_E, RAJ40020UNDCONTELEFO_TXC, RAJ40020UNDCONFAX_____TXC, RAJ40020UNDCONEMAIL___TXG, RAJ40020STATICONTATTO_TXT, RAJ40020PRIACONINDIR_TXT, RAJ40020PRIACONLOCA_TXT, RAJ40020PRIACON_PROV_E, RAJ40020PRIACON_CAP_TXT };
        }
        else
          theServerFieldData.data = new[] { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        theErrorMessage = null;
        return true;
      }
      catch (Exception ex)
      {
        // Any exception, including the one thrown above, becomes a false result with null field
        // data.
        theErrorMessage = new ErrorMessage(ex);
        theServerFieldData = null;
        return false;
      }

    }

    protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
    {
      ComboFieldDefinition myReturn = null;
      switch (theFieldName)
      {
        // Lists TINV entities by their NOME_____TXG text, sorted by that text. Other field names
        // get null.
        case "TINVID___UID":
          myReturn = new ComboFieldDefinition();
          myReturn.TELNEREXBoundEntityType = typeof(SEG.Classes.TINV);
          myReturn.TELNEREXBoundEntityDisplayFieldName = "NOME_____TXG";
          myReturn.TELNEREXBoundEntityOrderType = ComboFieldDefinition.OrderTypes.ByText;
          break;
      }
      return myReturn;
    }
    public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
    {
      // RequireCreate true gives the "Nuovo" title, and every other record gets the fixed one.
      if (theBoundEntity.RequireCreate() == true)
        return "Nuovo Destinatario Protocollo";

      PRDS myPRDS = (PRDS)theBoundEntity;
      return "Destinatario Protocollo";
    }

  }
}
