/*
 * Configures the form for FPCC records: it sets the entity type, a title callback and a
 * field-formatting callback, and supplies lookup views for three link fields. When the base form
 * asks for a link field definition, each known field name gets a new definition that points its
 * datalist at a named database view. The formatting callback marks the IDCVOC___UID field required
 * when an application parameter says so. No computed-field callback or reroute field is set.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.Client;
using Beltevan.SDK.Core.Modules.APP;
using Beltevan.SDK.Core.Modules.CNT;
using Beltevan.SDK.Core.Modules.SEC;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Web.Platform.MVC.Portal;

namespace Beltevan.WEB.CRM.Controllers
{
    public class CNT_FPCCController : ControllerFormBase
    {
        public ActionResult CNT_FPCC()
        {
            return View();
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            Beltevan.SDK.Web.Platform.UI.Definitions.FormDefinition myFormDefinition = new FormDefinition();

            myFormDefinition.TELNEREXEntityType = typeof(Beltevan.SDK.Core.Modules.CNT.Classes.FPCC);
            myFormDefinition.TELNEREXOnRetrieveFormTitleFunction += myFormDefinition_TELNEREXOnRetrieveFormTitleFunction;
            myFormDefinition.TELNEREXOnFormattingBoundFieldsFunction += myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction;

            return myFormDefinition;
        }

        protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            LinkFieldDefinition myLinkFieldDefinition = null;

            // Unknown field names fall through and return null, which leaves those fields without
            // a lookup definition from this controller.
            switch (theFieldName)
            {
                // Each case builds a fresh definition and sets only the view name of its datalist;
                // all other settings keep their defaults.
                case "IDEPER___UID":
                    myLinkFieldDefinition = new LinkFieldDefinition();
                    myLinkFieldDefinition.TELNEREXDatalistDefinition.MSTDBViewName = "GES_EPER_LOOKUP";
                    break;
                case "IDCNCO___UID":
                    myLinkFieldDefinition = new LinkFieldDefinition();
                    myLinkFieldDefinition.TELNEREXDatalistDefinition.MSTDBViewName = "CNT_CNCO_LOOKUP1";
                    break;
                case "IDCVOC___UID":
                    myLinkFieldDefinition = new LinkFieldDefinition();
                    myLinkFieldDefinition.TELNEREXDatalistDefinition.MSTDBViewName = "CNT_CVOC_LOOKUP1";
                    break;
            }

            return myLinkFieldDefinition;
        }

        // myFormDefinition_TELNEREXOnRetrieveFormTitleFunction 
        public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            // RequireCreate chooses the new-record title; any existing record gets the plain
            // title.
            if (theBoundEntity.RequireCreate())
                return "Nuova imputazione su Centro di Costo";

            return "Imputazione su Centro di Costo";
        }

        // myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction 
        private void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<formField> theFormFields)
        {
            // Every parameter lookup in the loop shares this variable, which holds the error from
            // a failed GetValore before it is thrown.
            Beltevan.SDK.Core.Platform.ErrorMessage myErrorMessage = null;

            foreach (formField myFormField in theFormFields)
            {
                switch (myFormField.boundFieldName)
                {
                    // The parameter is read only when an IDCVOC___UID field is present, once for
                    // each such field.
                    case "IDCVOC___UID":
                        {
                            // Controllo obbligatorietà conto
                            string var_PARM_ACQ_RDA_IMPUTAZIONE_CONTO_OBBLIGATORIA = null;
                            Beltevan.SDK.Core.Modules.APP.Classes.PARM myPARM = (Beltevan.SDK.Core.Modules.APP.Classes.PARM)Beltevan.SRV.Core.Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(Beltevan.SDK.Core.Modules.APP.Classes.PARM), Beltevan.SDK.Web.Platform.Portal.SessionManager.GetAccountId(Session));
                            if (myPARM.GetValore("ACQ_RDA_IMPUTAZIONE_CONTO_OBBLIGATORIA", out var_PARM_ACQ_RDA_IMPUTAZIONE_CONTO_OBBLIGATORIA, out myErrorMessage) == false) { throw new Beltevan.SDK.Core.Platform.ErrorMessageException(myErrorMessage); }
                            // The comparison upper-cases the value, so "true", "True" and "TRUE"
                            // all make the field required; null or any other text leaves required
                            // as it was rather than setting it to false.
                            if (var_PARM_ACQ_RDA_IMPUTAZIONE_CONTO_OBBLIGATORIA != null && var_PARM_ACQ_RDA_IMPUTAZIONE_CONTO_OBBLIGATORIA.ToUpper() == "TRUE") { myFormField.required = true; }
                        }
                        break;
                }
            }
        }
    }
}
