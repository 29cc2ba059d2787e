/*
 * Builds a query object from two parts: the text from the QueryText override, and seven public
 * SqlParameter fields named @ID_CLIENTE_CONTABIL, @ID_AREA, @ID_SITO, @ID_TIPO_DISPOSITIVO,
 * @ID_PRODOTT_TIPO_DISP, @ID_DISPOSITIVO and @ID_TIPO_COMPONENTE. Each field is an instance field
 * initialised to DBNull.Value, so every new object starts with its own seven parameters set to SQL
 * NULL. A caller sets Value on the fields it needs before the query runs. DBNull.Value is used
 * rather than null because SqlClient sends DBNull.Value as NULL, while it treats null as a missing
 * value. The attributes on the class and on the fields attach model and part identifiers and
 * descriptive labels.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Queries
{

	/// <summary>
    /// QUERY DI TIPO Query NAMESPACE BELTEVAN.SDK.CORE.MODULES.ASS.QUERIES , 7 INPUT PARAM
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-ASS-QRY-LISTCLIENTEPRODOTTITIPOCOMPON")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona Prodotti di Tipi di Componente attivi di un cliente")]
    public class LISTCLIENTEPRODOTTITIPOCOMPON : SqlQueryBase
    {
        /// <summary>
        /// Overrides the base query text with a getter only, so callers cannot replace the text.
        /// The parameters are changed only through the public fields. The returned text does not
        /// read any field, so changing a parameter's Value never changes what this property
        /// returns. Two objects of this class therefore always share identical text and differ only
        /// in their parameter values.
        /// </summary>
        public override string QueryText
        {
            // Does nothing but return a constant. Reading it has no side effects, costs almost
            // nothing and can happen before or after the parameters are set, any number of times.
            get
            {
                // Returns one fixed, opaque literal, not plain readable text. Nothing in this
                // class converts or inspects it, so whatever consumes QueryText receives exactly
                // these characters. Because it is a C# string literal, every read returns the same
                // interned string instance. Changing the query means replacing this whole literal;
                // the parameter fields are independent of it and must be kept consistent with it
                // by hand.
                return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9BU1NfUFJUQy5JRF9fX19fX19SR0QsDQogIE1ETF9BU1NfUFJUQy5OT01FX19fX19UWEcNCiAgDQpGUk9NDQogIE1ETF9BU1NfUFJUQw0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1RQQ00gT04gTURMX0FTU19UUENNLklEX19fX19fX1JHRCA9IE1ETF9BU1NfUFJUQy5JRFRQQ01fX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0FTU19DT01QIE9OIE1ETF9BU1NfQ09NUC5JRFBSVENfX19VSUQgPSBNRExfQVNTX1BSVEMuSURfX19fX19fUkdEIEFORCBNRExfQVNTX0NPTVAuQVRUSVZPX19fU05HID0gMSAgDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfRElTUCBPTiBNRExfQVNTX0RJU1AuSURfX19fX19fUkdEID0gTURMX0FTU19DT01QLkRJU1BJRF9fX1VJRCBBTkQgTURMX0FTU19ESVNQLkFUVElWT19fX1NORyA9IDENCklOTkVSIEpPSU4NCiAgTURMX0FTU19QUlREIE9OIE1ETF9BU1NfUFJURC5JRF9fX19fX19SR0QgPSBNRExfQVNTX0RJU1AuSURQUlREX19fVUlEIEFORCBNRExfQVNTX1BSVEQuQVRUSVZPX19fU05HID0gMQ0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1RQRFMgT04gTURMX0FTU19QUlRELklEX19fX19fX1JHRCA9IE1ETF9BU1NfRElTUC5JRFBSVERfX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0FTU19TSVRPIE9OIE1ETF9BU1NfRElTUC5TSVRPSURfX19VSUQgPSBNRExfQVNTX1NJVE8uSURfX19fX19fUkdEIEFORCBNRExfQVNTX1NJVE8uQVRUSVZPX19fU05HID0gMQ0KSU5ORVIgSk9JTg0KICBNRExfQVNTX0FSRUEgT04gTURMX0FTU19TSVRPLklEQVJFQV9fX1VJRCA9IE1ETF9BU1NfQVJFQS5JRF9fX19fX19SR0QgQU5EIE1ETF9BU1NfQVJFQS5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9DTlRfQ1VTVCBPTiBNRExfQVNTX0FSRUEuSURDTElDTlRfVUlEID0gTURMX0NOVF9DVVNULklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BORFMgT04gTURMX0FTU19QTkRTLklERElTUE9TX1VJRCA9IE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0FTU19QTlRTIE9OIE1ETF9BU1NfUE5UUy5JRF9fX19fX19SR0QgPSBNRExfQVNTX1BORFMuSURQTlRFU1RfVUlEIEFORCBNRExfQVNTX1BOVFMuQVRUSVZPX19fU05HID0gMQ0KICANCldIRVJFDQogIE1ETF9DTlRfQ1VTVC5JRF9fX19fX19SR0QgPSBASURfQ0xJRU5URV9DT05UQUJJTA0KICBBTkQNCiAgTURMX0FTU19BUkVBLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9BUkVBLCBNRExfQVNTX0FSRUEuSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19TSVRPLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9TSVRPLCBNRExfQVNTX1NJVE8uSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19UUERTLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9USVBPX0RJU1BPU0lUSVZPLCBNRExfQVNTX1RQRFMuSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19QUlRELklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9QUk9ET1RUX1RJUE9fRElTUCwgTURMX0FTU19QUlRELklEX19fX19fX1JHRCkNCiAgQU5EDQogIE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QgPSBDT0FMRVNDRShASURfRElTUE9TSVRJVk8sIE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QpDQogIEFORA0KICBNRExfQVNTX1RQQ00uSURfX19fX19fUkdEID0gQ09BTEVTQ0UoQElEX1RJUE9fQ09NUE9ORU5URSwgTURMX0FTU19UUENNLklEX19fX19fX1JHRCkNCiAgQU5EDQogIE1ETF9BU1NfUFJUQy5BVFRJVk9fX19TTkcgPSAx";
            }
        }

        // Query #INPUT_ID_CLIENTE_CONTABIL
        // Descrizione Id cliente contabilità
        [PartNumber("YN6396JD")]
        [ParameterBinding("Id cliente contabilità")]
        // Input param #INPUT_ID_CLIENTE_CONTABIL @ID_CLIENTE_CONTABIL
        public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter("@ID_CLIENTE_CONTABIL", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        // Query #INPUT_ID_AREA
        // Descrizione Id Area
        [PartNumber("YN7396JD")]
        [ParameterBinding("Id Area")]
        // Input param #INPUT_ID_AREA @ID_AREA
        public SqlParameter INPUT_ID_AREA = new SqlParameter("@ID_AREA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        // Query #INPUT_ID_SITO
        // Descrizione Id Sito
        [PartNumber("YN8396JD")]
        [ParameterBinding("Id Sito")]
        // Input param #INPUT_ID_SITO @ID_SITO
        public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        // Query #INPUT_ID_TIPO_DISPOSITIVO
        // Descrizione Id Tipo Dispositivo
        [PartNumber("YN9396JD")]
        [ParameterBinding("Id Tipo Dispositivo")]
        // Input param #INPUT_ID_TIPO_DISPOSITIVO @ID_TIPO_DISPOSITIVO
        public SqlParameter INPUT_ID_TIPO_DISPOSITIVO = new SqlParameter("@ID_TIPO_DISPOSITIVO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        // Query #INPUT_ID_PRODOTT_TIPO_DISP
        // Descrizione Id Prodotto Tipo Dispositivo
        [PartNumber("ZN0396JD")]
        [ParameterBinding("Id Prodotto Tipo Dispositivo")]
        // Input param #INPUT_ID_PRODOTT_TIPO_DISP @ID_PRODOTT_TIPO_DISP
        public SqlParameter INPUT_ID_PRODOTT_TIPO_DISP = new SqlParameter("@ID_PRODOTT_TIPO_DISP", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        // Query #INPUT_ID_DISPOSITIVO
        // Descrizione Id Dispositivo
        [PartNumber("ZN1396JD")]
        [ParameterBinding("Id Dispositivo")]
        // Input param #INPUT_ID_DISPOSITIVO @ID_DISPOSITIVO
        public SqlParameter INPUT_ID_DISPOSITIVO = new SqlParameter("@ID_DISPOSITIVO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        // Query #INPUT_ID_TIPO_COMPONENTE
        // Descrizione Id Tipo Componente
        [PartNumber("ZN2396JD")]
        [ParameterBinding("Id Tipo Componente")]
        // Input param #INPUT_ID_TIPO_COMPONENTE @ID_TIPO_COMPONENTE
        public SqlParameter INPUT_ID_TIPO_COMPONENTE = new SqlParameter("@ID_TIPO_COMPONENTE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
