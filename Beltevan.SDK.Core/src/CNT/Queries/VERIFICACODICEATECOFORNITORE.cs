using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-VERIFICACODICEATECOFORNITORE]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-VERIFICACODICEATECOFORNITORE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica se il Fornitore ha un codice ATECO che rientra nel codice indicato")]
    public class VERIFICACODICEATECOFORNITORE : SqlQueryBase
    {
        /// <summary>
        /// The ATECO links (MDL_CNT_FOAT) of supplier @ID_FORNITORE whose code, written in the dotted layout FORN builds (division, "." group class, "." category subcategory), begins with @CODICE_ATECO; any row means the supplier falls under that code.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes("SELECT MDL_CNT_FOAT.ID_______RGD " +
                    "FROM MDL_CNT_FOAT " +
                    "INNER JOIN MDL_CNT_ATEC ON MDL_CNT_ATEC.ID_______RGD = MDL_CNT_FOAT.IDATEC___UID " +
                    "WHERE MDL_CNT_FOAT.IDFORN___UID = @ID_FORNITORE " +
                    "AND ISNULL(MDL_CNT_ATEC.DIVISION_TXC, '') + ISNULL('.' + MDL_CNT_ATEC.GRUPPO___TXC, '') + ISNULL(MDL_CNT_ATEC.CLASSE___TXC, '') + ISNULL('.' + MDL_CNT_ATEC.CATEGOR__TXC, '') + ISNULL(MDL_CNT_ATEC.SOTTOCAT_TXC, '') LIKE @CODICE_ATECO + '%'"));
            }
        }

        /// <summary>
        /// Id Fornitore; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Fornitore")]
        [PartNumber("QB1002CN")]
        public SqlParameter INPUT_ID_FORNITORE = new SqlParameter("@ID_FORNITORE", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Codice ATECO; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Codice ATECO")]
        [PartNumber("QB1003CN")]
        public SqlParameter INPUT_CODICE_ATECO = new SqlParameter("@CODICE_ATECO", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
