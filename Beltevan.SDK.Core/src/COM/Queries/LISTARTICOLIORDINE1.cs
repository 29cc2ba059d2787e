using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.COM.Queries
{
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-COM-QRY-LISTARTICOLIORDINE1]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-COM-QRY-LISTARTICOLIORDINE1")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di articoli per il tipo articolo Licenza")]
    public class LISTARTICOLIORDINE1 : SqlQueryBase
    {
        /// <summary>
        /// The active licence suites (MDL_LIC_SUIT) of market @ID_MERCATO in the licence plans of product @ID_PRODOTTO, as ID_RECO (the record id of the suite) and NOME; @ID_CLIENTE_CONTABIL is bound like in LISTARTICOLIORDINE2 but does not narrow the list.
        /// </summary>
        public override string QueryText
        {
            get
            {
                return Convert.ToBase64String(Encoding.UTF8.GetBytes("SELECT DISTINCT MDL_LIC_SUIT.ID_______RGD AS ID_RECO, MDL_LIC_SUIT.NOME_____TXG AS NOME " +
                    "FROM MDL_LIC_SUIT " +
                    "INNER JOIN MDL_LIC_PLAN ON MDL_LIC_PLAN.ID_______RGD = MDL_LIC_SUIT.IDPIALIC_UID " +
                    "WHERE MDL_LIC_PLAN.IDPRODOT_UID = @ID_PRODOTTO " +
                    "AND MDL_LIC_SUIT.IDMERCAT_UID = @ID_MERCATO " +
                    "AND MDL_LIC_SUIT.ISACTIVE_SNG = 1 " +
                    "ORDER BY MDL_LIC_SUIT.NOME_____TXG"));
            }
        }

        /// <summary>
        /// Id Prodotto; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Prodotto")]
        [PartNumber("QB1019CR")]
        public SqlParameter INPUT_ID_PRODOTTO = new SqlParameter("@ID_PRODOTTO", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Id Mercato; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Mercato")]
        [PartNumber("QB1020CR")]
        public SqlParameter INPUT_ID_MERCATO = new SqlParameter("@ID_MERCATO", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Id Cliente Contabile; DBNull.Value until the caller sets it.
        /// </summary>
        [ParameterBinding("Id Cliente Contabile")]
        [PartNumber("QB1021CR")]
        public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter("@ID_CLIENTE_CONTABIL", DBNull.Value) { Direction = ParameterDirection.Input };

    }
}
