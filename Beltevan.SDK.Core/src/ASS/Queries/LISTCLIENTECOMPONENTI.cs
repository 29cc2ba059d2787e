/*
 * Pairs one fixed query text with eight optional input parameters that a caller fills in on the
 * instance before running it. These are the six parameters of LISTCLIENTEPIANITEST plus two for
 * component type and component product type, and the names and directions match those in the
 * sibling queries. Each starts as DBNull.Value with Input direction, so any parameter the caller
 * does not set is sent as SQL NULL rather than left out of the command. No SqlDbType is given, so
 * ADO.NET infers each database type from the CLR type of the value later assigned.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Queries
{
    /// <summary>
    /// Ricerca i Componenti di un Cliente in base a detrminati parametri in entrata
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-ASS-QRY-LISTCLIENTECOMPONENTI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca i Componenti di un Cliente in base a detrminati parametri in entrata")]
    public class LISTCLIENTECOMPONENTI : SqlQueryBase
    {
        /// <summary>
        /// The string is constant, and it is the only part of this class that does not vary per
        /// instance, so filtering can only come from the eight parameter values. For example, if a
        /// caller sets only INPUT_ID_CLIENTE_CONTABIL.Value to 42 and leaves the rest alone, the
        /// command carries one value, 42, and seven NULLs. Setting INPUT_ID_TIPO_COMPONENTE.Value
        /// to 3 as well leaves six NULLs. Each instance owns its own eight SqlParameter objects,
        /// because they are created per instance by field initializers.
        /// </summary>
        public override string QueryText { get { return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9BU1NfQ09NUC5JRF9fX19fX19SR0QsDQogIE1ETF9BU1NfQ09NUC5ERVNDUklaX19UWEcNCiAgDQpGUk9NDQogIE1ETF9BU1NfQ09NUA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BSVEMgT04gTURMX0FTU19QUlRDLklEX19fX19fX1JHRCA9IE1ETF9BU1NfQ09NUC5JRFBSVENfX19VSUQgQU5EIE1ETF9BU1NfUFJUQy5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfVFBDTSBPTiBNRExfQVNTX1BSVEMuSURUUENNX19fVUlEID0gTURMX0FTU19UUENNLklEX19fX19fX1JHRCAgDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfRElTUCBPTiBNRExfQVNTX0RJU1AuSURfX19fX19fUkdEID0gTURMX0FTU19DT01QLkRJU1BJRF9fX1VJRCBBTkQgTURMX0FTU19ESVNQLkFUVElWT19fX1NORyA9IDENCklOTkVSIEpPSU4NCiAgTURMX0FTU19QUlREIE9OIE1ETF9BU1NfUFJURC5JRF9fX19fX19SR0QgPSBNRExfQVNTX0RJU1AuSURQUlREX19fVUlEIEFORCBNRExfQVNTX1BSVEQuQVRUSVZPX19fU05HID0gMQ0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1RQRFMgT04gTURMX0FTU19QUlRELklEX19fX19fX1JHRCA9IE1ETF9BU1NfRElTUC5JRFBSVERfX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0FTU19TSVRPIE9OIE1ETF9BU1NfRElTUC5TSVRPSURfX19VSUQgPSBNRExfQVNTX1NJVE8uSURfX19fX19fUkdEIEFORCBNRExfQVNTX1NJVE8uQVRUSVZPX19fU05HID0gMQ0KSU5ORVIgSk9JTg0KICBNRExfQVNTX0FSRUEgT04gTURMX0FTU19TSVRPLklEQVJFQV9fX1VJRCA9IE1ETF9BU1NfQVJFQS5JRF9fX19fX19SR0QgQU5EIE1ETF9BU1NfQVJFQS5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9DTlRfQ1VTVCBPTiBNRExfQVNTX0FSRUEuSURDTElDTlRfVUlEID0gTURMX0NOVF9DVVNULklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BORFMgT04gTURMX0FTU19QTkRTLklERElTUE9TX1VJRCA9IE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0FTU19QTlRTIE9OIE1ETF9BU1NfUE5UUy5JRF9fX19fX19SR0QgPSBNRExfQVNTX1BORFMuSURQTlRFU1RfVUlEIEFORCBNRExfQVNTX1BOVFMuQVRUSVZPX19fU05HID0gMQ0KICANCldIRVJFDQogIE1ETF9DTlRfQ1VTVC5JRF9fX19fX19SR0QgPSBASURfQ0xJRU5URV9DT05UQUJJTA0KICBBTkQNCiAgTURMX0FTU19BUkVBLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9BUkVBLCBNRExfQVNTX0FSRUEuSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19TSVRPLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9TSVRPLCBNRExfQVNTX1NJVE8uSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19UUERTLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9USVBPX0RJU1BPU0lUSVZPLCBNRExfQVNTX1RQRFMuSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19QUlRELklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9QUk9ET1RUX1RJUE9fRElTUCwgTURMX0FTU19QUlRELklEX19fX19fX1JHRCkNCiAgQU5EDQogIE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QgPSBDT0FMRVNDRShASURfRElTUE9TSVRJVk8sIE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QpDQogIEFORA0KICBNRExfQVNTX1RQQ00uSURfX19fX19fUkdEID0gQ09BTEVTQ0UoQElEX1RJUE9fQ09NUE9ORU5URSwgTURMX0FTU19UUENNLklEX19fX19fX1JHRCkNCiAgQU5EDQogIE1ETF9BU1NfUFJUQy5JRF9fX19fX19SR0QgPSBDT0FMRVNDRShASURfUFJPRE9UVF9USVBPX0NPTVAsIE1ETF9BU1NfUFJUQy5JRF9fX19fX19SR0QpDQogIEFORA0KICBNRExfQVNTX0NPTVAuQVRUSVZPX19fU05HID0gMQ=="; } }
        /// <summary>
        /// Id cliente contabilità
        /// </summary>
        [PartNumber("WN4396JD")]
        [ParameterBinding("Id cliente contabilità")]
        public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter("@ID_CLIENTE_CONTABIL", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id Area
        /// </summary>
        [PartNumber("WN5396JD")]
        [ParameterBinding("Id Area")]
        public SqlParameter INPUT_ID_AREA = new SqlParameter("@ID_AREA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id Sito
        /// </summary>
        [PartNumber("WN6396JD")]
        [ParameterBinding("Id Sito")]
        public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id Tipo Dispositivo
        /// </summary>
        [PartNumber("WN7396JD")]
        [ParameterBinding("Id Tipo Dispositivo")]
        public SqlParameter INPUT_ID_TIPO_DISPOSITIVO = new SqlParameter("@ID_TIPO_DISPOSITIVO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id Prodotto Tipo Dispositivo
        /// </summary>
        [PartNumber("WN8396JD")]
        [ParameterBinding("Id Prodotto Tipo Dispositivo")]
        public SqlParameter INPUT_ID_PRODOTT_TIPO_DISP = new SqlParameter("@ID_PRODOTT_TIPO_DISP", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id Dispositivo
        /// </summary>
        [PartNumber("WN9396JD")]
        [ParameterBinding("Id Dispositivo")]
        public SqlParameter INPUT_ID_DISPOSITIVO = new SqlParameter("@ID_DISPOSITIVO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id Tipo Componente
        /// </summary>
        [PartNumber("XN0396JD")]
        [ParameterBinding("Id Tipo Componente")]
        public SqlParameter INPUT_ID_TIPO_COMPONENTE = new SqlParameter("@ID_TIPO_COMPONENTE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id Prodotto Tipo Componente
        /// </summary>
        [PartNumber("XN1396JD")]
        [ParameterBinding("Id Prodotto Tipo Componente")]
        public SqlParameter INPUT_ID_PRODOTT_TIPO_COMP = new SqlParameter("@ID_PRODOTT_TIPO_COMP", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
