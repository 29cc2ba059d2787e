/*
 * Builds the two linked datalists behind the PRCDS view and formats their rows.
 * TELNEREXOnRetrieveDatalistDefinition returns a definition for each datalist name. datalist1
 * reads ACQ_HOME_PRCD_LIST with two filter groups and names datalist2 as its child; datalist2
 * reads ACQ_HOME_PRMT_LIST filtered by the selected parent id. The second filter group's SQL is
 * built on each request from the session's account id and the rights its SESS entity validates, so
 * its content differs between users. Each definition points at one of the two row-formatting
 * methods below, which are called for each row.
 */
using System;
using System.Data;
using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Modules;
using System.Collections.Generic;
using System.Web.Mvc;
using Beltevan.SDK.Web.Platform;
using Beltevan.SDK.Web.Platform.Client;
using Beltevan.SDK.Web.Platform.MVC.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using System.Security.Cryptography;

using Beltevan.SDK.Core.Modules.WKF.Classes;

namespace Beltevan.WEB.CRM.Controllers
{
    public class WKFController : ControllerDataBase
    {
        public ActionResult PRCDS()
        {
            return View();
        }

        /// <summary>
        /// Returns null for any name other than datalist1 or datalist2, since the switch has no
        /// default and the variable starts as null.
        /// </summary>
        protected override DatalistDefinition TELNEREXOnRetrieveDatalistDefinition(string theDataListName,
            string theParentRecordId)
        {
            DatalistDefinition myDatalistDefinition = null;

            switch (theDataListName)
            {
                case "datalist1":
                    myDatalistDefinition = new DatalistDefinition 
                    {
                        MSTDBViewName = "ACQ_HOME_PRCD_LIST", 
                        TELNEREXShowAddButton = false, 
                        TELNEREXShowDeleteButton = false, 
                        TELNEREXShowEditButton = false 
                    };

                    // datalist2 is registered as the child list; its definition below takes the
                    // selected record's id through the @ID parameter and filters on IDPRCD___UID.
                    myDatalistDefinition.TELNEREXChildDataLists.Add("datalist2");
                    myDatalistDefinition.TELNEREXBoundForms.Add("form0");
                    myDatalistDefinition.TELNEREXScrollToElementOnClick = "frmDettaglioProcedimento";
                    myDatalistDefinition.TELNEREXBoundEntityToValidate = typeof(PRCD);
                    myDatalistDefinition.TELNEREXOnFormattingRowFunction = myDatalistDefinition1_TELNEREXOnFormattingRowFunction;
                    myDatalistDefinition.TELNEREXPageLength = 50;

                    // Four checks, all checked at the start, each add a condition on a single
                    // NOME_SCHEDA value, so the list can be narrowed by that column.
                    var myRequestGroup = new DatalistCheckGroupDefinition
                    {
                        TELNEREXCheckGroupName = "groupTipo",
                        TELNEREXChecksOpen = true
                    };

                    myRequestGroup.TELNEREXDatalistChecks.Add(new DatalistCheckDefinition
                    {
                        TELNEREXCheckName = "chkRdA",
                        TELNEREXCaption = "RdA",
                        TELNEREXIsChecked = true,
                        TELNEREXSqlWhereCondition = "NOME_SCHEDA = 'MDL_ACQ_RDAC'"
                    });

                    myRequestGroup.TELNEREXDatalistChecks.Add(new DatalistCheckDefinition
                    {
                        TELNEREXCheckName = "chkOdA",
                        TELNEREXCaption = "OdA",
                        TELNEREXIsChecked = true,
                        TELNEREXSqlWhereCondition = "NOME_SCHEDA = 'MDL_ACQ_ORDN'"
                    });

                    myRequestGroup.TELNEREXDatalistChecks.Add(new DatalistCheckDefinition
                    {
                        TELNEREXCheckName = "chkFat",
                        TELNEREXCaption = "Fattura",
                        TELNEREXIsChecked = true,
                        TELNEREXSqlWhereCondition = "NOME_SCHEDA = 'MDL_CNT_FPAS'"
                    });

                    myRequestGroup.TELNEREXDatalistChecks.Add(new DatalistCheckDefinition
                    {
                        TELNEREXCheckName = "chkPag",
                        TELNEREXCaption = "Pagamento",
                        TELNEREXIsChecked = true,
                        TELNEREXSqlWhereCondition = "NOME_SCHEDA = 'MDL_CNT_FPPG'"
                    });

                    myDatalistDefinition.TELNEREXDatalistCheckGroups.Add(myRequestGroup);

                    // The requester is the Portal session's account (a Portal page has no Client
                    // user); single quotes are doubled because the value is spliced straight into
                    // the SQL filter text.
                    string myAccountId = Beltevan.SDK.Web.Platform.Portal.SessionManager.GetAccountId(Session);
                    string myUID = myAccountId?.Replace("'", "''");
                    // The opening "( " stays unclosed here: each clause below is appended with a
                    // leading OR, and the closing parenthesis is added once at the end. If the
                    // account id is null, ?. leaves myUID null and the interpolation writes
                    // nothing between the quotes.
                    string myInteresseCondition =
                        $"( (NOME_SCHEDA = 'MDL_ACQ_RDAC' AND CODICE_STATO IN ('RINVI') AND IDRICHIEDENTE = '{myUID}') OR (NOME_SCHEDA = 'MDL_CNT_FPPG' AND CODICE_STATO IN ('RINVI') AND IDRICHIEDENTE = '{myUID}')";

                    // The rights are checked on the site's session (a Portal page has no Client connection).
                    var mySESS = (Beltevan.SDK.Core.Modules.SEC.Classes.SESS)Beltevan.SRV.Core.Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(Request),
                        typeof(Beltevan.SDK.Core.Modules.SEC.Classes.SESS), myAccountId);

                    // Only the first right in this else-if chain that validates adds its clause.
                    // For example, a session holding both ORDN_INAPR_APPRV and ORDN_INADG_APPRV
                    // gets only the INAPR clause. The three checks after the chain are
                    // independent, may all append, and the first of them validates CREATE_INCHARGE
                    // instead of CREATE.
                    if (mySESS.InstanceTryValidate("MSTMDL-PRJ-ERP-ACQ-ORDN_INAPR_APPRV", "CREATE"))
                        myInteresseCondition += " OR (NOME_SCHEDA = 'MDL_ACQ_ORDN' AND CODICE_STATO IN ('INAPR'))";
                    else if (mySESS.InstanceTryValidate("MSTMDL-PRJ-ERP-ACQ-ORDN_INADG_APPRV", "CREATE"))
                        myInteresseCondition += " OR (NOME_SCHEDA = 'MDL_ACQ_ORDN' AND CODICE_STATO IN ('INADG'))";
                    else if (mySESS.InstanceTryValidate("MSTMDL-PRJ-ERP-ACQ-ORDN_RAPPR_INADG", "CREATE"))
                        myInteresseCondition += " OR (NOME_SCHEDA = 'MDL_ACQ_ORDN' AND CODICE_STATO IN ('RAPPR')) OR (NOME_SCHEDA = 'MDL_CNT_FPAS' AND CODICE_STATO IN ('RAPPR'))";
                    else if (mySESS.InstanceTryValidate("MSTMDL-PRJ-ERP-CNT-FPAS_INVPA_PAGAT", "CREATE"))
                        myInteresseCondition += " OR (NOME_SCHEDA = 'MDL_CNT_FPAS' AND CODICE_STATO IN ('INVPA', 'INPAG'))";

                    if (mySESS.InstanceTryValidate("MSTMDL-PRJ-ERP-ACQ-ORDN_RINVI_RAPPR", "CREATE_INCHARGE"))
                    {
                        myInteresseCondition += " OR (NOME_SCHEDA = 'MDL_ACQ_ORDN' AND CODICE_STATO IN ('RINVI', 'RINVN'))";
                        myInteresseCondition += " OR (NOME_SCHEDA = 'MDL_CNT_FPPG' AND CODICE_STATO IN ('RINVS'))";
                    }

                    if (mySESS.InstanceTryValidate("MSTMDL-PRJ-ERP-ACQ-RDAC_BOZZA_ACCET", "CREATE"))
                        myInteresseCondition += " OR (NOME_SCHEDA = 'MDL_ACQ_RDAC' AND CODICE_STATO IN ('INVIA', 'RAPPR', 'ACCET')) OR (NOME_SCHEDA = 'MDL_ACQ_ORDN' AND CODICE_STATO IN ('APPRV')) OR (NOME_SCHEDA = 'MDL_CNT_FPAS' AND CODICE_STATO IN ('BOZZA', 'ACCET'))";
                    
                    // Closes the outer parenthesis opened in the initial condition, so the whole
                    // OR chain is one parenthesised expression; without it the parentheses would
                    // not balance.
                    myInteresseCondition += " )";

                    // Unlike groupTipo, this group starts with TELNEREXChecksOpen false; its
                    // single check carries the per-user condition built above.
                    DatalistCheckGroupDefinition myInteresseGroup = new DatalistCheckGroupDefinition
                    {
                        TELNEREXCheckGroupName = "groupStato",
                        TELNEREXChecksOpen = false
                    };

                    myInteresseGroup.TELNEREXDatalistChecks.Add(new DatalistCheckDefinition
                    {
                        TELNEREXCheckName = "chkInteresse",
                        TELNEREXCaption = "Richiesto mio intervento",
                        TELNEREXIsChecked = true,
                        TELNEREXSqlWhereCondition = myInteresseCondition
                    });

                    myDatalistDefinition.TELNEREXDatalistCheckGroups.Add(myInteresseGroup);

                    break;

                case "datalist2":
                // The parent record id is supplied as @ID, and TELNEREXOffsetWhereClause keeps
                // only rows whose IDPRCD___UID matches it.
                myDatalistDefinition = new DatalistDefinition()
                {
                    MSTDBViewName = "ACQ_HOME_PRMT_LIST",
                    TELNEREXParentRecordIdParameterName = "@ID",
                    TELNEREXBoundForms = { "form1", "form2", "form3", "form4" },
                    TELNEREXOffsetWhereClause = "IDPRCD___UID = @ID",
                    TELNEREXOnFormattingRowFunction = myDatalistDefinition2_TELNEREXOnFormattingRowFunction,
                    TELNEREXShowAddButton = false,
                    TELNEREXShowDeleteButton = false,
                    TELNEREXShowEditButton = false,
                    TELNEREXSelectLastRowAfterInitialize = false
                };
                break;
            }
            return myDatalistDefinition;
        }

        /// <summary>
        /// Row hook for datalist1; its body is empty, so each row keeps the values the view
        /// produced.
        /// </summary>
        public void myDatalistDefinition1_TELNEREXOnFormattingRowFunction(
            DatalistDefinition theDatalistDefinition,
            DataRow theDataRow,
            ref List<object> theRow)
        {
        }

        /// <summary>
        /// Rewrites cells 1 and 3 of each datalist2 row as HTML. Cell 1 becomes its old text in
        /// bold, followed by NUMERO on a new line. Cell 3 gains the last state in bold and, below
        /// it, the last user and date.
        /// </summary>
        public void myDatalistDefinition2_TELNEREXOnFormattingRowFunction(
            DatalistDefinition theDatalistDefinition,
            DataRow theDataRow,
            ref List<object> theRow)
        {
            var myLastState = theDataRow["SREC_LAST_STATO"].ToString();
            var myLastStateId = theDataRow["SREC_LAST_STATO_ID"].ToString();
            // The direct cast requires SREC_LAST_DATA to hold a DateTime, and a DBNull value
            // throws InvalidCastException; the ToString calls around it turn DBNull into an empty
            // string.
            var myLastDate = (DateTime) theDataRow["SREC_LAST_DATA"];
            var myLastUser = theDataRow["SREC_LAST_USER"].ToString();
            var myNumber = theDataRow["NUMERO"].ToString();
            var myObject = theDataRow["SCHEDA_ATTO"].ToString();

            // Indexes 1 and 3 are positions in the row list built from the view's columns; the
            // formatted strings replace those elements of theRow in place.
            var myNumColumn = theRow[1].ToString();
            myNumColumn = $"<strong>{myNumColumn}</strong><br/>";
            myNumColumn += $"{myNumber}";
            theRow[1] = myNumColumn;

            var myStateColumn = theRow[3].ToString();
            myStateColumn += "<br/>";
            myStateColumn += $"<span><strong class=\"float-left\">{myLastState}</strong>";
            myStateColumn += "<br/>";
            // The format string fixes the field order as day, month, year, then 24-hour hours and
            // minutes.
            myStateColumn += $"<span class=\"mt-1\">{myLastUser} {myLastDate.ToString("dd/MM/yyyy HH:mm")}</span>";
            theRow[3] = myStateColumn;
        }
    }
}
