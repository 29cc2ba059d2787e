/*
 * Declares a query class for SqlQueryBase that returns a fixed encoded query text and exposes four
 * public input parameters: @USERNAME, @PASSWORD, @PASSWORD2 and @IDCONTATTO. Field initializers
 * create new SqlParameter objects for each instance, all with Direction Input and a value of
 * DBNull. Any parameter the caller leaves unset therefore reaches the server as SQL NULL. The
 * caller sets each Value before the query runs.
 */
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{

    /// <summary>
    /// Only attributes sit on the class: QueryBinding marks it as a Query and gives its
    /// description, and ModelNumber tags it. The two password values are separate fields with their
    /// own labels, "Password 1" and "Password 2", and their own PartNumber.
    /// </summary>
    [Beltevan.SDK.Core.Platform.Data.QueryBinding(Platform.Data.QueryBinding.QueryTypes.Query, "Ricerca di uno specifico Account tramite parametri")]
    [Beltevan.SDK.Core.Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-FINDACCOUNTBYCREDENTIALS")]

    /// <summary>
    /// Ricerca di uno specifico Account tramite parametri
    /// </summary>
    public class FINDACCOUNTBYCREDENTIALS : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
    {


        /// <summary>
        /// Testo Query in formato Base64
        /// </summary>
        public override string QueryText
        {
            get
            {
                // The string never changes between calls or instances. One run differs from
                // another only in the values put into the four parameter fields. An edit to this
                // literal must keep it in the same encoding, because the property hands it on
                // unchanged.
                return @"U0VMRUNUDQogIE1ETF9DTVNfQUNDTi4qDQpGUk9NDQogIE1ETF9DTVNfQUNDTg0KV0hFUkUNCiAgTURMX0NNU19BQ0NOLlVTRVJOQU1FX1RYRyA9IEBVU0VSTkFNRQ0KICBBTkQNCiAgKA0KICAgIE1ETF9DTVNfQUNDTi5QQVNTV09SRF9UWEcgPSBAUEFTU1dPUkQNCgkgIE9SDQoJICBNRExfQ01TX0FDQ04uUEFTU1dPUkRfVFhHID0gQFBBU1NXT1JEMg0KICApDQogIEFORA0KICBNRExfQ01TX0FDQ04uSURDT05UVVRfVUlEID0gQElEQ09OVEFUVE8NCiAgQU5EDQogIE1ETF9DTVNfQUNDTi5EQVRBQkxPQ19EVEMgSVMgTlVMTA0KICBBTkQNCiAgTURMX0NNU19BQ0NOLkRBVEFDQU5DX0RUQyBJUyBOVUxMDQogIEFORA0KICBOT1QgTURMX0NNU19BQ0NOLkRBVEFJREVOX0RUQyBJUyBOVUxM";

            }

        }

        /// <summary>
        /// Username
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.ParameterBinding("Username")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("LN2396KD")]
        public SqlParameter INPUT_USERNAME = new SqlParameter("@USERNAME", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// Password 1
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.ParameterBinding("Password 1")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("LN3396KD")]
        public SqlParameter INPUT_PASSWORD = new SqlParameter("@PASSWORD", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// Password 2
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.ParameterBinding("Password 2")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("LN4396KD")]
        public SqlParameter INPUT_PASSWORD2 = new SqlParameter("@PASSWORD2", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// Id Contatto
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.ParameterBinding("Id Contatto")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("LN5396KD")]
        public SqlParameter INPUT_IDCONTATTO = new SqlParameter("@IDCONTATTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };



    }
}
