/*
 * Builds a query object from the QueryText override and seven public SqlParameter fields. Six
 * names match the component query in this namespace: @ID_CLIENTE_CONTABIL, @ID_AREA, @ID_SITO,
 * @ID_TIPO_DISPOSITIVO, @ID_PRODOTT_TIPO_DISP and @ID_DISPOSITIVO. The seventh, @ID_TIPO_SISTEMA,
 * takes the place of @ID_TIPO_COMPONENTE. Every field is an instance field starting at
 * DBNull.Value, so each object owns its parameters and SqlClient sends any unset one as SQL NULL
 * rather than treating it as missing. Callers fill in Value on the fields they use before running
 * the query. The attributes carry model and part identifiers and display labels.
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
    [ModelNumber("TELNEREX-PRJ-ERP-ASS-QRY-LISTCLIENTEPRODOTTITIPOSISTEMA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona Prodotti di Tipi di Sistema attivi per un cliente")]
    public class LISTCLIENTEPRODOTTITIPOSISTEMA : SqlQueryBase
    {
        /// <summary>
        /// Overrides the base query text with a getter only, so the text cannot be swapped at
        /// runtime. Since it reads no field, parameter values never influence the returned text,
        /// and all instances report identical text.
        /// </summary>
        public override string QueryText
        {
            // Contains no logic beyond returning a constant, so it has no side effects and is safe
            // to read repeatedly, before or after the parameters are set.
            get
            {
                // Returns one fixed, opaque literal exactly as written, without conversion here,
                // and as a C# string literal it is the same interned instance on every read.
                // Whatever consumes QueryText sees these exact characters, so a change to the
                // query means replacing the entire literal and keeping the seven parameter fields
                // in line with it by hand.
                return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9BU1NfUFJUUy5JRF9fX19fX19SR0QsDQogIE1ETF9BU1NfUFJUUy5OT01FX19fX19UWEcNCiAgDQpGUk9NDQogIE1ETF9BU1NfUFJUUw0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1RQU00gT04gTURMX0FTU19UUFNNLklEX19fX19fX1JHRCA9IE1ETF9BU1NfUFJUUy5JRFRQU01fX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0FTU19TSVNUIE9OIE1ETF9BU1NfU0lTVC5JRFBSVFNfX19VSUQgPSBNRExfQVNTX1BSVFMuSURfX19fX19fUkdEIEFORCBNRExfQVNTX1NJU1QuQVRUSVZPX19fU05HID0gMSAgDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfRElTUCBPTiBNRExfQVNTX0RJU1AuSURfX19fX19fUkdEID0gTURMX0FTU19TSVNULkRJU1BPU0lEX1VJRCBBTkQgTURMX0FTU19ESVNQLkFUVElWT19fX1NORyA9IDENCklOTkVSIEpPSU4NCiAgTURMX0FTU19QUlREIE9OIE1ETF9BU1NfUFJURC5JRF9fX19fX19SR0QgPSBNRExfQVNTX0RJU1AuSURQUlREX19fVUlEIEFORCBNRExfQVNTX1BSVEQuQVRUSVZPX19fU05HID0gMQ0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1RQRFMgT04gTURMX0FTU19QUlRELklEX19fX19fX1JHRCA9IE1ETF9BU1NfRElTUC5JRFBSVERfX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0FTU19TSVRPIE9OIE1ETF9BU1NfRElTUC5TSVRPSURfX19VSUQgPSBNRExfQVNTX1NJVE8uSURfX19fX19fUkdEIEFORCBNRExfQVNTX1NJVE8uQVRUSVZPX19fU05HID0gMQ0KSU5ORVIgSk9JTg0KICBNRExfQVNTX0FSRUEgT04gTURMX0FTU19TSVRPLklEQVJFQV9fX1VJRCA9IE1ETF9BU1NfQVJFQS5JRF9fX19fX19SR0QgQU5EIE1ETF9BU1NfQVJFQS5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9DTlRfQ1VTVCBPTiBNRExfQVNTX0FSRUEuSURDTElDTlRfVUlEID0gTURMX0NOVF9DVVNULklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BORFMgT04gTURMX0FTU19QTkRTLklERElTUE9TX1VJRCA9IE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0FTU19QTlRTIE9OIE1ETF9BU1NfUE5UUy5JRF9fX19fX19SR0QgPSBNRExfQVNTX1BORFMuSURQTlRFU1RfVUlEIEFORCBNRExfQVNTX1BOVFMuQVRUSVZPX19fU05HID0gMQ0KICANCldIRVJFDQogIE1ETF9DTlRfQ1VTVC5JRF9fX19fX19SR0QgPSBASURfQ0xJRU5URV9DT05UQUJJTA0KICBBTkQNCiAgTURMX0FTU19BUkVBLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9BUkVBLCBNRExfQVNTX0FSRUEuSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19TSVRPLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9TSVRPLCBNRExfQVNTX1NJVE8uSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19UUERTLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9USVBPX0RJU1BPU0lUSVZPLCBNRExfQVNTX1RQRFMuSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19QUlRELklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9QUk9ET1RUX1RJUE9fRElTUCwgTURMX0FTU19QUlRELklEX19fX19fX1JHRCkNCiAgQU5EDQogIE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QgPSBDT0FMRVNDRShASURfRElTUE9TSVRJVk8sIE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QpDQogIEFORA0KICBNRExfQVNTX1RQU00uSURfX19fX19fUkdEID0gQ09BTEVTQ0UoQElEX1RJUE9fU0lTVEVNQSwgTURMX0FTU19UUFNNLklEX19fX19fX1JHRCkNCiAgQU5EDQogIE1ETF9BU1NfUFJUUy5BVFRJVk9fX19TTkcgPSAx";
            }
        }

        // Query #INPUT_ID_CLIENTE_CONTABIL
        // Descrizione Id Cliente contabilità
        [PartNumber("AN0396KD")]
        [ParameterBinding("Id Cliente contabilità")]
        // Input param #INPUT_ID_CLIENTE_CONTABIL @ID_CLIENTE_CONTABIL
        public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter("@ID_CLIENTE_CONTABIL", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        // Query #INPUT_ID_AREA
        // Descrizione Id Area
        [PartNumber("AN1396KD")]
        [ParameterBinding("Id Area")]
        // Input param #INPUT_ID_AREA @ID_AREA
        public SqlParameter INPUT_ID_AREA = new SqlParameter("@ID_AREA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        // Query #INPUT_ID_SITO
        // Descrizione Id Sito
        [PartNumber("AN2396KD")]
        [ParameterBinding("Id Sito")]
        // Input param #INPUT_ID_SITO @ID_SITO
        public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        // Query #INPUT_ID_TIPO_DISPOSITIVO
        // Descrizione Id Tipo Dispositivo
        [PartNumber("AN3396KD")]
        [ParameterBinding("Id Tipo Dispositivo")]
        // Input param #INPUT_ID_TIPO_DISPOSITIVO @ID_TIPO_DISPOSITIVO
        public SqlParameter INPUT_ID_TIPO_DISPOSITIVO = new SqlParameter("@ID_TIPO_DISPOSITIVO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        // Query #INPUT_ID_PRODOTT_TIPO_DISP
        // Descrizione Id Prodotto Tipo di Dispositivo
        [PartNumber("AN4396KD")]
        [ParameterBinding("Id Prodotto Tipo di Dispositivo")]
        // Input param #INPUT_ID_PRODOTT_TIPO_DISP @ID_PRODOTT_TIPO_DISP
        public SqlParameter INPUT_ID_PRODOTT_TIPO_DISP = new SqlParameter("@ID_PRODOTT_TIPO_DISP", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        // Query #INPUT_ID_DISPOSITIVO
        // Descrizione Id Dispositivo
        [PartNumber("AN5396KD")]
        [ParameterBinding("Id Dispositivo")]
        // Input param #INPUT_ID_DISPOSITIVO @ID_DISPOSITIVO
        public SqlParameter INPUT_ID_DISPOSITIVO = new SqlParameter("@ID_DISPOSITIVO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        // Query #INPUT_ID_TIPO_SISTEMA
        // Descrizione Id Tipo di Sistema
        [PartNumber("AN6396KD")]
        [ParameterBinding("Id Tipo di Sistema")]
        // Input param #INPUT_ID_TIPO_SISTEMA @ID_TIPO_SISTEMA
        public SqlParameter INPUT_ID_TIPO_SISTEMA = new SqlParameter("@ID_TIPO_SISTEMA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
