using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-REPORT_DIVA_ACQUISTI_RIP_ALIQ]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-REPORT_DIVA_ACQUISTI_RIP_ALIQ")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Acquisti della Dichiarazione IVA ripartiti per aliquota per la stampa")]
    public class REPORT_DIVA_ACQUISTI_RIP_ALIQ : SqlQueryBase
    {
        /// <summary>
        /// Purchases of the period of VAT return @ID_DIVA (purchase invoices dated from PERINIZ__DTC to PERFINE__DTC), from their VAT summary rows, totalled by VAT rate and nature.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes("SELECT MDL_CNT_FPDR.IVA______ALI AS ALIQUOTA_IVA, " +
                    "MDL_CNT_FPDR.NATURA___TXC AS NATURA, " +
                    "SUM(MDL_CNT_FPDR.IMPONIB__IMP) AS TOTALE_IMPONIBILE, " +
                    "SUM(MDL_CNT_FPDR.IMPOSTA__IMP) AS TOTALE_IMPOSTA " +
                    "FROM MDL_CNT_DIVA " +
                    "INNER JOIN MDL_CNT_FPAS ON MDL_CNT_FPAS.DATA_____DTC BETWEEN MDL_CNT_DIVA.PERINIZ__DTC AND MDL_CNT_DIVA.PERFINE__DTC " +
                    "INNER JOIN MDL_CNT_FPDR ON MDL_CNT_FPDR.IDFPAS___UID = MDL_CNT_FPAS.ID_______RGD " +
                    "WHERE MDL_CNT_DIVA.ID_______RGD = @ID_DIVA " +
                    "GROUP BY MDL_CNT_FPDR.IVA______ALI, MDL_CNT_FPDR.NATURA___TXC " +
                    "ORDER BY MDL_CNT_FPDR.IVA______ALI, MDL_CNT_FPDR.NATURA___TXC"));
            }
        }

        /// <summary>
        /// Id Dichiarazione IVA; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Dichiarazione IVA")]
        [PartNumber("QB1016CN")]
        public SqlParameter INPUT_ID_DIVA = new SqlParameter("@ID_DIVA", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
