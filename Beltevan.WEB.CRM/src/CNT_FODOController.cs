/*
 * Builds the portal form for FODO records and fills the fields that depend on the signed-in
 * session or on linked records. TELNEREXOnRetrieveFormDefinition creates the definition and
 * attaches three callbacks, which the base form machinery then invokes with the bound record: one
 * rewrites field values, one returns extra computed fields, and one returns the title. Every
 * lookup gets a fresh bound entity for the request's endpoint name and the session account, sets
 * its ID_RGD and calls Read. A failed Read or lookup becomes an ErrorMessageException, so the form
 * request fails instead of showing partial data.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform;

using Beltevan.SDK.Core.Modules.APP;
using Beltevan.SDK.Core.Modules.CNT;
using Beltevan.SDK.Core.Modules.SEC;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Web.Platform.MVC.Portal;

namespace Beltevan.WEB.CRM.Controllers
{
    public class CNT_FODOController : ControllerFormBase
    {
        public ActionResult CNT_FODO()
        {
            return View();
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            Beltevan.SDK.Web.Platform.UI.Definitions.FormDefinition myFormDefinition1 = new FormDefinition();

            myFormDefinition1.TELNEREXEntityType = typeof(Beltevan.SDK.Core.Modules.CNT.Classes.FODO);
            myFormDefinition1.TELNEREXOnFormattingBoundFieldsFunction += myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction;
            myFormDefinition1.TELNEREXOnRetrieveComputedFieldsFunction += myFormDefinition_TELNEREXOnRetrieveComputedFieldsFunction;
            myFormDefinition1.TELNEREXOnRetrieveFormTitleFunction += myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction;

            // A null or empty id skips the RECO lookup, so a definition requested without an
            // entity id carries no reroute field name.
            if (theEntityId != null && theEntityId != "")
            {
                Beltevan.SDK.Core.Platform.ErrorMessage myErrorMessage = null;

                Beltevan.SDK.Core.Modules.SEC.Classes.RECO myRECO = (Beltevan.SDK.Core.Modules.SEC.Classes.RECO)Beltevan.SRV.Core.Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(Beltevan.SDK.Core.Modules.SEC.Classes.RECO), SessionManager.GetAccountId(Session));
                myRECO.ID_RGD = theEntityId;
                if (myRECO.Read(out myErrorMessage) == false) { throw new Beltevan.SDK.Core.Platform.ErrorMessageException(myErrorMessage); }

                // The reroute field is set only when the RECO record's SCHDMODN_TXG equals this
                // exact string; any other value leaves the definition unchanged.
                if (myRECO.SCHDMODN_TXG == "MSTMDL-PRJ-ERP-CNT-TPDO") { myFormDefinition1.TELNEREXRerouteRecordIdFieldName = "IDTPDO___UID"; }

            }

            return myFormDefinition1;
        }

        private void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<formField> theFormFields)
        {
            Beltevan.SDK.Core.Modules.CNT.Classes.FODO theRecord = (Beltevan.SDK.Core.Modules.CNT.Classes.FODO)theBoundEntity;
            Beltevan.SDK.Core.Platform.ErrorMessage myErrorMessage = null;

            Beltevan.SDK.Core.Modules.CNT.Classes.FORN myFORN = (Beltevan.SDK.Core.Modules.CNT.Classes.FORN)Beltevan.SRV.Core.Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(Beltevan.SDK.Core.Modules.CNT.Classes.FORN), SessionManager.GetAccountId(Session));
            string myIDFORN___UID = null;
            // The lookup runs once per call, before the loop, even when no IDFORN___UID field is
            // in the list; it is keyed on the session's company id, not on the bound record.
            if (myFORN.GetIdFornitoreByContatto(SessionManager.GetCompanyId(Session), out myIDFORN___UID, out myErrorMessage) == false) { throw new Beltevan.SDK.Core.Platform.ErrorMessageException(myErrorMessage); }

            // Only a field bound to IDFORN___UID is touched, and the looked-up id replaces its
            // value outright; all other fields keep the values they arrived with.
            foreach (formField myFormField in theFormFields)
            {
                switch (myFormField.boundFieldName)
                {
                    case "IDFORN___UID":
                        myFormField.value = myIDFORN___UID;
                        break;
                }
            }
        }

        private List<formField> myFormDefinition_TELNEREXOnRetrieveComputedFieldsFunction(BoundEntity theBoundEntity)
        {
            List<formField> myResult = new List<formField>();

            // The field starts as an empty, non-editable string, so it still appears in the result
            // when the record has no linked TPDO.
            formField myFormField1 = new formField { boundFieldName = "CUSTOM_TIPODOC", editable = false, value = "" };

            Beltevan.SDK.Core.Modules.CNT.Classes.FODO theRecord = (Beltevan.SDK.Core.Modules.CNT.Classes.FODO)theBoundEntity;

            Beltevan.SDK.Core.Modules.CNT.Classes.TPDO theTPDO = null;
            // Only a null IDTPDO_UID skips the read; any other value is passed to Read, and a
            // failed read throws.
            if (theRecord.IDTPDO_UID != null)
            {
                Beltevan.SDK.Core.Platform.ErrorMessage myError = null;
                theTPDO = (Beltevan.SDK.Core.Modules.CNT.Classes.TPDO)Beltevan.SRV.Core.Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(Beltevan.SDK.Core.Modules.CNT.Classes.TPDO), SessionManager.GetAccountId(Session));
                theTPDO.ID_RGD = theRecord.IDTPDO_UID;
                if (theTPDO.Read(out myError) == false) { throw new Beltevan.SDK.Core.Platform.ErrorMessageException(myError); }
            }

            if (theTPDO != null) { myFormField1.value = theTPDO.NOME_TXG; }

            myResult.Add(myFormField1);

            return myResult;
        }

        public string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            // RequireCreate selects between the new-record title and the existing-record title.
            if (theBoundEntity.RequireCreate())
                return "Nuovo Documento";

            return "Documento";
        }
    }
}
