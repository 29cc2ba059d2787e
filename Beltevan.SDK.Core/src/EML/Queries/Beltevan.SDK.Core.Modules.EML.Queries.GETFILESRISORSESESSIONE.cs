/*
 * Defines a query object, tagged by its QueryBinding attribute as selecting the file pointers of
 * the resources of a sending session. The caller fills in the single session id parameter and then
 * passes the instance to the platform's SQL driver.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.EML.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-EML-QRY-GETFILESRISORSESESSIONE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona gli FPTR delle risorse di una Sessione di invii")]
    public class GETFILESRISORSESESSIONE : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                // Constant encoded text, the same on every call, with no part taken from the
                // parameter.
                return "U0VMRUNUDQogIFNZU19ETVNfRlBUUi4qICANCg0KRlJPTQ0KICBTWVNfRE1TX0ZQVFINCklOTkVSIEpPSU4NCiAgU1lTX0RNU19GSUxFIE9OIFNZU19ETVNfRklMRS5JRF9fX19fX19SR0QgPSBTWVNfRE1TX0ZQVFIuSURGSUxFX19fVUlEDQpXSEVSRQ0KICBTWVNfRE1TX0ZQVFIuSURFTlRJVFlfVUlEID0gQElEX1NFU1NJT05FDQogIEFORA0KICBTWVNfRE1TX0ZQVFIuUlVPTE9fX19fVFhDID0gJ1JJU1Mn";
            }
        }

        /// <summary>
        /// Begins as DBNull, so leaving it unset sends a database null.
        /// </summary>
        [PartNumber("MN9396JD")]
        [ParameterBinding("Id Sessione")]
        public SqlParameter INPUT_ID_SESSIONE = new SqlParameter("@ID_SESSIONE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public GETFILESRISORSESESSIONE() { }
    }
}
