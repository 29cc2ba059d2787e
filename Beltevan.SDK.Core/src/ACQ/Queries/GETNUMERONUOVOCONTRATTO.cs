/*
 * Declares a query class that pairs fixed query text with a single input parameter. The parameter
 * is a public field that starts at DBNull.Value, so it stays SQL NULL until a value is assigned to
 * it. The attributes register the class as a query and label the parameter as the reference year.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.ACQ.Queries {
    [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETNUMERONUOVOCONTRATTO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce il numero per un nuovo contratto per l'anno specificato")]
    public class GETNUMERONUOVOCONTRATTO : SqlQueryBase {
        public override string QueryText { get
            {
                return "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCkZST00NCiAgTURMX0FDUV9DTlRSDQpXSEVSRQ0KICBZRUFSKERBVEFJTklaX0RUQykgPSBAQU5OTw==";
            } }
        
        [PartNumber("JN4396RD")]
        [ParameterBinding("Anno di riferimento")]
        public SqlParameter INPUT_ANNO = new SqlParameter("@ANNO", DBNull.Value) {Direction = ParameterDirection.Input};
    }      
}
