/*
 * A query object built on SqlQueryBase. It has a fixed QueryText and two public input parameters,
 * @ID_CLASSE and @NOME_STATO. Each FINDSTATOCLASSE instance gets its own pair of SqlParameter
 * objects from the field initializers, and both start at DBNull.Value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries 
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-FINDSTATOCLASSE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dello stato della classe documentale")]
    public class FINDSTATOCLASSE : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                return 
@"U0VMRUNUDQogIFNZU19ETVNfU1RDTC4qDQoNCkZST00NCiAgU1lTX0RNU19TVENMDQpJTk5FUiBKT0lODQogIFNZU19ETVNfU1RUTyBPTiBTWVNfRE1TX1NUQ0wuSURTVEFHRU5fVUlEID0gU1lTX0RNU19TVFRPLklEX19fX19fX1JHRA0KV0hFUkUNCiAgU1lTX0RNU19TVENMLklEQ0xBRE9DX1VJRCA9IEBJRF9DTEFTU0UNCiAgQU5EDQogIFNZU19ETVNfU1RUTy5OT01FX19fX19UWEcgPSBATk9NRV9TVEFUTw=="; }
        }

        [PartNumber("FN1396ND")]
        [ParameterBinding("Id classe documentale")]
        public SqlParameter INPUT_ID_CLASSE  = new SqlParameter("@ID_CLASSE", DBNull.Value) { Direction = ParameterDirection.Input } ;

        [PartNumber("FN2396ND")]
        [ParameterBinding("Nome dello stato")]
        public SqlParameter INPUT_NOME_STATO  = new SqlParameter("@NOME_STATO", DBNull.Value) { Direction = ParameterDirection.Input } ;

        public FINDSTATOCLASSE() : base()
        {
        }
    }
}
