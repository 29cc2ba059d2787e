/*
 * Serves read-only customer portal lists of offers, offer orders and orders. Each action only
 * returns its view; the list data comes from TELNEREXOnRetrieveDatalistDefinition, which builds a
 * definition by list name. For the top-level lists, that definition filters rows to the customer
 * code found from the session. The offer lists attach one of two row formatters, which turn
 * document-name cells into links that open the stored PDF through /CRM/TELNEREXOpenFile. The two
 * order lists chain to a phase list, which chains to an update list; those child lists filter by
 * the parent record id in @ID instead of by customer.
 */
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.COM.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SRV.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Mvc;

namespace Beltevan.WEB.CRM.Controllers {
    /// <summary>
    /// Customer portal views. The action names match the datalist names below with the "_datalist"
    /// suffix removed, and each view requests its list through TELNEREXOnRetrieveDatalistDefinition.
    /// </summary>
    public class COMController : ControllerDataBase {

        /// <summary>
        /// Each of the eight actions does nothing beyond returning the view named after it.
        /// </summary>
        public ActionResult OFFRA() {
            return View();
        }

        public ActionResult OFFRS() {
            return View();
        }

        public ActionResult OFFRT() {
            return View();
        }

        public ActionResult OFFROA() {
            return View();
        }

        public ActionResult OFFROC() {
            return View();
        }

        public ActionResult OFFROT() {
            return View();
        }

        public ActionResult CORDIC() {
            return View();
        }

        public ActionResult CORDCN() {
            return View();
        }

        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId) {
          ErrorMessage theErrorMessage = null;

          //Istanzio una copia dell'entità CUST collegata al'EndPoint di riferimento
          CUST Cust = (CUST)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CUST), SessionManager.GetAccountId(Session));
        
          //Da ID_CONTATTO in sessione prendo il codice cliente
          string IdCliente = null;
          // The key passed to the lookup is the session's company id, not the account id used to
          // bind the entity above. When the lookup returns false, its error message is thrown, and
          // no definition is produced for any list.
          if (!Cust.GetIdClienteByContatto(SessionManager.GetCompanyId(Session), out IdCliente, out theErrorMessage)) {
              throw new ErrorMessageException(theErrorMessage);
          }
          // Doubling single quotes keeps the code inside the quoted literal of the where clauses
          // below; for example, AB'1 becomes AB''1, which the database reads back as AB'1.
          IdCliente = IdCliente == null ? null : IdCliente.Replace("'", "''");

          DatalistDefinition theDatalistDefinition = null;
          // A name that matches no case leaves the definition null, and null is what the method
          // returns for it.
          switch (theDataListName) {
            // OFFRA, OFFRS and OFFRT read the same view and differ only in the expiry filter: not
            // yet expired, expired, or all. Rows whose DATA_SCADENZA is NULL match neither
            // comparison, so they appear only in OFFRT.
            case "OFFRA_datalist":
              theDatalistDefinition = new DatalistDefinition();
              theDatalistDefinition.MSTDBViewName = "COM_WEBCRM_OFFR_AREA";
              theDatalistDefinition.TELNEREXShowAddButton = false;
              theDatalistDefinition.TELNEREXShowDeleteButton = false;
              theDatalistDefinition.TELNEREXShowEditButton = false;
              theDatalistDefinition.TELNEREXPageLength = 50;
              theDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(OFFR);
              // GETDATE() is evaluated by the database with the time of day. For example, a
              // DATA_SCADENZA holding today at 00:00 already counts as expired at 10:00, and the
              // row moves to OFFRS.
              theDatalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = '" + IdCliente + "' AND DATA_SCADENZA >= GETDATE()";
              // This formatter writes column 7 of each row.
              theDatalistDefinition.TELNEREXOnFormattingRowFunction = this.myDatalistDefinition_OFFR_TELNEREXOnFormattingRowFunction;
              break;
            case "OFFRS_datalist":
              theDatalistDefinition = new DatalistDefinition();
              theDatalistDefinition.MSTDBViewName = "COM_WEBCRM_OFFR_AREA";
              theDatalistDefinition.TELNEREXShowAddButton = false;
              theDatalistDefinition.TELNEREXShowDeleteButton = false;
              theDatalistDefinition.TELNEREXShowEditButton = false;
              theDatalistDefinition.TELNEREXPageLength = 50;
              theDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(OFFR);
              theDatalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = '" + IdCliente + "' AND DATA_SCADENZA < GETDATE()";
              theDatalistDefinition.TELNEREXOnFormattingRowFunction = this.myDatalistDefinition_OFFR_TELNEREXOnFormattingRowFunction;
              break;
            case "OFFRT_datalist":
              theDatalistDefinition = new DatalistDefinition();
              theDatalistDefinition.MSTDBViewName = "COM_WEBCRM_OFFR_AREA";
              theDatalistDefinition.TELNEREXShowAddButton = false;
              theDatalistDefinition.TELNEREXShowDeleteButton = false;
              theDatalistDefinition.TELNEREXShowEditButton = false;
              theDatalistDefinition.TELNEREXPageLength = 50;
              theDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(OFFR);
              theDatalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = '" + IdCliente + "'";
              theDatalistDefinition.TELNEREXOnFormattingRowFunction = this.myDatalistDefinition_OFFR_TELNEREXOnFormattingRowFunction;
              break;
            // OFFROA, OFFROC and OFFROT read the offer/order view and split it by the
            // DATA_INIZIO_DEC to DATA_FINE_DEC_5000 window.
            case "OFFROA_datalist":
              theDatalistDefinition = new DatalistDefinition();
              theDatalistDefinition.MSTDBViewName = "COM_WEBCRM_OFFR_ORD_AREA";
              theDatalistDefinition.TELNEREXShowAddButton = false;
              theDatalistDefinition.TELNEREXShowDeleteButton = false;
              theDatalistDefinition.TELNEREXShowEditButton = false;
              theDatalistDefinition.TELNEREXPageLength = 50;
              theDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(OFFR);
              // BETWEEN includes both ends, so a row is still active on the exact
              // DATA_FINE_DEC_5000 instant. Rows whose DATA_INIZIO_DEC is still in the future fall
              // in neither OFFROA nor OFFROC, and show only in OFFROT.
              theDatalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = '" + IdCliente + "' AND GETDATE() BETWEEN DATA_INIZIO_DEC AND DATA_FINE_DEC_5000";
              // This formatter links two documents per row, in columns 8 and 9.
              theDatalistDefinition.TELNEREXOnFormattingRowFunction = this.myDatalistDefinition_OFFR_ORD_TELNEREXOnFormattingRowFunction;
              break;
            case "OFFROC_datalist":
              theDatalistDefinition = new DatalistDefinition();
              theDatalistDefinition.MSTDBViewName = "COM_WEBCRM_OFFR_ORD_AREA";
              theDatalistDefinition.TELNEREXShowAddButton = false;
              theDatalistDefinition.TELNEREXShowDeleteButton = false;
              theDatalistDefinition.TELNEREXShowEditButton = false;
              theDatalistDefinition.TELNEREXPageLength = 50;
              theDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(OFFR);
              theDatalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = '" + IdCliente + "' AND GETDATE() > DATA_FINE_DEC_5000";
              theDatalistDefinition.TELNEREXOnFormattingRowFunction = this.myDatalistDefinition_OFFR_ORD_TELNEREXOnFormattingRowFunction;
              break;
            case "OFFROT_datalist":
              theDatalistDefinition = new DatalistDefinition();
              theDatalistDefinition.MSTDBViewName = "COM_WEBCRM_OFFR_ORD_AREA";
              theDatalistDefinition.TELNEREXShowAddButton = false;
              theDatalistDefinition.TELNEREXShowDeleteButton = false;
              theDatalistDefinition.TELNEREXShowEditButton = false;
              theDatalistDefinition.TELNEREXPageLength = 50;
              theDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(OFFR);
              theDatalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = '" + IdCliente  + "'";
              theDatalistDefinition.TELNEREXOnFormattingRowFunction = this.myDatalistDefinition_OFFR_ORD_TELNEREXOnFormattingRowFunction;
              break;
            // CORDIC and CORDCN differ only in the view they read; both filter by customer alone.
            case "CORDIC_datalist":
              theDatalistDefinition = new DatalistDefinition();
              theDatalistDefinition.MSTDBViewName = "COM_WEBCRM_CORD_INCORSO_AREA";
              theDatalistDefinition.TELNEREXShowAddButton = false;
              theDatalistDefinition.TELNEREXShowDeleteButton = false;
              theDatalistDefinition.TELNEREXShowEditButton = false;
              theDatalistDefinition.TELNEREXPageLength = 50;
              theDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(CORD);
              theDatalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = '" + IdCliente + "'";
              // The child name must match a case in this switch; any other name would get a null
              // definition.
              theDatalistDefinition.TELNEREXChildDataLists.Add("OFAS_datalist1");
              // Clicking a row scrolls to the phase list's form, which shows the phases of the
              // clicked order.
              theDatalistDefinition.TELNEREXScrollToElementOnClick = "frmListaFasiOrdine";
              break;
            case "CORDCN_datalist":
              theDatalistDefinition = new DatalistDefinition();
              theDatalistDefinition.MSTDBViewName = "COM_WEBCRM_CORD_CONCLUSI_AREA";
              theDatalistDefinition.TELNEREXShowAddButton = false;
              theDatalistDefinition.TELNEREXShowDeleteButton = false;
              theDatalistDefinition.TELNEREXShowEditButton = false;
              theDatalistDefinition.TELNEREXPageLength = 50;
              theDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(CORD);
              theDatalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = '" + IdCliente + "'";
              theDatalistDefinition.TELNEREXChildDataLists.Add("OFAS_datalist1");
              theDatalistDefinition.TELNEREXScrollToElementOnClick = "frmListaFasiOrdine";
              break;
            // This list has no customer filter of its own. Its rows are limited only through @ID,
            // which holds the parent order's record id and is matched against ID_ORDINE.
            case "OFAS_datalist1":
              theDatalistDefinition = new DatalistDefinition();
              theDatalistDefinition.MSTDBViewName = "COM_WEBCRM_OFAS_LIST1";
              theDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDCORD___UID";
              theDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
              theDatalistDefinition.TELNEREXOffsetWhereClause = "ID_ORDINE = @ID";
              theDatalistDefinition.TELNEREXShowAddButton = false;
              theDatalistDefinition.TELNEREXShowDeleteButton = false;
              theDatalistDefinition.TELNEREXShowEditButton = false;
              // Automatic selection of the last row is turned off here and in the update list
              // below. The top-level lists keep whatever the definition defaults to.
              theDatalistDefinition.TELNEREXSelectLastRowAfterInitialize = false;
              theDatalistDefinition.TELNEREXPageLength = 20;
              theDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(OFAS);
              theDatalistDefinition.TELNEREXChildDataLists.Add("OFAG_datalist1");
              theDatalistDefinition.TELNEREXScrollToElementOnClick = "frmListaAggiornamentiFase";
              break;
            // This is the last level of the order, phase and update chain; it declares no child
            // list and no scroll target.
            case "OFAG_datalist1":
              theDatalistDefinition = new DatalistDefinition();
              theDatalistDefinition.MSTDBViewName = "COM_WEBCRM_OFAG_LIST1";
              theDatalistDefinition.TELNEREXTargetFormParentFieldName = "IDOFAS___UID";
              theDatalistDefinition.TELNEREXParentRecordIdParameterName = "@ID";
              theDatalistDefinition.TELNEREXOffsetWhereClause = "ID_FASE = @ID";
              theDatalistDefinition.TELNEREXShowAddButton = false;
              theDatalistDefinition.TELNEREXShowDeleteButton = false;
              theDatalistDefinition.TELNEREXShowEditButton = false;
              theDatalistDefinition.TELNEREXSelectLastRowAfterInitialize = false;
              theDatalistDefinition.TELNEREXPageLength = 20;
              theDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(OFAG);
              break;
          }

          return theDatalistDefinition;

        }

        /// <summary>
        /// Used by OFFRA, OFFRS and OFFRT. It overwrites a cell only when the row has a stored PDF
        /// id; otherwise the cell keeps the value it arrived with.
        /// </summary>
        public void myDatalistDefinition_OFFR_TELNEREXOnFormattingRowFunction(DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow) {
        
          //Il nome del documento è un link per il download del documento
          string id_fptr_documento_pdf = null;
          
          // A database NULL comes back as DBNull.Value, not as a C# null, so it must be checked
          // before ToString; otherwise the empty text of DBNull would become a link id.
          if (theDataRow["ID_FPTR_DOCUMENTO_PDF"] != System.DBNull.Value) {
              id_fptr_documento_pdf = theDataRow["ID_FPTR_DOCUMENTO_PDF"].ToString();
          }

          if (id_fptr_documento_pdf != null) {

              string nome_documento = theDataRow["NOME_FILE_DOCUMENTO_PDF"].ToString();
              // theRow is indexed by position, so 7 must stay in step with the list's column
              // layout. The id is both the URL path segment and the window name, so opening the
              // same document again reuses its window. Only the file name is HTML-encoded.
              theRow[7] = "<a href=\"#\" onclick=\"window.open('/CRM/TELNEREXOpenFile/" + id_fptr_documento_pdf + "', '" + id_fptr_documento_pdf + "');\">" + HttpUtility.HtmlEncode(nome_documento) + "</a>";

          }
          

        }

        /// <summary>
        /// Used by the three offer/order lists. The offer PDF and the order PDF are checked
        /// independently, so a row can get both links, one, or none.
        /// </summary>
        public void myDatalistDefinition_OFFR_ORD_TELNEREXOnFormattingRowFunction(DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow) {
        
          //Il nome del documento è un link per il download del documento
          string id_fptr_documento_off_pdf = null;
          
          if (theDataRow["ID_FPTR_DOCUMENTO_OFF_PDF"] != System.DBNull.Value) {
              id_fptr_documento_off_pdf = theDataRow["ID_FPTR_DOCUMENTO_OFF_PDF"].ToString();
          }

          if (id_fptr_documento_off_pdf != null) {

              string nome_documento_OFF = theDataRow["NOME_FILE_DOCUMENTO_OFF_PDF"].ToString();
              // Column 8 receives the offer document link, built the same way as in the offer
              // formatter.
              theRow[8] = "<a href=\"#\" onclick=\"window.open('/CRM/TELNEREXOpenFile/" + id_fptr_documento_off_pdf + "', '" + id_fptr_documento_off_pdf + "');\">" + HttpUtility.HtmlEncode(nome_documento_OFF) + "</a>";

          }

          //Il nome del documento è un link per il download del documento
          string id_fptr_documento_ord_pdf = null;
          
          if (theDataRow["ID_FPTR_DOCUMENTO_ORD_PDF"] != System.DBNull.Value) {
              id_fptr_documento_ord_pdf = theDataRow["ID_FPTR_DOCUMENTO_ORD_PDF"].ToString();
          }

          if (id_fptr_documento_ord_pdf != null) {

              string nome_documento_ORD = theDataRow["NOME_FILE_DOCUMENTO_ORD_PDF"].ToString();
              // Column 9 receives the order document link; a row without an order PDF keeps its
              // original value here.
              theRow[9] = "<a href=\"#\" onclick=\"window.open('/CRM/TELNEREXOpenFile/" + id_fptr_documento_ord_pdf + "', '" + id_fptr_documento_ord_pdf + "');\">" + HttpUtility.HtmlEncode(nome_documento_ORD) + "</a>";

          }

        }

    }
}
