/*
 * Serves two lists of the document module and the permission checks for them.
 * TELNEREXOnRetrieveDatalistDefinition builds a definition for each list name. TITLP_datalist
 * walks a tree of TITL records one level at a time, switches to another view once the parent is a
 * leaf, and builds breadcrumbs from the parent chain. CLDCT_datalist is a read-only list of
 * classes that has GSDC_datalist1 as its child list. Rows of GSDC_datalist1 pass through a
 * formatter that turns the main document's file id into a link. The list names in the validation
 * switches must match those in the definition switch.
 */
using System;
using System.Collections.Generic;
using System.Collections;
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
    /// <summary>
    /// Archive title lists and document class lists. The TELNEREXOnValidate overrides below set the
    /// rights for create, read, update, delete and list for each list name.
    /// </summary>
    public class DMSController : ControllerDataBase
    {
        //
        // GET: /DMS/
        public ActionResult TITLP()
        {
            return View();
        }

        public ActionResult CLDCT()
        {
            return View();
        }
       

        /// <summary>
        /// Returns null for any list name not handled below. A failed TITL read throws
        /// ErrorMessageException, which this method does not catch.
        /// </summary>
        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
        {
            ErrorMessage lErrorMessage = null;
            DatalistDefinition lDatalistDefinition = null;
            // Each case builds a new definition. Any value set before the view choice, such as
            // TELNEREXTargetFormName, is a default that a later branch may overwrite.
            switch (theDataListName)
            {
                 case "TITLP_datalist":

                    lDatalistDefinition = new DatalistDefinition();

                    lDatalistDefinition.TELNEREXShowAddButton = true;

                    lDatalistDefinition.TELNEREXShowDeleteButton = true;

                    lDatalistDefinition.TELNEREXShowEditButton = true;

                    lDatalistDefinition.TELNEREXPageLength = 50;

                    lDatalistDefinition.TELNEREXTargetFormName = "DMS_TITL";

                    lDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(TITL);

                    //def breadcrumb def
               

                   lDatalistDefinition.TELNEREXEnableChildNavigation = true;

                   lDatalistDefinition.TELNEREXShowBreadCrumb = true;

                   // The root crumb has a null TELNEREXId, so clicking it goes back to the top level,
                   // where theParentRecordId is empty.
                   DataListBreadCrumbDefinition lDataListBreadCrumbDefinition = new DataListBreadCrumbDefinition();

                   lDataListBreadCrumbDefinition.TELNEREXName = "Titolario";

                   lDataListBreadCrumbDefinition.TELNEREXId = null;

                   lDatalistDefinition.TELNEREXDataListBreadCrumbDefinitions.Add(lDataListBreadCrumbDefinition);

                   //recupero i padri del primo livello e li metto nelle def

                   if (theParentRecordId != null && theParentRecordId != "")
                   {
                       // The parent TITL is read to learn whether it is a branch or a leaf, and
                       // that choice picks the view and the filter.
                       TITL lTITL = (TITL)Beltevan.SRV.Core.Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), typeof(TITL), Beltevan.SDK.Web.Platform.Portal.SessionManager.GetAccountId(this.Session));
                       lTITL.ID_RGD = theParentRecordId;

                       if (lTITL.Read(out lErrorMessage) == false)
                       {
                           throw new ErrorMessageException(lErrorMessage);
                       }

                       // A branch, or a record that is neither branch nor leaf, lists its children
                       // from the area view filtered by REFTITID_UID. A leaf, where RAMO_SNG is
                       // false and FOGLIA_SNG is true, lists records from DMS_WEBCRM_FASC_AREA
                       // instead.
                       if (lTITL.RAMO_SNG == true || (lTITL.RAMO_SNG == false && lTITL.FOGLIA_SNG == false))
                       {
                           lDatalistDefinition.MSTDBViewName = "DMS_WEBCRM_TITL_AREA";
                           // The @REFTITID_UID placeholder must match the parameter key added two
                           // lines below.
                           lDatalistDefinition.TELNEREXOffsetWhereClause = "REFTITID_UID = @REFTITID_UID";
                           lDatalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                           lDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@REFTITID_UID", theParentRecordId);
                           lDatalistDefinition.TELNEREXTargetFormParentFieldName = "REFTITID_UID";
                       }
                       else if (lTITL.FOGLIA_SNG == true)
                       {
                           // At a leaf, child navigation is turned off, the target form becomes
                           // DMS_FASC, and add and delete are hidden. The edit button keeps the
                           // true value set above.
                           lDatalistDefinition.TELNEREXEnableChildNavigation = false;
                           lDatalistDefinition.MSTDBViewName = "DMS_WEBCRM_FASC_AREA";
                           lDatalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                           lDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@IDTITOLO_UID", theParentRecordId);
                           lDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDTITOLO_UID";
                           lDatalistDefinition.TELNEREXTargetFormName = "DMS_FASC";
                           lDatalistDefinition.TELNEREXShowAddButton = false;
                           lDatalistDefinition.TELNEREXShowDeleteButton = false;
                       }

                       List<TITL> pl_padri = null;

                       // GetTitoliPadre fills pl_padri. Each entry becomes one crumb after the
                       // root, in the order the list holds, with NOME_TXG as its label and ID_RGD
                       // as the id to navigate to.
                       if (lTITL.GetTitoliPadre(out pl_padri, out lErrorMessage) == false)
                       {
                           throw new ErrorMessageException(lErrorMessage);
                       }
                       foreach (TITL Padre in pl_padri)
                       {
                           DataListBreadCrumbDefinition mlDataListBreadCrumbDefinition = new DataListBreadCrumbDefinition();

                           mlDataListBreadCrumbDefinition.TELNEREXName = Padre.NOME_TXG;

                           mlDataListBreadCrumbDefinition.TELNEREXId = Padre.ID_RGD;

                           lDatalistDefinition.TELNEREXDataListBreadCrumbDefinitions.Add(mlDataListBreadCrumbDefinition);
                       }//end foreach


                   }//end if (theParentRecordId != null && theParentRecordId != "")
                   else
                   {
                       // At the top level only records with no REFTITID_UID are listed, so this
                       // filter needs no parameters.
                       lDatalistDefinition.MSTDBViewName = "DMS_WEBCRM_TITL_AREA";
                       lDatalistDefinition.TELNEREXOffsetWhereClause = "REFTITID_UID IS NULL";
                   }

                   

              

                    break;

                 case "CLDCT_datalist":

                    lDatalistDefinition = new DatalistDefinition();

                    // Every action button is hidden here, in line with the validation overrides,
                    // which refuse create, update and delete for this list.
                    lDatalistDefinition.MSTDBViewName = "DMS_WEBCRM_CLDC_AREA";

                    lDatalistDefinition.TELNEREXShowAddButton = false;

                    lDatalistDefinition.TELNEREXShowDeleteButton = false;

                    lDatalistDefinition.TELNEREXShowEditButton = false;

                    lDatalistDefinition.TELNEREXPageLength = 50;

                    lDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(CLDC);

                    // GSDC_datalist1 is registered as a child list, and clicking a row scrolls to
                    // the element frmListaDocumentiClasse.
                    lDatalistDefinition.TELNEREXChildDataLists.Add("GSDC_datalist1"); 

                    lDatalistDefinition.TELNEREXScrollToElementOnClick = "frmListaDocumentiClasse";


                     break;

                 case "GSDC_datalist1":

                    lDatalistDefinition = new DatalistDefinition();

                    lDatalistDefinition.MSTDBViewName = "DMS_WEBCRM_GSDC_LIST1";

                    // The where clause refers to @ID, which is the name set as the parent-record
                    // parameter, so those two strings must stay equal.
                    lDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDCLADOC_UID";

                    lDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";

                    lDatalistDefinition.TELNEREXOffsetWhereClause = "ID_CLASSE = @ID";

                    // Add and delete follow the same role check that TELNEREXOnValidateForCreate
                    // and TELNEREXOnValidateForDelete apply to this list. Edit is always shown.
                    lDatalistDefinition.TELNEREXShowAddButton = Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session,"CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");

                    lDatalistDefinition.TELNEREXShowDeleteButton = Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");

                    lDatalistDefinition.TELNEREXShowEditButton = true;

                    lDatalistDefinition.TELNEREXSelectLastRowAfterInitialize = false;

                    lDatalistDefinition.TELNEREXPageLength = 20;

                    lDatalistDefinition.TELNEREXTargetFormName = "DMS_GSDC";

                    lDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(GSDC);

                    lDatalistDefinition.TELNEREXOnFormattingRowFunction = new DatalistDefinition.TELNEREXOnFormattingRowFunctionHandler(myDatalistDefinition_GSDC_TELNEREXOnFormattingRowFunction);


                     break;
            }

            return lDatalistDefinition;
        }


        /// <summary>
        /// Replaces cell 5 of a GSDC row with a link that opens the main document file when
        /// ID_FPTR_DOC_PRINCIPALE is set. When that column is DBNull, the cell is left as it was.
        /// </summary>
        public void myDatalistDefinition_GSDC_TELNEREXOnFormattingRowFunction(DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow)
        {

            string lID_FPTR_DOC_PRINCIPALE = null;

            if (theDataRow["ID_FPTR_DOC_PRINCIPALE"] != System.DBNull.Value)
            {
                lID_FPTR_DOC_PRINCIPALE = theDataRow["ID_FPTR_DOC_PRINCIPALE"].ToString();
            }

            if (lID_FPTR_DOC_PRINCIPALE != null)
            {
                string lNOME_FILE_DOC_PRINCIPALE = theDataRow["NOME_FILE_DOC_PRINCIPALE"].ToString();
                // The id sits inside a single-quoted JavaScript string inside an onclick
                // attribute, so it is escaped for JavaScript first and for the HTML attribute
                // second. For example, an id a'b becomes a\'b and then a\&#39;b, which the browser
                // decodes back to a\'b before running the script.
                string lIdScript = HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(lID_FPTR_DOC_PRINCIPALE));
                // The URL is relative, so it resolves against the current page's path. The id is
                // also the window name, so opening the same file again reuses the same browser
                // window. The file name is HTML-encoded as the link text.
                theRow[5] = "<a href=\"#\" onclick=\"window.open('TELNEREXOpenFile/" + lIdScript + "', '" + lIdScript + "');\">" + HttpUtility.HtmlEncode(lNOME_FILE_DOC_PRINCIPALE) + "</a>";

            }
        }

        #region TELNEREXOnValidate
        /// <summary>
        /// TITLP_datalist create is checked against CRM_ADMIN and CRM_DMSMANAGER, and
        /// GSDC_datalist1 create also admits CRM_DMSEDITOR. CLDCT_datalist create is never allowed,
        /// and any other list falls back to the base rule.
        /// </summary>
        protected override bool TELNEREXOnValidateForCreate(DatalistDefinition theDatalistDefinition)
        {
            switch (theDatalistDefinition.TELNEREXName)
            {
                case "TITLP_datalist":
                    return Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER");
                case "CLDCT_datalist":
                    return false;
                case "GSDC_datalist1":
                    return Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
            }

            return base.TELNEREXOnValidateForCreate(theDatalistDefinition);
        }

        /// <summary>
        /// GSDC_datalist1 is absent from this switch and from the update and list switches, so
        /// those checks for it use the base rule. CLDCT_datalist read always returns false,
        /// although listing it is allowed for four roles.
        /// </summary>
        protected override bool TELNEREXOnValidateForRead(string theDataListName)
        {
            switch (theDataListName)
            {
                case "TITLP_datalist":
                    return Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
                case "CLDCT_datalist":
                    return false;
            }

            return base.TELNEREXOnValidateForRead(theDataListName);
        }

        protected override bool TELNEREXOnValidateForUpdate(DatalistDefinition theDatalistDefinition)
        {
            switch (theDatalistDefinition.TELNEREXName)
            {
                case "TITLP_datalist":
                    return Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER");
                case "CLDCT_datalist":
                    return false;
                
            }

            return base.TELNEREXOnValidateForUpdate(theDatalistDefinition);
        }

        protected override bool TELNEREXOnValidateForDelete(DatalistDefinition theDatalistDefinition)
        {
            switch (theDatalistDefinition.TELNEREXName)
            {
                case "TITLP_datalist":
                    return Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER");
                case "CLDCT_datalist":
                    return false;
                case "GSDC_datalist1":
                    return Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR");
            }

            return base.TELNEREXOnValidateForDelete(theDatalistDefinition);
        }

        /// <summary>
        /// Listing is the widest right: both lists admit CRM_DMSREADER as well.
        /// </summary>
        protected override bool TELNEREXOnValidateForList(string theDataListName)
        {
            switch (theDataListName)
            {
                case "TITLP_datalist":
                    return Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR,CRM_DMSREADER");
                case "CLDCT_datalist":
                    return Beltevan.SDK.Web.Platform.Portal.SessionManager.HasAtLeastARoleCode(this.Session, "CRM_ADMIN,CRM_DMSMANAGER,CRM_DMSEDITOR,CRM_DMSREADER");
            }

            return base.TELNEREXOnValidateForList(theDataListName);
        }
        #endregion
    }
}
