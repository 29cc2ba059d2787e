using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASSIVA_ORDASS]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASSIVA_ORDASS")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Pagamenti d'ordine associati alla Fattura Passiva per la stampa")]
    public class REPORT_FATTURA_PASSIVA_ORDASS : SqlQueryBase
    {
        /// <summary>
        /// The purchase orders linked to purchase invoice @ID_FATTURA_PASSIVA (MDL_CNT_FPPG, with the order's number, date and subject),
        /// for the report dataset FATTURA_PASSIVA_ORDINIASSOCIATI. Base64 of the UTF-8 text, as the driver reads it.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(
                    "SELECT MDL_ACQ_ORDN.NUMINPDA_TXC AS ORDINE_NUMERO, " +
                    "MDL_ACQ_ORDN.DATAEMIS_DTC AS ORDINE_DATA, " +
                    "MDL_ACQ_ORDN.OGGETTO__TXG AS ORDINE_OGGETTO, " +
                    "MDL_CNT_FPPG.IMPORTO__IMP AS IMPORTO, " +
                    "MDL_CNT_FPPG.COMPLPAG_SNG AS PAGAMENTO_COMPLETO " +
                    "FROM MDL_CNT_FPPG " +
                    "LEFT OUTER JOIN MDL_ACQ_ORDN ON MDL_ACQ_ORDN.ID_______RGD = MDL_CNT_FPPG.IDORDN___UID " +
                    "WHERE MDL_CNT_FPPG.IDFPAS___UID = @ID_FATTURA_PASSIVA " +
                    "ORDER BY MDL_ACQ_ORDN.DATAEMIS_DTC"));
            }
        }

        /// <summary>
        /// Id Fattura Passiva; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Fattura Passiva")]
        [PartNumber("QB1011CN")]
        public SqlParameter INPUT_ID_FATTURA_PASSIVA = new SqlParameter("@ID_FATTURA_PASSIVA", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
