/*
 * Declares a query class for SqlQueryBase that supplies a constant encoded query text and four
 * public input parameters: @OS, @TYPE, @DEVICEID and @IDACCN. Field initializers give each
 * instance its own SqlParameter objects, all with Direction Input and a starting value of DBNull.
 * A parameter the caller does not fill is sent as SQL NULL. All four must be set to pass real
 * values.
 */
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{

    /// <summary>
    /// Only attributes are applied: QueryBinding marks a Query with its description, and
    /// ModelNumber tags the class. Each parameter field has its own ParameterBinding label and
    /// PartNumber, so the four inputs are presented separately.
    /// </summary>
    [Beltevan.SDK.Core.Platform.Data.QueryBinding(Platform.Data.QueryBinding.QueryTypes.Query, "Restituisce un dispositivo in base all'account e ai dati del dispositivo indicati")]
    [Beltevan.SDK.Core.Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETDEVICEBYACCOUNT")]

    /// <summary>
    /// Restituisce un dispositivo in base all'account e ai dati del dispositivo indicati
    /// </summary>
    public class GETDEVICEBYACCOUNT : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
    {

        /// <summary>
        /// Testo Query in formato Base64
        /// </summary>
        public override string QueryText
        {
            get
            {
                // The literal is fixed and returned unchanged, so the same text runs every time.
                // Outcomes differ only through the values of the four parameter fields. Any edit
                // has to keep the string in the same encoding.
                return @"U0VMRUNUDQpNRExfQ01TX0RWQ0UuKg0KRlJPTQ0KTURMX0NNU19EVkNFDQpJTk5FUiBKT0lODQpTWVNfU0VDX1JFQ08gT04gTURMX0NNU19EVkNFLklEX19fX19fX1JHRCA9IFNZU19TRUNfUkVDTy5JRF9fX19fX19SR0QNCldIRVJFDQpNRExfQ01TX0RWQ0UuSURBQ0NOX19fVUlEID0gQElEQUNDTg0KQU5EDQpNRExfQ01TX0RWQ0UuREVWSUNFSURfVFhHID0gQERFVklDRUlEDQpBTkQNCk1ETF9DTVNfRFZDRS5PU19fX19fX19UWEcgPSBAT1MNCkFORA0KTURMX0NNU19EVkNFLlRZUEVfX19fX1RYQyA9IEBUWVBFDQpBTkQNClNZU19TRUNfUkVDTy5TVE5BVElWT19UWEMgSU4gKCdBVFRJVicsICdCTE9DQycsICdDUkVBWicp";

            }

        }

        /// <summary>
        /// Tipo sistema operativo
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.ParameterBinding("Tipo sistema operativo")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("FN1396RD")]
        public SqlParameter INPUT_OS = new SqlParameter("@OS", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// Tipo dispositivo
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.ParameterBinding("Tipo dispositivo")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("FN2396RD")]
        public SqlParameter INPUT_TYPE = new SqlParameter("@TYPE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// Identificativo dispositivo
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.ParameterBinding("Identificativo dispositivo")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("FN3396RD")]
        public SqlParameter INPUT_DEVICEID = new SqlParameter("@DEVICEID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// Id Account
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.ParameterBinding("Id Account")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("FN4396RD")]
        public SqlParameter INPUT_IDACCN = new SqlParameter("@IDACCN", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };



    }
}
