using System;
using System.Data;
using System.Data.SqlClient;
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
        /// The ATECO sections (MDL_CNT_ATES) whose code equals @CODICE; ATES reads ID_______RGD of the single match.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return "SELECT MDL_CNT_ATES.* " +
                    "FROM MDL_CNT_ATES " +
                    "WHERE MDL_CNT_ATES.CODICE___TXC = @CODICE";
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
