/*
 * Binds a record that pairs an order phase (OFAS) with a contact (CONT) through two UID keys; it
 * adds no logic beyond BoundEntity.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG;
using Beltevan.SDK.Core.Modules.SEG.Classes;



namespace Beltevan.SDK.Core.Modules.COM.Classes
{
	[TableBinding("MDL_COM_OFAR", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-OFAR")]
	public class OFAR : BoundEntity
	{
		[FieldBinding("IDOFAS___UID", null, false, false, "Id Fase dell'Ordine")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(OFAS))]
		[PartNumber("WN3396ED")]
		public string IDOFAS_UID ;

		/// <summary>
		/// Starts as null, and like IDOFAS_UID it is declared as a parent binding.
		/// </summary>
		[FieldBinding("IDCONT___UID", null, false, true, "Id Contatto")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(CONT))]
		[PartNumber("WN4396ED")]
		public string IDCONT_UID = null ;
		
	}
}
