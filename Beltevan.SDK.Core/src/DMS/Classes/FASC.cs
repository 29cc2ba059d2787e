/*
 * Turns a folder row of SYS_DMS_FASC into a bound entity and ties its life cycle to the owning
 * TITL record. On create, OnBeforeCreate resolves the TITL, derives PERCORSO_TXG from its path and
 * code, takes the number from GetLastFascicoloNumber and sets the state to APERTO. OnAfterCreate
 * then refreshes the TITL through SetRamoFogliaTitolo and writes a STAT row. A delete passes only
 * for the newest folder that no CDMS row uses; it removes FADO, STAT and FACL children and then
 * refreshes the TITL again. APIList, the label-template replacers, Find, ExportTo and
 * CreateHtmlDocumentiFascicolo read this state to list, label and export folders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.API;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.DMS.Queries;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
	/// <summary>
	/// Tabella dei Fascicoli
	/// </summary>
	[TableBinding("SYS_DMS_FASC", false, true, false)]
	[ModelNumber("MSTSYS-PRJ-ERP-DMS-FASC")]
	public class FASC : BoundEntity
	{
		#region Fields

		/// <summary>
		/// Campo Id Titolo
		/// TXT: Id Titolo
		/// SQL: IDTITOLO_UID
		/// </summary>
		[FieldBinding("IDTITOLO_UID",null,false,false,@"Id Titolo")]
		[FieldRuleString("UID",true)]
		[ParentBinding(typeof(TITL))]
		[PartNumber("PN1366ID")]
		public string IDTITOLO_UID;

		/// <summary>
		/// Campo Numero
		/// TXT: Numero
		/// SQL: NUMERO___ING
		/// </summary>
		[FieldBinding("NUMERO___ING",null,true,false,@"Numero")]
		[FieldRuleNumeric("ING",0)]
		[PartNumber("ON7366ID")]
		public long NUMERO_ING;

		/// <summary>
		/// Campo Numero documenti previsti
		/// TXT: Numero documenti previsti
		/// SQL: NUMDOC___ING
		/// </summary>
		[FieldBinding("NUMDOC___ING",null,true,true,@"Numero documenti previsti")]
		[FieldRuleNumeric("ING",0)]
		[PartNumber("KN2366MD")]
		public long NUMDOC_ING;

		/// <summary>
		/// Campo Stato del Fascicolo
		/// TXT: Stato del Fascicolo
		/// SQL: STATO____TXC
		/// </summary>
		[FieldBinding("STATO____TXC",null,true,false,@"Stato del Fascicolo")]
		[FieldRuleString(0,50)]
		[PartNumber("PN0366ID")]
		public string STATO_TXC;

		/// <summary>
		/// Campo Data Creazione Record
		/// TXT: Data Creazione Record
		/// SQL: REGDATA__DTR
		/// </summary>
		[FieldBinding("REGDATA__DTR","GETDATE()",false,false,@"Data Creazione Record")]
		[FieldRuleDate("DTR",true)]
		[PartNumber("ON9366ID")]
		public DateTime? REGDATA_DTR;

		/// <summary>
		/// Campo Codice
		/// TXT: Codice
		/// SQL: CODICE___TXG
		/// </summary>
		[FieldBinding("CODICE___TXG",null,true,true,@"Codice")]
		[FieldRuleString("TXG",true)]
		[PartNumber("ON4366ID")]
		public string CODICE_TXG;

		/// <summary>
		/// Campo Descrizione
		/// TXT: Descrizione
		/// SQL: DESCRIZ__TXG
		/// </summary>
		[FieldBinding("DESCRIZ__TXG",null,true,true,@"Descrizione")]
		[FieldRuleString("TXG",true)]
		[PartNumber("ON5366ID")]
		public string DESCRIZ_TXG;

		/// <summary>
		/// Campo Percorso del Fascicolo
		/// TXT: Percorso del Fascicolo
		/// SQL: PERCORSO_TXG
		/// </summary>
		[FieldBinding("PERCORSO_TXG",null,true,false,@"Percorso del Fascicolo")]
		[FieldRuleString("TXG",true)]
		[PartNumber("ON8366ID")]
		public string PERCORSO_TXG;

		#endregion

		#region Constants

		/// <summary>
		/// Written to STATO_TXC by OnBeforeCreate and to STAT.TIPO_TXC by OnAfterCreate, so every
		/// new folder starts in this state.
		/// </summary>
		public const string ourFascicoloAperto = "APERTO";

		/// <summary>
		/// Counterpart of ourFascicoloAperto for the closed state, kept as stored text like the
		/// enum member of the same name.
		/// </summary>
		public const string ourFascicoloChiuso = "CHIUSO";

		/// <summary>
		/// States of a folder as stored in STATO_TXC; each member name is the stored text
		/// (ourFascicoloAperto, ourFascicoloChiuso).
		/// </summary>
		public enum FascicoloStatoEnum
		{
			APERTO,
			CHIUSO
		}
        
        #endregion

        #region Custom API Calls

        /// <summary>
        /// One entry of the APIList result, filled from the FOLDERCODE, FOLDERNAME, FOLDERNUMBER
        /// and FOLDERPATH columns of that method's query.
        /// </summary>
        [Serializable]
        public class folder
        {
            /// <summary>
            /// Taken from CODICE___TXG; a DBNull value becomes an empty string through ToString.
            /// </summary>
            public string code { get; set; }

            public string name { get; set; }

            /// <summary>
            /// An int, while NUMERO_ING is long; APIList uses Convert.ToInt32, which throws
            /// OverflowException above int.MaxValue, and that failure ends as a false return.
            /// </summary>
            public int number { get; set; }

            /// <summary>
            /// The PERCORSO_TXG of the folder, which under APIList always equals the requested path
            /// because the WHERE clause matches it exactly.
            /// </summary>
            public string path { get; set; }

            /// <summary>
            /// The public parameterless constructor lets APIList create entries with object
            /// initialisers.
            /// </summary>
            public folder() { }
        }

        /// <summary>
        /// Request shape for APIList; only path is required, and the other members add joins,
        /// filters or sorting to the generated SQL.
        /// </summary>
        [Serializable]
        public class listInputParams
        {
            /// <summary>
            /// Compared with PERCORSO_TXG by equality, not by prefix, so only folders stored
            /// directly under that exact path are listed; null or empty makes APIList return false.
            /// </summary>
            public string path { get; set; }

            /// <summary>
            /// Lower-cased and matched against code, name, number or path; any other non-null
            /// value, including an empty string, sorts by code, and null adds no ORDER BY at all.
            /// </summary>
            public string orderBy { get; set; }
            
            /// <summary>
            /// When true, a folder is listed only if it holds at least one GSDC document whose CLDC
            /// is active and whose current stage is named PUBBLICATO.
            /// </summary>
            public bool onlyContainsDocuments { get; set; }

            public string passTroughCode { get; set; }

            /// <summary>
            /// When neither null nor empty, keeps only folders whose SYS_SEC_RECO row points to a
            /// SYS_WKF_STTO with this CODICE___TXC.
            /// </summary>
            public string statusCode { get; set; }

            /// <summary>
            /// Gets or sets the list input params.
            /// </summary>
            /// <value>The list input params.</value>
            public GSDC.listInputParams documentListInputParams { get; set; }
        }

        /// <summary>
        /// Result wrapper of APIList; folders is an empty list when nothing matches, and the whole
        /// object is null when APIList returns false.
        /// </summary>
        [Serializable]
        public class listOutput
        {
            public List<folder> folders { get; set; }
        }

        /// <summary>
        /// List API
        /// </summary>
        /// <param name="theAPIRequestContext"></param>
        /// <param name="theListInputParams"></param>
        /// <param name="theListOutput"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool APIList(
            APIRequestContext theAPIRequestContext
            , listInputParams theListInputParams
            , out listOutput theListOutput
            , out ErrorMessage theErrorMessage
            )
        {
            // An exception derived from APIExceptionBase goes back to the caller as an exception.
            // Any other exception, including the missing-path check and driver failures, becomes a
            // false return with theErrorMessage filled and theListOutput set to null.
            try
            {
                // The path is checked before any SQL is built; the plain Exception lands in the
                // generic catch, so the caller gets false with this text, not a thrown exception.
                if (theListInputParams.path == null || theListInputParams.path == "")
                {
                    throw new Exception("Path has not been specified.");
                }

                // The output and its list exist before the query runs, so a query with no rows
                // still returns true with an empty folders list.
                theListOutput = new listOutput();
                theListOutput.folders = new List<folder>();

                System.Data.DataTable myResultTable = new System.Data.DataTable();
                // The path is bound as @FOLDERPATH, not concatenated into the SQL text;
                // @STATUSCODE is added further down only when the status filter is active.
                List<System.Data.SqlClient.SqlParameter> myParameters = new List<System.Data.SqlClient.SqlParameter>();
                myParameters.Add(new System.Data.SqlClient.SqlParameter("@FOLDERPATH", theListInputParams.path));

                #region COSTRUZIONE SQL QUERY

                // The query is built in fixed order: SELECT, optional joins, WHERE with its
                // optional conditions, optional GROUP BY, optional ORDER BY. Each fragment starts
                // with a space so the pieces join into valid SQL. Moving a block changes the SQL
                // grammar.
                string mySqlQuery = "";
                mySqlQuery = mySqlQuery + "SELECT";
                mySqlQuery = mySqlQuery + " SYS_DMS_FASC.CODICE___TXG AS FOLDERCODE,";
                mySqlQuery = mySqlQuery + " SYS_DMS_FASC.DESCRIZ__TXG AS FOLDERNAME,";
                mySqlQuery = mySqlQuery + " SYS_DMS_FASC.PERCORSO_TXG AS FOLDERPATH,";
                mySqlQuery = mySqlQuery + " SYS_DMS_FASC.NUMERO___ING AS FOLDERNUMBER";
                mySqlQuery = mySqlQuery + " FROM";
                mySqlQuery = mySqlQuery + " SYS_DMS_FASC";

                // These joins multiply rows, one per document. The GROUP BY added
                // further down collapses them back to one row per folder, and it lists exactly the
                // four selected columns.
                if (theListInputParams.onlyContainsDocuments)
                {
                    // Chain of inner joins: SYS_DMS_FADO by IDFASCIC_UID, SYS_DMS_GSDC by
                    // IDDOCUM__UID, SYS_DMS_CLDC by IDCLADOC_UID, SYS_DMS_STCL by IDULTSTA_UID,
                    // then SYS_DMS_STTO by IDSTAGEN_UID. A folder that has no linked document
                    // drops out here. A folder with three qualifying documents yields three rows
                    // until the grouping.
                    mySqlQuery = mySqlQuery + " INNER JOIN";
                    mySqlQuery = mySqlQuery + " SYS_DMS_FADO ON SYS_DMS_FASC.ID_______RGD = SYS_DMS_FADO.IDFASCIC_UID";
                    mySqlQuery = mySqlQuery + " INNER JOIN";
                    mySqlQuery = mySqlQuery + " SYS_DMS_GSDC ON SYS_DMS_FADO.IDDOCUM__UID = SYS_DMS_GSDC.ID_______RGD";
                    mySqlQuery = mySqlQuery + " INNER JOIN";
                    mySqlQuery = mySqlQuery + " SYS_DMS_CLDC ON SYS_DMS_GSDC.IDCLADOC_UID = SYS_DMS_CLDC.ID_______RGD";
                    mySqlQuery = mySqlQuery + " INNER JOIN";
                    mySqlQuery = mySqlQuery + " SYS_DMS_STCL ON SYS_DMS_GSDC.IDULTSTA_UID = SYS_DMS_STCL.ID_______RGD";
                    mySqlQuery = mySqlQuery + " INNER JOIN";
                    mySqlQuery = mySqlQuery + " SYS_DMS_STTO ON SYS_DMS_STCL.IDSTAGEN_UID  = SYS_DMS_STTO.ID_______RGD";
                }

                if (theListInputParams.statusCode != null && theListInputParams.statusCode != "")
                {
                    // The aliases SYS_SEC_RECO_FASC and SYS_WKF_STTO_FASC are the names the status
                    // condition after WHERE refers to, so they must stay in step with that
                    // condition.
                    mySqlQuery = mySqlQuery + " INNER JOIN";
                    mySqlQuery = mySqlQuery + " SYS_SEC_RECO SYS_SEC_RECO_FASC ON SYS_DMS_FASC.ID_______RGD = SYS_SEC_RECO_FASC.ID_______RGD";
                    mySqlQuery = mySqlQuery + " INNER JOIN";
                    mySqlQuery = mySqlQuery + " SYS_WKF_STTO SYS_WKF_STTO_FASC ON SYS_SEC_RECO_FASC.IDSTTOUL_UID = SYS_WKF_STTO_FASC.ID_______RGD";
                }

                mySqlQuery = mySqlQuery + " WHERE";
                // The WHERE clause is always emitted because a path is always present, so each
                // later condition can simply start with AND.
                mySqlQuery = mySqlQuery + " PERCORSO_TXG = @FOLDERPATH";

                // The status test is repeated on purpose: its join has to sit before WHERE and its
                // condition after it, so one block cannot emit both. The parameter is added here,
                // next to its only use in the SQL.
                if (theListInputParams.statusCode != null && theListInputParams.statusCode != "")
                {
                    myParameters.Add(new System.Data.SqlClient.SqlParameter("@STATUSCODE", theListInputParams.statusCode));

                    mySqlQuery = mySqlQuery + " AND";
                    mySqlQuery = mySqlQuery + " SYS_WKF_STTO_FASC.CODICE___TXC = @STATUSCODE";
                }

                if (theListInputParams.onlyContainsDocuments)
                {
                    mySqlQuery = mySqlQuery + " AND";
                    // Only folders holding at least one document whose class is active and whose
                    // current stage is named 'PUBBLICATO' are kept.
                    mySqlQuery = mySqlQuery + " SYS_DMS_CLDC.ATTIVA___SNG = 1";
                    mySqlQuery = mySqlQuery + " AND";
                    mySqlQuery = mySqlQuery + " SYS_DMS_STTO.NOME_____TXG = 'PUBBLICATO'";

                    // Grouping is added only in this branch, after its WHERE conditions; without
                    // the document joins rows do not multiply, so none is needed. A column added
                    // to the SELECT must also be added here, or SQL Server rejects the query.
                    mySqlQuery = mySqlQuery + " GROUP BY";
                    mySqlQuery = mySqlQuery + " SYS_DMS_FASC.CODICE___TXG,";
                    mySqlQuery = mySqlQuery + " SYS_DMS_FASC.DESCRIZ__TXG,";
                    mySqlQuery = mySqlQuery + " SYS_DMS_FASC.PERCORSO_TXG,";
                    mySqlQuery = mySqlQuery + " SYS_DMS_FASC.NUMERO___ING";
                }

                // ORDER BY comes last, after any GROUP BY. Example: orderBy "Name" becomes "name"
                // and sorts by DESCRIZ__TXG, while "date" falls to the default and sorts by
                // CODICE___TXG. With null the row order is left to the database.
                if (theListInputParams.orderBy != null)
                {
                    mySqlQuery = mySqlQuery + " ORDER BY";
                    switch (theListInputParams.orderBy.ToLower())
                    {
                        case "code":
                            mySqlQuery = mySqlQuery + " SYS_DMS_FASC.CODICE___TXG";
                            break;
                        case "name":
                            mySqlQuery = mySqlQuery + " SYS_DMS_FASC.DESCRIZ__TXG";
                            break;
                        case "number":
                            mySqlQuery = mySqlQuery + " SYS_DMS_FASC.NUMERO___ING";
                            break;
                        case "path":
                            mySqlQuery = mySqlQuery + " SYS_DMS_FASC.PERCORSO_TXG";
                            break;
                        default:
                            mySqlQuery = mySqlQuery + " SYS_DMS_FASC.CODICE___TXG";
                            break;
                    }
                }


                #endregion


                // The query and its parameters run through the driver; a failure is rethrown as
                // ErrorMessageException carrying the driver's message and is then handled by
                // whichever catch matches its type.
                if (!SqlServerDriver.ReadCustomTable(mySqlQuery, myParameters, out myResultTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Each result row becomes one folder. ToString turns DBNull codes, names or paths
                // into empty strings, but Convert.ToInt32 throws InvalidCastException on a DBNull
                // number, and that ends the call with false.
                foreach (System.Data.DataRow myDataRow in myResultTable.Rows)
                {
                    theListOutput.folders.Add(new folder
                    {
                        code = myDataRow["FOLDERCODE"].ToString(),
                        name = myDataRow["FOLDERNAME"].ToString(),
                        number = Convert.ToInt32(myDataRow["FOLDERNUMBER"]),
                        path = myDataRow["FOLDERPATH"].ToString()
                    });
                }


                // On success theErrorMessage keeps whatever ReadCustomTable put in it.
                return true;
            }
            catch (APIExceptionBase ex)
            {
                // Exceptions of this family leave the method unchanged instead of being folded
                // into an ErrorMessage.
                throw ex;
            }
            catch (Exception ex)
            {
                // Every other failure is turned into an ErrorMessage. The output is set to null,
                // so callers must check the return value before using theListOutput.
                theErrorMessage = new ErrorMessage(ex);
                theListOutput = null;
                return false;
            }
        }

        #endregion

        #region Virtual Methods
        
        /// <summary>
        /// Builds the display text only from DESCRIZ_TXG and CODICE_TXG already in memory; the
        /// transaction is not used. Example: description "Contratti" and code "C01" give "Contratti
        /// (Codice: C01)". A null field is concatenated as empty text.
        /// </summary>
        public override bool GetSummary(
            System.Data.SqlClient.SqlTransaction theSqlTransaction,
            out string theSummaryText,
            out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theSummaryText = this.DESCRIZ_TXG + " (Codice: " + this.CODICE_TXG + ")";

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Runs before the insert and fills the derived fields in a fixed order. First the TITL is
        /// resolved, then the path is set, then the number, then the state, and base.OnBeforeCreate
        /// runs last. IDTITOLO_UID must be known before the number lookup, because
        /// GetLastFascicoloNumber filters by it.
        /// </summary>
        protected override bool OnBeforeCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // When IDTITOLO_UID is null and the owner is not a TITL, myTITL stays this new,
                // unread instance, and the branch and path steps below read its unset fields.
                TITL myTITL = new TITL();
                if (this.IDTITOLO_UID != null || OwnerEntity is TITL)
                {
                    // An explicit IDTITOLO_UID takes precedence over the owner entity when both
                    // are present.
                    if (this.IDTITOLO_UID != null)
                    {
                        myTITL.ID_RGD = this.IDTITOLO_UID;
                        // The read uses the caller's transaction, so the values it sees include
                        // changes already made inside that transaction.
                        if (!myTITL.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                    else if (OwnerEntity is TITL)
                    {
                        // When IDTITOLO_UID is null, the owning TITL supplies the path and code.
                        // IDTITOLO_UID is taken from the owning TITL, since OnAfterCreate and
                        // GetLastFascicoloNumber read the title through IDTITOLO_UID.
                        myTITL = (TITL)OwnerEntity;
                        this.IDTITOLO_UID = myTITL.ID_RGD;
                    }
                }

                //Imposto il PERCORSO_TXG
                if (myTITL.RAMO_SNG == false) 
                {
                    string myPercorso_TITL = myTITL.PERCORSO_TXG;
                    if (myPercorso_TITL == "\\")
                    {
                        this.PERCORSO_TXG = myPercorso_TITL + myTITL.CODICE_TXG;
                    }
                    else
                    {
                        this.PERCORSO_TXG = myPercorso_TITL + "\\" + myTITL.CODICE_TXG;
                    }
                }
                else
                {
                    /*
                    Scenario di Errore:
                    Esistono già dei sottotitoli per quel titolo.
                    */
                    theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare un nuovo Fascicolo perché sono già presenti dei sottotitoli.");
                    // Returns directly instead of throwing, so theErrorMessage keeps this text,
                    // and neither the number lookup nor base.OnBeforeCreate runs.
                    return false;
                }

                //Imposto il NUMERO_ING
                long myLastTITLNumber = 0;
                // The value is stored unchanged. OnBeforeDelete treats that value minus one as the
                // newest folder, so the lookup is read as the next number. If the query gives 5,
                // this folder gets 5. After the insert the query gives 6, and 6 - 1 = 5 marks it
                // as the newest.
                if (!this.GetLastFascicoloNumber(theSqlTransaction, out myLastTITLNumber, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                this.NUMERO_ING = myLastTITLNumber;

                //Imposto lo STATO_TXC
                this.STATO_TXC = ourFascicoloAperto;


                // The base hook runs only after every derived field has been set, so it sees the
                // final PERCORSO_TXG, NUMERO_ING and STATO_TXC.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // Exceptions from the TITL read or the number lookup end here as false, which
                // stops the create before any insert.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs after the insert, when the TITL has gained this child. The TITL is reread and
        /// SetRamoFogliaTitolo recalculates its flag, then a STAT row records the opening state.
        /// theNeedReload is left as the caller passed it.
        /// </summary>
        protected override bool OnAfterCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            { 
                //Aggiorno il RAMO_SNG sul TITOLO di appartenenza
                TITL myTITL = new TITL();
                // IDTITOLO_UID is set at this point even for folders created under an owning TITL,
                // because OnBeforeCreate copied the owner's ID_RGD into it.
                myTITL.ID_RGD = this.IDTITOLO_UID;
                if (!myTITL.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (!TITL.SetRamoFogliaTitolo(myTITL, theSqlTransaction, out theErrorMessage)) 
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Scrivo uno STAT con TIPO_TXC = "APERTO"
                STAT myStat = new STAT();
                // The STAT row is keyed by this folder's ID_RGD through IDFASCIC_UID, which ties
                // it to the row just created; OnBeforeDelete later removes it through the same
                // key.
                myStat.TIPO_TXC = ourFascicoloAperto;
                myStat.IDFASCIC_UID = this.ID_RGD;
                // Any create result other than Success counts as failure, and the message from
                // Create is rethrown.
                if (myStat.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
         
                // Reached only when the TITL update and the STAT insert both succeeded.
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Every refusal check runs before any child row is deleted, so a refused delete leaves
        /// FADO, STAT and FACL rows untouched. The children are removed before base.OnBeforeDelete,
        /// so the folder row has no dependents left when it is deleted.
        /// </summary>
        protected override bool OnBeforeDelete(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Il Fascicolo deve essere l'ultimo immesso
                if (this.NUMERO_ING > 0)
                {
                    long myLastFascicoloNumber = 0;
                    if (!this.GetLastFascicoloNumber(theSqlTransaction, out myLastFascicoloNumber, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Example: folders 1 to 5 exist and the lookup gives 6. Deleting folder 5
                    // passes, because 6 - 1 = 5, while deleting folder 3 is refused. Folders can
                    // therefore only be removed from the top of the sequence down.
                    if ((myLastFascicoloNumber - 1) != this.NUMERO_ING)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile eliminare il Fascicolo perché non risulta come ultimo immesso.");
                        return false;
                    }
                }

                //Non deve esistere alcun CMS che utilizzi quel fascicolo
                CMS.Classes.CDMS myCDMS = new CMS.Classes.CDMS();
                System.Data.DataTable myResultTable = new System.Data.DataTable();
                // Looks for CDMS rows whose IDFASDMS_UID points at this folder; any such row
                // blocks the delete.
                if (!myCDMS.Read(new ParentReference(this, @"IDFASDMS_UID"), myResultTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (myResultTable.Rows.Count > 0)
                {
                    string myErrorMessages = "ATTENZIONE! Non è possibile eliminare il Fascicolo perché è utilizzato nei seguenti contenuti documentali del CMS:";
                    // The message lists the NOME_TXG of each blocking CDMS row on its own line,
                    // after the fixed heading.
                    foreach (System.Data.DataRow myDataRow in myResultTable.Rows)
                    {
                        myCDMS = new CMS.Classes.CDMS();
                        myCDMS.LoadFromDataRow(myDataRow);
                        myErrorMessages = myErrorMessages + System.Environment.NewLine + myCDMS.NOME_TXG;
                    }

                    theErrorMessage = new ErrorMessage(myErrorMessages);
                    // A direct return, not a throw, so the assembled list reaches the caller
                    // unchanged.
                    return false;
                }


                //Eliminazione SYS_DMS_FADO (Documenti del Fascicolo)
                FADO myFADO = new FADO();
                myResultTable = new System.Data.DataTable();
                // The children are deleted in the order FADO, STAT, FACL, all inside the caller's
                // transaction. If a later deletion fails, whether the earlier ones persist depends
                // on what the caller does with the transaction.
                if (!myFADO.Delete(theSqlTransaction, new ParentReference(this, @"IDFASCIC_UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Eliminazione STAT
                STAT myStat = new STAT();
                myResultTable = new System.Data.DataTable();
                // Removes the STAT rows, including the APERTO row written by OnAfterCreate.
                if (!myStat.Delete(theSqlTransaction, new ParentReference(this, @"IDFASCIC_UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Eliminazione FACL
                FACL myFACL = new FACL();
                // Removes the FACL rows, which GetClassiDocumentaliAmmesse reads as this folder's
                // own list of CLDC records.
                if (!myFACL.Delete(theSqlTransaction, new ParentReference(this, @"IDFASCIC_UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }


                // Reached only when both checks passed and all three child deletions succeeded.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// After the row is removed the in-memory IDTITOLO_UID still identifies the TITL, which is
        /// reread so SetRamoFogliaTitolo can recalculate its flag without this folder.
        /// </summary>
        protected override bool OnAfterDelete(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Aggiorno il RAMO_SNG sul TITOLO di appartenenza
                TITL myTITL = new TITL();
                myTITL.ID_RGD = this.IDTITOLO_UID;
                if (!myTITL.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (!TITL.SetRamoFogliaTitolo(myTITL, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #endregion

        #region Gestione SDK/DB

        /// <summary>
        /// Runs GETLASTFASCICOLONUMBER filtered by IDTITOLO_UID in the caller's transaction. Both
        /// OnBeforeCreate and OnBeforeDelete use it, so numbering is per TITL.
        /// </summary>
        private bool GetLastFascicoloNumber(
            System.Data.SqlClient.SqlTransaction theSqlTransaction
            , out long theLastFascicoloNumber
            , out ErrorMessage theErrorMessage)
        {
            try
            {   
                GETLASTFASCICOLONUMBER myQuery = new GETLASTFASCICOLONUMBER();
                myQuery.INPUT_ID_TITOLO.Value = this.IDTITOLO_UID;

                DataTable myResultTable = null;
                if (!SqlServerDriver.ReadCustomTable(myQuery, theSqlTransaction, out myResultTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The first cell is unboxed straight to long, so it must be an Int64. An Int32 or
                // DBNull cell throws InvalidCastException, and an empty result throws on Rows[0];
                // either way the method returns false with 0.
                theLastFascicoloNumber = (long)myResultTable.Rows[0][0];

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theLastFascicoloNumber = 0;
                return false;
            }
         }
  
        /// <summary>
        /// Returns the FACL-linked CLDC records of this folder, or, when the folder has none, the
        /// list its TITL reports.
        /// </summary>
        public bool GetClassiDocumentaliAmmesse(
            System.Data.SqlClient.SqlTransaction theSqlTransaction
            , out List<CLDC> theListClassiDocumentaliAmmesse
            , out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theListClassiDocumentaliAmmesse = new List<CLDC>();

                FACL myFACL = new FACL();
                System.Data.DataTable myResultTable = new System.Data.DataTable();
                if (!myFACL.Read(new ParentReference(this, @"IDFASCIC_UID"), myResultTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // An empty FACL list means inherit, not none: only a folder with no FACL rows
                // falls back to the TITL.
                if (myResultTable.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow myDataRow in myResultTable.Rows)
                    {
                        myFACL = new FACL();
                        myFACL.LoadFromDataRow(myDataRow);

                        CLDC myCLDC = new CLDC();
                        myCLDC.ID_RGD = myFACL.IDCLDC_UID;
                        // Each CLDC is read separately by its ID, one read per FACL row; the first
                        // failed read aborts the whole list.
                        if (!myCLDC.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        theListClassiDocumentaliAmmesse.Add(myCLDC);
                    }
                }
                else
                {
                    TITL myTITL = new TITL();
                    myTITL.ID_RGD = this.IDTITOLO_UID;
                    if (!myTITL.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // The TITL method fills the out list itself, replacing the empty list created
                    // above.
                    if (!myTITL.GetClassiDocumentaliAmmesse(theSqlTransaction, out theListClassiDocumentaliAmmesse, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                return true;
            }
            catch (NotAuthorizedException ex)
            {
                // NotAuthorizedException is rethrown; any other failure returns false with a null
                // list.
                throw ex;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListClassiDocumentaliAmmesse = null;
                return false;
            }
        }

        /// <summary>
        /// Reads the TITL without a transaction and returns its label template for folders. Unlike
        /// the bool methods, this one throws ErrorMessageException when the read fails.
        /// </summary>
        public string GetModelloEtichettaFascicolo()
        {
            ErrorMessage myErrorMessage = null;

            TITL myTITL = new TITL();
            myTITL.ID_RGD = this.IDTITOLO_UID;
            if (!myTITL.Read(out myErrorMessage))
            {
                throw new ErrorMessageException(myErrorMessage);
            }

            return myTITL.GetCampoEtichettaFascicolo();
        }

        /// <summary>
        /// Same as the folder variant, but returns the TITL's template for documents.
        /// </summary>
        public string GetModelloEtichettaDocumento()
        {
            ErrorMessage myErrorMessage = null;

            TITL myTITL = new TITL();
            myTITL.ID_RGD = this.IDTITOLO_UID;
            if (!myTITL.Read(out myErrorMessage))
            {
                throw new ErrorMessageException(myErrorMessage);
            }

            return myTITL.GetCampoEtichettaDocumento();
        }

        public string ApplicaRegolaAutofascicolazione(string theRegola)
        { 
            // Placeholders are replaced in a fixed order: NUMEROFASCICOLO, then CODICETITOLO, then
            // NUMERODOCUMENTO. Example: "[CODICETITOLO1]-[NUMEROFASCICOLO4]/[NUMERODOCUMENTO3]"
            // with PERCORSO_TXG "\A\B" and NUMERO_ING 7 gives "A-0007/###".
            string myFinalString = theRegola;

            // *** ParNumeroFascicolo
            myFinalString = ReplaceNumeroFascicolo(myFinalString);
            
            // *** ParCodiceTitolo
            myFinalString = ReplaceCodiceTitolo(myFinalString);
            
            // *** ParNumeroDocumento
            myFinalString = ReplaceNumeroDocumento(myFinalString, 0, '#');

            // A malformed placeholder, such as a missing "]" or a non-numeric argument, makes a
            // replacer throw, and nothing here catches it.
            return myFinalString;
        }

        /// <summary>
        /// Each "[NUMEROFASCICOLO&lt;n&gt;]" becomes NUMERO_ING padded with zeros to n characters.
        /// Replace swaps every identical token at once, and the loop goes on while any token is
        /// left. PadLeft never truncates, so 12345 with width 3 stays "12345".
        /// </summary>
        private string ReplaceNumeroFascicolo(string myModello)
        {
            while (myModello.IndexOf("[" + "NUMEROFASCICOLO") >= 0)
            {
                int myPosizioneInizioParametro = myModello.IndexOf("[" + "NUMEROFASCICOLO");
                int myPosizioneFineParametro = myModello.IndexOf("]", myPosizioneInizioParametro);
                // The argument is the text between the name and the next "]". For
                // "[NUMEROFASCICOLO4]" at index 0, "]" is at 17, so the start is 0 + 15 + 1 = 16
                // and the length is 17 - 0 - 15 - 1 = 1, which gives "4". Without a closing
                // bracket the length is negative and Substring throws ArgumentOutOfRangeException.
                string myParFascicoloArguments = myModello.Substring(myPosizioneInizioParametro + "NUMEROFASCICOLO".Length + 1, myPosizioneFineParametro - myPosizioneInizioParametro - "NUMEROFASCICOLO".Length - 1);

                myModello = myModello.Replace("[" + "NUMEROFASCICOLO" + myParFascicoloArguments + "]"
                    , this.NUMERO_ING.ToString().PadLeft(System.Convert.ToInt32(myParFascicoloArguments), '0'));
            }
            return myModello;
        }

        /// <summary>
        /// Each "[CODICETITOLO&lt;n&gt;]" becomes segment n of PERCORSO_TXG split on backslashes.
        /// Because the path starts with "\", segment 0 is empty and segment 1 is the top-level
        /// code.
        /// </summary>
        private string ReplaceCodiceTitolo(string myModello)
        {
            while (myModello.IndexOf("[" + "CODICETITOLO") >= 0)
            {
                int myPosizioneInizioParametro = myModello.IndexOf("[" + "CODICETITOLO");
                int myPosizioneFineParametro = myModello.IndexOf("]", myPosizioneInizioParametro);
                string myParFascicoloArguments = myModello.Substring(myPosizioneInizioParametro + "CODICETITOLO".Length + 1, myPosizioneFineParametro - myPosizioneInizioParametro - "CODICETITOLO".Length - 1);

                // Example: "\A\B" splits into "", "A" and "B", so index 1 gives "A", 2 gives "B",
                // and 3 or more gives an empty string. A null PERCORSO_TXG makes Split throw.
                string myCodiceTitolo = this.PERCORSO_TXG.Split('\\').Length > System.Convert.ToInt32(myParFascicoloArguments) ? this.PERCORSO_TXG.Split('\\')[System.Convert.ToInt32(myParFascicoloArguments)] : "";

                myModello = myModello.Replace("[" + "CODICETITOLO" + myParFascicoloArguments + "]"
                    , myCodiceTitolo);
            }
            return myModello;
        }

        /// <summary>
        /// Each "[NUMERODOCUMENTO&lt;n&gt;]" becomes the number left-padded to width n with
        /// thePadChar. A number of 0 produces only pad characters: 0 with width 3 and '#' gives
        /// "###", and 42 gives "#42". ApplicaRegolaAutofascicolazione passes 0 and '#', which
        /// leaves a mask in place of the document number.
        /// </summary>
        private string ReplaceNumeroDocumento(string myModello, int theNumeroDocumento, char thePadChar)
        {
            while (myModello.IndexOf("[" + "NUMERODOCUMENTO") >= 0)
            {
                int myPosizioneInizioParametro = myModello.IndexOf("[" + "NUMERODOCUMENTO");
                int myPosizioneFineParametro = myModello.IndexOf("]", myPosizioneInizioParametro);
                string myParFascicoloArguments = myModello.Substring(myPosizioneInizioParametro + "NUMERODOCUMENTO".Length + 1, myPosizioneFineParametro - myPosizioneInizioParametro - "NUMERODOCUMENTO".Length - 1);

                myModello = myModello.Replace("[" + "NUMERODOCUMENTO" + myParFascicoloArguments + "]"
                    , (theNumeroDocumento == 0 ? "" : theNumeroDocumento.ToString()).PadLeft(System.Convert.ToInt32(myParFascicoloArguments), thePadChar));
            }
            return myModello;
        }
        #endregion

        #region Advanced methods

        /// <summary>
        /// Looks up a folder by path and code with FINDFASC. It returns true whenever the query
        /// runs. Exactly one row loads theFASC; zero rows or several rows leave it null, so callers
        /// must test theFASC as well as the return value.
        /// </summary>
        public static bool Find(
            string thePercorso
            , string theCodice
            , out FASC theFASC
            , out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable myResultTable = null;

                if (!SqlServerDriver.ReadCustomTable(
                    new DMS.Queries.FINDFASC
                    {
                        INPUT_CODICE___TXG = { Value = theCodice }
                        , INPUT_PERCORSO_TXG = { Value = thePercorso }
                    }
                    , out myResultTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (myResultTable.Rows.Count == 1)
                {
                    theFASC = new FASC();
                    theFASC.LoadFromDataRow(myResultTable.Rows[0]);
                }
                else
                {
                    theFASC = null;
                }

                return true;
            }
            catch (Exception ex)
            {
                theFASC = null;
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
                        
        /// <summary>
        /// Exports the folder in two steps. First every FADO-linked GSDC is written into its own
        /// subfolder under theFolderPath\DATA. Then index.html is written at theFolderPath. The
        /// index comes last because CreateHtmlDocumentiFascicolo checks the disk for each exported
        /// document's index.html.
        /// </summary>
        public bool ExportTo(
            IProgressManager theProgressManager
            , string theFolderPath
            , out ErrorMessage theErrorMessage)
        {
            try
            {
                FADO myFADO = new FADO();
                System.Data.DataTable myResultTable = new System.Data.DataTable();
                if (!myFADO.Read(new ParentReference(this, @"IDFASCIC_UID"), myResultTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The progress total is the number of FADO rows, and each exported document
                // advances it by one step.
                theProgressManager.StartProgress("Esportazione del Fascicolo e dei relativi Documenti", myResultTable.Rows.Count);
                try
                {
                    foreach (System.Data.DataRow myDataRow in myResultTable.Rows)
                    {
                        myFADO = new FADO();
                        myFADO.LoadFromDataRow(myDataRow);

                        GSDC myGSDC = new GSDC();
                        myGSDC.ID_RGD = myFADO.IDDOCUM_UID;
                        if (!myGSDC.Read(out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        string myPathCompletoDocumento = System.IO.Path.Combine(theFolderPath, "DATA");
                        // The ID is upper-cased here and in CreateHtmlDocumentiFascicolo, so the
                        // folder names on disk and the generated links match; changing one side
                        // alone breaks the links on case-sensitive file systems.
                        myPathCompletoDocumento = System.IO.Path.Combine(myPathCompletoDocumento, myGSDC.ID_RGD.ToString().ToUpper());
                        if (!System.IO.Directory.Exists(myPathCompletoDocumento))
                        {
                            System.IO.Directory.CreateDirectory(myPathCompletoDocumento);
                        }

                        if (!myGSDC.ExportTo(myPathCompletoDocumento, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // A false answer from the progress manager stops the loop early, yet
                        // index.html is still written for the documents exported so far.
                        if (!theProgressManager.ProgressAndContinue())
                        {
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // EndProgress runs whether the loop finished, broke or threw, so a started
                    // progress is always closed.
                    theProgressManager.EndProgress();
                }

                //********** Creazione index.html *********  
                string myHtmlString = null;
                // The index is generated only after all documents are written, since its
                // first-document preview depends on files already present on disk.
                if (!CreateHtmlDocumentiFascicolo(theFolderPath, out myHtmlString, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                string myFileName = "index.html";
                string myPathCompleto = System.IO.Path.Combine(theFolderPath, myFileName);
                if (System.IO.File.Exists(myPathCompleto))
                {
                    System.IO.File.Delete(myPathCompleto);
                }

                // Encoding.UTF8 makes WriteAllText put a byte-order mark at the start of
                // index.html.
                System.IO.File.WriteAllText(myPathCompleto, myHtmlString, Encoding.UTF8);
                //*****************************************

    
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #endregion
        
        #region Genera Pagina Navigazione Documenti Fascicolo Esportato

        /// <summary>
        /// Builds a two-pane page: a header with the folder description, a left table of document
        /// links, and a right iframe named _documento in which each link opens. The ID of the first
        /// listed document whose exported folder holds index.html is used as the iframe's initial
        /// page.
        /// </summary>
        public bool CreateHtmlDocumentiFascicolo(
            string theFolderPath
            , out string theHtmlString
            , out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                //Generazione stringa HTML
                theHtmlString = "";  
                theHtmlString = theHtmlString + "<!DOCTYPE html>" + Environment.NewLine;
                theHtmlString = theHtmlString + "<html>" + Environment.NewLine;
                theHtmlString = theHtmlString + "<body>" + Environment.NewLine;

                theHtmlString = theHtmlString + "<style>" + Environment.NewLine;
                theHtmlString = theHtmlString + "body {" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tfont-family: Arial, Helvetica, sans-serif;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tmargin: 0;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tpadding: 0;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tborder: none;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\theight: 100%;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\twidth: 100%;" + Environment.NewLine;
                theHtmlString = theHtmlString + "}" + Environment.NewLine;
                theHtmlString = theHtmlString + "h2 {" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tpadding: 3px 8px 3px 8px;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tmargin: 0;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tbackground-color: #222222;" + Environment.NewLine;
                theHtmlString = theHtmlString + "color: #ffffff;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tfont-weight: normal;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tfont-size: 18pt;" + Environment.NewLine;
                theHtmlString = theHtmlString + "}" + Environment.NewLine;

                theHtmlString = theHtmlString + "#indice {" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tposition: absolute;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\twidth: 25%;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\ttop: 36px;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tbottom: 0;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tright: left;" + Environment.NewLine;
			    theHtmlString = theHtmlString + "\tbackground-color: #bbbbbb;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\toverflow: auto;" + Environment.NewLine;
                theHtmlString = theHtmlString + "}" + Environment.NewLine;
                theHtmlString = theHtmlString + "#indice table {" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tborder: none;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\twidth: 100%;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tpadding: 0;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tmargin: 0;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tborder-collapse: collapse;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tborder-spacing: 0 0;" + Environment.NewLine;
                theHtmlString = theHtmlString + "}" + Environment.NewLine;
                theHtmlString = theHtmlString + "#indice td {" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tpadding: 3px 10px 3px 10px;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tmargin: 0;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tbackground-color: #444444;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tcolor: #000000;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tfont-weight: normal;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tfont-size: 12pt;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\ttext-align: left;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tborder-bottom: solid 2px #ffffff;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tvertical-align: top;" + Environment.NewLine;
                theHtmlString = theHtmlString + "}" + Environment.NewLine;
                theHtmlString = theHtmlString + "#indice td:hover {" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tbackground-color: #000000;" + Environment.NewLine;
                theHtmlString = theHtmlString + "}" + Environment.NewLine;
                theHtmlString = theHtmlString + "#indice td a{" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tcolor:#ffffff;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\ttext-decoration: none;" + Environment.NewLine;
                theHtmlString = theHtmlString + "}" + Environment.NewLine;

	            theHtmlString = theHtmlString + "#documento {" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tposition: absolute;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\ttop: 36px;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tbottom: 0px;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tright: 0;" + Environment.NewLine;
		        theHtmlString = theHtmlString + "width: 75%;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tborder: none;" + Environment.NewLine;
                theHtmlString = theHtmlString + "\tpadding: 0;" + Environment.NewLine;
		        theHtmlString = theHtmlString + "margin: 0;" + Environment.NewLine;
		        theHtmlString = theHtmlString + "background-color:" + Environment.NewLine;
                theHtmlString = theHtmlString + "}" + Environment.NewLine;
                theHtmlString = theHtmlString + "#documento iframe {" + Environment.NewLine;
                theHtmlString = theHtmlString + "width: 100%;" + Environment.NewLine;
                theHtmlString = theHtmlString + "height: 100%;" + Environment.NewLine;
                theHtmlString = theHtmlString + "border: none;" + Environment.NewLine;
                theHtmlString = theHtmlString + "padding: 0;" + Environment.NewLine;
                theHtmlString = theHtmlString + "}" + Environment.NewLine;
                theHtmlString = theHtmlString + "</style>" + Environment.NewLine;
            
                // The folder description is HTML-encoded, so characters such as "<" or "&" in
                // DESCRIZ_TXG show as text.
                theHtmlString = theHtmlString + "<h2>" + System.Net.WebUtility.HtmlEncode(this.DESCRIZ_TXG) + "</h2>" + Environment.NewLine;
                theHtmlString = theHtmlString + "<div id=\"indice\">" + Environment.NewLine;
                theHtmlString = theHtmlString + "<table>" + Environment.NewLine;
                                
                DataTable myDataTable = null;
                // Documents are listed in the row order returned by LISTDOCUMENTIFASCICOLOBYPOSIZ
                // for this folder's ID; a failed query aborts the page with false.
                if (!SqlServerDriver.ReadCustomTable(new DMS.Queries.LISTDOCUMENTIFASCICOLOBYPOSIZ
                {
                    INPUT_ID_FASCICOLO = { Value = this.ID_RGD }
                }, out myDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                string myFirstDocumentIndexPath = null;
                foreach (DataRow myDataRow in myDataTable.Rows)
                {
                    string myIDDOCUMENTO = myDataRow["ID_DOCUMENTO"].ToString().ToUpper();
                    // When INTESTAZIONE_DOCUMENTO is DBNull, the upper-cased document ID is used
                    // as the link text instead.
                    string myINTESTAZIONE_DOCUMENTO = myDataRow["INTESTAZIONE_DOCUMENTO"] != System.DBNull.Value ? myDataRow["INTESTAZIONE_DOCUMENTO"].ToString() : myDataRow["ID_DOCUMENTO"].ToString().ToUpper();
                    // Two forms of the same location: the Path.Combine form is used for the
                    // existence check on disk, while the forward-slash form goes into href values.
                    string myPathDocumento = System.IO.Path.Combine("DATA", myIDDOCUMENTO);
                    string myLinkHtmlDocumento = @"DATA/" + myIDDOCUMENTO;

                    theHtmlString = theHtmlString + "<tr>" + Environment.NewLine;
                    theHtmlString = theHtmlString + "<td>" + Environment.NewLine;

                    // target="_documento" matches the iframe name written below, so each link
                    // replaces the iframe content instead of the whole page.
                    theHtmlString = theHtmlString + "<a href=\"" + myLinkHtmlDocumento + "/index.html\" target=\"_documento\" >";
                    theHtmlString = theHtmlString + System.Net.WebUtility.HtmlEncode(myINTESTAZIONE_DOCUMENTO);
                    theHtmlString = theHtmlString + "</a>" + Environment.NewLine;


                    theHtmlString = theHtmlString + "</td>" + Environment.NewLine;
                    theHtmlString = theHtmlString + "</tr>" + Environment.NewLine;
           
                    //Compongo il primo documento da far vedere dopo in iframe
                    if (myFirstDocumentIndexPath == null)
                    {
                        // Only the first document whose exported folder contains index.html
                        // becomes the preview; rows whose folder or file is missing are skipped,
                        // and the search continues with the next row.
                        string myPathCompleto = System.IO.Path.Combine(theFolderPath, myPathDocumento);
                        if (System.IO.Directory.Exists(myPathCompleto))
                        {
                            if (System.IO.File.Exists(System.IO.Path.Combine(myPathCompleto, "index.html")))
                            {
                                myFirstDocumentIndexPath = System.IO.Path.Combine(myPathDocumento, "index.html");
                            }
                        }
                    }

                }

                theHtmlString = theHtmlString + "</table>" + Environment.NewLine;
                theHtmlString = theHtmlString + "</div>" + Environment.NewLine;

                // The initial src is set only when some exported document has an index.html;
                // otherwise the iframe is left empty until a link is clicked.
                if (myDataTable.Rows.Count > 0 && myFirstDocumentIndexPath != null)
                {
                    theHtmlString = theHtmlString + "<div id=\"documento\">" + Environment.NewLine;
                    theHtmlString = theHtmlString + "\t<iframe name=\"_documento\"";
                    theHtmlString = theHtmlString + "\tsrc=\"" + myFirstDocumentIndexPath + "\">";
                    theHtmlString = theHtmlString + "\t</iframe>";
                    theHtmlString = theHtmlString + "\t</div>" + Environment.NewLine;
                }
                else
                {
                    // Fallback pane with an empty iframe that still carries the _documento name,
                    // so the index links keep working.
                    theHtmlString = theHtmlString + "<div id=\"documento\">" + Environment.NewLine;
                    theHtmlString = theHtmlString + "\t<iframe name=\"_documento\"></iframe></div>" + Environment.NewLine;
                }
                      
                theHtmlString = theHtmlString + "</body>" + Environment.NewLine;
                theHtmlString = theHtmlString + "</html>" + Environment.NewLine;
                //***********

                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including the document query, returns false with a null HTML
                // string, and ExportTo then writes no index.html.
                theErrorMessage = new ErrorMessage(ex);
                theHtmlString = null;
                return false;
            }
        }

        #endregion

    }
}
