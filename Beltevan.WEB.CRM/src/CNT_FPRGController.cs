/*
 * Configures the web form for an FPRG row that belongs to an FPAS document. The overridden
 * TELNEREXOnRetrieve* methods return the form, combo, button and datalist definitions, and the
 * delegates registered in them are the handlers that later run against the bound FPRG. The form
 * title and the FPST datalist both read the parent FPAS and pick their text or view from its
 * TIPODOCM_TXC code. The field and button formatting handlers each read the PARM value
 * CNT_INIBISCI_IMPUTAZIONE_RIGHE_FATTURA_PASSIVA, and when it is TRUE they hide the two allocation
 * amounts and the CMD_IMPOSTAIMPUTAZIONIVDC button. Clicking that button runs the entity's
 * allocation method and returns a result flagged with reloadForm.
 */
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.Mvc;

namespace Beltevan.WEB.CRM.Controllers
{
    public class CNT_FPRGController : ControllerFormBase
    {
        /// <summary>
        /// Returns the default view. All form behaviour comes from the overridden definition
        /// methods below.
        /// </summary>
        public ActionResult CNT_FPRG()
        {
            return View();
        }

        /// <summary>
        /// Builds the form definition; the only custom button declared here is
        /// CMD_IMPOSTAIMPUTAZIONIVDC, so TELNEREXOnRetrieveButtonDefinition answers for that name alone.
        /// </summary>
        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition myFormDefinition1 = new FormDefinition();
            // Every handler below casts theBoundEntity to FPRG, and that cast relies on this
            // entity type.
            myFormDefinition1.TELNEREXEntityType                     = typeof(FPRG);
            myFormDefinition1.TELNEREXOnRetrieveFormTitleFunction    = new FormDefinition.TELNEREXOnRetrieveFormTitleFunctionHandler(myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction) ;
            myFormDefinition1.TELNEREXOnFormattingBoundFieldsFunction= new FormDefinition.TELNEREXOnFormattingBoundFieldsFunctionHandler(myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction);
            myFormDefinition1.TELNEREXOnFormattingButtonFunction     = new FormDefinition.TELNEREXOnFormattingButtonFunctionHandler(myFormDefinition1_TELNEREXOnFormattingButtonFunction);
            
            // TELNEREXOnRetrieveButtonDefinition and the button formatting handler both compare
            // against this exact string, so a rename must change all three places.
            myFormDefinition1.TELNEREXButtonDeclarations.Add("CMD_IMPOSTAIMPUTAZIONIVDC");

            return myFormDefinition1;
        }

        /// <summary>
        /// Returns a definition only for NATURALN_TXC and CODICIVA_TXG. Any other field name gets
        /// null.
        /// </summary>
        protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
        {
            ComboFieldDefinition myComboFieldDefinition = null;

            // Prepara la combo box desiderata
            switch (theFieldName)
            {
                case "NATURALN_TXC":
                    myComboFieldDefinition = new ComboFieldDefinition();
                    // The values come from the bound FPRG through the UIGetListaNaturaBeniServizi
                    // wrapper below, not from a bound entity type.
                    myComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = new ComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunctionHandler(UIGetListaNaturaBeniServizi);
                    break;

                case "CODICIVA_TXG":
                    myComboFieldDefinition = new ComboFieldDefinition();
                    myComboFieldDefinition.TELNEREXBoundEntityType                = typeof(FACI);
                    myComboFieldDefinition.TELNEREXBoundEntityDisplayFieldName    = "CODIVA___TXG";
                    myComboFieldDefinition.TELNEREXBoundEntityOrderType           = ComboFieldDefinition.OrderTypes.ByText;
                    // Because the display text is used as the value, the field holds the VAT code
                    // text itself, which is what GetInfoCodiceIva passes to UIFromCodice.
                    myComboFieldDefinition.TELNEREXBoundEntityUseDisplayFieldAsValue = true;
                    // After each change, GetInfoCodiceIva returns the description and the rate
                    // text for the chosen code.
                    myComboFieldDefinition.TELNEREXAfterValueChange              += new FieldDefinitionBase.TELNEREXAfterValueChangeEventHandler(GetInfoCodiceIva);
                    break;
            }
            
            return myComboFieldDefinition;
        }

        protected override ButtonDefinition TELNEREXOnRetrieveButtonDefinition(string theButtonName, string theOwnerEntityId, string theEntityId, string theCustomData)
        {
            ButtonDefinition myButtonDefinition = null;
            
            if (theButtonName == "CMD_IMPOSTAIMPUTAZIONIVDC")
            {
                myButtonDefinition = new ButtonDefinition();
                // Requires an existing entity. The button formatting handler likewise sets a
                // status only for rows where RequireCreate is false.
                myButtonDefinition.TELNEREXRequireExistingEntity       = true;
                myButtonDefinition.TELNEREXOnClickFunction = new ButtonDefinition.TELNEREXOnButtonClickFunctionHandler(myFormDefinition1_TELNEREXOnButtonClickFunction);
            }
            
            return myButtonDefinition;
        }

        // Le form OnRetrieve
        private string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            // A new row has no parent FPAS to read yet, so it gets a fixed title.
            if (theBoundEntity.RequireCreate())
            {
                return "Nuova Riga Fattura Passiva";
            }

            FPRG myFPRG = (FPRG)theBoundEntity;

            ErrorMessage    myErrorMessage = null;
            // Takes a fresh FPAS for this request's endpoint and the session's account. ID_RGD is
            // set from the row's FPASID_UID before Read so that the parent document is the one
            // loaded.
            FPAS            myFPAS     = (FPAS)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPAS), SessionManager.GetAccountId(Session)); 
            myFPAS.ID_RGD = myFPRG.FPASID_UID;
            // A failed read yields an empty title instead of an exception, unlike the datalist
            // code, which throws.
            if (!myFPAS.Read(out myErrorMessage))
            {
                return "";
            }

            DateTime? myDate = myFPAS.DATA_DTC;

            // Prepara stringa tipo documento
            string TipoDocumento = null;

            // Only TD01, TD02, TD04, TD07 and TD08 get a label. Any other code leaves the label
            // empty.
            switch(myFPAS.TIPODOCM_TXC)
            {
                case "TD01":
                    TipoDocumento = "Fattura passiva";
                    break;

                case "TD02":
                    TipoDocumento = "Acconto/anticipo su Fattura";
                    break;

                case "TD04":
                    TipoDocumento = "Nota di credito";
                    break;

                case "TD07":
                    TipoDocumento = "Fattura passiva semplificata";
                    break;

                case "TD08":
                    TipoDocumento = "Nota di credito semplificata";
                    break;

                default:
                    TipoDocumento = "";
                    break;
            }

            // For TD04 the title becomes "Riga Nota di credito". An unmapped code gives "Riga "
            // with a trailing space.
            return "Riga " + TipoDocumento ;
        }

        /// <summary>
        /// Sets the status and visibility of the two allocation amount fields. All other fields
        /// pass through the loop untouched.
        /// </summary>
        private void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<formField> theFormFields)
        {
            ErrorMessage    myErrorMessage  = null;
            string          myParmValue     = null;
            bool disattiva_imputaz_rif = false;

            // Verifica se la funzione è stata disattivata tramite param
            PARM  myPARM  = (PARM)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(PARM), SessionManager.GetAccountId(Session)); 
            // If the parameter cannot be read, formatting fails with an exception rather than
            // falling back to a default.
            if (!myPARM.GetValore("CNT_INIBISCI_IMPUTAZIONE_RIGHE_FATTURA_PASSIVA", out myParmValue, out myErrorMessage))
            {
                throw new ErrorMessageException(myErrorMessage);
            }
            // The comparison ignores case, so "true" or "True" also disables the feature. A null
            // or any other value leaves it enabled.
            if (myParmValue != null && myParmValue.ToUpper() == "TRUE")
            {
                disattiva_imputaz_rif = true;
            }

            FPRG myFPRG = (FPRG)theBoundEntity;

            // Both amounts are read once before the loop, and the field status depends only on
            // these bound values.
            decimal ImportoImputazioniVDC = myFPRG.IMDAIMPU_IMP ;
            decimal ImportoRigaFatturaPassiva = myFPRG.IMPUORDN_IMP;

            foreach (formField FormField in theFormFields)
            {
                switch (FormField.boundFieldName)
                {
                    case "IMDAIMPU_IMP":
                        // Any positive amount is flagged as a warning, while zero and negative
                        // values both show as success. For example, 25.00 gives warning and 0
                        // gives success.
                        if (ImportoImputazioniVDC > decimal.Zero)
                        {   
                            FormField.status = "warning";
                        }
                        else
                        {
                            FormField.status = "success";
                        }
                        // The field is hidden whenever the parameter is TRUE, whatever status was
                        // just set.
                        FormField.visible = !disattiva_imputaz_rif;
                        break;

                    case "IMPUORDN_IMP":
                        // Same rule as IMDAIMPU_IMP: a positive amount gives warning, zero or
                        // negative gives success.
                        if (ImportoRigaFatturaPassiva > decimal.Zero)
                        {   
                            FormField.status = "warning";
                        }
                        else
                        {
                            FormField.status = "success";
                        }
                        FormField.visible = !disattiva_imputaz_rif;
                        break;
                }
            }   
        }




        /// <summary>
        /// Maps each datalist name to a view and the parent-key column it filters on. Unknown names
        /// return null.
        /// </summary>
        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
        {
            DatalistDefinition myDatalistDefinition = null;
            
            switch (theDataListName)
            {
                case "datalist_fpim":
                    myDatalistDefinition = new DatalistDefinition();
                    myDatalistDefinition.MSTDBViewName = "CNT_FPRG_FPIM_LIST";
                    myDatalistDefinition.TELNEREXTargetFormName = "CNT_FPIM";
                    myDatalistDefinition.TELNEREXTargetFormParentFieldName = "FPRGID___UID";
                    myDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
                    // @ID is the name set as the parent record parameter, so this list is filtered
                    // to the FPIM rows whose FPRGID___UID equals theParentRecordId.
                    myDatalistDefinition.TELNEREXOffsetWhereClause = "FPRGID___UID = @ID";
                    break;

                case "datalist_fpio":
                    myDatalistDefinition = new DatalistDefinition();
                    myDatalistDefinition.MSTDBViewName = "CNT_FPRG_FPIO_LIST";
                    myDatalistDefinition.TELNEREXTargetFormName = "CNT_FPIO";
                    // FPIO rows point back through a different column, IDFPRG___UID, so both the
                    // parent field name and the where clause use that column.
                    myDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDFPRG___UID";
                    myDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
                    myDatalistDefinition.TELNEREXOffsetWhereClause = "IDFPRG___UID = @ID";
                    break;

                case "datalist_fpst":
                    myDatalistDefinition = new DatalistDefinition();
                    
                    myDatalistDefinition.TELNEREXTargetFormName = "CNT_FPST";
                    myDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
                    // Without a parent id, no view, parent field or where clause is set; only the
                    // target form and parameter name remain.
                    if (theParentRecordId != null && theParentRecordId != "")
                    {
                        ErrorMessage myErrorMessage = null;

                        // Prelevo FPRG
                        FPRG myFPRG = (FPRG)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPRG), SessionManager.GetAccountId(Session)); 
                        // The FPRG row and then its FPAS must both be loaded to learn the document
                        // type. A failed read of either one throws.
                        myFPRG.ID_RGD = theParentRecordId;
                        if (!myFPRG.Read(out myErrorMessage))
                        {
                            throw new ErrorMessageException(myErrorMessage);
                        }

                        // Prelevo FPAS
                        FPAS myFPAS = (FPAS)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPAS), SessionManager.GetAccountId(Session)); 
                        myFPAS.ID_RGD = myFPRG.FPASID_UID;
                        if (!myFPAS.Read(out myErrorMessage))
                        {
                            throw new ErrorMessageException(myErrorMessage);
                        }

                        // Caso fattura
                        if (myFPAS.TIPODOCM_TXC == "TD01")
                        {
                            myDatalistDefinition.MSTDBViewName = "CNT_FPRG_FPST_LIST1";
                            myDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDFPRG___UID";
                            myDatalistDefinition.TELNEREXOffsetWhereClause = "IDFPRG___UID = @ID";
                        }
                        // Caso nota di credito
                        else if (myFPAS.TIPODOCM_TXC == "TD04")
                        {
                            myDatalistDefinition.MSTDBViewName = "CNT_FPRG_FPST_LIST2";
                            myDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDFPRGRF_UID";
                            myDatalistDefinition.TELNEREXOffsetWhereClause = "IDFPRGRF_UID = @ID";
                        }
                    }
                    break;
            }
            return myDatalistDefinition;
        }

        /// <summary>
        /// Runs when CMD_IMPOSTAIMPUTAZIONIVDC is clicked on an existing FPRG.
        /// </summary>
        private bool myFormDefinition1_TELNEREXOnButtonClickFunction(BoundEntity theBoundEntity, out buttonResult theButtonResult, out ErrorMessage theErrorMessage)
        {
            FPRG myFPRG = (FPRG)theBoundEntity;

            // Crea i VDC tenendo conto di eventuali imputazioni già presenti
            if (!myFPRG.CreaImputazioniVociCostoDaImputazioniRigheOrdine((SqlTransaction)null, out theErrorMessage))
            {
                theButtonResult = null;
                return false;
            }

            theButtonResult = new buttonResult();
            // Sets reloadForm together with a success message. A false return above skips both.
            theButtonResult.reloadForm = true;
            theButtonResult.successMessage = "Operazione eseguita con successo";

            return true;
        }

        /// <summary>
        /// Sets the state and visibility of CMD_IMPOSTAIMPUTAZIONIVDC from the row's totals.
        /// </summary>
        private void myFormDefinition1_TELNEREXOnFormattingButtonFunction(BoundEntity theBoundEntity, List<formField> theFormFields, ref button theButton)
        {
            ErrorMessage    myErrorMessage  = null;
            string          myParmValue     = null;
            bool disattiva_imputaz_rif = false;

            // Verifica se la funzione è stata disattivata tramite param
            PARM  myPARM  = (PARM)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(PARM), SessionManager.GetAccountId(Session)); 
            // The parameter is read before the button name is checked, so a failed read throws for
            // any button passed to this handler.
            if (!myPARM.GetValore("CNT_INIBISCI_IMPUTAZIONE_RIGHE_FATTURA_PASSIVA", out myParmValue, out myErrorMessage))
            {
                throw new ErrorMessageException(myErrorMessage);
            }
            if (myParmValue != null && myParmValue.ToUpper() == "TRUE")
            {
                disattiva_imputaz_rif = true;
            }

            if (theButton.name == "CMD_IMPOSTAIMPUTAZIONIVDC")
            {
                FPRG myFPRG = (FPRG)theBoundEntity;

                // A row still to be created keeps its default state, and only its visibility is
                // set below.
                if (!myFPRG.RequireCreate())
                {
                    // With total = IMPONTOT_IMP + NONIMTOT_IMP + IVATOTAL_IMP, the button is
                    // disabled when the total is zero, when IMDAIMPU_IMP is zero, or when
                    // IMPUORDN_IMP already equals the total. For example, 80 + 0 + 20 = 100 with
                    // IMPUORDN_IMP = 100 disables it.
                    if (myFPRG.IMPONTOT_IMP + myFPRG.NONIMTOT_IMP + myFPRG.IVATOTAL_IMP == decimal.Zero
                        || myFPRG.IMDAIMPU_IMP == decimal.Zero 
                        || myFPRG.IMPUORDN_IMP == (myFPRG.IMPONTOT_IMP + myFPRG.NONIMTOT_IMP + myFPRG.IVATOTAL_IMP) )
                    {
                        theButton.disabled = true;
                    }
                    else if (myFPRG.IMDAIMPU_IMP == (myFPRG.IMPONTOT_IMP + myFPRG.NONIMTOT_IMP + myFPRG.IVATOTAL_IMP) )
                    {
                        // IMDAIMPU_IMP equal to the whole total, for example 100 of 100, sets the
                        // status to needed.
                        theButton.status = "needed";
                    }
                    else if (myFPRG.IMDAIMPU_IMP > decimal.Zero)
                    {
                        // A partial amount, for example IMDAIMPU_IMP 40 of 100 with IMPUORDN_IMP
                        // 60, gives recomended. A negative IMDAIMPU_IMP matches no branch and
                        // leaves the status unchanged.
                        theButton.status = "recomended";
                    }
                }
                // Visibility follows the parameter for both new and existing rows.
                theButton.visible = !disattiva_imputaz_rif;
            }
        }

        /// <summary>
        /// Adapts the bound FPRG's list method to the combo handler delegate. Any exception becomes
        /// an ErrorMessage, with both outputs null and a false return.
        /// </summary>
        private bool UIGetListaNaturaBeniServizi(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                FPRG myFPRG = (FPRG)theBoundEntity;
                return myFPRG.UIGetListaNaturaBeniServizi( theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }



        // Le form OnSomething
        private bool GetInfoCodiceIva(BoundEntity theBoundEntity, string theParentRecordId, string theCustomData, string theValue, object theClientData, out serverFieldData theServerFieldData, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Prepara la serverFieldData
                theServerFieldData = new serverFieldData();

                if (theValue != null && theValue != "")
                {
                    // Prelevo codice IVA
                    FACI myFACI = null;
                    // This FACI instance is used only to call UIFromCodice, which hands back the
                    // matching record in myFACI.
                    FACI myFACI1 = (FACI)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FACI), SessionManager.GetAccountId(Session));
                    // A lookup error is thrown and then caught below, which turns it into a false
                    // return with null data.
                    if(!myFACI1.UIFromCodice(theValue, out myFACI, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // An unknown code is not an error: the data is null, a message is set, and the
                    // method still returns true. A found code returns a two-element array holding
                    // the description and then the formatted rate.
                    if (myFACI == null)
                    {
                        theServerFieldData.data = null;
                        theServerFieldData.message = "Codice IVA non più supportato";
                    }
                    else
                    {
                        // Setta il risultato
                        theServerFieldData.data = new string[] { myFACI.DECSRIVA_TXG, myFACI.BindingFigures.GetTextFromFieldValue("ALIQIVA__ALI")};
                    }
                }
                else
                {
                    // A null or empty code returns two empty strings, the same shape as a found
                    // code, so both dependent values are blanked.
                    theServerFieldData.data = new string[] { "", ""} ;
                }

                // Imposta la risposta di funzionamento OK
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Imposta lo stato di errore
                theErrorMessage = new ErrorMessage(ex);
                // On any exception the data is dropped, so the caller gets only the error.
                theServerFieldData = null;
                return false;
            }
        }
    }
    
}
