/*
 * Describes a query model, registered through its attributes, that supplies one fixed query text
 * and four input parameters for division, group, class and category codes. The text never changes
 * at run time. Values reach the query only through the SqlParameter fields, and each field stays
 * DBNull.Value until a caller assigns its Value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Taldaro.SDK.Core;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-GETCODICEATECOTIPOCATBYCODICE]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETCODICEATECOTIPOCATBYCODICE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "creazione o verifica del codice ATECO di tipo \'Categoria\'")]
    public class GETCODICEATECOTIPOCATBYCODICE : SqlQueryBase
    {
        
        public override string QueryText
        {
            get
            {
                // Returned as one constant literal with no concatenation, so input values are
                // never spliced into the text.
                return "U0VMRUNUDQogIE1ETF9DTlRfQVRFQy4qDQoNCkZST00NCiAgTURMX0NOVF9BVEVDDQpXSEVSRQ0KICBNRExfQ05UX0FURUMuRElWSVNJT05fVFhDID0gQENPRElDRV9ESVZJU0lPTkUNCiAgQU5EDQogIE1ETF9DTlRfQVRFQy5HUlVQUE9fX19UWEMgPSBAQ09ESUNFX0dSVVBQTw0KICBBTkQNCiAgTURMX0NOVF9BVEVDLkNMQVNTRV9fX1RYQyA9IEBDT0RJQ0VfQ0xBU1NFDQogIEFORA0KICBNRExfQ05UX0FURUMuQ0FURUdPUl9fVFhDID0gQENPRElDRV9DQVRFR09SSUENCiAgQU5EDQogIE1ETF9DTlRfQVRFQy5TT1RUT0NBVF9UWEMgSVMgTlVMTA==";
            }
        }
        
        /// <summary>
        /// Each instance gets its own SqlParameter object, so values set on one query object do not
        /// carry over to another.
        /// </summary>
        [ParameterBinding("Codice divisione")]
        [PartNumber("ON2396LD")]
        public System.Data.SqlClient.SqlParameter INPUT_CODICE_DIVISIONE = new System.Data.SqlClient.SqlParameter("@CODICE_DIVISIONE", System.DBNull.Value) {Direction = System.Data.ParameterDirection.Input};

		[ParameterBinding("Codice Gruppo")]
		[PartNumber("ON3396LD")]
		public System.Data.SqlClient.SqlParameter INPUT_CODICE_GRUPPO = new System.Data.SqlClient.SqlParameter("@CODICE_GRUPPO", System.DBNull.Value) {Direction = System.Data.ParameterDirection.Input};

		[ParameterBinding("Codice Classe")]
		[PartNumber("ON4396LD")]
		public System.Data.SqlClient.SqlParameter INPUT_CODICE_CLASSE = new System.Data.SqlClient.SqlParameter("@CODICE_CLASSE", System.DBNull.Value) {Direction = System.Data.ParameterDirection.Input};

		/// <summary>
		/// SqlClient binds parameters by name, so if a parameter name here is changed, the query
		/// text has to change with it.
		/// </summary>
		[ParameterBinding("Codice categoria")]
		[PartNumber("ON5396LD")]
		public System.Data.SqlClient.SqlParameter INPUT_CODICE_CATEGORIA = new System.Data.SqlClient.SqlParameter("@CODICE_CATEGORIA", System.DBNull.Value) {Direction = System.Data.ParameterDirection.Input};

    }
}
