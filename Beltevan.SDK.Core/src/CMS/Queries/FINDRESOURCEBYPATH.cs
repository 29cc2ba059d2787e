/*
 * Holds one fixed database query, typed by its attributes as a query binding, that takes a site id
 * and a path value. The path is bound through the @PERCORSO parameter. Callers set both public
 * parameter fields before running it, and neither is used for output.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// The two input parameters default to DBNull.Value, so an unset value is sent as SQL NULL. No
    /// output parameters are declared.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-FINDRESOURCEBYPATH")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona FPTR delle Risorse di un Sito tramite percorso")]
    public class FINDRESOURCEBYPATH : SqlQueryBase
    {

        public override string QueryText
        {
            get
            {
                // The statement is kept encoded, ending with padding characters, instead of as
                // plain SQL text. Editing it means re-encoding the full string.
                return "U0VMRUNUDQogIFNZU19ETVNfRlBUUi4qDQpGUk9NDQogIE1ETF9DTVNfUklTUg0KSU5ORVIgSk9JTg0KICBTWVNfRE1TX0ZQVFIgT04gTURMX0NNU19SSVNSLklERklMRV9fX0ZMRyA9IFNZU19ETVNfRlBUUi5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0NNU19TSVRXIE9OIE1ETF9DTVNfUklTUi5JRFNJVFdFQl9VSUQgPSBNRExfQ01TX1NJVFcuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfQ01TX1NJVFcuSURfX19fX19fUkdEID0gQFNJVEVJRA0KICBBTkQNCiAgTURMX0NNU19SSVNSLlBFUkNPUlNPX1RYWCA9IEBQRVJDT1JTTw==";
            }
        }

        #region INPUT

        // SITEID

        [ParameterBinding("Id Sito")]
        [PartNumber("TN6396KD")]
        public SqlParameter INPUT_SITEID = new SqlParameter("@SITEID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        // PERCORSO

        [ParameterBinding("Percorso")]
        [PartNumber("TN7396KD")]
        public SqlParameter INPUT_PERCORSO = new SqlParameter("@PERCORSO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        #endregion

        #region OUTPUT

        #endregion
    }
}
