/*
 * Describes a query model that supplies a fixed query text and a single input parameter for a
 * division code, which a caller sets through the SqlParameter field.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Taldaro.SDK.Core;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    
    /// <summary>
    /// Modello di query SqlQuery  [TELNEREX-PRJ-ERP-CNT-QRY-GETCODICEATECOTIPODIVBYCODICE]
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETCODICEATECOTIPODIVBYCODICE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di un codice Ateco per tipo divisione")]
    public class GETCODICEATECOTIPODIVBYCODICE : SqlQueryBase
    {
        
        public override string QueryText
        {
            get
            {
                // Constant literal with no concatenation; the division code reaches the query only
                // through the parameter below.
                return "U0VMRUNUDQogIE1ETF9DTlRfQVRFQy4qDQoNCkZST00NCiAgTURMX0NOVF9BVEVDDQpXSEVSRQ0KICBNRExfQ05UX0FURUMuRElWSVNJT05fVFhDID0gQENPRElDRV9ESVZJU0lPTkUNCiAgQU5EDQogIE1ETF9DTlRfQVRFQy5HUlVQUE9fX19UWEMgSVMgTlVMTA0KICBBTkQNCiAgTURMX0NOVF9BVEVDLkNMQVNTRV9fX1RYQyBJUyBOVUxMDQogIEFORA0KICBNRExfQ05UX0FURUMuQ0FURUdPUl9fVFhDIElTIE5VTEwNCiAgQU5EDQogIE1ETF9DTlRfQVRFQy5TT1RUT0NBVF9UWEMgSVMgTlVMTA==";
            }
        }
        
        /// <summary>
        /// Starts as DBNull.Value with Input direction and keeps that value until a caller assigns
        /// Value.
        /// </summary>
        [ParameterBinding("Codice Divisione")]
        [PartNumber("PN1396LD")]
        public System.Data.SqlClient.SqlParameter INPUT_CODICE_DIVISIONE = new System.Data.SqlClient.SqlParameter("@CODICE_DIVISIONE", System.DBNull.Value) {Direction = System.Data.ParameterDirection.Input};

    }
}
