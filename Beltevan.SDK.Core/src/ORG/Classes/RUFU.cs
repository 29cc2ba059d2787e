using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
	/// <summary>
	/// Oggetto di binding per le funzioni dei ruoli delle commissioni
	/// </summary>
	/// 
	[TableBinding("MDL_ORG_RUFU", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-ORG-RUFU")]
	public class RUFU : BoundEntity
	{
		/// <summary>
		/// Id Ruolo della Commissione
		/// </summary>
		/// 
		[FieldBinding("IDRUCO___UID", null, false, false, "Id Ruolo della Commissione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RUCO))]
        [PartNumber("UN4396CD")]
		public string IDRUCO_UID;

		/// <summary>
		/// Id della Funzione
		/// </summary>
		/// 
		[FieldBinding("IDFUNZ___UID", null, false, true, "Id Funzione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(FUNZ))]
		[PartNumber("UN5396CD")]
		public string IDFUNZ_UID;
	}
}
