/*
 * Supplies a query whose text the QueryText property holds base64-encoded. Its binding describes
 * it as selecting host name and IP address from the process information of the SQL instance.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.APP.Queries
{
    /// <summary>
    ///  GetMachineInfo 
    /// </summary>
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona hostname e IP address in base alle informazioni sui processi sull'istanza SQL"), 
    ModelNumber("TELNEREX-PRJ-ERP-APP-QRY-GETMACHINEINFO")]
    public class GETMACHINEINFO : SqlQueryBase
    {
        /// <summary>
        /// Query Text definito in base 64
        /// </summary>
        public override string QueryText
        {
            get 
            {
                // The getter returns the encoded string unchanged, without decoding it.
                return "U0VMRUNUIA0KICBIT1NUTkFNRV9UWEMgPSBydHJpbShob3N0bmFtZSksDQogIElQQUREUkVTX1RYQyA9IHJ0cmltKGNsaWVudF9uZXRfYWRkcmVzcykNCkZST00gICAgDQogIHN5cy5zeXNwcm9jZXNzZXMgQVMgUw0KSU5ORVIgSk9JTiAgICANCiAgc3lzLmRtX2V4ZWNfY29ubmVjdGlvbnMgQVMgZGVjYyBPTiBTLnNwaWQgPSBkZWNjLnNlc3Npb25faWQNCldIRVJFICAgDQogIHNwaWQgPSBAQFNQSUQ=";
            }
        }

        public GETMACHINEINFO()
        {
        }      
    }
}
