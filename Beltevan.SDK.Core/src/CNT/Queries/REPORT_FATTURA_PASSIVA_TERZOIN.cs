using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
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
        /// The third party or issuing subject (terzo intermediario o soggetto emittente) of purchase invoice @ID_FATTURA_PASSIVA,
        /// one row; PubblicaFatturaPdf shows its section when DENOMINAZIONE is not NULL. Base64 of the UTF-8 text, as the driver reads it.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(
                    "SELECT MDL_CNT_FPAS.TISENOME_TXG AS DENOMINAZIONE, " +
                    "MDL_CNT_FPAS.TISEIDPS_TXC AS ID_PAESE, " +
                    "MDL_CNT_FPAS.TISEPIVA_IVA AS PARTITA_IVA, " +
                    "MDL_CNT_FPAS.TISECFIS_CFS AS CODICE_FISCALE, " +
                    "MDL_CNT_FPAS.SOGGEMIT_TXC AS SOGGETTO_EMITTENTE " +
                    "FROM MDL_CNT_FPAS " +
                    "WHERE MDL_CNT_FPAS.ID_______RGD = @ID_FATTURA_PASSIVA"));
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
