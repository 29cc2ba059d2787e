/*
 * Sets up the form for FASC records. The form definition binds the entity type and a title
 * callback, and three overrides decide the read, create and update rights from the session's role
 * codes. This is the form that TITLP_datalist in DMSController targets for rows under a leaf TITL
 * record.
 */
using System.Web;
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;


namespace Beltevan.WEB.CRM.Controllers
{
    public class DMS_FASCController : ControllerFormBase
    {
        //
        // GET: /DMS_FASC/

        public ActionResult DMS_FASC()
        {
            return View();
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition lFormDefinition = new FormDefinition();
            lFormDefinition.TELNEREXEntityType = typeof(FASC);

            lFormDefinition.TELNEREXOnRetrieveFormTitleFunction = new FormDefinition.TELNEREXOnRetrieveFormTitleFunctionHandler(myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction);


            return lFormDefinition;
        }

        public string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {

            // A record that still requires creating gets the new-record title; any other record
            // gets the plain one.
            if (theBoundEntity.RequireCreate())
            {
                return "Nuovo Fascicolo";
            }
            else
            {
                return "Fascicolo";
            }

        }

        protected override bool TELNEREXOnValidateForRead()
        {
            // Read also admits CRM_DMSREADER, while create and update below stop at CRM_DMSEDITOR.
            return SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR,CRM_DMSREADER");

        }

        protected override bool TELNEREXOnValidateForCreate()
        {
            return SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
        }

        protected override bool TELNEREXOnValidateForUpdate()
        {
            return SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
        }

    }
}
