using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASSIVA_CEDPRES]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-REPORT_FATTURA_PASSIVA_CEDPRES")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Dati del Cedente/Prestatore della Fattura Passiva per la stampa")]
    public class REPORT_FATTURA_PASSIVA_CEDPRES : SqlQueryBase
    {
        /// <summary>
        /// The supplier (cedente/prestatore) of purchase invoice @ID_FATTURA_PASSIVA as the invoice stores it (its FORN* columns),
        /// one row, for the report dataset FATTURA_PASSIVA_CEDENTEPRESTATORE. Base64 of the UTF-8 text, as the driver reads it.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(
                    "SELECT MDL_CNT_FPAS.FORNNOME_TXG AS DENOMINAZIONE, " +
                    "MDL_CNT_FPAS.FORNCODI_TXG AS CODICE_FORNITORE, " +
                    "MDL_CNT_FPAS.FORNIDPS_TXC AS ID_PAESE, " +
                    "MDL_CNT_FPAS.FORNPIVA_IVA AS PARTITA_IVA, " +
                    "MDL_CNT_FPAS.FORNCFIS_CFS AS CODICE_FISCALE, " +
                    "MDL_CNT_FPAS.FORNREGF_TXC AS REGIME_FISCALE, " +
                    "MDL_CNT_FPAS.FORNINDI_IND AS INDIRIZZO, " +
                    "MDL_CNT_FPAS.FORNCAP__CAP AS CAP, " +
                    "MDL_CNT_FPAS.FORNCITT_CIT AS COMUNE, " +
                    "MDL_CNT_FPAS.FORNPROV_TXC AS PROVINCIA, " +
                    "MDL_CNT_FPAS.FORNNAZI_NZE AS NAZIONE, " +
                    "MDL_CNT_FPAS.FORNTELE_TEL AS TELEFONO, " +
                    "MDL_CNT_FPAS.FORNTFAX_FAX AS FAX, " +
                    "MDL_CNT_FPAS.FORNMAIL_EML AS EMAIL " +
                    "FROM MDL_CNT_FPAS " +
                    "WHERE MDL_CNT_FPAS.ID_______RGD = @ID_FATTURA_PASSIVA"));
            }
        }

        /// <summary>
        /// Id Fattura Passiva; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Fattura Passiva")]
        [PartNumber("QB1006CN")]
        public SqlParameter INPUT_ID_FATTURA_PASSIVA = new SqlParameter("@ID_FATTURA_PASSIVA", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
