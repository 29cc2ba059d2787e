/*
 * Declares a query with no parameters, so QueryText alone defines it and nothing needs setting
 * before it runs. System.Data is not imported because no ParameterDirection is used.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista Driver attivi")]
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETLISTADRIVERATTIVI")]
    public class GETLISTADRIVERATTIVI : SqlQueryBase
    {
        public override String QueryText
        {
            get
            {
                // With no bound inputs, every execution sends this identical text.
                return @"U0VMRUNUDQogIFNZU19ETVNfRFJWUi4qDQoNCkZST00NCiAgU1lTX0RNU19EUlZSDQpXSEVSRQ0KICBTWVNfRE1TX0RSVlIuQVRUSVZPX19fU05HID0gMQ0KT1JERVIgQlkNCiAgU1lTX0RNU19EUlZSLkxJVkVMTE9fX0lORw==";
            }
        }
    }
}
