/*
 * Declares three independent input parameters, @CODICE_CGRU, @CODICE_CMVC and @CODICE_CVOC, next
 * to one constant query text. A caller sets each Value and then runs the query through
 * SqlQueryBase. Nothing here checks that the codes are present or consistent with each other, so
 * that depends on the caller and on the query itself.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETIDVOCECOSTOBYCODICE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di una specifica Voce di costo attraverso i codici")]
    public class GETIDVOCECOSTOBYCODICE : SqlQueryBase
    {
        /// <summary>
        /// Every one of the three parameters defaults to DBNull.Value on its own, so setting only
        /// some codes sends the rest as SQL NULL.
        /// </summary>
        [PartNumber("SN8396LD")]
        [ParameterBinding("Codice gruppo")]
        public SqlParameter INPUT_CODICE_CGRU = new SqlParameter("@CODICE_CGRU", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// The name includes the @ prefix, because SqlClient binds parameters by matching this
        /// exact name.
        /// </summary>
        [PartNumber("SN9396LD")]
        [ParameterBinding("Codice Macro voce")]
        public SqlParameter INPUT_CODICE_CMVC = new SqlParameter("@CODICE_CMVC", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [PartNumber("TN0396LD")]
        [ParameterBinding("Codice Voce di costo")]
        public SqlParameter INPUT_CODICE_CVOC = new SqlParameter("@CODICE_CVOC", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                // The text does not change with the parameters, so the three codes travel only as
                // parameter values.
                return @"U0VMRUNUDQogIE1ETF9DTlRfQ1ZPQy5JRF9fX19fX19SR0QNCkZST00NCiAgTURMX0NOVF9DVk9DDQpJTk5FUiBKT0lODQogIE1ETF9DTlRfQ01WQyBPTiBNRExfQ05UX0NWT0MuSURDTVZDX19fVUlEID0gTURMX0NOVF9DTVZDLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQ05UX0NHUlUgT04gTURMX0NOVF9DTVZDLklEQ0dSVV9fX1VJRCA9IE1ETF9DTlRfQ0dSVS5JRF9fX19fX19SR0QNCldIRVJFDQogIE1ETF9DTlRfQ1ZPQy5DT0RJQ0VfX19UWEMgPSBAQ09ESUNFX0NWT0MNCiAgQU5EDQogIE1ETF9DTlRfQ01WQy5DT0RJQ0VfX19UWEMgPSBAQ09ESUNFX0NNVkMNCiAgQU5EDQogIE1ETF9DTlRfQ0dSVS5DT0RJQ0VfX19UWEMgPSBAQ09ESUNFX0NHUlU=";
            }
        }
    }
}
