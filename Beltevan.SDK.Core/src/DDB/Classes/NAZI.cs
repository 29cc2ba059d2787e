/*
 * Maps rows of table MDL_DDB_NAZI, holding a name, an active flag, a system flag and a code, and
 * blocks changes to rows flagged as system. The update and delete hooks check SISTEMA_SNG on the
 * instance before handing control to the base entity. GetIdNazionieItalia runs a query and returns
 * the ID of its only result row. Every method reports failure by returning false with an
 * ErrorMessage rather than throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
namespace Beltevan.SDK.Core.Modules.DDB.Classes
{
	[Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-DDB-NAZI")]
	[Platform.Data.TableBinding("MDL_DDB_NAZI")]
	public class NAZI : Platform.Data.BoundEntity
	{
		[Platform.Data.FieldRuleString("TXG", true, null)]
		[Platform.Data.PartNumber("IN9366DD")]
		[Platform.Data.FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		public string NOME_TXG;

		[Platform.Data.FieldRuleBoolean("SNG", false)]
		[Platform.Data.PartNumber("PN4376FD")]
		[Platform.Data.FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		public bool ATTIVO_SNG;

		/// <summary>
		/// Read by both hooks below; a true value makes update and delete fail before the base
		/// hooks run.
		/// </summary>
		[Platform.Data.FieldRuleBoolean("SNG", false)]
		[Platform.Data.PartNumber("PN3376FD")]
		[Platform.Data.FieldBinding("SISTEMA__SNG", null, false, false, "Sistema")]
		public bool SISTEMA_SNG;

		[Platform.Data.FieldRuleString(2, 2, null, true, null)]
		[Platform.Data.PartNumber("JN0366DD")]
		[Platform.Data.FieldBinding("CODICE___TXC", null, true, true, "Codice ISO Alpha 2")]
		public string CODICE_TXC;

		/// <summary>
		/// Any exception, including one thrown by the base hook, is caught and returned as false
		/// with an ErrorMessage built from it.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				if (this.SISTEMA_SNG)
				{
					theErrorMessage = new Platform.ErrorMessage("Attenzione! La Nazione è di 'Sistema', pertanto non può essere modificata.");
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

		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				if (this.SISTEMA_SNG)
				{
					theErrorMessage = new Platform.ErrorMessage("Attenzione! La Nazione è di 'Sistema', pertanto non può essere eliminata.");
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
		/// Instance method that uses no field of the instance, and the query object gets no input
		/// here. It succeeds only when the query yields exactly one row: zero rows, or two or more,
		/// both return false with a message, and theId stays null.
		/// </summary>
		public bool GetIdNazionieItalia(out string theId, out Platform.ErrorMessage theErrorMessage)
		{
			try
			{
				theId = null;

				Queries.GETRECORDNAZIONEITALIA theGETRECORDNAZIONEITALIA = new Queries.GETRECORDNAZIONEITALIA();

				DataTable theResult = null;

				// A failed read is thrown as ErrorMessageException so the catch below wraps it in
				// a new ErrorMessage and clears theId.
				if(Platform.Data.SqlServerDriver.ReadCustomTable(theGETRECORDNAZIONEITALIA, out theResult, out theErrorMessage) == false)
				{
					throw new Platform.ErrorMessageException(theErrorMessage);
				}

				if(theResult.Rows.Count == 0)
				{
					theErrorMessage = new Platform.ErrorMessage("Tra le Nazioni esistenti nel database non ne è stata trovata nessuna con codice 'IT'");
					return false;
				}
				
				if(theResult.Rows.Count > 1)
				{
					theErrorMessage = new Platform.ErrorMessage("Tra le Nazioni esistenti nel database ne sono state trovate più di una con codice 'IT'");
					return false;
				}

				// The ID column value is turned into text with ToString, so theId holds its string
				// form.
				theId = theResult.Rows[0]["ID_______RGD"].ToString();
				return true;
			}
			catch(Exception theException)
			{
				theErrorMessage = new Platform.ErrorMessage(theException);
				theId = null;
				return false;
			}
		}
	}
}
