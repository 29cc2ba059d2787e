using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-GETRIPARTIZIONEPROVENTOIMPOPAG]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETRIPARTIZIONEPROVENTOIMPOPAG")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione del valore incassato di una rata di Provento")]
    public class GETRIPARTIZIONEPROVENTOIMPOPAG : SqlQueryBase
    {
        /// <summary>
        /// One row, one column: the sum of the collections (MDL_CNT_INCA) booked on revenue split @ID_RPRO, 0 when there are none.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes("SELECT ISNULL(SUM(MDL_CNT_INCA.IMPORTO__IMP), 0) AS IMPORTO_INCASSATO " +
                    "FROM MDL_CNT_INCA " +
                    "WHERE MDL_CNT_INCA.IDRPRO___UID = @ID_RPRO"));
            }
        }

        /// <summary>
        /// Id Ripartizione Altro Provento; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Ripartizione Altro Provento")]
        [PartNumber("QB1004CN")]
        public SqlParameter INPUT_ID_RPRO = new SqlParameter("@ID_RPRO", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
