using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASS_CASSA_PREV]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASS_CASSA_PREV")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Dati della Cassa Previdenziale della Fattura Passiva per la stampa")]
    public class REPORT_FATTURA_PASS_CASSA_PREV : SqlQueryBase
    {
        /// <summary>
        /// The pension fund contributions (MDL_CNT_FPCP) of purchase invoice @ID_FATTURA_PASSIVA, for the report dataset
        /// FATTURA_PASSIVA_CASSA_PREVIDENZIALE; PubblicaFatturaPdf shows that section when there is a row. Base64 of the UTF-8 text, as the
        /// driver reads it.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(
                    "SELECT MDL_CNT_FPCP.TIPO_____TXC AS TIPO_CASSA, " +
                    "MDL_CNT_FPCP.ALCASSA__NMC AS ALIQUOTA_CASSA, " +
                    "MDL_CNT_FPCP.IMPONCAS_NMC AS IMPONIBILE_CASSA, " +
                    "MDL_CNT_FPCP.IMPCONTR_NMC AS IMPORTO_CONTRIBUTO, " +
                    "MDL_CNT_FPCP.ALIQIVA__NMC AS ALIQUOTA_IVA, " +
                    "MDL_CNT_FPCP.NATURABN_TXC AS NATURA, " +
                    "MDL_CNT_FPCP.RITENUTA_SNG AS RITENUTA, " +
                    "MDL_CNT_FPCP.RIFAMMIN_TXC AS RIFERIMENTO_AMMINISTRAZIONE " +
                    "FROM MDL_CNT_FPCP " +
                    "WHERE MDL_CNT_FPCP.IDFPAS___UID = @ID_FATTURA_PASSIVA"));
            }
        }

        /// <summary>
        /// Id Fattura Passiva; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Fattura Passiva")]
        [PartNumber("QB1012CN")]
        public SqlParameter INPUT_ID_FATTURA_PASSIVA = new SqlParameter("@ID_FATTURA_PASSIVA", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
