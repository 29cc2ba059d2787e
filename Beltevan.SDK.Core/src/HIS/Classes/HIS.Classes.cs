using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    #region ENTITIES
	/// <summary>
	/// Mezzo di contrasto
	/// </summary>
	[TableBinding("ERP_HIS_TMZC", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-TMZC")]
	public class TMZC : BoundEntity
	{
		/// <summary>
		/// Attivo
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("YN4396FD")]
		public Boolean ATTIVO_SNG;

		/// <summary>
		/// Codice
		/// </summary>
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, true, null)]
		[PartNumber("YN5396FD")]
		public String CODICE_TXC;

		/// <summary>
		/// Testo Dicom
		/// </summary>
		[FieldBinding("DCMTESTO_TXC", null, true, true, "Testo Dicom")]
		[FieldRuleString(0, 64, null, true, null)]
		[PartNumber("YN6396FD")]
		public String DCMTESTO_TXC;

		/// <summary>
		/// Nome
		/// </summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("YN7396FD")]
		public String NOME_TXG;


		/// <summary>
		/// Get the summary for the current Entity instance
		/// </summary> 
		/// <param name="theSqlTransaction">SQLTransaction in cui la query deve essere eseguita</param>
		/// <param name="theSummaryText">Embedded summary</param>
		/// <param name="theErrorMessage">Informazioni sull'errore e lo stack</param>
		/// <returns>VERO: se l'operazione è riscita senza errori; FALSE: se c'è almeno un errore</returns>
		public override Boolean GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			// Any exception inside the block is turned into an ErrorMessage and a false return, so
			// callers only ever see the boolean result and never an exception.
			try
			{

				// Starting from an empty string keeps the concatenation below valid when NOME_TXG
				// is null, because C# treats a null operand in string + as empty. A null name
				// gives just " (Attivo)" or " (Non Attivo)".
				theSummaryText = "";
				theSummaryText += this.NOME_TXG;
				// The active flag always adds a suffix, so two records with the same name can
				// still be told apart by state, e.g. "X (Attivo)" and "X (Non Attivo)".
				if (this.ATTIVO_SNG)
				{
					theSummaryText += " (Attivo)";
				}
				else
				{
					theSummaryText += " (Non Attivo)";
				}
				// C# requires both out parameters to be assigned on the success path, so the error
				// is cleared explicitly here.
				theErrorMessage = null;

				return true;

			}
			catch (Exception exception)
			{
				// Out parameters must also be assigned on the failure path, so the summary is set
				// to null. Callers should check the return value before using the text.
				theErrorMessage = new ErrorMessage(exception);
				theSummaryText = null;
				return false;
			}
		}

    }

	/// <summary>
	/// Device della prestazione
	/// </summary>
	[TableBinding("ERP_HIS_TPDE", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-TPDE")]
	public class TPDE : BoundEntity
	{
		/// <summary>
		/// Id Tipo Prestazione
		/// </summary>
		[FieldBinding("IDTPRS___UID", null, false, true, "Id Tipo Prestazione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TPRS))]
		[PartNumber("DN0396GD")]
		public String IDTPRS_UID;

		/// <summary>
		/// Id Device
		/// </summary>
		[FieldBinding("IDDEVI___UID", null, false, true, "Id Device")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(DEVI))]
		[PartNumber("DN1396GD")]
		public String IDDEVI_UID;

    }

	/// <summary>
	/// Medici della Prestazione
	/// </summary>
	[TableBinding("ERP_HIS_TPME", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-TPME")]
	public class TPME : BoundEntity
	{
		/// <summary>
		/// Id Tipo Prestazione
		/// </summary>
		[FieldBinding("IDTPRS___UID", null, false, true, "Id Tipo Prestazione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TPRS))]
		[PartNumber("FN4396GD")]
		public String IDTPRS_UID;

		/// <summary>
		/// Id medico
		/// </summary>
		[FieldBinding("IDMEDI___UID", null, false, true, "Id Medico")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(MEDI))]
		[PartNumber("FN5396GD")]
		public String IDMEDI_UID;

    }

	/// <summary>
	/// Modalità Tipo Prestazione
	/// </summary>
	[TableBinding("ERP_HIS_TPMO", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-TPMO")]
	public class TPMO : BoundEntity
	{
		/// <summary>
		/// Id Tipo Prestazione
		/// </summary>
		[FieldBinding("IDTPRS___UID", null, false, true, "Id Tipo Prestazione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TPRS))]
		[PartNumber("DN3396GD")]
		public String IDTPRS_UID;

		/// <summary>
		/// Id Modalita
		/// </summary>
		[FieldBinding("IDMODI___UID", null, false, true, "Id Modalità")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(MODI))]
		[PartNumber("DN4396GD")]
		public String IDMODI_UID;

    }

	/// <summary>
	/// Tipo procedura esecuzione
	/// </summary>
	[TableBinding("ERP_HIS_TPPE", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-TPPE")]
	public class TPPE : BoundEntity
	{
		/// <summary>
		/// Attivo
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("TN9396FD")]
		public Boolean ATTIVO_SNG;

		/// <summary>
		/// Codice
		/// </summary>
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, true, null)]
		[PartNumber("UN0396FD")]
		public String CODICE_TXC;

		/// <summary>
		/// Testo
		/// </summary>
		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", true, null)]
		[PartNumber("UN1396FD")]
		public String TESTO_TXX;

		/// <summary>
		/// Testo Dicom
		/// </summary>
		[FieldBinding("DCMTESTO_TXC", null, true, true, "Testo Dicom")]
		[FieldRuleString(0, 64, null, true, null)]
		[PartNumber("UN2396FD")]
		public String DCMTESTO_TXC;


		/// <summary>
		/// Get the summary for the current Entity instance
		/// </summary> 
		/// <param name="theSqlTransaction">SQLTransaction in cui la query deve essere eseguita</param>
		/// <param name="theSummaryText">Embedded summary</param>
		/// <param name="theErrorMessage">Informazioni sull'errore e lo stack</param>
		/// <returns>VERO: se l'operazione è riscita senza errori; FALSE: se c'è almeno un errore</returns>
		public override Boolean GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			// The same pattern as the other summaries: an exception becomes an ErrorMessage and a
			// false return.
			try
			{

				theSummaryText = "";
				// The summary is built from the code, not the descriptive text. A null CODICE_TXC
				// gives only the state suffix.
				theSummaryText += this.CODICE_TXC;
				if (this.ATTIVO_SNG)
				{
					// Unlike the other summaries in this file, these suffixes end with a trailing
					// space. Anything that compares or trims the summary text will see the
					// difference.
					theSummaryText += " (Attivo) ";
				}
				else
				{
					theSummaryText += " (Non Attivo) ";
				}
                theErrorMessage = null;

                return true;

			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theSummaryText = null;
				return false;
			}
		}

    }

	/// <summary>
	/// Tipo Prestazione
	/// </summary>
	[TableBinding("ERP_HIS_TPRS", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-TPRS")]
	public class TPRS : BoundEntity
	{
		/// <summary>
		/// Attiva
		/// </summary>
		[FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("YN4396ED")]
		public Boolean ATTIVA_SNG;

		/// <summary>
		/// Codice
		/// </summary>
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("YN5396ED")]
		public String CODICE_TXC;

		/// <summary>
		/// Nome
		/// </summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("YN6396ED")]
		public String NOME_TXG;

		/// <summary>
		/// Codice SSN
		/// </summary>
		[FieldBinding("CSSN_____TXC", null, true, true, "Codice SSN")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("YN7396ED")]
		public String CSSN_TXC;

		/// <summary>
		/// Durata in minuti
		/// </summary>
		[FieldBinding("DURATA___ING", null, true, true, "Durata in minuti")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("YN8396ED")]
		public Int64 DURATA_ING;

		/// <summary>
		/// Richiede Referto
		/// </summary>
		[FieldBinding("RICREFER_SNG", null, true, true, "Richiede Referto")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("YN9396ED")]
		public Boolean RICREFER_SNG;

		/// <summary>
		/// Richiede Mezzo di contrasto
		/// </summary>
		[FieldBinding("RICHMZCN_SNG", null, true, true, "Richiede Mezzo di contrasto")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("YN2396FD")]
		public Boolean RICHMZCN_SNG;


		/// <summary>
		/// Get the summary for the current Entity instance
		/// </summary> 
		/// <param name="theSqlTransaction">SQLTransaction in cui la query deve essere eseguita</param>
		/// <param name="theSummaryText">Embedded summary</param>
		/// <param name="theErrorMessage">Informazioni sull'errore e lo stack</param>
		/// <returns>VERO: se l'operazione è riscita senza errori; FALSE: se c'è almeno un errore</returns>
		public override Boolean GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			// Any exception inside the block becomes an ErrorMessage and a false return.
			try
			{

				theSummaryText = "";
				// The parentheses appear only when a code is set. A null code gives the bare name,
				// while an empty code still gives "() " before the name, e.g. CODICE_TXC "A1" and
				// NOME_TXG "TAC" gives "(A1) TAC".
				if (this.CODICE_TXC != null)
				{
					theSummaryText += "(" + this.CODICE_TXC + ") ";
				}
				theSummaryText += this.NOME_TXG;

                theErrorMessage = null;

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
		/// Restituisce il tipo di Mezzo di contrasto di Default
		/// </summary>
		/// <param name="theTipoMezzoContrasto">Valore del tipo di mezzo contrasto di default oppure null se non impostato</param>
		/// <param name="theErrorMessage">Informazioni sull'errore e lo stack</param>
		/// <returns>VERO: se l'operazione è riscita senza errori; FALSE: se c'è almeno un errore</returns>
		public bool GetMezzoContrastoDefault(out TMZC theTipoMezzoContrasto, out ErrorMessage theErrorMessage)
		{
			// A return of true with a null out value means no single default was found. It does
			// not mean an error occurred.
			try
			{
				// The out value is cleared first, so every path that does not load a row leaves it
				// null.
				theTipoMezzoContrasto = null;

				System.Data.DataTable recordset = null;

				// The query is keyed on this record's own ID_RGD, so the instance must already
				// hold its identifier before this call.
				if (!Beltevan.SDK.Core.Platform.Data.SqlServerDriver.ReadCustomTable(new
				   Beltevan.SDK.Core.Modules.HIS.Queries.GETMEZZOCONTRASTODEFAULTTPREST
				{
					INPUT_ID_TIPO_PRESTAZIONE = { Value = this.ID_RGD }
				}, out recordset, out theErrorMessage))
				{
					// A read failure is thrown here and caught below. This rethrow wraps the same
					// ErrorMessage again instead of returning it directly.
					throw new ErrorMessageException(theErrorMessage);
				}
				// A medium is returned only when exactly one row comes back. Zero rows, or more
				// than one row, both leave the out value null while still returning true.
				if (recordset.Rows.Count == 1)
				{
					theTipoMezzoContrasto = new TMZC();
					// The returned row is loaded into a TMZC, so the query's columns must match
					// the fields bound on TMZC.
					theTipoMezzoContrasto.LoadFromDataRow(recordset.Rows[0]);
				}
				return true;
			}
			catch (System.Exception theException)
			{
				// The out value is reset to null on failure, so a partly loaded medium never
				// reaches the caller.
				theErrorMessage = new ErrorMessage(theException);
				theTipoMezzoContrasto = null;
				return false;
			}
		}
    }

	/// <summary>
	/// Tecnici assegnati alla prestazione
	/// </summary>
	[TableBinding("ERP_HIS_TPTC", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-TPTC")]
	public class TPTC : BoundEntity
	{
		/// <summary>
		/// Id tecnico
		/// </summary>
		[FieldBinding("IDTECN___UID", null, false, true, "Id Tecnico")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TECN))]
		[PartNumber("FN9396GD")]
		public String IDTECN_UID;

		/// <summary>
		/// Id Tipo Prestazione
		/// </summary>
		[FieldBinding("IDTPRS___UID", null, false, true, "Id Tipo Prestazione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TPRS))]
		[PartNumber("GN0396GD")]
		public String IDTPRS_UID;

    }

	/// <summary>
	/// Collegamento tra Tipo Procedura di esecuzione e Tipo prestazione
	/// </summary>
	[TableBinding("ERP_HIS_TPTE", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-TPTE")]
	public class TPTE : BoundEntity
	{
		/// <summary>
		/// Id Tipo Prestazione
		/// </summary>
		[FieldBinding("IDTPRS___UID", null, false, false, "Id Tipo Prestazione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TPRS))]
		[PartNumber("UN7396FD")]
		public String IDTPRS_UID;

		/// <summary>
		/// Id Tipo procedura preliminare esecuzione
		/// </summary>
		[FieldBinding("IDTPPE___UID", null, false, true, "Id Tipo procedura preliminare esecuzione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TPPE))]
		[PartNumber("UN8396FD")]
		public String IDTPPE_UID;

    }

	/// <summary>
	/// Tipo Prestazione - Info Patient predefinite
	/// </summary>
	[TableBinding("ERP_HIS_TPTI", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-TPTI")]
	public class TPTI : BoundEntity
	{
		/// <summary>
		/// Id Tipo Prestazione
		/// </summary>
		[FieldBinding("IDTPRS___UID", null, false, false, "Id Tipo Prestazione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TPRS))]
		[PartNumber("UN4396FD")]
		public String IDTPRS_UID;

		/// <summary>
		/// Id Tipo Info preparatorie Paziente
		/// </summary>
		[FieldBinding("IDTIPP___UID", null, false, true, "Id Tipo Info preparatorie Paziente")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TIPP))]
		[PartNumber("UN5396FD")]
		public String IDTIPP_UID;

    }

	/// <summary>
	/// Tipo di Mezzo di contrasto per la tipologia di prestazione
	/// </summary>
	[TableBinding("ERP_HIS_TPTM", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-TPTM")]
	public class TPTM : BoundEntity
	{
		/// <summary>
		/// Id Tipo Prestazione
		/// </summary>
		[FieldBinding("IDTPRS___UID", null, false, false, "Id Tipo Prestazione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TPRS))]
		[PartNumber("YN9396FD")]
		public String IDTPRS_UID;

		/// <summary>
		/// Id Tipo Mezzo di contrasto
		/// </summary>
		[FieldBinding("IDTMZC___UID", null, false, true, "Id Tipo Mezzo di contrasto")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TMZC))]
		[PartNumber("ZN0396FD")]
		public String IDTMZC_UID;

		/// <summary>
		/// Default
		/// </summary>
		[FieldBinding("DEFAULT__SNG", null, true, true, "Default")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("ZN1396FD")]
		public Boolean DEFAULT_SNG;


		/// <summary>
		/// Operations to be executed before Create on database
		/// </summary>
		/// <param name="theSqlTransaction">SQLTransaction in cui la query deve essere eseguita</param>
		/// <param name="theErrorMessage">Informazioni sull'errore e lo stack</param>
		/// <returns>VERO: se l'operazione è riscita senza errori; FALSE: se c'è almeno un errore</returns>
		protected override Boolean OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// This hook enforces the rule of at most one default contrast medium per exam type,
			// checked against the rows already stored under the same TPRS parent.
			try
			{
				theErrorMessage = null;

				// The check runs only when the new row is flagged as default. Non-default rows can
				// always be created, whatever the siblings hold.
				if (this.DEFAULT_SNG)
				{
					// The parent is read inside the same transaction, so the sibling lookup sees
					// rows written earlier in that transaction. A missing or failed parent read
					// aborts the create.
					TPRS avo_TPRS_PADRE = new TPRS();
					avo_TPRS_PADRE.ID_RGD = this.IDTPRS_UID;
					if (!avo_TPRS_PADRE.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					TPTM avo_Figlio = new TPTM();
					System.Data.DataTable aobj_Figli = new System.Data.DataTable();
					// This loads every TPTM row linked to the parent through IDTPRS___UID, which
					// is the column named in the ParentReference.
					if (!avo_Figlio.Read(new BoundEntity.ParentReference(avo_TPRS_PADRE, "IDTPRS___UID"), aobj_Figli, theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					// The row being created is not stored yet, so any sibling already flagged as
					// default is a conflict. There is no need to exclude the current row here.
					foreach (System.Data.DataRow arow_Figlio in aobj_Figli.Rows)
					{
						TPTM avo_Figlio1 = new TPTM();
						avo_Figlio1.LoadFromDataRow(arow_Figlio);
						if (avo_Figlio1.DEFAULT_SNG)
						{
							theErrorMessage = new ErrorMessage("Non è possibile impostare come Default il Mezzo di contrasto perché ne esiste un'altro già impostato come Default.",
								ErrorMessage.ErrorMessageTypes.LogicalViolation);
							// A LogicalViolation returned as false stops the create without
							// raising an exception. An empty sibling set passes the check.
							return false;
						}
					}
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				return false;
			}
		}

		/// <summary>
		/// Operations to be executed before Update on database
		/// </summary>
		/// <param name="theSqlTransaction">SQLTransaction in cui la query deve essere eseguita</param>
		/// <param name="theErrorMessage">Informazioni sull'errore e lo stack</param>
		/// <returns>VERO: se l'operazione è riscita senza errori; FALSE: se c'è almeno un errore</returns>
		protected override Boolean OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// This mirrors OnBeforeCreate, but the row already exists, so its own stored version
			// must be excluded from the conflict check.
			try
			{
				theErrorMessage = null;

				// Clearing the default flag never needs a check. Only setting it, or keeping it
				// set, is validated.
				if (this.DEFAULT_SNG)
				{
					TPRS avo_TPRS_PADRE = new TPRS();
					avo_TPRS_PADRE.ID_RGD = this.IDTPRS_UID;
					// As in the create path, the parent read uses the caller's transaction, and a
					// failed read aborts the update.
					if (!avo_TPRS_PADRE.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					TPTM avo_Figlio = new TPTM();
					System.Data.DataTable aobj_Figli = new System.Data.DataTable();
					if (!avo_Figlio.Read(new BoundEntity.ParentReference(avo_TPRS_PADRE, "IDTPRS___UID"), aobj_Figli, theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					foreach (System.Data.DataRow arow_Figlio in aobj_Figli.Rows)
					{
						avo_Figlio = new TPTM();
						avo_Figlio.LoadFromDataRow(arow_Figlio);
						// The ID comparison ignores case, so a GUID stored in a different case
						// still counts as this same row. A null ID_RGD on either side throws here
						// and ends in the catch, which returns false.
						if (avo_Figlio.DEFAULT_SNG && this.ID_RGD.ToLower() != avo_Figlio.ID_RGD.ToLower())
						{
							theErrorMessage = new ErrorMessage("Non è possibile impostare come Default il Mezzo di contrasto perché ne esiste un'altro già impostato come Default.",
						ErrorMessage.ErrorMessageTypes.LogicalViolation);
							// The update is refused if any other sibling is already the default.
							// The user must clear that sibling's flag first.
							return false;
						}
					}
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				return false;
			}
		}

	}

	/// <summary>
	/// Tipo procedura Preliminare all'esecuzione
	/// </summary>
	[TableBinding("ERP_HIS_TTPZ", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-TTPZ")]
	public class TTPZ : BoundEntity
	{
		/// <summary>
		/// Attivo
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("ZN6396FD")]
		public Boolean ATTIVO_SNG;

		/// <summary>
		/// Codice
		/// </summary>
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, true, null)]
		[PartNumber("ZN7396FD")]
		public String CODICE_TXC;

		/// <summary>
		/// Testo Dicom
		/// </summary>
		[FieldBinding("DCMTESTO_TXC", null, true, true, "Testo Dicom")]
		[FieldRuleString(0, 64, null, true, null)]
		[PartNumber("ZN8396FD")]
		public String DCMTESTO_TXC;

		/// <summary>
		/// Testo
		/// </summary>
		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", true, null)]
		[PartNumber("ZN9396FD")]
		public String TESTO_TXX;


		/// <summary>
		/// Get the summary for the current Entity instance
		/// </summary> 
		/// <param name="theSqlTransaction">SQLTransaction in cui la query deve essere eseguita</param>
		/// <param name="theSummaryText">Embedded summary</param>
		/// <param name="theErrorMessage">Informazioni sull'errore e lo stack</param>
		/// <returns>VERO: se l'operazione è riscita senza errori; FALSE: se c'è almeno un errore</returns>
		public override Boolean GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			// The same summary pattern as TMZC, but keyed on CODICE_TXC.
			try
			{

				theSummaryText = "";
				// A null code leaves only the state suffix, because null concatenates as an empty
				// string.
				theSummaryText += this.CODICE_TXC;
				if (this.ATTIVO_SNG)
				{
					theSummaryText += " (Attivo)";
				}
				else
				{
					theSummaryText += " (Non Attivo)";
				}
                // Out parameters must be assigned before the method returns true.
                theErrorMessage = null;

                return true;

			}
			catch (Exception exception)
			{
				// On failure the summary is null, so callers must check the returned boolean
				// first.
				theErrorMessage = new ErrorMessage(exception);
				theSummaryText = null;
				return false;
			}
		}

    }
    #endregion

}
