/*
 * Defines a query class identical in shape to GETRUOLOCOMMERCIALE: one public input field for
 * @ID_ACCOUNT_CMS, a constant QueryText literal, and class attributes carrying its model code and
 * label. Swapping one class for the other changes only which literal runs, not how the caller
 * binds the parameter.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    using System;
    using Beltevan.SDK.Core.Platform.Data;
    using System.Data;
    using System.Data.SqlClient;

    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETRUOLOCONTABILITA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca della molti a molti per il ruolo Contabilità di uno specifico account")]
    public class GETRUOLOCONTABILITA : SqlQueryBase
    {
        public override string QueryText
        { 
            get
            {
                return "U0VMRUNUICANCiAgTURMX0NNU19SVUFDLklEX19fX19fX1JHRA0KDQpGUk9NDQogIE1ETF9DTVNfUlVBQw0KSU5ORVIgSk9JTg0KICBNRExfQ01TX1JVT0wgT04gTURMX0NNU19SVU9MLklEX19fX19fX1JHRCA9IE1ETF9DTVNfUlVBQy5JRFJVT0xPX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0NNU19BQ0NOIE9OIE1ETF9DTVNfQUNDTi5JRF9fX19fX19SR0QgPSBNRExfQ01TX1JVQUMuSURBQ0NPVU5fVUlEDQpXSEVSRQ0KICBNRExfQ01TX0FDQ04uSURfX19fX19fUkdEID0gQElEX0FDQ09VTlRfQ01TDQogIEFORA0KICBNRExfQ01TX1JVT0wuQ09ESUNFX19fVFhHID0gJ0NPTlRBQklMSVRBJw==";
            }
        }

        [ParameterBinding("Id Account")]
        [PartNumber("XN8396KD")]
        public SqlParameter INPUT_ID_ACCOUNT_CMS = new SqlParameter("@ID_ACCOUNT_CMS", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
