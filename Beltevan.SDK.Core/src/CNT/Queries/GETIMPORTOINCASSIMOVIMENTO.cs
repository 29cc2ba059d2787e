/*
 * Binds one input SqlParameter, @IDMOVIME_UID, to a constant query text exposed by QueryText.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETIMPORTOINCASSIMOVIMENTO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione dell'importo degli incassi di un movimento")]
    public class GETIMPORTOINCASSIMOVIMENTO : SqlQueryBase
    {
        /// <summary>
        /// Here the field and the SQL name follow the column-style name IDMOVIME_UID instead of the
        /// ID_ pattern used by the other queries in this module.
        /// </summary>
        [PartNumber("UN6396LD")]
        [ParameterBinding("Id Movimento")]
        public SqlParameter INPUT_IDMOVIME_UID = new SqlParameter("@IDMOVIME_UID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                // The same literal is returned on each call, so the movement Id reaches the server
                // only as a parameter value.
                return @"U0VMRUNUDQogIENPQUxFU0NFKFNVTShNRExfQ05UX0lOQ0EuSU1QT1JUT19fSU1QKSwgMCkgQVMgVkFMT1JFDQoNCkZST00NCiAgTURMX0NOVF9JTkNBDQpXSEVSRQ0KICBNRExfQ05UX0lOQ0EuSURNT1ZJTUVfVUlEID0gQElETU9WSU1FX1VJRA==";
            }
        }
    }
}
