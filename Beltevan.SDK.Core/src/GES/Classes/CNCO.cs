/*
 * Holds a cost center's name, code and active flag. It builds the display summary from code and
 * name, and looks up a single center by code through a custom query.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Beltevan.SDK.Core.Modules.GES.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
namespace Beltevan.SDK.Core.Modules.GES.Classes
{
	/// <summary>
	/// Classe di gestione dell'entita' Centri di Costo.
	/// </summary>
	[TableBinding("MDL_GES_CNCO", false, true, false), ModelNumber("MSTMDL-PRJ-ERP-GES-CNCO")]
	public class CNCO : BoundEntity
	{
		#region Properties

		/// <summary>
		/// Nome o descrizione del Centro di Costo.
		/// </summary>
		[FieldBinding("NOME_____TXG", null,true,true,"Nome"),FieldRuleString("TXG",true,null),PartNumber("WN6376KD")] 
		public string NOME_TXG=null;

		/// <summary>
		/// Inidica se il Centro di Costo e' attivo o meno.
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null,true,true,"Attivo"),FieldRuleBoolean("SNG",false),PartNumber("WN7376KD")] 
		public bool ATTIVO_SNG=false;

		/// <summary>
		/// Codice del Centro di Costo.
		/// </summary>
		[FieldBinding("CODICE___TXC", null,true,true,"Codice"),FieldRuleString(0, 50),PartNumber("AN7386XD")] 
		public string CODICE_TXC=null;
		#endregion
		#region Methods
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = "";
				// Example: code A1 and name Sede give "(A1) Sede"; a null code gives only the
				// name, and a null name leaves "(A1) " or an empty string.
				if (CODICE_TXC != null) { theSummaryText += "(" + CODICE_TXC + ") "; }
				theSummaryText += NOME_TXG;
				theErrorMessage = null;
				return true;
			} catch (Exception Ex) { theErrorMessage = new ErrorMessage(Ex); theSummaryText = null; return false; }
		}

		public bool TELNEREX_GetByCode(SqlTransaction theSqlTransaction, string theCode, out CNCO theCNCO, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable vCDCTable = null;
				if (SqlServerDriver.ReadCustomTable(new GETCDCBYCODICE() { INPUT_CODICE = { Value = theCode } }, theSqlTransaction, out vCDCTable, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
				// Only exactly one matching row yields a center; zero or several rows give null
				// while still returning true, so callers must test theCNCO, and false is kept for
				// query failures.
				if (vCDCTable.Rows.Count == 1) 
				{
					theCNCO = new CNCO();
					theCNCO.LoadFromDataRow(vCDCTable.Rows[0]);
				}
				else
				{ 
					theCNCO = null; 
				}
				theErrorMessage = null; return true;
			}
			catch (Exception Ex) { theErrorMessage = new ErrorMessage(Ex); theCNCO = null; return false; }
		}
		#endregion
	}
}
