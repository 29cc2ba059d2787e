using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.SEG.Queries {
    /// <summary>
    /// Classe di binding delle query
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-LISTRAPPORTIBYPERSONAANDAZIEND")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona i rapporti di lavoro tra un dipendente ed un'azienda")]
    public class LISTRAPPORTIBYPERSONAANDAZIEND : SqlQueryBase
    {
        /// <summary>
        /// The field is public so the caller can assign Value before running the query; if left
        /// untouched, it is sent as SQL NULL because of the DBNull default.
        /// </summary>
        [PartNumber("JN4396JD")]
        [ParameterBinding("Id Contatto Persona")]
        public SqlParameter INPUT_ID_CONTATTO_PERSONA = new SqlParameter("@ID_CONTATTO_PERSONA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// Follows the same pattern as the person parameter, and its Input direction means no value
        /// comes back through it.
        /// </summary>
        [PartNumber("JN5396JD")]
        [ParameterBinding("Id Contatto Azienda")]
        public SqlParameter INPUT_ID_CONTATTO_AZIENDA = new SqlParameter("@ID_CONTATTO_AZIENDA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9TRUdfUkFQUC4qDQpGUk9NDQogIE1ETF9TRUdfUkFQUA0KV0hFUkUNCiAgTURMX1NFR19SQVBQLklEUFJJVkFUX1VJRCA9IEBJRF9DT05UQVRUT19QRVJTT05BDQogIEFORA0KICBNRExfU0VHX1JBUFAuSURBWklFTkRfVUlEID0gQElEX0NPTlRBVFRPX0FaSUVOREE=";
            }
        }
    }
}
