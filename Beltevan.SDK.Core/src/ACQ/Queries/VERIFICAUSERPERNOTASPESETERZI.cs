/*
 * Defines a query type for the SqlQueryBase framework that supplies a fixed query text through
 * QueryText and one input parameter, @ID_USER, held in a public SqlParameter field, while the
 * class attributes carry its model number and description.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-VERIFICAUSERPERNOTASPESETERZI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica se un utente ha dei privilegi specifici")]
    public class VERIFICAUSERPERNOTASPESETERZI : SqlQueryBase
    {
        /// <summary>
        ///  Prepara il testo della query
        /// </summary>
        public override string QueryText
        {
            get
            {
                // The query is kept as one encoded literal rather than plain SQL, so editing it
                // means replacing the whole string; the getter builds nothing and returns the same
                // value on each call.
                return "U0VMRUNUDQogIFNZU19TRUNfVVNFUi5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBTWVNfU0VDX1VTRVINCklOTkVSIEpPSU4NCiAgU1lTX1NFQ19VU0dSIE9OIFNZU19TRUNfVVNHUi5JRFVTRVJfX19VSUQgPSBTWVNfU0VDX1VTRVIuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIFNZU19TRUNfR1JVUCBPTiBTWVNfU0VDX0dSVVAuSURfX19fX19fUkdEID0gU1lTX1NFQ19VU0dSLklER1JVUFBPX1VJRA0KSU5ORVIgSk9JTg0KICBTWVNfU0VDX09CR1IgT04gU1lTX1NFQ19PQkdSLklER1JVUF9fX1VJRCA9IFNZU19TRUNfR1JVUC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgU1lTX1NFQ19PQkpDIE9OIFNZU19TRUNfT0JKQy5JRF9fX19fX19SR0QgPSBTWVNfU0VDX09CR1IuSURPQkpDX19fVUlEDQpXSEVSRQ0KICBTWVNfU0VDX1VTRVIuSURfX19fX19fUkdEID0gQElEX1VTRVINCiAgQU5EDQogIFNZU19TRUNfT0JKQy5DT0RJQ0VfX19UWEcgPSAnQUNRX0NSRUFOT1RBU1BFU0VQRVJURVJaSSc=";
            }
        }

        #region Parameters

        /// <summary>
        /// The parameter starts as DBNull.Value with Input direction, so until a caller sets Value
        /// it carries SQL NULL; as an instance field, each query object owns its own parameter.
        /// </summary>
        [PartNumber("ON9396ID")]
        [ParameterBinding("Id User")]
        public SqlParameter INPUT_ID_USER = new SqlParameter("@ID_USER", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        #endregion
    }
}
