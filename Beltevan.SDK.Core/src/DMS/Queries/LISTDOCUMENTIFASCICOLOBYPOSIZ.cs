/*
 * Defines a query object with a single input, INPUT_ID_FASCICOLO, alongside a constant QueryText.
 * The class adds no logic of its own: SqlQueryBase supplies the behaviour, and the caller only
 * sets the parameter value on an instance. An unset parameter remains DBNull.Value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-LISTDOCUMENTIFASCICOLOBYPOSIZ")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione documenti di un fascicolo ordinati per posizione")]
    public class LISTDOCUMENTIFASCICOLOBYPOSIZ : SqlQueryBase
    {
        /// <summary>
        /// A constant literal, so the single parameter's value is the only input that can change
        /// between uses.
        /// </summary>
        public override string QueryText
        {
            get { return @"U0VMRUNUDQogIFNZU19ETVNfR1NEQy5JRF9fX19fX19SR0QgQVMgSURfRE9DVU1FTlRPLA0KICBTWVNfRE1TX0dTREMuSU5URVNXSU5fVFhDIEFTIElOVEVTVEFaSU9ORV9ET0NVTUVOVE8NCiAgDQpGUk9NDQogIFNZU19ETVNfR1NEQw0KSU5ORVIgSk9JTg0KICBTWVNfRE1TX0ZBRE8gT04gU1lTX0RNU19GQURPLklERE9DVU1fX1VJRCA9IFNZU19ETVNfR1NEQy5JRF9fX19fX19SR0QNCldIRVJFDQogIFNZU19ETVNfRkFETy5JREZBU0NJQ19VSUQgPSBASURfRkFTQ0lDT0xPDQpPUkRFUiBCWQ0KICBTWVNfRE1TX0ZBRE8uUE9TSVpJT05fSU5H"; }
        }

        #region Parameters
        /// <summary>
        /// Input-only parameter, initialised to DBNull.Value and sent as SQL NULL until Value is
        /// assigned. Its type is inferred from the assigned value, and a fresh SqlParameter is
        /// created for each query instance.
        /// </summary>
        [PartNumber("ON6396ND")]
        [ParameterBinding("Id Fascicolo")]
        public SqlParameter INPUT_ID_FASCICOLO = new SqlParameter
        {
            ParameterName = "@ID_FASCICOLO",
            Direction = ParameterDirection.Input,
            Value = DBNull.Value,
        };
        #endregion
    }
}
