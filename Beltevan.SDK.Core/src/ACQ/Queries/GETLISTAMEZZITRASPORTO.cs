/*
 * Declares a query class that supplies fixed query text to SqlQueryBase. The attributes register
 * it as a query under its model number, and it declares no parameters.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.ACQ.Queries {
    [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETLISTAMEZZITRASPORTO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce la lista dei mezzi di trasporto attivi")]
    public class GETLISTAMEZZITRASPORTO : SqlQueryBase {
        public override string QueryText { get
            {
                // The same literal is returned unchanged on every call, so any change to the query
                // has to be made inside this string.
                return "U0VMRUNUDQoqDQpGUk9NDQpNRExfQUNRX1RNVFINCldIRVJFDQpNRExfQUNRX1RNVFIuQVRUSVZPX19fU05HID0gMQ0KT1JERVIgQlkNCk1ETF9BQ1FfVE1UUi5OT01FX19fX19UWEM=";
            } }
        
        
    }      
}
