/*
 * Maps rows of table MDL_DDB_REGI, each tied to a STAT parent through IDSTATO_UID, and refuses
 * update and delete for rows whose SISTEMA_SNG is true. Two static lookups run a query inside the
 * caller's transaction through SqlServerDriver.ReadCustomTable and load a REGI from the result.
 * Errors return false with an ErrorMessage instead of throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
namespace Beltevan.SDK.Core.Modules.DDB.Classes
{
	[Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-DDB-REGI")]
	[Platform.Data.TableBinding("MDL_DDB_REGI")]
	public class REGI : Platform.Data.BoundEntity
	{
		[Platform.Data.FieldRuleString("UID", false, null)]
		[Platform.Data.ParentBinding(typeof(STAT))]
		[Platform.Data.PartNumber("JN5366DD")]
		[Platform.Data.FieldBinding("IDSTATO__UID", null, false, false, "Id Stato")]
		public string IDSTATO_UID;
		
		/// <summary>
		/// Declared with 2 and 2 as the rule's leading arguments, while PRVN uses 3 and 3 for its
		/// field of the same label.
		/// </summary>
		[Platform.Data.FieldRuleString(2, 2, null, false, null)]
		[Platform.Data.PartNumber("QN6376FD")]
		[Platform.Data.FieldBinding("CODISTAT_TXC", null, true, true, "Codice ISTAT")]
		public string CODISTAT_TXC;

		[Platform.Data.FieldRuleBoolean("SNG", false)]
		[Platform.Data.PartNumber("PN7376FD")]
		[Platform.Data.FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		public bool ATTIVO_SNG;

		/// <summary>
		/// Checked first in both hooks; when true, they return false with a fixed message and the
		/// base hook is skipped.
		/// </summary>
		[Platform.Data.FieldRuleBoolean("SNG", false)]
		[Platform.Data.PartNumber("PN8376FD")]
		[Platform.Data.FieldBinding("SISTEMA__SNG", null, false, false, "Sistema")]
		public bool SISTEMA_SNG;

		[Platform.Data.FieldRuleString("TXG", true, null)]
		[Platform.Data.PartNumber("JN4366DD")]
		[Platform.Data.FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		public string NOME_TXG;

		/// <summary>
		/// Exceptions, including ones from the base hook, come back as false with an ErrorMessage
		/// built from the exception.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				if(this.SISTEMA_SNG)
				{
					theErrorMessage = new Platform.ErrorMessage("Attenzione! La Regione è di 'Sistema', pertanto non può essere modificata.");
					return false;
				}
				else
				{
					return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
				}
			}
			catch(Exception theException)
			{
				theErrorMessage = new Platform.ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Only the system flag is checked before deletion; theCausal is passed unchanged to the
		/// base hook.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				if(this.SISTEMA_SNG)
				{
					theErrorMessage = new Platform.ErrorMessage("Attenzione! La Regione è di 'Sistema', pertanto non può essere eliminata.");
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
		/// True only means the query ran. theRegione is set only when exactly one row returns; zero
		/// rows, or two or more, both give true with theRegione null, so callers must test it for
		/// null.
		/// </summary>
		public static bool GetRegioneByCodiceIstat(SqlTransaction theSqlTransaction, string theCodiceIstat, out REGI theRegione, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theRegione = null;

				Queries.GETREGIONEBYCODICEISTAT theQuery = new Queries.GETREGIONEBYCODICEISTAT();
				theQuery.INPUT_CODICE_ISTAT.Value = theCodiceIstat;

				DataTable theResult = null;

				// A read failure is thrown so the catch sets theRegione to null and rebuilds
				// theErrorMessage from the exception.
				if(Platform.Data.SqlServerDriver.ReadCustomTable(theQuery, theSqlTransaction, out theResult, out theErrorMessage) == false)
				{
					throw new Platform.ErrorMessageException(theErrorMessage);
				}

				if(theResult.Rows.Count == 1)
				{
					theRegione = new REGI();
					theRegione.LoadFromDataRow(theResult.Rows[0]);
				}

				return true;
			}
			catch(Exception theException)
			{
				theErrorMessage = new Platform.ErrorMessage(theException);
				theRegione = null;
				return false;
			}
		}

		/// <summary>
		/// Same flow as GetRegioneByCodiceIstat, with theNome as the query input.
		/// </summary>
		public static bool GetRegioneByNome(SqlTransaction theSqlTransaction, string theNome, out REGI theRegione, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theRegione = null;

				Queries.GETREGIONEBYNOME theQuery = new Queries.GETREGIONEBYNOME();
				theQuery.INPUT_NOME_REGIONE.Value = theNome;

				DataTable theResult = null;

				if(Platform.Data.SqlServerDriver.ReadCustomTable(theQuery, theSqlTransaction, out theResult, out theErrorMessage) == false)
				{
					throw new Platform.ErrorMessageException(theErrorMessage);
				}

				if(theResult.Rows.Count == 1)
				{
					theRegione = new REGI();
					theRegione.LoadFromDataRow(theResult.Rows[0]);
				}

				return true;
			}
			catch(Exception theException)
			{
				theErrorMessage = new Platform.ErrorMessage(theException);
				theRegione = null;
				return false;
			}
		}
	}
}
