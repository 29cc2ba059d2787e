/*
 * Sets up the form for GSDC records together with two child lists shown on it. The form definition
 * binds GSDC, a title callback and a field formatter that locks DOCFILID_FLG for users outside the
 * editing roles. TELNEREXOnRetrieveDatalistDefinition builds datalist_vadc and datalist_fado, each
 * filtered by the parent record id and with role-gated buttons. Rows of datalist_vadc pass through
 * a formatter that links their attachment file. Form-level overrides gate read, create and update,
 * while the list-level overrides handle only datalist_vadc.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using System.Data;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;

namespace Beltevan.WEB.CRM.Controllers
{
    public class DMS_GSDCController : ControllerFormBase
    {
        //
        // GET: /DMS_GSDC/

        public ActionResult DMS_GSDC()
        {
            return View();
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition lFormDefinition = new FormDefinition();
            lFormDefinition.TELNEREXEntityType = typeof(GSDC);
            lFormDefinition.TELNEREXOnRetrieveFormTitleFunction = new FormDefinition.TELNEREXOnRetrieveFormTitleFunctionHandler(myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction);
            lFormDefinition.TELNEREXOnFormattingBoundFieldsFunction = new FormDefinition.TELNEREXOnFormattingBoundFieldsFunctionHandler(myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction);
            return lFormDefinition;
        }

        /// <summary>
        /// Visits every form field but changes only those bound to DOCFILID_FLG. Fields with other
        /// names keep whatever read-only state they already had.
        /// </summary>
        private void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<Beltevan.SDK.Web.Platform.Json.formField> theFormFields)
        {
            foreach (Beltevan.SDK.Web.Platform.Json.formField lformField in theFormFields)
            {
                string lfieldName = lformField.boundFieldName;
                if (lfieldName == "DOCFILID_FLG")
                {
                    // The field is forced read-only exactly when the role check on these three
                    // codes returns false.
                    lformField.forceReadOnly = Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR") == false;
                }
            }
        }

        /// <summary>
        /// Returns null for any list name other than the two below.
        /// </summary>
        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
        {
            ErrorMessage lErrorMessage = null;
            DatalistDefinition lDatalistDefinition = null;
            switch (theDataListName)
            {
                case "datalist_vadc":
                    lDatalistDefinition = new DatalistDefinition();
                    lDatalistDefinition.MSTDBViewName = "DMS_WEBCRM_VADC_LIST";
                    lDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDGESDOC_UID";
                    // The where clause refers to @ID, which is the parent-record parameter name
                    // set here, so the two must stay equal. The same pairing holds for
                    // datalist_fado.
                    lDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
                    lDatalistDefinition.TELNEREXOffsetWhereClause = "IDGESDOC_UID = @ID";
                    // Add, delete and edit use the role list that the list-level create, delete
                    // and update overrides apply to datalist_vadc, so each button appears only
                    // where the matching action would pass.
                    lDatalistDefinition.TELNEREXShowAddButton = Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
                    lDatalistDefinition.TELNEREXShowDeleteButton = Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
                    lDatalistDefinition.TELNEREXShowEditButton = Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
                    lDatalistDefinition.TELNEREXTargetFormName = "DMS_VADC";
                    lDatalistDefinition.TELNEREXOnFormattingRowFunction = new DatalistDefinition.TELNEREXOnFormattingRowFunctionHandler(myDatalistDefinition_VADC_TELNEREXOnFormattingRowFunction);
                    break;
                case "datalist_fado":
                    lDatalistDefinition = new DatalistDefinition();
                    lDatalistDefinition.MSTDBViewName = "DMS_WEBCRM_FADO_LIST";
                    lDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDDOCUM__UID";
                    lDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
                    lDatalistDefinition.TELNEREXOffsetWhereClause = "IDDOCUM__UID = @ID";
                    // datalist_fado shows the same buttons for the same roles, but no validation
                    // override names it, so its actions are checked by the base rules.
                    lDatalistDefinition.TELNEREXShowAddButton = Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
                    lDatalistDefinition.TELNEREXShowDeleteButton = Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
                    lDatalistDefinition.TELNEREXShowEditButton = Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
                    lDatalistDefinition.TELNEREXTargetFormName = "DMS_FADO";
                    break;
            }
            return lDatalistDefinition;
        }

        /// <summary>
        /// Replaces cell 4 of a datalist_vadc row with a link to the attachment file. This happens
        /// only when ATTACHMENT_EXIST is true and ID_FILE_DOC_ALLEGATO is not DBNull; otherwise the
        /// cell is left unchanged.
        /// </summary>
        public void myDatalistDefinition_VADC_TELNEREXOnFormattingRowFunction(DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow)
        {

            // The column must hold a boolean, because a DBNull value makes this cast throw.
            Boolean lATTACHMENT_EXIST = (Boolean)theDataRow["ATTACHMENT_EXIST"];

            if (lATTACHMENT_EXIST)
            {
                string lID_FILE_DOC_ALLEGATO = null;

                if (theDataRow["ID_FILE_DOC_ALLEGATO"] != System.DBNull.Value)
                {
                    lID_FILE_DOC_ALLEGATO = theDataRow["ID_FILE_DOC_ALLEGATO"].ToString();
                }

                if (lID_FILE_DOC_ALLEGATO != null)
                {
                    string lNOME_FILE_DOC_ALLEGATO = theDataRow["NOME_FILE_DOC_ALLEGATO"].ToString();
                    // The id ends up inside a single-quoted script string within the onclick
                    // attribute, so it is escaped for JavaScript first and for the HTML attribute
                    // second.
                    string lIdScript = HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(lID_FILE_DOC_ALLEGATO));
                    // The path is rooted at /CNT, so unlike the relative path in DMSController it
                    // does not depend on the current page's path. The id doubles as the window
                    // name, so reopening a file reuses its window.
                    theRow[4] = "<a href=\"#\" onclick=\"window.open('/CNT/TELNEREXOpenFile/" + lIdScript + "', '" + lIdScript + "');\">" + HttpUtility.HtmlEncode(lNOME_FILE_DOC_ALLEGATO) + "</a>";
                }

            }
        }

        public string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {

            // RequireCreate picks the new-record title over the plain one.
            if (theBoundEntity.RequireCreate())
            {
                return "Nuovo Documento";
            }
            else
            {
                return "Documento";
            }

        }

        #region TELNEREXOnValidate
        /// <summary>
        /// Read also admits CRM_DMSREADER, while create and update stop at CRM_DMSEDITOR.
        /// </summary>
        protected override bool TELNEREXOnValidateForRead()
        {
            return Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR,CRM_DMSREADER");

        }

        protected override bool TELNEREXOnValidateForCreate()
        {
            return Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
        }

        protected override bool TELNEREXOnValidateForUpdate()
        {
            return Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
        }

        /// <summary>
        /// Only datalist_vadc is handled in these list-level overrides. Every other name,
        /// datalist_fado included, falls through to the base method.
        /// </summary>
        protected override bool TELNEREXOnValidateForCreate(DatalistDefinition theDatalistDefinition)
        {
            switch (theDatalistDefinition.TELNEREXName)
            {
                case "datalist_vadc":
                    return Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
            }

            return base.TELNEREXOnValidateForCreate(theDatalistDefinition);
        }

        protected override bool TELNEREXOnValidateForRead(string theDataListName)
        {
            switch (theDataListName)
            {
                case "datalist_vadc":
                    return Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR,CRM_DMSREADER");
            }

            return base.TELNEREXOnValidateForRead(theDataListName);
        }

        protected override bool TELNEREXOnValidateForUpdate(DatalistDefinition theDatalistDefinition)
        {
            switch (theDatalistDefinition.TELNEREXName)
            {
                case "datalist_vadc":
                    return Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
            }

            return base.TELNEREXOnValidateForUpdate(theDatalistDefinition);
        }

        protected override bool TELNEREXOnValidateForDelete(DatalistDefinition theDatalistDefinition)
        {
            switch (theDatalistDefinition.TELNEREXName)
            {
                case "datalist_vadc":
                    return Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
            }

            return base.TELNEREXOnValidateForDelete(theDatalistDefinition);
        }

        /// <summary>
        /// Listing datalist_vadc admits the same four roles as reading it.
        /// </summary>
        protected override bool TELNEREXOnValidateForList(string theDataListName)
        {
            switch (theDataListName)
            {
                case "datalist_vadc":
                    return Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR,CRM_DMSREADER");
            }

            return base.TELNEREXOnValidateForList(theDataListName);
        }

        #endregion
    }
}
