using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Modules.HIS.Classes;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    /// <summary>
    /// Testi parrticolari per ogni prenotazione/informazione preparatoria
    /// </summary>
	[TableBinding("ERP_HIS_PRTI", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-PRTI")]
	public class PRTI : BoundEntity
    {
        #region Dati



        /// <summary>
		/// Id Prenotazione
		/// </summary>
		[FieldBinding("IDPREN___UID", null, false, false, "Id Prenotazione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(PREN))]
		[PartNumber("VN2396FD")]
		public string IDPREN_UID;

        /// <summary>
		/// Id Tipo Preparazione
		/// </summary>
		[FieldBinding("IDTIPP___UID", null, false, false, "Id Tipo Info preparatorie Paziente")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TIPP))]
		[PartNumber("VN3396FD")]
		public string IDTIPP_UID;

        /// <summary>
		/// Disabilitata
		/// </summary>
		[FieldBinding("DISABIL__SNG", null, true, true, "Disabilitata")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("VN4396FD")]
		public bool DISABIL_SNG;

        /// <summary>
		/// Descrizione
		/// </summary>
		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", true, null)]
		[PartNumber("VN5396FD")]
		public string TESTO_TXX;


        #endregion
    }
}
