/*
 * Builds a query object for SqlQueryBase. The class has a fixed query string, returned through the
 * QueryText override, and one input SqlParameter field that a caller fills before the query runs.
 * The class keeps no other state.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-RAG-QRY-FATTPASSIVAMULTIESER")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Indica se la fattura ha righe di competenza di esercizi diversi da quello di emissione")]
    public class FATTPASSIVAMULTIESER
        : SqlQueryBase
    {
        /// <summary>
        /// The property is expression-bodied, so every read returns the same literal. No caller
        /// value is joined into it, so the id reaches the server only through the parameter below.
        /// </summary>
        public override string QueryText => @"U0VMRUNUDQpDT05WRVJUKEJJVCwgQ0FTRSBXSEVOIENPVU5UKDEpID4gMCBUSEVOIDEgRUxTRSAwIEVORCkNCkZST00NCk1ETF9DTlRfRlBBUw0KSU5ORVIgSk9JTg0KTURMX0dFU19FU0VSIE9OIE1ETF9DTlRfRlBBUy5EQVRBX19fX19EVEMgQkVUV0VFTiBNRExfR0VTX0VTRVIuREFUQUlOSVpfRFRDIEFORCBNRExfR0VTX0VTRVIuREFUQUZJTkVfRFRDDQpJTk5FUiBKT0lODQpNRExfQ05UX0ZQUkcgT04gTURMX0NOVF9GUEFTLklEX19fX19fX1JHRCA9IE1ETF9DTlRfRlBSRy5GUEFTSURfX19VSUQNCldIRVJFDQpNRExfQ05UX0ZQQVMuSURfX19fX19fUkdEID0gQElERlBBUw0KQU5EDQooDQogIE5PVCBNRExfQ05UX0ZQUkcuREFUQUlOUkZfRFRDIEJFVFdFRU4gTURMX0dFU19FU0VSLkRBVEFJTklaX0RUQyBBTkQgTURMX0dFU19FU0VSLkRBVEFGSU5FX0RUQw0KICBPUg0KICBOT1QgTURMX0NOVF9GUFJHLkRBVEFGTlJGX0RUQyBCRVRXRUVOIE1ETF9HRVNfRVNFUi5EQVRBSU5JWl9EVEMgQU5EIE1ETF9HRVNfRVNFUi5EQVRBRklORV9EVEMNCik=";

        /// <summary>
        /// The parameter starts as DBNull.Value, which SqlClient sends as SQL NULL, so assign Value
        /// before each run. It is a public instance field, so each query object carries its own
        /// parameter.
        /// </summary>
        [PartNumber("SN0396QD")]
        [ParameterBinding("Id fattura passiva")]
        public SqlParameter INPUT_IDFPAS = new SqlParameter("@IDFPAS", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
