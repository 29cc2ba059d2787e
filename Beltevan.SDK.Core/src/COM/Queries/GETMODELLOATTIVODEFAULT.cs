/*
 * Defines a SQL query through SqlQueryBase that has no input parameter fields, so an instance can
 * be run as soon as it is created. Everything it selects on is fixed inside the text that its
 * QueryText property returns.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.COM.Queries
{
	/// <summary>
	///		Ricerca del Modello predefinito
	/// </summary>
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca del Modello predefinito")]
	[ModelNumber("TELNEREX-PRJ-ERP-COM-QRY-GETMODELLOATTIVODEFAULT")]
	public class GETMODELLOATTIVODEFAULT : SqlQueryBase
	{
		#region Properties

		public override string QueryText
		{
			get { return "U0VMRUNUDQogIFNZU19ETVNfRlBUUi5JREZJTEVfX19VSUQNCkZST00NCiAgTURMX0NPTV9PRk1PDQpJTk5FUiBKT0lODQogIFNZU19ETVNfRlBUUiBPTiBTWVNfRE1TX0ZQVFIuSURfX19fX19fUkdEID0gTURMX0NPTV9PRk1PLklERklMRV9fX0ZMRw0KV0hFUkUNCiAgTURMX0NPTV9PRk1PLkFUVElWT19fX1NORyA9IDENCiAgQU5EDQogIE1ETF9DT01fT0ZNTy5ERUZBVUxUX19TTkcgPSAx"; }
		}

		#endregion
	}
}
