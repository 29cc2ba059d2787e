/*
 * Stores document firewall rules and decides whether a document request is let through.
 * TELNEREX_ApplyRulesToRequest walks a static cache of FDRUDenorm rules, rebuilt under a lock when
 * older than five minutes, each carrying its FDSI site ids, FDRR role ids and CLDC class code. The
 * first enabled rule passing the site, document-reference, SQL and user checks decides through
 * PASS_SNG; if none does, the request is denied. Deleting a rule first deletes its FDSI rows in
 * the same transaction.
 */
using Taldaro.Logger.Core;

using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;



using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;




namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-FDRU")]
	[TableBinding("MDL_CMS_FDRU", false, true, false)]
	public class FDRU : BoundEntity
	{
		// Id Classe Documentale DMS
		[PartNumber("UN6396AD")]
		       [FieldBinding("IDCLDC___UID", null, true, true, "Id Classe Documentale DMS")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(Modules.DMS.Classes.CLDC))]
		    public string IDCLDC_UID;
			// Abilita
		[PartNumber("TN8396AD")]
		       [FieldBinding("ABILITA__SNG", null, true, true, "Abilita")]
		[FieldRuleBoolean("SNG", false)]
		    public bool ABILITA_SNG;
			// Tutti i Siti Web
		[PartNumber("TN9396AD")]
		       [FieldBinding("ALLSITES_SNG", null, true, true, "Tutti i Siti Web")]
		[FieldRuleBoolean("SNG", false)]
		    public bool ALLSITES_SNG;
			// Utenti senza Login
		[PartNumber("UN0396AD")]
		       [FieldBinding("ANONYMOU_SNG", null, true, true, "Utenti senza Login")]
		[FieldRuleBoolean("SNG", false)]
		    public bool ANONYMOU_SNG;
			// Utenti con Login
		[PartNumber("UN1396AD")]
		       [FieldBinding("EVERYONE_SNG", null, true, true, "Utenti con Login")]
		[FieldRuleBoolean("SNG", false)]
		    public bool EVERYONE_SNG;
			// Nome
		[PartNumber("UN2396AD")]
		       [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		    public string NOME_TXG;
			// Pass per la Regola
		[PartNumber("UN3396AD")]
		       [FieldBinding("PASS_____SNG", null, true, true, "Pass per la Regola")]
		[FieldRuleBoolean("SNG", false)]
		    public bool PASS_SNG;
			// Posizione
		[PartNumber("UN4396AD")]
		       [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
		[FieldRuleNumeric("ING", 0.0)]
		    public long POSIZION_ING;
			// Regola SQL per selezione Documento
		[PartNumber("UN5396AD")]
		       [FieldBinding("SQL______SQL", null, true, true, "Regola SQL per selezione Documento")]
		[FieldRuleString("SQL", false, null)]
		    public string SQL_SQL;
			// Codice del campo
		[PartNumber("EN5396CD")]
		       [FieldBinding("CMPOCODE_TXG", null, true, true, "Codice del campo")]
		[FieldRuleString("TXG", true, null)]
		    public string CMPOCODE_TXG;
			// Codice sql per selezione ruoli dinamici
		[PartNumber("FN0396CD")]
		       [FieldBinding("SQLRUOLI_SQL", null, true, true, "Codice sql per selezione ruoli dinamici")]
		[FieldRuleString("SQL", false, null)]
		    public string SQLRUOLI_SQL;
		/// <summary>
		/// Builds a one-line label from position, name and pass flag; nothing here can fail, so it
		/// always returns true with no error.
		/// </summary>
		public override bool GetSummary(
		        SqlTransaction theSqlTransaction,
		        out string theSummaryText,
		        out ErrorMessage theErrorMessage)
		{
			string aPassDescription = null;
			
			if (this.PASS_SNG)
			{
				aPassDescription = "Pass";
			}
			else
			{
				aPassDescription = "Block";
			}
			
			// For POSIZION_ING 10, NOME_TXG "Allegati" and PASS_SNG false this yields "10 -
			// Regola: Allegati (Block)".
			theSummaryText = this.POSIZION_ING.ToString() + " - Regola: " + this.NOME_TXG + " (" + aPassDescription + ")";
			theErrorMessage = null;
			return true;
		}

		/// <summary>
		/// Child FDSI site rows go first, under the same transaction, before the base delete; a
		/// failed child delete is rethrown so the catch turns every failure into false with an
		/// ErrorMessage built from the exception.
		/// </summary>
		protected override bool OnBeforeDelete(
			SqlTransaction theSqlTransaction,
			string theCausal,
			out ErrorMessage theErrorMessage)
		{
			try
			{
				FDSI aFDSI = new FDSI();


				if (!aFDSI.Delete(theSqlTransaction, new ParentReference(this, "IDFDRU___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch(Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}


		/// <summary>
		/// The return value says whether evaluation ran, not whether access is granted: the verdict
		/// is thePass. Field codes, document classes and site id are required; theDocumentId,
		/// theAccountId and theRoles may be null.
		/// </summary>
		public bool TELNEREX_ApplyRulesToRequest(
				List<string> theDocumentClasses,
				List<string> theFieldCodes,
				string theDocumentId,
				string theSiteId,
				string theAccountId,
				string theRoles,
				out bool thePass,
				out bool theRequiresAuthentication,
				out ErrorMessage theErrorMessage)
		{
			try
			{

				if (theFieldCodes == null || theFieldCodes.Count == 0)
				{
					theErrorMessage = new ErrorMessage("Riferimenti documentali relativi ai campi non specificati");
					theRequiresAuthentication = false;
					thePass = false;
					return false;
				}

				if (theDocumentClasses == null || theDocumentClasses.Count == 0)
				{
					theErrorMessage = new ErrorMessage("Riferimenti documentali relativi alle classi non specificati");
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

				// Lower-cased to match CMPOCODE_TXG.ToLower() later; document classes are used as
				// given against lower-cased rule values, so only lower-case class entries can
				// match.
				List<string> aFieldCodes = new List<string>();

				foreach (string aCode in theFieldCodes)
				{
					aFieldCodes.Add(aCode.ToLower());
				}

				List<FDRUDenorm> aRules = FDRUCache;
			
				// Set once and never cleared: after a matching non-anonymous rule is met without
				// an account, it stays true even if a later anonymous rule decides.
				theRequiresAuthentication = false;

				// Checks run from cheapest to costliest, so EvaluateSql's query only runs for
				// enabled rules that already match site and document references.
				foreach (FDRUDenorm aFDRU in aRules)
				{

					if (!aFDRU.ABILITA_SNG)
					{
						continue; // la regola non e' abilitata
					}


					if (!EvaluateSite(aFDRU, theSiteId))
					{
						continue; // la regola non prevede l'accesso dal sito specificato
					}

					if (!EvaluateDocumentReferences(aFDRU, theDocumentClasses, aFieldCodes))
					{
						continue; // la regola non corrisponde alla tipologia documentale del documento corrente
					}

					if (!EvaluateSql(aFDRU, theDocumentId))
					{
						continue; // la regola SQL non seleziona il documento corrente
					}

					// A missing login does not stop the scan: EvaluateUser then fails for this
					// rule and the loop moves on to later rules.
					if (!aFDRU.ANONYMOU_SNG && theAccountId == null)
					{
						theRequiresAuthentication = true;
					}

					// First match wins: a matching rule with PASS_SNG false denies the request
					// even if a later rule would allow it.
					if (EvaluateUser(aFDRU, theDocumentId, theAccountId, theRoles))
					{
						thePass = aFDRU.PASS_SNG;

						if (!thePass && Logger.LogLevel >= LogLevels.Maximal)
						{
							Logger.LogEvent(
								LogLevels.Maximal,
								"{16143818-5F55-42A0-99BA-6DA4C9FD03C2}",
								2001,
								"CMSAPIFirewall",
								"Accesso ai documenti negato dal firewall",
								new string[] {
									"SiteId=" + theSiteId,
									"AccountId=" + (theAccountId == null ? "null" : theAccountId),
									});
						}

						if (thePass && Logger.LogLevel == LogLevels.Debug)
						{
							Logger.LogEvent(
								LogLevels.Debug,
								"{15A13922-E390-4004-BD9A-5E098AADFA65}",
								2002,
								"CMSAPIFirewall",
								"Accesso ai documenti concesso dal firewall",
								new string[] {
									"SiteId=" + theSiteId,
									"AccountId=" + (theAccountId == null ? "null" : theAccountId),
									});
						}
				
						theErrorMessage = null;
						return true;
					}
				}

				// No rule reached a verdict, so the request is denied and logged at Minimal level;
				// the method still returns true because evaluation itself succeeded.
				thePass = false;

				Logger.LogEvent(
					LogLevels.Minimal,
					"{68EF37DA-1239-4C18-845C-0A5CF18B9361}",
					2001,
					"CMSAPIFirewall",
					"Accesso ai documenti negato in quanto il firewall non risulta configurato",
					new string[] {
						"SiteId=" + theSiteId,
						"AccountId=" + (theAccountId == null ? "null" : theAccountId),
						});

				theErrorMessage = null;
				return true;
			}
			catch (Exception e)
			{
				thePass = false;
				theRequiresAuthentication = false;
				theErrorMessage = new ErrorMessage(e);
				return false;
			}

		}

		/// <summary>
		/// Cached rule with its links flattened: SITES and ROLES hold comma-joined ids, empty when
		/// there are none, and CLASS_CODE the linked CLDC code, null when IDCLDC_UID is null.
		/// </summary>
		private class FDRUDenorm : FDRU
		{
			public string SITES;
			public string ROLES;
			public string CLASS_CODE;
		}

		/// <summary>
		/// Shared by all instances; a reload assigns a new list, so a caller already iterating an
		/// earlier list keeps that list.
		/// </summary>
		private static List<FDRUDenorm> ourFDRUCache = new List<FDRUDenorm>();
		/// <summary>
		/// Starting in 1900 makes the first access reload.
		/// </summary>
		private static DateTime ourFDRUCacheDate = new DateTime(1900, 1, 1);
		private static readonly object ourFDRUCacheLock = new object();

		/// <summary>
		/// Shared across all instances and reloaded when older than five minutes; the date is set
		/// and a new list started before reading, so a failed reload throws and leaves a partial list
		/// until the next five-minute window.
		/// </summary>
		private static List<FDRUDenorm> FDRUCache
		{
			get
			{
				// The whole reload, database reads included, runs inside the lock, so concurrent
				// callers wait for it rather than starting their own.
				lock (ourFDRUCacheLock)
				{
				if (DateTime.Now.Subtract(ourFDRUCacheDate).TotalMinutes > 5)
				{
					ourFDRUCacheDate = DateTime.Now;
					ourFDRUCache = new List<FDRUDenorm>();

					// All CLDC rows are read once per reload so each rule's class code can be
					// looked up in memory below.
					CLDC aCLDC = new CLDC();
					ErrorMessage aErrorMessage = null;
					DataTable aCLDCTable = new DataTable();

					if (!aCLDC.Read(new BoundEntity.ParentReference(null, null), aCLDCTable, out aErrorMessage))
					{
						throw new ErrorMessageException(aErrorMessage);
					}

					FDRU aFDRU = new FDRU();
					DataTable aTable = new DataTable();

					if (!aFDRU.Read(new BoundEntity.ParentReference(null, null), aTable, out aErrorMessage))
					{
						throw new ErrorMessageException(aErrorMessage);
					}

					// Sorting by POSIZION_ING here is what gives rules their priority in
					// TELNEREX_ApplyRulesToRequest.
					foreach (DataRow aRow in aTable.Select("", "POSIZION_ING"))
					{
						FDRUDenorm aFDRUDenorm = new FDRUDenorm();
						aFDRUDenorm.LoadFromDataRow(aRow);

						FDSI aFDSI = new FDSI();
						DataTable aSitesTable = new DataTable();

						// Each rule costs two more reads, one for its sites and one for its roles,
						// keyed on the rule through IDFDRU___UID.
						if (!aFDSI.Read(new BoundEntity.ParentReference(aFDRUDenorm, "IDFDRU___UID"), aSitesTable, out aErrorMessage))
						{
							throw new ErrorMessageException(aErrorMessage);
						}

						FDRR aFDRR = new FDRR();
						DataTable aRolesTable = new DataTable();

						if (!aFDRR.Read(new BoundEntity.ParentReference(aFDRUDenorm, "IDFDRU___UID"), aRolesTable, out aErrorMessage))
						{
							throw new ErrorMessageException(aErrorMessage);
						}

						aFDRUDenorm.SITES = "";

						foreach (DataRow aSitesRow in aSitesTable.Rows)
						{
							// Builds the list without a leading comma: site rows S1 then S2 give
							// "S1,S2".
							aFDRUDenorm.SITES += (aFDRUDenorm.SITES != "" ? "," : "") + aSitesRow["IDSITW___UID"].ToString();
						}

						aFDRUDenorm.ROLES = "";

						foreach (DataRow aRolesRow in aRolesTable.Rows)
						{
							aFDRUDenorm.ROLES += (aFDRUDenorm.ROLES != "" ? "," : "") + aRolesRow["IDRUOLO__UID"].ToString();
						}

						if (aFDRUDenorm.IDCLDC_UID != null)
						{
							// If no CLDC row has this id, indexing [0] throws and the reload
							// fails.
							aFDRUDenorm.CLASS_CODE = aCLDCTable.Select("ID_______RGD= '" + aFDRUDenorm.IDCLDC_UID + "'")[0]["CODICE___TXG"].ToString();
						}

						ourFDRUCache.Add(aFDRUDenorm);
					}
				}
				return ourFDRUCache;
				}
			}
		}

		/// <summary>
		/// Exact match against each id of the comma-joined site list, ignoring case; a rule with no
		/// sites and ALLSITES_SNG false matches any empty site id only.
		/// </summary>
		private static bool EvaluateSite(
				FDRUDenorm theFDRU,
				string theSiteId)
		{
			if (theFDRU.ALLSITES_SNG)
			{
				return true;
			}

			if (Array.IndexOf(theFDRU.SITES.ToLower().Split(','), theSiteId.ToLower()) >= 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Grants in order: anyone for anonymous rules, any logged-in caller for EVERYONE_SNG
		/// rules, then a logged-in caller holding one of the rule's static roles or a role returned
		/// by SQLRUOLI_SQL. A null account passes only anonymous rules.
		/// </summary>
		private static bool EvaluateUser(
				FDRUDenorm theFDRU,
				string theDocumentId,
				string theAccountId,
				string theRoles)
		{
			if (theFDRU.ANONYMOU_SNG)
			{
				return true;
			}

			if (!theFDRU.ANONYMOU_SNG && theAccountId != null && theFDRU.EVERYONE_SNG)
			{
				return true;
			}

			if (!theFDRU.ANONYMOU_SNG && theAccountId != null && !theFDRU.EVERYONE_SNG && theRoles != null && theRoles != "")
			{
				// theRoles is comma-separated and compared case-insensitively with empty entries
				// skipped: "R1,,R2" against ROLES "r2,r3" matches on R2.
				foreach (string aRoleId in theRoles.Split(','))
				{
					if (aRoleId != "" && Array.IndexOf(theFDRU.ROLES.ToLower().Split(','), aRoleId.ToLower()) >= 0)
					{
						return true;
					}
				}

				// Dynamic roles need both a query and a document id; the query gets the document
				// id as @ID and returns role ids in its first column, renamed below so the filter
				// works whatever the query calls it.
				if (theFDRU.SQLRUOLI_SQL != null && theDocumentId != null)
				{
					List<SqlParameter> aParameterList = new List<SqlParameter>();
					aParameterList.Add(new SqlParameter("@ID", theDocumentId));

					ErrorMessage aErrorMessage = null;
					DataTable aRoleTable = new DataTable();

					if (!SqlServerDriver.ReadCustomTable(theFDRU.SQLRUOLI_SQL, aParameterList, out aRoleTable, out aErrorMessage))
					{
						throw new ErrorMessageException(aErrorMessage);
					}

					aRoleTable.Columns[0].ColumnName = "id";

					foreach (string aRoleId in theRoles.Split(','))
					{
						// A role counts only when exactly one returned row equals it; doubling
						// apostrophes keeps ids containing one from breaking the filter
						// expression.
						if (aRoleTable.Select("id='" + aRoleId.ToLower().Replace("'", "''") + "'").Length == 1)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// A rule without a class matches only when its field code is "*". A rule with a class
		/// needs its id or class code among the document classes, then a field code of "*" or one
		/// among the field codes. Example: class code "Fatture", field "Allegato", classes
		/// ["fatture"], fields ["allegato"] matches at the second class test.
		/// </summary>
		private static bool EvaluateDocumentReferences(
				FDRUDenorm theFDRU,
				List<string> theDocumentClasses,
				List<string> theFieldCodes)
		{
			if (theFDRU.IDCLDC_UID == null && theFDRU.CMPOCODE_TXG == "*")
			{
				return true;
			}

			if (theFDRU.IDCLDC_UID != null && (theDocumentClasses.Contains(theFDRU.IDCLDC_UID.ToLower()) || theDocumentClasses.Contains(theFDRU.CLASS_CODE.ToLower())))
			{
				if (theFDRU.CMPOCODE_TXG == "*")
				{
					return true;
				}
			}


			if (theFDRU.IDCLDC_UID != null && (theDocumentClasses.Contains(theFDRU.IDCLDC_UID.ToLower()) || theDocumentClasses.Contains(theFDRU.CLASS_CODE.ToLower())))
			{
				if (theFieldCodes.Contains(theFDRU.CMPOCODE_TXG.ToLower()))
				{
					return true;
				}
			}

			return false;
		}

		private static bool EvaluateSql(
				FDRU theFDRU,
				string theDocumentId)
		{
			if (theFDRU.SQL_SQL == null)
			{
				return true;
			}

			ErrorMessage aErrorMessage = null;
			DataTable aTable = new DataTable();
			List<SqlParameter> aParameterList = new List<SqlParameter>();
			aParameterList.Add(new SqlParameter("@ID", theDocumentId));

			if (!SqlServerDriver.ReadCustomTable(theFDRU.SQL_SQL, aParameterList, out aTable, out aErrorMessage))
			{
				throw new ErrorMessageException(aErrorMessage);
			}

			if (aTable.Rows.Count == 1)
			{
				return true;
			}

			return false;
		}


	} // Fine class FDRU

} // Fine namespace Beltevan.SDK.Core.Modules.CMS.Classes
