/*
 * Runs the FPIO form: a title callback, a formatting callback, and the IDORRGAC_UID link field
 * with a lookup view, a target form and a parameter callback. Before browsing, that callback
 * follows a chain of reads: FPIO (when needed), then FPRG, then FPAS. It binds the FPAS's
 * FORNID_UID as @ID_FORNITORE. While RequireCreate() is true, the formatting callback prefills an
 * amount from ImportoImputabile.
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
    public class CNT_FPIOController : ControllerFormBase
    {
        public ActionResult CNT_FPIO()
        {
            return View();
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition myFormDefinition = new FormDefinition();
            myFormDefinition.TELNEREXEntityType = typeof(FPIO);
            myFormDefinition.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction;
			myFormDefinition.TELNEREXOnFormattingBoundFieldsFunction = myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction;

			return myFormDefinition;

        }
        /// <summary>
        /// Only IDORRGAC_UID gets a link definition; any other field name gets null. It browses
        /// CNT_ORRG_ACQ_LOOKUP1, names ACQ_ORRG as the target form, and takes its parameters from
        /// the callback below.
        /// </summary>
        protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            LinkFieldDefinition myLinkField = null;
            if (theFieldName == TAB_FPIO_IMPUTAZO.IDORRGAC_UID.FieldName)
            {
                myLinkField = new LinkFieldDefinition();
                myLinkField.TELNEREXDatalistDefinition.MSTDBViewName = "CNT_ORRG_ACQ_LOOKUP1";
                myLinkField.TELNEREXTargetFormName = "ACQ_ORRG";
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
                return "Nuova Imputazione Ordine di Acquisto";
            }
            else
            {
                FPIO oImputazioneOrdineAcquisto = (FPIO)theBoundEntity;
                return "Imputazione Ordine di Acquisto";
            }
                
        }
       



        public bool LinkFieldDefinition1_TELNEREXOnRetrieveParametersBeforeBrowse(string theOwnerEntityId, string theEntityId, out List<SqlParameter> theParameters, out ErrorMessage theErrorMessage)
        {
            theParameters = new List<SqlParameter>();

            // Null and "" both count as empty. With neither id set, there is no record to start
            // the chain from, so a new random GUID is bound instead.
            if ((theOwnerEntityId == null || theOwnerEntityId == "") && (theEntityId == null || theEntityId == ""))
            {
                theParameters.Add(new SqlParameter("@ID_FORNITORE", Guid.NewGuid().ToString()));
            }
            else
            {
                FPRG oImputazioniOrdinePassivo = (FPRG)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPRG), SessionManager.GetAccountId(Session));
                FPAS oAnagraficaReparto;
                // When both ids are set, the owner id takes priority as the FPRG key and no FPIO
                // is read.
                if (theOwnerEntityId != null && theOwnerEntityId != "")
                {
                    oImputazioniOrdinePassivo.ID_RGD = theOwnerEntityId;
                }
                else
                {
                    // With only an entity id, that FPIO is read so its IDFPRG_UID can serve as the
                    // FPRG key.
                    FPIO oReparto = (FPIO)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPIO), SessionManager.GetAccountId(Session));
                    oReparto.ID_RGD = theEntityId;
                    if (!oReparto.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    oImputazioniOrdinePassivo.ID_RGD = oReparto.IDFPRG_UID;
                }
                if (!oImputazioniOrdinePassivo.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The order matters: FPAS is keyed by FPASID_UID, which is only filled once the
                // FPRG read succeeds. For example, owner "R" reads FPRG "R", then the FPAS it
                // points to, then binds that FPAS's FORNID_UID.
                oAnagraficaReparto = (FPAS)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPAS), SessionManager.GetAccountId(Session));
                oAnagraficaReparto.ID_RGD = oImputazioniOrdinePassivo.FPASID_UID;
                if (!oAnagraficaReparto.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                theParameters.Add(new SqlParameter("@ID_FORNITORE", oAnagraficaReparto.FORNID_UID));
            }
            theErrorMessage = null;
            return true;
        }
        /// <summary>
        /// Acts only when RequireCreate() is true and IDFPRG_UID is set. It gets one amount from
        /// ImportoImputabile and throws ErrorMessageException if that fails.
        /// </summary>
        public void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<formField> theFormFields)
        {

            FPIO oAtribuzioneCentroCosto = (FPIO)theBoundEntity;
            if (!oAtribuzioneCentroCosto.RequireCreate())
            {
                return;
            }
            if (oAtribuzioneCentroCosto.IDFPRG_UID != null)
            {
                decimal decResiduo;
                ErrorMessage oErrMsg = null;
                if (!oAtribuzioneCentroCosto.ImportoImputabile(out decResiduo, out oErrMsg))
                {
                    throw new ErrorMessageException(oErrMsg);
                }
                FieldRuleNumeric oNumericFieldRule = new FieldRuleNumeric("IMP");
                // The amount, formatted with the "IMP" numeric rule, goes only into the field
                // whose bound name equals TAB_FPIC_IMPUTAZC.IMPORTO__IMP.FieldName; every other
                // field is left as it is.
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
