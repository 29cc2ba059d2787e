/*
 * Same shape as the other message queries: SqlQueryBase reads the fixed command from QueryText and
 * binds INPUT_ID as @ID, so only the returned string and the parameter value vary from one query
 * class to another.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SMT.Queries
{
    /// <summary>
    /// Questa Query recupera i file delle risorse di un SMTP Message in Uscita identificato dall'id.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-SMT-QRY-GETFILERISORSAMESSAGGI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona i file delle risorse di un Messaggio in uscita")]
    public class GETFILERISORSAMESSAGGI : SqlQueryBase 
    {
        public override string QueryText 
        {
            get
            {
                return "U0VMRUNUDQogIFNZU19ETVNfRklMRS5JRF9fX19fX19SR0QsDQogIFNZU19ETVNfRklMRS5OT01FX19fX19UWEcNCg0KRlJPTQ0KICBTWVNfRE1TX0ZQVFINCklOTkVSIEpPSU4NCiAgU1lTX0RNU19GSUxFIE9OIFNZU19ETVNfRlBUUi5JREZJTEVfX19VSUQgPSBTWVNfRE1TX0ZJTEUuSURfX19fX19fUkdEDQpXSEVSRQ0KICBTWVNfRE1TX0ZQVFIuSURFTlRJVFlfVUlEID0gQElEIA0KICBBTkQNCiAgU1lTX0RNU19GUFRSLlJVT0xPX19fX1RYQyA9ICdSSU1FJw==";
            }
        }

        [PartNumber("RN1396JD")]
        [ParameterBinding("Id Messaggio in uscita")]
        public SqlParameter INPUT_ID = new SqlParameter("@ID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        
    }
}
