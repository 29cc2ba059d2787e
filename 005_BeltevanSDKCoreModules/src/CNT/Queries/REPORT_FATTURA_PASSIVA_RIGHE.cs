using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASSIVA_RIGHE]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASSIVA_RIGHE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Righe della Fattura Passiva per la stampa")]
    public class REPORT_FATTURA_PASSIVA_RIGHE : SqlQueryBase
    {
        /// <summary>
        /// Rows of MDL_CNT_FPRG belonging to purchase invoice @ID_FATTURA_PASSIVA, with all their columns, for the report dataset of the same name.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return "SELECT MDL_CNT_FPRG.* " +
                    "FROM MDL_CNT_FPRG " +
                    "WHERE MDL_CNT_FPRG.FPASID___UID = @ID_FATTURA_PASSIVA";
            }
        }

        /// <summary>
        /// Id Fattura Passiva; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Fattura Passiva")]
        [PartNumber("QB1008CN")]
        public SqlParameter INPUT_ID_FATTURA_PASSIVA = new SqlParameter("@ID_FATTURA_PASSIVA", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
