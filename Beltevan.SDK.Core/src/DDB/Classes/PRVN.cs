/*
 * Maps rows of table MDL_DDB_PRVN, each tied to a REGI parent through IDREGION_UID, and enforces
 * naming and system-record rules in its create, update and delete hooks. A row must carry exactly
 * one of NOME_TXG and CCMDENOM_TXG, and system rows cannot be updated or deleted. Four lookup
 * methods run a query through SqlServerDriver.ReadCustomTable and turn result rows into PRVN
 * instances with LoadFromDataRow. Three of them are static and run inside a caller's transaction.
 * Failures surface as a false return plus an ErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
namespace Beltevan.SDK.Core.Modules.DDB.Classes
{
	[Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-DDB-PRVN")]
	[Platform.Data.TableBinding("MDL_DDB_PRVN")]
	public class PRVN : Platform.Data.BoundEntity
	{
		[Platform.Data.FieldRuleString("UID", false, null)]
		[Platform.Data.ParentBinding(typeof(REGI))]
		[Platform.Data.PartNumber("KN2366DD")]
		[Platform.Data.FieldBinding("IDREGION_UID", null, false, false, "Id Regione")]
		public string IDREGION_UID;

		[Platform.Data.FieldRuleBoolean("SNG", false)]
		[Platform.Data.PartNumber("PN9376FD")]
		[Platform.Data.FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		public bool ATTIVO_SNG;

		[Platform.Data.FieldRuleString(3, 3, null, false, null)]
		[Platform.Data.PartNumber("QN8376FD")]
		[Platform.Data.FieldBinding("CODISTAT_TXC", null, true, true, "Codice ISTAT")]
		public string CODISTAT_TXC;

		[Platform.Data.FieldRuleString("TXG", false, null)]
		[Platform.Data.PartNumber("KN0366DD")]
		[Platform.Data.FieldBinding("NOME_____TXG", null, true, true, "Denominazione della Provincia")]
		public string NOME_TXG;

		/// <summary>
		/// Read by the update and delete hooks; when true, both refuse the operation before
		/// reaching the base hook.
		/// </summary>
		[Platform.Data.FieldRuleBoolean("SNG", false)]
		[Platform.Data.PartNumber("QN0376FD")]
		[Platform.Data.FieldBinding("SISTEMA__SNG", null, false, false, "Sistema")]
		public bool SISTEMA_SNG;

		/// <summary>
		/// Alternative to NOME_TXG: the create and update hooks require exactly one of the two to
		/// be non-null.
		/// </summary>
		[Platform.Data.FieldRuleString("TXG", false, null)]
		[Platform.Data.PartNumber("QN9376FD")]
		[Platform.Data.FieldBinding("CCMDENOM_TXG", null, true, true, "Denominazione Città Metropolitana")]
		public string CCMDENOM_TXG;

		[Platform.Data.FieldRuleString(2, 2, null, false, null)]
		[Platform.Data.PartNumber("JN9366DD")]
		[Platform.Data.FieldBinding("SIGLA____TXC", null, true, true, "Sigla")]
		public string SIGLA_TXC;

		[Platform.Data.FieldRuleString(3, 3, null, false, null)]
		[Platform.Data.PartNumber("QN7376FD")]
		[Platform.Data.FieldBinding("CCMISTAT_TXC", null, true, true, "Codice Città Metropolitana")]
		public string CCMISTAT_TXC;

		/// <summary>
		/// Rejects the row when both names are null or both are set; for example, NOME_TXG set and
		/// CCMDENOM_TXG null passes on to the base hook. Only null counts as missing, so an empty
		/// string counts as filled.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				if(this.CCMDENOM_TXG == null && this.NOME_TXG == null)
				{
					theErrorMessage = new Platform.ErrorMessage("Attenzione! Compilare il campo 'Denominazione' o in alternativa la Denominazione della Città Metropolitana.");
					return false;
				}
			
				// Same message as the both-null case, so the caller cannot tell from the text
				// which of the two cases occurred.
				if(this.CCMDENOM_TXG != null && this.NOME_TXG != null)
				{
					theErrorMessage = new Platform.ErrorMessage("Attenzione! Compilare il campo 'Denominazione' o in alternativa la Denominazione della Città Metropolitana.");
					return false;
				}

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception theException)
			{
				theErrorMessage = new Platform.ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// The system check runs before the naming rule, so a system row is refused with the system
		/// message even when its names also break the rule.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				if(this.SISTEMA_SNG)
				{
					theErrorMessage = new Platform.ErrorMessage("Attenzione! La Provincia è di 'Sistema', pertanto non può essere modificata.");
					return false;
				}

				if(this.CCMDENOM_TXG == null && this.NOME_TXG == null)
				{
					theErrorMessage = new Platform.ErrorMessage("Attenzione! Compilare il campo 'Denominazione' o in alternativa la Denominazione della Città Metropolitana.");
					return false;
				}
			
				if(this.CCMDENOM_TXG != null && this.NOME_TXG != null)
				{
					theErrorMessage = new Platform.ErrorMessage("Attenzione! Compilare il campo 'Denominazione' o in alternativa la Denominazione della Città Metropolitana.");
					return false;
				}

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception theException)
			{
				theErrorMessage = new Platform.ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Unlike create and update, delete only checks the system flag; the naming rule does not
		/// apply.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				if(this.SISTEMA_SNG)
				{
					theErrorMessage = new Platform.ErrorMessage("Attenzione! La Provincia è di 'Sistema', pertanto non può essere eliminata.");
					return false;
				}
				else
				{
					return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
				}
			}
			catch(Exception theException)
			{
				theErrorMessage = new Platform.ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Uses no field of the instance; theCodiceNazione is passed to the query as its input.
		/// Each row becomes a fresh PRVN, so a query with no rows returns true with an empty list,
		/// not null.
		/// </summary>
		public bool GetListaProvince(string theCodiceNazione, out List<PRVN> thePRVNList, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				Queries.LISTPROVINCE theLISTPROVINCE = new Queries.LISTPROVINCE();
				theLISTPROVINCE.INPUT_CODICE_NAZIONE.Value = theCodiceNazione;

				DataTable theResult = null;

				if(Platform.Data.SqlServerDriver.ReadCustomTable(theLISTPROVINCE, out theResult, out theErrorMessage) == false)
				{
					// Thrown so the catch below sets thePRVNList to null and returns false.
					throw new Platform.ErrorMessageException(theErrorMessage);
				}

				thePRVNList = new List<PRVN>();

				foreach(DataRow theRow in theResult.Rows)
				{
					PRVN thePRVN = new PRVN();
					thePRVN.LoadFromDataRow(theRow);

					thePRVNList.Add(thePRVN);
				}

				return true;
			}
			catch(Exception theException)
			{
				theErrorMessage = new Platform.ErrorMessage(theException);
				thePRVNList = null;
				return false;
			}
		}

		/// <summary>
		/// Runs the query inside the caller's transaction. True means the query ran, not that a row
		/// was found: theProvincia stays null unless exactly one row comes back. Two matching rows
		/// therefore give true with null, the same as no match, so callers must check theProvincia
		/// as well as the return value.
		/// </summary>
		public static bool GetProvinciaByCodiceIstat(SqlTransaction theSqlTransaction, string theCodiceIstat, out PRVN theProvincia, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theProvincia = null;

				Queries.GETPROVINCIABYCODICEISTAT theQuery = new Queries.GETPROVINCIABYCODICEISTAT();
				theQuery.INPUT_CODICE_ISTAT.Value = theCodiceIstat;

				DataTable theResult = null;

				if(Platform.Data.SqlServerDriver.ReadCustomTable(theQuery, theSqlTransaction, out theResult, out theErrorMessage) == false)
				{
					throw new Platform.ErrorMessageException(theErrorMessage);
				}

				if(theResult.Rows.Count == 1)
				{
					theProvincia = new PRVN();
					theProvincia.LoadFromDataRow(theResult.Rows[0]);
				}

				return true;
			}
			catch(Exception theException)
			{
				theErrorMessage = new Platform.ErrorMessage(theException);
				theProvincia = null;
				return false;
			}
		}

		/// <summary>
		/// Same flow as GetProvinciaByCodiceIstat with theSigla as the query input: true with a
		/// null theProvincia unless exactly one row matches.
		/// </summary>
		public static bool GetProvinciaBySigla(SqlTransaction theSqlTransaction, string theSigla, out PRVN theProvincia, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theProvincia = null;

				Queries.GETPROVINCIABYSIGLA theQuery = new Queries.GETPROVINCIABYSIGLA();
				theQuery.INPUT_SIGLA.Value = theSigla;

				DataTable theResult = null;

				if(Platform.Data.SqlServerDriver.ReadCustomTable(theQuery, theSqlTransaction, out theResult, out theErrorMessage) == false)
				{
					throw new Platform.ErrorMessageException(theErrorMessage);
				}

				if(theResult.Rows.Count == 1)
				{
					theProvincia = new PRVN();
					theProvincia.LoadFromDataRow(theResult.Rows[0]);
				}

				return true;
			}
			catch(Exception theException)
			{
				theErrorMessage = new Platform.ErrorMessage(theException);
				theProvincia = null;
				return false;
			}
		}

		/// <summary>
		/// Same flow again with theNome as input; a non-null result needs exactly one matching row.
		/// </summary>
		public static bool GetProvinciaByNome(SqlTransaction theSqlTransaction, string theNome, out PRVN theProvincia, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theProvincia = null;

				Queries.GETPROVINCIABYNOME theQuery = new Queries.GETPROVINCIABYNOME();
				theQuery.INPUT_NOME_PROVINCIA.Value = theNome;

				DataTable theResult = null;

				if(Platform.Data.SqlServerDriver.ReadCustomTable(theQuery, theSqlTransaction, out theResult, out theErrorMessage) == false)
				{
					throw new Platform.ErrorMessageException(theErrorMessage);
				}

				if(theResult.Rows.Count == 1)
				{
					theProvincia = new PRVN();
					theProvincia.LoadFromDataRow(theResult.Rows[0]);
				}

				return true;
			}
			catch(Exception theException)
			{
				theErrorMessage = new Platform.ErrorMessage(theException);
				theProvincia = null;
				return false;
			}
		}
	}
}
