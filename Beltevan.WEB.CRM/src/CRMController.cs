/*
 * Serves the customer area of a CRM portal. Parameterless actions render the view named after
 * them, and the datalist override builds a grid definition for each list name a page asks for.
 * Before choosing a list, the override resolves the customer id linked to the session through
 * CUST. Every list's filter then uses that id, and some lists also filter by the session account
 * or by role. Row-formatting callbacks attached to some lists rewrite cells into HTML links that
 * point back at this controller's file and token actions. The token action reads a LICA record and
 * streams its XML back as an attachment named after a serial number.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Net.Mime;
using System.Data;
using System.Web;
using System.Web.Mvc;
using System.Xml;
using System.IO;

using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SRV.Core;

using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using System.Net.Mail;


namespace Beltevan.WEB.CRM.Controllers
    {
    /// <summary>
    /// Action names share their prefix with the list names handled in the datalist override, for
    /// example the TICKB action and the TICKB_datalist case.
    /// </summary>
    public class CRMController : ControllerDataBase
        {
            /// <summary>
            /// Each action of this kind renders the view with the action's own name and passes no
            /// model.
            /// </summary>
            public ActionResult TICKZ()
            {
                return View();
            }


            public ActionResult TICKB()
            {
                return View();
            }

        public ActionResult HOME()                 // CARICA LA HOMEPAGE
        {
            return View();
        }

            public ActionResult TICKC()
            {
                return View();
            }
            public ActionResult TICKN()
                {
                    return View();
                }

            public ActionResult LICNA()
            {
                return View();
            }

            public ActionResult LICNS()
            {
                return View();
            }

            public ActionResult LICNT()
            {
                return View();
            }


            public ActionResult SOTTA()
            {
                return View();
            }

            public ActionResult SOTTS()
            {
                return View();
            }

            public ActionResult SOTTT()
            {
                return View();
            }


            public ActionResult RENDF()
            {
                return View();
            }

            public ActionResult RENDN()
            {
                return View();
            }

            public ActionResult ORDNA()
                {
                return View();
                }

            public ActionResult ORDNC()
                {
                return View();
                }

            public ActionResult ORDNL()
                {
                return View();
                }

            public ActionResult ORDNE()
                {
                return View();
                }


        /// <summary>
        /// Builds the grid definition for theDataListName and never reads theParentRecordId. The
        /// customer id is resolved before the switch, so a failed lookup throws even for names the
        /// switch does not handle. A name with no case returns null.
        /// </summary>
        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName, string theParentRecordId)
		    {
			ErrorMessage errorMessage = null;
			DatalistDefinition datalistDefinition = null;

            // The CUST entity is bound to the request's endpoint and the session account, and is
            // used here only to map the session company id to a customer id.
            CUST cust = (CUST)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(CUST), SessionManager.GetAccountId(Session));

            string idCliente = null;
            
            // A false return becomes an ErrorMessageException that carries the returned
            // ErrorMessage, so no definition is ever built without idCliente.
            if (!cust.GetIdClienteByContatto(SessionManager.GetCompanyId(Session), out idCliente, out errorMessage))
                throw new ErrorMessageException(errorMessage);

            // Every case sets a view name, a page length of 50, a hidden add button, the entity
            // type to validate and an offset where clause whose named parameters sit in a
            // SortedList. Cases differ in view, edit and delete buttons, filter, hidden columns
            // and row formatter.
            switch (theDataListName)
                {
				// Biglietti da autorizzare
				case "TICKB_datalist":	
                        datalistDefinition = new DatalistDefinition();
                        datalistDefinition.MSTDBViewName = "CRM_WEBCRM_TICK_AREA";      // 01/06-2021 (da dll FND_WEBCRM_TICK_AREA a dll CRM_WEBCRM_TICK_AREA)
                        datalistDefinition.TELNEREXShowAddButton = false;
                        datalistDefinition.TELNEREXShowDeleteButton = true;
                            datalistDefinition.TELNEREXShowEditButton = true;
                            datalistDefinition.TELNEREXPageLength = 50;
                            datalistDefinition.TELNEREXTargetFormName = "CRM_TICK";
                        datalistDefinition.TELNEREXBoundEntityToValidate = typeof(TICK);

                        datalistDefinition.TELNEREXOffsetParentRecordId = idCliente;

                        datalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                        datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_CLIENTE", idCliente);
                        datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_ACCOUNT", SessionManager.GetAccountId(Session));
                        // Only this customer's rows created by the session account and still in
                        // STATO 'BOZZA' are listed. This is the only TICK list with delete
                        // enabled.
                        datalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = @ID_CLIENTE AND ID_ACCOUNT_TICKET = @ID_ACCOUNT AND STATO = 'BOZZA'";


                        
                        // Hides column positions 1 and 2, while TICKC and TICKN hide only position
                        // 1.
                        datalistDefinition.TELNEREXHiddenColumns.Add(1);
                        datalistDefinition.TELNEREXHiddenColumns.Add(2);
                        break;

				// Biglietti ancora da chiudere
				case "TICKA_datalist":
                    datalistDefinition = new DatalistDefinition();
                    datalistDefinition.MSTDBViewName = "CRM_WEBCRM_TICK_AREA";      // 01/06-2021 (da dll FND_WEBCRM_TICK_AREA a dll CRM_WEBCRM_TICK_AREA)
                    datalistDefinition.TELNEREXShowAddButton = false;
                    datalistDefinition.TELNEREXShowDeleteButton = false;
                    datalistDefinition.TELNEREXShowEditButton = true;
                    datalistDefinition.TELNEREXPageLength = 50;
                    datalistDefinition.TELNEREXTargetFormName = "CRM_TICK";
                    datalistDefinition.TELNEREXBoundEntityToValidate = typeof(TICK);

                    datalistDefinition.TELNEREXOffsetParentRecordId = idCliente;

                    string whereClause = "";
                    // The admin or manager check comes first, so a user who passes it gets all of
                    // the customer's rows even if they also hold CRM_CLIENTE. CRM_CLIENTE alone
                    // sees only rows whose ID_ACCOUNT_TICKET is the session account. Any other
                    // role gets '1 = 2', which matches no row, so the list comes back empty rather
                    // than unfiltered.
                    if (SessionManager.HasAtLeastARoleCode(Session, "CRM_ADMIN,CRM_MANAGER"))
                        whereClause += "ID_CLIENTE = @ID_CLIENTE AND STATO IN ('STIMA', 'STIAC', 'ATTES', 'INLAV')";

                    else if (SessionManager.HasAtLeastARoleCode(Session, "CRM_CLIENTE"))
                        whereClause += "ID_CLIENTE = @ID_CLIENTE AND ID_ACCOUNT_TICKET = @ID_ACCOUNT AND STATO IN ('STIMA', 'STIAC', 'ATTES', 'INLAV')";
                    else
                        whereClause += "1 = 2";


                    // @ID_ACCOUNT is added even when the chosen clause does not use it.
                    datalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                    datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_CLIENTE", idCliente);
                    datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_ACCOUNT", SessionManager.GetAccountId(Session));      // Account è l'Id FK di Cont
                    datalistDefinition.TELNEREXOffsetWhereClause = whereClause;

                    // The TICK formatter marks rows whose STATO is 'ATTES'; the other TICK lists
                    // attach no formatter.
                    datalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_TICK_TELNEREXOnFormattingRowFunction;
                    break;

				// Biglietti chiusi
				case "TICKC_datalist":
                    datalistDefinition = new DatalistDefinition();
                    datalistDefinition.MSTDBViewName = "CRM_WEBCRM_TICK_AREA";      // 01/06-2021 (da dll FND_WEBCRM_TICK_AREA a dll CRM_WEBCRM_TICK_AREA)
                    datalistDefinition.TELNEREXShowAddButton = false;
                    datalistDefinition.TELNEREXShowDeleteButton = false;
                        datalistDefinition.TELNEREXShowEditButton = true;
                        datalistDefinition.TELNEREXPageLength = 50;
                        datalistDefinition.TELNEREXTargetFormName = "CRM_TICK";
                    datalistDefinition.TELNEREXBoundEntityToValidate = typeof(TICK);

                    datalistDefinition.TELNEREXOffsetParentRecordId = idCliente;

                    datalistDefinition.TELNEREXHiddenColumns.Add(1);

                    string where = "";
                    // Uses the same role pattern as TICKA, but lists the STATO values 'COMPL' and
                    // 'STIRI'.
                    if (SessionManager.HasAtLeastARoleCode(Session, "CRM_ADMIN,CRM_MANAGER"))
                        where += "ID_CLIENTE = @ID_CLIENTE AND STATO IN ('COMPL', 'STIRI')";

                    else if (SessionManager.HasAtLeastARoleCode(Session, "CRM_CLIENTE"))
                        where += "ID_CLIENTE = @ID_CLIENTE AND ID_ACCOUNT_TICKET = @ID_ACCOUNT AND STATO IN ('COMPL', 'STIRI')";
                    else
                        where += "1 = 2";

                    datalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                    datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_CLIENTE", idCliente);
                    datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_ACCOUNT", SessionManager.GetAccountId(Session));
                    datalistDefinition.TELNEREXOffsetWhereClause = where;
                    
                    break;

				// Biglietti Annullati
				case "TICKN_datalist":
                    datalistDefinition = new DatalistDefinition();
                    datalistDefinition.MSTDBViewName = "CRM_WEBCRM_TICK_AREA";      // 01-06-2021 (da FND_WEBCRM_TICK_AREA a CRM_WEBCRM_TICK_AREA)
                    datalistDefinition.TELNEREXShowAddButton = false;
                    datalistDefinition.TELNEREXShowDeleteButton = false;
                        datalistDefinition.TELNEREXShowEditButton = true;
                        datalistDefinition.TELNEREXPageLength = 50;
                        datalistDefinition.TELNEREXTargetFormName = "CRM_TICK";
                    datalistDefinition.TELNEREXBoundEntityToValidate = typeof(TICK);

                    datalistDefinition.TELNEREXOffsetParentRecordId = idCliente;

                    datalistDefinition.TELNEREXHiddenColumns.Add(1);

                    string where2 = "";
                    // Uses the same role pattern again, restricted to STATO 'ANNUL'.
                    if (SessionManager.HasAtLeastARoleCode(Session, "CRM_ADMIN,CRM_MANAGER"))
                        where2 += "ID_CLIENTE = @ID_CLIENTE AND STATO IN ('ANNUL')";

                    else if (SessionManager.HasAtLeastARoleCode(Session, "CRM_CLIENTE"))
                        where2 += "ID_CLIENTE = @ID_CLIENTE AND ID_ACCOUNT_TICKET = @ID_ACCOUNT AND STATO IN ('ANNUL')";
                    else
                        where2 += "1 = 2";

                    datalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                    datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_CLIENTE", idCliente);
                    datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_ACCOUNT", SessionManager.GetAccountId(Session));
                    datalistDefinition.TELNEREXOffsetWhereClause = where2;
                    
                    break;

				// Attivitá

				// Attivitá inserite
				case "RENDN_datalist":
                        datalistDefinition = new DatalistDefinition();
                        datalistDefinition.MSTDBViewName = "CRM_WEBCRM_REND_AREA";      // 01-06-2021 (da FND_WEBCRM_REND_Area a CRM_WEBCRM_REND_Area)
                        datalistDefinition.TELNEREXShowAddButton = false;
                        datalistDefinition.TELNEREXShowDeleteButton = false;     // false perchè ha poco senso eliminare un'attivitá quando ti viene fatturata, serve per traccia
                        datalistDefinition.TELNEREXShowEditButton = false;
                        datalistDefinition.TELNEREXPageLength = 50;
                        datalistDefinition.TELNEREXBoundEntityToValidate = typeof(REND);

                        datalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                        datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_CLIENTE", idCliente);
                    // FATTURATO = 0 here and FATTURATO = 1 in RENDF split the same view into two
                    // disjoint lists. Neither list sets a target form or enables edit.
                    datalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = @ID_CLIENTE AND FATTURATO = 0";

                    // The REND formatter turns cell 8 into a link to the row's document when one
                    // exists.
                    datalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_REND_TELNEREXOnFormattingRowFunction;
                        break;

				// Attivitá fatturate
				case "RENDF_datalist":
                    datalistDefinition = new DatalistDefinition();
                    datalistDefinition.MSTDBViewName = "CRM_WEBCRM_REND_AREA";       // 01-06-2021 Da fnd a crm
                    datalistDefinition.TELNEREXShowAddButton = false;
                    datalistDefinition.TELNEREXShowDeleteButton = false;
                    datalistDefinition.TELNEREXShowEditButton = false;
                    datalistDefinition.TELNEREXPageLength = 50;
                    datalistDefinition.TELNEREXBoundEntityToValidate = typeof(REND);

                    datalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                    datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_CLIENTE", idCliente);
                    datalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = @ID_CLIENTE AND FATTURATO = 1";

                    datalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_REND_TELNEREXOnFormattingRowFunction;
                        break;

				// Licenze Attualmente attive
				case "LICNA_datalist":
                    datalistDefinition = new DatalistDefinition();
                        datalistDefinition.MSTDBViewName = "CRM_WEBCRM_LICN_AREA";       // 01-06-2021 Da fnd a CRM
                        datalistDefinition.TELNEREXShowAddButton = false;
                        datalistDefinition.TELNEREXShowDeleteButton = false;
                        datalistDefinition.TELNEREXShowEditButton = false;
                        datalistDefinition.TELNEREXPageLength = 50;
                    datalistDefinition.TELNEREXBoundEntityToValidate = typeof(LICN);

                        datalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                        datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_CLIENTE", idCliente);
                    // ATTIVA = 1 here, ATTIVA = 0 in LICNS and no ATTIVA filter in LICNT split the
                    // same view. All three share the LICN formatter.
                    datalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = @ID_CLIENTE AND ATTIVA = 1";

                    datalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_LICN_TELNEREXOnFormattingRowFunction;
                    break;



				// Licenze non attive
				case "LICNS_datalist":
                        datalistDefinition = new DatalistDefinition();
                        datalistDefinition.MSTDBViewName = "CRM_WEBCRM_LICN_AREA";       // 01-06-2021 Da fnd a CRM
                        datalistDefinition.TELNEREXShowAddButton = false;
                        datalistDefinition.TELNEREXShowDeleteButton = false;
                        datalistDefinition.TELNEREXShowEditButton = false;
                        datalistDefinition.TELNEREXPageLength = 50;
                        datalistDefinition.TELNEREXBoundEntityToValidate = typeof(LICN);

                        datalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                        datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_CLIENTE", idCliente);
                        datalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = @ID_CLIENTE AND ATTIVA = 0";

                    datalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_LICN_TELNEREXOnFormattingRowFunction;
                    // Hides position 8, the same index the LICN formatter writes its icons into.
                    // For ATTIVA = 0 rows that cell can still hold the certificate icon.
                    datalistDefinition.TELNEREXHiddenColumns.Add(8);
                        break;

				// Licenze - Tutte
				case "LICNT_datalist":
                    datalistDefinition = new DatalistDefinition();
                        datalistDefinition.MSTDBViewName = "CRM_WEBCRM_LICN_AREA";       // 01-06-2021 Da fnd a CRM
                        datalistDefinition.TELNEREXShowAddButton = false;
                        datalistDefinition.TELNEREXShowDeleteButton = false;
                        datalistDefinition.TELNEREXShowEditButton = false;
                        datalistDefinition.TELNEREXPageLength = 50;
                        datalistDefinition.TELNEREXBoundEntityToValidate = typeof(LICN);

                        datalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                        datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_CLIENTE", idCliente);
                        datalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = @ID_CLIENTE";

                    datalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_LICN_TELNEREXOnFormattingRowFunction;
                    break;


				// Block Notes - Attivi

				case "SOTTA_datalist":
                    datalistDefinition = new DatalistDefinition();
                    datalistDefinition.MSTDBViewName = "CRM_WEBCRM_SOTT_AREA";       // 01-06-2021 Da fnd a CRM
                        datalistDefinition.TELNEREXShowAddButton = false;
                        datalistDefinition.TELNEREXShowDeleteButton = false;
                        datalistDefinition.TELNEREXShowEditButton = false;
                        datalistDefinition.TELNEREXPageLength = 50;
                        datalistDefinition.TELNEREXBoundEntityToValidate = typeof(SOTT);

                        datalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                        datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_CLIENTE", idCliente);
                        // ATTIVO = 1 here, ATTIVO = 0 in SOTTS and no ATTIVO filter in SOTTT split
                        // the same view, and all three use the SOTT formatter.
                        datalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = @ID_CLIENTE AND ATTIVO = 1";

                    datalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_SOTT_TELNEREXOnFormattingRowFunction;
                    break;


				// Block Notes - Archiviati
				case "SOTTS_datalist":
                        datalistDefinition = new DatalistDefinition();
                        datalistDefinition.MSTDBViewName = "CRM_WEBCRM_SOTT_AREA";       // 01-06-2021 Da fnd a CRM
                        datalistDefinition.TELNEREXShowAddButton = false;
                        datalistDefinition.TELNEREXShowDeleteButton = false;
                        datalistDefinition.TELNEREXShowEditButton = false;
                        datalistDefinition.TELNEREXPageLength = 50;
                        datalistDefinition.TELNEREXBoundEntityToValidate = typeof(SOTT);

                        datalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                        datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_CLIENTE", idCliente);
                        datalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = @ID_CLIENTE AND ATTIVO = 0";

                    datalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_SOTT_TELNEREXOnFormattingRowFunction;
                        break;


				// Block Notes - Tutti
				case "SOTTT_datalist":
                    datalistDefinition = new DatalistDefinition();
                        datalistDefinition.MSTDBViewName = "CRM_WEBCRM_SOTT_AREA";       // 01-06-2021 Da fnd a CRM
                        datalistDefinition.TELNEREXShowAddButton = false;
                        datalistDefinition.TELNEREXShowDeleteButton = false;
                        datalistDefinition.TELNEREXShowEditButton = false;
                        datalistDefinition.TELNEREXPageLength = 50;
                        datalistDefinition.TELNEREXBoundEntityToValidate = typeof(SOTT);

                        datalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                        datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_CLIENTE", idCliente);
                    datalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = @ID_CLIENTE";


                    datalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition_SOTT_TELNEREXOnFormattingRowFunction;
                        break;
                    
                // Ordini a Catalogo in Carrello
				case "ORDNC_datalist":
                        datalistDefinition = new DatalistDefinition();
                        datalistDefinition.MSTDBViewName = "CRM_WEBCRM_ORDN_CARRELLO";      // 07-06-2021 Da WEBCRM_ORDN(2fascLavoraz + STest) a CRM_WEBCRM_ORDN_CARRELLO
                        datalistDefinition.TELNEREXShowAddButton = false;
                        datalistDefinition.TELNEREXShowDeleteButton = true;
                        datalistDefinition.TELNEREXShowEditButton = true;
                        datalistDefinition.TELNEREXPageLength = 50;
                        // This list opens form CRM_ORRG and validates ORRG, while the ORDNL and
                        // ORDNE lists open CRM_ORDN and validate ORDN.
                        datalistDefinition.TELNEREXTargetFormName = "CRM_ORRG";
                        datalistDefinition.TELNEREXBoundEntityToValidate = typeof(ORRG);

                        // The leading " AND " lets the fragment be appended straight onto the base
                        // clause. The result is "ID_CLIENTE = @ID_CLIENTE AND ID_ACCOUNT =
                        // @ID_ACCOUNT AND STATO = 'Carrello'". The ORDN lists filter on
                        // ID_ACCOUNT, not on ID_ACCOUNT_TICKET, and apply no role check.
                        string stato1 = " AND STATO = 'Carrello'";
                    
                    datalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                    datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_CLIENTE", idCliente);
                    datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_ACCOUNT", SessionManager.GetAccountId(Session));
                    datalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = @ID_CLIENTE AND ID_ACCOUNT = @ID_ACCOUNT" + stato1;

                    break;

				// Ordini a Catalogo - Attivi (In Attesa e In Lavorazione)
				case "ORDNL_datalist":
                        datalistDefinition = new DatalistDefinition();
                        datalistDefinition.MSTDBViewName = "CRM_WEBCRM_ORDN_AREA";      // 07-06-2021 Da WEBCRM_ORDN(2fascLavoraz + STest) a CRM_WEBCRM_ORDN_AREA
                        datalistDefinition.TELNEREXShowAddButton = false;
                        datalistDefinition.TELNEREXShowDeleteButton = false;
                        datalistDefinition.TELNEREXShowEditButton = true;
                        datalistDefinition.TELNEREXPageLength = 50;
                        datalistDefinition.TELNEREXTargetFormName = "CRM_ORDN";
                        datalistDefinition.TELNEREXBoundEntityToValidate = typeof(ORDN);

                        // The parentheses keep the OR inside the state test. Without them, 'In
                        // Lavorazione' rows of any customer and account would match.
                        string stato2 = " AND (STATO = 'In Attesa' OR STATO = 'In Lavorazione')";

                    datalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                    datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_CLIENTE", idCliente);
                    datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_ACCOUNT", SessionManager.GetAccountId(Session));
                    datalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = @ID_CLIENTE AND ID_ACCOUNT = @ID_ACCOUNT" + stato2;

                    break;

				// Ordini a Catalogo - Evasi
				case "ORDNE_datalist":
                    datalistDefinition = new DatalistDefinition();
                        datalistDefinition.MSTDBViewName = "CRM_WEBCRM_ORDN_AREA";      // 07-06-2021 Da WEBCRM_ORDN(2fascLavoraz + STest) a CRM_WEBCRM_ORDN_AREA
                        datalistDefinition.TELNEREXShowAddButton = false;
                        datalistDefinition.TELNEREXShowDeleteButton = false;
                        datalistDefinition.TELNEREXShowEditButton = true;
                        datalistDefinition.TELNEREXPageLength = 50;
                        datalistDefinition.TELNEREXTargetFormName = "CRM_ORDN";
                        datalistDefinition.TELNEREXBoundEntityToValidate = typeof(ORDN);

                        string stato3 = " AND STATO = 'Evaso'";
                    
                    datalistDefinition.TELNEREXOffsetWhereClauseParameters = new SortedList();
                    datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_CLIENTE", idCliente);
                    datalistDefinition.TELNEREXOffsetWhereClauseParameters.Add("@ID_ACCOUNT", SessionManager.GetAccountId(Session));
                    datalistDefinition.TELNEREXOffsetWhereClause = "ID_CLIENTE = @ID_CLIENTE AND ID_ACCOUNT = @ID_ACCOUNT" + stato3;
                    break;
            }

            
            // Null when theDataListName matched no case.
            return datalistDefinition;
		}
			
		/// <summary>
		/// When STATO is exactly 'ATTES', wraps the value at data-row position 2 in a span with
		/// class text-danger and writes it to output cell 2. Other rows leave theRow unchanged.
		/// </summary>
		public void myDatalistDefinition_TICK_TELNEREXOnFormattingRowFunction(DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow)
		{
			if (theDataRow["STATO"].ToString() == "ATTES")
			{
				string theBuiltData = theDataRow[2].ToString();
				theBuiltData = "<span class=\"text-danger\">" + theBuiltData + "</span>";
				theRow[2] = theBuiltData;
			}
		}

        /// <summary>
        /// Fills cell 8 with up to three icon links and, for active rows only, cell 9 with an
        /// activation link. For example, an active row with a PDF id, a digital licence id and an
        /// available token gets all three icons. An inactive row with the same data gets only the
        /// certificate icon, and its cell 9 is left untouched.
        /// </summary>
        public void myDatalistDefinition_LICN_TELNEREXOnFormattingRowFunction(DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow)
        {
            // 1. Verifica la sullo stato della licenza
            bool attiva = false;
            // DBNull is tested first because casting DBNull.Value to bool throws
            // InvalidCastException, so a null ATTIVA counts as inactive.
            if ((theDataRow["ATTIVA"] != DBNull.Value) && ((bool)theDataRow["ATTIVA"]) == true)
            {
                    attiva = true;
            }

            // 2. Verifica la disponibilità del certificato
            string idFileCertificato = null;
            if (theDataRow["ID_FPTR_DOCUMENTO_PDF"] != DBNull.Value)
            {
                idFileCertificato = theDataRow["ID_FPTR_DOCUMENTO_PDF"].ToString();
            }

            // 3. Verifica la disponibilità della licenza digitale (summit-hw)
            string buildTXT = "";
            // The certificate icon does not depend on ATTIVA. It opens TELNEREXOpenFile in a new
            // window named after the file id.
            if (idFileCertificato != null)
            {
                buildTXT = "<a class=\"telnerex-icon telnerex-icon-document_text\" href=\"#\" title=\"Certificato di Licenza\" onclick=\"window.open('/CRM/TELNEREXOpenFile/" + idFileCertificato + "', '" + idFileCertificato + "');\"></a>";
            }

            string idFileLicenzaDigitale = null;
            if (theDataRow["ID_FPTR_DOCUMENTO_BLIC"] != DBNull.Value)
            {
                idFileLicenzaDigitale = theDataRow["ID_FPTR_DOCUMENTO_BLIC"].ToString();
            }

            // The digital licence icon appears only for active rows and points at
            // TELNEREXDownloadFile instead of TELNEREXOpenFile.
            if ((idFileLicenzaDigitale != null) && (attiva == true))
            {
                buildTXT += "<a class=\"telnerex-icon telnerex-icon-wax_seal\" href=\"#\" title=\"Licenza Digitale\" onclick=\"window.open('/CRM/TELNEREXDownloadFile/" + idFileLicenzaDigitale + "', '" + idFileLicenzaDigitale + "');\"></a>";
            }

            // 4. Verifica la disponibilità del token licenza
            bool isTokenAvailable = false;
            string licaIdRGD = null;
            // ID_LICA is read only when the token flag is true. Its value becomes the id passed to
            // TELNEREXDownloadToken, which uses it as the LICA ID_RGD.
            if ((theDataRow["TOKEN_DISPONIBILE"] != DBNull.Value) && ((bool)theDataRow["TOKEN_DISPONIBILE"]) == true)
            {
                isTokenAvailable = true;
                licaIdRGD = theDataRow["ID_LICA"].ToString();
            }

            if ((isTokenAvailable == true) && (attiva == true))
            {
                buildTXT += "<a class=\"telnerex-icon telnerex-icon-key3\" href=\"#\" title=\"Token di attivazione\" onclick=\"window.open('/CRM/TELNEREXDownloadToken/" + licaIdRGD + "', '" + licaIdRGD + "');\"></a>";
            }


            // A. Imposta icone
            theRow[8] = buildTXT;       //theRow è il puntatore dell'oggetto chiamato (un BuiltRow, un array delle colonne attuali). Ciò vuol dire che modificandone l'array, mi modifica eo elemento puntato, ovvero quello della View.

            // Inactive rows keep whatever cell 9 already held.
            if (attiva == true)
            {
                bool licaActivationDate = ! (theDataRow["DATA_ATTIVAZIONE"] == DBNull.Value);      // "DATA_ATTIVAZIONE" è vero se exsiste, non null
                // The custom form CRM_TOOL4 receives the row's Id column, not ID_LICA. The link
                // reads "Nuova attivazione" when DATA_ATTIVAZIONE is set and "Attiva" otherwise.
                string licaIdRgd = theDataRow["Id"].ToString();
                theRow[9] = "<a href=\"#\" onclick=\" MSTAPI_FORM_OpenCustomForm(this, 'CRM_TOOL4', '" + licaIdRgd + "');\">" + (licaActivationDate == true ? "Nuova attivazione" : "Attiva") + "</a>";    //Il link va a modificare il campo
            }
        }


        /// <summary>
        /// Replaces cell 8 with a link that opens the row's document through TELNEREXOpenFile. Rows
        /// with a null ID_FPTR_DOCUMENTO keep cell 8 as it was.
        /// </summary>
        public void myDatalistDefinition_REND_TELNEREXOnFormattingRowFunction(DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow)
        {
            // 1. Verifica la disponibilità del documento
            string idFile = null;
            if (theDataRow["ID_FPTR_DOCUMENTO"] != DBNull.Value)
            {
                idFile = theDataRow["ID_FPTR_DOCUMENTO"].ToString();
            }

            // 2. Imposta nome file
            if (idFile != null)
            {
                // The file name is HTML-encoded, so characters such as < or & show as text instead
                // of being read as markup inside the link.
                string nomeFile = HttpUtility.HtmlEncode(theDataRow["NOME_FILE_DOCUMENTO"].ToString());
                theRow[8] = "<a href=\"#\" onclick=\"window.open('/CRM/TELNEREXOpenFile/" + idFile + "', '" + idFile + "');\">" + nomeFile + "</a>";
            }
        }


        /// <summary>
        /// Uses the same logic as the REND formatter, but writes cell 11.
        /// </summary>
        public void myDatalistDefinition_SOTT_TELNEREXOnFormattingRowFunction(DatalistDefinition theDatalistDefinition, DataRow theDataRow, ref List<object> theRow)
        {
            // 1. Verifica la disponibilità del documento
            string idFile = null;
            if (theDataRow["ID_FPTR_DOCUMENTO"] != DBNull.Value)
            {
                idFile = theDataRow["ID_FPTR_DOCUMENTO"].ToString();
            }

            // 2. Imposta nome file
            if (idFile != null)
            {
                string nomeFile = HttpUtility.HtmlEncode(theDataRow["NOME_FILE_DOCUMENTO"].ToString());
                theRow[11] = "<a href=\"#\" onclick=\"window.open('/CRM/TELNEREXOpenFile/" + idFile + "', '" + idFile + "');\">" + nomeFile + "</a>";
            }
        }


        /// <summary>
        /// Every exception from GetTokenFileStream, including a failed read, a missing token or
        /// malformed token XML, is turned into the result of TELNEREXUtilityGetExceptionResult
        /// instead of propagating.
        /// </summary>
        [HttpGet]
        public ActionResult TELNEREXDownloadToken(string id)                             // Downlaod Token nella pg CRM_LicenceInformation
        {
            try
            {
                return GetTokenFileStream(id);
            }
            catch (Exception ex)
            {
                return TELNEREXUtilityGetExceptionResult(ex);
            }
        }

        /// <summary>
        /// Loads the LICA record for theId and returns its token XML as a downloadable .bact
        /// attachment.
        /// </summary>
        private FileStreamResult GetTokenFileStream(string theId)
        {
            try
            {
                // The LICA entity is bound to the request's endpoint and the session account, in
                // the same way as CUST in the datalist override.
                LICA lica = (LICA)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request), typeof(LICA), SessionManager.GetAccountId(Session));

                lica.ID_RGD = theId;
                ErrorMessage errorMessage = null;
                // Read runs after ID_RGD is set to the requested id, and a false return becomes an
                // ErrorMessageException.
                if (lica.Read(out errorMessage) == false)
                {
                    throw new ErrorMessageException(errorMessage);
                }

                if (lica.TOKEN_TXX == null)
                {
                    // A null TOKEN_TXX is reported as a LogicalViolation with the message "Token
                    // non disponibile", before any parsing.
                    throw new ErrorMessageException(new ErrorMessage("Token non disponibile", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                }

                XmlDocument doc = new XmlDocument();
                // With no resolver, the parser does not fetch external resources such as DTDs
                // referenced in the token text.
                doc.XmlResolver = null;
                doc.LoadXml(lica.TOKEN_TXX);



                // If the element path or the SerialNumber attribute is absent, this line throws a
                // NullReferenceException, which the action then turns into its exception result.
                string serialNumber = doc.SelectSingleNode("/TaldaroActivationToken/Data/Licence").Attributes["SerialNumber"].Value;

                MemoryStream ms = new MemoryStream();
                // Save re-serializes the parsed document. Position is reset to 0 so the file
                // result reads from the start; otherwise the download would be empty.
                doc.Save(ms);
                ms.Position = 0;

                System.Net.Mime.ContentDisposition cd = new System.Net.Mime.ContentDisposition();
                // A SerialNumber of "ABC123" gives the file name "ABC123.bact". Inline = false
                // makes the header an attachment, so browsers save the file instead of displaying
                // it.
                cd.FileName = serialNumber + ".bact";
                cd.Inline = false;
                Response.AppendHeader("Content-Disposition", cd.ToString());

                // The response header set above combines with this stream result, which is sent as
                // application/xml.
                return File(ms, "application/xml");
            }
            catch (Exception x)
            {
                throw x;
            }
        }
    }
}
