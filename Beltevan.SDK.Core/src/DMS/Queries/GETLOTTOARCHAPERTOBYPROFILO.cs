/*
 * Single-input query bound through INPUT_ID_PROFILO as @ID_PROFILO, otherwise built like the
 * parameterless queries beside it. The caller sets INPUT_ID_PROFILO.Value, then runs the instance.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista Lotti aperti del Profilo")]
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETLOTTOARCHAPERTOBYPROFILO")]
    public class GETLOTTOARCHAPERTOBYPROFILO : SqlQueryBase
    {
        [ParameterBinding("Id Profilo")]
        [PartNumber("KN1396ND")]
        public SqlParameter INPUT_ID_PROFILO = new SqlParameter("@ID_PROFILO", DBNull.Value) { Direction = ParameterDirection.Input };

        public override String QueryText
        {
            get
            {
                // A fixed literal, independent of which profile value the caller supplies.
                return @"U0VMRUNUDQogIFNZU19ETVNfQ0xPVC4qDQoNCkZST00NCiAgU1lTX0RNU19DTE9UDQpJTk5FUiBKT0lODQogIFNZU19TRUNfUkVDTyBPTiBTWVNfU0VDX1JFQ08uSURfX19fX19fUkdEID0gU1lTX0RNU19DTE9ULklEX19fX19fX1JHRA0KV0hFUkUNCiAgU1lTX0RNU19DTE9ULklEQ1BST19fX1VJRCA9IEBJRF9QUk9GSUxPDQogIEFORA0KICBTWVNfU0VDX1JFQ08uU1ROQVRJVk9fVFhDID0gJ0FQRVJUJw==";
            }
        }
    }
}
