/*
 * Defines a query object taking a single input, INPUT_ID_DOCUMENTO, next to a constant QueryText
 * and SqlQueryBase as its base. The caller assigns the parameter value on an instance. Left
 * unassigned, it stays DBNull.Value and is sent as SQL NULL. No other state or logic lives in the
 * class.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-LISTSTATIDOCUMENTOBYDATA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista stati del documento ordinati per data dello stato")]
    public class LISTSTATIDOCUMENTOBYDATA : SqlQueryBase
    {
        /// <summary>
        /// Constant text; the getter only returns the literal.
        /// </summary>
        public override string QueryText
        {
            get { return @"U0VMRUNUDQogIFNZU19ETVNfU1REQy5JRF9fX19fX19SR0QgQVMgU1RBVE9fRE9DVU1FTlRPX0lELA0KICBTWVNfRE1TX1NUREMuUkVHREFUQV9fRFRSIEFTIFNUQVRPX0RPQ1VNRU5UT19EQVRBLA0KICBTWVNfRE1TX1NUVE8uTk9NRV9fX19fVFhHIEFTIFNUQVRPX05PTUUsDQogIFNZU19TRUNfVVNFUi5GVUxMTkFNRV9UWEcgQVMgRE9DVU1FTlRPX09XTkVSDQogIA0KRlJPTQ0KICBTWVNfRE1TX1NUREMNCklOTkVSIEpPSU4NCiAgU1lTX0RNU19HU0RDIE9OIFNZU19ETVNfR1NEQy5JRF9fX19fX19SR0QgPSBTWVNfRE1TX1NUREMuSURET0NVTV9fVUlEDQpJTk5FUiBKT0lODQogIFNZU19ETVNfU1RDTCBPTiBTWVNfRE1TX1NUQ0wuSURfX19fX19fUkdEID0gU1lTX0RNU19TVERDLklEU1RBQ0xBX1VJRA0KSU5ORVIgSk9JTg0KICBTWVNfRE1TX1NUVE8gT04gU1lTX0RNU19TVFRPLklEX19fX19fX1JHRCA9IFNZU19ETVNfU1RDTC5JRFNUQUdFTl9VSUQNCkxFRlQgT1VURVIgSk9JTg0KICBTWVNfU0VDX1VTRVIgT04gU1lTX1NFQ19VU0VSLklEX19fX19fX1JHRCA9IFNZU19ETVNfU1REQy5PV05FUl9fX19PV04NCldIRVJFDQogIFNZU19ETVNfR1NEQy5JRF9fX19fX19SR0QgPSBASURfRE9DVU1FTlRPDQpPUkRFUiBCWQ0KICBTWVNfRE1TX1NUREMuUkVHREFUQV9fRFRS"; }
        }

        #region Parameters
        /// <summary>
        /// Input-only parameter initialised to DBNull.Value. No SqlDbType is given, so assigning a
        /// value fixes the type by inference, and each query instance owns a separate SqlParameter
        /// through this field initializer.
        /// </summary>
        [PartNumber("RN0396ND")]
        [ParameterBinding("Id documento")]
        public SqlParameter INPUT_ID_DOCUMENTO = new SqlParameter
        {
            ParameterName = "@ID_DOCUMENTO",
            Direction = ParameterDirection.Input,
            Value = DBNull.Value,
        };
        #endregion
    }
}
