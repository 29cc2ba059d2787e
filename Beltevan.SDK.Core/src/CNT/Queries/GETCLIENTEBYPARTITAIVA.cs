/*
 * Defines the query model for looking up a client by VAT number ("partita iva" in the binding
 * description). It exposes a fixed query text through QueryText and one public input parameter,
 * @PARTITAIVA, which callers assign before the query is run.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Taldaro.SDK.Core;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-GETCLIENTEBYPARTITAIVA]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETCLIENTEBYPARTITAIVA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di un cliente tramite la partita iva")]
    public class GETCLIENTEBYPARTITAIVA : SqlQueryBase
    {
        
        public override string QueryText
        {
            get
            {
                // Returns the same constant literal on every call, and the getter reads no
                // parameter values.
                return "U0VMRUNUDQogIE1ETF9DTlRfQ1VTVC4qDQoNCkZST00NCiAgTURMX0NOVF9DVVNUDQpJTk5FUiBKT0lODQogIE1ETF9TRUdfQ09OVCBPTiBNRExfU0VHX0NPTlQuSURfX19fX19fUkdEID0gTURMX0NOVF9DVVNULklEQ09OVEFUX1VJRA0KV0hFUkUNCiAgTURMX1NFR19DT05ULklWQVBBUlRfX0lWQSA9IEBQQVJUSVRBSVZB";
            }
        }
        
        /// <summary>
        /// Starts at DBNull.Value with Input direction, so if it is never assigned it reaches the
        /// server as NULL.
        /// </summary>
        [ParameterBinding("Partita iva")]
        [PartNumber("ON0396LD")]
        public System.Data.SqlClient.SqlParameter INPUT_PARTITAIVA = new System.Data.SqlClient.SqlParameter("@PARTITAIVA", System.DBNull.Value) {Direction = System.Data.ParameterDirection.Input};

    }
}
