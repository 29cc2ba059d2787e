using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASSIVA_RATE]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASSIVA_RATE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Rate della Fattura Passiva per la stampa")]
    public class REPORT_FATTURA_PASSIVA_RATE : SqlQueryBase
    {
        /// <summary>
        /// The instalments (MDL_CNT_FPRT) of purchase invoice @ID_FATTURA_PASSIVA by due date, for the report dataset FATTURA_PASSIVA_RATE.
        /// Base64 of the UTF-8 text, as the driver reads it.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(
                    "SELECT MDL_CNT_FPRT.DATA_____DTC AS DATA_SCADENZA, " +
                    "MDL_CNT_FPRT.IMPORTO__IMP AS IMPORTO, " +
                    "MDL_CNT_FPRT.MODPAGAM_TXC AS MODALITA_PAGAMENTO, " +
                    "MDL_CNT_FPRT.BENEFIC__TXC AS BENEFICIARIO, " +
                    "MDL_CNT_FPRT.ISTFINAN_TXC AS ISTITUTO_FINANZIARIO, " +
                    "MDL_CNT_FPRT.IBAN_____IBA AS IBAN, " +
                    "MDL_CNT_FPRT.BIC______TXC AS BIC " +
                    "FROM MDL_CNT_FPRT " +
                    "WHERE MDL_CNT_FPRT.FPASID___UID = @ID_FATTURA_PASSIVA " +
                    "ORDER BY MDL_CNT_FPRT.DATA_____DTC"));
            }
        }

        /// <summary>
        /// Id Fattura Passiva; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Fattura Passiva")]
        [PartNumber("QB1010CN")]
        public SqlParameter INPUT_ID_FATTURA_PASSIVA = new SqlParameter("@ID_FATTURA_PASSIVA", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
