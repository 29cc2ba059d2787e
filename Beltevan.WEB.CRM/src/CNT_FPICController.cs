/*
 * Runs the FPIC form. An FPIC record carries an IDFPIM_UID that points to an FPIM, and it has an
 * amount field. For the IDCNCO___UID link field the controller sets a lookup view, plus a callback
 * that binds @ID_IMPUTAZIONE_RIGA before browsing. That callback finds the parent FPIM, either
 * straight from the owner id or by first reading the current FPIC, and binds the FPIM id. While
 * RequireCreate() is true, the formatting callback prefills the amount with the result of
 * ImportoAttribuibile.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.Mvc;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Web.Platform.Json;

namespace Beltevan.WEB.CRM.Controllers
{
    public class CNT_FPICController : ControllerFormBase
    {
        public ActionResult CNT_FPIC()
        {
            return View();
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition myFormDefinition = new FormDefinition();
            myFormDefinition.TELNEREXEntityType = typeof(FPIC);
            myFormDefinition.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction;
			myFormDefinition.TELNEREXOnFormattingBoundFieldsFunction = myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction;

			return myFormDefinition;

        }
        /// <summary>
        /// Only IDCNCO___UID gets a link definition; any other field name gets null. The view
        /// CNT_CNCO_GES_LOOKUP1 takes its parameters from the callback set here.
        /// </summary>
        protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            LinkFieldDefinition myLinkField = null;
            if (theFieldName == TAB_FPIC_IMPUTAZC.IDCNCO___UID.FieldName)
            {
                myLinkField = new LinkFieldDefinition();
                myLinkField.TELNEREXDatalistDefinition.MSTDBViewName = "CNT_CNCO_GES_LOOKUP1";
                myLinkField.TELNEREXOnRetrieveParametersBeforeBrowseFunction = LinkFieldDefinition1_TELNEREXOnRetrieveParametersBeforeBrowse;
            }

            return myLinkField;
        }
        
        /// <summary>
        /// The title depends only on RequireCreate(): the "Nuova" wording when it returns true, the
        /// plain wording otherwise.
        /// </summary>
        public string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            if (theBoundEntity.RequireCreate())
            {
                return "Nuova Attribuzione Centro di Costo";
            }
            else
            {
                FPIC oImputazioneCentroCosto = (FPIC)theBoundEntity;
                return "Attribuzione Centro di Costo";
            }
                
        }
       



        public bool LinkFieldDefinition1_TELNEREXOnRetrieveParametersBeforeBrowse(string theOwnerEntityId, string theEntityId, out List<SqlParameter> theParameters, out ErrorMessage theErrorMessage)
        {
            theParameters = new List<SqlParameter>();

            // Null and "" both count as empty. With neither id set, no FPIM can be found, so a new
            // GUID fills the parameter instead of a stored id.
            if ((theOwnerEntityId == null || theOwnerEntityId == "") && (theEntityId == null || theEntityId == ""))
            {
                theParameters.Add(new SqlParameter("@ID_IMPUTAZIONE_RIGA", Guid.NewGuid().ToString()));
            }
            else
            {
                // Each entity comes from Endpoints, keyed by the request's endpoint name and the
                // session account.
                FPIM oImputazioniFatturaPassiva = (FPIM)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPIM), SessionManager.GetAccountId(Session));
                // With no owner id, the current FPIC must be read before its parent FPIM key is
                // known. If both ids are set, the owner id wins.
                if (theOwnerEntityId == null || theOwnerEntityId == "")
                {
                    FPIC oFatturaPassivaImputazioneCostoCorrente = (FPIC)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPIC), SessionManager.GetAccountId(Session));
                    oFatturaPassivaImputazioneCostoCorrente.ID_RGD = theEntityId;
                    if (!oFatturaPassivaImputazioneCostoCorrente.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    oImputazioniFatturaPassiva.ID_RGD = oFatturaPassivaImputazioneCostoCorrente.IDFPIM_UID;
                }
                else
                {
                    oImputazioniFatturaPassiva.ID_RGD = theOwnerEntityId;
                }
                // The FPIM must read successfully before it is used. For example, owner id "A"
                // binds "A" once the read succeeds.
                if (!oImputazioniFatturaPassiva.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                theParameters.Add(new SqlParameter("@ID_IMPUTAZIONE_RIGA", oImputazioniFatturaPassiva.ID_RGD));

            }
            // Reached only after both branches succeed; every failure has already thrown.
            theErrorMessage = null;
            return true;
        }
        /// <summary>
        /// Acts only when RequireCreate() is true and IDFPIM_UID is set. It then puts the amount
        /// from ImportoAttribuibile, formatted with the "IMP" numeric rule, into the IMPORTO__IMP
        /// field. A failure throws ErrorMessageException.
        /// </summary>
        public void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<formField> theFormFields)
        {

            FPIC oAtribuzioneCentroCosto = (FPIC)theBoundEntity;
            if (!oAtribuzioneCentroCosto.RequireCreate())
            {
                return;
            }
            if (oAtribuzioneCentroCosto.IDFPIM_UID != null)
            {
                decimal decResiduo;
                ErrorMessage oErrMsg = null;
                if (!oAtribuzioneCentroCosto.ImportoAttribuibile(out decResiduo, out oErrMsg))
                {
                    throw new ErrorMessageException(oErrMsg);
                }
                FieldRuleNumeric oNumericFieldRule = new FieldRuleNumeric("IMP");
                // Only the field whose bound name matches is overwritten; if the list has no such
                // field, nothing changes.
                foreach (formField fld in theFormFields)
                {
                    switch (fld.boundFieldName)
                    {
                        case TAB_FPIC_IMPUTAZC.IMPORTO__IMP.FieldName:
                            {
                                fld.value = BindingFigures.GetTextFromTypedValue(decResiduo, oNumericFieldRule);
                            }
                            break;
                    }
                }
            }
        }
    }

}
