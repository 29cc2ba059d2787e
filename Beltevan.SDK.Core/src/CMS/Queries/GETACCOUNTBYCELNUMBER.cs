/*
 * Declares a query class for SqlQueryBase with a fixed encoded query text and one input parameter,
 * @NUMCELL. Each instance builds its own SqlParameter with Direction Input and value DBNull. The
 * caller must set that Value, or the server receives SQL NULL for it.
 */
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{

    /// <summary>
    /// These attributes carry the query kind, the description and the model number. The class adds
    /// nothing beyond the text and the parameter.
    /// </summary>
    [Beltevan.SDK.Core.Platform.Data.QueryBinding(Platform.Data.QueryBinding.QueryTypes.Query, "Restituisce l'account associato al numero di cellulare indicato")]
    [Beltevan.SDK.Core.Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETACCOUNTBYCELNUMBER")]

    /// <summary>
    /// Restituisce l'account associato al numero di cellulare indicato
    /// </summary>
    public class GETACCOUNTBYCELNUMBER : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
    {


        /// <summary>
        /// Testo Query in formato Base64
        /// </summary>
        public override string QueryText
        {
            get
            {
                // The literal is returned as is on every call. The only input that changes the
                // outcome is the value placed in INPUT_NUMCELL.
                return @"U0VMRUNUDQpNRExfQ01TX0FDQ04uKg0KRlJPTQ0KTURMX0NNU19BQ0NODQpXSEVSRQ0KTURMX0NNU19BQ0NOLk5VTUNFTExfX0NFTCA9IEBOVU1DRUxMDQpBTkQNCk1ETF9DTVNfQUNDTi5EQVRBQkxPQ19EVEMgSVMgTlVMTA==";

            }

        }

        /// <summary>
        /// Numero di cellulare
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.ParameterBinding("Numero di cellulare")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("EN9396RD")]
        public SqlParameter INPUT_NUMCELL = new SqlParameter("@NUMCELL", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };



    }
}
