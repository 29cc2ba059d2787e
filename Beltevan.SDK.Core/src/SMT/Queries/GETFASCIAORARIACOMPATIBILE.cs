/*
 * Declares a query for the SqlQueryBase framework: QueryText hands the base class a fixed command
 * string, and the two public SqlParameter fields are its inputs, each created per instance with
 * Direction set to Input.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SMT.Queries
{
    /// <summary>
    /// Questa Query recupera la fascia oraria di un SMTP corrispondente media delle priorità di una mail, presa come input.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-SMT-QRY-GETFASCIAORARIACOMPATIBILE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona Fasce orarie di un SMTP all'interno di un range di priorità")]
    public class GETFASCIAORARIACOMPATIBILE : SqlQueryBase 
    {
        public override string QueryText 
        {
            get
            {
                // The string is a constant, so every call returns the same text; only the
                // parameter values change between executions.
                return "U0VMRUNUDQogIFNZU19TTVRfRkFPUi4qDQoNCkZST00NCiAgU1lTX1NNVF9GQU9SDQpJTk5FUiBKT0lODQogIFNZU19TTVRfU01UUCBPTiBTWVNfU01UX1NNVFAuSURfX19fX19fUkdEID0gU1lTX1NNVF9GQU9SLklEU01UUF9fX1VJRA0KV0hFUkUNCiAgQFBSSU9SSVRBX01FU1NBR0dJTyANCiAgQkVUV0VFTiBTWVNfU01UX0ZBT1IuUFJJT0ZST01fTk1DIEFORCBTWVNfU01UX0ZBT1IuUFJJT1RPX19fTk1DDQogIEFORA0KICBTWVNfU01UX1NNVFAuSURfX19fX19fUkdEID0gQElEX1NNVFA=";
            }
        }

        /// <summary>
        /// Starts as DBNull.Value, so a caller that never sets Value sends a database NULL rather
        /// than any default priority.
        /// </summary>
        [PartNumber("QN4396JD")]
        [ParameterBinding("Priorità messaggio")]
        public SqlParameter INPUT_PRIORITA_MESSAGGIO = new SqlParameter("@PRIORITA_MESSAGGIO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [PartNumber("QN5396JD")]
        [ParameterBinding("Id SMTP")]
        public SqlParameter INPUT_ID_SMTP = new SqlParameter("@ID_SMTP", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        
    }
}
