using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Modules.HIS.Classes;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    /// <summary>
    /// Note Referto, per ogni medico del referto
    /// </summary>
	[TableBinding("ERP_HIS_REFN", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-REFN")]
	public class REFN : BoundEntity
    {
        #region Dati



        /// <summary>
		/// Id Referto
		/// </summary>
		[FieldBinding("IDREFT___UID", null, false, false, "Id Referto")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(REFT))]
		[PartNumber("GN9396FD")]
		public string IDREFT_UID;

        /// <summary>
		/// Id Medico
		/// </summary>
		[FieldBinding("IDMEDI___UID", null, false, true, "Id Medico")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(MEDI))]
		[PartNumber("HN0396FD")]
		public string IDMEDI_UID;


        #endregion
    }
}
