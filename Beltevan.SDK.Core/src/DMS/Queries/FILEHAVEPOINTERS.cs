/*
 * Pairs a constant SQL statement with one public input parameter, @IDFILE, which starts as
 * DBNull.Value and is sent as SQL NULL unless a caller sets its Value first.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    /// <summary>
    /// Verifica dell'esistenza di un puntatore di un file
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-FILEHAVEPOINTERS")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica dell'esistenza di un puntatore di un file")]
    public class FILEHAVEPOINTERS : SqlQueryBase
    {
        /// <summary>
        /// The text is fixed on every read, and the file id enters only through the parameter.
        /// </summary>
        public override string QueryText => @"U0VMRUNUIFRPUCgxKSANCiAgSURfX19fX19fUkdEIA0KRlJPTSANCiAgU1lTX0RNU19GUFRSIA0KV0hFUkUgDQogIElERklMRV9fX1VJRCA9IEBJREZJTEU=";

        /// <summary>
        /// Id File
        /// </summary>
        [PartNumber("DN3396ND")]
        [ParameterBinding("Id File")]
        public SqlParameter INPUT_IDFILE = new SqlParameter("@IDFILE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
