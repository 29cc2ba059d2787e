/*
 * Declares a query object built on SqlQueryBase that carries three input parameters (a site id, a
 * resource path and a resource name) and a fixed query text. Each parameter starts as
 * DBNull.Value, so any one the caller leaves unset holds a database null rather than a CLR null.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Queries {
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;

    /// <summary>
    /// The model number and query binding attributes tag this class as a plain query, and the
    /// binding text gives its readable description.
    /// </summary>
    [ModelNumber(@"TELNEREX-PRJ-ERP-CMS-QRY-FINDRESOURCEBYPATHANDNAME")]
    [QueryBinding(QueryBinding.QueryTypes.Query, @"Seleziona una Risorsa in base al percorso ed al nome della risorsa")]
    public class FINDRESOURCEBYPATHANDNAME : SqlQueryBase {
        [PartNumber("TN9396KD")]
        [ParameterBinding(@"Id Sito")]
        public SqlParameter INPUT_SITEID = new SqlParameter ("@SITEID", DBNull.Value) { Direction = ParameterDirection.Input };
        [PartNumber("UN0396KD")]
        [ParameterBinding(@"Percorso")]
        public SqlParameter INPUT_RESOURCEPATH = new SqlParameter ("@RESOURCEPATH", DBNull.Value) { Direction = ParameterDirection.Input };
        [PartNumber("UN1396KD")]
        [ParameterBinding(@"Nome della Risorsa")]
        public SqlParameter INPUT_RESOURCENAME = new SqlParameter ("@RESOURCENAME", DBNull.Value) { Direction = ParameterDirection.Input };
        /// <summary>
        /// Returns one constant encoded string, identical on every call; parameter values are not
        /// spliced into it but travel in the SqlParameter fields.
        /// </summary>
        public override string QueryText 
            { 
                get { 
                    return @"U0VMRUNUDQogIFNZU19ETVNfRlBUUi5JREZJTEVfX19VSUQsDQogIE1ETF9DTVNfUklTUi5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfQ01TX1JJU1INCklOTkVSIEpPSU4NCiAgU1lTX0RNU19GUFRSIE9OIE1ETF9DTVNfUklTUi5JREZJTEVfX19GTEcgPSBTWVNfRE1TX0ZQVFIuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIE1ETF9DTVNfU0lUVyBPTiBNRExfQ01TX1JJU1IuSURTSVRXRUJfVUlEID0gTURMX0NNU19TSVRXLklEX19fX19fX1JHRA0KV0hFUkUNCiAgTURMX0NNU19TSVRXLklEX19fX19fX1JHRCA9IEBTSVRFSUQNCiAgQU5EDQogIE1ETF9DTVNfUklTUi5QRVJDT1JTT19UWFggPSBAUkVTT1VSQ0VQQVRIDQogIEFORA0KICBNRExfQ01TX1JJU1IuTk9NRV9fX19fVFhHID0gQFJFU09VUkNFTkFNRQ=="; 
                } 
            }
    }
}
