/*
 * Defines a parameterised query object. Its QueryText property hands a fixed string literal to the
 * SqlQueryBase machinery. Three input SqlParameter fields, @ID, @PUBBLICI and @PRIVATI, travel
 * with it, and the caller sets their Value before the query runs. Each parameter starts as DBNull,
 * so any one left unset is sent to the database as null.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;
namespace Beltevan.SDK.Core.Modules.AGE.Queries
{
    /// <summary>
    /// Seleziona i Puntatori ai File Allegati di un determinato Appuntamento
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-AGE-QRY-GETALLEGATIAPPUNTAMENTO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona i Puntatori ai File Allegati di un determinato Appuntamento")]
    public class GETALLEGATIAPPUNTAMENTO : SqlQueryBase
    {
        /// <summary>
        /// The getter returns the same literal on every call and builds nothing from the
        /// parameters, so values reach the database only through the SqlParameter fields and never
        /// by string concatenation.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUIA0KICBTWVNfRE1TX0ZQVFIuSURfX19fX19fUkdELA0KICBTWVNfRE1TX0ZQVFIuSURGSUxFX19fVUlELA0KICBTWVNfRE1TX0ZQVFIuTk9URV9fX19fVFhHLA0KICBTWVNfRE1TX0ZQVFIuUlVPTE9fX19fVFhDLA0KICBTWVNfRE1TX0ZQVFIuSU5ERVhfX19fSU5HLA0KICBTWVNfRE1TX0ZJTEUuTk9NRV9fX19fVFhHLA0KICBTWVNfRE1TX0ZJTEUuREFUQV9fX19fRFRDLA0KICBTWVNfRE1TX0ZJTEUuRElNRU5TX19fSU5HDQpGUk9NDQogIE1ETF9BR0VfQVBQVQ0KSU5ORVIgSk9JTg0KICBTWVNfRE1TX0ZQVFIgT04gTURMX0FHRV9BUFBVLklEX19fX19fX1JHRCA9IFNZU19ETVNfRlBUUi5JREVOVElUWV9VSUQNCklOTkVSIEpPSU4NCiAgU1lTX0RNU19GSUxFIE9OIFNZU19ETVNfRlBUUi5JREZJTEVfX19VSUQgPSBTWVNfRE1TX0ZJTEUuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfQUdFX0FQUFUuSURfX19fX19fUkdEID0gQElEDQogIEFORA0KICAoDQogICAgKEBQVUJCTElDSSA9IDEgQU5EIFNZU19ETVNfRlBUUi5SVU9MT19fX19UWEMgPSAnQUxBUCcpDQoJICBPUg0KCSAgKEBQUklWQVRJID0gMSBBTkQgU1lTX0RNU19GUFRSLlJVT0xPX19fX1RYQyA9ICdBUEFQJykNCiAgKQ==";
            }
        }

        /// <summary>
        /// The instance is created per query object, so two GETALLEGATIAPPUNTAMENTO instances never
        /// share a parameter value; set Value after construction, for example in an object
        /// initializer.
        /// </summary>
        [PartNumber("QN3396ID")]
        [ParameterBinding("Id Appuntamento")]
        public SqlParameter INPUT_ID = new SqlParameter("@ID", System.DBNull.Value)
        {
            Direction = ParameterDirection.Input
        };

        /// <summary>
        /// Left at DBNull unless the caller assigns it, so a caller that wants this selector active
        /// must set a value explicitly.
        /// </summary>
        [PartNumber("QN4396ID")]
        [ParameterBinding("variabile booleana per il Ruolo FPTR 'ALAP'")]
        public SqlParameter INPUT_PUBBLICI = new SqlParameter("@PUBBLICI", System.DBNull.Value)
        {
            Direction = ParameterDirection.Input
        };

        /// <summary>
        /// Independent of INPUT_PUBBLICI; the caller may set either, both or neither, and each
        /// unset one is sent as null.
        /// </summary>
        [PartNumber("QN5396ID")]
        [ParameterBinding("variabile booleana per il Ruolo FPTR 'APAP'")]
        public SqlParameter INPUT_PRIVATI = new SqlParameter("@PRIVATI", System.DBNull.Value)
        {
            Direction = ParameterDirection.Input
        };
    }
}
