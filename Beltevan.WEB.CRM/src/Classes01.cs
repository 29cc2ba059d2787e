/*
 * Three portal controllers built on the SDK form bases. CNT_TOOL1Controller defines a custom form
 * with one editable file field. On execute it decodes the uploaded value into a file name and
 * bytes and passes XML or P7M files to the FPAS invoice import, turning every failure into an
 * error message and a false result. DDB_INDIController binds a form to the INDI entity and
 * declares cascading combo fields whose value lists come from INDI. DMS_FPTRController binds a
 * form to FPTR and, before each save, copies the custom data into the entity's role field.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.IO;

namespace Beltevan.WEB.CRM.Controllers
{
    /// <summary>
    /// The field name CUSTOM_FILE_XML links the overrides below: it is the only field the
    /// definitions return and the only one the execute step acts on.
    /// </summary>
    public class CNT_TOOL1Controller : Beltevan.SDK.Web.Platform.MVC.Portal.ControllerCustomFormBase
    {
        /// <summary>
        /// Action solo vista. restituisce la view "CNT_TOOL1"
        /// </summary>
        public System.Web.Mvc.ActionResult CNT_TOOL1()
        {
            return View();
        }

        /// <summary>
        /// Definisco quale tipo di CustomForm è "CNT_TOOL1"
        /// </summary>
        public override Beltevan.SDK.Web.Platform.UI.Definitions.CustomFormDefinition TELNEREXOnRetrieveCustomFormDefinition(string theCustomData)
        {
            // Every property of the definition is left at its default; nothing about the form
            // itself is customised here.
            Beltevan.SDK.Web.Platform.UI.Definitions.CustomFormDefinition myCustomFormDefinition = new Beltevan.SDK.Web.Platform.UI.Definitions.CustomFormDefinition();

            return myCustomFormDefinition;
        }


        protected override SDK.Web.Platform.UI.Definitions.CustomFieldDefinition TELNEREXOnRetrieveCustomFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            Beltevan.SDK.Web.Platform.UI.Definitions.CustomFieldDefinition myFieldDefinition = null;
            // Any other field name yields null, so this is the only field this controller defines,
            // and it is editable.
            if (theFieldName == "CUSTOM_FILE_XML")
            {
                myFieldDefinition = new Beltevan.SDK.Web.Platform.UI.Definitions.CustomFieldDefinition();
                myFieldDefinition.FieldName = "CUSTOM_FILE_XML";
                myFieldDefinition.Editable = true;
                return myFieldDefinition;
            }
            return myFieldDefinition;
        }

        protected override List<SDK.Web.Platform.UI.Definitions.CustomFieldDefinition> TELNEREXOnRetrieveCustomFields(string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            List<Beltevan.SDK.Web.Platform.UI.Definitions.CustomFieldDefinition> myCustomFieldDefinitions = new List<Beltevan.SDK.Web.Platform.UI.Definitions.CustomFieldDefinition>();

            Beltevan.SDK.Web.Platform.UI.Definitions.CustomFieldDefinition myFieldDefinition = null;

            // Reuses the single-field lookup, so the list always holds exactly one entry, the
            // CUSTOM_FILE_XML definition.
            myFieldDefinition = TELNEREXOnRetrieveCustomFieldDefinition("CUSTOM_FILE_XML", theCustomData, theOwnerEntityId, theEntityId);
            myCustomFieldDefinitions.Add(myFieldDefinition);

            return myCustomFieldDefinitions;
        }

        /// <summary>
        /// Scans the submitted name/value pairs for CUSTOM_FILE_XML, decodes that value into a file
        /// name and bytes, and passes XML or P7M files to the FPAS import. Returns false with an
        /// error message when the field is empty, the extension is not accepted, or anything
        /// throws. If no pair carries that field name, the loop finishes and the method reports
        /// success without importing anything.
        /// </summary>
        protected override bool TELNEREXOnCustomFormExecute(Beltevan.SDK.Core.Platform.Data.BoundEntity theBoundEntity, object[] theValues, string theCustomData, out object theServerData,
                                                       out string theSuccessMessage, out SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                // These two out values are assigned up front, so the early false returns below
                // only need to set theErrorMessage.
                theSuccessMessage = null;
                theServerData = null;

                byte[] myFileBytes;
                String myFileName;

                foreach (object theValue in theValues)
                {
                    // Each value is itself an object array: element 0 is the field name and
                    // element 1 is the field value.
                    String myFieldName = ((object[])theValue)[0].ToString();
                    String myFieldValue = null;
                    // A null value is normalised to the empty string, so the emptiness check below
                    // treats it as no file selected.
                    if (((object[])theValue)[1] == null)
                        myFieldValue = "";
                    else
                        myFieldValue = ((object[])theValue)[1].ToString();

                    if (myFieldName == "CUSTOM_FILE_XML")
                    {
                        if (myFieldValue == "")
                        {
                            theErrorMessage = new SDK.Core.Platform.ErrorMessage("Errore! Nessun File selezionato. Selezionare un File con estensione xml o p7m");
                            return false;
                        }
                        // The value is split on ';' into at least three segments: segment 0 is the
                        // file path, segment 1 a type segment and segment 2 the Base64 content.
                        // Fewer segments throw IndexOutOfRangeException, which the outer catch
                        // turns into a false result.
                        String myFileFullName = myFieldValue.Split(';')[0];
                        myFileName = System.IO.Path.GetFileName(myFieldValue.Split(';')[0]);
                        // Drops the first five characters of segment 1 and the first seven of
                        // segment 2 before use. A segment shorter than that makes Remove throw
                        // ArgumentOutOfRangeException, which is caught below.
                        String myFileType = myFieldValue.Split(';')[1].Remove(0, 5);
                        String myFileToString64 = myFieldValue.Split(';')[2].Remove(0, 7);
                        // Decoding happens before the extension check, so malformed Base64 fails
                        // with a FormatException, caught below, even for a file that the extension
                        // check would reject.
                        myFileBytes = Convert.FromBase64String(myFileToString64);
                        //Verifico che l'estensione del file sia compatibile con Fattura Elettronica
                        String myFileExtension = System.IO.Path.GetExtension(myFieldValue.Split(';')[0]);
                        // The comparison is case-insensitive through ToLower, so "FATTURA.XML" and
                        // "x.P7M" both pass. A name without an extension gives an empty string and
                        // is rejected.
                        if (myFileExtension.ToLower() == ".xml" || myFileExtension.ToLower() == ".p7m")
                        {
                            // The FPAS entity is resolved on each request from the endpoint name
                            // derived from the request via HostHeaderManager and from the account
                            // id held in the session.
                            SDK.Core.Modules.CNT.Classes.FPAS myFPAS = (SDK.Core.Modules.CNT.Classes.FPAS)SRV.Core.Endpoints.GetBoundEntity(SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(SDK.Core.Modules.CNT.Classes.FPAS), SDK.Web.Platform.Portal.SessionManager.GetAccountId(Session));
                            Boolean myDuplicata = false;
                            // The import is never called as a quiet one; the out flags
                            // it returns are ignored here.
                            Boolean myQuietImport = false;
                            Boolean myScartata;
                            // A failed import throws with the import's own error message. The
                            // catch below rewraps it as a new ErrorMessage built from the
                            // exception.
                            if (!myFPAS.ImportaFatturaDaFileXmlP7m(null, myFileName, myFileBytes, myQuietImport, out myDuplicata, out myScartata, out theErrorMessage))
                                throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
                            // Moves on to any remaining pairs; a second CUSTOM_FILE_XML pair would
                            // trigger another import.
                            continue;
                        }
                        else
                        {
                            theErrorMessage = new SDK.Core.Platform.ErrorMessage("Errore! Il File selezionato non è compatibile con il modello di Fattura Elettronica");
                            return false;
                        }

                    }
                }
                // Reached only when no pair caused an early return or an exception.
                theSuccessMessage = "Fattura importata con successo!";
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Every exception ends here, including split, Remove, Base64 and import failures,
                // and all out values are reset.
                theErrorMessage = new SDK.Core.Platform.ErrorMessage(ex);
                theSuccessMessage = null;
                theServerData = null;
                return false;
            }
        }

    }



    /// <summary>
    /// Binds the form to INDI and wires cascading combos. Each combo gets its values from a private
    /// wrapper that delegates to the matching INDI method.
    /// </summary>
    public class DDB_INDIController : Beltevan.SDK.Web.Platform.MVC.Portal.ControllerFormBase
    {
        /// <summary>
        /// Action solo vista. restituisce la view "DDB_INDI"
        /// </summary>
        public System.Web.Mvc.ActionResult DDB_INDI()
        {
            return View();
        }

        /// <summary>
        /// Definisco quale tipo di FormBase è "DDB_INDI"
        /// </summary>
        protected override Beltevan.SDK.Web.Platform.UI.Definitions.FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            Beltevan.SDK.Web.Platform.UI.Definitions.FormDefinition myFormDefinition = new Beltevan.SDK.Web.Platform.UI.Definitions.FormDefinition();

            myFormDefinition.TELNEREXEntityType = typeof(Beltevan.SDK.Core.Modules.DDB.Classes.INDI);
            // The title delegate chooses between the new-record title and the existing-record
            // title.
            myFormDefinition.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition_TELNEREXOnRetrieveFormTitleFunction;

            return myFormDefinition;
        }


        /// <summary>
        /// Viene richiamata 1 volta per ogni campo (ComboField) definito nella scheda
        /// </summary>
        protected override Beltevan.SDK.Web.Platform.UI.Definitions.ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
        {
            Beltevan.SDK.Web.Platform.UI.Definitions.ComboFieldDefinition myComboFieldDefinition = null;

            // Field names not listed in this switch get null, so they receive no combo definition.
            switch (theFieldName)
            {
                #region IDTIND___UID
                case "IDTIND___UID":
                    myComboFieldDefinition = new Beltevan.SDK.Web.Platform.UI.Definitions.ComboFieldDefinition();
                    myComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaTipiIndirizzo;
                    break;
                #endregion

                #region IDNAZION_UID
                case "IDNAZION_UID":
                    myComboFieldDefinition = new Beltevan.SDK.Web.Platform.UI.Definitions.ComboFieldDefinition();
                    myComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaNazioni;
                    break;
                #endregion

                #region IDSTATO__UID
                case "IDSTATO__UID":
                    myComboFieldDefinition = new Beltevan.SDK.Web.Platform.UI.Definitions.ComboFieldDefinition();
                    // Parent controls declare which fields a combo depends on. The state list
                    // follows the nation, and further down the commune list follows the province.
                    myComboFieldDefinition.TELNEREXParentHtmlControls.Add("IDNAZION_UID");
                    myComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaStati;
                    break;
                #endregion

                #region IDREGION_UID
                case "IDREGION_UID":
                    myComboFieldDefinition = new Beltevan.SDK.Web.Platform.UI.Definitions.ComboFieldDefinition();
                    // Region and province each list the other as a parent alongside the state, so
                    // the two combos depend on each other.
                    myComboFieldDefinition.TELNEREXParentHtmlControls.Add("IDSTATO__UID");
                    myComboFieldDefinition.TELNEREXParentHtmlControls.Add("IDPROVIN_UID");
                    myComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaRegioni;
                    break;
                #endregion

                #region IDPROVIN_UID
                case "IDPROVIN_UID":
                    myComboFieldDefinition = new Beltevan.SDK.Web.Platform.UI.Definitions.ComboFieldDefinition();
                    myComboFieldDefinition.TELNEREXParentHtmlControls.Add("IDSTATO__UID");
                    myComboFieldDefinition.TELNEREXParentHtmlControls.Add("IDREGION_UID");
                    myComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaProvince;
                    break;
                #endregion

                #region IDCOMUNE_UID
                case "IDCOMUNE_UID":
                    myComboFieldDefinition = new Beltevan.SDK.Web.Platform.UI.Definitions.ComboFieldDefinition();
                    myComboFieldDefinition.TELNEREXParentHtmlControls.Add("IDPROVIN_UID");
                    myComboFieldDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaComuni;
                    break;
                    #endregion
            }

            return myComboFieldDefinition;
        }

        #region UI

        /// <summary>
        /// Each wrapper casts the bound entity to INDI and forwards the custom data and parent keys
        /// unchanged. Any exception, including a failed cast when the bound entity is not an INDI,
        /// becomes an error message with null items, a null default value and a false result.
        /// </summary>
        private Boolean UIGetListaTipiIndirizzo(Beltevan.SDK.Core.Platform.Data.BoundEntity theBoundEntity, string theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                Beltevan.SDK.Core.Modules.DDB.Classes.INDI myINDI = (Beltevan.SDK.Core.Modules.DDB.Classes.INDI)theBoundEntity;
                return myINDI.UIGetListaTipiIndirizzo(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Same delegation and error handling as UIGetListaTipiIndirizzo, here for the nation list.
        /// </summary>
        private Boolean UIGetListaNazioni(Beltevan.SDK.Core.Platform.Data.BoundEntity theBoundEntity, string theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                Beltevan.SDK.Core.Modules.DDB.Classes.INDI myINDI = (Beltevan.SDK.Core.Modules.DDB.Classes.INDI)theBoundEntity;
                return myINDI.UIGetListaNazioni(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Same pattern, for the state list; the parent keys carry the selected nation.
        /// </summary>
        private Boolean UIGetListaStati(Beltevan.SDK.Core.Platform.Data.BoundEntity theBoundEntity, string theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                Beltevan.SDK.Core.Modules.DDB.Classes.INDI myINDI = (Beltevan.SDK.Core.Modules.DDB.Classes.INDI)theBoundEntity;
                return myINDI.UIGetListaStati(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Same pattern, for the region list; the parent keys carry the state and province.
        /// </summary>
        private Boolean UIGetListaRegioni(Beltevan.SDK.Core.Platform.Data.BoundEntity theBoundEntity, string theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                Beltevan.SDK.Core.Modules.DDB.Classes.INDI myINDI = (Beltevan.SDK.Core.Modules.DDB.Classes.INDI)theBoundEntity;
                return myINDI.UIGetListaRegioni(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Same pattern, for the province list; the parent keys carry the state and region.
        /// </summary>
        private Boolean UIGetListaProvince(Beltevan.SDK.Core.Platform.Data.BoundEntity theBoundEntity, string theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                Beltevan.SDK.Core.Modules.DDB.Classes.INDI myINDI = (Beltevan.SDK.Core.Modules.DDB.Classes.INDI)theBoundEntity;
                return myINDI.UIGetListaProvince(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Same pattern, for the commune list; the parent keys carry the province.
        /// </summary>
        private Boolean UIGetListaComuni(Beltevan.SDK.Core.Platform.Data.BoundEntity theBoundEntity, string theCustomData, System.Collections.SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                Beltevan.SDK.Core.Modules.DDB.Classes.INDI myINDI = (Beltevan.SDK.Core.Modules.DDB.Classes.INDI)theBoundEntity;
                return myINDI.UIGetListaComuni(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(Beltevan.SDK.Core.Platform.Data.BoundEntity theBoundEntity)
        {
            // When RequireCreate is true (insert), the title is "Nuovo Indirizzo"; read and edit
            // both fall through to the generic "Indirizzo".
            if (theBoundEntity.RequireCreate())
            {
                //Inserimento
                return "Nuovo Indirizzo";
            }
            else
            {
                //Modifica / Lettura
                Beltevan.SDK.Core.Modules.DDB.Classes.INDI myINDI = (Beltevan.SDK.Core.Modules.DDB.Classes.INDI)theBoundEntity;
            }
            return "Indirizzo";
        }
        #endregion
    }



    /// <summary>
    /// Binds the form to FPTR and adds a before-save hook that stamps the role from the custom
    /// data.
    /// </summary>
    public class DMS_FPTRController : Beltevan.SDK.Web.Platform.MVC.Portal.ControllerFormBase
    {
        public DMS_FPTRController()
            : base()
        {
            // Subscribed in the constructor, so the hook is already attached before any save runs
            // on this controller instance.
            TELNEREXOnBeforeSave += DMS_FPTRController_TELNEREXOnBeforeSave;
        }

        void DMS_FPTRController_TELNEREXOnBeforeSave(ref SDK.Core.Platform.Data.BoundEntity theBoundEntity, string theCustomData, List<KeyValuePair<string, string>> theCustomValues, ref string theWarning)
        {
            // With null custom data, RUOLO_TXC keeps whatever value the entity already has; any
            // non-null string, even an empty one, overwrites it. The cast requires the bound
            // entity to be an FPTR.
            if (theCustomData != null)
            {
                //Assegno il Ruolo nel campo RUOLO_TXC
                ((Beltevan.SDK.Core.Modules.DMS.Classes.FPTR)theBoundEntity).RUOLO_TXC = theCustomData;
            }
        }
        /// <summary>
        /// Action solo vista. restituisce la view "DMS_FPTR"
        /// </summary>
        public System.Web.Mvc.ActionResult DMS_FPTR()
        {
            return View();
        }

        /// <summary>
        /// Definisco quale tipo di FormBase è "DMS_FPTR"
        /// </summary>
        protected override Beltevan.SDK.Web.Platform.UI.Definitions.FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            Beltevan.SDK.Web.Platform.UI.Definitions.FormDefinition myFormDefinition = new Beltevan.SDK.Web.Platform.UI.Definitions.FormDefinition();

            myFormDefinition.TELNEREXEntityType = typeof(Beltevan.SDK.Core.Modules.DMS.Classes.FPTR);
            myFormDefinition.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition_TELNEREXOnRetrieveFormTitleFunction;

            return myFormDefinition;
        }

        public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(Beltevan.SDK.Core.Platform.Data.BoundEntity theBoundEntity)
        {
            // Same title rule as the address form: "Nuovo File" on insert, "File" otherwise.
            if (theBoundEntity.RequireCreate())
            {
                return "Nuovo File";
            }
            else
            {
                Beltevan.SDK.Core.Modules.DMS.Classes.FPTR myBE = (Beltevan.SDK.Core.Modules.DMS.Classes.FPTR)theBoundEntity;
            }
            return "File";
        }
    }
}
