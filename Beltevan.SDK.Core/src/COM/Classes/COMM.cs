/*
 * Models a record bound to table MDL_COM_COMM, linked to a rate plan, a customer and a customer
 * contact, whose status follows the date fields it carries. Before a create, OnBeforeCreate fixes
 * the reference year from the server date when needed. It then asks GetUltimoNumeroCommessa for a
 * number within that year and builds the code from both, so the year must be settled first.
 * Validate requires a four-digit year, and OnBeforeUpdate lets the year change only while the
 * record is in the BOZZA status.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using System.Data;
using Beltevan.SDK.Core.Modules.COM.Queries;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
	// Implementation of the representative class for "/SdkTest/COM/COMM".

	[TableBinding("MDL_COM_COMM", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-COMM")]
	public class COMM : BoundEntity
	{

		[FieldBinding("IDPIATAR_UID", null, true, true, "Id Piano Tariffario")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(PTAR))]
		[PartNumber("VN2366JD")]
		public string IDPIATAR_UID;

		[FieldBinding("IDCLIENT_UID", null, true, true, "Id Cliente Contabilità")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(Modules.CNT.Classes.CUST))]
		[PartNumber("DN1376CD")]
		public string IDCLIENT_UID;

		[FieldBinding("IDCONTAF_UID", null, true, true, "Id Contatto del Cliente Affidato")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(Modules.SEG.Classes.CONT))]
		[PartNumber("LN6396CD")]
		public string IDCONTAF_UID;

		/// <summary>
		/// Setting this date is bound to status ATTIV, with transitions declared from BOZZA and
		/// from CHIUS; DATACHIU_DTC and REGDATA_DTR declare the other two statuses.
		/// </summary>
		[FieldBinding("DATAINIZ_DTC", null, true, true, "Data di attivazione")]
		[FieldRuleDate(0, 3155378112000000000, true, false, 0L)]
		[PartNumber("VN9356YD")]
		[FieldStatusBinding("Attiva", "ATTIV")]
		[FieldStatusTransition("BOZZA", 10, "Attiva")]
		[FieldStatusTransition("CHIUS", 20, "Riattiva")]
		public DateTime? DATAINIZ_DTC;

		/// <summary>
		/// OnBeforeCreate overwrites this with the value from GetUltimoNumeroCommessa, so any
		/// number set before a create is replaced.
		/// </summary>
		[FieldBinding("NUMERO___ING", null, false, false, "Numero della Commessa")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("UN0366QD")]
		public long NUMERO_ING;

		[FieldBinding("DATACHIU_DTC", null, true, true, "Data di chiusura")]
		[FieldRuleDate(0, 3155378112000000000, true, false, 0L)]
		[PartNumber("HN8376ED")]
		[FieldStatusBinding("Chiusa", "CHIUS")]
		[FieldStatusTransition("ATTIV", 10, "Chiudi")]
		public DateTime? DATACHIU_DTC;

		/// <summary>
		/// Defaults to GETDATE() in the database and marks the initial BOZZA status, the only
		/// transition declared from no prior status.
		/// </summary>
		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data di creazione in bozza")]
		[FieldRuleDate("DTR", true, 0L)]
		[PartNumber("UN4356YD")]
		[FieldStatusBinding("In bozza", "BOZZA")]
		[FieldStatusTransition(null, 10, "Crea in bozza")]
		public DateTime? REGDATA_DTR;

		[FieldBinding("CODICOMM_TXG", null, true, true, "Codice Commessa")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("VN8356YD")]
		public string CODICOMM_TXG;

		[FieldBinding("NOTE_____TXX", null, true, true, "Note")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("VN5366QD")]
		public string NOTE_TXX;

		[FieldBinding("INFOPAGA_TXC", null, true, true, "Informazioni sul Pagamento")]
		[FieldRuleString(0, 900, null, false)]
		[PartNumber("VN9366QD")]
		public string INFOPAGA_TXC;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("VN7356YD")]
		public string NOME_TXG;

		[FieldBinding("OPENTALL_SNG", null, true, true, "Tutti gli Account possono aprire Ticket")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("ON7396ED")]
		public bool OPENTALL_SNG;

		/// <summary>
		/// Zero means unset; OnBeforeCreate replaces zero, or any value whose text is not four
		/// characters long, with the server year.
		/// </summary>
		[FieldBinding("ANNO_____ING", null, true, true, "Anno di riferimento")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("MN2396HD")]
		public long ANNO_ING;

		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{

				// Concatenation turns a null part into an empty string, so a missing code gives "
				// - Name" rather than an error.
				theSummaryText = CODICOMM_TXG + " - " + NOME_TXG;

				theErrorMessage = null;
				return true;

			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theSummaryText = null;
				return false;
			}

		}

		public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{

				theErrorMessage = null;

				// il campo Anno deve avere una lunghezza di 4 caratteri
				if (ANNO_ING == 0 || (ANNO_ING != 0 && ANNO_ING.ToString().Length != 4))
				{
					theErrorMessage = new ErrorMessage("Attenzione! L'Anno di riferimento della Commessa deve avere una lunghezza di 4 cifre.");
					return false;
				}

				return true;

			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{

				DateTime? dataCorrente = null;
				// The server date, not the local clock, supplies the default year; if it cannot be
				// read the create is aborted through the catch block.
				if (!SqlServerDriver.GetServerDate(out dataCorrente, theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// se il campo Anno è stato lasciato vuoto, assegno 
				// l'anno della DATA CORRENTE (si presume in fase di INSERIMENTO in bozza)
				if (ANNO_ING == 0 || ANNO_ING.ToString().Length != 4)
				{
					ANNO_ING = dataCorrente.Value.Year; 
				}



				// assegno in automatico il NUMERO di Commessa
				long ultimoNumeroCommessa = 0;
				// The query is filtered by ANNO_ING, so this call must follow the year defaulting
				// above.
				if (!GetUltimoNumeroCommessa(theSqlTransaction, out ultimoNumeroCommessa, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// The number is stored as returned, and the code below is generated only when
				// CODICOMM_TXG is null, so an empty string is kept as is. Example: year 2023 and
				// number 3 give 23/0003; the 0000 format only pads, so number 12345 gives
				// 23/12345.
				NUMERO_ING = ultimoNumeroCommessa;


				// assegno in automatico il CODICE della Commessa (se è vuoto)
				if (CODICOMM_TXG == null)
				{

					// compongo il codice con le ultime due cifre dell'anno di riferimento e il numero
					// (NB la formattazione "0000" per il numero restituisce sempre 4 cifre)
					// es. ANNO/NUMERO
					// es. 21/0001
					// es. 22/0001 
					// es. 23/0003

					CODICOMM_TXG
						= ANNO_ING.ToString().Substring(2, 2)
						+ "/"
						+ NUMERO_ING.ToString("0000");

				}


				return true;

			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{

				// Loads the stored copy by ID_RGD so the incoming year can be compared with the
				// saved one; a read failure aborts the update.
				COMM commDaAggiornare = new COMM();
				commDaAggiornare.ID_RGD = ID_RGD;
				if (!commDaAggiornare.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// se è stato cambiato il campo ANNO tramite la Finestra di Modifica
				if (commDaAggiornare.ANNO_ING != ANNO_ING)
				{
					// la modifica è ammessa solo se il record della Commessa si trova in stato di BOZZA
					if (GetNativeStatusCode() != "BOZZA")
					{
						// A year change outside BOZZA is refused with a message and false, without
						// raising an exception.
						theErrorMessage = new ErrorMessage("Attenzione! L'Anno di riferimento della Commessa può essere cambiato solo quando la Commessa si trova in stato di 'Bozza'.");
						return false;
					}
				}


				return true;

			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		private bool GetUltimoNumeroCommessa(SqlTransaction theSqlTransaction, out long theUltimoNumeroCommessa, out ErrorMessage theErrorMessage)
		{
			try
			{

				// Runs the query for the year in ANNO_ING and reads the first column of the first
				// row as the number.
				GETLASTCOMMESSANUMBER query = new GETLASTCOMMESSANUMBER();
				query.INPUT_ANNO.Value = ANNO_ING;

				DataTable dtResult = null;
				if (!SqlServerDriver.ReadCustomTable(query, theSqlTransaction, out dtResult, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// An empty table, or a value that is not a boxed long, throws here; the catch
				// turns that into false with the number set to 0.
				theUltimoNumeroCommessa = (long)dtResult.Rows[0][0];

				return true;

			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theUltimoNumeroCommessa = 0;
				return false;
			}
		}
	}
}
