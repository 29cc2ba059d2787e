using System.Collections.Generic;
using System.Web.Mvc;

using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Web.Platform.MVC.Portal;

namespace Beltevan.WEB.CRM.Controllers
{
    /// <summary>
    /// Portal form for one ATECO activity code of a supplier (FOAT, "Attestati"); the supplier is
    /// taken from the logged-in contact, the code is chosen among the ATECO codes.
    /// </summary>
    public class CNT_FOATController : ControllerFormBase
    {
        public ActionResult CNT_FOAT()
        {
            return View();
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition myFormDefinition1 = new FormDefinition();

            myFormDefinition1.TELNEREXEntityType = typeof(Beltevan.SDK.Core.Modules.CNT.Classes.FOAT);
            myFormDefinition1.TELNEREXOnFormattingBoundFieldsFunction += myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction;
            myFormDefinition1.TELNEREXOnRetrieveFormTitleFunction += myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction;

            return myFormDefinition1;
        }

        /// <summary>
        /// The ATECO code is picked from the active codes (CNT_ATEC_LOOKUP).
        /// </summary>
        protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            LinkFieldDefinition myLinkFieldDefinition = null;

            if (theFieldName == "IDATEC___UID")
            {
                myLinkFieldDefinition = new LinkFieldDefinition();
                myLinkFieldDefinition.TELNEREXDatalistDefinition.MSTDBViewName = "CNT_ATEC_LOOKUP";
            }

            return myLinkFieldDefinition;
        }

        /// <summary>
        /// Fills the supplier field from the session contact on every format pass, as the supplier
        /// document form does; a failed lookup throws and the form is not shown.
        /// </summary>
        private void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<formField> theFormFields)
        {
            Beltevan.SDK.Core.Platform.ErrorMessage myErrorMessage = null;

            Beltevan.SDK.Core.Modules.CNT.Classes.FORN myFORN = (Beltevan.SDK.Core.Modules.CNT.Classes.FORN)Beltevan.SRV.Core.Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(Beltevan.SDK.Core.Modules.CNT.Classes.FORN), SessionManager.GetAccountId(Session));
            string myIDFORN___UID = null;
            if (myFORN.GetIdFornitoreByContatto(SessionManager.GetCompanyId(Session), out myIDFORN___UID, out myErrorMessage) == false) { throw new Beltevan.SDK.Core.Platform.ErrorMessageException(myErrorMessage); }

            foreach (formField myFormField in theFormFields)
            {
                if (myFormField.boundFieldName == "IDFORN___UID") { myFormField.value = myIDFORN___UID; }
            }
        }

        public string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            if (theBoundEntity.RequireCreate())
                return "Nuovo Codice ATECO";

            return "Codice ATECO";
        }
    }
}
