using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-GETSEZIONEATECOBYCODICE]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETSEZIONEATECOBYCODICE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca della Sezione ATECO in base al codice")]
    public class GETSEZIONEATECOBYCODICE : SqlQueryBase
    {
        /// <summary>
        /// The id of the ATECO section (MDL_CNT_ATES) whose code equals @CODICE, as ATES reads it (ID_______RGD of the single match).
        /// Base64 of the UTF-8 text, as the driver reads it.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(
                    "SELECT MDL_CNT_ATES.ID_______RGD " +
                    "FROM MDL_CNT_ATES " +
                    "WHERE MDL_CNT_ATES.CODICE___TXC = @CODICE"));
            }
        }

        /// <summary>
        /// Codice Sezione ATECO; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Codice Sezione ATECO")]
        [PartNumber("QB1001CN")]
        public SqlParameter INPUT_CODICE = new SqlParameter("@CODICE", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
