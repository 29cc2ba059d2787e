/*
 * Maps a scheduled task row that belongs to a queue, with one nullable date per status. It also
 * offers lookups over tasks and their jobs. The transition attributes allow creation into READY,
 * READY or RETRY to RUNNI, and RUNNI to RETRY, SUCCE or FAILE. Deleting a task first deletes its
 * TJOB rows in the same transaction. Every method reports failure by returning false with an
 * ErrorMessage instead of throwing to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SHD.Classes
{
	#region TASK

	[TableBinding("ERP_SHD_TASK", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-SHD-TASK")]
	public class TASK : BoundEntity
	{
		#region Model data definition

		[FieldBinding("IDQUEU___UID", null, false, false, "Id Coda")]
		[FieldRuleString("UID", true, null)]
		[PartNumber("AN7396BD")]
		[ParentBinding(typeof(QUEU))]
		public string IDQUEU_UID;
		[FieldBinding("SUBJECT__TXX", null, false, false, "Subject")]
		[FieldRuleString("TXX", true, null)]
		[PartNumber("AN3396BD")]
		public string SUBJECT_TXX;
		[FieldBinding("DESCRIZ__TXG", null, false, false, "Descrizione")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("YN5396GD")]
		public string DESCRIZ_TXG;
		[FieldBinding("PRIORITA_ING", null, false, false, "Priorità")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("AN5396BD")]
		public long PRIORITA_ING;
		/// <summary>
		/// This date carries no status binding, so it takes no part in the state transitions
		/// declared on the fields below.
		/// </summary>
		[FieldBinding("DTSCHED__DTC", null, true, false, "Data di Schedulazione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
		[PartNumber("AN6396BD")]
		public DateTime? DTSCHED_DTC;
		/// <summary>
		/// This is the only state whose transition starts from null, and the only one whose binding
		/// has a GETDATE() default.
		/// </summary>
		[FieldBinding("DTREADY__DTC", "GETDATE()", true, false, "Data di Ready")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("LN3396GD")]
		[FieldStatusBinding("Ready", "READY")]
		[FieldStatusTransition(null, 10, "Crea in stato Ready")]
		public DateTime? DTREADY_DTC;
		/// <summary>
		/// The only state with two source states, READY and RETRY. A task can therefore cycle
		/// RUNNI, RETRY, RUNNI several times; nothing in this class limits that loop.
		/// </summary>
		[FieldBinding("DTRUNNIN_DTC", null, true, false, "Data di Running")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("LN4396GD")]
		[FieldStatusBinding("Running", "RUNNI")]
		[FieldStatusTransition("READY", 10, "Passa in stato Running")]
		[FieldStatusTransition("RETRY", 20, "Riposiziona in stato Running")]
		public DateTime? DTRUNNIN_DTC;
		/// <summary>
		/// RETRY, SUCCE and FAILE can each be entered only from RUNNI, so a READY task cannot move
		/// straight into any of them.
		/// </summary>
		[FieldBinding("DTRETRY__DTC", null, true, false, "Data di Retry")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("LN5396GD")]
		[FieldStatusBinding("Retry", "RETRY")]
		[FieldStatusTransition("RUNNI", 10, "Posiziona in stato Retry")]
		public DateTime? DTRETRY_DTC;
		[FieldBinding("DTSUCCES_DTC", null, true, false, "Data di Success")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("LN6396GD")]
		[FieldStatusBinding("Success", "SUCCE")]
		[FieldStatusTransition("RUNNI", 10, "Passa in stato Success")]
		public DateTime? DTSUCCES_DTC;
		[FieldBinding("DTFAILED_DTC", null, true, false, "Data di Failed")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("LN7396GD")]
		[FieldStatusBinding("Failed", "FAILE")]
		[FieldStatusTransition("RUNNI", 10, "Passa in stato Failed")]
		public DateTime? DTFAILED_DTC;

		#endregion

		#region Model interface

		/// <summary>
		/// Runs before the base delete so that the child TJOB rows linked by IDTASK___UID are
		/// removed inside the same SqlTransaction. If the child delete fails, the catch returns
		/// false and the base hook is never reached.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Cancella tutti i Job del Task
				TJOB theTJOB = new TJOB();

				if (!theTJOB.Delete(theSqlTransaction, new ParentReference(this, "IDTASK___UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				
				// Reached only after the children are gone; the base hook's result and error
				// message are passed back unchanged.
				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				return false;
			}
		}

		/// <summary>
		/// Restituisce la lista di task successi oltre il periodo di retain previsto
		/// </summary>
		/// <param name="theListaTask">Lista di task</param>
		/// <param name="theErrorMessage">Errore</param>
		public bool GetListaTaskAfterRetain(out List<TASK> theListaTask, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Inizializza i parametri
				theListaTask = new List<TASK>();

				// Esegue la query
				DataTable theData = null;
				// Passes an empty parameter list, so the choice of expired tasks is made entirely
				// by SHD_GETTASKSAFTERRETAIN.
				if (!SqlServerDriver.ReadCustomTable("SHD_GETTASKSAFTERRETAIN", new List<SqlParameter>(), out theData, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Scorre tutti i Task trovati
				foreach (DataRow row in theData.Rows)
				{
					// Only ID_TASK is taken from each row, and each task is then loaded with its
					// own Read. N rows therefore cost N extra reads, and the first failed read
					// aborts the whole list.
					string theIdTask = row["ID_TASK"].ToString();

					// A new TASK per row keeps every list entry independent of this instance and
					// of the other entries.
					TASK theTask = new TASK();
					theTask.ID_RGD = theIdTask;

					// Legge il record selezionato
					if (!theTask.Read(out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					theListaTask.Add(theTask);
				}

				// Restituisce l'esito dell'azione
				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				// On any error the partly built list is discarded and null is returned instead.
				theListaTask = null;
				return false;
			}
		}

		/// <summary>
		/// Restituisce il TASK che attualmente sta eseguendo un determinato SUBJECT (se c'è)
		/// </summary>
		/// <param name="theSubject">Subject</param>
		/// <param name="theIdCoda">Id della coda</param>
		/// <param name="theDataTable">Data Table</param>
		/// <param name="theErrorMessage">Errore</param>
		public bool GetTaskInLavorazione(string theSubject, string theIdCoda, out DataTable theDataTable, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Inizializza i parametri
				theDataTable = null;

				List<SqlParameter> theParameters = new List<SqlParameter>();
				// Uses only the arguments and none of this instance's fields, so any TASK object
				// can run the lookup.
				theParameters.Add(new SqlParameter("@SUBJECT", theSubject));
				theParameters.Add(new SqlParameter("@ID_CODA", theIdCoda));

				if (!SqlServerDriver.ReadCustomTable("SHD_GETTASKINLAVORAZIONE", theParameters, out theDataTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Restituisce l'esito dell'azione
				theErrorMessage = null;
				// True here does not mean a task was found. An empty table is a success, unlike
				// QUEU.GetSpecificRetry, which fails on zero rows.
				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theDataTable = null;
				return false;
			}
		}

		/// <summary>
		/// Restituisce i TASK che sono in attesa di essere lavorati
		/// </summary>
		/// <param name="theDataTable">Data Table</param>
		/// <param name="theErrorMessage">Errore</param>
		public bool GetTaskLavorabili(out DataTable theDataTable, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Inizializza i parametri
				theDataTable = null;

				// With no parameters, the selection of tasks to work on is decided entirely inside
				// SHD_GETTASKLAVORABILI.
				List<SqlParameter> theParameters = new List<SqlParameter>();

				if (!SqlServerDriver.ReadCustomTable("SHD_GETTASKLAVORABILI", theParameters, out theDataTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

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

		/// <summary>
		/// Restituisce la lista dei Job del Task
		/// </summary>
		/// <param name="theDataTable">Jobs</param>
		/// <param name="theErrorMessage">Riferimento al messaggio d'errore</param>
		public bool GetJobs(out DataTable theDataTable, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Legge il record
				TJOB theTjob = new TJOB();

				theDataTable = new DataTable();

				// Fills a new table through TJOB's parent lookup on IDTASK___UID, the same link
				// OnBeforeDelete uses. This instance's id must therefore be set first.
				if (!theTjob.Read(new ParentReference(this, "IDTASK___UID"), theDataTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Restituisce l'esito dell'azione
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
