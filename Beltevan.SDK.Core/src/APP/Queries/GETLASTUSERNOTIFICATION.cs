/*
 * Defines a query taking a user id and a session creation date. A caller sets both SqlParameter
 * values and passes the instance to the SQL driver, which uses the fixed QueryText.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.APP.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona l'ultima notifica inviata ad un determinato utente")]
    [ModelNumber("TELNEREX-PRJ-ERP-APP-QRY-GETLASTUSERNOTIFICATION")]
    public class GETLASTUSERNOTIFICATION : SqlQueryBase
    {
        /// <summary>
        /// SqlClient matches parameters by name, so the order of these fields does not matter.
        /// </summary>
        [ParameterBinding("Id Utente")]
        [PartNumber("UN6396JD")]
        public SqlParameter INPUT_USERID = new SqlParameter("@USERID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };


        /// <summary>
        /// Assign a DateTime so the value is sent as a date type; since no SqlDbType is set, a
        /// string here would be sent as nvarchar and leave the conversion to the server.
        /// </summary>
        [ParameterBinding("Data di creazione della Sessione")]
        [PartNumber("UN7396JD")]
        public SqlParameter INPUT_DATASESSIONE = new SqlParameter("@DATASESSIONE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQoqDQpGUk9NDQpTWVNfQVBQX05PVEkNCklOTkVSIEpPSU4oDQogIFNFTEVDVCBUT1AgMQ0KICBTWVNfQVBQX05PVEkuSURfX19fX19fSURFIA0KICBGUk9NDQogIFNZU19BUFBfTk9USQ0KICBJTk5FUiBKT0lODQogIFNZU19TRUNfUkVDTyBPTiBTWVNfQVBQX05PVEkuSURfX19fX19fUkdEID0gU1lTX1NFQ19SRUNPLklEX19fX19fX1JHRA0KICBXSEVSRQ0KICBTWVNfQVBQX05PVEkuVVNFUklEX19fVUlEID0gQFVTRVJJRA0KICBBTkQNCiAgU1lTX1NFQ19SRUNPLlNUTkFUSVZPX1RYQyA9ICdJTlZJQScNCiAgQU5EDQogIFNZU19BUFBfTk9USS5EVENSRUFaX19EVFIgQkVUV0VFTiBEQVRFQUREKHNlY29uZCwgLTMwMCwgQERBVEFTRVNTSU9ORSkgQU5EIEdFVERBVEUoKQ0KICBPUkRFUiBCWQ0KICBTWVNfQVBQX05PVEkuSURfX19fX19fSURFDQopIEFTIFNVQjEgT04gU1lTX0FQUF9OT1RJLklEX19fX19fX0lERSA9IFNVQjEuSURfX19fX19fSURF";
            }
        }
    }
}
