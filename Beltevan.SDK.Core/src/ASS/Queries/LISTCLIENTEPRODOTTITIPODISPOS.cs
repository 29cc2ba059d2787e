/*
 * Builds a query object whose text comes from the QueryText override and whose four inputs are
 * public SqlParameter fields: @ID_CLIENTE_CONTABIL, @ID_AREA, @ID_SITO and @ID_TIPO_DISPOSITIVO.
 * These are the same first four names used by the seven-parameter queries in this namespace. Each
 * field is created per instance with DBNull.Value, so a fresh object sends all four as SQL NULL
 * until a caller assigns their Value.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Queries
{

	/// <summary>
    /// QUERY DI TIPO Query NAMESPACE BELTEVAN.SDK.CORE.MODULES.ASS.QUERIES , 4 INPUT PARAM
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-ASS-QRY-LISTCLIENTEPRODOTTITIPODISPOS")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona Prodotti di Tipi di Dispositivi attivi di un cliente")]
    public class LISTCLIENTEPRODOTTITIPODISPOS : SqlQueryBase
    {
        /// <summary>
        /// Overrides the base query text as a read-only property. It ignores every field, so the
        /// text stays the same whatever values the parameters hold.
        /// </summary>
        public override string QueryText
        {
            // Performs no work besides returning a constant, so it can be read at any time and any
            // number of times without side effects.
            get
            {
                // Hands back one fixed, opaque literal unchanged, the same interned instance on
                // every call. Any interpretation of it happens outside this class, and editing the
                // query means replacing this literal as a whole.
                return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9BU1NfUFJURC5JRF9fX19fX19SR0QsDQogIE1ETF9BU1NfUFJURC5QUk9EVVRUX19UWEcgKyAnIC0gJyArIE1ETF9BU1NfUFJURC5NT0RFTExPX19UWEcgQVMgUFJPRFVUVE9SRV9NT0RFTExPDQogIA0KRlJPTQ0KICBNRExfQVNTX1BSVEQNCklOTkVSIEpPSU4NCiAgTURMX0FTU19UUERTIE9OIE1ETF9BU1NfVFBEUy5JRF9fX19fX19SR0QgPSBNRExfQVNTX1BSVEQuSURUUERTX19fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfRElTUCBPTiBNRExfQVNTX1BSVEQuSURfX19fX19fUkdEID0gTURMX0FTU19ESVNQLklEUFJURF9fX1VJRCBBTkQgTURMX0FTU19ESVNQLkFUVElWT19fX1NORyA9IDENCklOTkVSIEpPSU4NCiAgTURMX0FTU19TSVRPIE9OIE1ETF9BU1NfRElTUC5TSVRPSURfX19VSUQgPSBNRExfQVNTX1NJVE8uSURfX19fX19fUkdEIEFORCBNRExfQVNTX1NJVE8uQVRUSVZPX19fU05HID0gMQ0KSU5ORVIgSk9JTg0KICBNRExfQVNTX0FSRUEgT04gTURMX0FTU19TSVRPLklEQVJFQV9fX1VJRCA9IE1ETF9BU1NfQVJFQS5JRF9fX19fX19SR0QgQU5EIE1ETF9BU1NfQVJFQS5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9DTlRfQ1VTVCBPTiBNRExfQVNTX0FSRUEuSURDTElDTlRfVUlEID0gTURMX0NOVF9DVVNULklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BORFMgT04gTURMX0FTU19QTkRTLklERElTUE9TX1VJRCA9IE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0FTU19QTlRTIE9OIE1ETF9BU1NfUE5UUy5JRF9fX19fX19SR0QgPSBNRExfQVNTX1BORFMuSURQTlRFU1RfVUlEIEFORCBNRExfQVNTX1BOVFMuQVRUSVZPX19fU05HID0gMQ0KICANCldIRVJFDQogIE1ETF9DTlRfQ1VTVC5JRF9fX19fX19SR0QgPSBASURfQ0xJRU5URV9DT05UQUJJTA0KICBBTkQNCiAgTURMX0FTU19BUkVBLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9BUkVBLCBNRExfQVNTX0FSRUEuSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19TSVRPLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9TSVRPLCBNRExfQVNTX1NJVE8uSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19UUERTLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9USVBPX0RJU1BPU0lUSVZPLCBNRExfQVNTX1RQRFMuSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19QUlRELkFUVElWT19fX1NORyA9IDE=";
            }
        }

        // Query #INPUT_ID_CLIENTE_CONTABIL
        // Descrizione Id Cliente Contabilità
        [PartNumber("ZN5396JD")]
        [ParameterBinding("Id Cliente Contabilità")]
        // Input param #INPUT_ID_CLIENTE_CONTABIL @ID_CLIENTE_CONTABIL
        public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter("@ID_CLIENTE_CONTABIL", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        // Query #INPUT_ID_AREA
        // Descrizione Id Area
        [PartNumber("ZN6396JD")]
        [ParameterBinding("Id Area")]
        // Input param #INPUT_ID_AREA @ID_AREA
        public SqlParameter INPUT_ID_AREA = new SqlParameter("@ID_AREA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        // Query #INPUT_ID_SITO
        // Descrizione Id Sito
        [PartNumber("ZN7396JD")]
        [ParameterBinding("Id Sito")]
        // Input param #INPUT_ID_SITO @ID_SITO
        public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        // Query #INPUT_ID_TIPO_DISPOSITIVO
        // Descrizione Id Tipo Dispositivo
        [PartNumber("ZN8396JD")]
        [ParameterBinding("Id Tipo Dispositivo")]
        // Input param #INPUT_ID_TIPO_DISPOSITIVO @ID_TIPO_DISPOSITIVO
        public SqlParameter INPUT_ID_TIPO_DISPOSITIVO = new SqlParameter("@ID_TIPO_DISPOSITIVO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
