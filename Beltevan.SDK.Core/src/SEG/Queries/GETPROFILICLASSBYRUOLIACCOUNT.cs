/*
 * Defines a query model on SqlQueryBase that pairs a fixed, encoded query text with one input
 * parameter holding a session identifier. Callers assign INPUT_ID_SESSIONE.Value on an instance
 * and then pass that instance on to be run.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETPROFILICLASSBYRUOLIACCOUNT")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione dei Profili di Classificazione agganciati all'Account tramite i Ruoli")]
    public class GETPROFILICLASSBYRUOLIACCOUNT : SqlQueryBase
    {
        /// <summary>
        /// Constant encoded text, identical on every access.
        /// </summary>
        public override string QueryText =>
            "U0VMRUNUDQogIE1ETF9TRUdfUFJDTC4qDQpGUk9NDQogIE1ETF9TRUdfUFJDTA0KSU5ORVIgSk9JTg0KICBNRExfU0VHX1BSUlUgT04gTURMX1NFR19QUlJVLklEUFJDTF9fX1VJRCA9IE1ETF9TRUdfUFJDTC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0NNU19SVU9MIE9OIE1ETF9DTVNfUlVPTC5JRF9fX19fX19SR0QgPSBNRExfU0VHX1BSUlUuSURSVU9MX19fVUlEDQpJTk5FUiBKT0lOIA0KICBNRExfQ01TX0FDU1MgT04gTURMX0NNU19BQ1NTLlJPTEVTX19fX1RYWCBMSUtFICclfCcgKyBDT05WRVJUKHZhcmNoYXIoMjU1KSwgTURMX0NNU19SVU9MLklEX19fX19fX1JHRCkgKyAnfCUnDQpXSEVSRSANCiAgTURMX0NNU19BQ1NTLklEX19fX19fX1JHRCA9IEBJRF9TRVNTSU9ORQ==";
        /// <summary>
        /// Field initializers run once per object, so each instance owns its own SqlParameter. This
        /// matters because SqlClient rejects adding a SqlParameter that already belongs to another
        /// command's collection. The value stays DBNull.Value until a caller sets it.
        /// </summary>
        [ParameterBinding("Id Sessione Beltevan")]
        [PartNumber("EN8396JD")]
        public SqlParameter INPUT_ID_SESSIONE = new SqlParameter("@ID_SESSIONE", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
