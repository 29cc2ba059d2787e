/*
 * Pairs one fixed query text with six input parameters: the five of LISTCLIENTEDISPOSITIVI plus
 * @ID_DISPOSITIVO. LISTCLIENTECOMPONENTI repeats these six and adds its own two. Each parameter
 * starts as DBNull.Value with Input direction, so only the values a caller assigns carry data and
 * the others go to the server as SQL NULL. Field initializers give every instance its own
 * parameter objects, and a SqlParameter may sit in only one parameter collection at a time.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Queries
{
    /// <summary>
    /// Seleziona i Piani di Test di un cliente in base ai parametri in entrata
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-ASS-QRY-LISTCLIENTEPIANITEST")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona i Piani di Test di un cliente in base ai parametri in entrata")]
    public class LISTCLIENTEPIANITEST : SqlQueryBase
    {
        /// <summary>
        /// The text is constant, so an instance differs from another only in its six parameter
        /// values. For example, an instance with only INPUT_ID_CLIENTE_CONTABIL.Value set to 42 and
        /// INPUT_ID_DISPOSITIVO.Value set to 15 sends two values and four NULLs. A later run on the
        /// same instance still carries 42 and 15 unless those Values are reassigned or reset to
        /// DBNull.Value. Because no SqlDbType is given, the database type of each parameter follows
        /// the CLR type of its assigned value.
        /// </summary>
        public override string QueryText { get { return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9BU1NfUE5UUy5JRF9fX19fX19SR0QsDQogIE1ETF9BU1NfUE5UUy5OT01FX19fX19UWEcNCiAgDQpGUk9NDQogIE1ETF9BU1NfUE5UUw0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BORFMgT04gTURMX0FTU19QTkRTLklEUE5URVNUX1VJRCA9IE1ETF9BU1NfUE5UUy5JRF9fX19fX19SR0QgIA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX0RJU1AgT04gTURMX0FTU19ESVNQLklEX19fX19fX1JHRCA9IE1ETF9BU1NfUE5EUy5JRERJU1BPU19VSUQgQU5EIE1ETF9BU1NfRElTUC5BVFRJVk9fX19TTkcgPSAxICAgIA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BSVEQgT04gTURMX0FTU19QUlRELklEX19fX19fX1JHRCA9IE1ETF9BU1NfRElTUC5JRFBSVERfX19VSUQgQU5EIE1ETF9BU1NfUFJURC5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfVFBEUyBPTiBNRExfQVNTX1BSVEQuSURfX19fX19fUkdEID0gTURMX0FTU19ESVNQLklEUFJURF9fX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1NJVE8gT04gTURMX0FTU19ESVNQLlNJVE9JRF9fX1VJRCA9IE1ETF9BU1NfU0lUTy5JRF9fX19fX19SR0QgQU5EIE1ETF9BU1NfU0lUTy5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfQVJFQSBPTiBNRExfQVNTX1NJVE8uSURBUkVBX19fVUlEID0gTURMX0FTU19BUkVBLklEX19fX19fX1JHRCBBTkQgTURMX0FTU19BUkVBLkFUVElWT19fX1NORyA9IDENCklOTkVSIEpPSU4NCiAgTURMX0NOVF9DVVNUIE9OIE1ETF9BU1NfQVJFQS5JRENMSUNOVF9VSUQgPSBNRExfQ05UX0NVU1QuSURfX19fX19fUkdEDQogICANCldIRVJFDQogIE1ETF9DTlRfQ1VTVC5JRF9fX19fX19SR0QgPSBASURfQ0xJRU5URV9DT05UQUJJTA0KICBBTkQNCiAgTURMX0FTU19BUkVBLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9BUkVBLCBNRExfQVNTX0FSRUEuSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19TSVRPLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9TSVRPLCBNRExfQVNTX1NJVE8uSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19UUERTLklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9USVBPX0RJU1BPU0lUSVZPLCBNRExfQVNTX1RQRFMuSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19QUlRELklEX19fX19fX1JHRCA9IENPQUxFU0NFKEBJRF9QUk9ET1RUX1RJUE9fRElTUCwgTURMX0FTU19QUlRELklEX19fX19fX1JHRCkNCiAgQU5EDQogIE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QgPSBDT0FMRVNDRShASURfRElTUE9TSVRJVk8sIE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QpDQogIEFORA0KICBNRExfQVNTX1BOVFMuQVRUSVZPX19fU05HID0gMQ=="; } }
        /// <summary>
        /// Id Cliente contabilità
        /// </summary>
        [PartNumber("XN9396JD")]
        [ParameterBinding("Id Cliente contabilità")]
        public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter("@ID_CLIENTE_CONTABIL", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id Area
        /// </summary>
        [PartNumber("YN0396JD")]
        [ParameterBinding("Id Area")]
        public SqlParameter INPUT_ID_AREA = new SqlParameter("@ID_AREA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id Sito
        /// </summary>
        [PartNumber("YN1396JD")]
        [ParameterBinding("Id Sito")]
        public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id tipo dispositivo
        /// </summary>
        [PartNumber("YN2396JD")]
        [ParameterBinding("Id Tipo Dispositivo")]
        public SqlParameter INPUT_ID_TIPO_DISPOSITIVO = new SqlParameter("@ID_TIPO_DISPOSITIVO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id Prodotto Tipo Dispositivo
        /// </summary>
        [PartNumber("YN3396JD")]
        [ParameterBinding("Id Prodotto Tipo Dispositivo")]
        public SqlParameter INPUT_ID_PRODOTT_TIPO_DISP = new SqlParameter("@ID_PRODOTT_TIPO_DISP", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id Dispositivo
        /// </summary>
        [PartNumber("YN4396JD")]
        [ParameterBinding("Id Dispositivo")]
        public SqlParameter INPUT_ID_DISPOSITIVO = new SqlParameter("@ID_DISPOSITIVO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
