/*
 * Binds MDL_PRI_SCTR rows, which hold a code and a text, and offers queries keyed on the row's
 * ID_RGD. GetSummary builds a display string from both fields. VerificaValiditaAttualeTrattamento
 * and ListaContattiAutorizzati run named database queries with that id and reduce the result to a
 * flag or a list of strings. Both pass this.ID_RGD, so it should identify the row before either is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

// Descrizione:
// Questa classe incapsula l'accesso alla tabella [MDL_PRI_SCTR]

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
	[TableBinding("MDL_PRI_SCTR")]
	[ModelNumber("MSTMDL-PRJ-ERP-PRI-SCTR")]
	public class SCTR : BoundEntity
	{
		// Campi
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, true, null)]
		[PartNumber("QN6376HD")]
		public string CODICE_TXC;

		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", true, null)]
		[PartNumber("QN4376HD")]
		public string TESTO_TXX;

		// Metodi
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = CODICE_TXC;

				// Long text is cut to 50 characters: code "A1" with a 70-character text gives "A1
				// (" plus the first 50 characters plus ")", while a null text gives "A1 ()".
				if (TESTO_TXX != null && TESTO_TXX.Length >= 50)
				{
					theSummaryText = theSummaryText + " (" + TESTO_TXX.Substring(0, 50) + ")";
				}
				else
				{
					theSummaryText = theSummaryText + " (" + TESTO_TXX + ")";
				}
				
				theErrorMessage = null;
				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				theSummaryText = null;
				return false;
			}
		}

		public bool VerificaValiditaAttualeTrattamento(SqlTransaction theSqlTransaction, string theIdContattoPersona, out bool theValidita, out ErrorMessage theErrorMessage)
		{
			try
			{
				theValidita = false;
				DataTable miaTabellaRisultato = new DataTable();
				List<SqlParameter> parametri = new List<SqlParameter>();
				parametri.Add(new SqlParameter("@ID_CONTATTO", theIdContattoPersona));
				parametri.Add(new SqlParameter("@ID_TRATTAMENTO", this.ID_RGD));

				if (!SqlServerDriver.ReadCustomTable("PRI_VERIFICAVALIDITAATTUALETRATTAMENTO", parametri, theSqlTransaction, out miaTabellaRisultato, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Valid only when exactly one row comes back; zero or several rows give false
				// while the method itself still returns true.
				if (miaTabellaRisultato.Rows.Count == 1)
				{
					theValidita = true;
				}

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				theValidita = false;
				return false;
			}
		}
		public bool ListaContattiAutorizzati(out List<string> theContatti, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable miaTabellaRisultato = new DataTable();
				List<SqlParameter> parametri = new List<SqlParameter>();
				parametri.Add(new SqlParameter("@IDTRATTAMENTO", this.ID_RGD));

				// Unlike the validity check, this query runs without a transaction.
				if (!SqlServerDriver.ReadCustomTable("PRI_LISTACONTATTITRATTAMENTOAUTORIZZATO", parametri, out miaTabellaRisultato, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				theContatti = new List<string>();

				foreach(DataRow myRiga in miaTabellaRisultato.Rows)
				{
					// Only the first column is kept, converted with ToString, so a DBNull value
					// becomes an empty string.
					theContatti.Add(myRiga[0].ToString());
				}
				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				theContatti = null;
				return false;
			}
		}
	}
}
