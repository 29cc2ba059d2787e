using System;
using System.Web;
using System.Web.Mvc;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.Json;
using System.Collections.Generic;
using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Core.Platform;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Web.Platform.Portal;
using System.Collections;
using Beltevan.SDK.Core.Modules.ACQ.Classes;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.COM.Classes;

namespace Beltevan.WEB.CRM.Controllers
{
    public class CNT_FPASController : Beltevan.SDK.Web.Platform.MVC.Portal.ControllerFormBase
    {
        //
        // GET: /CNT_FPAS/

        public ActionResult CNT_FPAS()
        {
            return View();
        }

        /// <summary>
		/// metodo chiamato solo una volta, in fase di creazione della form lato server.
		/// specifica le configurazioni base
		/// </summary>
		/// <param name="theOwnerEntityId">identificativo della entità proprietaria (vuoto per la form principale)</param>
        /// <param name="theEntityId">identificativo del form</param> 
		/// <returns>configurazione per la form</returns>
        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            FormDefinition theFormDefinition = new FormDefinition();
            theFormDefinition.TELNEREXEntityType = typeof(Beltevan.SDK.Core.Modules.CNT.Classes.FPAS);
            theFormDefinition.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction;
            theFormDefinition.TELNEREXOnFormattingBoundFieldsFunction = myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction;
            theFormDefinition.TELNEREXOnRetrieveComputedFieldsFunction = myFormDefinition_TELNEREXOnRetrieveComputedFieldsFunction;
            // These names must match, character for character, the cases in
            // TELNEREXOnRetrieveButtonDefinition, or the button gets no definition.
            theFormDefinition.TELNEREXButtonDeclarations.Add("CMD_UPADATERIEPILOGO");
            theFormDefinition.TELNEREXButtonDeclarations.Add("CMD_GENERAPDF");
            return theFormDefinition;
        }

        /// <summary>
        /// metodo chiamato solo una volta, in fase di creazione della form lato server.
        /// specifica le configurazioni dei campi relazione della form
        /// </summary>
        /// <param name="theFieldName">nome del campo relazione</param>
        /// <param name="theOwnerEntityId">identificativo della entità proprietaria (vuoto per la form principale)</param>
        /// <param name="theEntityId">identificativo del form</param> 
        /// <returns>configurazione del campo relazione</returns>
        protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            LinkFieldDefinition theLinkDefinition = null;
            switch (theFieldName)
            {
                case "FORNID___UID":
                    theLinkDefinition = new LinkFieldDefinition();
                    theLinkDefinition.TELNEREXDatalistDefinition.MSTDBViewName = "ACQ_FORN_LOOKUP";
                    theLinkDefinition.TELNEREXTargetFormName = "CNT_FORN";
                    break;
            }
            return theLinkDefinition;
        }

        /// <summary>
		/// metodo chiamato solo una volta, in fase di creazione della form lato server.
		/// specifica le configurazioni dei campi combobox della form
		/// </summary>
		/// <param name="theFieldName">nome del campo combobox</param>
        /// <param name="theOwnerEntityId">identificativo della entità proprietaria (vuoto per la form principale)</param>
        /// <param name="theEntityId">identificativo del form</param> 
		/// <returns>configurazione del campo combobox</returns>
        protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
        {
            ComboFieldDefinition theComboDefinition = null;
            switch (theFieldName)
            {
                case "TIPODOCM_TXC":
                    theComboDefinition = new ComboFieldDefinition();
                    theComboDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaTipiDocumento;
                    break;
            }

            return theComboDefinition;
        }

        /// <summary>
        /// metodo chiamato solo una volta, in fase di creazione della form lato server.
        /// specifica le configurazioni del bottone form
        /// </summary>
        /// <param name="theButtonName">nome univoco del bottone</param>
        /// <param name="theOwnerEntityId">identificativo della entità proprietaria (vuoto per la form principale)</param>
        /// <param name="theEntityId">identificativo del form</param> 
        /// <param name="theCustomData">eventuale valore associato dalle configurazioni xml</param>
        /// <returns>configurazione del bottone della form</returns>
        protected override ButtonDefinition TELNEREXOnRetrieveButtonDefinition(string theButtonName, string theOwnerEntityId, string theEntityId, string theCustomData)
        {
            ButtonDefinition theButtonDefinition = null;

            switch (theButtonName)
            {
                case "CMD_UPADATERIEPILOGO":
                    theButtonDefinition = new ButtonDefinition();
                    // Both buttons act on a saved invoice, because the summary update and the PDF
                    // publishing work from its stored rows and id.
                    theButtonDefinition.TELNEREXRequireExistingEntity = true;
                    theButtonDefinition.TELNEREXOnClickFunction = myFormDefinition1_TELNEREXOnButtonClickFunction;
                    break;
                case "CMD_GENERAPDF":
                    theButtonDefinition = new ButtonDefinition();
                    theButtonDefinition.TELNEREXRequireExistingEntity = true;
                    theButtonDefinition.TELNEREXOnClickFunction = myGeneraPDF_TELNEREXOnButtonClickFunction;
                    break;
            }
            return theButtonDefinition;
        }

        public void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<formField> theFormFields)
        {
            /* Leggo parametro CNT_INIBISCI_IMPUTAZIONE_RIGHE_FATTURA_PASSIVA per gestire la visualizzazione dei campi di mancata corrispondenza
             * tra importi di testata e importi delle righe
             */

            ErrorMessage theErrorMessage = null;

            string theValue = null;
            bool iniibisciImputazioni = false;

            Beltevan.SDK.Core.Modules.APP.Classes.PARM theParmEntity = (Beltevan.SDK.Core.Modules.APP.Classes.PARM)Beltevan.SRV.Core.Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(Beltevan.SDK.Core.Modules.APP.Classes.PARM), Beltevan.SDK.Web.Platform.Portal.SessionManager.GetAccountId(Session));
            if (!theParmEntity.GetValore("CNT_INIBISCI_IMPUTAZIONE_RIGHE_FATTURA_PASSIVA", out theValue, out theErrorMessage))
            {
                throw new ErrorMessageException(theErrorMessage);
            }

            // Only a value equal to "true", ignoring case, hides the allocation fields. A missing
            // parameter (null) or any other text leaves them visible.
            if (theValue != null && theValue.ToUpper() == "TRUE") iniibisciImputazioni = true;

            Beltevan.SDK.Core.Modules.CNT.Classes.FPAS FPAS = (Beltevan.SDK.Core.Modules.CNT.Classes.FPAS)theBoundEntity;

            // These four amounts are the parts still to be allocated. Any positive remainder is
            // flagged, while zero or a negative value shows as success.
            decimal theImporImponibilePerControllo = FPAS.IMPUORDN_IMP;
            decimal theImporIvaPerControllo = FPAS.IMDAIMPU_IMP;
            decimal theImporRitenutaPerControllo = FPAS.IMDARATZ_IMP;
            decimal theImporPagamentoPerControllo = FPAS.IMDAPAGA_IMP;

            foreach (formField theField in theFormFields)
            {
                switch (theField.boundFieldName)
                {
                    case "IMPUORDN_IMP":
                        if (theImporImponibilePerControllo > 0) { theField.status = "warning"; }
                        else { theField.status = "success"; }
                        // Only taxable amount and VAT are hidden by the parameter. Withholding and
                        // payment fields stay visible in every case.
                        theField.visible = !iniibisciImputazioni;
                        continue;

                    case "IMDAIMPU_IMP":
                        if (theImporIvaPerControllo > 0) { theField.status = "warning"; }
                        else { theField.status = "success"; }
                        theField.visible = !iniibisciImputazioni;
                        continue;

                    case "IMDARATZ_IMP":
                        if (theImporRitenutaPerControllo > 0) { theField.status = "warning"; continue; }
                        theField.status = "success";
                        continue;

                    case "IMDAPAGA_IMP":
                        // An unpaid remainder is shown as "danger", a stronger state than the
                        // "warning" used for the allocation amounts.
                        if (theImporPagamentoPerControllo > 0) { theField.status = "danger"; continue; }
                        theField.status = "success";
                        continue;

                    default:
                        continue;
                }
            }

        }

        private List<formField> myFormDefinition_TELNEREXOnRetrieveComputedFieldsFunction(BoundEntity theBoundEntity)
        {
            List<formField> theFields = new List<formField>();

            formField theField = new formField();
            theField.boundFieldName = "CUSTOM_COD_INT_FORNITORE";
            theField.editable = false;
            theField.value = "";

            FPAS theEntity = (FPAS)theBoundEntity;
            // A zero supplier internal code means that none is set, so the field stays blank
            // instead of showing "0".
            if (theEntity.FORNCDIN_ING == 0)
            {
                theField.value = "";
            }
            else
            {
                long theLongValue = theEntity.FORNCDIN_ING;
                // The code is rendered with the amount format and zero decimals.
                FieldRuleNumeric theGenericFieldRule = new FieldRuleNumeric(QuantityFormatProvider.QuantityFormats.IMP.ToString(), 0);
                theField.value = BindingFigures.GetTextFromTypedValue(theLongValue, theGenericFieldRule);
            }

            theFields.Add(theField);

            formField theFieldDOCAS = new formField();
            theFieldDOCAS.boundFieldName = "CUSTOM_IMPORTODAASSOCIARE";
            theFieldDOCAS.editable = false;

            ErrorMessage theErrorMessage = null;
            decimal theImportoDaAssociare = 0;
            decimal theImportoAssociato = 0;
            // The remainder to allocate and the amount already associated with orders come from
            // the entity. A failure is raised as an exception rather than leaving the field empty.
            if (!theEntity.GetImportiDiControllo(null, out theImportoDaAssociare, out theImportoAssociato, out theErrorMessage))
            {
                throw new ErrorMessageException(theErrorMessage);
            }

            FieldRuleNumeric theFieldRuleDaAssociare = new FieldRuleNumeric(QuantityFormatProvider.QuantityFormats.IMP.ToString(), 0);
            theFieldDOCAS.value = BindingFigures.GetTextFromTypedValue(theImportoDaAssociare, theFieldRuleDaAssociare);

            // The checks go in this order: nothing left to allocate means success. An amount left
            // with nothing yet associated is danger. Otherwise it is a warning.
            if (theImportoDaAssociare == 0)
            {
                theFieldDOCAS.status = "success";
            }
            else if (theImportoAssociato == 0)
            {
                theFieldDOCAS.status = "danger";
            }
            else
            {
                theFieldDOCAS.status = "warning";
            }

            theFields.Add(theFieldDOCAS);

            return theFields;
        }

        /// <summary>
        /// metodo chiamato anche dopo l'inserimento dei campi standard e delle relazioni.
        /// specifica il titolo (uno per ogni form)
        /// </summary>
        /// <param name="theBoundEntity">entità associata alla form corrente</param>
        /// <returns>titolo della form</returns>
        public string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            //nel caso di nuova creazione setto un titolo generico siccome sono in nuova creazione non ho nemmeno gli id cui fare riferimento
            if (theBoundEntity.RequireCreate()) return "Nuova Fattura Passiva";

            Beltevan.SDK.Core.Modules.CNT.Classes.FPAS FPAS = (Beltevan.SDK.Core.Modules.CNT.Classes.FPAS)theBoundEntity;

            DateTime? data = FPAS.DATA_DTC;
            string result = null;
            switch (FPAS.TIPODOCM_TXC)
            {
                case "TD01":
                    result = "Fattura passiva"; break;
                case "TD02":
                    result = "Acconto/anticipo su Fattura"; break;
                case "TD04":
                    result = "Nota di credito"; break;
                case "TD07":
                    result = "Fattura passiva semplificata"; break;
                case "TD08":
                    result = "Nota di credito semplificata"; break;
                case "TD24":
                    result = "Fattura differita di cui all''art.21, comma 4, lett. a)"; break;
                case "TD25":
                    result = "Fattura differita di cui all''art.21, comma 4, terzo periodo lett. b)"; break;
                default:
                    result = ""; break;
            }

            return result + " n. " + FPAS.NUMERO_TXG + " del " + data.Value.ToString("dd/MM/yyyy");

        }

        /// <summary>
        /// metodo chiamato solo una volta, in fase di creazione della form lato server.
        /// specifica le configurazioni di una lista di dati
        /// </summary>
        /// <param name="theDataListName">nome della lista dati</param>
        /// <returns>configurazione della lista dati</returns>
        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
        {
            DatalistDefinition theDatalistDefinition = null;

            switch (theDataListName)
            { 
                case "datalist_fprg":
                    theDatalistDefinition = new DatalistDefinition();
                    theDatalistDefinition.MSTDBViewName = "CNT_FPAS_FPRG_LIST";
                    theDatalistDefinition.TELNEREXTargetFormName = "CNT_FPRG";                           //nome del form figlio
                    theDatalistDefinition.TELNEREXTargetFormParentFieldName = "FPASID___UID";   //campo del form figlio da valorizzare con l'id del form padre
                    theDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID"; //questo è il parametro di riferimento del padre all'interno del filtro della lista dati
                    theDatalistDefinition.TELNEREXOffsetWhereClause = "FPASID___UID = @ID"; //filtro della lista dati

                    // The formatter is added with += onto the delegate, so any handler already set
                    // on this list also runs.
                    theDatalistDefinition.TELNEREXOnFormattingRowFunction += myDatalistFPRG_TELNEREXOnFormattingRowFunction;

                    break;

                case "datalist_fprt":
                    theDatalistDefinition = new DatalistDefinition();
                    theDatalistDefinition.MSTDBViewName = "CNT_FPAS_FPRT_LIST";
                    theDatalistDefinition.TELNEREXTargetFormName = "CNT_FPRT";                           //nome del form figlio
                    theDatalistDefinition.TELNEREXTargetFormParentFieldName = "FPASID___UID";   //campo del form figlio da valorizzare con l'id del form padre
                    theDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID"; //questo è il parametro di riferimento del padre all'interno del filtro della lista dati
                    theDatalistDefinition.TELNEREXOffsetWhereClause = "FPASID___UID = @ID"; //filtro della lista dati
                    break;

                case "datalist_fpdr":
                    theDatalistDefinition = new DatalistDefinition();
                    theDatalistDefinition.MSTDBViewName = "CNT_FPAS_FPDR_LIST";
                    theDatalistDefinition.TELNEREXTargetFormName = "CNT_FPDR";                           //nome del form figlio
                    theDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDFPAS___UID";   //campo del form figlio da valorizzare con l'id del form padre
                    theDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID"; //questo è il parametro di riferimento del padre all'interno del filtro della lista dati
                    theDatalistDefinition.TELNEREXOffsetWhereClause = "IDFPAS___UID = @ID"; //filtro della lista dati
                    break;

                case "datalist_fptr":
                    theDatalistDefinition = new DatalistDefinition();
                    theDatalistDefinition.MSTDBViewName = "CNT_FPAS_ALFP_LIST";
                    // "ALFP" marks this list for the shared DMS_FPTR child form, as "ALFO" does on
                    // the supplier screen.
                    theDatalistDefinition.TELNEREXCustomData = "ALFP";
                    theDatalistDefinition.TELNEREXTargetFormName = "DMS_FPTR";                           //nome del form figlio
                    theDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDENTITY_UID";   //campo del form figlio da valorizzare con l'id del form padre
                    theDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID"; //questo è il parametro di riferimento del padre all'interno del filtro della lista dati
                    theDatalistDefinition.TELNEREXOffsetWhereClause = "IDENTITY_UID = @ID"; //filtro della lista dati
                    break;

                case "datalist_fppg":
                    theDatalistDefinition = new DatalistDefinition();
                    theDatalistDefinition.MSTDBViewName = "CNT_FPAS_FPPG_LIST";
                    theDatalistDefinition.TELNEREXTargetFormName = "CNT_FPPG";                           //nome del form figlio
                    theDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDFPAS___UID";   //campo del form figlio da valorizzare con l'id del form padre
                    theDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID"; //questo è il parametro di riferimento del padre all'interno del filtro della lista dati
                    theDatalistDefinition.TELNEREXOffsetWhereClause = "IDFPAS___UID = @ID"; //filtro della lista dati

                    theDatalistDefinition.TELNEREXOnFormattingRowFunction += myDatalistFPPG_TELNEREXOnFormattingRowFunction;
                    break;
            }

            return theDatalistDefinition;
        }

        private bool UIGetListaTipiDocumento(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Exceptions are turned into a false result with an ErrorMessage, and every out
                // parameter is still assigned as the combo callback requires.
                return ((FPAS)theBoundEntity).UIGetListaTipiDocumento(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theItems = null; theDefaultValue = null;
                return false;
            }
        }

        //Pulsanti

        private bool myFormDefinition1_TELNEREXOnButtonClickFunction(BoundEntity theBoundEntity, out buttonResult theButtonResult, out ErrorMessage theErrorMessage)
        {
            Beltevan.SDK.Core.Modules.CNT.Classes.FPAS theFPAS = (Beltevan.SDK.Core.Modules.CNT.Classes.FPAS)theBoundEntity;

            // On failure the error is thrown. theButtonResult is then never assigned, which the
            // compiler allows because the method exits by exception.
            if (!theFPAS.AggiornaDatiRiepilogoDaRighe(null, out theErrorMessage))
            {
                throw new ErrorMessageException(theErrorMessage);
            }

            theButtonResult = new buttonResult();
            // The form reloads so that the summary amounts, and the warning states computed from
            // them, are shown again.
            theButtonResult.reloadForm = true;
            theButtonResult.successMessage = "Operazione eseguita con successo";

            return true;
        }

        private bool myGeneraPDF_TELNEREXOnButtonClickFunction(BoundEntity theBoundEntity, out buttonResult theButtonResult, out ErrorMessage theErrorMessage)
        {
            Beltevan.SDK.Core.Modules.CNT.Classes.FPAS theFPAS = (Beltevan.SDK.Core.Modules.CNT.Classes.FPAS)theBoundEntity;

            if (!theFPAS.PubblicaFatturaPdf(null, out theErrorMessage))
            {
                throw new ErrorMessageException(theErrorMessage);
            }

            theButtonResult = new buttonResult();
            theButtonResult.reloadForm = true;
            theButtonResult.successMessage = "Operazione eseguita con successo";

            return true;
        }

        public void myDatalistFPPG_TELNEREXOnFormattingRowFunction(DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow)
        {
            // ToString on DBNull gives an empty string, so a null assignee skips the "Assegnato a"
            // line.
            string theAssegnato = theDataRow["ASSEGNATO"].ToString();
            string theLavoratoDa = theDataRow["LAVORATO"].ToString();

            string theRiferimento = theRow[6].ToString();
            theRiferimento += "<br/>";
            // The cell is rendered as HTML, so values from the database are encoded before they go
            // in. Only the fixed tags are written raw.
            theRiferimento += "<span>Lavorato da: <strong>" + HttpUtility.HtmlEncode(theLavoratoDa) + "</strong>";
            if (theAssegnato != "")
            {
                theRiferimento += "<br/>";
                theRiferimento += "<span>Assegnato a: <strong>" + HttpUtility.HtmlEncode(theAssegnato) + "</strong>";
            }

            theRow[6] = theRiferimento;
        }
        public void myDatalistFPRG_TELNEREXOnFormattingRowFunction(DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow)
        {
            // Column 3 gets extra lines appended: the period, then the order reference, then the
            // management data. Each line is added only when its data is present.
            string riforMatur = theDataRow["RIFORDIN_TXG"].ToString();
            string infMatur = theDataRow["DATIGEST_TXX"].ToString();
            DateTime? FRECIn = (theDataRow["DATAFNRF_DTC"] == DBNull.Value ? null : (DateTime?)theDataRow["DATAFNRF_DTC"]);
            DateTime? FRECFn = (theDataRow["DATAINRF_DTC"] == DBNull.Value ? null : (DateTime?)theDataRow["DATAINRF_DTC"]);

            string theRigaChek = theRow[3].ToString();

            // The period line appears only when both dates are set. A single date on its own is
            // not shown.
            if (FRECIn != null && FRECFn != null)
            {
                theRigaChek += "<br/>";
                theRigaChek += "Periodo da " + FRECFn.Value.ToString("dd/MM/yyyy") + " a " + FRECIn.Value.ToString("dd/MM/yyyy");
            }
            if (riforMatur != null && riforMatur != "")
            {
                theRigaChek += "<br/>";
                theRigaChek += "Rif. Ordine: " + HttpUtility.HtmlEncode(riforMatur);
            }
            if (infMatur != null && infMatur != "")
            {
                theRigaChek += "<br/>";
                theRigaChek += "" + HttpUtility.HtmlEncode(infMatur);
            }

            theRow[3] = theRigaChek;
        }
    }
}
