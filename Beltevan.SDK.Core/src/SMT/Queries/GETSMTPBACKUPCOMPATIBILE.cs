/*
 * Holds one constant query with two inputs, @RETRY_JOB and @ID_SMTP, using the same parameter
 * names as the retry-rule query in this namespace.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SMT.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SMT-QRY-GETSMTPBACKUPCOMPATIBILE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona un SMTP di backup")]
    public class GETSMTPBACKUPCOMPATIBILE : SqlQueryBase
    {
        public override string QueryText { get { return @"U0VMRUNUIFRPUCgxKQ0KICBTWVNfU01UX1NNVFAuKg0KDQpGUk9NDQogIFNZU19TTVRfQkFDSw0KSU5ORVIgSk9JTg0KICBTWVNfU01UX1NNVFAgT04gU1lTX1NNVF9CQUNLLklEU01UUEJLX1VJRCA9IFNZU19TTVRfU01UUC5JRF9fX19fX19SR0QNCldIRVJFDQogIFNZU19TTVRfQkFDSy5JRFNNVFBfX19VSUQgPSBASURfU01UUA0KICBBTkQNCiAgU1lTX1NNVF9CQUNLLlJFVExFVkVMX0lORyA8PSBAUkVUUllfSk9CDQpPUkRFUiBCWQ0KICBTWVNfU01UX0JBQ0suT1JESU5BTEVfSU5H";} }

        /// <summary>
        /// Each query instance builds its own SqlParameter, so values set on one query object do
        /// not affect another.
        /// </summary>
        [PartNumber("SN5396JD")]
        [ParameterBinding("Retry Job di riferimento")]
        public SqlParameter INPUT_RETRY_JOB = new SqlParameter("@RETRY_JOB", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// Stays SQL NULL, with Input direction, until the caller assigns Value.
        /// </summary>
        [PartNumber("SN6396JD")]
        [ParameterBinding("Id SMTP")]
        public SqlParameter INPUT_ID_SMTP = new SqlParameter("@ID_SMTP", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
