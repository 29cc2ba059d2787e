/*
 * Defines a three-input query over a version count, an entity id and a field name. The instance
 * carries the parameters and a fixed command text, and a caller fills the values before passing it
 * to the SQL driver.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.APP.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ottiene gli FPTR legati con version id che superano il numero di versioni massime da conservare")]
    [ModelNumber("TELNEREX-PRJ-ERP-APP-QRY-GETFPTRTOGARBAGE")]
    public class GETFPTRTOGARBAGE : SqlQueryBase
    {
        /// <summary>
        /// No SqlDbType is given, so the type sent follows the CLR type of the assigned Value: an
        /// int 5 goes as int, and the string "5" goes as nvarchar.
        /// </summary>
        [ParameterBinding("Numero versioni da conservare")]
        [PartNumber("LN1396OD")]
        public SqlParameter INPUT_NUMVERSION = new SqlParameter("@NUMVERSION", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [ParameterBinding("Id Entità")]
        [PartNumber("LN2396OD")]
        public SqlParameter INPUT_IDENTITY = new SqlParameter("@IDENTITY", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [ParameterBinding("Nome del campo")]
        [PartNumber("LN3396OD")]
        public SqlParameter INPUT_NOMECAMPO = new SqlParameter("@NOMECAMPO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIFNZU19ETVNfRlBUUi4qDQpGUk9NDQogIFNZU19ETVNfRlBUUg0KV0hFUkUNCiAgU1lTX0RNU19GUFRSLklERU5USVRZX1VJRCA9IEBJREVOVElUWQ0KICBBTkQNCiAgU1lTX0RNU19GUFRSLkNNUE9OT01FX1RYQyA9IEBOT01FQ0FNUE8NCiAgQU5EDQogIE5PVCBTWVNfRE1TX0ZQVFIuSURfX19fX19fUkdEIElOICgNCiAgICBTRUxFQ1QgVE9QKEBOVU1WRVJTSU9OKQ0KICAgICAgU1lTX0RNU19GUFRSLklEX19fX19fX1JHRA0KICAgIEZST00NCiAgICAgIFNZU19ETVNfRlBUUg0KICAgIFdIRVJFDQogICAgICBTWVNfRE1TX0ZQVFIuSURFTlRJVFlfVUlEID0gQElERU5USVRZDQogICAgICBBTkQNCiAgICAgIFNZU19ETVNfRlBUUi5DTVBPTk9NRV9UWEMgPSBATk9NRUNBTVBPDQogICAgT1JERVIgQlkNCiAgICAgIFNZU19ETVNfRlBUUi5JRF9fX19fX19JREUgREVTQw0KICAp";

            }
        }
    }
}
