using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
	/// Selezione dell'ultimo progressivo per un movimento
	/// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETULTIMOPROGRESSIVO"), QueryBinding (QueryBinding.QueryTypes.Query, "Selezione dell'ultimo progressivo per un movimento")]
	public class GETULTIMOPROGRESSIVO : SqlQueryBase 
	{
		[ParameterBinding("Id Conto"), PartNumber("AN9396MD")]
		public SqlParameter INPUT_ID_CONTO = new SqlParameter("@ID_CONTO", DBNull.Value) { Direction = ParameterDirection.Input }; 
		
        public override string QueryText
        {
            get
            {
				return "U0VMRUNUDQogIFBST0dSRVNTX0lORyA9IENPQUxFU0NFKE1BWChQUk9HUkVTU19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBNRExfQ05UX01PVk0NCldIRVJFDQogIE1ETF9DTlRfTU9WTS5OQ05USURfX19VSUQgPSBASURfQ09OVE8=";
			}
		}
    }
}
