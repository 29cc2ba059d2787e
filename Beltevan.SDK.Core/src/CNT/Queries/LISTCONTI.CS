using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
	/// Lista dei Conti correnti
	/// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-LISTCONTI"), QueryBinding (QueryBinding.QueryTypes.Query, "Lista dei Conti correnti")]
	public class LISTCONTI : SqlQueryBase 
	{
		
        public override string QueryText
        {
            get
            {
				return "U0VMRUNUDQogIE1ETF9DTlRfTkNOVC5JRF9fX19fX19SR0QsDQogIE1ETF9DTlRfVENOVC5OT01FX19fX19UWEcgQVMgVGlwb0NvbnRvLA0KICBNRExfQ05UX05DTlQuTk9NRV9fX19fVFhHIEFTIE5vbWVDb250bywNCiAgTURMX0NOVF9OQ05ULk5VTUVST19fX1RYRyBBUyBOdW1lcm9Db250bw0KICANCkZST00NCiAgTURMX0NOVF9OQ05UDQpJTk5FUiBKT0lODQogIE1ETF9DTlRfVENOVCBPTiBNRExfQ05UX1RDTlQuSURfX19fX19fUkdEID0gTURMX0NOVF9OQ05ULlRDTlRJRF9fX1VJRA0KT1JERVIgQlkNCiAgTURMX0NOVF9OQ05ULk5PTUVfX19fX1RYRw==";
			}
		}
    }
}
