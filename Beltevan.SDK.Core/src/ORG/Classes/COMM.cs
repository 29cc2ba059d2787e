/****************************************************************************
 *                            User custom code                              *
 *                                                                          *
 * In this section is possible to add custom userful methods and functions  *
 * interacting with the corresponding data entity (COMM).                   *
 *                                                                          *
 ***************************************************************************/

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform.API;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
    [TableBinding("MDL_ORG_COMM", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ORG-COMM")]
    public class COMM : BoundEntity
    {
        /// <summary>
        /// One commission in the APIList result, filled from one row of the first query; roles
        /// stays null unless loadRoles was requested.
        /// </summary>
        [Serializable]
        public class commission
        {
            public string id { get; set; }
            public string code { get; set; }
            public string name { get; set; }
            public string type { get; set; }
            /// <summary>
            /// Null when loadRoles is false. When it is true, this holds a list, possibly empty,
            /// ordered by the role's POSIZION_ING.
            /// </summary>
            public List<role> roles { get; set; }
        }
        [Serializable]
        public class role
        {
            public string id { get; set; }
            public string name { get; set; }
            public int components { get; set; }
        }
        /// <summary>
        /// Input for APIList. The whole object may be null: that means no type filter, ordering by
        /// position and no roles.
        /// </summary>
        [Serializable]
        public class listInputParams
        {
            /// <summary>
            /// Matched against MDL_ORG_ORGN.NOME_____TXG. Null or empty means no type filter at
            /// all.
            /// </summary>
            public List<string> types { get; set; }
            /// <summary>
            /// False orders by MDL_ORG_COMM.POSIZION_ING; true orders by MDL_ORG_COMM.NOME_____TXG.
            /// </summary>
            public bool orderByName { get; set; }
            /// <summary>
            /// When true, APIList runs the second grouped query and fills commission.roles.
            /// </summary>
            public bool loadRoles { get; set; }
        }
        /// <summary>
        /// Result of APIList; commissions keep the row order of the first query's ORDER BY.
        /// </summary>
        [Serializable]
        public class listOutput
        {
            public List<commission> commissions { get; set; }
        }

        /// <summary>
        /// Parent ORGN of this commission. APIList joins MDL_ORG_ORGN on this column, and
        /// OnAfterValidateRight reads that ORGN row to find the code it checks rights against.
        /// </summary>
        [FieldBinding("IDORGANO_UID", (string)null, false, true, "Id Classe Organo")]
        [FieldRuleString("UID", true, (string)null)]
        [ParentBinding(typeof(ORGN))]
        [PartNumber("HN2366OD")]
        public string IDORGANO_UID;

        [FieldBinding("IDINFO___UID", (string)null, true, true, "Id Informativa Privacy")]
        [FieldRuleString("UID", false, (string)null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.PRI.Classes.INFO))]
        [PartNumber("TN0376FD")]
        public string IDINFO_UID;

        /// <summary>
        /// Points to another COMM row of this same table. OnBeforeDelete sets this column to null
        /// in every row that points to the commission being deleted.
        /// </summary>
        [FieldBinding("IDCOMMIS_UID", (string)null, true, true, "Id Commissione Padre")]
        [FieldRuleString("UID", false, (string)null)]
        [ParentBinding(typeof(COMM))]
        [PartNumber("ZN8366PD")]
        public string IDCOMMIS_UID;

        /// <summary>
        /// Default sort key for APIList when orderByName is false.
        /// </summary>
        [FieldBinding("POSIZION_ING", (string)null, true, true, "Posizione")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("ZN7366PD")]
        public long POSIZION_ING;

        /// <summary>
        /// Returned as the summary by GetSummary, and used as the suffix of the LIST and RULE names
        /// built by CreaListaDistribuzioneOrgano.
        /// </summary>
        [FieldBinding("NOME_____TXG", (string)null, true, true, "Nome")]
        [FieldRuleString("TXG", true, (string)null)]
        [PartNumber("HN1366OD")]
        public string NOME_TXG;

        [FieldBinding("PUBBLICO_SNG", (string)null, true, true, "Pubblico")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("XN4366SD")]
        public bool PUBBLICO_SNG;

        [FieldBinding("CODICE___TXG", (string)null, true, true, "Codice")]
        [FieldRuleString("TXG", false, (string)null)]
        [PartNumber("HN0366OD")]
        public string CODICE_TXG;

        [FieldBinding("VERBAPER_TXX", (string)null, true, true, "Modello Verbale Apertura")]
        [FieldRuleString("TXX", false, (string)null)]
        [PartNumber("AN9396AD")]
        public string VERBAPER_TXX;

        [FieldBinding("VERBCHIU_TXX", (string)null, true, true, "Modello Verbale Chiusura")]
        [FieldRuleString("TXX", false, (string)null)]
        [PartNumber("BN0396AD")]
        public string VERBCHIU_TXX;

        [FieldBinding("VERODGVT_TXX", (string)null, true, true, "Modello Verbale POdG con Votazione")]
        [FieldRuleString("TXX", false, (string)null)]
        [PartNumber("BN1396AD")]
        public string VERODGVT_TXX;

        [FieldBinding("VERODGNV_TXX", (string)null, true, true, "Modello Verbale POdG senza Votazione")]
        [FieldRuleString("TXX", false, (string)null)]
        [PartNumber("BN2396AD")]
        public string VERODGNV_TXX;

        /// <summary>
        /// Checked against RAPPRLIM_ING in Validate; a value of 0 switches that check off.
        /// </summary>
        [FieldBinding("RAPPRWAR_ING", (string)null, true, true, "Soglia Warning per rappresentanza Azienda")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("FN6396CD")]
        public long RAPPRWAR_ING;

        /// <summary>
        /// Upper bound for RAPPRWAR_ING in Validate; a value of 0 switches that check off.
        /// </summary>
        [FieldBinding("RAPPRLIM_ING", (string)null, true, true, "Soglia Limite per rappresentanza Azienda")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("FN7396CD")]
        public long RAPPRLIM_ING;

        [FieldBinding("RICHCOMP_SNG", (string)null, true, true, "Richiesto componente in commissione padre")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("VN2396ED")]
        public bool RICHCOMP_SNG;

        [FieldBinding("REQUICOM_TXX", (string)null, true, true, "Requisiti dei Componenti")]
        [FieldRuleString("TXX", false, (string)null)]
        [PartNumber("HN8396FD")]
        public string REQUICOM_TXX;

        [FieldBinding("SELCOMOP_SNG", (string)null, true, true, "Selezione componenti solo tra membri organo padre")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("HN9396FD")]
        public bool SELCOMOP_SNG;

        [FieldBinding("AVVSELCM_TXX", (string)null, true, true, "Avviso per selezione componenti solo tra membri organo padre")]
        [FieldRuleString("TXX", false, (string)null)]
        [PartNumber("IN0396FD")]
        public string AVVSELCM_TXX;

        [FieldBinding("RIMCOMOP_SNG", (string)null, true, true, "Rimuovi componente in caso di sua rimozione da organo padre")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("IN1396FD")]
        public bool RIMCOMOP_SNG;

        [FieldBinding("RIMCOMDL_SNG", (string)null, true, true, "Rimuovi componente, in caso di rimozione suo delegante da organo padre")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("IN2396FD")]
        public bool RIMCOMDL_SNG;

        [FieldBinding("RIMDELOP_SNG", (string)null, true, true, "Rimovi deleghe componente quando inserito anche in organo padre")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("IN3396FD")]
        public bool RIMDELOP_SNG;

        [FieldBinding("CONGESCM_SNG", (string)null, true, true, "Consenti gestione se presente almeno un componente")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("IN4396FD")]
        public bool CONGESCM_SNG;

        [FieldBinding("CRMCOND__SQL", (string)null, true, true, "Condizioni inserimento e update da CRM")]
        [FieldRuleString("SQL", false, (string)null)]
        [PartNumber("LN1396GD")]
        public string CRMCOND_SQL;

        [FieldBinding("CRMLOANA_SNG", (string)null, true, true, "Impedisci modifica anagrafica da CRM")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("LN2396GD")]
        public bool CRMLOANA_SNG;

        [FieldBinding("TESTCONV_TXX", (string)null, true, true, "Testo convocazione")]
        [FieldRuleString("TXX", false, (string)null)]
        [PartNumber("FN0396OD")]
        public string TESTCONV_TXX;

        [FieldBinding("IDMODCON_UID", (string)null, true, true, "Id modello invio convocazione")]
        [FieldRuleString("UID", false, (string)null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.EML.Classes.MODL))]
        [PartNumber("FN1396OD")]
        public string IDMODCON_UID;

        [FieldBinding("URLCHKIN_TXG", (string)null, true, true, "Url per check-in")]
        [FieldRuleString("TXG", false, (string)null)]
        [PartNumber("FN2396OD")]
        public string URLCHKIN_TXG;

        [FieldBinding("TESTDELE_TXX", (string)null, true, true, "Testo delega")]
        [FieldRuleString("TXX", false, (string)null)]
        [PartNumber("FN4396OD")]
        public string TESTDELE_TXX;

        [FieldBinding("CONVOCC__EML", (string)null, true, true, "Indirizzo CC per convocazione")]
        [FieldRuleString("EML", false, (string)null)]
        [PartNumber("FN5396OD")]
        public string CONVOCC_EML;

        [FieldBinding("IDLOGOSR_UID", (string)null, true, true, "Id FPTR Logo Scheda Rappresentante")]
        [FieldRuleString("UID", false, (string)null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.DMS.Classes.FPTR))]
        [PartNumber("GN3396OD")]
        public string IDLOGOSR_UID;

        /// <summary>
        /// Initialised to true so that a new instance starts with the same value as the rule's
        /// default.
        /// </summary>
        [FieldBinding("EXTGHOLD_SNG", (string)null, true, true, "Estendi controllo presenza componenti aziende stesso gruppo/holding")]
        [FieldRuleBoolean("SNG", true)]
        [PartNumber("CN8396PD")]
        public bool EXTGHOLD_SNG = true;

        public string ourIdFunzione;
        /// <summary>
        /// Builds the public commission list in up to two queries. The first query returns one row
        /// per commission, and the optional second returns per-role component counts; the two are
        /// merged in memory by commission id. Because of the inner joins, a commission is listed
        /// only if it has at least one COMP row whose FUNZ belongs to the same ORGN, and COMM, ORGN
        /// and FUNZ must all have PUBBLICO_SNG = 1. APIExceptionBase exceptions propagate to the
        /// caller; any other exception gives false with a null output.
        /// </summary>
        public bool APIList(APIRequestContext theAPIRequestContext, listInputParams theListInputParams, out listOutput theListOutput, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The output and its list are created first, so a successful call always returns a
                // non-null list, even when no rows match.
                theListOutput = new listOutput();
                theListOutput.commissions = new List<commission>();

                string paramclausole = "";
                List<SqlParameter> paramlist = new List<SqlParameter>();

                // Each type string becomes its own SQL parameter, so the values reach the query as
                // parameters rather than as SQL text.
                if (theListInputParams != null && theListInputParams.types != null && theListInputParams.types.Count > 0)
                {
                    // The counter starts at 1, so parameter names begin at _1. For types ["A","B"]
                    // this builds @COMMISSIONTYPE_1 and @COMMISSIONTYPE_2.
                    for (int i = 1; i <= theListInputParams.types.Count; i++)
                    {
                        string theCommitionTypeC = theListInputParams.types[i - 1];
                        string theCommitionType = "@COMMISSIONTYPE_" + i.ToString();
                        paramlist.Add(SqlServerDriver.GetTypedParameter(theCommitionType, theCommitionTypeC));
                        // A comma goes only before the second and later names. After two types the
                        // clause text is "@COMMISSIONTYPE_1,@COMMISSIONTYPE_2".
                        paramclausole += (paramclausole == "" ? "" : ",") + theCommitionType;
                    }

                    // The leading " AND" lets this be appended straight after the WHERE
                    // conditions. Without types it stays empty and the query is unfiltered.
                    paramclausole = " AND MDL_ORG_ORGN.NOME_____TXG IN (" + paramclausole + ")";
                }

                string theQuery = "";
                // DISTINCT is needed because the join with MDL_ORG_COMP yields one row per
                // component. Without it, a commission with three components would be listed three
                // times.
                theQuery += "SELECT DISTINCT";
                theQuery += " MDL_ORG_COMM.ID_______RGD AS COMMISSIONID,";
                theQuery += " MDL_ORG_COMM.NOME_____TXG AS COMMISSIONNAME,";
                theQuery += " MDL_ORG_ORGN.NOME_____TXG AS COMMISSIONTYPE,";
                theQuery += " MDL_ORG_COMM.CODICE___TXG AS COMMISSIONCODE,";
                theQuery += " MDL_ORG_COMM.POSIZION_ING AS COMMISSIONPOSITION,";
                theQuery += " MDL_ORG_ORGN.ID_______RGD AS COMMISSIONTYPEID";
                theQuery += " FROM";
                theQuery += " MDL_ORG_COMM";
                theQuery += " INNER JOIN";
                theQuery += " MDL_ORG_ORGN ON MDL_ORG_COMM.IDORGANO_UID = MDL_ORG_ORGN.ID_______RGD";
                theQuery += " INNER JOIN";
                // An inner join, so commissions with no COMP rows drop out of the result.
                theQuery += " MDL_ORG_COMP ON MDL_ORG_COMP.IDCOMMIS_UID = MDL_ORG_COMM.ID_______RGD";
                theQuery += " INNER JOIN";
                // The second condition keeps only functions defined for the same ORGN as the
                // commission.
                theQuery += " MDL_ORG_FUNZ ON MDL_ORG_COMP.IDFUNZ___UID = MDL_ORG_FUNZ.ID_______RGD AND MDL_ORG_FUNZ.IDORGANO_UID = MDL_ORG_ORGN.ID_______RGD";
                theQuery += " WHERE";
                theQuery += " MDL_ORG_COMM.PUBBLICO_SNG = 1";
                theQuery += " AND";
                theQuery += " MDL_ORG_ORGN.PUBBLICO_SNG = 1";
                theQuery += " AND";
                theQuery += " MDL_ORG_FUNZ.PUBBLICO_SNG = 1";
                // The same clause and the same paramlist serve both queries, because both use
                // identical placeholder names.
                theQuery += paramclausole;
                theQuery += " ORDER BY";

                // A null input falls to the else branch, ordering by position.
                if (theListInputParams != null && theListInputParams.orderByName)
                {
                    theQuery += " MDL_ORG_COMM.NOME_____TXG";
                }
                else
                {
                    theQuery += " MDL_ORG_COMM.POSIZION_ING";
                }

                DataTable theDataTable = new DataTable();
                // On a failed read, the error message is thrown so that the catch blocks at the
                // end of the method turn it into the method's result.
                if (!SqlServerDriver.ReadCustomTable(theQuery, paramlist, out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Left empty when roles are not requested; it is only read inside the loadRoles
                // branch below.
                DataTable theDataTable2 = new DataTable();
                if (theListInputParams != null && theListInputParams.loadRoles)
                {
                    string theQuery2 = "";
                    theQuery2 += "SELECT DISTINCT";
                    theQuery2 += " MDL_ORG_FUNZ.ID_______RGD AS ROLEID,";
                    theQuery2 += " MDL_ORG_FUNZ.NOME_____TXG AS ROLENAME,";
                    theQuery2 += " MDL_ORG_FUNZ.PLURNOME_TXG AS ROLEPLURALNAME,";
                    theQuery2 += " MDL_ORG_ORGN.ID_______RGD AS COMMISSIONTYPEID,";
                    theQuery2 += " MDL_ORG_COMM.ID_______RGD AS COMMISSIONID,";
                    theQuery2 += " MDL_ORG_FUNZ.POSIZION_ING AS ROLEPOSITION,";
                    // Counts the joined COMP rows in each group, meaning the number of components
                    // holding this role in this commission.
                    theQuery2 += " COUNT(1) AS COMPONENTSCOUNT";
                    theQuery2 += " FROM";
                    theQuery2 += " MDL_ORG_COMM";
                    theQuery2 += " INNER JOIN";
                    theQuery2 += " MDL_ORG_ORGN ON MDL_ORG_COMM.IDORGANO_UID = MDL_ORG_ORGN.ID_______RGD";
                    theQuery2 += " INNER JOIN";
                    theQuery2 += " MDL_ORG_COMP ON MDL_ORG_COMP.IDCOMMIS_UID = MDL_ORG_COMM.ID_______RGD";
                    theQuery2 += " INNER JOIN";
                    theQuery2 += " MDL_ORG_FUNZ ON MDL_ORG_COMP.IDFUNZ___UID = MDL_ORG_FUNZ.ID_______RGD AND MDL_ORG_FUNZ.IDORGANO_UID = MDL_ORG_ORGN.ID_______RGD";
                    theQuery2 += " WHERE";
                    theQuery2 += " MDL_ORG_COMM.PUBBLICO_SNG = 1";
                    theQuery2 += " AND";
                    theQuery2 += " MDL_ORG_ORGN.PUBBLICO_SNG = 1";
                    theQuery2 += " AND";
                    theQuery2 += " MDL_ORG_FUNZ.PUBBLICO_SNG = 1";
                    theQuery2 += paramclausole;
                    // Grouping by COMMM.ID_______RGD as well as by the role keeps the counts
                    // separate for each commission.
                    theQuery2 += " GROUP BY";
                    theQuery2 += " MDL_ORG_FUNZ.ID_______RGD,";
                    theQuery2 += " MDL_ORG_FUNZ.NOME_____TXG,";
                    theQuery2 += " MDL_ORG_FUNZ.PLURNOME_TXG,";
                    theQuery2 += " MDL_ORG_ORGN.ID_______RGD,";
                    theQuery2 += " MDL_ORG_COMM.ID_______RGD,";
                    theQuery2 += " MDL_ORG_FUNZ.POSIZION_ING";

                    // Reuses paramlist, which holds the same @COMMISSIONTYPE_n values as the first
                    // query.
                    if (!SqlServerDriver.ReadCustomTable(theQuery2, paramlist, out theDataTable2, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // Commissions are added in the row order set by the first query's ORDER BY.
                foreach (DataRow theRow in theDataTable.Rows)
                {
                    commission theCommission = new commission();
                    // A DBNull column turns into an empty string through ToString, so a missing
                    // code or name yields "" rather than null.
                    theCommission.id = theRow["COMMISSIONID"].ToString();
                    theCommission.code = theRow["COMMISSIONCODE"].ToString();
                    theCommission.name = theRow["COMMISSIONNAME"].ToString();
                    theCommission.type = theRow["COMMISSIONTYPE"].ToString();

                    if (theListInputParams != null && theListInputParams.loadRoles)
                    {
                        theCommission.roles = new List<role>();

                        // Roles are matched to a commission by its own id. Query 2 groups by the
                        // commission id, so each commission gets its own role list and each count
                        // covers only that commission.
                        foreach (DataRow theRow2 in theDataTable2.Select("COMMISSIONID = '" + theRow["COMMISSIONID"].ToString() + "'", "ROLEPOSITION"))
                        {
                            role theRole = new role();
                            theRole.id = theRow2["ROLEID"].ToString();
                            // SQL Server's COUNT returns int, so unboxing straight to int matches
                            // the column type.
                            theRole.components = (int)theRow2["COMPONENTSCOUNT"];
                            // A count of exactly 1 uses ROLENAME, and any other count uses
                            // ROLEPLURALNAME. For example, 3 components give the plural name.
                            theRole.name = theRole.components == 1 ? theRow2["ROLENAME"].ToString() : theRow2["ROLEPLURALNAME"].ToString();
                            theCommission.roles.Add(theRole);
                        }
                    }

                    theListOutput.commissions.Add(theCommission);
                }

                return true;
            }
            catch (APIExceptionBase theException)
            {
                // API exceptions leave the method as exceptions, so API callers receive them
                // rather than a false return.
                throw theException;
            }
            catch (System.Exception theException)
            {
                // Every other failure, including ErrorMessageException from a failed read, is
                // reported through the return value and the out message.
                theErrorMessage = new ErrorMessage(theException);
                theListOutput = null;
                return false;
            }
        }
        /// <summary>
        /// The summary is the commission name taken from the in-memory field; it is null if
        /// NOME_TXG was never set or loaded.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = NOME_TXG;
                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }
        /// <summary>
        /// For CREATE, UPDATE and DELETE only, this reads the parent ORGN inside the same
        /// transaction. It then asks SESS.Validate for the matching collegial-body right
        /// (CREATE_COLLEGIAL_BODY, UPDATE_COLLEGIAL_BODY or DELETE_COLLEGIAL_BODY) under that
        /// ORGN's code. Any other right code returns at once.
        /// </summary>
        protected override void OnAfterValidateRight(SqlTransaction theSqlTransaction, string theRightCode)
        {
            if (theRightCode != "CREATE" && theRightCode != "UPDATE" && theRightCode != "DELETE") return;

            ORGN theORGN = new ORGN();
            theORGN.ID_RGD = IDORGANO_UID;

            ErrorMessage theErrorMessage_ = null;
            // The method has no catch block, so a failed ORGN read reaches the caller as an
            // ErrorMessageException.
            if (!theORGN.Read(theSqlTransaction, out theErrorMessage_))
            {
                throw new ErrorMessageException(theErrorMessage_);
            }

            // When the ORGN has no code, no collegial-body right is checked beyond the one already
            // validated.
            if (!(theORGN.CODICE_TXG is null))
            {
                if (theRightCode == "CREATE")
                    Beltevan.SDK.Core.Modules.SEC.Classes.SESS.Validate(theSqlTransaction, theORGN.CODICE_TXG, "CREATE_COLLEGIAL_BODY");
                else if (theRightCode == "UPDATE")
                    Beltevan.SDK.Core.Modules.SEC.Classes.SESS.Validate(theSqlTransaction, theORGN.CODICE_TXG, "UPDATE_COLLEGIAL_BODY");
                else if (theRightCode == "DELETE")
                    Beltevan.SDK.Core.Modules.SEC.Classes.SESS.Validate(theSqlTransaction, theORGN.CODICE_TXG, "DELETE_COLLEGIAL_BODY");
            }
        }
        /// <summary>
        /// Rejects a warning threshold that is not strictly below the limit, but only when both are
        /// non-zero, and does so before base validation runs. For example, 5/5 and 6/5 fail, while
        /// 4/5 and 7/0 pass.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (
                    RAPPRWAR_ING != 0 &&
                    RAPPRLIM_ING != 0 &&
                    RAPPRWAR_ING >= RAPPRLIM_ING)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! La Soglia di Warning non può essere uguale o superare la Soglia Limite per la Rappresentanza.");
                    return false;
                }
                
                // Base validation runs only after the threshold check has passed.
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }
        /// <summary>
        /// Defers entirely to the base class; the wrapper only turns an exception into false with a
        /// message.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }
        /// <summary>
        /// Clears dependants inside the caller's transaction before the base delete. Child COMM
        /// rows are detached, then the COMP, RIUN, MCVZ, RUCO and COFU rows linked to this
        /// commission are deleted, in that order. The first failure throws, the catch turns it into
        /// false, and base.OnBeforeDelete is not reached.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                /// Detach child entity COMM
                COMM theCOMM = new COMM();
                DataTable theCOMMDataTable = new DataTable();
                // Loads every COMM whose IDCOMMIS_UID points to this commission.
                if (!theCOMM.Read(new BoundEntity.ParentReference(this, "IDCOMMIS_UID"), theCOMMDataTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                foreach (DataRow theCOMMDataRow in theCOMMDataTable.Rows)
                {
                    /// Update child entity item
                    theCOMM = new COMM();
                    // Each child is rebuilt from its row, so that only IDCOMMIS_UID changes before
                    // the write.
                    theCOMM.LoadFromDataRow(theCOMMDataRow);
                    // Detached commissions keep their own rows and only lose their parent link.
                    theCOMM.IDCOMMIS_UID = null;
                    if (theCOMM.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                
                /// Delete from child entity COMP
                COMP theCOMP = new COMP();
                // COMP is linked through IDCOMMIS_UID, while the four children below use
                // IDCOMM___UID.
                if (!theCOMP.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDCOMMIS_UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                
                /// Delete from child entity RIUN
                RIUN theRIUN = new RIUN();
                if (!theRIUN.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDCOMM___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                
                /// Delete from child entity MCVZ
                MCVZ theMCVZ = new MCVZ();
                if (!theMCVZ.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDCOMM___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                
                /// Delete from child entity RUCO
                RUCO theRUCO = new RUCO();
                if (!theRUCO.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDCOMM___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                
                /// Delete from child entity COFU
                COFU theCOFU = new COFU();
                if (!theCOFU.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDCOMM___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                
                // The base delete preparation runs only after all the dependent rows are handled.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Runs ORG_FINDORGANIDIPENDENTI through ReadCustomTable with four parameters and returns
        /// its rows. A null or empty class or function name is sent as DBNull.Value, so both cases
        /// reach the database the same way.
        /// </summary>
        public static bool FindOrganiDipendenti(string theIdOrgano, string theClasseOrgano, string theFunzione, bool theSoloPubblici, out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;

                List<SqlParameter> sqlParameters = new List<SqlParameter>();
                // theIdOrgano is passed as given, with no empty-to-DBNull mapping like the next
                // two parameters.
                sqlParameters.Add(new SqlParameter("@MDL_ORG_COMM_IDCOMMIS_UID", theIdOrgano));
                sqlParameters.Add(new SqlParameter("@MDL_ORG_ORGN_NOME_____TXG", theClasseOrgano != null && theClasseOrgano != "" ? (object)theClasseOrgano : System.DBNull.Value));
                sqlParameters.Add(new SqlParameter("@MDL_ORG_FUNZ_NOME_____TXG", theFunzione != null && theFunzione != "" ? (object)theFunzione : System.DBNull.Value));
                sqlParameters.Add(new SqlParameter("@SOLOPUBBLICO", theSoloPubblici));

                // Failure is rethrown so the catch below can null the table and return false.
                if (!SqlServerDriver.ReadCustomTable("ORG_FINDORGANIDIPENDENTI", sqlParameters, out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theDataTable = null;
                return false;
            }
        }
        /// <summary>
        /// Creates three linked records in order. First a LIST named after this commission, then a
        /// RULE pointing to that list, then a CORG that ties the rule to this commission's ID_RGD.
        /// Each step needs the id produced by the one before it, so the order cannot change.
        /// </summary>
        public bool CreaListaDistribuzioneOrgano(out string theIdLista, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theIdLista = null;

                Beltevan.SDK.Core.Modules.EML.Classes.LIST theLIST = new Beltevan.SDK.Core.Modules.EML.Classes.LIST();
                theLIST.NOME_TXG = "Lista " + this.NOME_TXG;
                if (theLIST.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The list id is set only after Create succeeds, and it is reset to null if any
                // later step fails.
                theIdLista = theLIST.ID_RGD;


                Beltevan.SDK.Core.Modules.EML.Classes.RULE theRULE = new Beltevan.SDK.Core.Modules.EML.Classes.RULE();
                theRULE.NOME_TXG = "Componenti di " + this.NOME_TXG;
                theRULE.IDLISTA_UID = theIdLista;
                theRULE.TIPO_TXC = "ORGANO";
                if (theRULE.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                Beltevan.SDK.Core.Modules.EML.Classes.CORG theCORG = new Beltevan.SDK.Core.Modules.EML.Classes.CORG();
                theCORG.OPERQRY_TXC = "UGUALE";
                // Links the CORG to the rule just created and to this commission.
                theCORG.IDREGOLA_UID = theRULE.ID_RGD;
                theCORG.IDCOMMIS_UID = this.ID_RGD;
                if (theCORG.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception theException)
            {
                theIdLista = null;
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }
        /// <summary>
        /// Reads all COMP rows of this commission. It adds VOTI_NMC to the sum and counts the
        /// component only when the value is above zero. For votes 2, 0 and 3 this gives a sum of 5
        /// with 2 entitled.
        /// </summary>
        public bool GetVotiComponenti(out decimal theSommaVoti, out decimal theAventiDiritto, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSommaVoti = 0;
                theAventiDiritto = 0;

                COMP theCOMP = new COMP();
                DataTable theCOMPDataTable = new DataTable();
                if (!theCOMP.Read(new BoundEntity.ParentReference(this, "IDCOMMIS_UID"), theCOMPDataTable, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                foreach (DataRow theCOMPDataRow in theCOMPDataTable.Rows)
                {
                    theCOMP = new COMP();
                    theCOMP.LoadFromDataRow(theCOMPDataRow);

                    // Components with zero or negative votes add nothing to the sum and are not
                    // counted as entitled.
                    if (theCOMP.VOTI_NMC > 0)
                    {
                        theSommaVoti += theCOMP.VOTI_NMC;
                        theAventiDiritto++;
                    }
                }

                return true;
            }
            catch (System.Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                // Both totals go back to 0 on failure, so partial sums never leak out.
                theSommaVoti = 0;
                theAventiDiritto = 0;
                return false;
            }
        }
        /// <summary>
        /// Returns the RUOL rows from ORG_LISTRUOLI for this commission and the current account.
        /// </summary>
        public bool GetRuoliCommissioneByAccount(out List<Beltevan.SDK.Core.Modules.CMS.Classes.RUOL> theRuoli, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theRuoli = new List<Beltevan.SDK.Core.Modules.CMS.Classes.RUOL>();

                // With no account id, the method succeeds with an empty list instead of querying.
                if (this.TELNEREXAccountId is null)
                {
                    return true;
                }

                DataTable theDataTable = new DataTable();

                List<SqlParameter> sqlParameters = new List<SqlParameter>();
                sqlParameters.Add(new SqlParameter("@ID_COMM", ID_RGD));
                sqlParameters.Add(new SqlParameter("@ID_ACCOUNT", TELNEREXAccountId));

                if (!SqlServerDriver.ReadCustomTable("ORG_LISTRUOLI", sqlParameters, out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow theDataRow in theDataTable.Rows)
                {
                    Beltevan.SDK.Core.Modules.CMS.Classes.RUOL theRUOL = new Beltevan.SDK.Core.Modules.CMS.Classes.RUOL();
                    // Each result row is loaded into its own RUOL instance, in the row order the
                    // read returns.
                    theRUOL.LoadFromDataRow(theDataRow);
                    theRuoli.Add(theRUOL);
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theRuoli = null;
                return false;
            }
        }
        /// <summary>
        /// Same as GetRuoliCommissioneByAccount, but keyed by a session id through
        /// ORG_LISTRUOLIBYSESSIONE. There is no early return, so theSessionId is passed to the
        /// query whatever its value.
        /// </summary>
        public bool GetRuoliCommissioneBySession(string theSessionId, out List<Beltevan.SDK.Core.Modules.CMS.Classes.RUOL> theRuoli, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theRuoli = new List<Beltevan.SDK.Core.Modules.CMS.Classes.RUOL>();

                DataTable theDataTable = new DataTable();

                List<SqlParameter> sqlParameters = new List<SqlParameter>();
                sqlParameters.Add(new SqlParameter("@ID_COMM", ID_RGD));
                sqlParameters.Add(new SqlParameter("@ID_SESSIONE", theSessionId));

                if (!SqlServerDriver.ReadCustomTable("ORG_LISTRUOLIBYSESSIONE", sqlParameters, out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow theDataRow in theDataTable.Rows)
                {
                    Beltevan.SDK.Core.Modules.CMS.Classes.RUOL theRUOL = new Beltevan.SDK.Core.Modules.CMS.Classes.RUOL();
                    theRUOL.LoadFromDataRow(theDataRow);
                    theRuoli.Add(theRUOL);
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theRuoli = null;
                return false;
            }
        }
        /// <summary>
        /// Supplies key/name pairs of other commissions for a UI selector: the key is the
        /// commission id and the value its name. It returns an empty list when the parent keys
        /// carry no IDORGANO_UID. Otherwise it reads that ORGN, then lists the COMM rows read
        /// below, leaving this commission out. theDefaultValue is always null.
        /// </summary>
        public bool UIGetListaCommissioniDaCuiDipende(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaCommissioniDaCuiDipende, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaCommissioniDaCuiDipende = new List<KeyValuePair<object, string>>();

                // A missing dictionary or a missing organ key is treated as "nothing to offer"
                // rather than as an error.
                if (theParentKeys is null || theParentKeys["IDORGANO_UID"] is null)
                {
                    return true;
                }

                var theIdOrgano = theParentKeys["IDORGANO_UID"].ToString();

                var theORGN = new Beltevan.SDK.Core.Modules.ORG.Classes.ORGN();
                theORGN.ID_RGD = theIdOrgano;

                // A failed ORGN read throws, and the catch turns it into false with a null list.
                if (!theORGN.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                var theCOMM = new Beltevan.SDK.Core.Modules.ORG.Classes.COMM();
                var theDataTable = new DataTable();

                if (!theCOMM.Read(new BoundEntity.ParentReference(null, null), theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow theDataRow in theDataTable.Rows)
                {
                    theCOMM = new Beltevan.SDK.Core.Modules.ORG.Classes.COMM();
                    theCOMM.LoadFromDataRow(theDataRow);

                    // The comparison ignores case. When this commission has no id yet, every
                    // commission read is offered.
                    if (this.ID_RGD is null || this.ID_RGD.ToLower() != theCOMM.ID_RGD.ToLower())
                    {
                        theListaCommissioniDaCuiDipende.Add(new KeyValuePair<object, string>(theCOMM.ID_RGD, theCOMM.NOME_TXG));
                    }
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theListaCommissioniDaCuiDipende = null;
                theDefaultValue = null;
                return false;
            }
        }
    }    
}
