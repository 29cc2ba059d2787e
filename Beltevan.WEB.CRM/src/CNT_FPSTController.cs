/*
 * Configures the web form for an FPST record, which links to an FPRG row through one of two link
 * fields. IDFPRG___UID is looked up through CNT_FPST_LOOKUP1 and IDFPRGRF_UID through
 * CNT_FPST_LOOKUP2, and both open CNT_FPRG. These are the same columns the FPRG form filters its
 * FPST datalist on: IDFPRG___UID for TD01 documents and IDFPRGRF_UID for TD04. When either link
 * changes, its handler asks a fresh FPST entity for six amounts of the chosen row and returns them
 * as formatted text in a fixed order. The two handlers differ only in the entity method they call.
 */
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using System;
using System.Data.SqlClient;
using System.Web.Mvc;

namespace Beltevan.WEB.CRM.Controllers
{
    public class CNT_FPSTController : ControllerFormBase
    {
        public ActionResult CNT_FPST()
        {
            return View();
        }

        /// <summary>
        /// Only a title handler is registered here; the link fields come from
        /// TELNEREXOnRetrieveLinkFieldDefinition.
        /// </summary>
        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition myFormDefinition1 = new FormDefinition();
            myFormDefinition1.TELNEREXEntityType                     = typeof(FPST);
            myFormDefinition1.TELNEREXOnRetrieveFormTitleFunction    = new FormDefinition.TELNEREXOnRetrieveFormTitleFunctionHandler(myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction) ;

            return myFormDefinition1;
        }

        /// <summary>
        /// Returns a definition only for the two FPRG link fields. Other names return null.
        /// </summary>
        protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            LinkFieldDefinition myLinkFieldDefinition = null;

            // Prepara il campo link desiderato
            switch (theFieldName)

            {
                case "IDFPRG___UID":
                    myLinkFieldDefinition = new LinkFieldDefinition();
                    myLinkFieldDefinition.TELNEREXDatalistDefinition.MSTDBViewName = "CNT_FPST_LOOKUP1";
                    myLinkFieldDefinition.TELNEREXTargetFormName                   = "CNT_FPRG";
                    // After an FPRG row is picked, GetImportiRigaFatturaPassiva supplies its
                    // amounts.
                    myLinkFieldDefinition.TELNEREXAfterValueChange              += new FieldDefinitionBase.TELNEREXAfterValueChangeEventHandler(GetImportiRigaFatturaPassiva);
                    break;

                case "IDFPRGRF_UID":
                    myLinkFieldDefinition = new LinkFieldDefinition();
                    myLinkFieldDefinition.TELNEREXDatalistDefinition.MSTDBViewName = "CNT_FPST_LOOKUP2";
                    myLinkFieldDefinition.TELNEREXTargetFormName                   = "CNT_FPRG";
                    // The credit-note link has its own lookup view and handler,
                    // GetImportiRigaNotaCreditoPassiva, while still opening the same CNT_FPRG
                    // form.
                    myLinkFieldDefinition.TELNEREXAfterValueChange              += new FieldDefinitionBase.TELNEREXAfterValueChangeEventHandler(GetImportiRigaNotaCreditoPassiva);
                    break;
            }
            
            return myLinkFieldDefinition;
        }   

        // Le form OnRetrieve
        public string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            // Both titles are fixed strings, and the stored record is not read.
            if (theBoundEntity.RequireCreate())
            {
                return "Nuovo Storno Riga Fattura passiva/Nota di credito";
            }

            FPST myFPST = (FPST)theBoundEntity;

            return "Storno Riga Fattura passiva/Nota di credito";
        }

        private bool GetImportiRigaFatturaPassiva(BoundEntity theBoundEntity, string theParentRecordId, string theCustomData, string theValue, object theClientData, out serverFieldData theServerFieldData, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Prepara la serverFieldData
                theServerFieldData = new serverFieldData();

                if (theValue != null && theValue != "")
                {
                    // Prelevo dati fattura passiva
                    FPST myItemForm = (FPST)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPST), SessionManager.GetAccountId(Session)); 
                                                         
                    // Uses a fresh FPST from the request's endpoint and the session's account
                    // rather than theBoundEntity. The lookup takes the chosen id from theValue.
                    decimal myIMPONTOT_IMP_FP, myNONIMTOT_IMP_FP, myIVATOTAL_IMP_FP, myTOTAIMPO_IMP_FP, myIMDARESI_IMP_FP, myIVADARESI_IMP_FP;
                    // A failed lookup is thrown and caught below, which turns it into a false
                    // return with null data.
                    if (!myItemForm.UIGetImportiRigaFatturaPassiva(theValue, out myIMPONTOT_IMP_FP, out myNONIMTOT_IMP_FP, out myIVATOTAL_IMP_FP, out myTOTAIMPO_IMP_FP, out myIMDARESI_IMP_FP, out myIVADARESI_IMP_FP, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // A single rule instance formats all six amounts. The positions in the array
                    // are fixed in the order IMPONTOT, NONIMTOT, IVATOTAL, TOTAIMPO, IMDARESI,
                    // IVADARESI, so reordering changes which value lands in each slot.
                    FieldRuleNumeric myFieldRuleNumeric = new FieldRuleNumeric("IMP", 0);
                    
                    // Setta il risultato
                    theServerFieldData.data = new string[] 
                    {    BindingFigures.GetTextFromTypedValue(myIMPONTOT_IMP_FP, myFieldRuleNumeric),
                         BindingFigures.GetTextFromTypedValue(myNONIMTOT_IMP_FP, myFieldRuleNumeric),
                         BindingFigures.GetTextFromTypedValue(myIVATOTAL_IMP_FP, myFieldRuleNumeric),
                         BindingFigures.GetTextFromTypedValue(myTOTAIMPO_IMP_FP, myFieldRuleNumeric),
                         BindingFigures.GetTextFromTypedValue(myIMDARESI_IMP_FP, myFieldRuleNumeric),
                         BindingFigures.GetTextFromTypedValue(myIVADARESI_IMP_FP, myFieldRuleNumeric)
                    };

                }
                else
                {
                    // A null or empty link returns six empty strings, matching the length of the
                    // filled array, so every dependent value is blanked.
                    theServerFieldData.data = new string[] { "", "", "", "", "", "" };
                }

                // Imposta la risposta di funzionamento OK
                theErrorMessage = null;
                // Returns true for both the filled and the cleared result.
                return true;
            }
            catch (Exception ex)
            {
                // Imposta lo stato di errore
                theErrorMessage = new ErrorMessage(ex);
                // Any exception, including the rethrown lookup error, ends here with null data and
                // a false return.
                theServerFieldData = null;
                return false;
            }
        }

        // Le form OnSomething
        private bool GetImportiRigaNotaCreditoPassiva(BoundEntity theBoundEntity, string theParentRecordId, string theCustomData, string theValue, object theClientData, out serverFieldData theServerFieldData, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Prepara la serverFieldData
                theServerFieldData = new serverFieldData();

                if (theValue != null && theValue != "")
                {
                    // Prelevo dati nota di credito passiva
                    FPST myItemForm = (FPST)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPST), SessionManager.GetAccountId(Session)); 
                                                        
                    decimal myIMPONTOT_IMP_FP, myNONIMTOT_IMP_FP, myIVATOTAL_IMP_FP, myTOTAIMPO_IMP_FP, myIMDARESI_IMP_FP, myIVADARESI_IMP_FP;
                    // Same flow as GetImportiRigaFatturaPassiva, but the amounts come from
                    // UIGetImportiRigaNotaCreditoPassiva for the id chosen in IDFPRGRF_UID.
                    if (!myItemForm.UIGetImportiRigaNotaCreditoPassiva(theValue, out myIMPONTOT_IMP_FP, out myNONIMTOT_IMP_FP, out myIVATOTAL_IMP_FP, out myTOTAIMPO_IMP_FP, out myIMDARESI_IMP_FP, out myIVADARESI_IMP_FP, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Uses the same single rule and the same six-value order as the invoice
                    // handler, so both link fields return arrays of identical shape.
                    FieldRuleNumeric myFieldRuleNumeric = new FieldRuleNumeric("IMP", 0);
                    
                    // Setta il risultato
                    theServerFieldData.data = new string[] 
                    {    BindingFigures.GetTextFromTypedValue(myIMPONTOT_IMP_FP, myFieldRuleNumeric),
                         BindingFigures.GetTextFromTypedValue(myNONIMTOT_IMP_FP, myFieldRuleNumeric),
                         BindingFigures.GetTextFromTypedValue(myIVATOTAL_IMP_FP, myFieldRuleNumeric),
                         BindingFigures.GetTextFromTypedValue(myTOTAIMPO_IMP_FP, myFieldRuleNumeric),
                         BindingFigures.GetTextFromTypedValue(myIMDARESI_IMP_FP, myFieldRuleNumeric),
                         BindingFigures.GetTextFromTypedValue(myIVADARESI_IMP_FP, myFieldRuleNumeric)
                    };

                }
                else
                {
                    // A cleared link returns six empty strings, as in the invoice handler.
                    theServerFieldData.data = new string[] { "", "", "", "", "", "" };
                }

                // Imposta la risposta di funzionamento OK
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Imposta lo stato di errore
                theErrorMessage = new ErrorMessage(ex);
                // Errors end with null data and a false return, as in the invoice handler.
                theServerFieldData = null;
                return false;
            }
        }


    
  
    }
    
}
