using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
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
        /// The lines (MDL_CNT_FPRG) of purchase invoice @ID_FATTURA_PASSIVA in their order, for the report dataset FATTURA_PASSIVA_RIGHE.
        /// Base64 of the UTF-8 text, as the driver reads it.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(
                    "SELECT MDL_CNT_FPRG.NUMERO___ING AS NUMERO_LINEA, " +
                    "MDL_CNT_FPRG.ARTCODIC_TXG AS CODICE_ARTICOLO, " +
                    "MDL_CNT_FPRG.ARTDESCR_TXG AS DESCRIZIONE, " +
                    "MDL_CNT_FPRG.QUANTITA_NMC AS QUANTITA, " +
                    "MDL_CNT_FPRG.UNMISURA_TXC AS UNITA_MISURA, " +
                    "MDL_CNT_FPRG.DATAINRF_DTC AS DATA_INIZIO_PERIODO, " +
                    "MDL_CNT_FPRG.DATAFNRF_DTC AS DATA_FINE_PERIODO, " +
                    "MDL_CNT_FPRG.IMPUNNET_NMC AS PREZZO_UNITARIO, " +
                    "MDL_CNT_FPRG.IMPONTOT_IMP AS PREZZO_TOTALE, " +
                    "MDL_CNT_FPRG.RATEOIVA_ALI AS ALIQUOTA_IVA, " +
                    "MDL_CNT_FPRG.NATURALN_TXC AS NATURA, " +
                    "MDL_CNT_FPRG.RITACCON_SNG AS RITENUTA, " +
                    "MDL_CNT_FPRG.RIFORDIN_TXG AS RIFERIMENTO_ORDINE " +
                    "FROM MDL_CNT_FPRG " +
                    "WHERE MDL_CNT_FPRG.FPASID___UID = @ID_FATTURA_PASSIVA " +
                    "ORDER BY MDL_CNT_FPRG.NUMERO___ING"));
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
