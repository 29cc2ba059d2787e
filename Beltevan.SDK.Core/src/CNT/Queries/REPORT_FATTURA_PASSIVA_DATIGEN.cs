using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASSIVA_DATIGEN]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASSIVA_DATIGEN")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Dati generali della Fattura Passiva per la stampa")]
    public class REPORT_FATTURA_PASSIVA_DATIGEN : SqlQueryBase
    {
        /// <summary>
        /// The general data of purchase invoice @ID_FATTURA_PASSIVA, one row. PubblicaFatturaPdf shows the withholding section when
        /// RITENUTA_TIPO is not NULL, and the protocol section when DOCUMENTO_DATARICEZIONE is set or DOCUMENTO_NUMEROPROTOCOLLO is not 0
        /// (a protocol number never given reads as 0, as the entity reads it). Base64 of the UTF-8 text, as the driver reads it.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(
                    "SELECT MDL_CNT_FPAS.TIPODOCM_TXC AS DOCUMENTO_TIPO, " +
                    "MDL_CNT_FPAS.NUMERO___TXG AS DOCUMENTO_NUMERO, " +
                    "MDL_CNT_FPAS.DATA_____DTC AS DOCUMENTO_DATA, " +
                    "MDL_CNT_FPAS.CAUSALE__TXX AS DOCUMENTO_CAUSALE, " +
                    "MDL_CNT_FPAS.ART73____SNG AS DOCUMENTO_ART73, " +
                    "MDL_CNT_FPAS.IMPONIBI_IMP AS DOCUMENTO_IMPONIBILE, " +
                    "MDL_CNT_FPAS.NONIMPON_IMP AS DOCUMENTO_NONIMPONIBILE, " +
                    "MDL_CNT_FPAS.IVA______IMP AS DOCUMENTO_IVA, " +
                    "MDL_CNT_FPAS.IMPTOTAL_IMP AS DOCUMENTO_IMPORTOTOTALE, " +
                    "MDL_CNT_FPAS.IMDAPAGA_IMP AS DOCUMENTO_IMPORTODAPAGARE, " +
                    "MDL_CNT_FPAS.DATARICE_DTC AS DOCUMENTO_DATARICEZIONE, " +
                    "ISNULL(MDL_CNT_FPAS.NUMPROT__ING, 0) AS DOCUMENTO_NUMEROPROTOCOLLO, " +
                    "MDL_CNT_FPAS.BOLLOVIR_SNG AS BOLLO_VIRTUALE, " +
                    "MDL_CNT_FPAS.BOLLOIMP_IMP AS BOLLO_IMPORTO, " +
                    "MDL_CNT_FPAS.DRTTIPO__TXC AS RITENUTA_TIPO, " +
                    "MDL_CNT_FPAS.DRTCAUPG_TXC AS RITENUTA_CAUSALEPAGAMENTO, " +
                    "MDL_CNT_FPAS.DRTALIVA_NMC AS RITENUTA_ALIQUOTA, " +
                    "MDL_CNT_FPAS.DRTIMPOR_NMC AS RITENUTA_IMPORTO " +
                    "FROM MDL_CNT_FPAS " +
                    "WHERE MDL_CNT_FPAS.ID_______RGD = @ID_FATTURA_PASSIVA"));
            }
        }

        /// <summary>
        /// Id Fattura Passiva; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Fattura Passiva")]
        [PartNumber("QB1005CN")]
        public SqlParameter INPUT_ID_FATTURA_PASSIVA = new SqlParameter("@ID_FATTURA_PASSIVA", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
