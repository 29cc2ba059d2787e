/*
 * Drives the form for FORQ records, which link to a QCQS record through IDQCQS_UID, and converts
 * between the single stored value VALDECIM_NMC and three typed input fields. The computed-field
 * callback reads the linked QCQS and, by its TIPO_ING, shows one of CUSTOM_VALSINO,
 * CUSTOM_VALNUMERICO or CUSTOM_VALDECIMALE prefilled from VALDECIM_NMC. The before-save handler
 * registered in the constructor reads the same QCQS and writes the matching posted custom value
 * back into VALDECIM_NMC. The formatting callback toggles the visibility of VALTESTO_TXX and
 * NONAPPL__SNG from QCQS data, and the title depends only on whether the record is new.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform;

using Beltevan.SDK.Core.Modules.APP;
using Beltevan.SDK.Core.Modules.CNT;
using Beltevan.SDK.Core.Modules.SEC;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Web.Platform.MVC.Portal;

namespace Beltevan.WEB.CRM.Controllers
{
    public class CNT_FORQController : ControllerFormBase
    {
        public ActionResult CNT_FORQ()
        {
            return View();
        }

        // CNT_FORQController
        public CNT_FORQController()
        { this.TELNEREXOnBeforeSave += CNT_FORQController_TELNEREXOnBeforeSave; }

        // CNT_FORQController_TELNEREXOnBeforeSave 
        private void CNT_FORQController_TELNEREXOnBeforeSave(ref BoundEntity theBoundEntity, string theCustomData, List<KeyValuePair<string, string>> theCustomValues, ref string theWarning)
        {
            // The QCQS is read from the record's IDQCQS_UID before any value is written, because
            // its TIPO_ING decides which custom key counts; a failed read throws out of the
            // handler.
            Beltevan.SDK.Core.Modules.CNT.Classes.FORQ theRecord = (Beltevan.SDK.Core.Modules.CNT.Classes.FORQ)theBoundEntity;
            Beltevan.SDK.Core.Platform.ErrorMessage myError = null;

            Beltevan.SDK.Core.Modules.CNT.Classes.QCQS myQCQS = (Beltevan.SDK.Core.Modules.CNT.Classes.QCQS)Beltevan.SRV.Core.Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(Beltevan.SDK.Core.Modules.CNT.Classes.QCQS), SessionManager.GetAccountId(Session));
            myQCQS.ID_RGD = theRecord.IDQCQS_UID;
            if (myQCQS.Read(out myError) == false) { throw new Beltevan.SDK.Core.Platform.ErrorMessageException(myError); }

            // Each posted pair is checked against TIPO_ING. Keys that do not match the current
            // type write nothing, and no key writes anything when TIPO_ING is not 2, 3 or 4, so
            // VALDECIM_NMC keeps its bound value. If one key appears twice, the later pair wins.
            foreach (KeyValuePair<string, string> myKeyValue in theCustomValues)
            {
                string chiave = myKeyValue.Key;
                string valore = myKeyValue.Value;

                switch (myQCQS.TIPO_ING)
                {
                    case 2:
                        switch (chiave)
                        {
                            case "CUSTOM_VALSINO":
                                // Type 2 accepts only the exact strings "True" and "False", stored
                                // as "1" and "0"; any other text, including other casing, leaves
                                // VALDECIM_NMC as it was.
                                if (valore == "True") { theBoundEntity.BindingFigures.SetTextualFieldValue("VALDECIM_NMC", "1"); }
                                else if (valore == "False") { theBoundEntity.BindingFigures.SetTextualFieldValue("VALDECIM_NMC", "0"); }
                                break;
                        }
                        break;
                    case 3:
                        switch (chiave)
                        {
                            case "CUSTOM_VALNUMERICO":
                                // Types 3 and 4 pass the posted text through without checking it
                                // here; for example, TIPO_ING 3 with CUSTOM_VALNUMERICO "42" sets
                                // VALDECIM_NMC's text to "42".
                                theBoundEntity.BindingFigures.SetTextualFieldValue("VALDECIM_NMC", valore);
                                break;
                        }
                        break;
                    case 4:
                        switch (chiave)
                        {
                            case "CUSTOM_VALDECIMALE":
                                theBoundEntity.BindingFigures.SetTextualFieldValue("VALDECIM_NMC", valore);
                                break;
                        }
                        break;
                }
            }
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            Beltevan.SDK.Web.Platform.UI.Definitions.FormDefinition myFormDefinition1 = new FormDefinition();

            myFormDefinition1.TELNEREXEntityType = typeof(Beltevan.SDK.Core.Modules.CNT.Classes.FORQ);
            myFormDefinition1.TELNEREXOnFormattingBoundFieldsFunction += myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction;
            myFormDefinition1.TELNEREXOnRetrieveComputedFieldsFunction += myFormDefinition_TELNEREXOnRetrieveComputedFieldsFunction;
            myFormDefinition1.TELNEREXOnRetrieveFormTitleFunction += myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction;

            // An entity id triggers a RECO lookup, and only the SCHDMODN_TXG value tested below
            // sets IDQCQS___UID as the reroute field name; a null or empty id leaves the
            // definition without one.
            if (theEntityId != null && theEntityId != "")
            {
                Beltevan.SDK.Core.Platform.ErrorMessage myErrorMessage = null;

                Beltevan.SDK.Core.Modules.SEC.Classes.RECO myRECO = (Beltevan.SDK.Core.Modules.SEC.Classes.RECO)Beltevan.SRV.Core.Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(Beltevan.SDK.Core.Modules.SEC.Classes.RECO), SessionManager.GetAccountId(Session));
                myRECO.ID_RGD = theEntityId;
                if (myRECO.Read(out myErrorMessage) == false) { throw new Beltevan.SDK.Core.Platform.ErrorMessageException(myErrorMessage); }

                if (myRECO.SCHDMODN_TXG == "MSTMDL-PRJ-ERP-CNT-QCQS") { myFormDefinition1.TELNEREXRerouteRecordIdFieldName = "IDQCQS___UID"; }

            }

            return myFormDefinition1;
        }

        private void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<formField> theFormFields)
        {
            Beltevan.SDK.Core.Modules.CNT.Classes.FORQ theRecord = (Beltevan.SDK.Core.Modules.CNT.Classes.FORQ)theBoundEntity;
            Beltevan.SDK.Core.Platform.ErrorMessage myErrorMessage = null;

            Beltevan.SDK.Core.Modules.CNT.Classes.FORN myFORN = (Beltevan.SDK.Core.Modules.CNT.Classes.FORN)Beltevan.SRV.Core.Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(Beltevan.SDK.Core.Modules.CNT.Classes.FORN), SessionManager.GetAccountId(Session));
            string myIDFORN___UID = null;
            // The FORN lookup is keyed on the session's company id and runs on every call, whether
            // or not an IDFORN___UID field is present.
            if (myFORN.GetIdFornitoreByContatto(SessionManager.GetCompanyId(Session), out myIDFORN___UID, out myErrorMessage) == false) { throw new Beltevan.SDK.Core.Platform.ErrorMessageException(myErrorMessage); }

            long myTIPO_ING = 0;
            bool myNAADMIT_SNG = false;

            // The first pass only gathers TIPO_ING and NAADMIT_SNG from the QCQS named by the
            // IDQCQS___UID field, and the second pass applies them, so visibility is correct
            // whatever order the fields arrive in.
            foreach (formField myFormField in theFormFields)
            {
                switch (myFormField.boundFieldName)
                {
                    case "IDFORN___UID":
                        myFormField.value = myIDFORN___UID;
                        break;
                    case "IDQCQS___UID":
                        // With a null or empty QCQS id nothing is read, so the type stays 0 and
                        // the flag stays false, which later hides both VALTESTO_TXX and
                        // NONAPPL__SNG.
                        if (myFormField.value != null && myFormField.value != "")
                        {
                            // Recupero Giudizio
                            Beltevan.SDK.Core.Modules.CNT.Classes.QCQS myQCQS = (Beltevan.SDK.Core.Modules.CNT.Classes.QCQS)Beltevan.SRV.Core.Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(Beltevan.SDK.Core.Modules.CNT.Classes.QCQS), SessionManager.GetAccountId(Session));
                            myQCQS.ID_RGD = myFormField.value.ToString();
                            if (myQCQS.Read(out myErrorMessage) == false) { throw new Beltevan.SDK.Core.Platform.ErrorMessageException(myErrorMessage); }

                            myTIPO_ING = myQCQS.TIPO_ING;
                            // The flag is only ever raised, never lowered, so if several
                            // IDQCQS___UID fields appeared, one true NAADMIT_SNG would be enough,
                            // while TIPO_ING would come from the last one read.
                            if (myQCQS.NAADMIT_SNG == true) { myNAADMIT_SNG = true; }
                        }
                        break;
                }
            }

            foreach (formField myFormField in theFormFields)
            {
                switch (myFormField.boundFieldName)
                {
                    case "VALTESTO_TXX":
                        // Only TIPO_ING 1 shows the text field; types 2 to 4 use the computed
                        // custom fields instead, which stay hidden for type 1.
                        if (myTIPO_ING == 1) { myFormField.visible = true; } else { myFormField.visible = false; }
                        break;
                    case "NONAPPL__SNG":
                        if (myNAADMIT_SNG == true) { myFormField.visible = true; } else { myFormField.visible = false; }
                        break;
                }
            }

        }

        private List<formField> myFormDefinition_TELNEREXOnRetrieveComputedFieldsFunction(BoundEntity theBoundEntity)
        {
            List<formField> myResult = new List<formField>();

            // The three typed inputs start hidden and empty, and at most one is shown below, so a
            // record whose QCQS type is outside 2 to 4 sees none of them.
            formField myFormField1 = new formField { boundFieldName = "CUSTOM_VALSINO", visible = false, value = "" };
            formField myFormField2 = new formField { boundFieldName = "CUSTOM_VALNUMERICO", visible = false, value = "" };
            formField myFormField3 = new formField { boundFieldName = "CUSTOM_VALDECIMALE", visible = false, value = "" };

            // These two read-only fields stay empty unless a QCQS is found, and are then filled
            // from its DOMANDA_TXX and DESCRIZ_TXX.
            formField myFormField4 = new formField { boundFieldName = "CUSTOM_DOMANDA", editable = false, value = "" };
            formField myFormField5 = new formField { boundFieldName = "CUSTOM_DESCRIZIONE", editable = false, value = "" };

            Beltevan.SDK.Core.Modules.CNT.Classes.FORQ theRecord = (Beltevan.SDK.Core.Modules.CNT.Classes.FORQ)theBoundEntity;

            Beltevan.SDK.Core.Modules.CNT.Classes.QCQS theQCQS = null;
            // Only a null IDQCQS_UID skips the read; a failed read throws rather than returning
            // the fields.
            if (theRecord.IDQCQS_UID != null)
            {
                Beltevan.SDK.Core.Platform.ErrorMessage myError = null;
                theQCQS = (Beltevan.SDK.Core.Modules.CNT.Classes.QCQS)Beltevan.SRV.Core.Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(Beltevan.SDK.Core.Modules.CNT.Classes.QCQS), SessionManager.GetAccountId(Session));
                theQCQS.ID_RGD = theRecord.IDQCQS_UID;
                if (theQCQS.Read(out myError) == false) { throw new Beltevan.SDK.Core.Platform.ErrorMessageException(myError); }
            }

            if (theQCQS != null)
            {
                myFormField4.value = theQCQS.DOMANDA_TXX;
                myFormField5.value = theQCQS.DESCRIZ_TXX;

                switch (theQCQS.TIPO_ING)
                {
                    case 2:
                        {
                            myFormField1.visible = true;
                            myFormField1.editable = true;

                            // A record being created is not prefilled, so its input stays empty.
                            // An existing record shows true exactly when VALDECIM_NMC equals 1, so
                            // 1 gives true while 0 or 2 give false.
                            if (theRecord.RequireCreate() == false)
                            {
                                FieldRuleBoolean myFieldRuleBoolean1 = new FieldRuleBoolean("SNG", true);
                                myFormField1.value = BindingFigures.GetTextFromTypedValue(theRecord.VALDECIM_NMC == 1, myFieldRuleBoolean1);
                            }
                        }
                        break;
                    case 3:
                        {
                            myFormField2.visible = true;
                            myFormField2.editable = true;

                            if (theRecord.RequireCreate() == false)
                            {
                                FieldRuleNumeric myFieldRuleNumeric1 = new FieldRuleNumeric("NMC", 0);
                                // Type 3 formats VALDECIM_NMC with an NMC numeric rule and type 4
                                // with an IMP rule; the text posted back for the same field is
                                // stored into VALDECIM_NMC again by the before-save handler.
                                myFormField2.value = BindingFigures.GetTextFromTypedValue(theRecord.VALDECIM_NMC, myFieldRuleNumeric1);
                            }
                        }
                        break;
                    case 4:
                        {
                            myFormField3.visible = true;
                            myFormField3.editable = true;

                            if (theRecord.RequireCreate() == false)
                            {
                                FieldRuleNumeric myFieldRuleNumeric1 = new FieldRuleNumeric("IMP", 0);
                                myFormField3.value = BindingFigures.GetTextFromTypedValue(theRecord.VALDECIM_NMC, myFieldRuleNumeric1);
                            }
                        }
                        break;
                }
            }

            // All five fields are returned in a fixed order whether or not a QCQS was found.
            myResult.Add(myFormField1);
            myResult.Add(myFormField2);
            myResult.Add(myFormField3);
            myResult.Add(myFormField4);
            myResult.Add(myFormField5);

            return myResult;
        }

        public string myFormDefinition1_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            // The title depends only on RequireCreate, not on the QCQS type.
            if (theBoundEntity.RequireCreate())
                return "Nuova Risposta al Quesito";

            return "Risposta al Quesito";
        }
    }
}
