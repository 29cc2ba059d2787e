/*
 * Holds a constant query string and the single @IDMOVM input it runs with. The class itself keeps
 * no other state between runs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-RAG-QRY-MOVIMPRECNONANNOTATI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Indica se ci sono movimento precedenti non annotati")]
    public class MOVIMPRECNONANNOTATI
        : SqlQueryBase
    {
        /// <summary>
        /// The same literal is returned on every read, and caller data is never spliced into it.
        /// </summary>
        public override string QueryText => @"U0VMRUNUDQpDT05WRVJUKEJJVCwgQ0FTRSBXSEVOIENPVU5UKDEpID4gMCBUSEVOIDEgRUxTRSAwIEVORCkNCkZST00NCk1ETF9DTlRfTU9WTQ0KSU5ORVIgSk9JTg0KTURMX0NOVF9NT1ZNIE1ETF9DTlRfTU9WTV9BVFRVQUxFIE9OIE1ETF9DTlRfTU9WTS5OQ05USURfX19VSUQgPSBNRExfQ05UX01PVk1fQVRUVUFMRS5OQ05USURfX19VSUQNCiAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICAgICBBTkQNCgkJCQkJCQkJCSBNRExfQ05UX01PVk0uUFJPR1JFU1NfSU5HIDwgTURMX0NOVF9NT1ZNX0FUVFVBTEUuUFJPR1JFU1NfSU5HDQoJCQkJCQkJCQkgQU5EDQoJCQkJCQkJCQkgWUVBUihNRExfQ05UX01PVk0uREFUQU1PVk1fRFRDKSA9IFlFQVIoTURMX0NOVF9NT1ZNX0FUVFVBTEUuREFUQU1PVk1fRFRDKQ0KTEVGVCBPVVRFUiBKT0lODQpFUlBfUkFHX1NDR0kgT04gTURMX0NOVF9NT1ZNLklEX19fX19fX1JHRCA9IEVSUF9SQUdfU0NHSS5JRE1PVk1fX19VSUQNCldIRVJFDQpFUlBfUkFHX1NDR0kuSURfX19fX19fUkdEIElTIE5VTEwNCkFORA0KTURMX0NOVF9NT1ZNX0FUVFVBTEUuSURfX19fX19fUkdEID0gQElETU9WTQ==";

        [PartNumber("SN5396QD")]
        [ParameterBinding("Id movimento")]
        public SqlParameter INPUT_IDMOVM = new SqlParameter("@IDMOVM", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
