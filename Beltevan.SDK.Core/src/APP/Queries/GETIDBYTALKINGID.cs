/*
 * Defines a query with one input, @TALKINGID, which a caller sets before handing the instance to
 * the SQL driver.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.APP.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce l'Id di un'entità in base al TalkingId")]
    [ModelNumber("TELNEREX-PRJ-ERP-APP-QRY-GETIDBYTALKINGID")]
    public class GETIDBYTALKINGID : SqlQueryBase
    {
        /// <summary>
        /// Defaults to DBNull.Value, so an unset talking id is sent to the server as NULL.
        /// </summary>
        [ParameterBinding("Talking Id")]
        [PartNumber("AN5396RD")]
        public SqlParameter INPUT_TALKINGID = new SqlParameter("@TALKINGID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText { get { return "U0VMRUNUDQpTWVNfU0VDX1JFQ08uSURfX19fX19fUkdEDQpGUk9NDQpTWVNfU0VDX1JFQ08NCldIRVJFDQpUQUxLSURfX19UWEcgPSBAVEFMS0lOR0lE"; } }
    }
}
