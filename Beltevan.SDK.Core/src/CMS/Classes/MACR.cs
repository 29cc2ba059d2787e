using System;
using System.Collections;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	/// <summary>
	/// Macro of a template: wherever its code appears in the HTML of the template, of its sections
	/// and of its pages, the code is replaced by the macro text.
	/// </summary>
	[TableBinding("MDL_CMS_MACR", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-MACR")]
	public class MACR : BoundEntity
	{
		/// <summary>
		/// Id Template
		/// </summary>
		[FieldBinding("IDTEMPL__UID", null, false, false, "Id Template")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TEMP))]
		[PartNumber("QA1001CM")]
		public string IDTEMPL_UID;

		/// <summary>
		/// Codice della macro, cercato così com'è nel testo
		/// </summary>
		[FieldBinding("CODICE___TXG", null, true, true, "Codice")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("QA1002CM")]
		public string CODICE_TXG;

		/// <summary>
		/// Testo che sostituisce il codice
		/// </summary>
		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("QA1003CM")]
		public string TESTO_TXX;

		/// <summary>
		/// Replaces in theText every macro code (the keys of theMacros) with its text (the values);
		/// longer codes are replaced first, so a code that begins another one does not break it.
		/// A null text is returned as it is.
		/// </summary>
		public static string SostituisciMacro(string theText, SortedList theMacros)
		{
			if (theText == null || theMacros == null)
				return theText;

			List<string> aCodici = new List<string>();
			foreach (object aCodice in theMacros.Keys)
				aCodici.Add(aCodice.ToString());
			aCodici.Sort((a, b) => b.Length.CompareTo(a.Length));

			string aText = theText;
			foreach (string aCodice in aCodici)
			{
				if (aCodice == "")
					continue;
				object aTesto = theMacros[aCodice];
				aText = aText.Replace(aCodice, aTesto == null ? "" : aTesto.ToString());
			}
			return aText;
		}
	}
}
