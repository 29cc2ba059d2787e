/*
 * Defines a query with one id input whose text is a constant encoded string; the caller assigns
 * the id on the instance and then runs it.
 */
namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETIFLASTPROTOCOL")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce un valore booleano per sapere se un determinato Protocollo risulta essere l\'ultimo inserito")]
    public class GETIFLASTPROTOCOL : SqlQueryBase
    {
        
        /// <summary>
        /// The name keeps its run of underscores exactly, because SqlClient matches it character
        /// for character against the placeholder; dropping or adding one breaks the binding. It
        /// starts as DBNull.Value, so an unset id is sent as NULL.
        /// </summary>
        [PartNumber("BN9396JD")]
        [ParameterBinding("Id Protocollo")]
        public SqlParameter INPUT_ID_______RGD = new SqlParameter("@ID_______RGD", System.DBNull.Value)  { Direction = System.Data.ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIENPTlZFUlQoYml0LCBDQVNFIFdIRU4gQ09VTlQoMSkgPSAwIFRIRU4gMSBFTFNFIDAgRU5EKQ0KRlJPTQ0KICBNRExfU0VHX1BST1QNCklOTkVSIEpPSU4NCiAgKA0KICAgIFNFTEVDVA0KICAgICAgUFJPVERBVEFfRFRSLA0KICAgICAgUFJPVE5VTUVfSU5HDQogICAgRlJPTQ0KICAgICAgTURMX1NFR19QUk9UDQogICAgV0hFUkUNCiAgICAgIElEX19fX19fX1JHRCA9IEBJRF9fX19fX19SR0QNCiAgKSBBUyBTVUIxIE9OIE1ETF9TRUdfUFJPVC5QUk9UREFUQV9EVFIgPiBTVUIxLlBST1REQVRBX0RUUiBBTkQgTURMX1NFR19QUk9ULlBST1ROVU1FX0lORyA+IFNVQjEuUFJPVE5VTUVfSU5H";
            }
        }
    }
}
