/*
 * Defines a query with one input parameter and a constant encoded text; each instance carries its
 * own parameter object for the caller to fill in.
 */
namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETGRUPPICONTATTO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona i Gruppi in cui è inserito un contatto")]
    public class GETGRUPPICONTATTO : SqlQueryBase
    {
        
        /// <summary>
        /// Defaults to DBNull.Value, so an unset contact id reaches the database as NULL instead of
        /// raising a missing-parameter error.
        /// </summary>
        [PartNumber("BN2396JD")]
        [ParameterBinding("Id del Contatto")]
        public SqlParameter INPUT_CONTID___UID = new SqlParameter("@CONTID___UID", System.DBNull.Value)  { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIE1ETF9TRUdfQ05HUi5HUlVQSURfX19VSUQNCkZST00NCiAgTURMX1NFR19DTkdSDQpXSEVSRQ0KICBNRExfU0VHX0NOR1IuQ09OVElEX19fVUlEID0gQENPTlRJRF9fX1VJRA==";
            }
        }
    }
}
