/*
 * Holds one fixed database query, typed by its attributes as a query binding, that takes a site id
 * and a resource name. QueryText supplies the command text. The inputs are per-instance
 * SqlParameter fields that default to DBNull.Value and pass values in only.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// Each instance creates its own SqlParameter objects. This matters because ADO.NET lets a
    /// parameter belong to only one parameter collection at a time, so sharing them between query
    /// objects would fail.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-FINDRESOURCEBYNAME")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca della Risorsa del Sito in base al nome")]
    public class FINDRESOURCEBYNAME : SqlQueryBase
    {
        #region OUTPUT
        #endregion

        public override string QueryText
        {
            get
            {
                // This constant is stored encoded rather than as readable SQL, so any change to
                // the statement means replacing the whole encoded string.
                return "U0VMRUNUDQogIFNZU19ETVNfRlBUUi5JREZJTEVfX19VSUQsDQogIE1ETF9DTVNfUklTUi5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfQ01TX1JJU1INCklOTkVSIEpPSU4NCiAgU1lTX0RNU19GUFRSIE9OIE1ETF9DTVNfUklTUi5JREZJTEVfX19GTEcgPSBTWVNfRE1TX0ZQVFIuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIE1ETF9DTVNfU0lUVyBPTiBNRExfQ01TX1JJU1IuSURTSVRXRUJfVUlEID0gTURMX0NNU19TSVRXLklEX19fX19fX1JHRA0KV0hFUkUNCiAgTURMX0NNU19TSVRXLklEX19fX19fX1JHRCA9IEBTSVRFSUQNCiAgQU5EDQogIE1ETF9DTVNfUklTUi5OT01FX19fX19UWEcgPSBAUkVTT1VSQ0VOQU1F";
            }
        }

        #region INPUT

        // SITEID

        [ParameterBinding("Id Sito")]
        [PartNumber("TN3396KD")]
        public SqlParameter INPUT_SITEID = new SqlParameter("@SITEID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // RESOURCENAME

        [ParameterBinding("Nome della Risorsa")]
        [PartNumber("TN4396KD")]
        public SqlParameter INPUT_RESOURCENAME = new SqlParameter("@RESOURCENAME", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        #endregion
    }
}
