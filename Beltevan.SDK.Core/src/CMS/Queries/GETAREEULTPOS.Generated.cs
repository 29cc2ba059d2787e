/*
 * Declares a query object on SqlQueryBase with one input parameter, a menu id, and a fixed query
 * text.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Queries {
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;

    [ModelNumber(@"TELNEREX-PRJ-ERP-CMS-QRY-GETAREEULTPOS")]
    [QueryBinding(QueryBinding.QueryTypes.Query, @"Restituisce l'ultima posizione delle aree di un menù")]
    public class GETAREEULTPOS : SqlQueryBase {
        /// <summary>
        /// Starts as DBNull.Value with Input direction, so a menu id left unset stays a database
        /// null.
        /// </summary>
        [PartNumber("UN5396KD")]
        [ParameterBinding(@"Id Menù")]
        public SqlParameter INPUT_ID_MENU = new SqlParameter ("@ID_MENU", DBNull.Value) { Direction = ParameterDirection.Input };
        /// <summary>
        /// Returns a single constant encoded string with no per-call building, like the other query
        /// class.
        /// </summary>
        public override string QueryText 
            { 
                get { 
                    return @"U0VMRUNUDQogIENPQUxFU0NFKE1BWChQT1NJWklPTl9JTkcpLCAwKSBBUyBVbHRpbWFQb3NpemlvbmUNCkZST00NCiAgTURMX0NNU19BUkVBDQpXSEVSRQ0KICBNRExfQ01TX0FSRUEuSURNRU5VX19fVUlEID0gQElEX01FTlU="; 
                } 
            }
    }
}
