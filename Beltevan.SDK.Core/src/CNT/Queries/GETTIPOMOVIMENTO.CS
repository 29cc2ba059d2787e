using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
	/// Selezione Id Tipo Movimento in base al codice
	/// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETTIPOMOVIMENTO"), QueryBinding (QueryBinding.QueryTypes.Query, "Selezione Id Tipo Movimento in base al codice")]
	public class GETTIPOMOVIMENTO : SqlQueryBase 
	{
		[ParameterBinding("Id Conto"), PartNumber("AN6396MD")]
		public SqlParameter INPUT_ID_CONTO = new SqlParameter("@ID_CONTO", DBNull.Value) { Direction = ParameterDirection.Input }; 

		[ParameterBinding("Codice Movimento"), PartNumber("AN7396MD")]
		public SqlParameter INPUT_CODICE_MOVIMENTO = new SqlParameter("@CODICE_MOVIMENTO", DBNull.Value) { Direction = ParameterDirection.Input }; 
		
        public override string QueryText
        {
            get
            {
				return "U0VMRUNUDQogIE1ETF9DTlRfVE1PVi5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfQ05UX1RNT1YNCklOTkVSIEpPSU4NCiAgTURMX0NOVF9OTU9WIE9OIE1ETF9DTlRfTk1PVi5JRFRJUE1PVl9VSUQgPSBNRExfQ05UX1RNT1YuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfQ05UX05NT1YuSURDT05UT19fVUlEID0gQElEX0NPTlRPDQogIEFORA0KICBNRExfQ05UX05NT1YuQ09ESUNFX19fVFhDID0gQENPRElDRV9NT1ZJTUVOVE8=";
			}
		}
    }
}
