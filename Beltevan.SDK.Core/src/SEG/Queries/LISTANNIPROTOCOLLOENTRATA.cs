/*
 * A parameterless query class derived from SqlQueryBase whose only member is a QueryText override
 * returning a fixed string; with no SqlParameter fields, nothing has to be set before use.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-LISTANNIPROTOCOLLOENTRATA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce una lista di tutti gli anni che contengono protocolli in entrata")]

    public class LISTANNIPROTOCOLLOENTRATA : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                // The same constant is returned on every call.
                return "U0VMRUNUIERJU1RJTkNUDQogIFlFQVIoTURMX1NFR19QUk9ULlBST1REQVRBX0RUUikNCkZST00NCiAgTURMX1NFR19QUk9UDQpXSEVSRQ0KICBNRExfU0VHX1BST1QuUFJPVFRJUE9fVFhDID0gJ0UnDQpPUkRFUiBCWQ0KICBZRUFSKE1ETF9TRUdfUFJPVC5QUk9UREFUQV9EVFIp";
            }
        }
    }
}
