using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASSIVA_CESSCOM]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASSIVA_CESSCOM")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Dati del Cessionario/Committente della Fattura Passiva per la stampa")]
    public class REPORT_FATTURA_PASSIVA_CESSCOM : SqlQueryBase
    {
        /// <summary>
        /// The fiscal header (MDL_CNT_INFS) valid on the date of purchase invoice @ID_FATTURA_PASSIVA (DATAINIZ_DTC to DATAFINE_DTC, either end open when null), with all its columns: the buyer of a purchase invoice is the company itself.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return "SELECT MDL_CNT_INFS.* " +
                    "FROM MDL_CNT_FPAS " +
                    "INNER JOIN MDL_CNT_INFS ON (MDL_CNT_INFS.DATAINIZ_DTC IS NULL OR MDL_CNT_INFS.DATAINIZ_DTC <= MDL_CNT_FPAS.DATA_____DTC) " +
                    "AND (MDL_CNT_INFS.DATAFINE_DTC IS NULL OR MDL_CNT_INFS.DATAFINE_DTC >= MDL_CNT_FPAS.DATA_____DTC) " +
                    "WHERE MDL_CNT_FPAS.ID_______RGD = @ID_FATTURA_PASSIVA";
            }
        }

        /// <summary>
        /// Id Fattura Passiva; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Fattura Passiva")]
        [PartNumber("QB1032CN")]
        public SqlParameter INPUT_ID_FATTURA_PASSIVA = new SqlParameter("@ID_FATTURA_PASSIVA", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
