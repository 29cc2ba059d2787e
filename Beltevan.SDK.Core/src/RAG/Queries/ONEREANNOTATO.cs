/*
 * Exposes a constant query through the QueryText override and binds it to a single input, the
 * @IDONER parameter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-RAG-QRY-ONEREANNOTATO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Indica se l'onere è già stato annotato sul libro giornale")]
    public class ONEREANNOTATO
        : SqlQueryBase
    {
        public override string QueryText => @"U0VMRUNUDQpDT05WRVJUKEJJVCwgQ0FTRSBXSEVOIENPVU5UKDEpID4gMCBUSEVOIDEgRUxTRSAwIEVORCkgQVMgQU5OT1RBVE8NCkZST00NCkVSUF9SQUdfU0NHSQ0KV0hFUkUNCkVSUF9SQUdfU0NHSS5JRE9ORVJfX19VSUQgPSBASURPTkVS";

        /// <summary>
        /// Left at DBNull.Value, the parameter is sent as NULL, so assign the id before executing.
        /// It has the same name as in GETIMPUTAZONERCONTI, but it is a distinct object per
        /// instance.
        /// </summary>
        [PartNumber("UN2396QD")]
        [ParameterBinding("Id Onere")]
        public SqlParameter INPUT_IDONER = new SqlParameter("@IDONER", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
