/*
 * Provides a query whose single input is a code value, bound by name to a constant encoded query
 * string returned by QueryText.
 */
namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETGRUPPOBYCODICE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona un Gruppo in base ad un determinato codice")]
    public class GETGRUPPOBYCODICE : SqlQueryBase
    {
        
        /// <summary>
        /// Starts as DBNull.Value; a caller must assign the code before running, or the query
        /// receives SQL NULL for it.
        /// </summary>
        [PartNumber("BN4396JD")]
        [ParameterBinding("Codice del Gruppo")]
        public SqlParameter INPUT_CODICE = new SqlParameter("@CODICE", System.DBNull.Value)  { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIE1ETF9TRUdfR1JVUC4qDQoNCkZST00NCiAgTURMX1NFR19HUlVQDQpXSEVSRQ0KICBOT1QgTURMX1NFR19HUlVQLkNPRElDRV9fX1RYQyBJUyBOVUxMDQogIEFORA0KICBNRExfU0VHX0dSVVAuQ09ESUNFX19fVFhDID0gQENPRElDRQ==";
            }
        }
    }
}
