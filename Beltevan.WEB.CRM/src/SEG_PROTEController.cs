/*
 * Configures the portal form for PROT.PROTE records, titled "Protocollo Entrata".
 * ControllerFormBase calls each override by name. They supply the form with its title and the
 * declared CMD_ANNULLA button, and two datalists filtered by the record id. They also supply link
 * fields for the sender contact and a SEG_PROTU record, and combos for TRIC and TDOC. Choosing a
 * sender runs GetValoriMittente, which fetches the contact's details through
 * PROTE.UIGetValoriMittente. The cancel button writes a timestamp to PROTANNU_DTC and saves the
 * record.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using System.Web.Mvc;
using System.Collections.Generic;
using SEG = Beltevan.SDK.Core.Modules.SEG;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;
using Beltevan.SDK.Web.Platform;
using static Beltevan.SDK.Core.Modules.SEG.Classes.PROT;
using System.Data;
using System.IO;
namespace Beltevan.WEB.CRM.Controllers
{
  public class SEG_PROTEController : ControllerFormBase
  {
    public ActionResult SEG_PROTE()
    {
      return View();
    }
      protected override FormDefinition TELNEREXOnRetrieveFormDefinition(string theOwnerEntityId, string theEntityId)
      {
          FormDefinition myReturn = new FormDefinition();
          myReturn.TELNEREXEntityType = typeof(SEG.Classes.PROT.PROTE);
          myReturn.TELNEREXOnRetrieveFormTitleFunction = myFormDefinition_TELNEREXOnRetrieveFormTitleFunction;
          // Declares the cancel button; its behaviour is supplied by TELNEREXOnRetrieveButtonDefinition
          // under the same name.
          myReturn.TELNEREXButtonDeclarations.Add("CMD_ANNULLA");
          return myReturn;
      }
      protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
      {
          DatalistDefinition myDatalistDefinition = null;

          switch (theDataListName)
          {
              // Attachments match on IDENTITY_UID and open in DMS_FPTR with custom data "ALLE".
              // Each row passes through the formatter below.
              case "datalist_alle":
                  myDatalistDefinition = new DatalistDefinition();
                  myDatalistDefinition.MSTDBViewName = "SEG_CONT_ALLE_LIST";
                  myDatalistDefinition.TELNEREXTargetFormName = "DMS_FPTR";
                  myDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDENTITY_UID";
                  myDatalistDefinition.TELNEREXCustomData = "ALLE";
                  myDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
                  myDatalistDefinition.TELNEREXOffsetWhereClause = "IDENTITY_UID = @ID";
                  myDatalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_ALLE_TELNEREXOnFormattingRowFunction;
                  break;
              // PRAF rows match on PROTID___UID, the same field SEG_PRAFController reads to find a
              // PRAF's owning protocol.
              case "datalist_praf":
                  myDatalistDefinition = new DatalistDefinition();
                  myDatalistDefinition.MSTDBViewName = "SEG_PRAF_LIST";
                  myDatalistDefinition.TELNEREXTargetFormName = "SEG_PRAF";
                  myDatalistDefinition.TELNEREXTargetFormParentFieldName = "PROTID___UID";
                  myDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
                  myDatalistDefinition.TELNEREXOffsetWhereClause = "PROTID___UID = @ID";
                  break;

              default:
                  break;
          }

          return myDatalistDefinition;
      }
      /// <summary>
      /// Called once per row. theRow holds the displayed values, which are changed in place, while
      /// theDataRow keeps the raw query values. Column 1 becomes an icon and column 3 a size text.
      /// </summary>
      public void myDatalistDefinition_ALLE_TELNEREXOnFormattingRowFunction(DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow)
      {
          string icona = Path.GetExtension(theRow[1].ToString());
          icona = icona.Replace(".", "").ToLower();
          string estensione = "";

          switch (icona)
          {
              case "xls":
              case "xlsx":
                  estensione = "fa-file-excel-o";
                  break;
              case "pdf":
                  estensione = "fa-file-pdf-o";
                  break;
              case "doc":
              case "docx":
                  estensione = "fa-file-word-o";
                  break;
              case "ppt":
              case "pptx":
                  estensione = "fa-file-powerpoint-o";
                  break;
              case "txt":
                  estensione = "fa-file-text-o";
                  break;
              case "zip":
              case "7z":
              case "rar":
                  estensione = "fa-file-archive-o";
                  break;
              case "png":
              case "jpg":
              case "bmp":
              case "tif":
              case "tiff":
              case "gif":
                  estensione = "fa-file-image-o";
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
                  estensione = "fa-file-video-o";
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
                  estensione = "fa-file-audio-o";
                  break;
              default:
                  estensione = "fa-file-o";
                  break;
          }
          estensione = "document_empty";

          theRow[1] = TELNEREXUtilityGetIcon(estensione);
          
          // The (long) cast unboxes the value, so column 3 of the query must hold an Int64. DBNull
          // or another numeric type throws InvalidCastException.
          long myDimensione = (long)theDataRow[3];
          // Thresholds use >, so a value exactly on a boundary shows in the smaller unit. 1024
          // gives "1,024 Bytes", 1536 gives 1536/1024 = "1.5 KB", and 1048576 gives "1,024 KB".
          // Separators follow the current culture.
          if (myDimensione > (1024 * 1024 * 1024))
              theRow[3] = ((decimal)myDimensione / 1073741824).ToString("#,##0.#") + " GB";
          else if (myDimensione > (1024 * 1024))
              theRow[3] = ((decimal)myDimensione / 1048576).ToString("#,##0.#") + " MB";
          else if (myDimensione > 1024)
              theRow[3] = ((decimal)myDimensione / 1024).ToString("#,##0.#") + " KB";
          else
              theRow[3] = myDimensione.ToString("#,##0") + " Bytes";
      }
    /// <summary>
    /// Supplies the behaviour for the declared CMD_ANNULLA button. It is marked as needing an
    /// existing entity. Any other button name returns null.
    /// </summary>
    protected override ButtonDefinition TELNEREXOnRetrieveButtonDefinition(string theButtonName, string theOwnerEntityId, string theEntityId, string theCustomData)
    {
      ButtonDefinition myReturn = null;
      switch (theButtonName)
      {
        case "CMD_ANNULLA":
          myReturn = new ButtonDefinition();
          myReturn.TELNEREXRequireExistingEntity = true;
          myReturn.TELNEREXOnClickFunction = myFormDefinition1_TELNEREXOnButtonClickFunction;
          break;
      }

      return myReturn;
    }

    /// <summary>
    /// Stamps PROTANNU_DTC with the server's local current time through BindingFigures, then saves
    /// the entity.
    /// </summary>
    private bool myFormDefinition1_TELNEREXOnButtonClickFunction(BoundEntity theBoundEntity, out buttonResult theButtonResult, out ErrorMessage theErrorMessage)
    {
      PROTE myPROTE = (PROTE)theBoundEntity;
      myPROTE.BindingFigures.SetFieldValue("PROTANNU_DTC", DateTime.Now);
      // Any result other than Success is raised as an exception, and no success message is
      // returned.
      if (myPROTE.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
        throw new ErrorMessageException(theErrorMessage);

      // After a successful save, the form is reloaded so the new value shows, together with the
      // success text.
      theButtonResult = new buttonResult();
      theButtonResult.reloadForm = true;
      theButtonResult.successMessage = "Operazione eseguita con successo";

      return true;
    }
    /// <summary>
    /// Returns a definition for ENTCONID_UID and IDPROT___UID, and null for any other field. Only
    /// the first reads data.
    /// </summary>
    protected override LinkFieldDefinition TELNEREXOnRetrieveLinkFieldDefinition(string theFieldName, string theCustomData, string theOwnerEntityId, string theEntityId)
    {
      LinkFieldDefinition myReturn = null;
      ErrorMessage myErrorMessage = null;
      switch (theFieldName)
      {
        case "ENTCONID_UID":

          myReturn = new LinkFieldDefinition();
          myReturn.TELNEREXDatalistDefinition.MSTDBViewName = "SEG_CONT_LOOKUP2";
          PROTE myPROTE = (PROTE)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(PROTE), SessionManager.GetAccountId(Session));
          myPROTE.ID_RGD = theEntityId;
          // If the protocol read fails or has no sender contact, no target form is set and nothing
          // is raised. A stored contact that cannot be read does throw.
          if (myPROTE.Read(out myErrorMessage) && myPROTE.ENTCONID_UID != null)
          {
            CONT myCONT = (CONT)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CONT), SessionManager.GetAccountId(Session));
            myCONT.ID_RGD = myPROTE.ENTCONID_UID;
            if (!myCONT.Read(out myErrorMessage))
              throw new ErrorMessageException(myErrorMessage);

            // Contact type "P" opens SEG_CONTP and "A" opens SEG_CONTA. Other types leave no
            // target form.
            if (myCONT.TIPO_TXC == "P")
            {
              myReturn.TELNEREXTargetFormName = "SEG_CONTP";
            }
            else if (myCONT.TIPO_TXC == "A")
            {
              myReturn.TELNEREXTargetFormName = "SEG_CONTA";
            }
            
          }

          // Attached in every case, so changing the sender always runs GetValoriMittente.
          myReturn.TELNEREXAfterValueChange += GetValoriMittente;
         
          break;

        // Links through the SEG_PRUS_QRY1_FULL view to the SEG_PROTU form. It passes no filter
        // parameters, so the lookup is not limited to this record.
        case "IDPROT___UID":

          myReturn = new LinkFieldDefinition();
          myReturn.TELNEREXDatalistDefinition.MSTDBViewName = "SEG_PRUS_QRY1_FULL";
          myReturn.TELNEREXTargetFormName = "SEG_PROTU";

          break;

        default:
          break;
      }

      return myReturn;
    }
    /// <summary>
    /// theValue is the chosen contact id. On success it returns true with exactly 9 strings, in the
    /// order of the out parameters below. Values are matched by position, so the order must stay
    /// fixed.
    /// </summary>
    private bool GetValoriMittente(BoundEntity theBoundEntity, string theParentRecordId, string theCustomData, string theValue, object theClientData, out serverFieldData theServerFieldData, out ErrorMessage theErrorMessage)
    {
      try
      {
        theServerFieldData = new serverFieldData();
        // A null or empty value gives 9 empty strings, matching the length of a successful result.
        if (theValue != null && theValue != "")
        {
          PROTE myPROTE = (PROTE)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(PROTE), SessionManager.GetAccountId(Session));
          string PROTMITNOME_XML;
          string PROTMITINDIR_XML;
          string PROTMITLOCA_XML;
          string PROT_PROV_E;
          string PROT_CAP_TXT;
          string PROT_NAZ_E;
          string PROTMITTELEFO_XML;
          string PROTMITFAX_____XML;
          string PROTMITEMAIL___XML;


          // A failed lookup is thrown and caught by this method's own catch. The caller then sees
          // false with an ErrorMessage rebuilt from the exception.
          if (!myPROTE.UIGetValoriMittente(theValue, out PROTMITNOME_XML, out PROTMITINDIR_XML, out PROTMITLOCA_XML, out PROT_PROV_E, out PROT_CAP_TXT, out PROT_NAZ_E, out PROTMITTELEFO_XML, out PROTMITFAX_____XML, out PROTMITEMAIL___XML, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);
          else
            theServerFieldData.data = new[] { PROTMITNOME_XML, PROTMITINDIR_XML, PROTMITLOCA_XML, PROT_PROV_E, PROT_CAP_TXT, PROT_NAZ_E, PROTMITTELEFO_XML, PROTMITFAX_____XML, PROTMITEMAIL___XML };
        }
        else
          theServerFieldData.data = new[] { "", "", "", "", "", "", "", "", "" };

        theErrorMessage = null;
        return true;
      }
      catch (Exception ex)
      {
        // Every exception ends here and returns false with null field data instead of propagating.
        theErrorMessage = new ErrorMessage(ex);
        theServerFieldData = null;
        return false;
      }

    }
    protected override ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theOwnerEntityId, string theEntityId)
    {
      ComboFieldDefinition myReturn = null;
      switch (theFieldName)
      {
        // Both combos list their entity by NOME_____TXG, sorted by that text. Other field names
        // get null.
        case "TRICID___UID":
          myReturn = new ComboFieldDefinition();
          myReturn.TELNEREXBoundEntityType = typeof(SEG.Classes.TRIC);
          myReturn.TELNEREXBoundEntityDisplayFieldName = "NOME_____TXG";
          myReturn.TELNEREXBoundEntityOrderType = ComboFieldDefinition.OrderTypes.ByText;
          break;
        case "TDOCID___UID":
          myReturn = new ComboFieldDefinition();
          myReturn.TELNEREXBoundEntityType = typeof(SEG.Classes.TDOC);
          myReturn.TELNEREXBoundEntityDisplayFieldName = "NOME_____TXG";
          myReturn.TELNEREXBoundEntityOrderType = ComboFieldDefinition.OrderTypes.ByText;
          break;
      }
      return myReturn;
    }
    public string myFormDefinition_TELNEREXOnRetrieveFormTitleFunction(BoundEntity theBoundEntity)
    {
      // RequireCreate true gives the "Nuovo" title before any PROTE fields are read.
      if (theBoundEntity.RequireCreate() == true)
        return "Nuovo Protocollo Entrata";

      PROTE myPROTE = (PROTE)theBoundEntity;
      DateTime? myData = myPROTE == null ? (DateTime?)null : myPROTE.PROTDATA_DTR;
      long myNumero = myPROTE == null ? 0 : myPROTE.PROTNUME_ING;

      // Only PROTTIPO_TXC "E" gets a numbered title. The number is padded with "0000", so 7
      // becomes "0007" while 12345 stays "12345", and the date is shown as dd/MM/yyyy.
      // PROTDATA_DTR must have a value, since .Value on an empty DateTime? throws
      // InvalidOperationException.
      if (myPROTE.PROTTIPO_TXC == "E")
        return "Protocollo Entrata n. " + myNumero.ToString("0000") + " del " + myData.Value.ToString("dd/MM/yyyy");
      else
        return "Protocollo Entrata";

    }

  }
}
