/*
 * Defines a query object that takes one input, @TALKINGID, and returns a fixed SQL literal from
 * QueryText. A caller sets INPUT_TALKINGID.Value and hands the object to the platform's reader;
 * results come back as a table.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;
namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
    /// <summary>
    /// Restituisce tutti i TalkingId simili a quello passato
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-SEC-QRY-GETSIMILARTALKINGID")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce tutti i TalkingId simili a quello passato")]
    public class GETSIMILARTALKINGID : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQpUQUxLSURfX19UWEcNCkZST00NClNZU19TRUNfUkVDTw0KV0hFUkUNClRBTEtJRF9fX1RYRyBMSUtFIEBUQUxLSU5HSUQgKyAnJScNCk9SREVSIEJZDQpUQUxLSURfX19UWEc=";
            }
        }

        /// <summary>
        /// The value is passed as a parameter rather than inserted into the text, so characters in
        /// the supplied id do not alter the statement.
        /// </summary>
        [PartNumber("ZN9396QD")]
        [ParameterBinding("TalkingId da confrontare")]
        public SqlParameter INPUT_TALKINGID = new SqlParameter("@TALKINGID", System.DBNull.Value)
        {
            Direction = ParameterDirection.Input
        };
    }
}
