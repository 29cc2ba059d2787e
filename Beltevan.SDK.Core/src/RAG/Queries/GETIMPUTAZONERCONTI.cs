/*
 * Pairs a constant query string, exposed by overriding QueryText from SqlQueryBase, with one input
 * SqlParameter named @IDONER. A caller assigns that parameter before the query is executed, and
 * the class holds nothing else.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
    /// <summary>
    /// ModelNumber gives the class its identifier. QueryBinding marks it as QueryTypes.Query and
    /// attaches a short description.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-RAG-QRY-GETIMPUTAZONERCONTI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce le sommatorie delle imputazioni per conto di un onere")]
    public class GETIMPUTAZONERCONTI
        : SqlQueryBase
    {
        /// <summary>
        /// The property is read-only, and every read returns the same literal. No argument value is
        /// concatenated into it.
        /// </summary>
        public override string QueryText => @"U0VMRUNUDQpTVU0oTURMX0NOVF9PTklNLklNUE9SVE9fX0lNUCkgQVMgSU1QT1JUTywNCk1ETF9DTlRfQ0dSVS5DT0RJQ0VfX19UWEMgKyAnLycgKyBNRExfQ05UX0NNVkMuQ09ESUNFX19fVFhDICsgJy8nICsgTURMX0NOVF9DVk9DLkNPRElDRV9fX1RYQyBBUyBDT05UTw0KRlJPTQ0KTURMX0NOVF9PTkVSDQpJTk5FUiBKT0lODQpNRExfQ05UX09OSU0gT04gTURMX0NOVF9PTkVSLklEX19fX19fX1JHRCA9IE1ETF9DTlRfT05JTS5JRE9ORVJfX19VSUQNCklOTkVSIEpPSU4NCk1ETF9DTlRfQ1ZPQyBPTiBNRExfQ05UX09OSU0uSURDVk9DX19fVUlEID0gTURMX0NOVF9DVk9DLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KTURMX0NOVF9DTVZDIE9OIE1ETF9DTlRfQ1ZPQy5JRENNVkNfX19VSUQgPSBNRExfQ05UX0NNVkMuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQpNRExfQ05UX0NHUlUgT04gTURMX0NOVF9DTVZDLklEQ0dSVV9fX1VJRCA9IE1ETF9DTlRfQ0dSVS5JRF9fX19fX19SR0QNCldIRVJFDQpNRExfQ05UX09ORVIuSURfX19fX19fUkdEID0gQElET05FUg0KR1JPVVAgQlkNCk1ETF9DTlRfQ0dSVS5DT0RJQ0VfX19UWEMsDQpNRExfQ05UX0NNVkMuQ09ESUNFX19fVFhDLA0KTURMX0NOVF9DVk9DLkNPRElDRV9fX1RYQw0KT1JERVIgQlkNCk1ETF9DTlRfQ0dSVS5DT0RJQ0VfX19UWEMsDQpNRExfQ05UX0NNVkMuQ09ESUNFX19fVFhDLA0KTURMX0NOVF9DVk9DLkNPRElDRV9fX1RYQw==";

        [PartNumber("UN4396QD")]
        [ParameterBinding("Id Onere")]
        public SqlParameter INPUT_IDONER = new SqlParameter("@IDONER", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
