using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
	/// Selezione dell'intestazione fiscale attiva
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-INTESTAZIONEFISCALEATTIVA"), QueryBinding (QueryBinding.QueryTypes.Query, "Selezione dell'intestazione fiscale attiva")]
	public class INTESTAZIONEFISCALEATTIVA : SqlQueryBase 
	{
		
        public override string QueryText
        {
            get
            {
				return "U0VMRUNUICANCiAgTURMX0NOVF9JTkZTLklEX19fX19fX1JHRA0KDQpGUk9NDQogIE1ETF9DTlRfSU5GUw0KV0hFUkUNCiAgR0VUREFURSgpIEJFVFdFRU4gREFUQUlOSVpfRFRDIEFORCBEQVRBRklORV9EVEM=";
			}
		}
    }
}
