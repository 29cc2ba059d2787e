/*
 * Defines a query object with a single @ID input parameter. The caller fills that parameter and
 * passes the object to the platform's table reader, in the same way STIL.GetStiliCampo runs its
 * FINDSTILI query. QueryText returns a constant literal, so only INPUT_ID varies between runs.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;
namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
    /// <summary>
    /// Restituisce una lista di Argomenti ordinati per nome di un determinato Appuntamento
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-GETARGOMENTIAPPUNTAMENTO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce una lista di Argomenti ordinati per nome di un determinato Appuntamento")]
    public class GETARGOMENTIAPPUNTAMENTO : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUIA0KICBNRExfQUdFX0FSR00uSURfX19fX19fUkdELA0KICBNRExfQUdFX0FSR00uQ09ESUNFX19fVFhHLA0KICBNRExfQUdFX0FSR00uTk9NRV9fX19fVFhHLA0KICBNRExfQUdFX0FSR00uREVTQ1JJWl9fVFhYDQpGUk9NDQogIE1ETF9BR0VfQVJHTQ0KSU5ORVIgSk9JTg0KICBNRExfQUdFX0FQQVIgT04gTURMX0FHRV9BUkdNLklEX19fX19fX1JHRCA9IE1ETF9BR0VfQVBBUi5JREFSR09NX19VSUQNCldIRVJFDQogIE1ETF9BR0VfQVBBUi5JREFQUFVOVF9VSUQgPSBASUQNCk9SREVSIEJZDQogIE5PTUVfX19fX1RYRw==";
            }
        }

        /// <summary>
        /// Starts as DBNull.Value, so running the query without setting Value sends a null id.
        /// </summary>
        [PartNumber("QN7396ID")]
        [ParameterBinding("Id Appuntamento")]
        public SqlParameter INPUT_ID = new SqlParameter("@ID", System.DBNull.Value)
        {
            Direction = ParameterDirection.Input
        };
    }
}
