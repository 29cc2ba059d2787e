/*
 * Wraps one fixed query whose only inputs are a retry job value and an SMTP id, each held in a
 * public SqlParameter field that callers set before execution.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SMT.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SMT-QRY-GETREGOLARETRYSMTPCOMPATIBILE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona regole per il retry di un SMTP in un determinato range")]
    public class GETREGOLARETRYSMTPCOMPATIBILE : SqlQueryBase
    {
        /// <summary>
        /// Returned unchanged on each read, so inputs reach the database only through the
        /// parameters below, never by splicing text.
        /// </summary>
        public override string QueryText { get { return @"U0VMRUNUDQogIFNZU19TTVRfUkVSRS4qDQoNCkZST00NCiAgU1lTX1NNVF9SRVJFDQpJTk5FUiBKT0lODQogIFNZU19TTVRfU01UUCBPTiBTWVNfU01UX1NNVFAuSURfX19fX19fUkdEID0gU1lTX1NNVF9SRVJFLklEU01UUF9fX1VJRA0KV0hFUkUNCiAgU1lTX1NNVF9TTVRQLklEX19fX19fX1JHRCA9IEBJRF9TTVRQDQogIEFORA0KICBAUkVUUllfSk9CDQogIEJFVFdFRU4gU1lTX1NNVF9SRVJFLlJFVFJGUk9NX0lORyBBTkQgU1lTX1NNVF9SRVJFLlJFVFJUT19fX0lORw==";} }

        /// <summary>
        /// Defaults to DBNull.Value, so a parameter the caller never sets is sent as SQL NULL
        /// rather than treated as not supplied.
        /// </summary>
        [PartNumber("SN2396JD")]
        [ParameterBinding("Retry Job di riferimento")]
        public SqlParameter INPUT_RETRY_JOB = new SqlParameter("@RETRY_JOB", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [PartNumber("SN3396JD")]
        [ParameterBinding("Id SMTP")]
        public SqlParameter INPUT_ID_SMTP = new SqlParameter("@ID_SMTP", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
