/*
 * Stores and checks the members of a COMM record in table MDL_ORG_COMP. Each member links a
 * contact (IDCONPER_UID) to a FUNZ, and may also link a RAPP and a delegating contact. The create
 * and update hooks call VerificaSoglieWarningAndLimiteRappresentanza before the row is written, to
 * refuse it when a per-company limit is reached. After the row is written they call
 * VerificaPresenzaMultipla to reject duplicates. The delete hooks write a DROP record and remove
 * dependent members in the same transaction. APIList builds a parameterised member list, the UI
 * methods fill key/value choice lists, and most methods report failure as false plus an
 * ErrorMessage; several open and close their own transaction only when given none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web.UI;
using Beltevan.SDK.Core.Modules.ORG.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SEC.Queries;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.SEG.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.API;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
    /// <summary>
    /// The FieldBinding column names can differ from the C# field names. For example, IDFUNZ_UID
    /// maps to IDFUNZ___UID. SQL text and DataRow lookups in this class must use the column name.
    /// </summary>
    [TableBinding("MDL_ORG_COMP", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ORG-COMP")]

    public class COMP : BoundEntity
    {
        /// <summary>
        /// The COMM this member belongs to. Almost every check reads that COMM first.
        /// OnAfterValidateRight and OnBeforeCreate also reach ORGN through its IDORGANO_UID, so an
        /// id that does not read makes those methods fail.
        /// </summary>
        [FieldBinding("IDCOMMIS_UID", null, false, true, "Id Commissione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(COMM))]
        [PartNumber("IN8366OD")]
        public string IDCOMMIS_UID;

        /// <summary>
        /// Optional RAPP. When set, its IDAZIEND_UID is the company used by the threshold and
        /// duplicate checks. When null, VerificaSoglieWarningAndLimiteRappresentanza looks for a
        /// single company among the contact's own RAPP rows, and VerificaPresenzaMultipla sends
        /// DBNull as the company.
        /// </summary>
        [FieldBinding("IDRAPPER_UID", null, true, true, "Id Rapporto Professionale Contatto Persona")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(RAPP))]
        [PartNumber("JN0366OD")]
        public string IDRAPPER_UID;

        /// <summary>
        /// Bound to column IDFUNZ___UID. OnBeforeCreate checks the per-function cap against this
        /// value, OnAfterCreate and OnAfterDelete use it for the branch/leaf step, and the COFU
        /// threshold loop lower-cases it for comparison.
        /// </summary>
        [FieldBinding("IDFUNZ___UID", null, true, true, "Id Funzione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FUNZ))]
        [PartNumber("JN1366OD")]
        public string IDFUNZ_UID;

        /// <summary>
        /// The member's contact. APIList joins MDL_SEG_CONT on it, GetSummary builds its text from
        /// it, and OnBeforeCreate ensures SOTT records for it.
        /// </summary>
        [FieldBinding("IDCONPER_UID", null, false, true, "Id Contatto Persona")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("IN9366OD")]
        public string IDCONPER_UID;

        /// <summary>
        /// Delegating contact. OnAfterCreate sets it to null on every member row returned by
        /// ORG_GETDELEGHEDARIMUOVEREPERUPGRADE and saves that row with Update.
        /// </summary>
        [FieldBinding("IDCONTDL_UID", null, true, true, "Id Contatto delegante")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("HN7396FD")]
        public string IDCONTDL_UID;

        /// <summary>
        /// Sort key inside a COMM. Zero means unset: OnBeforeCreate replaces a zero with the value
        /// from GetLastPositionNumber. APIList orders by it when orderByName is false.
        /// </summary>
        [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ZN6366PD")]
        public Int64 POSIZION_ING;

        [FieldBinding("MOROVOTI_SNG", null, true, true, "Voti non esercitabili per morosità")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("IN1396OD")]
        public Boolean MOROVOTI_SNG;

        [FieldBinding("VOTI_____NMC", null, true, true, "Numero di Voti")]
        [FieldRuleNumeric(0L, 999999999999L, 3, 0d)]
        [PartNumber("XN8386ZD")]
        public Decimal VOTI_NMC = 0.000000m;

        public string ourIdAzienda;

        #region DataClasess

        /// <summary>
        /// One output row of APIList. id, firstName and lastName are always filled. The company,
        /// commission and role fields stay null unless the matching listInputParams flag was set.
        /// </summary>
        [Serializable]
        public class member
        {
            public string id { get; set; }
            public string firstName { get; set; }
            public string lastName { get; set; }
            public string commissionId { get; set; }
            public string commissionName { get; set; }
            public string commissionRoleId { get; set; }
            public string commissionRoleName { get; set; }
            public string companyName { get; set; }
            public string companyAcronym { get; set; }
            public string companyCity{ get; set; }
            public string companyRoleName { get; set; }
        }

        /// <summary>
        /// Input of APIList. commissions is read without a null check, and each id becomes one IN
        /// parameter. roles is optional: null or empty means no role filter. The three show flags
        /// choose which extra columns are selected and copied to each member.
        /// </summary>
        [Serializable]
        public class listInputParams
        {
            public List<string> commissions { get; set; }
            public List<string> roles { get; set; }
            public Boolean orderByName { get; set; }
            public Boolean showRole { get; set; }
            public Boolean showCommission { get; set; }
            public Boolean showCompanyInfo { get; set; }
        }

        /// <summary>
        /// Wrapper returned by APIList. members is an empty list, not null, when no row matches.
        /// </summary>
        [Serializable]
        public class listOutput
        {
            public List<member> members { get; set; }
        }

        #endregion

        /// <summary>
        /// Builds one SELECT from fixed text plus generated parameter names, reads it with
        /// SqlServerDriver.ReadCustomTable and maps each row to a member. An APIExceptionBase is
        /// rethrown unchanged. Any other exception is turned into theErrorMessage, with
        /// theListOutput set to null and false returned.
        /// </summary>
        public bool APIList(APIRequestContext theAPIRequestContext, listInputParams theListInputParams, out listOutput theListOutput, out ErrorMessage theErrorMessage)

        {
            try
            {
                // Create output object -
                theListOutput = new listOutput();
                // Created before any query, so a successful call with no matching rows still
                // returns a non-null, empty members list.
                theListOutput.members = new List<member>();

                // Each commission id is sent as a typed parameter, never pasted into the SQL. For
                // commissions ["a","b"], the clause becomes " AND MDL_ORG_COMM.ID_______RGD IN
                // (@COMMISSION_1,@COMMISSION_2)".
                string queryOrganiRuolo = "";
                List<SqlParameter> queryOrganiRuolo_parms = new List<SqlParameter>();
                // The index runs from 1 so that parameter names start at _1. The list element is
                // read at zi - 1.
                for (int zi = 1; zi <= theListInputParams.commissions.Count; zi++)
                {
                    string commissionId = theListInputParams.commissions[zi - 1];
                    string parmName = "@COMMISSION_" + zi.ToString();
                    queryOrganiRuolo_parms.Add(SqlServerDriver.GetTypedParameter(parmName, commissionId));
                    // The comma is added only once the clause already has an entry. This gives a
                    // plain comma-separated list with no leading separator.
                    queryOrganiRuolo += (queryOrganiRuolo == "" ? "" : ",") + parmName;
                }
                // This filter is added even when the role filter is not, so every result is
                // limited to the requested commissions.
                queryOrganiRuolo = " AND MDL_ORG_COMM.ID_______RGD IN (" + queryOrganiRuolo + ")";

                //Add Role filter -
                string queryRuoli = "";
                // The role parameters go into the same list as the commission parameters. Their
                // @ROLE_ prefix keeps names distinct from @COMMISSION_ names even when both
                // counters reach the same number.
                if (theListInputParams != null && theListInputParams.roles != null && theListInputParams.roles.Count > 0)
                {
                    for (int zi = 1; zi <= theListInputParams.roles.Count; zi++)
                    {
                        string roleId = theListInputParams.roles[zi - 1];
                        string parmName = "@ROLE_" + zi.ToString();
                        queryOrganiRuolo_parms.Add(SqlServerDriver.GetTypedParameter(parmName, roleId));
                        queryRuoli += (queryRuoli == "" ? "" : ",") + parmName;
                    }
                    // Two roles give " AND MDL_ORG_FUNZ.ID_______RGD IN (@ROLE_1,@ROLE_2)". With
                    // no roles, queryRuoli stays empty and adds nothing to the WHERE clause.
                    queryRuoli = " AND MDL_ORG_FUNZ.ID_______RGD IN (" + queryRuoli + ")";
                }


                // Create query to read select commissionIDList
                string query = "";
                // The three base columns are always selected, and the loop below always reads them
                // by these aliases.
                query += "SELECT";
                query += " MDL_ORG_COMP.ID_______RGD AS COMPONENTID,";
                query += " MDL_SEG_CONT.PERSNOME_NOM AS COMPONENTFIRSTNAME,";
                query += " MDL_SEG_CONT.PERSCOGN_COG AS COMPONENTLASTNAME";
                // The columns selected here and the ones read from each row below depend on the same flags
                // and must stay in step, otherwise reading a column that is absent throws.
                if (theListInputParams != null && theListInputParams.showCompanyInfo)
                {
                    // The MDL_SEG_CONT_COMPANY alias and MDL_SEG_RAPP exist only through the LEFT
                    // OUTER JOINs added under the same showCompanyInfo flag further down.
                    // Selecting these columns without those joins would fail.
                    query += ", MDL_SEG_CONT_COMPANY.CITTA1___CIT AS COMPANYCITY";
                    query += ", MDL_SEG_CONT_COMPANY.AZNDNOME_DNM AS COMPANYNAME";
                    query += ", MDL_SEG_CONT_COMPANY.SIGLA____TXG AS COMPANYACRONYM";
                    query += ", MDL_SEG_RAPP.QUALIFIC_TXG AS COMPANYROLE";
                }
                if (theListInputParams != null && theListInputParams.showCommission)
                {
                    // Comes from the always-present MDL_ORG_COMM table, so this flag needs no
                    // extra join.
                    query += ", MDL_ORG_COMM.ID_______RGD AS COMMISSIONID";
                    query += ", MDL_ORG_COMM.NOME_____TXG AS COMMISSIONNAME";
                }
                if (theListInputParams != null && theListInputParams.showRole)
                {
                    // Comes from MDL_ORG_FUNZ, which is always inner-joined.
                    query += ", MDL_ORG_FUNZ.ID_______RGD AS ROLEID";
                    query += ", MDL_ORG_FUNZ.NOME_____TXG AS ROLENAME";
                }
                // Inner joins drop any member whose COMM, ORGN, FUNZ or contact row is missing.
                query += " FROM";
                query += " MDL_ORG_COMM";
                query += " INNER JOIN";
                query += " MDL_ORG_ORGN ON MDL_ORG_COMM.IDORGANO_UID = MDL_ORG_ORGN.ID_______RGD";
                query += " INNER JOIN";
                query += " MDL_ORG_COMP ON MDL_ORG_COMP.IDCOMMIS_UID = MDL_ORG_COMM.ID_______RGD";
                query += " INNER JOIN";
                // FUNZ must match both the member's function and the commission's ORGN, so a
                // member whose function belongs to another ORGN is left out.
                query += " MDL_ORG_FUNZ ON MDL_ORG_COMP.IDFUNZ___UID = MDL_ORG_FUNZ.ID_______RGD"
                        + " AND MDL_ORG_FUNZ.IDORGANO_UID = MDL_ORG_ORGN.ID_______RGD";
                query += " INNER JOIN";
                query += " MDL_SEG_CONT ON MDL_ORG_COMP.IDCONPER_UID = MDL_SEG_CONT.ID_______RGD";
                if (theListInputParams != null && theListInputParams.showCompanyInfo)
                {
                    // Outer joins keep members that have no RAPP or no company. Their company
                    // columns come back as DBNull, which ToString turns into empty strings below.
                    query += " LEFT OUTER JOIN";
                    query += " MDL_SEG_RAPP ON MDL_ORG_COMP.IDRAPPER_UID = MDL_SEG_RAPP.ID_______RGD";
                    query += " LEFT OUTER JOIN";
                    query += " MDL_SEG_CONT MDL_SEG_CONT_COMPANY ON MDL_SEG_RAPP.IDAZIEND_UID = MDL_SEG_CONT_COMPANY.ID_______RGD";
                }
                // Only contacts whose DATOBLIO_DTC is null are listed. The commission, its ORGN
                // and the function must all have PUBBLICO_SNG = 1.
                query += " WHERE";
                query += " MDL_SEG_CONT.DATOBLIO_DTC IS NULL";
                query += " AND";
                query += " MDL_ORG_COMM.PUBBLICO_SNG = 1";
                query += " AND";
                query += " MDL_ORG_ORGN.PUBBLICO_SNG = 1";
                query += " AND";
                query += " MDL_ORG_FUNZ.PUBBLICO_SNG = 1";
                // Appended in this order: the commission filter, then the optional role filter,
                // each starting with " AND".
                query += queryOrganiRuolo;
                query += queryRuoli;
                // The trailing comma after FUNZ.POSIZION_ING is closed by whichever branch
                // follows. The order is commission position, then function position, then either
                // surname and first name or member position.
                query += " ORDER BY";
                query += " MDL_ORG_COMM.POSIZION_ING,";
                query += " MDL_ORG_FUNZ.POSIZION_ING,";
                if (theListInputParams != null && theListInputParams.orderByName)
                {
                    query += " MDL_SEG_CONT.PERSCOGN_COG,";
                    query += " MDL_SEG_CONT.PERSNOME_NOM";
                }
                else
                {
                    query += " MDL_ORG_COMP.POSIZION_ING";
                }

                // This overload takes no SqlTransaction, so the list is read outside any
                // transaction of the caller.
                DataTable dataTable = new DataTable();
                // A failed read is thrown and caught by the general catch below, which turns it
                // into a false result.
                if (!SqlServerDriver.ReadCustomTable(query, queryOrganiRuolo_parms,  out dataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Rows arrive already ordered by the SQL. The list keeps that order.
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    //Create output structure
                    member newMember = new member();
                    // DataRow values are converted with ToString, so DBNull becomes an empty
                    // string rather than null.
                    newMember.id = dataRow["COMPONENTID"].ToString();
                    newMember.lastName = dataRow["COMPONENTLASTNAME"].ToString();
                    newMember.firstName = dataRow["COMPONENTFIRSTNAME"].ToString();
                    // Each column read here must match a SELECT item added under the same flag.
                    // Indexing a missing column throws, which ends in a false result.
                    if (theListInputParams != null && theListInputParams.showCompanyInfo)
                    {
                        newMember.companyName = dataRow["COMPANYNAME"].ToString();
                        newMember.companyCity = dataRow["COMPANYCITY"].ToString();
                        newMember.companyAcronym = dataRow["COMPANYACRONYM"].ToString();
                        newMember.companyRoleName = dataRow["COMPANYROLE"].ToString();
                    }
                    if (theListInputParams != null && theListInputParams.showCommission)
                    {
                        newMember.commissionId = dataRow["COMMISSIONID"].ToString();
                        newMember.commissionName = dataRow["COMMISSIONNAME"].ToString();
                    }
                    if (theListInputParams != null && theListInputParams.showRole)
                    {
                        newMember.commissionRoleId = dataRow["ROLEID"].ToString();
                        newMember.commissionRoleName = dataRow["ROLENAME"].ToString();
                    }

                    theListOutput.members.Add(newMember);
                }

                // Reached only after every row has been mapped. theErrorMessage was set by the
                // read call above.
                return true;
            }

            catch (APIExceptionBase e)
            {
                // Rethrown so that API-level exceptions keep their own type instead of being
                // wrapped into an ErrorMessage.
                throw e;
            }

            catch (Exception e)
            {
                // Any other failure, including a missing column or a null commissions list, ends
                // here with no partial output.
                theErrorMessage = new ErrorMessage(e);
                theListOutput = null;
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        #region Standard implementations

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            // Reads the member's contact and returns its surname and first name joined by one
            // space. If the contact fails to read, the result is false with a null text.
            try
            {
                theSummaryText = "";

                // The summary shows the contact, not the COMM or FUNZ.
                CONT currentCONT = new CONT();
                currentCONT.ID_RGD = this.IDCONPER_UID;
                if (!currentCONT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // PERSCOGN_COG comes first, then a space, then PERSNOME_NOM.
                theSummaryText += currentCONT.PERSCOGN_COG + " " + currentCONT.PERSNOME_NOM;

                // Cleared here because the Read call above set theErrorMessage and the method
                // reports success.
                theErrorMessage = null;
                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Reading the COMM first turns a missing or unreadable IDCOMMIS_UID into a failure
            // before any other check. Then come the threshold limit, the CRM conditions and
            // finally the base rules.
            try
            {
                // Check required fields ---
                if (!new COMM { ID_RGD = this.IDCOMMIS_UID }.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Verifico Soglie Warning e Limiti Rappresentanza ---
                string aSogliaLimite = null;
                // A failure to run the check is thrown and caught below. A reached limit instead
                // comes back in aSogliaLimite and is handled next.
                if (!VerificaSoglieWarningAndLimiteRappresentanza(theSqlTransaction, out aSogliaLimite, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // A non-null message means a per-company or per-function limit is reached. It is
                // returned as a LogicalViolation without running the CRM and base checks. A
                // warning alone does not stop validation.
                if (aSogliaLimite != null)
                {
                    theErrorMessage = new ErrorMessage(aSogliaLimite, ErrorMessage.ErrorMessageTypes.LogicalViolation);

                    return false;
                }

                // Verifico condizioni CRM ---
                if (!VerificaCondizioniCRM(theSqlTransaction, out theErrorMessage))
                    return false;

                // Base validation runs only after all member-specific checks have passed.
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        protected override void OnAfterValidateRight(SqlTransaction theSqlTransaction, string theRightCode)
        {
            // Check OnAfterValidateRight field -
            if (theRightCode != "CREATE" && theRightCode != "UPDATE" && theRightCode != "DELETE")
                return;

            // Runs only for the CREATE, UPDATE and DELETE right codes. It reads the COMM and then
            // its ORGN. This method has no catch, so any ErrorMessageException from these reads,
            // or any exception from SESS.Validate, leaves the method as an exception.
            COMM aCOMM = new COMM();
            aCOMM.ID_RGD = IDCOMMIS_UID;
            ErrorMessage anErrorMessage = null;
            if (!aCOMM.Read(theSqlTransaction, out anErrorMessage))
                throw new ErrorMessageException(anErrorMessage);

            ORGN aORGAN = new ORGN();
            // The ORGN is reached through the commission's IDORGANO_UID, not through a field of
            // this member.
            aORGAN.ID_RGD = aCOMM.IDORGANO_UID;
            if (!aORGAN.Read(theSqlTransaction, out anErrorMessage))
                throw new ErrorMessageException(anErrorMessage);

            // When the ORGN has no CODICE_TXG, no SESS check is made for any right code.
            if (aORGAN.CODICE_TXG != null)
            {
                // Maps each right code to an action name passed to SESS.Validate with the ORGN
                // code. For example, CREATE becomes "ADD_COMPONENT".
                switch (theRightCode)
                {
                    case "CREATE":
                        SESS.Validate(theSqlTransaction, aORGAN.CODICE_TXG, "ADD_COMPONENT");
                        break;
                    case "UPDATE":
                        SESS.Validate(theSqlTransaction, aORGAN.CODICE_TXG, "UPDATE_COMPONENT");
                        break;
                    case "DELETE":
                        SESS.Validate(theSqlTransaction, aORGAN.CODICE_TXG, "DELETE_COMPONENT");
                        break;
                }
            }
        }

        //-------------------------------------------------------------------------------------------

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Checks run in a fixed order: read COMM, FUNZ and ORGN, apply the per-company
            // thresholds, fill a missing position, apply the per-function cap, then make sure the
            // contact has SOTT records. The first failure stops the create with false.
            try
            {
                COMM aCOMM = new COMM();
                aCOMM.ID_RGD = this.IDCOMMIS_UID;
                // A commission that cannot be read ends the create here. Its IDORGANO_UID is
                // needed for the ORGN read below.
                if (!aCOMM.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Check funzione -
                FUNZ aFUNZ = new FUNZ();
                aFUNZ.ID_RGD = this.IDFUNZ_UID;
                // Read here because MAXCOMFN_ING and IDINFO_UID of the function are needed below.
                if (!aFUNZ.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Carico soglie limiti e warning da classe organo che sono ereditate dalle commissioni --- 
                ORGN aORGAN = new ORGN();
                // The ORGN is needed here only for its IDINFO_UID.
                aORGAN.ID_RGD = aCOMM.IDORGANO_UID;
                if (!aORGAN.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Verifico Soglie Warning e Limiti Rappresentanza -
                string aSogliaLimite = null;
                // Same threshold check as in Validate and OnBeforeUpdate. A reached limit is
                // returned as a LogicalViolation, while a warning is stored through
                // TELNEREX_CORE_SetLastWarning and does not block.
                if (!VerificaSoglieWarningAndLimiteRappresentanza(theSqlTransaction, out aSogliaLimite, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                if (aSogliaLimite != null)
                {
                    theErrorMessage = new ErrorMessage(aSogliaLimite, ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // Only a zero position is replaced, so a position set by the caller is kept.
                if (POSIZION_ING == 0)
                {
                    Int64 lastPositionNumber = 0;
                    if (!GetLastPositionNumber(theSqlTransaction, out lastPositionNumber, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // The value returned by ORG_GETLASTPOSITIONNUMBER is stored unchanged. Any
                    // step past the last position must come from that procedure.
                    POSIZION_ING = lastPositionNumber;
                }

                // A zero MAXCOMFN_ING means the function has no cap, and the count query is
                // skipped.
                if (aFUNZ.MAXCOMFN_ING != 0)
                {
                    DataTable dataTable = new DataTable();
                    List<SqlParameter> parameters = new List<SqlParameter>(); ;
                    parameters.Add(new SqlParameter("@ID_COMMISSIONE", IDCOMMIS_UID));
                    parameters.Add(new SqlParameter("@ID_FUNZIONE", this.IDFUNZ_UID));

                    // Lists the members that the commission already has with this function. Only
                    // the row count is used.
                    if (!SqlServerDriver.ReadCustomTable("ORG_GETCOMPONENTIFUNZIONE",
                        parameters, theSqlTransaction, out dataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // The comparison uses >=. With MAXCOMFN_ING 3 and 3 rows returned the create
                    // is refused, and with 2 rows it goes on.
                    if (dataTable.Rows.Count >= aFUNZ.MAXCOMFN_ING)
                    {
                        theErrorMessage = new ErrorMessage("Impossibile inserire il Componente nell'Organo, perché prevede un numero massimo di "
                            + aFUNZ.MAXCOMFN_ING.ToString() + " Componenti con questa Funzione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }
                //Automazione pubblicazione amministrazione trasparente
                if (aFUNZ.IDINFO_UID != null)
                {
                    if (!VerificaSottoscrizioneContatto(theSqlTransaction, IDCONPER_UID, aFUNZ.IDINFO_UID, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                if (aCOMM.IDINFO_UID != null)
                {
                    if (!VerificaSottoscrizioneContatto(theSqlTransaction, IDCONPER_UID, aCOMM.IDINFO_UID, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                if (aORGAN.IDINFO_UID != null)
                {
                    if (!VerificaSottoscrizioneContatto(theSqlTransaction, IDCONPER_UID, aORGAN.IDINFO_UID, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                
                // The POSIZION_ING set above stays on this instance for the write that follows.
                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref Boolean theNeedReload, out ErrorMessage theErrorMessage)
        {
            // Runs the duplicate check, updates the function's branch/leaf state when needed, and
            // in a session clears delegations. A failure from SetRamoFogliaFunzione returns false
            // directly, while other failures are thrown and caught.
            try
            {
                // Verifico Presenza Multipla del Contatto nell'Organo  ---
                if (!VerificaPresenzaMultipla(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Check funzione -
                FUNZ aFUNZ = new FUNZ();
                // The function is read again here, as OnBeforeCreate kept its copy in a local
                // variable.
                aFUNZ.ID_RGD = this.IDFUNZ_UID;

                if (!aFUNZ.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Create Ramo e Foglia se la funzione non lo è -
                if (!aFUNZ.RAMO_SNG && !aFUNZ.FOGLIA_SNG)
                {
                    // Called only when the function has neither RAMO_SNG nor FOGLIA_SNG set. In
                    // that case it returns its own error message as it is.
                    if (!aFUNZ.SetRamoFogliaFunzione(aFUNZ, theSqlTransaction, out theErrorMessage))
                        return false;
                }
                // Per il componente con funzione di delegato, se la commissione ha la CMPDELEG_SNG a true,
                // rimuovo il contatto delegante dai delegati ad agire
                // Solo in modalità WEB !!!!
                if (TELNEREXSessionId != null)
                {
                    // Runs only when TELNEREXSessionId is set. Without a session, no delegation is
                    // changed.
                    DataTable aDataTable = new DataTable();
                    List<SqlParameter> aSqlParameterList = new List<SqlParameter>();
                    aSqlParameterList.Add(new SqlParameter("@ID", this.ID_RGD));
                    // The procedure receives this member's ID_RGD, which is available here because
                    // the row has already been created.
                    if (!SqlServerDriver.ReadCustomTable("ORG_GETDELEGHEDARIMUOVEREPERUPGRADE", aSqlParameterList, theSqlTransaction, out aDataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    foreach (DataRow aDataRow in aDataTable.Rows)
                    {
                        // Each returned row is loaded into a separate COMP and saved with only
                        // IDCONTDL_UID changed to null. Any result other than Success aborts the
                        // create.
                        COMP aCOMP = new COMP();
                        aCOMP.LoadFromDataRow(aDataRow);
                        aCOMP.IDCONTDL_UID = null;
                        if (aCOMP.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }
                // theErrorMessage holds whatever the last call before it left.
                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Only the threshold check runs before an update. The duplicate check runs in
            // OnAfterUpdate.
            try
            {
                // Verifico Soglie Warning e Limiti Rappresentanza ---
                string aSogliaLimite = null;
                // While updating, ID_RGD is set, so the check passes the real member id as
                // @ID_COMPONENTE rather than a generated GUID.
                if (!VerificaSoglieWarningAndLimiteRappresentanza(theSqlTransaction, out aSogliaLimite, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                if (aSogliaLimite != null)
                {
                    theErrorMessage = new ErrorMessage(aSogliaLimite, ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref Boolean theNeedReload, out ErrorMessage theErrorMessage)
        {
            // The check runs after the update so that the changed row is counted. A duplicate
            // throws inside VerificaPresenzaMultipla and is turned into false here.
            try
            {
                // Verifico Presenza Multipla del Contatto nell'Organo
                if (!VerificaPresenzaMultipla(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            // In a session, it first checks the right to delete. Then it records a DROP entry,
            // cascades to subordinate and delegate members in a session, and finally hands over to
            // the base delete hook.
            try
            {
                #region Variazione12 Webapp
                //Controllo solo per l'applicativo web
                if (TELNEREXSessionId != null)
                {
                    //Verifico se la funzione utilizzata dal componente è la stessa delle funzioni dei ruoli utilizzati nell'applicazione
                    DataTable dtRuoliSessione = new DataTable();
                    // The procedure matches the member's function against the roles of the
                    // session. Any returned row allows the delete without further checks.
                    List<SqlParameter> sqlParameterListRuoliSessione = new List<SqlParameter>();
                    sqlParameterListRuoliSessione.Add(new SqlParameter("@ID_SESSIONE", TELNEREXSessionId));
                    sqlParameterListRuoliSessione.Add(new SqlParameter("@ID_FUNZIONE", this.IDFUNZ_UID));
                    if (!SqlServerDriver.ReadCustomTable("ORG_VERIFICAFUNZIONECOMPONENTEBYRUOLISESSIONE", sqlParameterListRuoliSessione, theSqlTransaction, out dtRuoliSessione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // With no matching role, the delete is allowed only when the commission has
                    // CONGESCM_SNG set. Otherwise it is refused as a LogicalViolation.
                    if (dtRuoliSessione.Rows.Count == 0)
                    {
                        COMM aCOMM = new COMM() { ID_RGD = this.IDCOMMIS_UID };
                        if(!aCOMM.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        if(!aCOMM.CONGESCM_SNG)
                        {
                            theErrorMessage = new ErrorMessage(@"L'utente non dispone di privilegi necessari per la rimozione del Componente selezionato", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                }
                #endregion

                // Get dropped info
                DataTable dataTable = new DataTable();
                List<SqlParameter> parameter = new List<SqlParameter>(); ;
                parameter.Add(new SqlParameter("@ID", this.ID_RGD));

                // ORG_GETDROPINFO is read before anything is removed, so the DROP record captures
                // the member while it and its dependants still exist.
                if (!SqlServerDriver.ReadCustomTable("ORG_GETDROPINFO", parameter, theSqlTransaction, out dataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                DROP aDROP = new DROP();
                // Uses Rows[0], so the procedure must return at least one row. An empty result
                // throws and is turned into false, and nothing is deleted.
                if (!aDROP.TELNEREX_CreateByDataRow(theSqlTransaction, this.ID_RGD, theCausal, dataTable.Rows[0], out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Remove subordinati dello stesso organo ---
                #region Variazione13 Webapp
                //Controllo solo per l'applicativo web
                if (TELNEREXSessionId != null)
                {
                    // Cascades run only when TELNEREXSessionId is set. Outside a session,
                    // subordinates and delegates are left in place.
                    DataTable aDataTableSubordinati = new DataTable();
                    List<SqlParameter> aSqlParameterListSubordinati = new List<SqlParameter>();
                    aSqlParameterListSubordinati.Add(new SqlParameter("@ID", this.ID_RGD));
                    if (!SqlServerDriver.ReadCustomTable("ORG_GETCOMPONENTISUBORDINATIDARIMUOVEREINCASCATA", aSqlParameterListSubordinati, theSqlTransaction, out aDataTableSubordinati, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow dataRow in aDataTableSubordinati.Rows)
                    {
                        // Each subordinate is loaded from its row and deleted with a null causal
                        // in the same transaction. The first failure aborts the whole delete.
                        COMP aCOMP = new COMP();
                        aCOMP.LoadFromDataRow(dataRow);
                        if (!aCOMP.Delete(theSqlTransaction, null, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }

                    // Remove contatti deleganti ---
                    DataTable aDataTableDelegati = new DataTable();
                    // Same pattern as the subordinates, for the rows returned by
                    // ORG_GETCOMPONENTIDELEGATIDARIMUOVEREINCASCATA.
                    List<SqlParameter> aSqlParameterListDelegati = new List<SqlParameter>();
                    aSqlParameterListDelegati.Add(new SqlParameter("@ID", this.ID_RGD));
                    if (!SqlServerDriver.ReadCustomTable("ORG_GETCOMPONENTIDELEGATIDARIMUOVEREINCASCATA", aSqlParameterListDelegati, theSqlTransaction, out aDataTableDelegati, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow dataRow in aDataTableDelegati.Rows)
                    {
                        COMP aCOMP = new COMP();
                        aCOMP.LoadFromDataRow(dataRow);
                        if (!aCOMP.Delete(theSqlTransaction, null, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }
                #endregion

                // The base hook runs last, only after the DROP record and all cascades have
                // succeeded.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Reads the function again and always calls SetRamoFogliaFunzione, because removing
            // this member can change its branch/leaf state. Unlike OnAfterCreate, this is not
            // limited to functions with neither flag set.
            try
            {
                // Check funzione -
                FUNZ aFUNZ = new FUNZ();
                aFUNZ.ID_RGD = this.IDFUNZ_UID;

                if (!aFUNZ.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Here a false result is thrown and wrapped, so it comes back as a new
                // ErrorMessage built from the exception.
                if (!aFUNZ.SetRamoFogliaFunzione(aFUNZ, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The base after-delete hook runs only when the function update has succeeded.
                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        private bool VerificaCondizioniCRM(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Applies only when both TELNEREXSessionId and TELNEREXCompanyId are set, and only
            // when the COMM names a CRMCOND_SQL. In every other case it returns true with no
            // error.
            try
            {
                theErrorMessage = null;

                if (TELNEREXSessionId != null && TELNEREXCompanyId != null)
                {
                    // Ottengo se presente la SQL da richiamare --
                    COMM aCOMM = new COMM();
                    aCOMM.ID_RGD = this.IDCOMMIS_UID;
                    if (!aCOMM.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    if (aCOMM.CRMCOND_SQL != null)
                    {
                        // Eseguo la SP per verificare condizioni CRM --
                        DataTable dataTable = new DataTable("RULES");
                        List<SqlParameter> parameters = new List<SqlParameter>(); ;
                        // @IDORGANO receives the COMM id. @IDAZIENDA receives the session company,
                        // not the company of this member's RAPP.
                        parameters.Add(new SqlParameter("@IDORGANO", aCOMM.ID_RGD));
                        parameters.Add(new SqlParameter("@IDAZIENDA", TELNEREXCompanyId));
                        parameters.Add(new SqlParameter("@IDFUNZIONE", this.IDFUNZ_UID));

                        // The command text is taken from the commission's CRMCOND_SQL and run with
                        // the three parameters above.
                        if (!SqlServerDriver.ReadCustomTable(aCOMM.CRMCOND_SQL, parameters, theSqlTransaction, out dataTable, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        string err = "";
                        // Each returned row is one violated condition, with its text in the first
                        // column. Rows "A" and "B" give "A", a newline and "B". An empty result
                        // passes.
                        foreach (DataRow currRow in dataTable.Rows)
                        {
                            err += err != "" ? Environment.NewLine : "";
                            err += currRow[0].ToString();
                        }

                        // Any collected text blocks validation as a LogicalViolation.
                        if (err != "")
                        {
                            theErrorMessage = new ErrorMessage(err, ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                }

                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        public bool VerificaPrivilegiByCommissioneAndRuoliSessione(string theSessionId, out bool theModificaComponente, out ErrorMessage theErrorMessage)
        {
            // Reports true in theModificaComponente when
            // ORG_VERIFICACOMMISSIONECOMPONENTEBYRUOLISESSIONE returns any row for the session and
            // this member's COMM. It runs without a transaction and needs only IDCOMMIS_UID to be
            // set.
            try
            {
                theModificaComponente = false;
                DataTable dataTable = new DataTable();
                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@ID_SESSIONE", theSessionId));
                parameters.Add(new SqlParameter("@ID_COMMISSIONE", this.IDCOMMIS_UID));

                if (!SqlServerDriver.ReadCustomTable("ORG_VERIFICACOMMISSIONECOMPONENTEBYRUOLISESSIONE", parameters, out dataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Only the presence of rows matters, not their content.
                if (dataTable.Rows.Count > 0)
                {
                    theModificaComponente = true;
                }

                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theModificaComponente = false;
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        private bool GetLastPositionNumber(
            SqlTransaction theSqlTransaction,
            out Int64 theLastPositionNumber,
            out ErrorMessage theErrorMessage)
        {
            // Reads the first column of the first row as Int64. The procedure must return a
            // non-null bigint. Any other type, DBNull or an empty result throws and gives false
            // with zero.
            try
            {
                DataTable lastComponentPosition = null;
                List<SqlParameter> inputParms = new List<SqlParameter>();
                // Only the commission id is passed, so the position applies within one COMM.
                inputParms.Add(new SqlParameter("@ID_COMMISSIONE", this.IDCOMMIS_UID));

                if (!SqlServerDriver.ReadCustomTable("ORG_GETLASTPOSITIONNUMBER", inputParms,
                    theSqlTransaction, out lastComponentPosition, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                theLastPositionNumber = (Int64)lastComponentPosition.Rows[0][0];
                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theLastPositionNumber = 0;
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        private bool VerificaSottoscrizioneContatto(
            SqlTransaction theSqlTransaction,
            string theIdContatto,
            string theIdInformativa,
            out ErrorMessage theErrorMessage)
        {
            // Makes sure the contact has a SOTT for the given INFO. Reading the INFO and the CONT
            // first makes a missing record fail before anything is written.
            try
            {
                theErrorMessage = null;

                // Check esistenza informativa ---
                INFO aINFO = new INFO();
                aINFO.ID_RGD = theIdInformativa;
                if (!aINFO.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Check esistenza Contatto Persona -
                CONT aCONT = new CONT();
                aCONT.ID_RGD = theIdContatto;
                if (!aCONT.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Verifico non mi sia già sottoscritto ---
                DataTable dataTable = new DataTable("RULES");
                List<SqlParameter> parameters = new List<SqlParameter>(); ;
                parameters.Add(new SqlParameter("@ID_CONTATTO", aCONT.ID_RGD));
                parameters.Add(new SqlParameter("@ID_INFORMATIVA", aINFO.ID_RGD));
                // Besides the contact and the INFO, the procedure receives the INFO's category and
                // priority.
                parameters.Add(new SqlParameter("@ID_CATEGORIA_INFORMATIVA", aINFO.IDICAT_UID));
                parameters.Add(new SqlParameter("@PRIORITA_INFORMATIVA", aINFO.PRIORITA_ING));

                if (!SqlServerDriver.ReadCustomTable("ORG_VERIFICASOTTOSCRIZIONEPRIVACY", parameters, theSqlTransaction, out dataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Any returned row counts as an existing subscription. Only an empty result
                // creates a new SOTT.
                if (dataTable.Rows.Count == 0)
                {
                    SOTT aSOTT = new SOTT();
                    // Only the contact and the INFO are set. ID_RGD, DATASOTT_DTC, DATITRAN_TXG
                    // and IDFPTR_UID are explicitly null before Create.
                    aSOTT.ID_RGD = null;
                    aSOTT.DATASOTT_DTC = null;
                    aSOTT.DATITRAN_TXG = null;
                    aSOTT.IDFPTR_UID = null;
                    aSOTT.IDCONTAT_UID = aCONT.ID_RGD;
                    aSOTT.IDINFO_UID = aINFO.ID_RGD;

                    //Create Sottoscrizione
                    if (aSOTT.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }

                // Also reached when a subscription already existed and nothing was written.
                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        public bool VerificaSoglieWarningAndLimiteRappresentanza
            (SqlTransaction theSqlTransaction, out string theSogliaLimiteMessage,out ErrorMessage theErrorMessage)
        {
            // Counts this company's members in the COMM and compares the count with two
            // thresholds: RAPPRWAR_ING gives a warning and RAPPRLIM_ING a limit. Then, if no limit
            // was hit, it compares the function's count with the COFU thresholds. A reached limit
            // comes back in theSogliaLimiteMessage, and warnings go to
            // TELNEREX_CORE_SetLastWarning. The return value reports only whether the check could
            // run.
            try
            {
                theErrorMessage = null;
                theSogliaLimiteMessage = null;

                // Serve per pescare le info relative alle soglie e limiti per azienda presenti sulle funzioni per compagnia --- 
                string ourMessageWarning = null;

                // With no transaction from the caller, it opens its own. It commits or rolls back
                // only that one, leaving a caller's transaction alone.
                SqlTransaction currentTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    currentTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    // Supplies the per-company thresholds RAPPRWAR_ING and RAPPRLIM_ING.
                    COMM aCOMM = new COMM();
                    aCOMM.ID_RGD = this.IDCOMMIS_UID;
                    if (!aCOMM.Read(currentTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Contatto da inserire come componente -
                    CONT aCONT = new CONT();
                    // The contact is needed as parent reference when no RAPP is given.
                    aCONT.ID_RGD = this.IDCONPER_UID;
                    if (!aCONT.Read(currentTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Ricavo id azienda in base al rapporto che ho definito
                    string anIdAzienda = null;

                    // SE HO RAPPORTO LO USO --
                    if (this.IDRAPPER_UID != null)
                    {
                        // With a RAPP, its company is used as stored, without lower-casing.
                        RAPP aRAPP = new RAPP() { ID_RGD = this.IDRAPPER_UID };
                        if (!aRAPP.Read(currentTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        anIdAzienda = aRAPP.IDAZIEND_UID;
                    }
                    // SE HO SOLO IL CONTATTO LA RICAVO DALLA LISTA DEI RAPPORTI -
                    else
                    {
                        RAPP aRAPP = new RAPP();
                        DataTable aRAPP_DT = new DataTable();
                        // Reads every RAPP whose IDPRIVAT_UID points to this contact.
                        BoundEntity.ParentReference parentReference = new BoundEntity.ParentReference(aCONT, nameof(RAPP.IDPRIVAT_UID));
                        if (!aRAPP.Read(parentReference, aRAPP_DT, currentTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        // Ci aspettiamo rapporto primario o unico mettiamoci al riparo se la query ritorna i duplicati
                        SortedList aDistinctedRAPP_SL = new SortedList();
                        // Keeps one RAPP per company, keyed by the lower-cased IDAZIEND_UID. Two
                        // rows for the same company in different case count as one.
                        foreach (DataRow dataRow in aRAPP_DT.Rows)
                        {
                            // The loop reads IDAZIEND_UID without a null check.
                            aRAPP = new RAPP();
                            aRAPP.LoadFromDataRow(dataRow);
                            if (!aDistinctedRAPP_SL.ContainsKey(aRAPP.IDAZIEND_UID.ToLower()))
                                aDistinctedRAPP_SL.Add(aRAPP.IDAZIEND_UID.ToLower(), aRAPP);
                        }

                        // Ricavo l'unico che ho trovato e se è uno solo -
                        if (aDistinctedRAPP_SL.Count == 1)
                            anIdAzienda = aDistinctedRAPP_SL.GetKey(0).ToString();
                    }

                    // No company means no per-company check. It returns true with no messages.
                    // When there is exactly one company, it takes the lower-cased key from the
                    // SortedList above.
                    if (anIdAzienda == null)
                    {
                        // When no company is found, the early return still has to commit the
                        // transaction this method opened.
                        if (theSqlTransaction == null)
                        {
                            SqlServerDriver.CommitTransaction(currentTransaction);
                        }
                        return true;
                    }

                    DataTable dataTable = null;
                    List<SqlParameter> parameters = new List<SqlParameter>(); ;
                    parameters.Add(new SqlParameter("@ID_COMMISSIONE", this.IDCOMMIS_UID));
                    parameters.Add(new SqlParameter("@ID_AZIENDA", anIdAzienda));
                    // A new member has no ID_RGD yet, so a freshly generated GUID is sent. It
                    // matches no stored member.
                    parameters.Add(new SqlParameter("@ID_COMPONENTE", this.ID_RGD == null ? Guid.NewGuid().ToString() : this.ID_RGD));

                    if (!SqlServerDriver.ReadCustomTable("ORG_GETCOMPONENTIPERAZIENDA", parameters, theSqlTransaction, out dataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Verifico soglie su Classe Organo
                    // CASO 1, Soglie raggiunte dopo l'operazione corrente 
                    if (aCOMM.RAPPRWAR_ING != 0 && dataTable.Rows.Count >= aCOMM.RAPPRWAR_ING)
                    {
                        // The comparison uses >=, and zero disables the threshold. With
                        // RAPPRWAR_ING 2 and 2 rows returned, the warning is set.
                        ourMessageWarning = "Il nuovo rappresentante è stato inserito ma si segnala che per questo Organo collegiale " +
                                            "è stata superata la soglia suggerita di n. " + aCOMM.RAPPRWAR_ING.ToString() +
                                            " rappresentanti per azienda";
                    }

                    // With RAPPRLIM_ING 3 and 3 rows, the limit message is set. With 2 rows it is
                    // not, and the function thresholds are checked next.
                    if (aCOMM.RAPPRLIM_ING != 0 && dataTable.Rows.Count >= aCOMM.RAPPRLIM_ING)
                    {
                        theSogliaLimiteMessage = "Per questo Organo collegiale " +
                                            "è stata raggiunta la soglia massima di n. " + aCOMM.RAPPRLIM_ING.ToString() +
                                            " rappresentanti per azienda";
                    }

                    // Verifico soglie su funzione - CASO NON OTTENUTO
                    if (theSogliaLimiteMessage == null && dataTable.Rows.Count > 0)
                    {
                        // CASO 2, Soglie raggiunte dopo l'operazione corrente
                        
                        // Carico contenitori funzione in base a dipendenze
                        COFU aCOFU = new COFU();
                        // COFU rows linked to the COMM through IDCOMM___UID carry the per-function
                        // thresholds.
                        DataTable aCOFU_DT = new DataTable();

                        // The parent key column is given as a string here, unlike the nameof used
                        // for RAPP above.
                        BoundEntity.ParentReference parentReference = new BoundEntity.ParentReference(aCOMM, "IDCOMM___UID");

                        if (!aCOFU.Read(parentReference, aCOFU_DT, currentTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        if (aCOFU_DT.Rows.Count > 0)
                        {
                            // Keeps the first COFU row for each lower-cased IDFUNZ_UID, so a later
                            // duplicate for the same function is ignored.
                            SortedList aDistinctedCOFU_SL = new SortedList();
                            foreach (DataRow dataRow in aCOFU_DT.Rows)
                            {
                                aCOFU = new COFU();
                                aCOFU.LoadFromDataRow(dataRow);
                                string key = aCOFU.IDFUNZ_UID.ToLower();
                                if (!aDistinctedCOFU_SL.ContainsKey(key))
                                    aDistinctedCOFU_SL.Add(key, aCOFU);
                            }

                            // Only the entry whose key equals this member's lower-cased IDFUNZ_UID
                            // is checked. The other functions are skipped.
                            foreach (DictionaryEntry de in aDistinctedCOFU_SL)
                            {
                                // Ricavo item -
                                string key = de.Key.ToString();
                                COFU addItemCOFU = (COFU)de.Value;
                                
                                // Solo la funzione passata
                                if (key == this.IDFUNZ_UID.ToLower())
                                {
                                    // Counts the rows of the per-company result that have this
                                    // function. The key is lower-case, so matching depends on how
                                    // the stored ids are cased.
                                    int count = dataTable.Select("IDFUNZ___UID = '" + key + "'").Length;

                                    // Soglia Warning - Soglie raggiunte dopo l'operazione corrente -
                                    if (count >= addItemCOFU.RAPPRWAR_ING && addItemCOFU.RAPPRWAR_ING > 0)
                                    {
                                        if (ourMessageWarning != null)
                                        {
                                            // If the company warning is already set, the function
                                            // warning is added after a newline, giving a two-line
                                            // message.
                                            ourMessageWarning += Environment.NewLine;

                                            ourMessageWarning += "Si segnala inoltre che per questo Organo collegiale " +
                                                           "è stata superata la soglia suggerita di n. " + addItemCOFU.RAPPRWAR_ING.ToString() +
                                                           " rappresentanti con la funzione selezionata per stessa azienda";
                                        }
                                        else
                                        {
                                            ourMessageWarning = "Il nuovo rappresentante è stato inserito ma si segnala che per questo Organo collegiale " +
                                                           "è stata superata la soglia suggerita di n. " + addItemCOFU.RAPPRWAR_ING.ToString() +
                                                           " rappresentanti con la funzione selezionata per stessa azienda";
                                        }
                                    }

                                    // Soglia Limite -
                                    if (count >= addItemCOFU.RAPPRLIM_ING && addItemCOFU.RAPPRLIM_ING > 0)
                                    {
                                        // Reached only when the per-company limit was not hit,
                                        // since that case skips this whole block.
                                        theSogliaLimiteMessage = "Per questo Organo collegiale " +
                                                          "è stata raggiunta la soglia massima di n. " + addItemCOFU.RAPPRLIM_ING.ToString() +
                                                          " rappresentanti con la funzione selezionata per stessa azienda";
                                    }

                                    //Se tante funzioni sono shared l'ultima ha priorità
                                }
                            }
                        }
                    }

                    // Warnings never fail the check. They are stored so the caller can show them
                    // after the write.
                    if (ourMessageWarning != null)
                    {
                        TELNEREX_CORE_SetLastWarning(ourMessageWarning);
                    }

                    if (theSqlTransaction == null)
                    {
                        // The commit happens only after all thresholds are checked, and only for a
                        // transaction opened here.
                        SqlServerDriver.CommitTransaction(currentTransaction);
                    }
                }

                catch (Exception)
                {
                    // The rollback happens only for a transaction opened here. The exception goes
                    // on to the outer catch, which returns false with a null limit message.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(currentTransaction);
                    }

                    throw;
                }

                // True means the check ran. The caller must still test theSogliaLimiteMessage.
                return true;
            }

            catch (Exception e)
            {
                // A failure clears any limit text, so callers see only the error.
                theErrorMessage = new ErrorMessage(e);
                theSogliaLimiteMessage = null;
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        public bool VerificaPresenzaMultipla(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Fails, by throwing inside and returning false, when the same contact and function
            // already appear in the COMM more than once for the same company or without a company.
            // When the COMM has EXTGHOLD_SNG, it also fails for a company in the same holding.
            try
            {
                theErrorMessage = null;

                // The transaction handling is the same as in
                // VerificaSoglieWarningAndLimiteRappresentanza: a transaction opened here is
                // committed or rolled back here.
                SqlTransaction currentTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    currentTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    // Carico organo --
                    COMM aCOMM = new COMM() { ID_RGD = this.IDCOMMIS_UID };
                    // The COMM is needed for its EXTGHOLD_SNG flag.
                    if (!aCOMM.Read(currentTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Solo se agisce su rapporto -
                    RAPP aRAPP = null;
                    // A RAPP is read only when one is set. Without it, the company parameter is
                    // DBNull.
                    if (this.IDRAPPER_UID != null)
                    {
                        // Carico rapporto --
                        aRAPP = new RAPP();
                        aRAPP.ID_RGD = this.IDRAPPER_UID;
                        if (!aRAPP.Read(currentTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }

                    DataTable dataTable = null;
                    List<SqlParameter> parameters = new List<SqlParameter>(); ;
                    parameters.Add(new SqlParameter("@IDCOMM", this.IDCOMMIS_UID));
                    parameters.Add(new SqlParameter("@IDCONT", this.IDCONPER_UID));
                    parameters.Add(new SqlParameter("@IDFUNZ", this.IDFUNZ_UID));
                    // The cast to object lets the conditional choose between a string and
                    // DBNull.Value.
                    parameters.Add(new SqlParameter("@IDAZIENDA", aRAPP != null ? aRAPP.IDAZIEND_UID : (object)DBNull.Value));

                    if (!SqlServerDriver.ReadCustomTable("ORG_GETCOMPONENTEMULTIPLO", parameters, theSqlTransaction, out dataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // The three counts are read from the first row as int. The procedure must
                    // return them as non-null int columns.
                    int aSENZA_AZIENDA = (int)dataTable.Rows[0]["SENZA_AZIENDA"];
                    int aSTESSA_AZIENDA = (int)dataTable.Rows[0]["STESSA_AZIENDA"];
                    int aSTESSA_HOLDING = (int)dataTable.Rows[0]["STESSA_HOLDING"];

                    // Almeno 2, in quanto lo inserisco comunque, messaggio sensato solo in fase di inserimento nuovo componente -
                    if (aSENZA_AZIENDA + aSTESSA_AZIENDA >= 2)
                    {
                        // The sum must be at least 2 because the member's own row already exists
                        // when this runs from the after-hooks. SENZA 2 and STESSA 0 give the first
                        // message, SENZA 0 and STESSA 2 the second, and SENZA 1 and STESSA 1 the
                        // third.
                        if (aSENZA_AZIENDA > 0 && aSTESSA_AZIENDA == 0)
                            throw new ErrorMessageException(new ErrorMessage("Il contatto selezionato è già presente in questo organo collegiale, con la stessa funzione e senza indicazione dell'azienda rappresentata",
                                ErrorMessage.ErrorMessageTypes.LogicalViolation));

                        if (aSENZA_AZIENDA == 0 && aSTESSA_AZIENDA > 0)
                            throw new ErrorMessageException(new ErrorMessage("Il contatto selezionato è già presente in questo organo collegiale, con la stessa funzione e in rappresentanza della stessa azienda",
                                ErrorMessage.ErrorMessageTypes.LogicalViolation));

                        if (aSENZA_AZIENDA > 0 && aSTESSA_AZIENDA > 0)
                            throw new ErrorMessageException(new ErrorMessage("Il contatto selezionato è già presente in questo organo collegiale, con la stessa funzione, sia senza che con l'indicazione dell'azienda rappresentata",
                                ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }

                    // The holding rule needs only one match, and it applies only when the COMM has
                    // EXTGHOLD_SNG set.
                    if (aCOMM.EXTGHOLD_SNG && aSTESSA_HOLDING >= 1)
                        throw new ErrorMessageException(new ErrorMessage("Il contatto selezionato è già presente in questo organo collegiale, con la stessa funzione e in rappresentanza di aziende appartenenti allo stesso gruppo o holding",
                                ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    if (theSqlTransaction == null)
                    {
                        // The commit is reached only when no duplicate was found.
                        SqlServerDriver.CommitTransaction(currentTransaction);
                    }
                }

                catch (Exception e)
                {
                    if (theSqlTransaction == null)
                    {
                        // Rolls back only a transaction opened here. Then it rethrows so the outer
                        // catch can turn the exception into false.
                        SqlServerDriver.RollbackTransaction(currentTransaction);
                    }

                    throw e;
                }

                return true;
            }

            catch (Exception e)
            {
                // Both the duplicate messages and read failures end here as an ErrorMessage built
                // from the exception.
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        public bool UIWebCrmGetListaFunzioniOrgano(
            object theCustomData,
            SortedList theParentKeys,
            out List<KeyValuePair<object, string>> theListaFunzioniOrgano,
            out object theDefaultValue,
            out ErrorMessage theErrorMessage)
        {
            // Fills the function choices for a member in a session. The list is empty when there
            // is no parent IDCOMMIS_UID or no TELNEREXAccountId. Otherwise it holds the leaf
            // functions of the session's roles, plus the current function if it is missing. When
            // the final list has exactly one item, its key becomes the default value.
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaFunzioniOrgano = new List<KeyValuePair<object, string>>();

                // A null SortedList or a missing IDCOMMIS_UID key returns success with an empty
                // list and no default.
                if (theParentKeys == null || theParentKeys["IDCOMMIS_UID"] == null)
                {
                    // Ancora non ho il campo chiave --- 
                    return true;
                }

                // Without an account id, success is returned with an empty list.
                if (TELNEREXAccountId == null)
                {
                    // Ho il dovuto ma non sono sessione rientrante come a Web, tutto ok - 
                    return true;
                }

                // Carico setup foglie -
                DataTable dataTable = new DataTable();
                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@ID_ORGANO", theParentKeys["IDCOMMIS_UID"].ToString()));
                // IDSESSIONE must be present in theParentKeys. A missing key makes ToString throw,
                // and the method then returns false.
                parameters.Add(new SqlParameter("@ID_SESSIONE", theParentKeys["IDSESSIONE"].ToString()));

                if (!SqlServerDriver.ReadCustomTable("ORG_LISTFUNZIONIFOGLIABYRUOLISESSIONE", parameters, out dataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Conserva indicazione se trovato
                Boolean IDFUNZ_UID_found = false;
                // Each row adds one pair, with the id as key and the function name as label, in
                // the order the procedure returns them.
                foreach (DataRow aDataRow in dataTable.Rows)
                {
                    string id = aDataRow["ID_______RGD"].ToString();
                    string nm = aDataRow["NOME_FUNZIONE"].ToString();

                    theListaFunzioniOrgano.Add(new KeyValuePair<object, string>(id, nm));

                    // Verifico se una delle funzione cercata è quella caricata --
                    if (this.IDFUNZ_UID != null && this.IDFUNZ_UID.ToLower() == id.ToLower())
                        IDFUNZ_UID_found = true;
                }

                // Non l'ho trovata ma c'è, inserisco lo stesso - Come Web seleziono la lista delle foglie -
                if (this.IDFUNZ_UID != null && !IDFUNZ_UID_found)
                {
                    // Recupero funzione --
                    FUNZ aFUNZ = new FUNZ();
                    // The current function is added even when the session's roles would not offer
                    // it. This keeps an existing value selectable. The read here uses no
                    // transaction.
                    aFUNZ.ID_RGD = this.IDFUNZ_UID;
                    if (!aFUNZ.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Key e Value -
                    theListaFunzioniOrgano.Add(new KeyValuePair<object, string>(aFUNZ.ID_RGD, aFUNZ.NOME_TXG));
                }

                // Se ho un solo elemento lo seleziono ---
                if (theListaFunzioniOrgano.Count == 1)
                    theDefaultValue = theListaFunzioniOrgano[0].Key;

                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);

                theListaFunzioniOrgano = null;
                theDefaultValue = null;

                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        public bool UIGetListaFunzioniOrgano(
            object theCustomData,
            SortedList theParentKeys,
            out List<KeyValuePair<object, string>> theListaFunzioniOrgano,
            out object theDefaultValue,
            out ErrorMessage theErrorMessage)
        {
            // Fills the function choices from all leaf functions of the ORGN that owns the COMM,
            // with no session filter. The current function is added when it is missing. It never
            // sets a default value, even for a single choice.
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaFunzioniOrgano = new List<KeyValuePair<object, string>>();

                if (theParentKeys == null || theParentKeys["IDCOMMIS_UID"] == null)
                {
                    // Ancora non ho il campo chiave --- 
                    return true;
                }

                // Recupero OCM dalle commissioni ---
                COMM aCOMM = new COMM();
                // The COMM is read only to reach its ORGN, since leaf functions are listed per
                // ORGN.
                aCOMM.ID_RGD = theParentKeys["IDCOMMIS_UID"].ToString();
                if (!aCOMM.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Recupero setup organo classe -
                ORGN aORGAN = new ORGN();
                aORGAN.ID_RGD = aCOMM.IDORGANO_UID;
                if (!aORGAN.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Carico setup foglie -
                DataTable dataTable = new DataTable();
                List<SqlParameter> parameters = new List<SqlParameter>();
                // The procedure receives the ORGN id, not the commission id.
                parameters.Add(new SqlParameter("@ID_CLASSEORGANO", aORGAN.ID_RGD));

                if (!SqlServerDriver.ReadCustomTable("ORG_LISTFUNZIONIFOGLIA", parameters, out dataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Conserva indicazione se trovato
                Boolean IDFUNZ_UID_found = false;
                // The rows become id/name pairs in the order the procedure returns them.
                foreach (DataRow aDataRow in dataTable.Rows)
                {
                    string id = aDataRow["ID_______RGD"].ToString();
                    string nm = aDataRow["NOME_FUNZIONE"].ToString();

                    theListaFunzioniOrgano.Add(new KeyValuePair<object, string>(id, nm));

                    // Verifico se una delle funzione cercata è quella caricata --
                    if (this.IDFUNZ_UID != null && this.IDFUNZ_UID.ToLower() == id.ToLower())
                        IDFUNZ_UID_found = true;
                }

                // Non l'ho trovata ma c'è, inserisco lo stesso - Come Web seleziono la lista delle foglie -
                if (this.IDFUNZ_UID != null && !IDFUNZ_UID_found)
                {
                    // Key e Value -
                    FUNZ aFUNZ = new FUNZ();
                    // The current function is read and added by id and NOME_TXG, so an existing
                    // member still shows its value.
                    aFUNZ.ID_RGD = this.IDFUNZ_UID;
                    if (!aFUNZ.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    theListaFunzioniOrgano.Add(new KeyValuePair<object, string>(aFUNZ.ID_RGD, aFUNZ.NOME_TXG));
                }

                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);

                theListaFunzioniOrgano = null;
                theDefaultValue = null;

                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        public bool UIGetListaRapportiProfessionali(
            object theCustomData,
            SortedList theParentKeys,
            out List<KeyValuePair<object, string>> theListaRapportiProfessionali,
            out object theDefaultValue,
            out ErrorMessage theErrorMessage)
        {
            // Lists the contact's RAPP rows as choices. Each label is the company name, followed
            // by a parenthesis when a professional class is present. The current RAPP is added
            // when missing, and no default is set.
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaRapportiProfessionali = new List<KeyValuePair<object, string>>();

                if (theParentKeys == null || theParentKeys["IDCONPER_UID"] == null)
                {
                    // Ancora non ho il campo chiave --- 
                    return true;
                }

                // Recupero contatto --
                CONT aCONT = new CONT();
                // The contact is read first, so an unknown id fails before the list is queried.
                aCONT.ID_RGD = theParentKeys["IDCONPER_UID"].ToString();
                if (!aCONT.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Recupero rapporti --
                DataTable dataTable = new DataTable();
                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@ID_CONTATTO", aCONT.ID_RGD));

                if(!SqlServerDriver.ReadCustomTable("ORG_LISTRAPPROFCONTATTO", parameters, out dataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Conserva indicazione se trovato
                Boolean IDRAPPER_UID_found = false;
                foreach (DataRow aDataRow in dataTable.Rows)
                {
                    string id = aDataRow["ID_RAPPORTO"].ToString();
                    string az = aDataRow["NOME_AZIENDA"].ToString();
                    string pr = aDataRow["NOME_PROF_CLASS"].ToString();
                    string fz = aDataRow["NOME_FUNZIONE"].ToString();
                    string st = aDataRow["NOME_SETTORE"].ToString();

                    // Example: company "X", class "P", function "F", sector "S" give "X (P/F/S)".
                    // With an empty function the label is "X (P)", because the sector is shown
                    // only after a function.
                    string m = az;
                    // ToString of a DBNull column gives an empty string, so the empty-string test
                    // catches missing values.
                    if (pr != null && pr != "")
                    {
                        m += " (" + pr;
                        if (fz != null && fz != "")
                        {
                            m += "/" + fz;
                            if (st != null && st != "")
                                m += "/" + st;
                        }
                        m += ")";
                    }
                        
                    // The key is the RAPP id from ID_RAPPORTO, so the selected value can be stored
                    // in IDRAPPER_UID.
                    theListaRapportiProfessionali.Add(new KeyValuePair<object, string>(id, m));

                    // Verifico se una delle funzione cercata è quella caricata --
                    if (this.IDRAPPER_UID != null && this.IDRAPPER_UID.ToLower() == id.ToLower())
                        IDRAPPER_UID_found = true;
                }

                // Non l'ho trovata ma c'è, inserisco lo stesso - Come Web seleziono la lista delle foglie -
                if (this.IDRAPPER_UID != null && !IDRAPPER_UID_found)
                {
                    // Recupero rapporto--
                    RAPP aRAPP = new RAPP();
                    // The current RAPP is not in the list, so it is rebuilt from the stored
                    // records with the same label format as the rows above.
                    aRAPP.ID_RGD = this.IDRAPPER_UID;
                    if (!aRAPP.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Recupero azienda -
                    CONT anAZI = new CONT() { ID_RGD = aRAPP.IDAZIEND_UID };
                    if (!anAZI.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Ricavo il value -
                    string m = anAZI.AZNDNOME_DNM;
                    // As above, the parenthesis is added only when there is a professional class,
                    // and the sector only when there is also a function.
                    if (aRAPP.IDPRCL_UID != null)
                    {
                        PRCL aPRCL = new PRCL();
                        aPRCL.ID_RGD = aRAPP.IDPRCL_UID;
                        if (!aPRCL.Read(out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        m += " (" + aPRCL.NOME_TXG;

                        // Se ci sono le funzioni e il settore li aggiungo in stringa
                        if (aRAPP.IDFUNZ_UID != null)
                        {
                            // Qualified to take FUNZ from the SEG namespace, since RAPP.IDFUNZ_UID
                            // is read through that type here.
                            Beltevan.SDK.Core.Modules.SEG.Classes.FUNZ aFUNZ = new Beltevan.SDK.Core.Modules.SEG.Classes.FUNZ();
                            aFUNZ.ID_RGD = aRAPP.IDFUNZ_UID;
                            if (!aFUNZ.Read(out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            m += "/" + aFUNZ.NOME_TXG;

                            if (aRAPP.IDSETT_UID != null)
                            {
                                SETT aSETT = new SETT();
                                aSETT.ID_RGD = aRAPP.IDSETT_UID;
                                if (!aSETT.Read(out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                m += "/" + aSETT.NOME_TXG;
                            }
                        }

                        m += ")";
                    }

                    // Key e Value ---
                    theListaRapportiProfessionali.Add(new KeyValuePair<object, string>(aRAPP.ID_RGD, m));
                }

                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);

                theListaRapportiProfessionali = null;
                theDefaultValue = null;

                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        public bool UIEsistenzaRapportiProfessionaliByCRM(
            out bool theEsistenzaRapportiProfessionali,
            out ErrorMessage theErrorMessage)
        {
            // Reports whether ORG_LISTRAPPROFCONTATTOBYCRM returns at least one row with a
            // non-empty ID_FUNZIONE for this contact and ourIdAzienda. It stops at the first such
            // row.
            try
            {
                theEsistenzaRapportiProfessionali = false;

                DataTable dataTable = new DataTable();
                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@ID_CONTATTO", IDCONPER_UID));
                // With no ourIdAzienda, a new GUID is sent, which matches no company.
                parameters.Add(new SqlParameter("@ID_AZIENDA", ourIdAzienda != null ? ourIdAzienda : Guid.NewGuid().ToString()));

                if (!SqlServerDriver.ReadCustomTable("ORG_LISTRAPPROFCONTATTOBYCRM", parameters, out dataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Verifico almeno un elemento che risponde alle condizioni ---
                foreach (DataRow aDataRow in dataTable.Rows)
                {
                    // DBNull becomes an empty string through ToString, so rows without a function
                    // are skipped.
                    string fz = aDataRow["ID_FUNZIONE"].ToString();
                    if (fz != null && fz != "")
                    {
                        theEsistenzaRapportiProfessionali = true;
                        break;
                    }
                }

                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theEsistenzaRapportiProfessionali = false;

                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        public bool UIGetListaRapportiProfessionaliByCRM(
            object theCustomData,
            SortedList theParentKeys,
            out List<KeyValuePair<object, string>> theListaRapportiProfessionali,
            out object theDefaultValue,
            out ErrorMessage theErrorMessage)
        {
            // Like UIGetListaRapportiProfessionali, but it reads ORG_LISTRAPPROFCONTATTOBYCRM for
            // ourIdAzienda. It keeps only rows with a function, and the labels are "function" or
            // "function/sector".
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaRapportiProfessionali = new List<KeyValuePair<object, string>>();

                if (theParentKeys == null || theParentKeys["IDCONPER_UID"] == null)
                {
                    // Ancora non ho il campo chiave --- 
                    return true;
                }

                // Recupero contatto --
                CONT aCONT = new CONT();
                aCONT.ID_RGD = theParentKeys["IDCONPER_UID"].ToString();
                if (!aCONT.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Recupero rapporti --
                DataTable dataTable = new DataTable();
                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@ID_CONTATTO", aCONT.ID_RGD));
                // The company filter comes from ourIdAzienda, which callers set before calling
                // this method.
                parameters.Add(new SqlParameter("@ID_AZIENDA", ourIdAzienda != null ? ourIdAzienda : Guid.NewGuid().ToString()));

                if (!SqlServerDriver.ReadCustomTable("ORG_LISTRAPPROFCONTATTOBYCRM", parameters, out dataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Conserva indicazione se trovato
                Boolean IDRAPPER_UID_found = false;
                foreach (DataRow aDataRow in dataTable.Rows)
                {
                    string id = aDataRow["ID_RAPPORTO"].ToString();
                    string fz = aDataRow["ID_FUNZIONE"].ToString();
                    string pr = aDataRow["NOME_PROF_CLASS"].ToString();
                    string fz_nome = aDataRow["NOME_FUNZIONE"].ToString();
                    string st = aDataRow["NOME_SETTORE"].ToString();

                    // Inserisco solo rapporti con funzione -
                    if (fz != null && fz != "")
                    {
                        // Example: function "F" and sector "S" give "F/S". With an empty sector,
                        // only "F" is shown.
                        string m = fz_nome;
                        if (st != null && st != "")
                            m += "/" + st;

                        theListaRapportiProfessionali.Add(new KeyValuePair<object, string>(id, m));

                        // Verifico se una delle funzione cercata è quella caricata --
                        if (this.IDRAPPER_UID != null && this.IDRAPPER_UID.ToLower() == id.ToLower())
                            IDRAPPER_UID_found = true;
                    }
                }

                // Non l'ho trovata ma c'è, inserisco lo stesso - Come Web seleziono la lista delle foglie -
                if (this.IDRAPPER_UID != null && !IDRAPPER_UID_found)
                {
                    // Recupero rapporto--
                    RAPP aRAPP = new RAPP();
                    // The missing current RAPP gets the company-based label of
                    // UIGetListaRapportiProfessionali, for example "X (P/F)", not the
                    // function-only label above.
                    aRAPP.ID_RGD = this.IDRAPPER_UID;
                    if (!aRAPP.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Recupero azienda -
                    CONT anAZI = new CONT() { ID_RGD = aRAPP.IDAZIEND_UID };
                    if (!anAZI.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Ricavo il value -
                    string m = anAZI.AZNDNOME_DNM;
                    if (aRAPP.IDPRCL_UID != null)
                    {
                        PRCL aPRCL = new PRCL();
                        aPRCL.ID_RGD = aRAPP.IDPRCL_UID;
                        if (!aPRCL.Read(out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        m += " (" + aPRCL.NOME_TXG;

                        // Se ci sono le funzioni e il settore li aggiungo in stringa
                        if (aRAPP.IDFUNZ_UID != null)
                        {
                            Beltevan.SDK.Core.Modules.SEG.Classes.FUNZ aFUNZ = new Beltevan.SDK.Core.Modules.SEG.Classes.FUNZ();
                            aFUNZ.ID_RGD = aRAPP.IDFUNZ_UID;
                            if (!aFUNZ.Read(out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            m += "/" + aFUNZ.NOME_TXG;

                            if (aRAPP.IDSETT_UID != null)
                            {
                                SETT aSETT = new SETT();
                                aSETT.ID_RGD = aRAPP.IDSETT_UID;
                                if (!aSETT.Read(out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                m += "/" + aSETT.NOME_TXG;
                            }
                        }

                        m += ")";
                    }

                    // Key e Value ---
                    theListaRapportiProfessionali.Add(new KeyValuePair<object, string>(aRAPP.ID_RGD, m));
                }
                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);

                theListaRapportiProfessionali = null;
                theDefaultValue = null;

                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        // Func used in API ---
        public bool TELNEREX_GetCommissioniPresenzaContattoByAzienda(
                                    SqlTransaction theSqlTransaction,
                                    string theIdAzienda,
                                    out DataTable theDataTableCommissioni,
                                    out ErrorMessage theErrorMessage)
        {
            // Returns the ORG_LISTCOMMISSIONICONTATTOBYAZIENDA rows for this member's contact and
            // the given company. On failure it returns false and a null table.
            try
            {
                theErrorMessage = null;

                SqlTransaction currentTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    // A transaction is opened here only when the caller passed none, and it is
                    // committed or rolled back here.
                    currentTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    theDataTableCommissioni = new DataTable();
                    List<SqlParameter> parameters = new List<SqlParameter>();
                    parameters.Add(new SqlParameter("@ID_CONTATTO_PERSONA", this.IDCONPER_UID));
                    // Only IDCONPER_UID needs to be set on this instance. The other fields are not
                    // used.
                    parameters.Add(new SqlParameter("@ID_CONTATTO_AZIENDA", theIdAzienda));

                    if (!SqlServerDriver.ReadCustomTable("ORG_LISTCOMMISSIONICONTATTOBYAZIENDA", parameters, theSqlTransaction, out theDataTableCommissioni, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(currentTransaction);
                    }

                }

                catch (Exception)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(currentTransaction);
                    }

                    throw;
                }

                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theDataTableCommissioni = null;
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        // Func used in API ---
        public bool TELNEREX_EliminazioneBatch(SqlTransaction theSqlTransaction, string theAziendaId, bool thePerFineRapporto, bool theRimuoviDaTutteCommissioni, out int theComponentiNonEliminati, out ErrorMessage theErrorMessage)
        {
            // Deletes members for this contact. Either it deletes every member of the contact and
            // the given company, counting the failures, or it deletes only this member. After a
            // clean run for an ended relationship, it also deletes the matching RAPP rows.
            try
            {
                theErrorMessage = null;

                SqlTransaction currentTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    // When the transaction is opened here, all deletes below, including the RAPP
                    // deletes, are committed or rolled back together.
                    currentTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    // The count stays zero unless a delete in the bulk branch fails.
                    theComponentiNonEliminati = 0;

                    // The bulk branch lists every member of the contact and the company through
                    // ORG_LISTCOMPONENTIBYPERSONAANDAZIENDA and uses this transaction.
                    if (theRimuoviDaTutteCommissioni)
                    {
                        DataTable aCompDT = new DataTable();

                        List<SqlParameter> anInputParms = new List<SqlParameter>();
                        anInputParms.Add(new SqlParameter("@ID_CONTATTO_PERSONA", this.IDCONPER_UID));
                        anInputParms.Add(new SqlParameter("@ID_CONTATTO_AZIENDA", theAziendaId));

                        if (!SqlServerDriver.ReadCustomTable("ORG_LISTCOMPONENTIBYPERSONAANDAZIENDA",
                            anInputParms, currentTransaction, out aCompDT, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        foreach (DataRow comp in aCompDT.Rows)
                        {
                            // Each member is loaded from its row and deleted with causal "FINE
                            // RAPPORTO" or "ALTRO", depending on thePerFineRapporto.
                            COMP aComp = new COMP();
                            aComp.LoadFromDataRow(comp);

                            // Se un Componente non si riesce ad eliminare, viene ignorato e si passa al successivo ---
                            if (!aComp.Delete(currentTransaction, null, thePerFineRapporto ? "FINE RAPPORTO" : "ALTRO", out theErrorMessage))
                            {
                                // A failed delete is counted and skipped, so the batch goes on
                                // with the next member instead of aborting.
                                theComponentiNonEliminati++;
                                continue;
                            }
                        }
                    }

                    else
                    {
                        // Deletes only this instance. A failure aborts the whole batch and rolls
                        // back a transaction opened here.
                        if (!Delete(currentTransaction, null, thePerFineRapporto ? "FINE RAPPORTO" : "ALTRO", out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }

                    // The RAPP rows are removed only for an ended relationship and only when no
                    // member delete failed. So with 1 failure out of 3, the relationships stay.
                    if (theComponentiNonEliminati == 0 & thePerFineRapporto)
                    {
                        // Verifico se non ci siano più componenti in altre commissioni -
                        // Rimuove rapporti relativi - REQ-32768 -

                        DataTable aRAPP_DT = new DataTable();
                        // A typed query object carries the contact and company ids as its input
                        // parameters.
                        if (!SqlServerDriver.ReadCustomTable(new LISTRAPPORTIBYPERSONAANDAZIEND()
                        {
                            INPUT_ID_CONTATTO_PERSONA = { Value = this.IDCONPER_UID },
                            INPUT_ID_CONTATTO_AZIENDA = { Value = theAziendaId }
                        }, currentTransaction, out aRAPP_DT, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        foreach (DataRow rapp in aRAPP_DT.Rows)
                        {
                            // Every returned RAPP is deleted in the same transaction with null
                            // arguments, and the first failure aborts the batch.
                            RAPP aRAPP = new RAPP();
                            aRAPP.LoadFromDataRow(rapp);

                            if (!aRAPP.Delete(currentTransaction, null, null, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    if (theSqlTransaction == null)
                    {
                        // The commit happens only when the transaction was opened here. A caller's
                        // transaction is left for the caller to finish.
                        SqlServerDriver.CommitTransaction(currentTransaction);
                    }
                }

                catch (Exception)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(currentTransaction);
                    }

                    throw;
                }

                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                // On any thrown failure the count is reset to zero, so callers must check the
                // return value before trusting it.
                theComponentiNonEliminati = 0;
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        // Func used in API ---
        public bool TELNEREX_GetModificaAnagraficaInibita(SqlTransaction theSqlTransaction, string theContattoId, out bool theModificaAnagraficaInibita, out ErrorMessage theErrorMessage)
        {
            // Reads one bool from the first column of the first row of
            // ORG_GETMODIFICAANAGRAFICAINIBITA for the given contact. An empty or non-bool result
            // throws, which gives false and a false flag.
            try
            {
                theErrorMessage = null;

                SqlTransaction currentTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    // The transaction handling is the same as in the other API methods above.
                    currentTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    DataTable dataTable = new DataTable();
                    List<SqlParameter> parameters = new List<SqlParameter>();
                    parameters.Add(new SqlParameter("@ID_CONTATTO", theContattoId));

                    if (!SqlServerDriver.ReadCustomTable("ORG_GETMODIFICAANAGRAFICAINIBITA", parameters, theSqlTransaction, out dataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // The cast needs a non-null bit value. DBNull throws and is caught below.
                    theModificaAnagraficaInibita = (bool)dataTable.Rows[0][0];

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(currentTransaction);
                    }
                }

                catch (Exception)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(currentTransaction);
                    }

                    throw;
                }

                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theModificaAnagraficaInibita = false;
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        // Func used in API ---
        public bool TELNEREX_GetUltimoComponente(SqlTransaction theSqlTransaction, string theCompanyId, out bool theUltimoComponente, out ErrorMessage theErrorMessage)
        {
            // Reads one bool from ORG_GETULTIMOCOMPONENTEAZIENDA for the given company and this
            // member's COMM. As above, the result must have a first row with a non-null bool in
            // its first column.
            try
            {
                theErrorMessage = null;

                SqlTransaction currentTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    currentTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    DataTable dataTable = new DataTable();
                    List<SqlParameter> parameters = new List<SqlParameter>();

                    parameters.Add(new SqlParameter("@ID_AZIENDA", theCompanyId));
                    // @ID_ORGANO receives IDCOMMIS_UID, so only that field of this instance needs
                    // to be set.
                    parameters.Add(new SqlParameter("@ID_ORGANO", this.IDCOMMIS_UID));

                    if (!SqlServerDriver.ReadCustomTable("ORG_GETULTIMOCOMPONENTEAZIENDA", parameters, theSqlTransaction, out dataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    // A DBNull or an empty result throws here. The method then returns false with
                    // theUltimoComponente set to false.
                    theUltimoComponente = (bool)dataTable.Rows[0][0];

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(currentTransaction);
                    }
                }

                catch (Exception)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(currentTransaction);
                    }

                    throw;
                }

                return true;
            }

            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theUltimoComponente = false;
                return false;
            }
        }

        //-------------------------------------------------------------------------------------------

        #endregion
    }
}
