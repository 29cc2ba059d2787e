/*
 * Holds one constant query with a single input, the id of a parent SMTP entry, exposed as a public
 * SqlParameter the caller sets before execution.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SMT.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SMT-QRY-LISTSMTPBACKUP")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona SMTP attivi diversi da un SMTP padre")]
    public class LISTSMTPBACKUP : SqlQueryBase
    {
        public override string QueryText { get { return @"U0VMRUNUDQogIFNZU19TTVRfU01UUC4qDQogIA0KRlJPTQ0KICBTWVNfU01UX1NNVFANCldIRVJFDQogIFNZU19TTVRfU01UUC5BVFRJVk9fX19TTkcgPSAxDQogIEFORA0KICBTWVNfU01UX1NNVFAuSURfX19fX19fUkdEIDw+IEBJRF9TTVRQX1BBRFJF";} }

        /// <summary>
        /// Defaults to DBNull.Value, so an unset id is sent as SQL NULL rather than treated as
        /// missing.
        /// </summary>
        [PartNumber("TN1396JD")]
        [ParameterBinding("Id SMTP padre")]
        public SqlParameter INPUT_ID_SMTP_PADRE = new SqlParameter("@ID_SMTP_PADRE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
