/*
 * Maps table MDL_AGE_APAR to a data-only entity with two string keys. One is bound to ARGM and the
 * other to APPU. It declares no methods, so all behaviour comes from BoundEntity.
 */
namespace Beltevan.SDK.Core.Modules.AGE.Classes
{
	#region REGION: MSTMDL-PRJ-ERP-AGE-APAR

	using System.Data.SqlClient;
	using Platform;
	using Platform.Data;


    [TableBinding("MDL_AGE_APAR")]
    [ModelNumber("MSTMDL-PRJ-ERP-AGE-APAR")]
    public class APAR : BoundEntity
    {

        [FieldBinding("IDARGOM__UID", null, false, true, "Id Argomento del Calendario")]
        [FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(ARGM))]

		[PartNumber("FN2376ED")]
		public string IDARGOM_UID;

        [FieldBinding("IDAPPUNT_UID", null, false, false, "Id Appuntamento")]
        [FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(APPU))]

		[PartNumber("FN3376ED")]
		public string IDAPPUNT_UID;


    }

	#endregion REGION: MSTMDL-PRJ-ERP-AGE-APAR
}
