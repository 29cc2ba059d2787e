/*
 * Defines a query class with one input, @CODICE. It mirrors GETCULTUREBYCODICE in field and
 * parameter name but returns a different QueryText literal and carries a different PartNumber
 * code.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    using System;
    using Beltevan.SDK.Core.Platform.Data;
    using System.Data;
    using System.Data.SqlClient;

    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETRUOLOBYCODICE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di un Ruolo CMS in base al codice")]
    public class GETRUOLOBYCODICE : SqlQueryBase
    {
        public override string QueryText
        { 
            get
            {
                return "U0VMRUNUDQogIE1ETF9DTVNfUlVPTC5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfQ01TX1JVT0wNCldIRVJFDQogIE1ETF9DTVNfUlVPTC5DT0RJQ0VfX19UWEcgPSBAQ09ESUNF";
            }
        }

        [ParameterBinding("Codice")]
        [PartNumber("XN4396KD")]
        public SqlParameter INPUT_CODICE = new SqlParameter("@CODICE", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
