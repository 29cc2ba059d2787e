using System.Collections.Generic;
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Web.Platform.Portal;

namespace Beltevan.WEB.CRM.Controllers
{
    /// <summary>
    /// The filing of a document in a file (fado), opened from the document's file list: the
    /// document comes from the list's parent, the file is chosen on a new filing.
    /// </summary>
    public class DMS_FADOController : ControllerFormBase
    {
        //
        // GET: /DMS_FADO/

        public ActionResult DMS_FADO()
        {
            return View();
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition lFormDefinition = new FormDefinition();
            lFormDefinition.TELNEREXEntityType = typeof(FADO);
            lFormDefinition.TELNEREXOnRetrieveFormTitleFunction = new FormDefinition.TELNEREXOnRetrieveFormTitleFunctionHandler(myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction);
            lFormDefinition.TELNEREXOnFormattingBoundFieldsFunction = new FormDefinition.TELNEREXOnFormattingBoundFieldsFunctionHandler(myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction);
            return lFormDefinition;
        }

        /// <summary>
        /// The file is picked from the files of the filing plan's titles (DMS_FASC_LOOKUP).
        /// </summary>
        protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            LinkFieldDefinition lLinkFieldDefinition = null;
            if (theFieldName == "IDFASCIC_UID")
            {
                lLinkFieldDefinition = new LinkFieldDefinition();
                lLinkFieldDefinition.TELNEREXDatalistDefinition.MSTDBViewName = "DMS_FASC_LOOKUP";
            }
            return lLinkFieldDefinition;
        }

        /// <summary>
        /// The file is no field a user edits on the entity: the form lets it be chosen while the
        /// filing is new, and shows it read-only afterwards.
        /// </summary>
        private void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<Beltevan.SDK.Web.Platform.Json.formField> theFormFields)
        {
            foreach (Beltevan.SDK.Web.Platform.Json.formField lformField in theFormFields)
            {
                if (lformField.boundFieldName == "IDFASCIC_UID")
                {
                    lformField.editable = theBoundEntity.RequireCreate();
                }
            }
        }

        public string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            if (theBoundEntity.RequireCreate())
            {
                return "Nuova Archiviazione nel Fascicolo";
            }
            else
            {
                return "Archiviazione nel Fascicolo";
            }
        }

        protected override bool TELNEREXOnValidateForRead()
        {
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
