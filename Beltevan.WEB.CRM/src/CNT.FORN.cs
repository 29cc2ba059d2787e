using System;
using System.Web;
using System.Web.Mvc;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using System.Data;
using System.Collections.Generic;
using System.IO;

namespace Beltevan.WEB.CRM.Controllers
{
    public class CNT_FORNController : Beltevan.SDK.Web.Platform.MVC.Portal.ControllerFormBase
    {
        //
        // GET: /CNT_FORN/

        public ActionResult CNT_FORN()
        {
            return View();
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
                case "cnt_forn_datalist1":

                    theDatalistDefinition = new DatalistDefinition();
                    theDatalistDefinition.MSTDBViewName = "CNT_FORN_CNTR_LIST";

                    theDatalistDefinition.TELNEREXTargetFormName = "ACQ_CNTR";                           //nome del form figlio
                    // This field name must stay the same column used in TELNEREXOffsetWhereClause, so
                    // that a child created from the list shows up in the same filtered list.
                    theDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDFORN___UID";   //campo del form figlio da valorizzare con l'id del form padre

                    // The parameter name must match the placeholder written in the where clause,
                    // or the filter is left unbound.
                    theDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID"; //questo è il parametro di riferimento del padre all'interno del filtro della lista dati
                    theDatalistDefinition.TELNEREXOffsetWhereClause = "IDFORN___UID = @ID"; //filtro della lista dati

                    break;

                case "datalist_fptr_alfo":

                    theDatalistDefinition = new DatalistDefinition();
                    theDatalistDefinition.MSTDBViewName = "CNT_FORN_ALFO_LIST";

                    theDatalistDefinition.TELNEREXTargetFormName = "DMS_FPTR";                           //nome del form figlio
                    theDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDENTITY_UID";   //campo del form figlio da valorizzare con l'id del form padre

                    // TELNEREXCustomData tags the attachment list as "ALFO". The same child form
                    // DMS_FPTR is shared with other lists, and this value tells them apart.
                    theDatalistDefinition.TELNEREXCustomData = "ALFO";
                    theDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID"; //questo è il parametro di riferimento del padre all'interno del filtro della lista dati
                    theDatalistDefinition.TELNEREXOffsetWhereClause = "IDENTITY_UID = @ID"; //filtro della lista dati

                    // Rows of this list go through the formatter below, which rewrites columns 1
                    // and 3.
                    theDatalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_ALFO_TELNEREXOnFormattingRowFunction;

                    break;
            }

            return theDatalistDefinition;
        }

        /// <summary>
        /// formatta una riga della lista dati degli allegati
        /// </summary>
        /// <param name="theDatalistDefinition">configurazione della lista dati di cui effettuare il formattazione</param>
        /// <param name="theDataRow">riga del db da usare per creare la riga della datalist</param>
        /// <param name="theRow">riga della datalist</param>
        public void myDatalistDefinition_ALFO_TELNEREXOnFormattingRowFunction(DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow)
        {
            // Column 1 arrives holding the attachment file name. Path.GetExtension returns the
            // extension with its leading dot, or an empty string when there is none, so such names
            // fall to the default case. On .NET Framework it throws ArgumentException when the
            // name contains characters that are invalid in a path.
            string FileName = Path.GetExtension(theRow[1].ToString());
            // The dot is stripped and the text lower-cased so that "Report.PDF" and "report.pdf"
            // both match the "pdf" case.
            FileName = FileName.Replace(".", "").ToLower();
            string webIconStyleImgClass = "";

            switch (FileName)
            {
                case "xls":
                case "xlsx":
                    webIconStyleImgClass = "fa-file-excel-o";
                    break;
                case "pdf":
                    webIconStyleImgClass = "fa-file-pdf-o";
                    break;
                case "doc":
                case "docx":
                    webIconStyleImgClass = "fa-file-word-o";
                    break;
                case "ppt":
                case "pptx":
                    webIconStyleImgClass = "fa-file-powerpoint-o";
                    break;
                case "txt":
                    webIconStyleImgClass = "fa-file-text-o";
                    break;
                case "zip":
                case "7z":
                case "rar":
                    webIconStyleImgClass = "fa-file-archive-o";
                    break;
                case "png":
                case "jpg":
                case "bmp":
                case "tif":
                case "tiff":
                case "gif":
                    webIconStyleImgClass = "fa-file-image-o";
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
                    webIconStyleImgClass = "fa-file-video-o";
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
                    webIconStyleImgClass = "fa-file-audio-o";
                    break;
                default:
                    webIconStyleImgClass = "fa-file-o";
                    break;
            }
            webIconStyleImgClass = "document_empty";

            // From here on, column 1 holds the icon markup in place of the file name, so nothing
            // after this line can read the name back from theRow.
            theRow[1] = TELNEREXUtilityGetIcon(webIconStyleImgClass);

            // The unboxing cast only succeeds when column 3 of the view holds a 64-bit integer.
            // Any other column type, or DBNull, throws InvalidCastException.
            long Bytes = (long)theDataRow[3];

            // The comparisons are strict, so a size of exactly 1024 bytes still shows as "1,024
            // Bytes". For example, 1572864 bytes shows as "1.5 MB". The separators follow the
            // current thread culture.
            if (Bytes > 1073741824)
            {
                // The "#,##0.#" format keeps at most one rounded decimal and drops it when it is
                // zero. For example, 2147483648 bytes shows as "2 GB".
                theRow[3] = ((decimal)Bytes / 1073741824).ToString("#,##0.#") + " GB";
                return;
            }

            if (Bytes > 1048576)
            {
                theRow[3] = ((decimal)Bytes / 1048576).ToString("#,##0.#") + " MB";
                return;
            }

            if (Bytes > 1024)
            {
                theRow[3] = ((decimal)Bytes / 1024).ToString("#,##0.#") + " KB";
                return;
            }

            // Below 1 KB the size has no fractional part, so the format has no decimal place.
            theRow[3] = (Bytes).ToString("#,##0") + " Bytes";
            return;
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

            theFormDefinition.TELNEREXEntityType = typeof(Beltevan.SDK.Core.Modules.CNT.Classes.FORN);

            theFormDefinition.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition_TELNEREXOnRetrieveFormTitleFunction; //sovrascrive il titolo del form

            return theFormDefinition;
        }

        /// <summary>
		/// metodo chiamato solo una volta, in fase di creazione della form lato server.
		/// specifica le configurazioni dei campi relazione della form
		/// </summary>
		/// <param name="theFieldName">nome del campo relazione</param>
		/// <returns>configurazione del campo relazione</returns>
        protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
        {
            LinkFieldDefinition theLinkDefinition = null;

            switch (theFieldName)
            {
                case "IDCONTAT_UID":
                    theLinkDefinition = new LinkFieldDefinition();
                    theLinkDefinition.TELNEREXDatalistDefinition.MSTDBViewName = "SEG_CONT_LOOKUP";
                    break;

                case "IDCONTRA_UID":
                    theLinkDefinition = new LinkFieldDefinition();
                    theLinkDefinition.TELNEREXDatalistDefinition.MSTDBViewName = "SEG_CONTP_LOOKUP";
                    break;
            }

            return theLinkDefinition;
        }

        /// <summary>
		/// metodo chiamato solo una volta, in fase di creazione della form lato server.
		/// specifica le configurazioni dei campi combobox della form
		/// </summary>
		/// <param name="theFieldName">nome del campo combobox</param>
		/// <returns>configurazione del campo combobox</returns>
		protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
        {
            ComboFieldDefinition theComboDefinition = null;
            switch (theFieldName)
            {
                case "IDTPAG___UID":
                    theComboDefinition = new ComboFieldDefinition();
                    theComboDefinition.TELNEREXBoundEntityType = typeof(Beltevan.SDK.Core.Modules.CNT.Classes.TPAG);
                    theComboDefinition.TELNEREXBoundEntityDisplayFieldName = "NOME_____TXG";

                    // The payment types are listed in descending order instead of the default
                    // order.
                    theComboDefinition.TELNEREXBoundEntityOrderType = ComboFieldDefinition.OrderTypes.Descending;
                    break;
            }
            return theComboDefinition;
        }

        /// <summary>
        /// A new record has no contact ids yet, so the related reads are skipped and a generic
        /// title is returned.
        /// </summary>
        public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
        {
            //nel caso di nuova creazione setto un titolo generico siccome sono in nuova creazione non ho nemmeno gli id cui fare riferimento
            if (theBoundEntity.RequireCreate()) return "Nuovo Fornitore";

            Beltevan.SDK.Core.Modules.CNT.Classes.FORN FORN = (Beltevan.SDK.Core.Modules.CNT.Classes.FORN)theBoundEntity;

            ErrorMessage theErrorMessage = null;

            //Segnalazione collegata
            Beltevan.SDK.Core.Modules.SEG.Classes.CONT SEGCONT = (Beltevan.SDK.Core.Modules.SEG.Classes.CONT)Beltevan.SRV.Core.Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(Beltevan.SDK.Core.Modules.SEG.Classes.CONT), Beltevan.SDK.Web.Platform.Portal.SessionManager.GetAccountId(Session));
            // Each read is keyed by one of the two link fields. If either read fails, the title is
            // an empty string and no exception reaches the caller.
            SEGCONT.ID_RGD = FORN.IDCONTAT_UID;
            if (!SEGCONT.Read(out theErrorMessage)) return "";

            //Segnalazione collegata
            Beltevan.SDK.Core.Modules.SEG.Classes.CONT TESTATA = (Beltevan.SDK.Core.Modules.SEG.Classes.CONT)Beltevan.SRV.Core.Endpoints.GetBoundEntity(Beltevan.SDK.Web.Platform.HostHeaderManager.GetEndPointName(Request), typeof(Beltevan.SDK.Core.Modules.SEG.Classes.CONT), Beltevan.SDK.Web.Platform.Portal.SessionManager.GetAccountId(Session));
            TESTATA.ID_RGD = FORN.IDCONTRA_UID;
            if (!TESTATA.Read(out theErrorMessage)) return "";


            return "Fornitore";
        }
    }
}
