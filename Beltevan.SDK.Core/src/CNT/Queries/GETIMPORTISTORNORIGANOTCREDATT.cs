/*
 * Keeps one input SqlParameter named @ID_RIGA_FATTURA_ATT, the same name used by
 * GETIMPORTISTORNORIGAFATTATTIVA, beside its own constant query text.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETIMPORTISTORNORIGANOTCREDATT")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione degli importi stornati di una riga di nota di credito")]
    public class GETIMPORTISTORNORIGANOTCREDATT : SqlQueryBase
    {
        /// <summary>
        /// The C# field and the SQL name match those of GETIMPORTISTORNORIGAFATTATTIVA, so a caller
        /// fills both queries the same way.
        /// </summary>
        [PartNumber("TN7396LD")]
        [ParameterBinding("Id Riga nota di credito")]
        public SqlParameter INPUT_ID_RIGA_FATTURA_ATT = new SqlParameter("@ID_RIGA_FATTURA_ATT", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                // The literal differs from the GETIMPORTISTORNORIGAFATTATTIVA text, so the two
                // queries are not interchangeable even though their parameters match.
                return @"U0VMRUNUDQogIENPQUxFU0NFKFNVTShNRExfQ05UX0ZBU1QuTk9OSU1QT05fSU1QKSwgMCkgQVMgTk9OSU1QT05JQklMRV9TVE9STkFUTywNCiAgQ09BTEVTQ0UoU1VNKE1ETF9DTlRfRkFTVC5JTVBPTklCX19JTVApLCAwKSBBUyBJTVBPTklCSUxFX1NUT1JOQVRPLA0KICBDT0FMRVNDRShTVU0oTURMX0NOVF9GQVNULklWQV9fX19fX0lNUCksIDApIEFTIElWQV9TVE9STkFUQQ0KICANCkZST00NCiAgTURMX0NOVF9GQVJHDQpJTk5FUiBKT0lODQogIE1ETF9DTlRfRkFTVCBPTiBNRExfQ05UX0ZBUkcuSURfX19fX19fUkdEID0gTURMX0NOVF9GQVNULklERkFSR1JGX1VJRA0KV0hFUkUNCiAgTURMX0NOVF9GQVJHLklEX19fX19fX1JHRCA9IEBJRF9SSUdBX0ZBVFRVUkFfQVRU";
            }
        }
    }
}
