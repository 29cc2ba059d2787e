/*
 * A parameterless query class derived from SqlQueryBase that only overrides QueryText with a fixed
 * string; it declares no input fields, so callers supply no values.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-LISTANNIPROTOCOLLOUSCITA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce una lista di tutti gli anni che contengono protocolli in uscita")]

    public class LISTANNIPROTOCOLLOUSCITA : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                // The literal is returned as is, so any change replaces the whole string.
                return "U0VMRUNUIERJU1RJTkNUDQogIFlFQVIoTURMX1NFR19QUk9ULlBST1REQVRBX0RUUikNCkZST00NCiAgTURMX1NFR19QUk9UDQpXSEVSRQ0KICBNRExfU0VHX1BST1QuUFJPVFRJUE9fVFhDID0gJ1UnDQpPUkRFUiBCWQ0KICBZRUFSKE1ETF9TRUdfUFJPVC5QUk9UREFUQV9EVFIp";
            }
        }
    }
}
