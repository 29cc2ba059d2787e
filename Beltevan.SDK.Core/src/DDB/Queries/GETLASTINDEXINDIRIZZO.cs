/*
 * Query object labelled in its QueryBinding as selecting the highest address index of a record. It
 * has two input parameters, @ID_RECORD and @ID_TIPO, and a fixed query text. The parameter names
 * match GETLASTINDEXCONTATTO, but the two classes share no objects.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DDB.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione dell'indice maggiore degli indirizzi di un record")]
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-GETLASTINDEXINDIRIZZO")]
    public class GETLASTINDEXINDIRIZZO : SqlQueryBase
    {
        [PartNumber("XN6396MD")]
        [ParameterBinding("Id Record")]
        public SqlParameter INPUT_ID_RECORD = new SqlParameter("@ID_RECORD", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        [PartNumber("XN7396MD")]
        [ParameterBinding("Id Tipo indirizzo")]
        public SqlParameter INPUT_ID_TIPO = new SqlParameter("@ID_TIPO", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        public override string QueryText
        {
            get
            {
                // Two constant literals joined together: the result never varies between calls or
                // with the values bound above.
                return "U0VMRUNUDQogIENPQUxFU0NFKE1BWChJTkRJQ0VfX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBNRExfRERCX0lOREkNCldIRVJFDQogIE1ETF9E" +
                        "REJfSU5ESS5JRFJFQ09SRF9VSUQgPSBASURfUkVDT1JEDQogIEFORA0KICBNRExfRERCX0lOREkuSURUSU5EX19fVUlEID0gQElEX1RJUE8=";
            }
        }
    }
}
