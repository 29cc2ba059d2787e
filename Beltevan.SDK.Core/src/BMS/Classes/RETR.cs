//------------------------------------------------------------------------------
// 
//     Classe RETR
//     Contiene l'implementazione dell'entità RETR   
// 
// - NON MODIFICARE -     
//      
//     Contenuto autogenerato il 09/02/2026 11.14.50
// 
//     Template personalizzato aggiornato il 26/02/2024
// 
// SDK Versione 7.40.100.0
// 
//------------------------------------------------------------------------------
using System.Data.SqlClient;
using System.Xml.Serialization;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
	/// <summary>
	/// La classe RETR implementa l'entità RETR.
	/// </summary>
	[TableBinding("MDL_BMS_RETR")]
	[ModelNumber("MSTMDL-PRJ-ERP-BMS-RETR")]
	public class RETR : BoundEntity
	{
		/// <summary>
		/// Id Tipo di Risorsa
		/// </summary>
		[FieldBinding("IDTRIS___UID", null, false, true, "Id Tipo di Risorsa")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TRIS))]
		[PartNumber("PN3376GD")]
		public string IDTRIS_UID;

		/// <summary>
		/// Id Apparecchiatura disponibile per la Configurazione della Sala
		/// </summary>
		[FieldBinding("IDREQP___UID", null, false, false, "Id Apparecchiatura disponibile per la Configurazione della Sala")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(REQP))]
		[PartNumber("PN2376GD")]
		public string IDREQP_UID;
	}
	
}
