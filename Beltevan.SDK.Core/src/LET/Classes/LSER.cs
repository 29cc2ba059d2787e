/*
 * Maps table ERP_LET_LSER to a BoundEntity with two UID string fields, linked through
 * ParentBinding to a LETT parent and a SERV parent.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.CMS.Classes;

namespace Beltevan.SDK.Core.Modules.LET.Classes
{
	/// <summary>
	/// Lista dei servizi associabili ad un documento di lettera
	/// </summary>
	[TableBinding("ERP_LET_LSER")]
	[ModelNumber("TELNEREX-PRJ-ERP-LET-LSER")]
	public class LSER : BoundEntity
	{
		[FieldBinding("IDLETT___UID", null, false, false, "Id Lettera")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(LETT))]
		[PartNumber("SN2396FD")]
		public string IDLETT_UID;

		/// <summary>
		/// SERV is the entity declared in this module for table ERP_LET_SERV.
		/// </summary>
		[FieldBinding("IDSERV___UID", null, false, true, "Id Servizio")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(SERV))]
		[PartNumber("SN3396FD")]
		public string IDSERV_UID;
	}
}
