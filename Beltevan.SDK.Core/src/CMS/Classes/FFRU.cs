/*
 * Stores file-access firewall rules and decides whether a request may read a file.
 * ApplyRuleToRequest walks the cached rules in ascending position order, and the first enabled
 * rule whose site, file, SQL and user tests all match sets the pass or block outcome. If no rule
 * matches, the request is denied and a critical event is logged. The static cache is rebuilt at
 * most every five minutes from the rule rows plus their site rows (FFSI) and role rows (FFRR),
 * joined into comma-separated strings. Create and update refuse rules with both a field name and a
 * role, and delete removes the site rows first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Web;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Linq;
using System.Linq.Expressions;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;

using Taldaro.Logger.Core;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	[TableBinding("MDL_CMS_FFRU", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-FFRU")]
	public class FFRU : BoundEntity
	{
		[FieldBinding("SQL______TXX", null, true, true, "Regola SQL per selezione file")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("EN8376GD")]
		public string SQL_TXX;

		/// <summary>
		/// Field name to match, or "*" for any pointer that has a field name; it cannot be set
		/// together with RUOLO_TXC.
		/// </summary>
		[FieldBinding("CMPONOME_TXC", null, true, true, "Nome Campo della Scheda")]
		[FieldRuleString(1, 12, null, false, null)]
		[PartNumber("EN2376GD")]
		public string CMPONOME_TXC;

		/// <summary>
		/// Sheet name compared exactly with the record's sheet, or "*" to match any sheet.
		/// </summary>
		[FieldBinding("SCHDNOME_TXG", null, true, true, "Nome Scheda")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("EN1376GD")]
		public string SCHDNOME_TXG;

		/// <summary>
		/// Position sets the evaluation order, because the cache is sorted ascending on it and the
		/// first full match wins.
		/// </summary>
		[FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
		[FieldRuleNumeric("ING",0)]
		[PartNumber("EN7376GD")]
		public long POSIZION_ING;

		/// <summary>
		/// When the rule matches, true grants access and false denies it.
		/// </summary>
		[FieldBinding("PASS_____SNG", null, true, true, "Pass per la Regola")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("EN4376GD")]
		public bool PASS_SNG;

		/// <summary>
		/// Role to match against the pointer's role, or "*" for any pointer that has a role.
		/// </summary>
		[FieldBinding("RUOLO____TXC", null, true, true, "Ruolo Scheda")]
		[FieldRuleString(1, 4, null, false, null)]
		[PartNumber("EN3376GD")]
		public string RUOLO_TXC;

		[FieldBinding("SQLRUOLI_TXX", null, true, true, "Regola SQL per selezione ruoli")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("HN6376GD")]
		public string SQLRUOLI_TXX;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("GN1376GD")]
		public string NOME_TXG;

		/// <summary>
		/// Any logged-in user satisfies the rule, without a role check.
		/// </summary>
		[FieldBinding("EVERYONE_SNG", null, true, true, "Utenti con Login")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("EN6376GD")]
		public bool EVERYONE_SNG;

		/// <summary>
		/// True skips the site list check.
		/// </summary>
		[FieldBinding("ALLSITES_SNG", null, true, true, "Tutti i Siti Web")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("FN3376GD")]
		public bool ALLSITES_SNG;

		/// <summary>
		/// Matches every caller, with or without an account.
		/// </summary>
		[FieldBinding("ANONYMOU_SNG", null, true, true, "Utenti senza Login")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("EN5376GD")]
		public bool ANONYMOU_SNG;

		/// <summary>
		/// Disabled rules are skipped entirely.
		/// </summary>
		[FieldBinding("ABILITA__SNG", null, true, true, "Abilita")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("GN6376GD")]
		public bool ABILITA_SNG;

		// Contains cache of FFRU rules
		static List<FFRUDenorm> ourFFRUCache = new List<FFRUDenorm>();

		// Contains date in which cache was last read
		static DateTime ourFFRUCacheDate = new DateTime(1900, 1, 1);

		/// <summary>
		/// Example: position 10, pass, sheet "X", field "F" gives "10 - Regola: Pass - Nome Scheda:
		/// X (Nome Campo: F)". If both field and role were set, only the field would be shown.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
		{
			String aWhatToShow = null;
			if(PASS_SNG)
			{
				aWhatToShow = "Pass";
			}else
			{
				aWhatToShow = "Block";
			}

			theSummaryText = POSIZION_ING.ToString() + " - " + "Regola: " + aWhatToShow + " - "+"Nome Scheda: " + SCHDNOME_TXG;
			
			if(CMPONOME_TXC != null)
			{
				theSummaryText += " (Nome Campo: " + CMPONOME_TXC + ")";
			}else if (RUOLO_TXC != null)
			{
				theSummaryText += " (Ruolo: " + RUOLO_TXC + ")";
			}

			theErrorMessage = null;

			return true;
		}

		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Field name and role are mutually exclusive, so a rule matches either by field or
				// by role.
				if (CMPONOME_TXC != null && RUOLO_TXC != null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile valorizzare entrambi i campi 'RUOLO' e 'NOME CAMPO'");
					return false;
				}

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		protected override bool OnBeforeUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (CMPONOME_TXC != null && RUOLO_TXC != null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile valorizzare entrambi i campi 'RUOLO' e 'NOME CAMPO'");
					return false;
				}

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		protected override bool OnBeforeDelete(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Site links for this rule are deleted before the rule itself. A failure is raised
				// as an exception and returned as the error.
				FFSI aFFSI = new FFSI();
				if (!aFFSI.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDFFRU___UID"), out theErrorMessage))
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
		/// Returns false only on invalid input or an exception. A denial still returns true, with
		/// thePass set to false.
		/// </summary>
		public bool ApplyRuleToRequest(FPTR theFPTR, RECO theRECO, string theSiteId, string theAccountId, string theRoles, out bool thePass, out bool theRequiresAuthentication, out ErrorMessage theErrorMessage)
		{
			try
			{				
								
				// Validate
				if (theFPTR == null)
				{
					theErrorMessage = new ErrorMessage("Puntatore file non specificato");
					theRequiresAuthentication = false;
					thePass = false;
					return false;
				}
				if (theRECO == null)
				{
					theErrorMessage = new ErrorMessage("Master record non specificato");
					theRequiresAuthentication = false;
					thePass = false;
					return false;
				}
				if (theSiteId == null)
				{
					theErrorMessage = new ErrorMessage("Sito non specificato");
					theRequiresAuthentication = false;
					thePass = false;
					return false;
				}

				// Take firewall rules from cache
				List<FFRUDenorm> aFFRUDenorms = FFRUCache;

				// Apply rules
				theRequiresAuthentication = false;
				foreach (FFRUDenorm aFFRUDenorm in aFFRUDenorms)
				{
					if (aFFRUDenorm.ABILITA_SNG)
					{
						if (EvaluateSite(aFFRUDenorm, theSiteId))
						{
							if (EvaluateFile(aFFRUDenorm, theFPTR, theRECO))
							{
								if (EvaluateSql(aFFRUDenorm, theFPTR))
								{
									// This can become true on a rule that matches the file but
									// whose user test fails. It then stays true even if a later
									// rule decides the request.
									if (!aFFRUDenorm.ANONYMOU_SNG && theAccountId == null)
									{
										theRequiresAuthentication = true;
									}
									if (EvaluateUser(theFPTR, aFFRUDenorm, theAccountId, theRoles))
									{
										thePass = aFFRUDenorm.PASS_SNG;

										// A denial is logged only when the level is at least
										// Error, and a grant only when the level is exactly Debug.
										if (!thePass && Logger.LogLevel >= LogLevels.Error)
										{
											Logger.LogEvent(LogLevels.Error, "{74C5BB66-EBF3-445F-8F30-40C663760BD4}", 2001, "CMSFileFirewall", "Accesso al file negato dal firewall", new[] { "FileId=" + theFPTR.ID_RGD, "SiteId=" + theSiteId, "AccountId=" + (theAccountId == null ? "null" : theAccountId) });
										}
										if (thePass && Logger.LogLevel == LogLevels.Debug)
										{
											Logger.LogEvent(LogLevels.Debug, "{FDBB8D1F-AA5B-4813-AF45-E6D511A423D9}", 2002, "CMSFileFirewall", "Accesso al file concesso dal firewall", new[] { "FileId=" + theFPTR.ID_RGD, "SiteId=" + theSiteId, "AccountId=" + (theAccountId == null ? "null" : theAccountId) });
										}

										theErrorMessage = null;
										return true;
									}
								}
							}
						}
					}
				}

				thePass = false;

				// No rule matched, so this is logged unconditionally, whatever the log level.
				Logger.LogEvent(LogLevels.Critical, "{666845FE-749A-40B9-B5DA-C24CA005696A}", 2001, "CMSFileFirewall", "Accesso al file negato in quanto il firewall non risulta configurato", new[] { "FileId=" + theFPTR.ID_RGD, "SiteId=" + theSiteId, "AccountId=" + (theAccountId == null ? "null" : theAccountId) });

				theErrorMessage = null;
				return true;

			}
			catch (Exception ex)
			{
				// Any exception, including a failed SQL rule query, results in denial with an
				// error.
				thePass = false;
				theRequiresAuthentication = false;
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Static and shared by all instances. The first access always loads it, because the
		/// initial date is 1900.
		/// </summary>
		static List<FFRUDenorm> FFRUCache
		{
			get
			{
				// Re-read cache after five minutes
				if (DateTime.Now.Subtract(ourFFRUCacheDate).TotalMinutes > 5)
				{
					// The date is stamped before reading, so a failed read keeps the previous
					// cache until the next five-minute window. An empty cache means every
					// request falls through to denial.
					ourFFRUCacheDate = DateTime.Now;

					List<FFRUDenorm> aNewFFRUCache = new List<FFRUDenorm>();

					// A parent reference with null values reads every rule row.
					FFRU aFFRU = new FFRU();
					ErrorMessage anErrorMessage = null;

					DataTable aFFRUTable = new DataTable();
					if(!aFFRU.Read(new BoundEntity.ParentReference(null, null), aFFRUTable, out anErrorMessage))
					{
						throw new ErrorMessageException(anErrorMessage);
					}

					// Sorting on position here fixes the order in which ApplyRuleToRequest tests
					// the rules.
					foreach (DataRow aFFRURow in aFFRUTable.Select("", "POSIZION_ING"))
					{
						// The row is loaded into a plain FFRU as well, so it can serve as the
						// parent reference for reading the child rows.
						aFFRU = new FFRU();
						aFFRU.LoadFromDataRow(aFFRURow);

						FFRUDenorm aFFRUDenorm = new FFRUDenorm();
						aFFRUDenorm.LoadFromDataRow(aFFRURow);

						FFSI aFFSI = new FFSI();
						DataTable aFFSITable = new DataTable();
						if (!aFFSI.Read(new BoundEntity.ParentReference(aFFRU, "IDFFRU___UID"), aFFSITable, out anErrorMessage))
						{
							throw new ErrorMessageException(anErrorMessage);
						}

						FFRR aFFRR = new FFRR();
						DataTable aFFRRTable = new DataTable();
						if (!aFFRR.Read(new BoundEntity.ParentReference(aFFRU, "IDFFRU___UID"), aFFRRTable, out anErrorMessage))
						{
							throw new ErrorMessageException(anErrorMessage);
						}

						// Site ids are joined into one comma-separated string, for example "a,b",
						// and EvaluateSite later splits it and compares each id.
						aFFRUDenorm.SITES = "";
						foreach (DataRow aFFSIRow in aFFSITable.Rows)
						{
							aFFRUDenorm.SITES += (aFFRUDenorm.SITES != "" ? "," : "") + aFFSIRow["IDSITW___UID"].ToString();
						}

						aFFRUDenorm.ROLES = "";
						foreach (DataRow aFFSIRow in aFFRRTable.Rows)
						{
							aFFRUDenorm.ROLES += (aFFRUDenorm.ROLES != "" ? "," : "") + aFFSIRow["IDRUOLO__UID"].ToString();
						}

						aNewFFRUCache.Add(aFFRUDenorm);
					}

					// The new list replaces the old one in a single assignment, so callers already
					// iterating the old list are not affected.
					ourFFRUCache = aNewFFRUCache;
				}

				return ourFFRUCache;
			}
		}

		static bool EvaluateSite(FFRUDenorm theFFRU, string theSiteId)
		{
			if (theFFRU.ALLSITES_SNG)
			{
				return true;
			}

			// This is a case-insensitive exact match against each listed site id.
			if (theFFRU.SITES.ToLower().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Contains(theSiteId.ToLower()))
			{
				return true;
			}

			return false;
		}
		/// <summary>
		/// A caller with no account fails every non-anonymous rule. A logged-in caller passes on
		/// EVERYONE_SNG, or else needs a non-empty comma-separated role list.
		/// </summary>
		static bool EvaluateUser(FPTR theFPTR, FFRUDenorm theFFRU, string theAccountId, string theRoles)
		{
			if (theFFRU.ANONYMOU_SNG)
			{
				return true;
			}

			if (!theFFRU.ANONYMOU_SNG && theAccountId != null && theFFRU.EVERYONE_SNG)
			{
				return true;
			}

			if (!theFFRU.ANONYMOU_SNG && theAccountId != null && !theFFRU.EVERYONE_SNG && theRoles != null && theRoles != "")
			{
				foreach (string aRole in theRoles.Split(','))
				{
					// Exact case-insensitive match against each role id in the joined role list,
					// as in EvaluateSite.
					if (theFFRU.ROLES.ToLower().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Contains(aRole.ToLower()))
					{
						return true;
					}
				}

				if (theFFRU.SQLRUOLI_TXX != null)
				{
					List<SqlParameter> aSqlParameters = new List<SqlParameter>();
					aSqlParameters.Add(new SqlParameter("@ID", theFPTR.ID_RGD));

					ErrorMessage anErrorMessage = null;
					DataTable aResultTable = new DataTable();
					if (!SqlServerDriver.ReadCustomTable(theFFRU.SQLRUOLI_TXX, aSqlParameters, out aResultTable, out anErrorMessage))
					{
						throw new ErrorMessageException(anErrorMessage);
					}
					// Renaming the first column lets the filter below refer to it as "id" whatever
					// the query names it.
					aResultTable.Columns[0].ColumnName = "id";

					foreach (string aRole in theRoles.Split(','))
					{
						// Quotes are doubled so the role id stays a single literal in the filter
						// expression. Each role needs exactly one matching row.
						if (aResultTable.Select("id='"+aRole.ToLower().Replace("'", "''")+"'").Length == 1)
						{
							return true;
						}
					}
				}
			}

			return false;
		}
		/// <summary>
		/// The first test that matches wins. Example: rule sheet "A" with field "F", record sheet
		/// "A" and pointer field "F" match on the field-equality test. A "*" sheet with a "*" role
		/// matches any pointer that has a role.
		/// </summary>
		static bool EvaluateFile(FFRU theFFRU, FPTR theFPTR, RECO theRECO)
		{
			if (theFFRU.SCHDNOME_TXG == "*" && theFFRU.CMPONOME_TXC == "*" && theFPTR.CMPONOME_TXC != null)
			{
				return true;
			}
			if (theFFRU.SCHDNOME_TXG == "*" && theFFRU.RUOLO_TXC == "*" && theFPTR.RUOLO_TXC != null)
			{
				return true;
			}
			if (theFFRU.SCHDNOME_TXG == theRECO.SCHDNOME_TXG && theFFRU.CMPONOME_TXC == "*" && theFPTR.CMPONOME_TXC != null)
			{
				return true;
			}
			if (theFFRU.SCHDNOME_TXG == theRECO.SCHDNOME_TXG && theFFRU.RUOLO_TXC == "*" && theFPTR.RUOLO_TXC != null)
			{
				return true;
			}
			if (theFFRU.SCHDNOME_TXG == theRECO.SCHDNOME_TXG && theFFRU.CMPONOME_TXC != null && theFPTR.CMPONOME_TXC != null && theFFRU.CMPONOME_TXC == theFPTR.CMPONOME_TXC)
			{
				return true;
			}
			if (theFFRU.SCHDNOME_TXG == theRECO.SCHDNOME_TXG && theFFRU.RUOLO_TXC != null && theFPTR.RUOLO_TXC != null && theFFRU.RUOLO_TXC == theFPTR.RUOLO_TXC)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// No query means no extra restriction. Zero rows or more than one row means no match, and
		/// a query failure throws.
		/// </summary>
		static bool EvaluateSql(FFRU theFFRU, FPTR theFPTR)
		{
			if (theFFRU.SQL_TXX == null)
			{
				return true;
			}

			ErrorMessage anErrorMessage = null;
			DataTable aResultTable = new DataTable();

			List<SqlParameter> aSqlParameters = new List<SqlParameter>();
			aSqlParameters.Add(new SqlParameter("@ID", theFPTR.ID_RGD));

			if (!SqlServerDriver.ReadCustomTable(theFFRU.SQL_TXX, aSqlParameters, out aResultTable, out anErrorMessage))
			{
				throw new ErrorMessageException(anErrorMessage);
			}

			if (aResultTable.Rows.Count == 1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Adds the site and role ids joined by commas, for example "a,b", built when the cache is
		/// filled.
		/// </summary>
		class FFRUDenorm : FFRU
		{
			public String SITES;
			public String ROLES;
		}
	}
}
