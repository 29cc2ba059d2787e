/*
 * Drives the web form for an FPPG record by handing the platform definitions that it then calls
 * back into. The form definition ties together the title, the CMD_GENERAMODULO button, its
 * visibility rule and one computed PDF field. A child list of FPCC rows carries a button that
 * builds rows from the order. Lookup fields for invoice, order and payment are limited to one
 * supplier, and picking an invoice or a payment returns a suggested amount to the client. Errors
 * are raised as ErrorMessageException, except in the two amount callbacks, which catch them and
 * return false.
 */
using Beltevan.SDK.Core.Modules.ACQ.Classes;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using System;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.WEB.CRM.Controllers
{
    /// <summary>
    /// Form controller for FPPG records; the base class calls the TELNEREXOnRetrieve overrides
    /// below, and the callbacks they register run later on user actions.
    /// </summary>
    public class CNT_FPPGController : ControllerFormBase
    {
        /// <summary>
        /// Returns the default view; the form itself is built from the definitions below.
        /// </summary>
        public System.Web.Mvc.ActionResult CNT_FPPG()
        {
            return View();
        }

        #region Override di metodi ereditati da ControllerFormBase

        /// <summary>
        /// Called with the owner and entity ids, though neither is used; every request gets a new
        /// definition with the same callbacks and the single button declaration.
        /// </summary>
        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            //
            // Definire la FormDefinition di riferimento;
            //
            FormDefinition myFormDefinition = new FormDefinition();
            myFormDefinition.TELNEREXEntityType = typeof(FPPG);
            myFormDefinition.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition_TELNEREXOnRetrieveFormTitleFunction;
            myFormDefinition.TELNEREXOnFormattingButtonFunction = myFormDefinition_TELNEREXOnFormattingButtonFunction;
            myFormDefinition.TELNEREXOnRetrieveComputedFieldsFunction = myFormDefinition_TELNEREXOnRetrieveComputedFieldsFunction;

            // Declaring the name here is what makes the platform ask
            // TELNEREXOnRetrieveButtonDefinition for "CMD_GENERAMODULO" and run the formatting
            // callback for it.
            myFormDefinition.TELNEREXButtonDeclarations.Add("CMD_GENERAMODULO");
            return myFormDefinition;
        }


        /// <summary>
        /// Returns null for any button name other than CMD_GENERAMODULO.
        /// </summary>
        protected override ButtonDefinition TELNEREXOnRetrieveButtonDefinition(string theButtonName, string theOwnerEntityId, string theEntityId, string theCustomData)
        {
            //
            // Definire la ButtonDefinition di riferimento;
            //
            ButtonDefinition myButtonDefinition = null;
            switch (theButtonName)
            {
                case "CMD_GENERAMODULO":
                    myButtonDefinition = new ButtonDefinition();
                    // The form is saved first and a saved record is required, so the click handler
                    // always works on a stored FPPG and never on unsaved input.
                    myButtonDefinition.TELNEREXSaveFormBeforeExecution = true;
                    myButtonDefinition.TELNEREXRequireExistingEntity = true;
                    myButtonDefinition.TELNEREXOnClickFunction = myButtonDefinition1_TELNEREXOnButtonClickFunction;
                    break;
            }
            return myButtonDefinition;
        }

        /// <summary>
        /// Click handler for CMD_GENERAMODULO; the bound entity is cast to FPPG, so it must be one.
        /// </summary>
        public bool myButtonDefinition1_TELNEREXOnButtonClickFunction(BoundEntity theBoundEntity, out Beltevan.SDK.Web.Platform.Json.buttonResult theButtonResult, out ErrorMessage theErrorMessage)
        {
            FPPG l_FPPG = (FPPG)theBoundEntity;

            // The permission is checked again on click, through Multiplexer and the session; the
            // formatting callback only hides the button, and this check still stops a call that
            // reaches the server.
            if (!Multiplexer.TryValidate(Session, "CNT_GENERAMODULOINFOFATTURA", "SHOW"))
            {
                throw new ErrorMessageException(new ErrorMessage(new UnauthorizedAccessException("Operazione non consentita.")));
            }

            // Failures go out as exceptions, not as a false return, so the out button result is
            // never set on those paths.
            if (!l_FPPG.GeneraDocumentoContabFatturaPdf(null, out theErrorMessage))
            {
                throw new ErrorMessageException(theErrorMessage);
            }

            theButtonResult = new buttonResult();
            // Asks the client to reload the form so it shows what the generation changed,
            // including the computed PDF field.
            theButtonResult.reloadForm = true;
            theButtonResult.successMessage = "Modulo generato con successo.";

            return true;
        }

        /// <summary>
        /// Only "datalist_fpcc" is known; any other list name gets null.
        /// </summary>
        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
        {
            //
            // Definire la DatalistDefinition di riferimento per creare una lista in relazione con la pagina corrente;
            //
            DatalistDefinition myDatalistDefinition = null;
            switch (theDataListName)
            {
                case "datalist_fpcc":
                    myDatalistDefinition = new DatalistDefinition();
                    myDatalistDefinition.MSTDBViewName = "CNT_FPPG_FPCC_LIST";
                    myDatalistDefinition.TELNEREXTargetFormName = "CNT_FPCC";
                    myDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDRECO___UID";
                    myDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
                    // The list shows the view rows whose IDFPPG___UID equals @ID, and @ID is bound
                    // to the parent record id; the target form gets its parent link through
                    // IDRECO___UID.
                    myDatalistDefinition.TELNEREXOffsetWhereClause = "IDFPPG___UID = @ID";

                    DatalistButtonDefinition myDatalistButtonDefinition = new DatalistButtonDefinition();
                    myDatalistButtonDefinition.TELNEREXButtonName = "CREAIMPUTAZIONIDARDA";
                    myDatalistButtonDefinition.TELNEREXAllowMultipleSelectedRows = false;
                    // The definition is new on every call, so the handler is attached once per
                    // definition.
                    myDatalistButtonDefinition.TELNEREXDatalistButtonClick += new DatalistButtonDefinition.TELNEREXDatalistButtonClickEventHandler(CreaImputazioniDaRdA_TELNEREXDatalistButtonClick);
                    myDatalistButtonDefinition.TELNEREXRequireExistingParentEntity = true;
                    // As with the form button, the parent FPPG is saved and must exist before the
                    // handler runs, since the handler reads it.
                    myDatalistButtonDefinition.TELNEREXSaveParentFormBeforeExecution = true;
                    // Needs no selected row; the handler ignores theSelectedRows and works on the
                    // parent entity alone.
                    myDatalistButtonDefinition.TELNEREXRequireSelectedRow = false;
                    myDatalistButtonDefinition.TELNEREXToolTip = "Crea le imputazioni sui centri di costo a partire dall'RdA";
                    myDatalistButtonDefinition.TELNEREXIcon = "flash";
                    myDatalistDefinition.TELNEREXDatalistButtons.Add(myDatalistButtonDefinition);
                    break;
            }
            return myDatalistDefinition;
        }

        #endregion

        #region Metodi di gestione della form

        /// <summary>
        /// Runs while each button is formatted; only CMD_GENERAMODULO is touched, and every other
        /// button keeps its current state.
        /// </summary>
        private void myFormDefinition_TELNEREXOnFormattingButtonFunction(BoundEntity theBoundEntity, List<formField> theFormFields, ref button theButton)
        {
            if (theButton.name == "CMD_GENERAMODULO")
            {
                // Loads the session entity for the current endpoint and account and tests the same
                // permission pair used at click time; without it the button is hidden, not
                // disabled.
                if (!((Beltevan.SDK.Core.Modules.SEC.Classes.SESS)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(Beltevan.SDK.Core.Modules.SEC.Classes.SESS), SessionManager.GetAccountId(Session))).InstanceTryValidate("CNT_GENERAMODULOINFOFATTURA", "SHOW"))
                {
                    theButton.visible = false;
                }
            }

        }

        /// <summary>
        /// Always returns exactly one field, CUSTOM_PDFFATTURA, read-only; its value is an empty
        /// string unless a linked invoice has a DOCFILID_FLG value.
        /// </summary>
        public List<formField> myFormDefinition_TELNEREXOnRetrieveComputedFieldsFunction(BoundEntity theBoundEntity)
        {
            // Inizializzo la lista restituita dalla funzione
            var l_ListaRitorno = new List<formField>();

            // Rappresentazione del campo custom
            var l_CampoGestionePdfFattura = new formField
            {
                boundFieldName = "CUSTOM_PDFFATTURA",
                editable = false,
                value = ""
            };

            var l_FPPG = (FPPG) theBoundEntity;
            // With no linked invoice id no read is done and the field stays empty.
            if (l_FPPG.IDFPAS_UID != null)
            {
                ErrorMessage l_ErrorMessage = null;
                var l_FPAS = (FPAS) Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPAS), SessionManager.GetAccountId(Session));
                // The key is set before Read; a failed read throws, so one missing invoice aborts
                // the whole computed-field request.
                l_FPAS.ID_RGD = l_FPPG.IDFPAS_UID;
                if (!l_FPAS.Read(out l_ErrorMessage))
                {
                    throw new ErrorMessageException(l_ErrorMessage);
                }

                if (l_FPAS.DOCFILID_FLG != null)
                {
                    l_CampoGestionePdfFattura.value = l_FPAS.DOCFILID_FLG;
                }
            }

            l_ListaRitorno.Add(l_CampoGestionePdfFattura);
            return l_ListaRitorno;
        }

        /// <summary>
        /// theOwnerEntityId is used to find the supplier that limits the invoice and order lookups;
        /// IDOPAG___UID ignores it.
        /// </summary>
        protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            string l_FornitoreId = null;
            // The owner id is first read as an order, and if that fails as an invoice; the first
            // read that succeeds gives the supplier. If both fail, or the field is another one,
            // l_FornitoreId stays null.
            if ((theFieldName == "IDFPAS___UID" || theFieldName == "IDORDN___UID") && theOwnerEntityId != null && theOwnerEntityId != "")
            {
                ErrorMessage l_ErrorMessage = null;
                ORDN l_Ordine = (ORDN)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(ORDN), SessionManager.GetAccountId(Session));
                FPAS l_Fattura = (FPAS)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPAS), SessionManager.GetAccountId(Session));
                l_Ordine.ID_RGD = theOwnerEntityId;
                l_Fattura.ID_RGD = theOwnerEntityId;

                if (l_Ordine.Read(out l_ErrorMessage))
                {
                    l_FornitoreId = l_Ordine.IDFORN_UID;
                }
                else if (l_Fattura.Read(out l_ErrorMessage))
                {
                    l_FornitoreId = l_Fattura.FORNID_UID;
                }
            }

            LinkFieldDefinition myUserControlDefinition = null;
            switch (theFieldName)
            {
                case "IDFPAS___UID":
                    myUserControlDefinition = new LinkFieldDefinition();

                    myUserControlDefinition.TELNEREXDatalistDefinition.MSTDBViewName = "CNT_FPAS_QRY1";

                    myUserControlDefinition.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters = new System.Collections.SortedList();
                    // With no supplier, the parameter gets a freshly generated GUID instead of
                    // null, so it always has a value, and that value cannot match a real supplier
                    // id.
                    myUserControlDefinition.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_FORNITORE", (l_FornitoreId != null ? l_FornitoreId : Guid.NewGuid().ToString()));

                    myUserControlDefinition.TELNEREXTargetFormName = "CNT_FPAS";
                    // Picking an invoice triggers the suggested-amount callback for invoices.
                    myUserControlDefinition.TELNEREXAfterValueChange += GetImportoAssociatoConsigliatoFromFattura;
                    break;
                case "IDORDN___UID":
                    myUserControlDefinition = new LinkFieldDefinition();

                    myUserControlDefinition.TELNEREXDatalistDefinition.MSTDBViewName = "CNT_ORDN_ACQ_QRY1";

                    myUserControlDefinition.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters = new System.Collections.SortedList();
                    myUserControlDefinition.TELNEREXDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_FORNITORE", (l_FornitoreId != null ? l_FornitoreId : Guid.NewGuid().ToString()));

                    myUserControlDefinition.TELNEREXTargetFormName = "ACQ_ORDN";
                    break;
                case "IDOPAG___UID":
                    myUserControlDefinition = new LinkFieldDefinition();

                    myUserControlDefinition.TELNEREXDatalistDefinition.MSTDBViewName = "CNT_OPAG_ACQ_QRY1";
                    // The payment lookup has no supplier filter; it pages twelve rows at a time.
                    myUserControlDefinition.TELNEREXDatalistDefinition.TELNEREXPageLength = 12;

                    // Listing IDORDN___UID as a parent control ties this lookup to the order field
                    // on the page.
                    myUserControlDefinition.TELNEREXParentHtmlControls.Add("IDORDN___UID");

                    myUserControlDefinition.TELNEREXTargetFormName = "ACQ_OPAG";
                    // Picking a payment triggers the suggested-amount callback for payments.
                    myUserControlDefinition.TELNEREXAfterValueChange += GetImportoAssociatoConsigliatoFromPagamento;
                    break;
            }
            // Unknown field names give null.
            return myUserControlDefinition;
        }

        /// <summary>
        /// Fires after the invoice lookup changes; theValue is the chosen invoice key, and the
        /// first element of theClientData is used as the second key.
        /// </summary>
        private bool GetImportoAssociatoConsigliatoFromFattura(BoundEntity theBoundEntity, string theParentRecordId, string theCustomData, string theValue, object theClientData, out serverFieldData theServerFieldData, out ErrorMessage theErrorMessage)
        {
            try
            {
                theServerFieldData = new serverFieldData();
                // Defaults to "0", so an empty value or missing client data sends zero back, not
                // an error.
                theServerFieldData.data = new string[] { "0" };

                if (theClientData != null && theValue != null && theValue != "")
                {
                    //
                    // Lavoro su tipi fortemente tipizzati;
                    //
                    var l_logicalKeyRdA = (string)((object[])theClientData)[0];

                    //
                    // Calcolo l'importo associato consigliato
                    //
                    decimal l_ImportoAssociato = 0;
                    var l_FPPG = (FPPG)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPPG), SessionManager.GetAccountId(Session));
                    // The invoice key goes in the second position and the client value in the
                    // third; the payment callback passes the same two positions from the other
                    // side.
                    if (!l_FPPG.GetImportoAssociatoConsigliato(null, theValue, l_logicalKeyRdA, out l_ImportoAssociato, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    var myRule = new Beltevan.SDK.Core.Platform.Data.FieldRuleNumeric("IMP", 0);
                    // The decimal becomes text through a FieldRuleNumeric named "IMP", so the
                    // client receives it in the platform's numeric format.
                    theServerFieldData.data = new string[] { Beltevan.SDK.Core.Platform.Data.BindingFigures.GetTextFromTypedValue(l_ImportoAssociato, myRule)};
                }

                theErrorMessage = null;
                return true;
            }
            catch (System.Exception exc)
            {
                // Every exception, including the ErrorMessageException thrown above, becomes a
                // false return with a wrapped error message and null field data.
                theErrorMessage = (new ErrorMessage(exc));
                theServerFieldData = null;
                return false;
            }
        }

        /// <summary>
        /// Mirror of the invoice callback: theValue is the chosen payment key and the invoice key
        /// is read from the second element of theClientData, so that array needs at least two
        /// elements.
        /// </summary>
        private bool GetImportoAssociatoConsigliatoFromPagamento(BoundEntity theBoundEntity, string theParentRecordId, string theCustomData, string theValue, object theClientData, out serverFieldData theServerFieldData, out ErrorMessage theErrorMessage)
        {
            try
            {
                theServerFieldData = new serverFieldData();
                // Same "0" default as the invoice callback when there is no value or no client
                // data.
                theServerFieldData.data = new string[] { "0" };

                if (theClientData != null && theValue != null && theValue != "")
                {
                    //
                    // Lavoro su tipi fortemente tipizzati;
                    //
                    var l_logicalKeyFattura = (string)((object[])theClientData)[1];

                    //
                    // Calcolo l'importo associato consigliato
                    //
                    decimal l_ImportoAssociato = 0;
                    var l_FPPG = (FPPG)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FPPG), SessionManager.GetAccountId(Session));
                    // Here the client-supplied invoice key takes the second position and the
                    // chosen payment the third.
                    if (!l_FPPG.GetImportoAssociatoConsigliato(null, l_logicalKeyFattura, theValue, out l_ImportoAssociato, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    var myRule = new Beltevan.SDK.Core.Platform.Data.FieldRuleNumeric("IMP", 0);
                    theServerFieldData.data = new string[] { Beltevan.SDK.Core.Platform.Data.BindingFigures.GetTextFromTypedValue(l_ImportoAssociato, myRule) };
                }

                theErrorMessage = null;
                return true;
            }
            catch (System.Exception exc)
            {
                // As in the invoice callback, every failure is turned into a false return instead
                // of an exception.
                theErrorMessage = (new ErrorMessage(exc));
                theServerFieldData = null;
                return false;
            }
        }

        /// <summary>
        /// The title depends only on whether the entity still needs to be created, giving the
        /// "Nuova" title for a new record.
        /// </summary>
        public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            //
            // La funzione restituisce il titolo da visualizzare nella form corrispondente;
            //
            if (theBoundEntity.RequireCreate())
            {
                return "Nuova Associazione Fattura e Ordine (Pagamento)";
            }
            else
            {
                return "Associazione tra Fattura e Ordine (Pagamento)";
            }
        }

        /// <summary>
        /// Builds the FPCC rows for the parent FPPG from its order; the selected rows and custom
        /// data are ignored.
        /// </summary>
        private bool CreaImputazioniDaRdA_TELNEREXDatalistButtonClick(BoundEntity theBoundEntity, string theCustomData, string[] theSelectedRows, out buttonResult theButtonResult, out ErrorMessage theErrorMessage)
        {
            //
            // Lavoro su tipi fortemente tipizzati;
            //
            var l_FPPG = (FPPG)theBoundEntity;
            if (!l_FPPG.ImpostaFPCCFromOrdine(null, out theErrorMessage))
            {
                // Errors are thrown, so theButtonResult stays unset on failure.
                throw new ErrorMessageException(theErrorMessage);
            }

            theButtonResult = new buttonResult();
            // Reloading the form refreshes the FPCC list with the new rows; no success message is
            // set, unlike the form button.
            theButtonResult.reloadForm = true;
            return true;

        }
        #endregion
    }
}
