/*
 * Query object whose QueryBinding label describes picking the highest contact index of a record.
 * It takes two inputs, @ID_RECORD and @ID_TIPO, and a constant query text. GETLASTINDEXINDIRIZZO
 * has the same shape and parameter names but a different text.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DDB.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione dell'indice maggiore dei contatti di un record")]
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-GETLASTINDEXCONTATTO")]
    public class GETLASTINDEXCONTATTO : SqlQueryBase
    {
        [PartNumber("XN2396MD")]
        [ParameterBinding("Id Record")]
        public SqlParameter INPUT_ID_RECORD = new SqlParameter("@ID_RECORD", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        [PartNumber("XN4396MD")]
        [ParameterBinding("Id Tipo contatto")]
        public SqlParameter INPUT_ID_TIPO = new SqlParameter("@ID_TIPO", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        public override string QueryText
        {
            get
            {
                // Formed from two literal pieces, so the text is fixed and independent of both
                // parameter values.
                return "U0VMRUNUDQogIENPQUxFU0NFKE1BWChJTkRJQ0VfX19JTkcpLCAwKSArIDENCkZST00NCiAgTURMX0REQl9DTlRUDQpXSEVSRQ0KICBNRExfRERC" +
                        "X0NOVFQuSURSRUNPUkRfVUlEID0gQElEX1JFQ09SRA0KICBBTkQNCiAgTURMX0REQl9DTlRULklEVENPTl9fX1VJRCA9IEBJRF9USVBP";
            }
        }
    }
}
