using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SEG.Queries;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
	/// <summary>
	///Rappresenta l'Entity, appartenente al Modulo <i>Dati Personali</i> (<b>SEG</b>), che incapsula i dati delle Funzioni rivestite da un Contatto in ambito aziendale
	///</summary>
	[TableBinding("MDL_SEG_FUNZ")]
	[ModelNumber("MSTMDL-PRJ-ERP-SEG-FUNZ")]
	public class FUNZ : BoundEntity
	{
		/// <summary>
		///Nome di una Funzione aziendale
		///</summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true)]
		[PartNumber("JN1376ND")]
		public string NOME_TXG;
		
		/// <summary>
		///Abbreviazione di una Funzione aziendale
		///</summary>
		[FieldBinding("ABBREV___TXC", null, true, true, "Abbreviazione")]
		[FieldRuleString("TXC", 0, 50, null, false, null)]
		[PartNumber("JN2376ND")]
		public string ABBREV_TXC;
		
		/// <summary>
		///Fornisce un SOT basato sull'oggetto stesso, che è in grado di inquadrare sinteticamente le informazioni peculiari dell'Entity come stringa
		///</summary>
		/// <param name='theSqlTransaction'>Informazioni sulla transazione SQL</param>
		/// <param name='theSummaryText'>Sintesi come stringa delle informazioni peculiari</param>
		/// <param name='theErrorMessage'>Informazioni sull'errore eventualmente scaturito</param>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The summary is just the function name; a null name gives a null summary while
				// the method still returns true.
				theSummaryText = NOME_TXG;

				theErrorMessage = null;
				return true;
			}
			catch (Exception xException)
			{
				theErrorMessage = new ErrorMessage(theException: xException);
				theSummaryText = null;
				return false;
			}
		}
	}
}
