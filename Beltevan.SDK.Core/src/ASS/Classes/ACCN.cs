/*
 * Maps one record of table MDL_ASS_ACCN onto a BoundEntity subclass with no logic of its own. Each
 * public string field is bound to a column by a FieldBinding that pairs the column name with a
 * display label. SISTEMID_UID also carries a ParentBinding to SIST, which links each row to a
 * parent of that type.
 */
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
  [Platform.Data.TableBinding("MDL_ASS_ACCN")]
  [Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-ASS-ACCN")]
  public class ACCN : Platform.Data.BoundEntity
  {
    [Platform.Data.ParentBinding(typeof(Modules.ASS.Classes.SIST))]
        [Platform.Data.FieldBinding("SISTEMID_UID", "Id Sistema")]
        [Platform.Data.FieldRuleString("UID", true)]
        [Platform.Data.PartNumber("EN7356YD")]
        public string SISTEMID_UID;

        /// <summary>
        /// Column names are padded with underscores to a fixed width (NOME_____TXG), while the
        /// field name drops them, so the attribute string, not the field name, carries the column
        /// name.
        /// </summary>
        [Platform.Data.FieldBinding("NOME_____TXG", "Nome")]
        [Platform.Data.FieldRuleString("TXG")]
        [Platform.Data.PartNumber("EN8356YD")]
        public string NOME_TXG;

        [Platform.Data.FieldBinding("DOMINIO__TXG", "Dominio")]
        [Platform.Data.FieldRuleString("TXG")]
        [Platform.Data.PartNumber("EN9356YD")]
        public string DOMINIO_TXG;

        [Platform.Data.FieldBinding("USERNAME_TXG", "User Name")]
        [Platform.Data.FieldRuleString("TXG")]
        [Platform.Data.PartNumber("FN0356YD")]
        public string USERNAME_TXG;

        [Platform.Data.FieldBinding("PASSWORD_TXG", "Password")]
        [Platform.Data.FieldRuleString("TXG")]
        [Platform.Data.PartNumber("FN1356YD")]
        public string PASSWORD_TXG;
    }
}
