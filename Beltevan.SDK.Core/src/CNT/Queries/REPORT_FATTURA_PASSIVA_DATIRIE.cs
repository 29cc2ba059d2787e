using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASSIVA_DATIRIE]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASSIVA_DATIRIE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Dati di riepilogo della Fattura Passiva per la stampa")]
    public class REPORT_FATTURA_PASSIVA_DATIRIE : SqlQueryBase
    {
        /// <summary>
        /// The summary by VAT rate and nature (MDL_CNT_FPDR) of purchase invoice @ID_FATTURA_PASSIVA, for the report dataset
        /// FATTURA_PASSIVA_DATI_RIEPILOGO. Base64 of the UTF-8 text, as the driver reads it.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(
                    "SELECT MDL_CNT_FPDR.IVA______ALI AS ALIQUOTA_IVA, " +
                    "MDL_CNT_FPDR.NATURA___TXC AS NATURA, " +
                    "MDL_CNT_FPDR.IMPONIB__IMP AS IMPONIBILE, " +
                    "MDL_CNT_FPDR.IMPOSTA__IMP AS IMPOSTA, " +
                    "MDL_CNT_FPDR.ESIGIVA__TXC AS ESIGIBILITA_IVA, " +
                    "MDL_CNT_FPDR.RIFNORMA_TXC AS RIFERIMENTO_NORMATIVO, " +
                    "MDL_CNT_FPDR.SPESEACC_IMP AS SPESE_ACCESSORIE, " +
                    "MDL_CNT_FPDR.ARROTOND_IMP AS ARROTONDAMENTO " +
                    "FROM MDL_CNT_FPDR " +
                    "WHERE MDL_CNT_FPDR.IDFPAS___UID = @ID_FATTURA_PASSIVA " +
                    "ORDER BY MDL_CNT_FPDR.IVA______ALI, MDL_CNT_FPDR.NATURA___TXC"));
            }
        }

        /// <summary>
        /// Id Fattura Passiva; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Fattura Passiva")]
        [PartNumber("QB1009CN")]
        public SqlParameter INPUT_ID_FATTURA_PASSIVA = new SqlParameter("@ID_FATTURA_PASSIVA", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
