/*
 * Runs the FPIM form: a title callback, a formatting callback, a lookup view for the CVOCID___UID
 * link field, and the "datalist_fpic" list. That list shows the FPIC records whose IDFPIM___UID
 * equals the current FPIM's id and opens them in the CNT_FPIC form. While RequireCreate() is true
 * and FPRGID_UID is set, the formatting callback prefills two amount fields from
 * ImportiImputabili.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.Mvc;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Client;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Web.Platform.Json;

namespace Beltevan.WEB.CRM.Controllers
{
    public class CNT_FPIMController : ControllerFormBase
    {
        public ActionResult CNT_FPIM()
        {
            return View();
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition myFormDefinition = new FormDefinition();
            myFormDefinition.TELNEREXEntityType = typeof(FPIM);
            myFormDefinition.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction;
			myFormDefinition.TELNEREXOnFormattingBoundFieldsFunction = myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction;

			return myFormDefinition;

        }
        /// <summary>
        /// Only CVOCID___UID gets a link definition, and it has no parameter callback, so
        /// CNT_CVOC_LOOKUP1 is browsed with no parameters set here.
        /// </summary>
        protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            LinkFieldDefinition myLinkField = null;
            if (theFieldName == TAB_FPIM_IMPUTAZV.CVOCID___UID.FieldName)
            {
                myLinkField = new LinkFieldDefinition();
                myLinkField.TELNEREXDatalistDefinition.MSTDBViewName = "CNT_CVOC_LOOKUP1";
            }

            return myLinkField;
        }
        
        public string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            if (theBoundEntity.RequireCreate())
            {
                return "Nuova Imputazione Voce di Costo";
            }
            else
            {
                FPIM oImputazioneVoceCosto = (FPIM)theBoundEntity;
                return "Imputazione Voce di Costo";
            }
                
        }
        /// <summary>
        /// Only an exact, case-sensitive "datalist_fpic" gets a definition; any other name gets
        /// null.
        /// </summary>
        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
        {
            DatalistDefinition myDatalist = null;
            
            if (theDataListName == "datalist_fpic")
            {
                myDatalist = new DatalistDefinition();
                // The parent record id is bound to @ID and used in the offset filter. For example,
                // parent "P" lists the FPIC rows whose IDFPIM___UID is "P". IDFPIM___UID is also
                // named as the parent field on the target form.
                myDatalist.MSTDBViewName = "CNT_FPIM_FPIC_LIST";
                myDatalist.TELNEREXTargetFormName = "CNT_FPIC";
                myDatalist.TELNEREXTargetFormParentFieldName = TAB_FPIC_IMPUTAZC.IDFPIM___UID.FieldName;
                myDatalist.TELNEREXParentRecordIdParameterName = "@ID";
                myDatalist.TELNEREXOffsetWhereClause = TAB_FPIC_IMPUTAZC.IDFPIM___UID.FieldName + " = @ID";
                
            }
            return myDatalist;
        }

        /// <summary>
        /// Leaves records untouched unless RequireCreate() is true and FPRGID_UID is non-null.
        /// </summary>
        public void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<formField> theFormFields)
        {

            FPIM oFatturaArticoloMov = (FPIM)theBoundEntity;
            if (!oFatturaArticoloMov.RequireCreate())
            {
                return;
            }
            if (oFatturaArticoloMov.FPRGID_UID != null)
            {
                decimal decImponibile; decimal decIva;
                ErrorMessage oErrMsg = null;
                // A single call returns both amounts; if it fails, ErrorMessageException is thrown
                // and no field changes.
                if (!oFatturaArticoloMov.ImportiImputabili(out decImponibile, out decIva, out oErrMsg))
                {
                    throw new ErrorMessageException(oErrMsg);
                }
                FieldRuleNumeric oNumericFieldRule = new FieldRuleNumeric("IMP");
                // Both amounts use the "IMP" numeric rule. IMPONIBI_IMP gets the first amount and
                // IVA______IMP the second; fields with other names keep their values.
                foreach (formField fld in theFormFields)
                {
                    switch (fld.boundFieldName)
                    {
                        case TAB_FPIM_IMPUTAZV.IMPONIBI_IMP.FieldName:
                            {
                                fld.value = BindingFigures.GetTextFromTypedValue(decImponibile, oNumericFieldRule);
                            }
                            break;
                        case TAB_FPIM_IMPUTAZV.IVA______IMP.FieldName:
                            {
                                fld.value = BindingFigures.GetTextFromTypedValue(decIva, oNumericFieldRule);
                            }
                            break;
                    }
                }
            }
        }
    }

}
