/*
 * Maps a queue row with a name, a class, a maximum retry count and a retention period in hours. It
 * also finds the one retry rule that applies to a given retry value. GetSpecificRetry sends the
 * queue's own ID_RGD, so the entity's id must be set or read first. It returns false both when no
 * rule matches and when more than one does. GetSummary uses the queue name as the display text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SHD.Classes
{
	#region QUEU

	[TableBinding("ERP_SHD_QUEU", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-SHD-QUEU")]
	public class QUEU : BoundEntity
	{
		#region Model data definition

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("XN1396AD")]
		public string NOME_TXG;
		[FieldBinding("CLASSE___TXG", null, true, true, "Classe")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("XN2396AD")]
		public string CLASSE_TXG;
		[FieldBinding("RETRYMAX_ING", null, true, true, "Numero massimo di tentativi")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("XN3396AD")]
		public long RETRYMAX_ING;
		[FieldBinding("HRETAIN__ING", null, true, true, "Numero di ore oltre il quale eliminare i Task eseguiti con successo")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("YN4396GD")]
		public long HRETAIN_ING;

		#endregion

		#region Model interface

		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Inizializza i parametri
				theErrorMessage = null;
				// The summary is only the name, so a null NOME_TXG gives a null summary with a
				// true result.
				theSummaryText = NOME_TXG;
				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// Restituisce un elemento di configurazione relativo ad un determinato Retry
		/// </summary>
		/// <param name="theRetry">Parametro relativo al Retry</param>
		/// <param name="theDataTable">Elemento di configurazione</param>
		/// <param name="theErrorMessage">Riferimento al messaggio d'errore</param>
		public bool GetSpecificRetry(long theRetry, out DataTable theDataTable, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Inizializza i parametri
				theDataTable = null;

				List<SqlParameter> theParameters = new List<SqlParameter>();
				// Uses the inherited ID_RGD of this instance, so the query runs for whatever id is
				// currently held.
				theParameters.Add(new SqlParameter("@ID_QUEUE", ID_RGD));
				theParameters.Add(new SqlParameter("@RETRY", theRetry));

				// A driver failure becomes an exception that the catch below turns into a new
				// ErrorMessage, with the table cleared.
				if (!SqlServerDriver.ReadCustomTable("SHD_GETRETRYSPECIFICO", theParameters, out theDataTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// A single row is the only success. For example, two matching rows for retry 3
				// give Count 2 and a LogicalViolation, and zero rows fail the same way. In both of
				// these cases the out table still holds what was read, while the catch path nulls
				// it.
				if (theDataTable.Rows.Count == 0)
				{
					theErrorMessage = new ErrorMessage(string.Format("Nessuna Regola di Retry applicabile per la Coda '{0}' con parametro di retry uguale a {1}", NOME_TXG, theRetry), ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}
				else if (theDataTable.Rows.Count > 1)
				{
					theErrorMessage = new ErrorMessage(string.Format("E' stata trovata più di una Regola di Retry applicabile per la Coda '{0}' con parametro di retry uguale a {1}", NOME_TXG, theRetry), ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}

				// Restituisce l'esito dell'azione
				theErrorMessage = null;
				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theDataTable = null;
				return false;
			}
		}

		#endregion
	}

	#endregion
}
