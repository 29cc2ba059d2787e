/*
 * Declares a query type on SqlQueryBase that takes no inputs and only hands back one fixed,
 * encoded query string through QueryText.
 */
namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETFIRST1000CONTATTIAGGIORNAB")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona top 1000 Contatti in base a condizioni di aggiornabilità")]
    public class GETFIRST1000CONTATTIAGGIORNAB : SqlQueryBase
    {
        
        public override string QueryText
        {
            get
            {
                // The query is held as an encoded literal, so any edit must be made in that form;
                // every call returns the same string.
                return "U0VMRUNUIFRPUCgxMDAwKQ0KICBNRExfU0VHX0NPTlQuKg0KDQpGUk9NDQogIE1ETF9TRUdfQ09OVA0KV0hFUkUNCiAgTURMX1NFR19DT05ULkRBVE9CTElPX0RUQyBJUyBOVUxMDQogIEFORA0KICAoTURMX1NFR19DT05ULlBSSURUQ09OX0RUQyBJUyBOVUxMDQogICBPUiAgIA0KICAgKE5PVCBNRExfU0VHX0NPTlQuUFJJRFRDT05fRFRDIElTIE5VTEwgQU5EIE1ETF9TRUdfQ09OVC5QUklEVENPTl9EVEMgPCBHRVREQVRFKCkpKQ0KT1JERVIgQlkNCiAgTURMX1NFR19DT05ULlBSSVVMQUdHX0RUQw==";
            }
        }
    }
}
