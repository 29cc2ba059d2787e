/*
 * Attaches a country or organization type (TPOR) to a row of the controller's processing register
 * (RGTT), with optional free text, as a row of MDL_PRI_TTPO. The class defines only fields, so all
 * reading and saving comes from BoundEntity.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
	/// <summary>
	/// Tipologie dei Paesi o Organizzazioni per i trasferimenti dati
	/// </summary>
	[TableBinding("MDL_PRI_TTPO", false, true, false)]
    [ModelNumber("NORVARIX-PRJ-ERP-PRI-TTPO")]
    public class TTPO : BoundEntity
    {
		[FieldBinding("IDRGTT___UID", null, false, false, "Id Riga Registro Trattamenti del Titolare")]
		[FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RGTT))]
        [PartNumber("ZN6376ND")]
		public String IDRGTT_UID;
		
		[FieldBinding("IDTPOR___UID", null, true, true, "Id Tipo Paese o Organizzazione per trasferimento dati")]
		[FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TPOR))]
        [PartNumber("ZN7376ND")]
		public String IDTPOR_UID;
		
		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("ZN5376ND")]
        public String TESTO_TXX;
    }
}
