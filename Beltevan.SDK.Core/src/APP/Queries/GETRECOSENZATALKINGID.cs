/*
 * Defines a query over a table name, taking the same @NOMETABELLA input as GETRECONONELIMINATI but
 * with its own command text.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.APP.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce i RECO che non hanno un Id Parlante")]
    [ModelNumber("TELNEREX-PRJ-ERP-APP-QRY-GETRECOSENZATALKINGID")]
    public class GETRECOSENZATALKINGID : SqlQueryBase
    {
        /// <summary>
        /// Each instance builds a fresh SqlParameter here, so two query instances never share this
        /// parameter object.
        /// </summary>
        [ParameterBinding("Nome della tabella")]
        [PartNumber("AN1396RD")]
        public SqlParameter INPUT_NOMETABELLA = new SqlParameter("@NOMETABELLA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };


        public override string QueryText { get { return "U0VMRUNUDQpTWVNfU0VDX1JFQ08uKg0KRlJPTQ0KU1lTX1NFQ19SRUNPDQpXSEVSRQ0KU1lTX1NFQ19SRUNPLlNDSEROT01FX1RYRyA9IEBOT01FVEFCRUxMQQ0KQU5EDQpTWVNfU0VDX1JFQ08uVEFMS0lEX19fVFhHIElTIE5VTEwNCkFORA0KU1lTX1NFQ19SRUNPLkRFTEVURV9fX1NORyA9IDA="; } }
    }

}
