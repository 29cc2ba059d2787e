/*
 * Wraps one fixed query string behind SqlQueryBase, with the @IDMOVM parameter as its only input.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-RAG-QRY-MOVIMANNOTATO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Indica se il movimento è stato annotato nel libro giornale")]
    public class MOVIMANNOTATO
        : SqlQueryBase
    {
        public override string QueryText => @"U0VMRUNUDQpDT05WRVJUKEJJVCwgQ0FTRSBXSEVOIENPVU5UKDEpID4gMCBUSEVOIDEgRUxTRSAwIEVORCkgQVMgQU5OT1RBVE8NCkZST00NCkVSUF9SQUdfU0NHSQ0KV0hFUkUNCkVSUF9SQUdfU0NHSS5JRE1PVk1fX19VSUQgPSBASURNT1ZN";

        /// <summary>
        /// Direction is Input, so the value is only sent and never read back. Until Value is
        /// assigned, the parameter carries DBNull.Value, which is sent as NULL.
        /// </summary>
        [PartNumber("SN7396QD")]
        [ParameterBinding("Id movimento")]
        public SqlParameter INPUT_IDMOVM = new SqlParameter("@IDMOVM", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
