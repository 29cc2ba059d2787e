/*
 * Pairs a fixed encoded query string with two public input parameters, which a caller sets on the
 * instance before the query is run.
 */
namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETFUNZIONEPROFILO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona la Funzione del Profilo associata")]
    public class GETFUNZIONEPROFILO : SqlQueryBase
    {
        
        /// <summary>
        /// Starts as DBNull.Value, which SqlClient sends as SQL NULL; reset it to DBNull.Value
        /// rather than null, because a null Value counts as an unsupplied parameter and the command
        /// fails.
        /// </summary>
        [PartNumber("AN9396JD")]
        [ParameterBinding("Id classe del Profilo")]
        public SqlParameter INPUT_ID_PROFILO_CLASS = new SqlParameter("@ID_PROFILO_CLASS", System.DBNull.Value)  { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// SqlClient binds by exact name, @ included, so renaming this parameter means changing the
        /// query text as well.
        /// </summary>
        [PartNumber("BN0396JD")]
        [ParameterBinding("Id Funzione")]
        public SqlParameter INPUT_ID_FUNZIONE = new SqlParameter("@ID_FUNZIONE", System.DBNull.Value)  { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIE1ETF9TRUdfUFJGVS4qDQoNCkZST00NCiAgTURMX1NFR19QUkZVDQpXSEVSRQ0KICBNRExfU0VHX1BSRlUuSURQUkNMX19fVUlEID0gQElEX1BST0ZJTE9fQ0xBU1MNCiAgQU5EDQogIE1ETF9TRUdfUFJGVS5JREZVTlpfX19VSUQgPSBASURfRlVOWklPTkU=";
            }
        }
    }
}
