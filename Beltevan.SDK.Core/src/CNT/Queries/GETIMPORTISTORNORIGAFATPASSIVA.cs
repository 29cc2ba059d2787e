/*
 * Exposes one input SqlParameter, @ID_RIGA_FATTURA_PASS, together with a constant query text from
 * QueryText. Input direction is already the SqlParameter default, so setting Direction only states
 * it openly.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETIMPORTISTORNORIGAFATPASSIVA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione degli importi stornati di una riga di fattura passiva")]
    public class GETIMPORTISTORNORIGAFATPASSIVA : SqlQueryBase
    {
        /// <summary>
        /// A SqlParameter can sit in only one SqlParameterCollection at a time, so this instance
        /// has to be removed from one command before it is added to another.
        /// </summary>
        [PartNumber("TN4396LD")]
        [ParameterBinding("Id riga fattura passiva")]
        public SqlParameter INPUT_ID_RIGA_FATTURA_PASS = new SqlParameter("@ID_RIGA_FATTURA_PASS", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                // The literal is returned unchanged, and the row Id is passed only as a parameter
                // value.
                return @"U0VMRUNUDQogIENPQUxFU0NFKFNVTShNRExfQ05UX0ZQU1QuTk9OSU1QT05fSU1QKSwgMCkgQVMgTk9OSU1QT05JQklMRV9TVE9STkFUTywNCiAgQ09BTEVTQ0UoU1VNKE1ETF9DTlRfRlBTVC5JTVBPTklCX19JTVApLCAwKSBBUyBJTVBPTklCSUxFX1NUT1JOQVRPLA0KICBDT0FMRVNDRShTVU0oTURMX0NOVF9GUFNULklWQV9fX19fX0lNUCksIDApIEFTIElWQV9TVE9STkFUQQ0KICANCkZST00NCiAgTURMX0NOVF9GUFJHDQpJTk5FUiBKT0lODQogIE1ETF9DTlRfRlBTVCBPTiBNRExfQ05UX0ZQUkcuSURfX19fX19fUkdEID0gTURMX0NOVF9GUFNULklERlBSR19fX1VJRA0KV0hFUkUNCiAgTURMX0NOVF9GUFJHLklEX19fX19fX1JHRCA9IEBJRF9SSUdBX0ZBVFRVUkFfUEFTUw==";
            }
        }
    }
}
