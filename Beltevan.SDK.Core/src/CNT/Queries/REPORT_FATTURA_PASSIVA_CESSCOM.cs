using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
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
        /// The customer (cessionario/committente) of purchase invoice @ID_FATTURA_PASSIVA as the invoice stores it (its CLIE* columns,
        /// copied from the fiscal header in force when the invoice was made, or read from its XML), one row, for the report dataset
        /// FATTURA_PASSIVA_CESSIONARIOCOMMITTENTE. Base64 of the UTF-8 text, as the driver reads it.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(
                    "SELECT MDL_CNT_FPAS.CLIENOME_TXG AS DENOMINAZIONE, " +
                    "MDL_CNT_FPAS.CLIEIDPS_TXC AS ID_PAESE, " +
                    "MDL_CNT_FPAS.CLIEPIVA_IVA AS PARTITA_IVA, " +
                    "MDL_CNT_FPAS.CLIECFIS_CFS AS CODICE_FISCALE, " +
                    "MDL_CNT_FPAS.CLIEINDI_IND AS INDIRIZZO, " +
                    "MDL_CNT_FPAS.CLIECAP__CAP AS CAP, " +
                    "MDL_CNT_FPAS.CLIECITT_CIT AS COMUNE, " +
                    "MDL_CNT_FPAS.CLIEPROV_TXC AS PROVINCIA, " +
                    "MDL_CNT_FPAS.CLIENAZI_TXC AS NAZIONE, " +
                    "MDL_CNT_FPAS.CLIECDES_TXC AS CODICE_DESTINATARIO, " +
                    "MDL_CNT_FPAS.CLIEPEC__EML AS PEC_DESTINATARIO " +
                    "FROM MDL_CNT_FPAS " +
                    "WHERE MDL_CNT_FPAS.ID_______RGD = @ID_FATTURA_PASSIVA"));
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
