/*
 * A query object built on SqlQueryBase. It has a constant QueryText and two public input
 * parameters, @PERCORSO_TXG and @CODICE___TXG, and both hold DBNull.Value until a caller sets
 * them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries 
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-FINDTITL")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di un Titolo tramite percorso e codice")]
    public class FINDTITL : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                return 
@"U0VMRUNUIA0KICBTWVNfRE1TX1RJVEwuKiANCg0KRlJPTQ0KICBTWVNfRE1TX1RJVEwNCldIRVJFIA0KICBTWVNfRE1TX1RJVEwuUEVSQ09SU09fVFhHID0gQFBFUkNPUlNPX1RYRw0KICBBTkQNCiAgU1lTX0RNU19USVRMLkNPRElDRV9fX1RYRyA9IENPQUxFU0NFKEBDT0RJQ0VfX19UWEcsIFNZU19ETVNfVElUTC5DT0RJQ0VfX19UWEcpDQpPUkRFUiBCWQ0KICBTWVNfRE1TX1RJVEwuTk9NRV9fX19fVFhH"; }
        }

        [PartNumber("FN4396ND")]
        [ParameterBinding("Percorso")]
        public SqlParameter INPUT_PERCORSO_TXG  = new SqlParameter("@PERCORSO_TXG", DBNull.Value) { Direction = ParameterDirection.Input } ;

        [PartNumber("FN5396ND")]
        [ParameterBinding("Codice")]
        public SqlParameter INPUT_CODICE___TXG  = new SqlParameter("@CODICE___TXG", DBNull.Value) { Direction = ParameterDirection.Input } ;

        public FINDTITL() : base()
        {
        }
    }
}
