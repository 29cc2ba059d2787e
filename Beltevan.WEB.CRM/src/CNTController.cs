/*
 * Builds the lists of a portal area tied to the session's account. Each list request first
 * resolves the account's customer id and supplier id through the bound CUST and FORN entities. For
 * a known supplier it also loads that supplier's applicable profiles. The list name then picks a
 * view and a WHERE clause filtered by those ids. Two lists are instead backed by SQL generated
 * here from the profile keys, and two row formatters turn a document column into a link that opens
 * the stored file.
 */
using System;
using System.Data;
using System.Web.Mvc;
using System.Collections.Generic;
using System.Collections;
using Beltevan.SDK.Web;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.UI;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using UI = Beltevan.SDK.Web.Platform.UI;
using Beltevan.SDK.Web.Platform.MVC;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.CRM;
using Beltevan.SDK.Core.Modules.SEC;
using Beltevan.SDK.Core.Modules.WKF;
using Beltevan.SDK.Core.Modules.COM;
using Beltevan.SRV.Core;
namespace Beltevan.WEB.CRM.Controllers
{
    /// <summary>
    /// Each action only returns its view. The list names handled by the override below follow the
    /// action names with '_datalist' appended.
    /// </summary>
    public class CNTController : ControllerDataBase
	{
        public ActionResult FPAST()
        {
            return View();
        }
        public ActionResult FPASS()
        {
            return View();
        }
        public ActionResult FATTT()
        {
            return View();
        }
        public ActionResult FATTS()
        {
            return View();
        }
        public ActionResult FOATA()
        {
            return View();
        }
        public ActionResult FODOA()
        {
            return View();
        }
        public ActionResult FORQA()
        {
            return View();
        }

        /// <summary>
        /// Returns a configured definition for the given list name, or null for any name not in the
        /// switch. Both the customer and the supplier lookups run before the switch, whatever the
        /// list. So any list fails with ErrorMessageException when either lookup reports failure,
        /// even a list that uses only one of the ids. A lookup that succeeds but yields no id is
        /// not an error: the id stays null and each filter falls back to a fresh GUID.
        /// </summary>
        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
        {
            ErrorMessage myErrorMessage = null;
            UI.Definitions.DatalistDefinition myDatalistDefinition = null;
            // The CUST entity bound to the current endpoint and account performs the customer
            // lookup, with the session's company id passed along.
            CUST myCurrentCUSTRecord = (CUST)Beltevan.SRV.Core.Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CUST), SessionManager.GetAccountId(Session));
            string myIdCliente = null;
            // A false return aborts the request. Success with a null id is handled by the
            // fallbacks in the filters below.
            if (!myCurrentCUSTRecord.GetIdClienteByContatto(SessionManager.GetCompanyId(Session), out myIdCliente, out myErrorMessage)) { throw new ErrorMessageException(myErrorMessage); }
            FORN myCurrentFORNRecord = (FORN)Beltevan.SRV.Core.Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(FORN), SessionManager.GetAccountId(Session));
            string myIdFornitore = null;
            if (!myCurrentFORNRecord.GetIdFornitoreByContatto(SessionManager.GetCompanyId(Session), out myIdFornitore, out myErrorMessage)) { throw new ErrorMessageException(myErrorMessage); }
            SortedList myListaProfiliDocumentaliApplicabili = null;
            // Profiles are loaded only for a known supplier, so a non-null profile list further
            // down implies a non-null supplier id. Read loads the FORN record for that id before
            // its applicable profiles are requested from it.
            if (myIdFornitore != null)
            {
                myCurrentFORNRecord.ID_RGD = myIdFornitore;
                if (!myCurrentFORNRecord.Read(out myErrorMessage)) { throw new ErrorMessageException(myErrorMessage); }
                if (!myCurrentFORNRecord.GetProfiliDocumentaliApplicabili(out myListaProfiliDocumentaliApplicabili, out myErrorMessage)) { throw new ErrorMessageException(myErrorMessage); }
            }
            // Restricts FATTURA_TIPO_DOCUMENTO to a fixed set of codes. Only the two FATT lists
            // and the two FPAS lists use it.
            string myNoteDiCreditoDaEsporreClause = "FATTURA_TIPO_DOCUMENTO IN ('TD01', 'TD02', 'TD03', 'TD04', 'TD06', 'TD07', 'TD08', 'TD24', 'TD25')";
            switch(theDataListName)
            {
                // The FATT lists filter by customer id and hide the add, edit and delete buttons.
                case "FATTT_datalist":
                    myDatalistDefinition = new UI.Definitions.DatalistDefinition();
                    myDatalistDefinition.MSTDBViewName = "CNT_WEBCRM_FATT_AREA";
                    myDatalistDefinition.TELNEREXShowAddButton = false;
                    myDatalistDefinition.TELNEREXShowDeleteButton = false;
                    myDatalistDefinition.TELNEREXShowEditButton = false;
                    myDatalistDefinition.TELNEREXPageLength = 50;
                    myDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(FATT);
                    // EscapeSqlValue doubles single quotes before the id goes into the literal.
                    // With no customer, a newly generated GUID keeps the clause well formed while
                    // matching no stored id in practice, so the list is empty instead of
                    // unfiltered.
                    myDatalistDefinition.TELNEREXOffsetWhereClause = myNoteDiCreditoDaEsporreClause + " AND ID_CLIENTE = '" + EscapeSqlValue(myIdCliente != null ? myIdCliente : Guid.NewGuid().ToString()) + "'";
                    myDatalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_FATT_TELNEREXOnFormattingRowFunction;
                    break;
                case "FATTS_datalist":
                    myDatalistDefinition = new UI.Definitions.DatalistDefinition();
                    myDatalistDefinition.MSTDBViewName = "CNT_WEBCRM_FATT_AREA";
                    myDatalistDefinition.TELNEREXShowAddButton = false;
                    myDatalistDefinition.TELNEREXShowDeleteButton = false;
                    myDatalistDefinition.TELNEREXShowEditButton = false;
                    myDatalistDefinition.TELNEREXPageLength = 50;
                    myDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(FATT);
                    // Same as FATTT_datalist, with SCADUTA_INSCADENZA = 1 added.
                    myDatalistDefinition.TELNEREXOffsetWhereClause = myNoteDiCreditoDaEsporreClause + " AND ID_CLIENTE = '" + EscapeSqlValue(myIdCliente != null ? myIdCliente : Guid.NewGuid().ToString()) + "' AND SCADUTA_INSCADENZA = 1";
                    myDatalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_FATT_TELNEREXOnFormattingRowFunction;
                    break;
                // The FPAS lists mirror the FATT pair but use their own view, filter by supplier
                // id and attach the FPAS row formatter.
                case "FPAST_datalist":
                    myDatalistDefinition = new UI.Definitions.DatalistDefinition();
                    myDatalistDefinition.MSTDBViewName = "CNT_WEBCRM_FPAS_AREA";
                    myDatalistDefinition.TELNEREXShowAddButton = false;
                    myDatalistDefinition.TELNEREXShowDeleteButton = false;
                    myDatalistDefinition.TELNEREXShowEditButton = false;
                    myDatalistDefinition.TELNEREXPageLength = 50;
                    myDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(FPAS);
                    myDatalistDefinition.TELNEREXOffsetWhereClause = myNoteDiCreditoDaEsporreClause + " AND ID_FORNITORE = '" + EscapeSqlValue(myIdFornitore != null ? myIdFornitore : Guid.NewGuid().ToString()) + "'";
                    myDatalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_FPAS_TELNEREXOnFormattingRowFunction;
                    break;
                case "FPASS_datalist":
                    myDatalistDefinition = new UI.Definitions.DatalistDefinition();
                    myDatalistDefinition.MSTDBViewName = "CNT_WEBCRM_FPAS_AREA";
                    myDatalistDefinition.TELNEREXShowAddButton = false;
                    myDatalistDefinition.TELNEREXShowDeleteButton = false;
                    myDatalistDefinition.TELNEREXShowEditButton = false;
                    myDatalistDefinition.TELNEREXPageLength = 50;
                    myDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(FPAS);
                    myDatalistDefinition.TELNEREXOffsetWhereClause = myNoteDiCreditoDaEsporreClause + " AND ID_FORNITORE = '" + EscapeSqlValue(myIdFornitore != null ? myIdFornitore : Guid.NewGuid().ToString()) + "' AND SCADUTA_INSCADENZA = 1";
                    myDatalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_FPAS_TELNEREXOnFormattingRowFunction;
                    break;
                // Allows add and delete but not edit, with CNT_FOAT as the target form. It filters
                // only by supplier id, without the document-type clause.
                case "FOATA_datalist":
                    myDatalistDefinition = new UI.Definitions.DatalistDefinition();
                    myDatalistDefinition.MSTDBViewName = "CNT_WEBCRM_FOAT_AREA";
                    myDatalistDefinition.TELNEREXShowAddButton = true;
                    myDatalistDefinition.TELNEREXShowDeleteButton = true;
                    myDatalistDefinition.TELNEREXShowEditButton = false;
                    myDatalistDefinition.TELNEREXPageLength = 50;
                    myDatalistDefinition.TELNEREXTargetFormName = "CNT_FOAT";
                    myDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(FOAT);
                    myDatalistDefinition.TELNEREXOffsetWhereClause = "ID_FORNITORE = '" + EscapeSqlValue(myIdFornitore != null ? myIdFornitore : Guid.NewGuid().ToString()) + "'";
                    break;
                case "FODOA_datalist":
                    myDatalistDefinition = new UI.Definitions.DatalistDefinition();
                    // With profiles, MSTDBViewName receives a full generated query instead of a
                    // view name. The supplier id is already inside that query, so no offset clause
                    // is set.
                    if (myListaProfiliDocumentaliApplicabili != null)
                    {
                        myDatalistDefinition.MSTDBViewName = GetQueryDocumenti(myIdFornitore, myListaProfiliDocumentaliApplicabili); ;
                    }
                    else
                    {
                        myDatalistDefinition.MSTDBViewName = "CNT_WEBCRM_FODO_AREA";
                        // Without profiles, the always-false 1=2 keeps the list empty while its
                        // form and buttons stay configured.
                        myDatalistDefinition.TELNEREXOffsetWhereClause = "ID_FORNITORE = '" + EscapeSqlValue(myIdFornitore != null ? myIdFornitore : Guid.NewGuid().ToString()) + "' AND 1=2";
                    }
                    myDatalistDefinition.TELNEREXShowAddButton = true;
                    myDatalistDefinition.TELNEREXShowDeleteButton = true;
                    myDatalistDefinition.TELNEREXShowEditButton = true;
                    myDatalistDefinition.TELNEREXPageLength = 50;
                    myDatalistDefinition.TELNEREXTargetFormName = "CNT_FODO";
                    myDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(FODO);
                    break;
                case "FORQA_datalist":
                    myDatalistDefinition = new UI.Definitions.DatalistDefinition();
                    if (myListaProfiliDocumentaliApplicabili != null)
                    {
                        // A non-null profile list implies a known supplier id, so the GUID
                        // fallback does not come into play on this path.
                        myDatalistDefinition.MSTDBViewName = GetQueryQuesiti(myIdFornitore != null ? myIdFornitore : Guid.NewGuid().ToString(), myListaProfiliDocumentaliApplicabili);
                    }
                    else
                    {
                        myDatalistDefinition.MSTDBViewName = "CNT_WEBCRM_FORQ_AREA";
                        // The 1=2 clause keeps this fallback list empty. The supplier id is
                        // registered as the named parameter @ID_FORNITORE instead of being spliced
                        // into the clause text.
                        myDatalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                        myDatalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_FORNITORE", myIdFornitore != null ? myIdFornitore : Guid.NewGuid().ToString());
                        myDatalistDefinition.TELNEREXOffsetWhereClause = "1=2";
                    }
                    myDatalistDefinition.TELNEREXShowAddButton = true;
                    myDatalistDefinition.TELNEREXShowDeleteButton = true;
                    myDatalistDefinition.TELNEREXShowEditButton = true;
                    myDatalistDefinition.TELNEREXPageLength = 50;
                    myDatalistDefinition.TELNEREXTargetFormName = "CNT_FORQ";
                    myDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(FORQ);
                    break;
            }
            return myDatalistDefinition;
        }

        /// <summary>
        /// Row callback for both FATT lists. When the row has a document id, cell 8 of the output
        /// row is replaced by a link that opens the file by id and name. Rows without a document
        /// keep that cell unchanged. The index must match the position of the document column in
        /// the list's output.
        /// </summary>
        public void myDatalistDefinition_FATT_TELNEREXOnFormattingRowFunction(UI.Definitions.DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow)
        {
            string myIdDocumento = null;
            if (theDataRow["ID_FPTR_DOCUMENTO"] != System.DBNull.Value) { myIdDocumento = theDataRow["ID_FPTR_DOCUMENTO"].ToString(); }
            if (myIdDocumento != null)
            {
                // The name is read only when the id is present. A DBNull name becomes an empty
                // string through ToString.
                string myNomeFile = theDataRow["NOME_FILE_DOCUMENTO"].ToString();
                // The id and the name sit in a JavaScript string inside an HTML attribute, so they
                // get both encodings. The visible link text only needs HTML encoding.
                theRow[8] = "<a href=\"#\" onclick=\"TELNEREXOpenWindowFile('" + EncodeForScriptArgument(myIdDocumento) + "', '" + EncodeForScriptArgument(myNomeFile) + "');\">" + System.Web.HttpUtility.HtmlEncode(myNomeFile) + "</a>"; 
            }
        }
        /// <summary>
        /// Same logic as the FATT formatter, attached to the FPAS lists.
        /// </summary>
        public void myDatalistDefinition_FPAS_TELNEREXOnFormattingRowFunction(UI.Definitions.DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow)
        {
            string myIdDocumento = null;
            if (theDataRow["ID_FPTR_DOCUMENTO"] != System.DBNull.Value) { myIdDocumento = theDataRow["ID_FPTR_DOCUMENTO"].ToString(); }
            if (myIdDocumento != null)
            {
                string myNomeFile = theDataRow["NOME_FILE_DOCUMENTO"].ToString();
                theRow[8] = "<a href=\"#\" onclick=\"TELNEREXOpenWindowFile('" + EncodeForScriptArgument(myIdDocumento) + "', '" + EncodeForScriptArgument(myNomeFile) + "');\">" + System.Web.HttpUtility.HtmlEncode(myNomeFile) + "</a>";
            }
        }

        /// <summary>
        /// Applies JavaScript-string encoding first, then HTML attribute encoding. The browser
        /// decodes the attribute before the script engine parses the string literal, so the layers
        /// come off in the reverse order of application.
        /// </summary>
        private static string EncodeForScriptArgument(string theValue)
        {
            return System.Web.HttpUtility.HtmlAttributeEncode(System.Web.HttpUtility.JavaScriptStringEncode(theValue));
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal; for example,
        /// D'Amico becomes D''Amico. Null stays null, and string concatenation then turns it into
        /// an empty literal.
        /// </summary>
        private static string EscapeSqlValue(string theValue)
        {
            if (theValue == null) { return null; }
            return theValue.Replace("'", "''");
        }

        /// <summary>
        /// Returns a whole SELECT wrapped as the derived table SUB1, used in place of a view name.
        /// It returns each QCQS row that is linked through PRQS to one of the profile keys. The
        /// supplier's FORQ answer is attached where one exists. ID is the FORQ id when answered and
        /// the QCQS id otherwise, so an unanswered row still has a key.
        /// </summary>
        private string GetQueryQuesiti(string theIdFornitore, SortedList theListaProfiliDocumentaliApplicabili)
        {
            string myQueryString = "";
            myQueryString = myQueryString + "SELECT" + Environment.NewLine;
            myQueryString = myQueryString + "SUB1.ID                 AS Id," + Environment.NewLine;
            myQueryString = myQueryString + "SUB1.NOME_CAPITOLO      AS [Capitolo|0|6]," + Environment.NewLine;
            myQueryString = myQueryString + "SUB1.DOMANDA            AS [Quesito|0|6]," + Environment.NewLine;
            myQueryString = myQueryString + "SUB1.VALORE             AS [Valore|0|6]," + Environment.NewLine;
            myQueryString = myQueryString + "SUB1.POSIZIONE_CAPITOLO AS [1|0]," + Environment.NewLine;
            myQueryString = myQueryString + "SUB1.POSIZIONE_QUESITO  AS [2|0]," + Environment.NewLine;
            myQueryString = myQueryString + "SUB1.TIPO," + Environment.NewLine;
            myQueryString = myQueryString + "SUB1.ID_FORNITORE" + Environment.NewLine;
            myQueryString = myQueryString + "FROM (" + Environment.NewLine;
            // DISTINCT collapses the duplicate rows that arise when one QCQS row matches several
            // listed profiles through PRQS.
            myQueryString = myQueryString + "SELECT DISTINCT" + Environment.NewLine;
            myQueryString = myQueryString + "COALESCE(MDL_CNT_FORQ.ID_______RGD, MDL_CNT_QCQS.ID_______RGD) AS ID," + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_QCQS.ID_______RGD                                      AS ID_QCQS," + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_FORQ.ID_______RGD                                      AS ID_FORQ," + Environment.NewLine;
            // VALORE formats the answer by TIPO_____ING. Type 1 is the raw text, and type 2 is
            // 'Sì' when VALDECIM_NMC is 1 and 'No' otherwise. Types 3 and 4 use Italian number
            // formats: 1234567 gives '1.234.567' for type 3, and 1234.5 gives '1.234,50' for type
            // 4. NONAPPL__SNG = 1 shows 'N/A'. With no FORQ row, NONAPPL__SNG is NULL, every
            // branch fails and VALORE is NULL.
            myQueryString = myQueryString + "CASE" + Environment.NewLine;
            myQueryString = myQueryString + "WHEN MDL_CNT_QCQS.TIPO_____ING = 1 AND MDL_CNT_FORQ.NONAPPL__SNG = 0" + Environment.NewLine;
            myQueryString = myQueryString + "THEN CASE WHEN NOT MDL_CNT_FORQ.ID_______RGD IS NULL THEN MDL_CNT_FORQ.VALTESTO_TXX ELSE NULL END" + Environment.NewLine;
            myQueryString = myQueryString + "WHEN MDL_CNT_QCQS.TIPO_____ING = 2 AND MDL_CNT_FORQ.NONAPPL__SNG = 0" + Environment.NewLine;
            myQueryString = myQueryString + "THEN CASE WHEN NOT MDL_CNT_FORQ.ID_______RGD IS NULL THEN CASE WHEN MDL_CNT_FORQ.VALDECIM_NMC = 1 THEN 'Sì' ELSE 'No' END ELSE NULL END" + Environment.NewLine;
            myQueryString = myQueryString + "WHEN MDL_CNT_QCQS.TIPO_____ING = 3 AND MDL_CNT_FORQ.NONAPPL__SNG = 0" + Environment.NewLine;
            myQueryString = myQueryString + "THEN CASE WHEN NOT MDL_CNT_FORQ.ID_______RGD IS NULL THEN FORMAT(MDL_CNT_FORQ.VALDECIM_NMC, '#,##0', 'it-it') ELSE NULL END" + Environment.NewLine;
            myQueryString = myQueryString + "WHEN MDL_CNT_QCQS.TIPO_____ING = 4 AND MDL_CNT_FORQ.NONAPPL__SNG = 0" + Environment.NewLine;
            myQueryString = myQueryString + "THEN CASE WHEN NOT MDL_CNT_FORQ.ID_______RGD IS NULL THEN FORMAT(MDL_CNT_FORQ.VALDECIM_NMC, '#,##0.00', 'it-it') ELSE NULL END" + Environment.NewLine;
            myQueryString = myQueryString + "ELSE CASE WHEN MDL_CNT_FORQ.NONAPPL__SNG = 1 THEN 'N/A' ELSE NULL END" + Environment.NewLine;
            myQueryString = myQueryString + "END                                                            AS VALORE," + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_QCAP.POSIZION_ING                                      AS POSIZIONE_CAPITOLO," + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_QCAP.TITOLO___TXG                                      AS NOME_CAPITOLO," + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_QCQS.POSIZION_ING                                      AS POSIZIONE_QUESITO," + Environment.NewLine;
            myQueryString = myQueryString + "CASE" + Environment.NewLine;
            myQueryString = myQueryString + "WHEN MDL_CNT_QCQS.TIPO_____ING = 1 THEN 'Testo'" + Environment.NewLine;
            myQueryString = myQueryString + "WHEN MDL_CNT_QCQS.TIPO_____ING = 2 THEN 'Sì/No'" + Environment.NewLine;
            myQueryString = myQueryString + "WHEN MDL_CNT_QCQS.TIPO_____ING = 3 THEN 'Numerico'" + Environment.NewLine;
            myQueryString = myQueryString + "WHEN MDL_CNT_QCQS.TIPO_____ING = 4 THEN 'Valuta'" + Environment.NewLine;
            myQueryString = myQueryString + "ELSE ''" + Environment.NewLine;
            myQueryString = myQueryString + "END                                       AS TIPO," + Environment.NewLine;
            myQueryString = myQueryString + "CASE" + Environment.NewLine;
            myQueryString = myQueryString + "WHEN NOT QCQS_DIP.ID_______RGD IS NULL AND QCQS_DIP.TIPO_____ING = 1 THEN '(Testo) ' + LEFT(QCQS_DIP.DOMANDA__TXX, 80)" + Environment.NewLine;
            myQueryString = myQueryString + "WHEN NOT QCQS_DIP.ID_______RGD IS NULL AND QCQS_DIP.TIPO_____ING = 2 THEN '(Sì/No) ' + LEFT(QCQS_DIP.DOMANDA__TXX, 80)" + Environment.NewLine;
            myQueryString = myQueryString + "WHEN NOT QCQS_DIP.ID_______RGD IS NULL AND QCQS_DIP.TIPO_____ING = 3 THEN '(Numerico) ' + LEFT(QCQS_DIP.DOMANDA__TXX, 80)" + Environment.NewLine;
            myQueryString = myQueryString + "WHEN NOT QCQS_DIP.ID_______RGD IS NULL AND QCQS_DIP.TIPO_____ING = 4 THEN '(Valuta) ' + LEFT(QCQS_DIP.DOMANDA__TXX, 80)" + Environment.NewLine;
            myQueryString = myQueryString + "ELSE ''" + Environment.NewLine;
            myQueryString = myQueryString + "END                                                            AS DIPENDENZA," + Environment.NewLine;
            myQueryString = myQueryString + "LEFT(MDL_CNT_QCQS.DOMANDA__TXX, 80)                            AS DOMANDA," + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_QCQS.VALMIN___NMC," + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_QCQS.VALMAX___NMC," + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_FORQ.IDFORN___UID                                      AS ID_FORNITORE" + Environment.NewLine;
            myQueryString = myQueryString + "FROM" + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_QCQS" + Environment.NewLine;
            myQueryString = myQueryString + "INNER JOIN" + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_QCAP ON MDL_CNT_QCAP.ID_______RGD = MDL_CNT_QCQS.IDQCAP___UID" + Environment.NewLine;
            myQueryString = myQueryString + "INNER JOIN" + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_PRQS ON MDL_CNT_PRQS.IDQCQS___UID = MDL_CNT_QCQS.ID_______RGD AND(" + Environment.NewLine;
            // Emits one equality per profile key, joined with OR and closed by the parenthesis
            // after the loop. The counter leaves out the OR after the last key. With keys A and B
            // this gives IDPRDO___UID = 'A' OR IDPRDO___UID = 'B'. Only the keys of the SortedList
            // are used.
            int myRefProfiloDocumentaleCounter = 0;
            foreach (DictionaryEntry TheDE in theListaProfiliDocumentaliApplicabili)
            {
                myRefProfiloDocumentaleCounter = myRefProfiloDocumentaleCounter + 1;
                string myIdProfiloDocumentale = TheDE.Key.ToString();
                myQueryString = myQueryString + "MDL_CNT_PRQS.IDPRDO___UID = '" + EscapeSqlValue(myIdProfiloDocumentale) + "'" + Environment.NewLine;
                if (myRefProfiloDocumentaleCounter < theListaProfiliDocumentaliApplicabili.Count) { myQueryString = myQueryString + "OR" + Environment.NewLine; }
            }
            myQueryString = myQueryString + ")" + Environment.NewLine;
            myQueryString = myQueryString + "LEFT OUTER JOIN" + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_QCQS QCQS_DIP ON QCQS_DIP.ID_______RGD = MDL_CNT_QCQS.IDQCQS___UID" + Environment.NewLine;
            myQueryString = myQueryString + "LEFT OUTER JOIN" + Environment.NewLine;
            // The supplier filter sits in the ON clause rather than a WHERE. Questions this
            // supplier has not answered therefore still come back, with NULL FORQ columns.
            myQueryString = myQueryString + "MDL_CNT_FORQ ON MDL_CNT_QCQS.ID_______RGD = MDL_CNT_FORQ.IDQCQS___UID" + Environment.NewLine;
            myQueryString = myQueryString + "AND MDL_CNT_FORQ.IDFORN___UID = '" + EscapeSqlValue(theIdFornitore) + "'" + Environment.NewLine;
            myQueryString = myQueryString + ")SUB1";
            return myQueryString;
        }

        /// <summary>
        /// Same shape as GetQueryQuesiti, built for document types. It takes each TPDO reached
        /// through PRTP for a listed profile and left-joins the supplier's FODO document of that
        /// type. ID is the FODO id when a document exists and the TPDO id otherwise.
        /// </summary>
        private string GetQueryDocumenti(string theIdFornitore, SortedList theListaProfiliDocumentaliApplicabili)
        {
            string myQueryString = "";
            myQueryString = myQueryString + "SELECT" + Environment.NewLine;
            myQueryString = myQueryString + "SUB1.ID AS Id," + Environment.NewLine;
            myQueryString = myQueryString + "SUB1.OBBLIGATORIO_DOC_PROFILO AS [Obbligatorio|0|0|1|0]," + Environment.NewLine;
            myQueryString = myQueryString + "SUB1.TIPO_DOCUMENTO AS [Tipo documento|0|6|2|0]," + Environment.NewLine;
            myQueryString = myQueryString + "SUB1.DATA_DOCUMENTO AS [Data|0|6]," + Environment.NewLine;
            myQueryString = myQueryString + "SUB1.DATA_SCADENZA AS [Scadenza|0|6]," + Environment.NewLine;
            myQueryString = myQueryString + "SUB1.DESCRIZIONE AS [Descrizione|0|6]," + Environment.NewLine;
            myQueryString = myQueryString + "SUB1.ID_FORNITORE" + Environment.NewLine;
            myQueryString = myQueryString + "FROM (" + Environment.NewLine;
            myQueryString = myQueryString + "SELECT DISTINCT" + Environment.NewLine;
            myQueryString = myQueryString + "COALESCE(MDL_CNT_FODO.ID_______RGD, MDL_CNT_TPDO.ID_______RGD)  AS ID," + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_PRTP.OBBLIGAT_SNG                                       AS OBBLIGATORIO_DOC_PROFILO," + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_TPDO.NOME_____TXG                                       AS TIPO_DOCUMENTO," + Environment.NewLine;
            // Style 103 renders dates as dd/mm/yyyy. When no document exists, the dates and the
            // description are empty strings instead of NULL.
            myQueryString = myQueryString + "COALESCE(CONVERT(VARCHAR, MDL_CNT_FODO.DATADOC__DTC, 103), '')  AS DATA_DOCUMENTO," + Environment.NewLine;
            myQueryString = myQueryString + "COALESCE(CONVERT(VARCHAR, MDL_CNT_FODO.DATASCAD_DTC, 103), '')  AS DATA_SCADENZA," + Environment.NewLine;
            myQueryString = myQueryString + "COALESCE(LEFT(MDL_CNT_FODO.DESCRIZ__TXX, 80), '')               AS DESCRIZIONE," + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_FODO.IDFORN___UID                                       AS ID_FORNITORE" + Environment.NewLine;
            myQueryString = myQueryString + "FROM" + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_PRTP" + Environment.NewLine;
            myQueryString = myQueryString + "INNER JOIN" + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_TPDO ON MDL_CNT_TPDO.ID_______RGD = MDL_CNT_PRTP.IDTPDO___UID" + Environment.NewLine;
            myQueryString = myQueryString + "LEFT OUTER JOIN" + Environment.NewLine;
            myQueryString = myQueryString + "MDL_CNT_FODO ON MDL_CNT_FODO.IDTPDO___UID = MDL_CNT_TPDO.ID_______RGD" + Environment.NewLine;
            // Putting the supplier filter in the ON clause keeps document types that have no
            // document yet for this supplier.
            myQueryString = myQueryString + "AND MDL_CNT_FODO.IDFORN___UID = '" + EscapeSqlValue(theIdFornitore) + "'" + Environment.NewLine;
            myQueryString = myQueryString + "WHERE" + Environment.NewLine;
            // The OR chain is the whole WHERE, so it needs no enclosing parentheses. The counter
            // drops the OR after the last key, as in GetQueryQuesiti.
            int myRefProfiloDocumentaleCounter = 0;
            foreach (DictionaryEntry TheDE in theListaProfiliDocumentaliApplicabili)
            {
                myRefProfiloDocumentaleCounter = myRefProfiloDocumentaleCounter + 1;
                string myIdProfiloDocumentale = TheDE.Key.ToString();
                myQueryString = myQueryString + "MDL_CNT_PRTP.IDPRDO___UID = '" + EscapeSqlValue(myIdProfiloDocumentale) + "'" + Environment.NewLine;
                if (myRefProfiloDocumentaleCounter < theListaProfiliDocumentaliApplicabili.Count) { myQueryString = myQueryString + "OR" + Environment.NewLine; }
            }
            // Closes the FROM ( opened above and names the derived table.
            myQueryString = myQueryString + ")SUB1" + Environment.NewLine;
            return myQueryString;
        }
    }
}
