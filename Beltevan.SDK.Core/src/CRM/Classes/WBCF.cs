using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
	#region Class: WBCF
	/// <summary>
	///		Configurazione Web CRM
	/// </summary>
	[ModelNumber("MSTMDL-PRJ-ERP-CRM-WBCF")]
	[TableBinding("MDL_CRM_WBCF", false, true, false)]
	public class WBCF : BoundEntity
	{
		#region Fields

		/// <summary>
		///		Id cultura
		///		UID of the column MDL_CRM_WBCF.CULTURE__UID
		///		<br/>
		///		Foreign key of the table MDL_CRM_WBCF
		/// </summary>
		[PartNumber("BN3366FD")]
		[FieldBinding("CULTURE__UID", null, true, true, "Culture")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.CRM.Classes.CULT))]
		public string CULTURE_UID;

		/// <summary>
		///		Id Informativa Privacy Policy
		///		UID of the column MDL_CRM_WBCF.IDINFO___UID
		///		<br/>
		///		Foreign key of the table MDL_CRM_WBCF
		/// </summary>
		[PartNumber("CN4396BD")]
		[FieldBinding("IDINFO___UID", null, true, true, "Id Informativa Privacy Policy")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.PRI.Classes.INFO))]
		public string IDINFO_UID;

		/// <summary>
		///		Testo condizioni di utilizzo
		///		TXX of the column MDL_CRM_WBCF.TERMS____TXX
		/// </summary>
		[PartNumber("CN0366FD")]
		[FieldBinding("TERMS____TXX", null, true, true, "Testo condizioni di utilizzo")]
		[FieldRuleString("TXX", false)]
		public string TERMS_TXX;

		/// <summary>
		///		Tema
		///		TXG of the column MDL_CRM_WBCF.TEMA_____TXG
		/// </summary>
		[PartNumber("BN8366FD")]
		[FieldBinding("TEMA_____TXG", null, true, true, "Tema")]
		[FieldRuleString("TXG", true)]
		public string TEMA_TXG;

		/// <summary>
		///		Data fine validità
		///		DTC of the column MDL_CRM_WBCF.DTEND____DTC
		/// </summary>
		[PartNumber("BN2366FD")]
		[FieldBinding("DTEND____DTC", null, true, true, "Data fine validità")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		public DateTime? DTEND_DTC;

		/// <summary>
		///		Data inizio validità
		///		DTC of the column MDL_CRM_WBCF.DTSTART__DTC
		/// </summary>
		[PartNumber("BN1366FD")]
		[FieldBinding("DTSTART__DTC", null, true, true, "Data inizio validità")]
		[FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
		public DateTime? DTSTART_DTC;

		/// <summary>
		///		Titolo pagine
		///		TXG of the column MDL_CRM_WBCF.TITOLO___TXG
		/// </summary>
		[PartNumber("BN4366FD")]
		[FieldBinding("TITOLO___TXG", null, true, true, "Titolo pagine")]
		[FieldRuleString("TXG", true)]
		public string TITOLO_TXG;

		/// <summary>
		///		Immagine header
		///		FLG of the column MDL_CRM_WBCF.IMGHEAD__FLG
		/// </summary>
		[PartNumber("CN7366FD")]
		[FieldBinding("IMGHEAD__FLG", null, true, true, "Immagine header")]
		[FieldRuleString("FLG", false)]
		public string IMGHEAD_FLG;

		/// <summary>
		///		Url del sito
		///		TXG of the column MDL_CRM_WBCF.URL______TXG
		/// </summary>
		[PartNumber("CN1366FD")]
		[FieldBinding("URL______TXG", null, true, true, "Url del sito")]
		[FieldRuleString("TXG", true)]
		public string URL_TXG;

		/// <summary>
		///		OTP Web
		///		SNG of the column MDL_CRM_WBCF.OTPWEB___SNG
		/// </summary>
		[PartNumber("GN5396DD")]
		[FieldBinding("OTPWEB___SNG", null, true, true, "OTP Web")]
		[FieldRuleBoolean("SNG", false)]
		public bool OTPWEB_SNG;

		/// <summary>
		///		Id Gruppo Aziende Organi
		///		UID of the column MDL_CRM_WBCF.IDGRUORG_UID
		///		<br/>
		///		Foreign key of the table MDL_CRM_WBCF
		/// </summary>
		[PartNumber("KN7396ED")]
		[FieldBinding("IDGRUORG_UID", null, true, true, "Id Gruppo Aziende Organi")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEG.Classes.GRUP))]
		public string IDGRUORG_UID;

		/// <summary>
		///		Privacy Link
		///		TXX of the column MDL_CRM_WBCF.PRIVACY__TXX
		/// </summary>
		[PartNumber("MN1396ED")]
		[FieldBinding("PRIVACY__TXX", null, true, true, "Privacy Link")]
		[FieldRuleString("TXX", false)]
		public string PRIVACY_TXX;

		/// <summary>
		///		Query per ruoli dinamici sessione
		///		SQL of the column MDL_CRM_WBCF.SQLROLES_SQL
		/// </summary>
		[PartNumber("MN3396ED")]
		[FieldBinding("SQLROLES_SQL", null, true, true, "Query per ruoli dinamici sessione")]
		[FieldRuleString("SQL", false)]
		public string SQLROLES_SQL;

		/// <summary>
		///		Tooltip Campi Bloccati
		///		TXC of the column MDL_CRM_WBCF.TTFLDLO__TXC
		/// </summary>
		[PartNumber("LN0396GD")]
		[FieldBinding("TTFLDLO__TXC", null, true, true, "Tooltip Campi Bloccati")]
		[FieldRuleString(0, 1000, null, false, null)]
		public string TTFLDLO_TXC;

		/// <summary>
		///		Messaggio per contatti omonimi non visibili
		///		TXC of the column MDL_CRM_WBCF.MSGOMONI_TXC
		/// </summary>
		[PartNumber("FN9396PD")]
		[FieldBinding("MSGOMONI_TXC", null, true, true, "Messaggio per contatti omonimi non visibili")]
		[FieldRuleString(0, 1000, null, false, null)]
		public string MSGOMONI_TXC;

		/// <summary>
		///		Includi le aziende partecipate alle aziende del gruppo per il modulo Organi
		///		SNG of the column MDL_CRM_WBCF.ORGNHOLD_SNG
		/// </summary>
		[PartNumber("LN5396RD")]
		[FieldBinding("ORGNHOLD_SNG", null, true, true, "Includi le aziende partecipate alle aziende del gruppo per il modulo Organi")]
		[FieldRuleBoolean("SNG", false)]
		public bool ORGNHOLD_SNG;

		#endregion

		#region Methods

		/// <summary>
		///		Metodo usato per ricavare la configurazione web del CRM per la cultura specificata
		/// </summary>
		/// <param name="theCulture">Cultura per la quale ricavare la configurazione</param>
		/// <param name="theWBCF">Configurazione trovata</param>
		/// <param name="theErrorMessage">Eventuale messaggio di errore</param>
		/// <returns>True se non ci sono stati errori</returns>
		public bool GetCurrentConfiguration(string theCulture, out WBCF theWBCF, out ErrorMessage theErrorMessage)
		{
			// Every exit sets both out parameters: the configuration only on success, otherwise
			// null with an error message. Query and driver failures become exceptions here so they
			// reach the same catch block as any other fault.
			try
			{
				// Inizializzazioni
				DataTable aWBCF_DATACURRENT = null;

				// Recupera la configurazione corrente
				Queries.READWEBCONFIGURATION aQUERY = new Queries.READWEBCONFIGURATION();

				// Imposta i parametri di ricerca
				aQUERY.INPUT_CODICE___TXG.Value = theCulture;

				// Esegue la query
				if (!SqlServerDriver.ReadCustomTable(aQUERY, out aWBCF_DATACURRENT, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Verifica se non sono state trovate
				if (aWBCF_DATACURRENT.Rows.Count == 0)
				{
					// Imposta il messaggio di errore
					theErrorMessage = new ErrorMessage("Configurazione web del CRM non trovata");

					// Imposta il risultato e esce
					theWBCF = null;
					// No row for the culture is reported as a failure, not as a missing default.
					// Callers must check the return value before using theWBCF, which is null
					// here.
					return false;
				}

				// Verifica se ci sono più righe e che ci sia una sola configurazione
				if (aWBCF_DATACURRENT.Rows.Count > 1)
				{
					// Imposta il messaggio di errore
					theErrorMessage = new ErrorMessage("Configurazione web del CRM duplicata");

					// Imposta il risultato e esce
					theWBCF = null;
					// More than one row is treated as an error instead of taking the first one.
					// Two overlapping configurations for the same culture would otherwise let the
					// choice depend on the order in which rows are read.
					return false;
				}

				// Inizializzazioni
				theWBCF = new WBCF();

				// Carica la riga ottenuta nell'oggetto specificato
				theWBCF.LoadFromDataRow(aWBCF_DATACURRENT.Rows[0]);

				// Restituisce il risultato positivo
				return true;
			}

			#region Error Handling

			catch (Exception e)
			{
				// Restituisce il messaggio di errore
				theErrorMessage = new ErrorMessage(e);

				// Esce restituendo falso
				theWBCF = null;
				// Any exception, including one from LoadFromDataRow, ends up here. The caller then
				// gets false, a null configuration and the exception wrapped in the error message,
				// never a half-loaded object.
				return false;
			}

			#endregion
		}

		/// <summary>
		///		Restituisce la lista dei "Temi" disponibili
		/// </summary>
		/// <param name="theCustomData">Dati personalizzati passati alla funzione</param>
		/// <param name="theParentKeys">Eventuali chiavi dei parent</param>
		/// <param name="theListaTemi">Lista restituita</param>
		/// <param name="theDefaultValue">Valore predefinito da usare</param>
		/// <param name="theErrorMessage">Eventuale messaggio di errore</param>
		/// <returns>True se l'operazione è andata a buon fine, |False in caso contrario</returns>
		public bool UIGetListaTemi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTemi, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			// The signature matches the list-provider pattern, so theCustomData and theParentKeys
			// are accepted but not read. The list is the same whatever the context.
			try
			{
				// Inizializzazioni
				theErrorMessage = null;
				// No default is proposed, so the caller's own empty or current value is kept.
				theDefaultValue = null;

				// Restituisce la lista dei temi
				theListaTemi = new List<KeyValuePair<object, string>>();
				// "STANDARD" is both the stored key and the text shown, and is the only theme
				// offered. A value saved in TEMA_TXG from this list can therefore only be
				// "STANDARD".
				theListaTemi.Add(new KeyValuePair<object, string>("STANDARD", "STANDARD"));

				// Restituisce il risultato
				return true;
			}

			#region Error Handling

			catch (Exception e)
			{
				// Restituisce il messaggio di errore
				theErrorMessage = new ErrorMessage(e);

				// Esce restituendo il risultato negativo
				theListaTemi = null;
				// Both outs are reset so that a failed call never returns a partly filled list.
				theDefaultValue = null;
				return false;
			}

			#endregion
		}

		#endregion
	}
	#endregion
}
