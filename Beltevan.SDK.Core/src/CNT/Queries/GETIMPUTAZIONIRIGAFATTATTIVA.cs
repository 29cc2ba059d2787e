/*
 * Defines a one-input query type whose caption says it works out the amount to allocate from the
 * existing allocations. It holds an active-invoice row id as an Input SqlParameter that defaults
 * to SQL NULL, and a QueryText override that returns a constant string.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETIMPUTAZIONIRIGAFATTATTIVA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Calcola l\'importo da imputare analizzando le imputazioni")]
    public class GETIMPUTAZIONIRIGAFATTATTIVA : SqlQueryBase
    {
        
        /// <summary>
        /// Row id input, the only one. Set its Value before the text is used, because until then it
        /// holds DBNull.Value.
        /// </summary>
        [PartNumber("VN4396LD")]
        [ParameterBinding("Id Riga fattura attiva")]
        public SqlParameter INPUT_ID_RIGA_FATTURA_ATT = new SqlParameter("@ID_RIGA_FATTURA_ATT", DBNull.Value) { Direction = ParameterDirection.Input };
        
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIE1ETF9DTlRfRkFJTS5JRF9fX19fX19SR0QsDQogIE1ETF9DTlRfRkFJTS5JTVBUT1RB" +
                    "TF9JTVANCiAgDQpGUk9NDQogIE1ETF9DTlRfRkFJTQ0KV0hFUkUNCiAgTURMX0NOVF9GQUlNLklERkFS" +
                    "R19fX1VJRCA9IEBJRF9SSUdBX0ZBVFRVUkFfQVRU";
            }
        }
    }
}
