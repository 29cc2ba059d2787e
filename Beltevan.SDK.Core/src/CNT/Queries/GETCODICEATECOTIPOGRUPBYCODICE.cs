/*
 * Describes a query model that supplies a fixed query text and two input parameters, for division
 * and group codes, which a caller fills in through the SqlParameter fields.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Taldaro.SDK.Core;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-GETCODICEATECOTIPOGRUPBYCODICE]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETCODICEATECOTIPOGRUPBYCODICE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di un Codice Ateco di tipo gruppo per codice")]
    public class GETCODICEATECOTIPOGRUPBYCODICE : SqlQueryBase
    {
        
        public override string QueryText
        {
            get
            {
                // Constant literal returned unchanged on every get; values are bound separately
                // rather than written into the text.
                return "U0VMRUNUDQogIE1ETF9DTlRfQVRFQy4qDQoNCkZST00NCiAgTURMX0NOVF9BVEVDDQpXSEVSRQ0KICBNRExfQ05UX0FURUMuRElWSVNJT05fVFhDID0gQENPRElDRV9ESVZJU0lPTkUNCiAgQU5EDQogIE1ETF9DTlRfQVRFQy5HUlVQUE9fX19UWEMgPSBAQ09ESUNFX0dSVVBQTw0KICBBTkQNCiAgTURMX0NOVF9BVEVDLkNMQVNTRV9fX1RYQyBJUyBOVUxMDQogIEFORA0KICBNRExfQ05UX0FURUMuQ0FURUdPUl9fVFhDIElTIE5VTEwNCiAgQU5EDQogIE1ETF9DTlRfQVRFQy5TT1RUT0NBVF9UWEMgSVMgTlVMTA==";
            }
        }
        
        /// <summary>
        /// Both parameters start as DBNull.Value, and each object instance owns its own pair, so
        /// settings do not carry between query objects.
        /// </summary>
        [ParameterBinding("Codice divisione")]
        [PartNumber("PN3396LD")]
        public System.Data.SqlClient.SqlParameter INPUT_CODICE_DIVISIONE = new System.Data.SqlClient.SqlParameter("@CODICE_DIVISIONE", System.DBNull.Value) {Direction = System.Data.ParameterDirection.Input};

		[ParameterBinding("Codice gruppo")]
		[PartNumber("PN4396LD")]
		public System.Data.SqlClient.SqlParameter INPUT_CODICE_GRUPPO = new System.Data.SqlClient.SqlParameter("@CODICE_GRUPPO", System.DBNull.Value) {Direction = System.Data.ParameterDirection.Input};

    }
}
