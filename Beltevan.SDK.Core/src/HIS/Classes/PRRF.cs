using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Modules.HIS.Classes;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    /// <summary>
    /// Allegati al referto
    /// </summary>
	[TableBinding("ERP_HIS_PRRF", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-PRRF")]
	public class PRRF : BoundEntity
    {
        /// <summary>
		/// ID_RGD Referto
		/// </summary>
		[FieldBinding("IDREFT___UID", null, false, true, "Id Referto")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(REFT))]
		[PartNumber("HN2396FD")]
		public string IDREFT_UID;

        /// <summary>
		/// ID_RGD Prestazione
		/// </summary>
		[FieldBinding("IDPRES___UID", null, false, true, "Id Prestazione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(PRES))]
		[PartNumber("HN3396FD")]
		public string IDPRES_UID;
    }
}
