/*
 * Maps table ERP_LET_TLET to a BoundEntity with a MODL parent link, text codes and three flags. It
 * adds UIGetListaTipiNumeratore, which returns fixed key/label choices whose one-character keys
 * fit the 1,1 bounds given to TIPNUMER_TXC's rule.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.LET.Classes
{
	/// <summary>
	/// Tipo documento di lettera
	/// </summary>
	[TableBinding("ERP_LET_TLET")]
	[ModelNumber("TELNEREX-PRJ-ERP-LET-TLET")]
	public class TLET : BoundEntity
	{
		/// <summary>
		/// Unlike the UID rules in LPRI, LSER and SPRI, this rule's second argument is false.
		/// </summary>
		[FieldBinding("IDMODL___UID", null, true, true, "Id Modello")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(MODL))]
		[PartNumber("LN6396FD")]
		public string IDMODL_UID;
		
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG")]
		[PartNumber("KN5396FD")]
		public string NOME_TXG;
		
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50)]
		[PartNumber("KN6396FD")]
		public string CODICE_TXC;
		
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG")]
		[PartNumber("KN7396FD")]
		public bool ATTIVO_SNG;		
		
		[FieldBinding("TIPNUMER_TXC", null, true, true, "Tipo Numeratore")]
		[FieldRuleString(1, 1)]
		[PartNumber("KN8396FD")]
		public string TIPNUMER_TXC;
		
		[FieldBinding("PUBBPREV_SNG", null, true, true, "Pubblicazione prevista")]
		[FieldRuleBoolean("SNG")]
		[PartNumber("KN9396FD")]
		public bool PUBBPREV_SNG;
		
		[FieldBinding("APPRRICH_SNG", null, true, true, "Approvazione richiesta")]
		[FieldRuleBoolean("SNG")]
		[PartNumber("LN0396FD")]
		public bool APPRRICH_SNG;
		
		
		/// <summary>
		/// Returns three key/label pairs in a fixed order, A Annuale, P Perpetuo, N Senza Numero,
		/// whatever the arguments. theDefaultValue stays null, so no entry is marked as the
		/// default, and the method returns true.
		/// </summary>
		public bool UIGetListaTipiNumeratore(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, String>> theListaTipiNumeratore, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				// Creates a fresh list on every call, so a caller that changes it cannot affect
				// later calls.
				theListaTipiNumeratore = new List<KeyValuePair<object, string>>();
				theListaTipiNumeratore.Add(new KeyValuePair<object, string>("A", "Annuale"));
				theListaTipiNumeratore.Add(new KeyValuePair<object, string>("P", "Perpetuo"));
				theListaTipiNumeratore.Add(new KeyValuePair<object, string>("N", "Senza Numero"));
				return true;

			}
			catch (Exception ex)
			{
				// Reached only if building the list throws; all out parameters are then null and
				// the method returns false.
				theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(ex);
				theListaTipiNumeratore = null;
				theDefaultValue = null;
				return false;
			}
		}
	}
}
