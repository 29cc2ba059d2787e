using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-GETSUBBUDGETGRUPPIRICAVOBYFAIR]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETSUBBUDGETGRUPPIRICAVOBYFAIR")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Query per trovare tutti i Sub Budget relativi ai Gruppi di Ricavo delle Voci di Ricavo dell'Imputazione a cui dovrà modificare il totale dei ricavi")]
    public class GETSUBBUDGETGRUPPIRICAVOBYFAIR : SqlQueryBase
    {
        /// <summary>
        /// For revenue allocation @ID_FAIR: the sub-budgets (MDL_GES_SBGR) of the revenue group of its revenue item, under the budgets of its revenue centre whose period overlaps the reference period of the invoice row; GIORNI_FATTURA is the length in days of that reference period, GIORNI_INTERSEZIONE the days it shares with the budget period.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes("SELECT MDL_GES_SBGR.ID_______RGD AS ID_SUB_BUDGET_GRUPPO_RICAVO, " +
                    "DATEDIFF(day, MDL_CNT_FARG.DATAINRF_DTC, MDL_CNT_FARG.DATAFNRF_DTC) + 1 AS GIORNI_FATTURA, " +
                    "DATEDIFF(day, CASE WHEN MDL_CNT_FARG.DATAINRF_DTC > MDL_GES_EPER.DATAINIZ_DTC THEN MDL_CNT_FARG.DATAINRF_DTC ELSE MDL_GES_EPER.DATAINIZ_DTC END, CASE WHEN MDL_CNT_FARG.DATAFNRF_DTC < MDL_GES_EPER.DATAFINE_DTC THEN MDL_CNT_FARG.DATAFNRF_DTC ELSE MDL_GES_EPER.DATAFINE_DTC END) + 1 AS GIORNI_INTERSEZIONE " +
                    "FROM MDL_CNT_FAIR " +
                    "INNER JOIN MDL_CNT_FAIM ON MDL_CNT_FAIM.ID_______RGD = MDL_CNT_FAIR.IDFAIM___UID " +
                    "INNER JOIN MDL_CNT_FARG ON MDL_CNT_FARG.ID_______RGD = MDL_CNT_FAIM.IDFARG___UID " +
                    "INNER JOIN MDL_CNT_RVOC ON MDL_CNT_RVOC.ID_______RGD = MDL_CNT_FAIM.IDRVOC___UID " +
                    "INNER JOIN MDL_CNT_RMVC ON MDL_CNT_RMVC.ID_______RGD = MDL_CNT_RVOC.IDRMVC___UID " +
                    "INNER JOIN MDL_GES_BURI ON MDL_GES_BURI.IDCNRI___UID = MDL_CNT_FAIR.IDCNRI___UID " +
                    "INNER JOIN MDL_GES_EPER ON MDL_GES_EPER.ID_______RGD = MDL_GES_BURI.IDEPER___UID " +
                    "INNER JOIN MDL_GES_SBGR ON MDL_GES_SBGR.IDBURI___UID = MDL_GES_BURI.ID_______RGD AND MDL_GES_SBGR.IDRGRU___UID = MDL_CNT_RMVC.IDRGRU___UID " +
                    "WHERE MDL_CNT_FAIR.ID_______RGD = @ID_FAIR " +
                    "AND MDL_CNT_FARG.DATAINRF_DTC <= MDL_GES_EPER.DATAFINE_DTC " +
                    "AND MDL_CNT_FARG.DATAFNRF_DTC >= MDL_GES_EPER.DATAINIZ_DTC"));
            }
        }

        /// <summary>
        /// Id Imputazione Centro di Ricavo; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Imputazione Centro di Ricavo")]
        [PartNumber("QB1013CN")]
        public SqlParameter INPUT_ID_FAIR = new SqlParameter("@ID_FAIR", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
