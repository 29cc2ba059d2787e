/*
 * Drives the web form for PROTU records: it builds the form definition with title and
 * field-locking callbacks, three child lists, one link lookup, two combo sources and one button.
 * Each overridden TELNEREXOnRetrieve method maps a name to a definition and returns null for any
 * name it does not handle. The declared button CMD_ANNULLA stamps PROTANNU_DTC with the current
 * time, saves the entity and reloads the form. Rows of the attachment list get an icon in column 1
 * and a readable size in column 3.
 */
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web.Mvc;
using static Beltevan.SDK.Core.Modules.SEG.Classes.PROT;

namespace Beltevan.WEB.CRM.Controllers
{
    public class SEG_PROTUController : ControllerFormBase
    {
        public ActionResult SEG_PROTU()
        {
            return View();
        }

        protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
        {
            // Binds the form to PROTU and wires the title callback and the bound-field callback
            // defined further down in this controller.
            FormDefinition myFormDefinition = new FormDefinition
            {
                TELNEREXEntityType = typeof(PROTU),
                TELNEREXOnRetrieveFormTitleFunction = myFormDefinition_TELNEREXOnRetrieveFormTitleFunction,
                TELNEREXOnFormattingBoundFieldsFunction = myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction
            };
            // The name must match the one handled in TELNEREXOnRetrieveButtonDefinition; any other name
            // gets a null definition there.
            myFormDefinition.TELNEREXButtonDeclarations.Add("CMD_ANNULLA");
            return myFormDefinition;
        }

        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
        {
            DatalistDefinition myDatalistDefinition = null;

            // A list name not matched below leaves the definition null.
            switch (theDataListName)
            {
                case "datalist_alle":
                    // Attachment list: the parent record id is passed as @ID and filters
                    // SEG_CONT_ALLE_LIST on IDENTITY_UID, and opening a row targets DMS_FPTR. It
                    // is the only list with a row formatter.
                    myDatalistDefinition = new DatalistDefinition
                    {
                        MSTDBViewName = "SEG_CONT_ALLE_LIST",
                        TELNEREXTargetFormName = "DMS_FPTR",
                        TELNEREXTargetFormParentFieldName = "IDENTITY_UID",
                        TELNEREXCustomData = "ALLE",
                        TELNEREXParentRecordIdParameterName = "@ID",
                        TELNEREXOffsetWhereClause = "IDENTITY_UID = @ID",
                        TELNEREXOnFormattingRowFunction = myDatalistDefinition_ALLE_TELNEREXOnFormattingRowFunction
                    };
                    break;

                case "datalist_pres":
                    // The pres and prds lists both filter their views on PROTID___UID = @ID, so
                    // they show only rows belonging to the current record.
                    myDatalistDefinition = new DatalistDefinition
                    {
                        MSTDBViewName = "SEG_PRES_LIST",
                        TELNEREXTargetFormName = "SEG_PRES",
                        TELNEREXTargetFormParentFieldName = "PROTID___UID",
                        TELNEREXParentRecordIdParameterName = "@ID",
                        TELNEREXOffsetWhereClause = "PROTID___UID = @ID"
                    };
                    break;
                case "datalist_prds":
                    myDatalistDefinition = new DatalistDefinition
                    {
                        MSTDBViewName = "SEG_PRDS_LIST",
                        TELNEREXTargetFormName = "SEG_PRDS",
                        TELNEREXTargetFormParentFieldName = "PROTID___UID",
                        TELNEREXParentRecordIdParameterName = "@ID",
                        TELNEREXOffsetWhereClause = "PROTID___UID = @ID"
                    };
                    break;
            }
            return myDatalistDefinition;
        }

        /// <summary>
        /// Rewrites the displayed row in place: cell 1 becomes an icon and cell 3 a size text,
        /// while theDataRow keeps the raw values.
        /// </summary>
        public void myDatalistDefinition_ALLE_TELNEREXOnFormattingRowFunction(DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<Object> theRow)
        {
            string myExtension = Path.GetExtension(theRow[1].ToString());
            myExtension = myExtension.Replace(".", "").ToLower();

            string myIconName = "";

            switch (myExtension)
            {
                case "xls":
                case "xlsx":
                    myIconName = "fa-file-excel-o";
                    break;

                case "pdf":
                    myIconName = "fa-file-pdf-o";
                    break;

                case "doc":
                case "docx":
                    myIconName = "fa-file-word-o";
                    break;

                case "ppt":
                case "pptx":
                    myIconName = "fa-file-powerpoint-o";
                    break;

                case "txt":
                    myIconName = "fa-file-text-o";
                    break;

                case "zip":
                case "7z":
                case "rar":
                    myIconName = "fa-file-archive-o";
                    break;

                case "png":
                case "jpg":
                case "bmp":
                case "tif":
                case "tiff":
                case "gif":
                    myIconName = "fa-file-image-o";
                    break;

                case "avi":
                case "mp4":
                case "mpeg":
                case "mpg":
                case "wmv":
                case "3gp":
                case "m4v":
                case "flv":
                case "ogg":
                    myIconName = "fa-file-video-o";
                    break;

                case "wav":
                case "mp3":
                case "aac":
                case "aiff":
                case "flac":
                case "m4a":
                case "m4p":
                case "mid":
                case "midi":
                case "wma":
                    myIconName = "fa-file-audio-o";
                    break;

                default:
                    myIconName = "fa-file-o";
                    break;
            }

            myIconName = "document_empty";
            // Replaces the cell in column 1 with what TELNEREXUtilityGetIcon returns for the icon
            // name.
            theRow[1] = TELNEREXUtilityGetIcon(myIconName);

            // The unboxing cast needs column 3 of the data row to hold a boxed long; any other
            // type or a DBNull throws InvalidCastException.
            long mySize = (long)theDataRow[3];
            // Thresholds are strict, so exactly 1024 bytes shows as "1,024 Bytes". Example:
            // 1,572,864 is above 1,048,576, so it is divided by 1,048,576 and shown as "1.5 MB",
            // keeping at most one decimal.
            if (mySize > 1073741824)
            {
                theRow[3] = ((decimal)mySize / 1073741824).ToString("#,##0.#") + " GB";
            }
            else if (mySize > 1048576)
            {
                theRow[3] = ((decimal)mySize / 1048576).ToString("#,##0.#") + " MB";
            }
            else if (mySize > 1024)
            {
                theRow[3] = ((decimal)mySize / 1024).ToString("#,##0.#") + " KB";
            }
            else
            {
                theRow[3] = (mySize).ToString("#,##0") + " Bytes";
            }
        }

        /// <summary>
        /// Locks the two destination fields once the record no longer requires creation, the same
        /// test the title uses to show the new-record title, so they can be set only on a new
        /// record.
        /// </summary>
        public void myFormDefinition1_TELNEREXOnFormattingBoundFieldsFunction(BoundEntity theBoundEntity, ref List<formField> theFormFields)
        {
            PROTU myEntity = (PROTU)theBoundEntity;
            foreach (var myFormField in theFormFields)
            {
                switch (myFormField.boundFieldName)
                {
                    case "IDDESAST_UID":
                        if (!myEntity.RequireCreate())
                        {
                            myFormField.editable = false;
                        }
                        break;
                    case "DESAST___TXG":
                        if (!myEntity.RequireCreate())
                        {
                            myFormField.editable = false;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Only IDPROT___UID gets a link; its lookup reads SEG_PREN_QRY1_FULL and opens SEG_PROTE.
        /// </summary>
        protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            LinkFieldDefinition myLinkFieldDefinition = null;
            if (theFieldName == "IDPROT___UID")
            {
                myLinkFieldDefinition = new LinkFieldDefinition();
                myLinkFieldDefinition.TELNEREXDatalistDefinition.MSTDBViewName = "SEG_PREN_QRY1_FULL";
                myLinkFieldDefinition.TELNEREXTargetFormName = "SEG_PROTE";
            }
            return myLinkFieldDefinition;
        }

        protected override ButtonDefinition TELNEREXOnRetrieveButtonDefinition(string theButtonName, string theOwnerEntityId, string theEntityId, string theCustomData)
        {
            ButtonDefinition myButtonDefinition = null;
            if (theButtonName == "CMD_ANNULLA")
            {
                // The button needs a saved record, as the click handler updates the existing
                // entity.
                myButtonDefinition = new ButtonDefinition();
                myButtonDefinition.TELNEREXRequireExistingEntity = true;
                myButtonDefinition.TELNEREXOnClickFunction = myFormDefinition1_TELNEREXOnButtonClickFunction;
            }
            return myButtonDefinition;
        }

        /// <summary>
        /// Registered as the CMD_ANNULLA click handler in TELNEREXOnRetrieveButtonDefinition.
        /// </summary>
        private bool myFormDefinition1_TELNEREXOnButtonClickFunction(BoundEntity theBoundEntity, out buttonResult theButtonResult, out ErrorMessage theErrorMessage)
        {
            PROTU myEntity = (PROTU)theBoundEntity;

            // Stamps the field in memory only; nothing is stored until Update succeeds.
            myEntity.BindingFigures.SetFieldValue("PROTANNU_DTC", DateTime.Now);

            if (myEntity.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
            {
                // On any result other than Success, the error is thrown instead of returned, so
                // theButtonResult is never assigned on that path.
                throw new ErrorMessageException(theErrorMessage);
            }

            theButtonResult = new buttonResult();
            // Reloading makes the form show the saved PROTANNU_DTC value.
            theButtonResult.reloadForm = true;
            theButtonResult.successMessage = "Operazione eseguita con successo";
            return true;
        }

        protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
        {
            ComboFieldDefinition myDefinition = null;
            switch (theFieldName)
            {
                case "TDOCID___UID":
                    // TDOCID___UID lists TDOC entities, showing NOME_____TXG and sorted by that
                    // text.
                    myDefinition = new ComboFieldDefinition();
                    myDefinition.TELNEREXBoundEntityType = typeof(TDOC);
                    myDefinition.TELNEREXBoundEntityDisplayFieldName = "NOME_____TXG";
                    myDefinition.TELNEREXBoundEntityOrderType = ComboFieldDefinition.OrderTypes.ByText;
                    break;
                case "IDDESAST_UID":
                    myDefinition = new ComboFieldDefinition();
                    // IDDESAST_UID has no fixed entity source; its values come from the entity
                    // through the wrapper below.
                    myDefinition.TELNEREXOnRetrieveFieldValuesFunction = UIGetListaDestAstrattiProtUscita;
                    break;
            }
            return myDefinition;
        }

        /// <summary>
        /// Delegates to the PROTU method of the same name and turns any exception into an
        /// ErrorMessage with null items and default value and a false result, so a failure is
        /// reported to the caller instead of propagating.
        /// </summary>
        private bool UIGetListaDestAstrattiProtUscita(BoundEntity theBoundEntity, string theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theItems, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                PROTU myEntity = (PROTU)theBoundEntity;

                return myEntity.UIGetListaDestAstrattiProtUscita(theCustomData, theParentKeys, out theItems, out theDefaultValue, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theItems = null;
                theDefaultValue = null;
                return false;
            }
        }

        public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            // A record that still requires creation gets the new-record title before any PROTU
            // field is read.
            if (theBoundEntity.RequireCreate())
                return "Nuovo Protocollo Uscita";

            PROTU myEntity = (PROTU)theBoundEntity;

            DateTime? myProtData = myEntity.PROTDATA_DTR;

            long myProtNume = myEntity == null ? 0 : myEntity.PROTNUME_ING;

            // Only type "E" gets a numbered title: number 7 dated 3 March of a year becomes
            // "Protocollo Uscita n. 0007 del 03/03/…", with the number padded to four digits and
            // the date as dd/MM/yyyy.
            if (myEntity.PROTTIPO_TXC == "E")
            {
                return "Protocollo Uscita n. " + myProtNume.ToString("0000") + " del " + myProtData.Value.ToString("dd/MM/yyyy");
            }

            // Any other PROTTIPO_TXC value gets the plain title without number or date.
            return "Protocollo Uscita";
        }
    }
}
