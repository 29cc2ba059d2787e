//------------------------------------------------------------------------------
// 
//     Classe RSCO
//     Contiene l'implementazione dell'entità RSCO   
// 
// - NON MODIFICARE -     
//      
//     Contenuto autogenerato il 05/02/2026 13.17.10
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
	/// La classe RSCO implementa l'entità RSCO.
	/// </summary>
	/// <remarks>
	/// Opzioni Servizio Riservato.
	/// </remarks>
	[TableBinding("MDL_BMS_RSCO")]
	[ModelNumber("MSTMDL-PRJ-ERP-BMS-RSCO")]
	public class RSCO : BoundEntity
	{
		/// <summary>
		/// Id Opzione del Gruppo del Tipo di Servizio
		/// </summary>
		[FieldBinding("IDTSOP___UID", null, false, true, "Id Opzione del Gruppo del Tipo di Servizio")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TSOP))]
		[PartNumber("KN5376HD")]
		public string IDTSOP_UID;

		/// <summary>
		/// Id Servizio Riservato
		/// </summary>
		[FieldBinding("IDRSCS___UID", null, false, false, "Id Servizio Riservato")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RSCS))]
		[PartNumber("KN4376HD")]
		public string IDRSCS_UID;
	}
	
}
