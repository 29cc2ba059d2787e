/*
 * Defines a query type with four inputs (order id, reference date, payment amount and period id)
 * and a fixed command text. The class derives from SqlQueryBase, keeps each input as a public
 * SqlParameter field that starts as SQL NULL, and overrides QueryText to return one constant
 * string. The ModelNumber and QueryBinding attributes tag the class, and each PartNumber and
 * ParameterBinding pair tags one input with a code and a caption. Nothing here executes the text;
 * the class only holds the parameters and the string the base type asks for.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    /// <summary>
    /// The QueryBinding caption labels this as selecting the allocations tied to an order. The \'
    /// in the caption is only an apostrophe, since that escape is optional inside a regular string
    /// literal.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETIMPUTAZIONIAUTOASSOCORDINE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione delle imputazioni associate ad un\'Ordine")]
    public class GETIMPUTAZIONIAUTOASSOCORDINE : SqlQueryBase
    {
        
        /// <summary>
        /// Order id input. Like every field in this class it starts at DBNull.Value, so a parameter
        /// sent without a new Value carries SQL NULL. The field is not readonly: set Value on this
        /// instance rather than assigning a new SqlParameter, which would drop the name and Input
        /// direction given here.
        /// </summary>
        [PartNumber("UN8396LD")]
        [ParameterBinding("Id Ordine")]
        public SqlParameter INPUT_ID_ORDINE = new SqlParameter("@ID_ORDINE", DBNull.Value) { Direction = ParameterDirection.Input };
        
        /// <summary>
        /// Reference-date input. Its Value goes out as set, with no conversion or range check in
        /// this class.
        /// </summary>
        [PartNumber("UN9396LD")]
        [ParameterBinding("Data riferimento")]
        public SqlParameter INPUT_DATA_RIFERIMENTO = new SqlParameter("@DATA_RIFERIMENTO", DBNull.Value) { Direction = ParameterDirection.Input };
        
        /// <summary>
        /// Payment-amount input. It does not depend on the other three, and none of the four is
        /// marked as required here.
        /// </summary>
        [PartNumber("VN0396LD")]
        [ParameterBinding("Importo pagamento")]
        public SqlParameter INPUT_IMPORTO_PAGAMENTO = new SqlParameter("@IMPORTO_PAGAMENTO", DBNull.Value) { Direction = ParameterDirection.Input };
        
        /// <summary>
        /// Period id input. Because this is an instance field, each query object owns its own
        /// SqlParameter, so two instances never share a Value.
        /// </summary>
        [PartNumber("VN1396LD")]
        [ParameterBinding("Id Periodo")]
        public SqlParameter INPUT_ID_PERIODO = new SqlParameter("@ID_PERIODO", DBNull.Value) { Direction = ParameterDirection.Input };
        
        public override string QueryText
        {
            get
            {
                // Every piece joined by + is a literal, so the whole expression is a constant.
                // Each read returns the same interned string, and nothing is built at run time.
                return "U0VMRUNUDQogIE1ETF9DTlRfRlBDQy5JREVQRVJfX19VSUQsDQogIE1ETF9DTlRfRlBDQy5JRENOQ09f" +
                    "X19VSUQsDQogIE1ETF9DTlRfRlBDQy5JRENWT0NfX19VSUQsDQogIEBJTVBPUlRPX1BBR0FNRU5UTyAq" +
                    "IChNRExfQ05UX0ZQQ0MuSU1QT1JUT19fSU1QIC8gSU1QVVRBWklPTklfT1JESU5FX1BFUklPRE8uSU1Q" +
                    "T1JUT19UT1RBTEVfUEVSSU9ET19GUENDKSBBUyBJTVBPUlRPDQoNCkZST00gKA0KICAgIFNFTEVDVCAN" +
                    "CiAgICAgIE1ETF9BQ1FfT1JETi5JRF9fX19fX19SR0QgICAgICBBUyBJRF9PUkRJTkUsDQogICAgICBN" +
                    "RExfQ05UX0ZQQ0MuSURFUEVSX19fVUlEICAgICAgQVMgSURfUEVSSU9ET19GUENDX09SRElORSwNCiAg" +
                    "ICAgIFNVTShNRExfQ05UX0ZQQ0MuSU1QT1JUT19fSU1QKSBBUyBJTVBPUlRPX1RPVEFMRV9QRVJJT0RP" +
                    "X0ZQQ0MNCiAgICBGUk9NDQogICAgICBNRExfQ05UX0ZQQ0MNCiAgICBJTk5FUiBKT0lODQogICAgICBT" +
                    "WVNfU0VDX1JFQ08gT04gU1lTX1NFQ19SRUNPLklEX19fX19fX1JHRCA9IE1ETF9DTlRfRlBDQy5JRFJF" +
                    "Q09fX19VSUQNCiAgICBJTk5FUiBKT0lODQogICAgICBNRExfQUNRX09SRE4gT04gTURMX0FDUV9PUkRO" +
                    "LklEX19fX19fX1JHRCA9IFNZU19TRUNfUkVDTy5JRF9fX19fX19SR0QNCiAgICBHUk9VUCBCWQ0KICAg" +
                    "ICAgTURMX0FDUV9PUkROLklEX19fX19fX1JHRCwNCiAgICAgIE1ETF9DTlRfRlBDQy5JREVQRVJfX19V" +
                    "SUQNCikgQVMgSU1QVVRBWklPTklfT1JESU5FX1BFUklPRE8NCklOTkVSIEpPSU4NCiAgTURMX0dFU19F" +
                    "UEVSIE9OIElNUFVUQVpJT05JX09SRElORV9QRVJJT0RPLklEX1BFUklPRE9fRlBDQ19PUkRJTkUgPSBN" +
                    "RExfR0VTX0VQRVIuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIE1ETF9DTlRfRlBDQyBPTiBJTVBV" +
                    "VEFaSU9OSV9PUkRJTkVfUEVSSU9ETy5JRF9PUkRJTkUgPSBNRExfQ05UX0ZQQ0MuSURSRUNPX19fVUlE" +
                    "IA0KICAgICAgICAgICAgICBBTkQgTURMX0dFU19FUEVSLklEX19fX19fX1JHRCA9IE1ETF9DTlRfRlBD" +
                    "Qy5JREVQRVJfX19VSUQNCldIRVJFDQogIElNUFVUQVpJT05JX09SRElORV9QRVJJT0RPLklEX09SRElO" +
                    "RSA9IEBJRF9PUkRJTkUNCiAgQU5EDQogICgoTk9UIEBJRF9QRVJJT0RPIElTIE5VTEwgQU5EIE1ETF9H" +
                    "RVNfRVBFUi5JRF9fX19fX19SR0QgPSBASURfUEVSSU9ETykgDQogICBPUiANCiAgIChASURfUEVSSU9E" +
                    "TyBJUyBOVUxMIEFORCBAREFUQV9SSUZFUklNRU5UTyBCRVRXRUVOIE1ETF9HRVNfRVBFUi5EQVRBSU5J" +
                    "Wl9EVEMgQU5EIE1ETF9HRVNfRVBFUi5EQVRBRklORV9EVEMpKQ==";
            }
        }
    }
}
