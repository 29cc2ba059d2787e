/*
 * Defines a persistable record of one copy belonging to a CLOT lot, mapped to table SYS_DMS_CCOP,
 * holding its type, number, notes, medium name, location, path and two timestamps. Attributes on
 * each public field bind it to a column and a validation rule. The two date fields double as
 * status markers, with the archive date's transition declared from the CREAZ status. A UI handler
 * supplies the fixed choices for the copy type field.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
	[TableBinding("SYS_DMS_CCOP", false, true, false)]
	[ModelNumber("MSTSYS-PRJ-ERP-DMS-CCOP")]
	public class CCOP : BoundEntity
	{	[FieldBinding("IDCLOT___UID", null, false, false, "Id Lotto")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.DMS.Classes.CLOT))]
		[PartNumber("WN5396OD")] public string IDCLOT_UID;
		/// <summary>
		/// Holds one of the keys 0–4 offered by UIGetListaTipologie, where 0 is the
		/// "&lt;selezione&gt;" placeholder rather than a real medium.
		/// </summary>
		[FieldBinding("TIPO_____ING", null, true, true, "Tipologia della copia")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("RN8396GD")] public long TIPO_ING;
		[FieldBinding("NUMERO___ING", null, false, false, "Numero")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("RN9396GD")] public long NUMERO_ING;
		[FieldBinding("NOTE_____TXX", null, true, true, "Note")]
		[FieldRuleString("TXX", false)]
		[PartNumber("SN0396GD")] public string NOTE_TXX;
		[FieldBinding("NOMESUPP_TXG", null, true, true, "Nome Supporto")]
		[FieldRuleString("TXG", false)]
		[PartNumber("SN1396GD")] public string NOMESUPP_TXG;
		[FieldBinding("UBICAZ___TXG", null, true, true, "Ubicazione")]
		[FieldRuleString("TXG", false)]
		[PartNumber("SN2396GD")] public string UBICAZ_TXG;
		/// <summary>
		/// The column default GETDATE() fills this in on insert when no value is given.
		/// </summary>
		[FieldBinding("DTCREAZ__DTC", "GETDATE()", true, true, "Data di creazione")]
		[FieldRuleDate(0, 3155378112000000000L, true)]
		[FieldStatusBinding("In attesa", "CREAZ")]
		[FieldStatusTransition(null, 10, "Predisposta")]
		[PartNumber("SN3396GD")] public DateTime? DTCREAZ_DTC;
		[FieldBinding("DTARCHIV_DTC", null, true, true, "Data di esecuzione")]
		[FieldRuleDate(0, 3155378112000000000L, true)]
		[FieldStatusBinding("Eseguita", "ARCHI")]
		[FieldStatusTransition("CREAZ", 10, "Eseguita")]
		[PartNumber("SN4396GD")] public DateTime? DTARCHIV_DTC;
		[FieldBinding("PERCORSO_TXG", null, true, true, "Percorso")]
		[FieldRuleString("TXG", false)]
		[PartNumber("SN5396GD")] public string PERCORSO_TXG;

		#region UI FIELD HANDLERS
		/// <summary>
		/// Ignores all three inputs and always builds the same five-entry list; theDefaultValue
		/// stays null, so no entry is preselected. Any exception nulls the outputs, wraps the error
		/// and returns false.
		/// </summary>
		public bool UIGetListaTipologie(object theCustomData, SortedList theParentKeys, out System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object,string>> theListaTipologie, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{	try {
				theErrorMessage = null;
				theDefaultValue = null;
				theListaTipologie = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<object,string>>();
				// Keys are boxed longs so they compare equal to the long TIPO_ING value; a boxed
				// int 0 would not equal a boxed long 0.
				theListaTipologie.Add(new System.Collections.Generic.KeyValuePair<object, string>(0L, "<selezione>"));
				theListaTipologie.Add(new System.Collections.Generic.KeyValuePair<object, string>(1L, "HDD"));
				theListaTipologie.Add(new System.Collections.Generic.KeyValuePair<object, string>(2L, "NAS"));
				theListaTipologie.Add(new System.Collections.Generic.KeyValuePair<object, string>(3L, "CD/DVD"));
				theListaTipologie.Add(new System.Collections.Generic.KeyValuePair<object, string>(4L, "TAPE"));
				return true;
			} catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				theListaTipologie = null;
				theDefaultValue = null;
				return false;
			}
		}
		#endregion
	}
}
