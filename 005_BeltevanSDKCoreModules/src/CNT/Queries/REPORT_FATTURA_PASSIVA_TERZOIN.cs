using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASSIVA_TERZOIN]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASSIVA_TERZOIN")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Dati del Terzo Intermediario o Soggetto Emittente della Fattura Passiva per la stampa")]
    public class REPORT_FATTURA_PASSIVA_TERZOIN : SqlQueryBase
    {
        /// <summary>
        /// Rows of MDL_CNT_FPAS belonging to purchase invoice @ID_FATTURA_PASSIVA, with all their columns, for the report dataset of the same name.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return "SELECT MDL_CNT_FPAS.* " +
                    "FROM MDL_CNT_FPAS " +
                    "WHERE MDL_CNT_FPAS.ID_______RGD = @ID_FATTURA_PASSIVA";
            }
        }

        /// <summary>
        /// Id Fattura Passiva; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Fattura Passiva")]
        [PartNumber("QB1007CN")]
        public SqlParameter INPUT_ID_FATTURA_PASSIVA = new SqlParameter("@ID_FATTURA_PASSIVA", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
