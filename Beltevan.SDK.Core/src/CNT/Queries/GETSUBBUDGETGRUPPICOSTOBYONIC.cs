using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-GETSUBBUDGETGRUPPICOSTOBYONIC]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETSUBBUDGETGRUPPICOSTOBYONIC")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Query per trovare tutti i Sub Budget relativi ai Gruppi di Costo delle Voci di Costo dell'Imputazione a cui dovrà modificare il totale degli oneri")]
    public class GETSUBBUDGETGRUPPICOSTOBYONIC : SqlQueryBase
    {
        /// <summary>
        /// For cost allocation @ID_ONIC: the sub-budgets (MDL_GES_SBGC) of the cost group of its cost item, under the budgets of its cost centre whose period overlaps the reference period of the charge; GIORNI_ONERE is the length in days of that reference period, GIORNI_INTERSEZIONE the days it shares with the budget period.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes("SELECT MDL_GES_SBGC.ID_______RGD AS ID_SUB_BUDGET_GRUPPO_COSTO, " +
                    "DATEDIFF(day, MDL_CNT_ONER.RIFPERIN_DTC, MDL_CNT_ONER.RIFPERFI_DTC) + 1 AS GIORNI_ONERE, " +
                    "DATEDIFF(day, CASE WHEN MDL_CNT_ONER.RIFPERIN_DTC > MDL_GES_EPER.DATAINIZ_DTC THEN MDL_CNT_ONER.RIFPERIN_DTC ELSE MDL_GES_EPER.DATAINIZ_DTC END, CASE WHEN MDL_CNT_ONER.RIFPERFI_DTC < MDL_GES_EPER.DATAFINE_DTC THEN MDL_CNT_ONER.RIFPERFI_DTC ELSE MDL_GES_EPER.DATAFINE_DTC END) + 1 AS GIORNI_INTERSEZIONE " +
                    "FROM MDL_CNT_ONIC " +
                    "INNER JOIN MDL_CNT_ONIM ON MDL_CNT_ONIM.ID_______RGD = MDL_CNT_ONIC.IDONIM___UID " +
                    "INNER JOIN MDL_CNT_ONER ON MDL_CNT_ONER.ID_______RGD = MDL_CNT_ONIM.IDONER___UID " +
                    "INNER JOIN MDL_CNT_CVOC ON MDL_CNT_CVOC.ID_______RGD = MDL_CNT_ONIM.IDCVOC___UID " +
                    "INNER JOIN MDL_CNT_CMVC ON MDL_CNT_CMVC.ID_______RGD = MDL_CNT_CVOC.IDCMVC___UID " +
                    "INNER JOIN MDL_GES_BUCO ON MDL_GES_BUCO.IDCNCO___UID = MDL_CNT_ONIC.IDCNCO___UID " +
                    "INNER JOIN MDL_GES_EPER ON MDL_GES_EPER.ID_______RGD = MDL_GES_BUCO.IDEPER___UID " +
                    "INNER JOIN MDL_GES_SBGC ON MDL_GES_SBGC.IDBUCO___UID = MDL_GES_BUCO.ID_______RGD AND MDL_GES_SBGC.IDCGRU___UID = MDL_CNT_CMVC.IDCGRU___UID " +
                    "WHERE MDL_CNT_ONIC.ID_______RGD = @ID_ONIC " +
                    "AND MDL_CNT_ONER.RIFPERIN_DTC <= MDL_GES_EPER.DATAFINE_DTC " +
                    "AND MDL_CNT_ONER.RIFPERFI_DTC >= MDL_GES_EPER.DATAINIZ_DTC"));
            }
        }

        /// <summary>
        /// Id Imputazione Centro di Costo; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Imputazione Centro di Costo")]
        [PartNumber("QB1014CN")]
        public SqlParameter INPUT_ID_ONIC = new SqlParameter("@ID_ONIC", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
