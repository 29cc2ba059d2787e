/*
 * Stores one filter criterion and turns it into a parameterised SQL condition on MDL_SEG_RAPP.
 * CAMPO_TXC picks the column, OPERQRY_TXC the comparison and VALORE_TXG the value. GetWhereCRAP
 * combines them into a WHERE fragment plus a SqlParameter appended to the caller's list. The two
 * UI list methods supply the exact key strings that GetWhereCRAP switches on, one list for columns
 * and one for operators, so a key added to either list needs a matching branch in GetWhereCRAP.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Security.Principal;
using Taldaro.Logger.Core;
using D360V4.Core;
using System.Xml.Serialization;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.EML.Classes
{
	[TableBinding("MDL_EML_CRAP")]
	[ModelNumber("MSTMDL-PRJ-ERP-EML-CRAP")]
	public class CRAP : BoundEntity
	{
	/// <summary>
	/// Holds a column key from UIGetListaCampiRapportiProf. GetWhereCRAP matches it
	/// case-sensitively and builds no condition for any other value.
	/// </summary>
	[FieldBinding("CAMPO____TXC", null, false, true, "Campo"), FieldRuleString(0, 50, null, true), PartNumber("AN1366MD")]
	public String CAMPO_TXC;
	[FieldBinding("VALORE___TXG", null, true, true, "Valore"), FieldRuleString("TXG", true), PartNumber("AN2366MD")]
	public String VALORE_TXG;
	[FieldBinding("IDREGOLA_UID", null, false, false, "Id Regola"), FieldRuleString("UID", true), ParentBinding(typeof(RULE)), PartNumber("FN1366MD")]
	public String IDREGOLA_UID;
	/// <summary>
	/// Holds UGUALE, DIVERSO or SIMILE, as offered by UIGetListaOperatori; the match in
	/// GetWhereCRAP is exact and case-sensitive.
	/// </summary>
	[FieldBinding("OPERQRY__TXC", null, true, true, "Operatore per la Query"), FieldRuleString(0, 50, null, true), PartNumber("FN6366MD")]
	public String OPERQRY_TXC;
	[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record"), FieldRuleDate("DTR", true), PartNumber("ZN9366LD")]
	public DateTime? REGDATA_DTR;
	
	public void GetWhereCRAP(out String theWhere, ref List<SqlParameter> theParameters)
	{
		theWhere = "";
		String aPar = this.ID_RGD.Replace("-", "");
		switch (this.CAMPO_TXC)
		{
		case "QUALIFIC_TXG":
			if (this.OPERQRY_TXC == "UGUALE")
			{
				theWhere = "MDL_SEG_RAPP.QUALIFIC_TXG = @" + aPar;
			}
			if (this.OPERQRY_TXC == "DIVERSO")
			{
				theWhere = "MDL_SEG_RAPP.QUALIFIC_TXG <> @" + aPar;
			}
			if (this.OPERQRY_TXC == "SIMILE")
			{
				// LIKE takes VALORE_TXG unchanged, so any % or _ wildcards must already be in the
				// stored value.
				theWhere = "MDL_SEG_RAPP.QUALIFIC_TXG LIKE @" + aPar;
			}
			theParameters.Add(new SqlParameter("@" + aPar, this.VALORE_TXG));
			break;
		case "SETTORE__TXG":
			if (this.OPERQRY_TXC == "UGUALE")
			{
				theWhere = "MDL_SEG_RAPP.SETTORE__TXG = @" + aPar;
			}
			if (this.OPERQRY_TXC == "DIVERSO")
			{
				theWhere = "MDL_SEG_RAPP.SETTORE__TXG <> @" + aPar;
			}
			if (this.OPERQRY_TXC == "SIMILE")
			{
				theWhere = "MDL_SEG_RAPP.SETTORE__TXG LIKE @" + aPar;
			}
			theParameters.Add(new SqlParameter("@" + aPar, this.VALORE_TXG));
			break;
		case "NOTE_____TXX":
		{
			if (this.OPERQRY_TXC == "UGUALE")
			{
				theWhere = "MDL_SEG_RAPP.NOTE_____TXX = @" + aPar;
			}
			if (this.OPERQRY_TXC == "DIVERSO")
			{
				theWhere = "MDL_SEG_RAPP.NOTE_____TXX <> @" + aPar;
			}
			if (this.OPERQRY_TXC == "SIMILE")
			{
				theWhere = "MDL_SEG_RAPP.NOTE_____TXX LIKE @" + aPar;
			}
			theParameters.Add(new SqlParameter("@" + aPar, this.VALORE_TXG));
			break;
		}
		}
	}

	public Boolean UIGetListaCampiRapportiProf(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaCampiRapportiProf, out Object theDefaultValue, out ErrorMessage theErrorMessage)
	{
		try
		{
			theErrorMessage = null;
			theDefaultValue = null;
			theListaCampiRapportiProf = new List<KeyValuePair<Object, String>>();
			theListaCampiRapportiProf.Add(new KeyValuePair<Object, String>("QUALIFIC_TXG", "Qualifica del Dipendente"));
			theListaCampiRapportiProf.Add(new KeyValuePair<Object, String>("SETTORE__TXG", "Settore del Dipendente"));
			theListaCampiRapportiProf.Add(new KeyValuePair<Object, String>("NOTE_____TXX", "Note"));
			return true;
		}
		catch (Exception aEx)
		{
			theErrorMessage = new ErrorMessage(aEx);
			theListaCampiRapportiProf = null;
			theDefaultValue = null;
			return false;
		}
	}

	public Boolean UIGetListaOperatori(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, String>> theListaOperatori, out Object theDefaultValue, out ErrorMessage theErrorMessage)
	{
		try
		{
			theErrorMessage = null;
			theDefaultValue = null;
			theListaOperatori = new List<KeyValuePair<Object, String>>();
			theListaOperatori.Add(new KeyValuePair<Object, String>("UGUALE", "UGUALE A"));
			theListaOperatori.Add(new KeyValuePair<Object, String>("DIVERSO", "DIVERSO DA"));
			theListaOperatori.Add(new KeyValuePair<Object, String>("SIMILE", "SIMILE A"));
			return true;
		}
		catch (Exception aEx)
		{
			theErrorMessage = new ErrorMessage(aEx);
			theListaOperatori = null;
			theDefaultValue = null;
			return false;
		}
	}

	}
	
}
