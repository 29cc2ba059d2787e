/*
 * Defines the class-level ATECO code lookup as a query model: a fixed query text plus three
 * separate public SqlParameter fields for the division, group and class codes. Callers set Value
 * on each field before the query runs. The three parameter names match those in the category
 * query, so both can be filled the same way.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Taldaro.SDK.Core;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-GETCODICEATECOTIPOCLASBYCODICE]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETCODICEATECOTIPOCLASBYCODICE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca del codice Ateco di tipo classe tramite parametri")]
    public class GETCODICEATECOTIPOCLASBYCODICE : SqlQueryBase
    {
        
        /// <summary>
        /// Class-level lookup. It takes the same division, group and class parameters as the
        /// category query, without the category code.
        /// </summary>
        public override string QueryText
        {
            get
            {
                // Returns the same literal on every call and never reads the parameter fields, so
                // input values reach the query only through the SqlParameter objects below.
                return "U0VMRUNUDQogIE1ETF9DTlRfQVRFQy4qDQoNCkZST00NCiAgTURMX0NOVF9BVEVDDQpXSEVSRQ0KICBNRExfQ05UX0FURUMuRElWSVNJT05fVFhDID0gQENPRElDRV9ESVZJU0lPTkUNCiAgQU5EDQogIE1ETF9DTlRfQVRFQy5HUlVQUE9fX19UWEMgPSBAQ09ESUNFX0dSVVBQTw0KICBBTkQNCiAgTURMX0NOVF9BVEVDLkNMQVNTRV9fX1RYQyA9IEBDT0RJQ0VfQ0xBU1NFDQogIEFORA0KICBNRExfQ05UX0FURUMuQ0FURUdPUl9fVFhDIElTIE5VTEwNCiAgQU5EDQogIE1ETF9DTlRfQVRFQy5TT1RUT0NBVF9UWEMgSVMgTlVMTA==";
            }
        }
        
        /// <summary>
        /// Like the group and class parameters, this one is created with DBNull.Value, so any code
        /// left unassigned is sent as NULL rather than left out.
        /// </summary>
        [ParameterBinding("Codice divisione")]
        [PartNumber("ON7396LD")]
        public System.Data.SqlClient.SqlParameter INPUT_CODICE_DIVISIONE = new System.Data.SqlClient.SqlParameter("@CODICE_DIVISIONE", System.DBNull.Value) {Direction = System.Data.ParameterDirection.Input};

		[ParameterBinding("Codice Gruppo")]
		[PartNumber("ON8396LD")]
		public System.Data.SqlClient.SqlParameter INPUT_CODICE_GRUPPO = new System.Data.SqlClient.SqlParameter("@CODICE_GRUPPO", System.DBNull.Value) {Direction = System.Data.ParameterDirection.Input};

		[ParameterBinding("Codice Classe")]
		[PartNumber("ON9396LD")]
		public System.Data.SqlClient.SqlParameter INPUT_CODICE_CLASSE = new System.Data.SqlClient.SqlParameter("@CODICE_CLASSE", System.DBNull.Value) {Direction = System.Data.ParameterDirection.Input};

    }
}
