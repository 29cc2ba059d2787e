/*
 * Builds a query that takes two id inputs and returns one fixed encoded text; both parameters must
 * be set on the same instance before execution.
 */
namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETGRUPPOCONTATTO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona la CNGR tra un Gruppo ed un Contatto")]
    public class GETGRUPPOCONTATTO : SqlQueryBase
    {
        
        /// <summary>
        /// Starts as DBNull.Value, so if it is left unset the database sees NULL for this id.
        /// </summary>
        [PartNumber("BN6396JD")]
        [ParameterBinding("Id Contatto")]
        public SqlParameter INPUT_CONTID___UID = new SqlParameter("@CONTID___UID", System.DBNull.Value)  { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// Bound separately from the field above by its own @ name; the order of the two fields
        /// does not affect binding.
        /// </summary>
        [PartNumber("BN7396JD")]
        [ParameterBinding("Id Gruppo")]
        public SqlParameter INPUT_GRUPID___UID = new SqlParameter("@GRUPID___UID", System.DBNull.Value)  { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIE1ETF9TRUdfQ05HUi5JRF9fX19fX19SR0QNCkZST00NCiAgTURMX1NFR19DTkdSDQpXSEVSRQ0KICBNRExfU0VHX0NOR1IuQ09OVElEX19fVUlEID0gQENPTlRJRF9fX1VJRA0KICBBTkQNCiAgTURMX1NFR19DTkdSLkdSVVBJRF9fX1VJRCA9IEBHUlVQSURfX19VSUQ=";
            }
        }
    }
}
