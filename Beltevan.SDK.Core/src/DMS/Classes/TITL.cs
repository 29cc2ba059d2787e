/*
 * Maps the SYS_DMS_TITL table to an entity whose rows form a tree through REFTITID_UID. Each row
 * stores a backslash-separated path of its ancestors' codes (PERCORSO_TXG) and a level
 * (LIVELLO_ING). The create, update and delete hooks keep that tree consistent inside the caller's
 * SqlTransaction. OnBeforeCreate derives the path and level from the parent. OnAfterCreate and
 * OnAfterDelete recompute the parent's RAMO_SNG/FOGLIA_SNG flags through SetRamoFogliaTitolo,
 * OnAfterUpdate rewrites the direct children's paths, and OnBeforeDelete removes child TITL, FASC
 * and TICL rows first. APIList builds a parameterised SQL listing, and the remaining helpers walk
 * up the parent chain to inherit settings.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.API;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Queries;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
	/// <summary>
	/// The public fields map to columns through FieldBinding, but the column names keep extra
	/// underscores that the field names drop (CODICE___TXG versus CODICE_TXG), so the raw SQL in
	/// this class must use the column spelling.
	/// </summary>
	[TableBinding("SYS_DMS_TITL", false, true, false)]
	[ModelNumber("MSTSYS-PRJ-ERP-DMS-TITL")]
	public class TITL : BoundEntity
	{
		#region Model

		/// <summary>
		/// Holds the parent row's ID_RGD and stays null for a root row; OnBeforeCreate fills it
		/// from OwnerEntity when only that is given.
		/// </summary>
		[FieldBinding("REFTITID_UID", null, false, false, "Id Titolo Padre")]
		[FieldRuleString("UID", false)]
        [ParentBinding(typeof(TITL))]
		[PartNumber("ON2366ID")]
		public string REFTITID_UID;

		[FieldBinding("CODICE___TXG", null, true, true, "Codice")]
		[FieldRuleString("TXG", true)]
		[PartNumber("NN4366ID")]
		public string CODICE_TXG;

		[FieldBinding("ETIDOCUM_TXX", null, true, true, "Modello di Etichetta Documento")]
		[FieldRuleString("TXX", false)]
		[PartNumber("NN3366LD")]
		public string ETIDOCUM_TXX;

		/// <summary>
		/// Path of the ancestors' codes, not including this row's own code: a root row has "\", a
		/// child of root A has "\A", and a child of that child B has "\A\B".
		/// </summary>
		[FieldBinding("PERCORSO_TXG", null, true, false, "Percorso del Titolo")]
		[FieldRuleString("TXG", true)]
		[PartNumber("NN9366ID")]
		public string PERCORSO_TXG;

		[FieldBinding("ETIFASC__TXX", null, true, true, "Modello di Etichetta Fascicolo")]
		[FieldRuleString("TXX", false)]
		[PartNumber("NN2366LD")]
		public string ETIFASC_TXX;

		/// <summary>
		/// Root rows get 1 and every child gets its parent's value plus 1 in OnBeforeCreate;
		/// OnAfterUpdate does not change children's levels.
		/// </summary>
		[FieldBinding("LIVELLO__ING", null, true, false, "Livello")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("NN7366ID")]
		public long LIVELLO_ING;

		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
		[FieldRuleDate("DTR", true)]
		[PartNumber("ON1366ID")]
		public DateTime? REGDATA_DTR;

		/// <summary>
		/// Set by SetRamoFogliaTitolo when the row has FASC rows and no child TITL rows; while it
		/// is true, OnBeforeCreate refuses new child rows under this one.
		/// </summary>
		[FieldBinding("FOGLIA___SNG", null, true, false, "Titolo Foglia")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("NN5366ID")]
		public bool FOGLIA_SNG;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true)]
		[PartNumber("NN8366ID")]
		public string NOME_TXG;

		/// <summary>
		/// Set by SetRamoFogliaTitolo when the row has child TITL rows and no FASC rows;
		/// OnAfterUpdate and OnBeforeDelete use it to decide whether to visit the child TITL rows.
		/// </summary>
		[FieldBinding("RAMO_____SNG", null, true, false, "Titolo Ramo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("ON0366ID")]
		public bool RAMO_SNG;
		#endregion

		#region APIList
		/// <summary>
		/// One row of the APIList result: deep carries LIVELLO_ING and path carries PERCORSO_TXG,
		/// so a heading's full path is path plus its own code.
		/// </summary>
		[Serializable]
		public class heading
		{
			public string code { get; set; }
			public string name { get; set; }
			public string path { get; set; }
			public int deep { get; set; }
			public bool isLeaf { get; set; }
		}

		/// <summary>
		/// APIList reads path, deep, orderByName, onlyContainsDocuments, onlyContainsFolders and
		/// statusCode from this input.
		/// </summary>
		[Serializable]
		public class listInputParams
		{
			public string path { get; set; }
			public int deep { get; set; }
			public bool orderByName { get; set; }
			public bool onlyContainsDocuments { get; set; }
			public bool onlyContainsFolders { get; set; }
			public string passTroughCode { get; set; }
			public FASC.listInputParams folderListInputParams { get; set; }
			public string statusCode { get; set; }
		}

		[Serializable]
		public class listOutput
		{
			public List<heading> headings { get; set; }
		}

		/// <summary>
		/// Builds the joins, the WHERE conditions and the GROUP BY as separate strings and
		/// assembles them in SQL order: SELECT/FROM, joins, WHERE, GROUP BY, ORDER BY. Caller
		/// values reach the query only as SqlParameters. A general exception becomes a false result
		/// with an error message.
		/// </summary>
		public bool APIList(APIRequestContext theAPIRequestContext, listInputParams theListInputParams, out listOutput theListOutput, out ErrorMessage theErrorMessage)
		{
			try
			{
				theListOutput = new listOutput();
				theListOutput.headings = new List<heading>();

				DataTable myDataTableHeadings = new DataTable();

				List<SqlParameter> myQueryParameter = new List<SqlParameter>();
				string myQueryFilter = "";
				// Appending a backslash to both sides makes the match stop at a segment boundary:
				// for @HEADINGPATH "\A", a row path of "\A\B" becomes "\A\B\" and matches "\A\%",
				// but "\AB\" does not. The heading named by the path is not returned itself,
				// because its own PERCORSO_TXG does not contain its own code.
				if ((theListInputParams.path != null) && (theListInputParams.path != "") && (theListInputParams.path != @"\"))
				{
					myQueryParameter.Add(new SqlParameter("@HEADINGPATH", theListInputParams.path));
					myQueryFilter += @"SYS_DMS_TITL.PERCORSO_TXG + '\' like @HEADINGPATH + '\%'";
				}

				// Without a path, deep caps the absolute level. With a path, the subquery rebuilds
				// each row's full path to find the level of the named heading. For root A, "\" +
				// "\" collapses to "\" and gives "\A" at level 1, so deep 1 keeps rows at level 2.
				// The subquery reuses @HEADINGPATH, which was added under the same path condition
				// above.
				if (theListInputParams.deep > 0)
				{
					myQueryParameter.Add(new SqlParameter("@HEADINGDEEP", theListInputParams.deep));
					myQueryFilter += (myQueryFilter == "") ? "" : " AND ";
					if ((theListInputParams.path == null) || (theListInputParams.path == "") || (theListInputParams.path == @"\"))
					{
                        myQueryFilter += @"SYS_DMS_TITL.LIVELLO__ING <= @HEADINGDEEP";
					}
					else
					{
                        myQueryFilter += @"SYS_DMS_TITL.LIVELLO__ING - (SELECT ";
                        myQueryFilter += @"SYS_DMS_TITL.LIVELLO__ING ";
                        myQueryFilter += @"FROM SYS_DMS_TITL ";
                        myQueryFilter += @"WHERE REPLACE(SYS_DMS_TITL.PERCORSO_TXG + '\', '\\', '\') + SYS_DMS_TITL.CODICE___TXG = @HEADINGPATH) <= @HEADINGDEEP";
					}
				}

				// The alias SYS_WKF_STTO_TITL exists only through the joins added under the same
				// statusCode test further down, so the two blocks must change together.
				if ((theListInputParams.statusCode != null) && (theListInputParams.statusCode != ""))
				{
					myQueryParameter.Add(new SqlParameter("@STATUSCODE", theListInputParams.statusCode));
					myQueryFilter += (myQueryFilter == "") ? "" : " AND ";
					myQueryFilter += @"SYS_WKF_STTO_TITL.CODICE___TXC = @STATUSCODE";
				}

				// The inner joins below are one-to-many, so one heading can come back once per
				// FASC or document row. Grouping on exactly the selected columns collapses those
				// duplicates, so this list must match the SELECT list.
				string group = "";
				if (theListInputParams.onlyContainsFolders || theListInputParams.onlyContainsDocuments)
				{
					group += " GROUP BY";
					group += " SYS_DMS_TITL.CODICE___TXG,";
                    group += " SYS_DMS_TITL.NOME_____TXG,";
                    group += " SYS_DMS_TITL.LIVELLO__ING,";
                    group += " SYS_DMS_TITL.FOGLIA___SNG,";
                    group += " SYS_DMS_TITL.PERCORSO_TXG";
					
					myQueryFilter += myQueryFilter == "" ? "" : " AND ";
					// Folder-only filtering comes from the inner join alone. Documents also
					// require an active class and a current stage named 'PUBBLICATO'.
					if (theListInputParams.onlyContainsDocuments)
					{
                        myQueryFilter += " SYS_DMS_CLDC.ATTIVA___SNG = 1";								
						myQueryFilter += " AND";
                        myQueryFilter += " SYS_DMS_STTO.NOME_____TXG = 'PUBBLICATO'";
                    }
                }

				// The WHERE keyword is prefixed once, and only when at least one condition was
				// built.
				if (myQueryFilter != "")
				{
					myQueryFilter = " WHERE " + myQueryFilter;
				}

				string mySqlQuery = "";
				mySqlQuery += "SELECT";
                mySqlQuery += " SYS_DMS_TITL.CODICE___TXG AS HEADINGCODE,";
                mySqlQuery += " SYS_DMS_TITL.NOME_____TXG AS HEADINGNAME,";
                mySqlQuery += " SYS_DMS_TITL.LIVELLO__ING AS HEADINGDEEP,";
                mySqlQuery += " SYS_DMS_TITL.FOGLIA___SNG AS HEADINGISLEAF,";
                mySqlQuery += " SYS_DMS_TITL.PERCORSO_TXG AS HEADINGPATH";
                mySqlQuery += " FROM";
                mySqlQuery += " SYS_DMS_TITL";
                // The join to SYS_DMS_FASC alone keeps only headings that have at least one FASC
                // row. For documents, the chain continues through FADO and GSDC to the class
                // (CLDC) and, through STCL, to STTO, whose columns the WHERE conditions test.
                if (theListInputParams.onlyContainsFolders || theListInputParams.onlyContainsDocuments)
				{
					mySqlQuery += " INNER JOIN";
					mySqlQuery += " SYS_DMS_FASC ON SYS_DMS_FASC.IDTITOLO_UID = SYS_DMS_TITL.ID_______RGD";
					if (theListInputParams.onlyContainsDocuments)
					{
						mySqlQuery += " INNER JOIN";
						mySqlQuery += " SYS_DMS_FADO ON SYS_DMS_FASC.ID_______RGD = SYS_DMS_FADO.IDFASCIC_UID";
						mySqlQuery += " INNER JOIN";
						mySqlQuery += " SYS_DMS_GSDC ON SYS_DMS_FADO.IDDOCUM__UID = SYS_DMS_GSDC.ID_______RGD";
						mySqlQuery += " INNER JOIN";
						mySqlQuery += " SYS_DMS_CLDC ON SYS_DMS_GSDC.IDCLADOC_UID = SYS_DMS_CLDC.ID_______RGD";
                        mySqlQuery += " INNER JOIN";
                        mySqlQuery += " SYS_DMS_STCL ON SYS_DMS_GSDC.IDULTSTA_UID = SYS_DMS_STCL.ID_______RGD";
                        mySqlQuery += " INNER JOIN";
                        mySqlQuery += " SYS_DMS_STTO ON SYS_DMS_STCL.IDSTAGEN_UID  = SYS_DMS_STTO.ID_______RGD";
                    }
				}

				// Links each heading's ID_______RGD to its SYS_SEC_RECO row and from there to the
				// SYS_WKF_STTO row referenced by IDSTTOUL_UID, whose CODICE___TXC the status
				// filter compares.
				if ((theListInputParams.statusCode != null) && (theListInputParams.statusCode != ""))
				{
					mySqlQuery += " INNER JOIN";
					mySqlQuery += " SYS_SEC_RECO SYS_SEC_RECO_TITL ON SYS_DMS_TITL.ID_______RGD = SYS_SEC_RECO_TITL.ID_______RGD";
					mySqlQuery += " INNER JOIN";
					mySqlQuery += " SYS_WKF_STTO SYS_WKF_STTO_TITL ON SYS_SEC_RECO_TITL.IDSTTOUL_UID = SYS_WKF_STTO_TITL.ID_______RGD";
				}

				mySqlQuery += myQueryFilter;
				mySqlQuery += group;

				// Level always sorts first, so shallower headings come before deeper ones; name
				// and code then serve as primary and tie-breaker in the order orderByName selects.
				mySqlQuery += " ORDER BY";
                mySqlQuery += " SYS_DMS_TITL.LIVELLO__ING,";
                if (theListInputParams.orderByName)
				{
                    mySqlQuery += " SYS_DMS_TITL.NOME_____TXG,";
                    mySqlQuery += " SYS_DMS_TITL.CODICE___TXG";				
				}
				else
				{
                    mySqlQuery += " SYS_DMS_TITL.CODICE___TXG,";
                    mySqlQuery += " SYS_DMS_TITL.NOME_____TXG";
                }

				if (!SqlServerDriver.ReadCustomTable(mySqlQuery, myQueryParameter, out myDataTableHeadings, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				foreach (DataRow eachRow in myDataTableHeadings.Rows)
				{
					// The level column is narrowed to int for deep, and the flag column is
					// converted to bool for isLeaf.
					theListOutput.headings.Add(new heading { code = eachRow["HEADINGCODE"].ToString(), name = eachRow["HEADINGNAME"].ToString(), deep = Convert.ToInt32(eachRow["HEADINGDEEP"]), isLeaf = Convert.ToBoolean(eachRow["HEADINGISLEAF"]), path = eachRow["HEADINGPATH"].ToString() });
				}

				return true;
			}
			catch (APIExceptionBase myEx)
			{
				// API exceptions propagate to the caller instead of being turned into a false
				// result like other exceptions below.
				throw myEx;
			}
			catch (Exception myEx)
			{
				// On failure the output is null, not a partly filled list.
				theErrorMessage = new ErrorMessage(myEx);
				theListOutput = null;

				return false;
			}
		}
	#endregion
	
		/// <summary>
		/// Builds the text from the in-memory fields without reading the database: NOME_TXG
		/// "Contratti" and CODICE_TXG "C01" give "Contratti (Codice: C01)".
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				theSummaryText = NOME_TXG + " (Codice: " + CODICE_TXG + ")"; 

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
		/// Derives REFTITID_UID, PERCORSO_TXG and LIVELLO_ING before the base create runs. The
		/// parent comes from the database when REFTITID_UID is set, otherwise from OwnerEntity when
		/// that is a TITL. A parent flagged FOGLIA_SNG stops the create with an error result.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// An explicit REFTITID_UID takes precedence over OwnerEntity; the parent is read
				// inside the same transaction, so uncommitted changes are visible.
				if (REFTITID_UID != null || OwnerEntity is TITL)
				{
					TITL parentTITL = new TITL();
					if (REFTITID_UID != null)
					{
						parentTITL.ID_RGD = REFTITID_UID;
						if (!parentTITL.Read(theSqlTransaction, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
					} else if (OwnerEntity is TITL)
                    {
						parentTITL = (TITL) OwnerEntity;
                    }

					if (!parentTITL.FOGLIA_SNG)
					{
						// When the parent came from OwnerEntity, this stores the link so later
						// hooks and SetRamoFogliaTitolo can find the parent.
						REFTITID_UID = parentTITL.ID_RGD;
						string percorsoPadreEffettivo = parentTITL.PERCORSO_TXG;
						// The root path is special-cased to avoid a doubled separator: a parent at
						// root with code "A" gives "\A", not "\\A"; otherwise parent path "\A"
						// with code "B" gives "\A\B".
						if (percorsoPadreEffettivo == @"\")
						{
							PERCORSO_TXG = percorsoPadreEffettivo + parentTITL.CODICE_TXG;
						}
						else
						{
							PERCORSO_TXG = percorsoPadreEffettivo + @"\" + parentTITL.CODICE_TXG;
						}
					}
					else
					{
						theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare un nuovo Titolo perché sono già presenti dei fascicoli.");
						return false;
					}
					LIVELLO_ING = parentTITL.LIVELLO_ING + 1;
				}
				else if ((PERCORSO_TXG == null) || (PERCORSO_TXG == ""))
				{
					PERCORSO_TXG = @"\";
					LIVELLO_ING = 1;
				}

				// The base hook runs last so that it sees the derived path, level and parent link.
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception myEx)
			{
				theErrorMessage = new ErrorMessage(myEx);
				return false;
			}
		}

		/// <summary>
		/// The new row changes its parent's child count, so the parent is re-read and its flags are
		/// recomputed. A parent with no children and no FASC rows gets RAMO_SNG true after its
		/// first child.
		/// </summary>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (REFTITID_UID != null)
				{
					TITL parentTITLCheck = new TITL();
					parentTITLCheck.ID_RGD = REFTITID_UID;
					if (!parentTITLCheck.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (!TITL.SetRamoFogliaTitolo(parentTITLCheck, theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Pushes this row's current path and code down one level. When RAMO_SNG is set, each
		/// direct child TITL gets this row's PERCORSO_TXG plus its CODICE_TXG; when FOGLIA_SNG is
		/// set, each FASC row gets the same value. The same titlTmp or fascTmp instance is reloaded
		/// from each row before its Update.
		/// </summary>
		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (RAMO_SNG)
                {
                    TITL titlTmp = new TITL();
                    DataTable titlTable = new DataTable();
                    if (!titlTmp.Read(new ParentReference(this, "REFTITID_UID"), titlTable, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    
                    if (titlTable.Rows.Count > 0)
                    {
                        foreach (DataRow child in titlTable.Rows)
                        {
                            titlTmp.LoadFromDataRow(child);
                            var percorsoPadreEffettivo = PERCORSO_TXG;
                            // Uses the same root special case as OnBeforeCreate, so the stored
                            // children's paths match what a fresh create would produce.
                            if (percorsoPadreEffettivo == @"\")
                            {
                                titlTmp.PERCORSO_TXG = percorsoPadreEffettivo + CODICE_TXG;
                            }
                            else
                            {
                                titlTmp.PERCORSO_TXG = percorsoPadreEffettivo + @"\" + CODICE_TXG;
                            }

                            if (titlTmp.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                }
                // Applies the same path rule to FASC rows linked through IDTITOLO_UID.
                if (FOGLIA_SNG)
                {
                    FASC fascTmp = new FASC();
                    DataTable fascTable = new DataTable();
                    if (!fascTmp.Read(new ParentReference(this, "IDTITOLO_UID"), fascTable, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (fascTable.Rows.Count > 0)
                    {
                        foreach (DataRow child in fascTable.Rows)
                        {
                            fascTmp.LoadFromDataRow(child);
                            var percorsoPadreEffettivo = PERCORSO_TXG;
                            if (percorsoPadreEffettivo == @"\")
                            {
                                fascTmp.PERCORSO_TXG = percorsoPadreEffettivo + CODICE_TXG;
                            }
                            else
                            {
                                fascTmp.PERCORSO_TXG = percorsoPadreEffettivo + @"\" + CODICE_TXG;
                            }

                            if (fascTmp.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                }
                theErrorMessage = null;
                return true;
            }
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Removes dependent rows before this one is deleted: child TITL rows (through their own
		/// Delete), then FASC rows, then the TICL rows linked by IDTITOLO_UID. Any failure throws
		/// and the hook returns false, so the base delete is not reached.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (RAMO_SNG)
				{
					DataTable titlTable = new DataTable();
					TITL titlTmp = new TITL();
					if (!titlTmp.Read(new ParentReference(this, "REFTITID_UID"), titlTable, theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					
					if (titlTable.Rows.Count > 0)
					{
						foreach (DataRow child in titlTable.Rows)
						{
							titlTmp.LoadFromDataRow(child);
							if (!titlTmp.Delete(theSqlTransaction, null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
						}
					}
				}
				if (FOGLIA_SNG)
				{
					DataTable fascTable = null;
					// FASC rows come from the GETFASCICOLIORDERDESC query and are deleted in the
					// order it returns. Each row is read in full before its Delete so the entity
					// is populated.
					if (!SqlServerDriver.ReadCustomTable(new GETFASCICOLIORDERDESC() { INPUT_ID_TITOLO = { Value = ID_RGD } }, theSqlTransaction, out fascTable, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					if (fascTable.Rows.Count > 0)
                    {
						foreach (DataRow child in fascTable.Rows)
						{
							var fascId = child["ID_______RGD"].ToString();
							FASC fascTmp = new FASC() { ID_RGD = fascId };
							if (!fascTmp.Read(theSqlTransaction, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							if (!fascTmp.Delete(theSqlTransaction, null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
						}
					}
				}
				// TICL rows are removed in one call by parent reference rather than row by row.
				TICL ticlTmp = new TICL();
				if (!ticlTmp.Delete(theSqlTransaction, new ParentReference(this, "IDTITOLO_UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}


		/// <summary>
		/// After this row is gone, the parent is re-read and its flags are recomputed. Removing its
		/// last child TITL, with no FASC rows, leaves both RAMO_SNG and FOGLIA_SNG false.
		/// </summary>
		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{

				if (REFTITID_UID != null)
				{
					var parentTITLLocalVar = new TITL() { ID_RGD = REFTITID_UID };
					if (!parentTITLLocalVar.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (!TITL.SetRamoFogliaTitolo(parentTITLLocalVar, theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Counts child TITL rows and FASC rows of theTitolo and derives the flags: neither gives
		/// both false, TITL only gives RAMO_SNG, and FASC only gives FOGLIA_SNG. When both kinds
		/// exist, no branch matches and both flags stay false.
		/// </summary>
		static public bool SetRamoFogliaTitolo(TITL theTitolo, SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable titlTable = new DataTable();
				TITL titlTmp = new TITL();

				if (!titlTmp.Read(new ParentReference(theTitolo, "REFTITID_UID"), titlTable, theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				DataTable fascTable = new DataTable();
				FASC fascTmp = new FASC();
				theErrorMessage = null;

				if (!fascTmp.Read(new ParentReference(theTitolo, "IDTITOLO_UID"), fascTable, theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				bool isRamo = false;
				bool isFoglia = false;
				if ((titlTable.Rows.Count == 0) && (fascTable.Rows.Count == 0))
				{
					isRamo = false;
					isFoglia = false;
				}
				if ((titlTable.Rows.Count > 0) && (fascTable.Rows.Count == 0))
				{
					isRamo = true;
					isFoglia = false;
				}
				if ((titlTable.Rows.Count == 0) && (fascTable.Rows.Count > 0))
				{
					isRamo = false;
					isFoglia = true;
				}

				// Writes only when a flag changed, then re-reads so the caller's instance holds
				// the stored state. The passed instance is modified in place.
				if ((theTitolo.FOGLIA_SNG != isFoglia) || (theTitolo.RAMO_SNG != isRamo))
				{
					theTitolo.FOGLIA_SNG = isFoglia;
					theTitolo.RAMO_SNG = isRamo;
					if (theTitolo.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					if (!theTitolo.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Returns the CLDC rows referenced by this row's TICL rows. When this row has none, it
		/// inherits the list of the nearest ancestor that has any, recursing up REFTITID_UID. A
		/// root row with no TICL rows yields an empty list.
		/// </summary>
		public bool GetClassiDocumentaliAmmesse(SqlTransaction theSqlTransaction, out List<CLDC> theListClassiDocumentaliAmmesse, out ErrorMessage theErrorMessage)
		{
			try
			{
				theListClassiDocumentaliAmmesse = new List<CLDC>();
				TICL ticl = new TICL();
				DataTable listTICL = new DataTable();
				if (!ticl.Read(new ParentReference(this, "IDTITOLO_UID"), listTICL, theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				if (listTICL.Rows.Count > 0)
				{
					foreach (DataRow child in listTICL.Rows)
					{
						ticl = new TICL();
						ticl.LoadFromDataRow(child);
						CLDC cldc = new CLDC();

						// Each TICL row's IDCLDC_UID is read into a full CLDC inside the same
						// transaction; a missing or failing read aborts the whole list.
						cldc.ID_RGD = ticl.IDCLDC_UID;
						if (!cldc.Read(theSqlTransaction, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						theListClassiDocumentaliAmmesse.Add(cldc);
					}
				}
				else
				{
					if (REFTITID_UID != null)
					{
						var parentTITL = new TITL() { ID_RGD = REFTITID_UID };
						if (!parentTITL.Read(theSqlTransaction, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						if(!parentTITL.GetClassiDocumentaliAmmesse(theSqlTransaction, out theListClassiDocumentaliAmmesse, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theListClassiDocumentaliAmmesse = null;
				return false;
			}
		}
		/// <summary>
		/// Runs LISTTITOLIPADRE with this row's ID_RGD and loads every returned row into a new TITL
		/// in the order the query returns. No SqlTransaction is passed to this read.
		/// </summary>
		public bool GetTitoliPadre(out List<TITL> theTitoliPadri, out ErrorMessage theErrorMessage)
		{
			try
			{
				theTitoliPadri = new List<TITL>();
				DataTable theDataTable = null;
				if (!SqlServerDriver.ReadCustomTable(new LISTTITOLIPADRE() { INPUT_ID = { Value = ID_RGD } }, out theDataTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				foreach (DataRow item in theDataTable.Rows)
				{
					TITL titolo = new TITL();
					titolo.LoadFromDataRow(item);
					theTitoliPadri.Add(titolo);
				}
				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theTitoliPadri = null;
				return false;
			}
		}

		/// <summary>
		/// Returns this row's ETIFASC_TXX when it is non-empty, otherwise the value inherited from
		/// the nearest ancestor that has one. The root falls back to "". Each step up performs a
		/// read without a transaction.
		/// </summary>
		public string GetCampoEtichettaFascicolo()
		{
			if (ETIFASC_TXX != null && ETIFASC_TXX!= "")
			{
				return ETIFASC_TXX;
			}
			else if (REFTITID_UID != null)
			{
				ErrorMessage theErrorMessage = null;
				var parentTITL = new TITL() { ID_RGD = REFTITID_UID };
				parentTITL.Read(out theErrorMessage);
				return parentTITL.GetCampoEtichettaFascicolo();
			}
			return "";
		}

		/// <summary>
		/// Same inheritance as GetCampoEtichettaFascicolo for ETIDOCUM_TXX, except that a failed
		/// parent read throws ErrorMessageException out of this method, which has no catch.
		/// </summary>
		public string GetCampoEtichettaDocumento()
		{
            if (ETIDOCUM_TXX != null && ETIDOCUM_TXX != "")
			{
                return ETIDOCUM_TXX;
            }
			else if (REFTITID_UID != null)
			{
				ErrorMessage theErrorMessage = null;
				var parentTITL = new TITL() { ID_RGD = REFTITID_UID };
				if (!parentTITL.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				return parentTITL.GetCampoEtichettaDocumento();
			}
			return "";
		}

		/// <summary>
		/// Viene ricercato per più campi
		/// </summary>
		static public bool Find(string thePercorso, string theCodice, out List<TITL> theTITLs, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable theDataTable = null;
				// A null code is sent as DBNull so the query parameter carries SQL NULL; the path
				// is passed as given.
				if (!SqlServerDriver.ReadCustomTable(new FINDTITL() { INPUT_PERCORSO_TXG = { Value = thePercorso }, INPUT_CODICE___TXG = { Value = theCodice == null ? (object) DBNull.Value : (object) theCodice  } }, out theDataTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				theTITLs = new List<TITL>();
				foreach (DataRow item in theDataTable.Rows)
				{
					TITL titolo = new TITL();
					titolo.LoadFromDataRow(item);
					theTITLs.Add(titolo);
				}
				return true;

			}
			catch (Exception ex)
			{
				// On failure the list is null, not empty, so callers must check the return value
				// before using it.
				theTITLs = null;
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

	}
}
