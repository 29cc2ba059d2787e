/*
 * Parameterless query class. Only its QueryBinding and ModelNumber attributes and its constant
 * QueryText distinguish it, so callers can run it straight after construction.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione Lotti aperti")]
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETLOTTIARCHAPERTI")]
    public class GETLOTTIARCHAPERTI : SqlQueryBase
    {
        public override String QueryText
        {
            get
            {
                // The class declares no SqlParameter fields, so this text is sent on its own.
                // Adding a placeholder to it would also need a matching parameter field.
                return @"U0VMRUNUDQogIFNZU19ETVNfQ0xPVC4qDQoNCkZST00NCiAgU1lTX0RNU19DTE9UDQpJTk5FUiBKT0lODQogIFNZU19TRUNfUkVDTyBPTiBTWVNfU0VDX1JFQ08uSURfX19fX19fUkdEID0gU1lTX0RNU19DTE9ULklEX19fX19fX1JHRA0KV0hFUkUNCiAgU1lTX1NFQ19SRUNPLlNUTkFUSVZPX1RYQyA9ICdBUEVSVCcNCk9SREVSIEJZDQogIFNZU19ETVNfQ0xPVC5QUk9HR0xPQl9JTkc=";
            }
        }
    }
}
