/*
 * Supplies SqlQueryBase with a fixed query text and one input parameter, declared as a check for
 * an existing delivery location already flagged as Predefinito. The caller fills INPUT_ID_LUOGO
 * before running it.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;

#region Beltevan SDK

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-FINDLUOGOPREDEFINITO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica se esiste già un Luogo di consegna che sia già contrassegnato come Predefinito")]
    public class FINDLUOGOPREDEFINITO : SqlQueryBase
    {
        #region QUERY

        public override string QueryText
        {
            // Constant text, returned as is on each read; the location id reaches the server only
            // through the parameter.
            get { return "U0VMRUNUICANCiAgTURMX0FDUV9DTFVPLklEX19fX19fX1JHRA0KDQpGUk9NICAgICAgICAgDQogIE1ETF9BQ1FfQ0xVTw0KV0hFUkUNCiAgTURMX0FDUV9DTFVPLlBSRURFRklOX1NORyA9IDENCiAgQU5EDQogIE1ETF9BQ1FfQ0xVTy5JRF9fX19fX19SR0QgPD4gQElEX0xVT0dP"; }
        }

        #endregion

        #region Input Parameters

        [ParameterBinding("Id del Luogo di consegna")]
        [PartNumber("CN4396ID")]
        public SqlParameter INPUT_ID_LUOGO = new SqlParameter("@ID_LUOGO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        #endregion
    }
}

#endregion
