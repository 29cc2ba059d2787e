/*
 * Pairs one fixed query text with five input parameters: client, area, site, device type and
 * device product type. This is the first five of the six that LISTCLIENTEPIANITEST declares, under
 * the same "@" names. Each parameter is created per instance as DBNull.Value with Input direction,
 * so an instance that is reused keeps whatever values were assigned on an earlier use until they
 * are overwritten. A parameter that was never assigned is sent as SQL NULL.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Queries
{
    /// <summary>
    /// Seleziona i dispositivi di un cliente in base a determinati parametri in entrata
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-ASS-QRY-LISTCLIENTEDISPOSITIVI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona i dispositivi di un cliente in base a determinati parametri in entrata")]
    public class LISTCLIENTEDISPOSITIVI : SqlQueryBase
    {
        /// <summary>
        /// The text is the same for every call, so the five parameter values are the only thing
        /// that changes between runs. For example, setting INPUT_ID_CLIENTE_CONTABIL.Value to 42
        /// and INPUT_ID_SITO.Value to 7 while leaving the rest untouched sends 42, NULL, 7, NULL,
        /// NULL in the field order above. Because no SqlDbType is set, assigning an int gives an
        /// Int parameter and assigning a string gives an NVarChar parameter.
        /// </summary>
        public override string QueryText { get { return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9BU1NfRElTUC5JRF9fX19fX19SR0QsDQogIE1ETF9BU1NfRElTUC5OT01FX19fX19UWEcNCiAgDQpGUk9NDQogIE1ETF9BU1NfRElTUA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BSVEQgT04gTURMX0FTU19QUlRELklEX19fX19fX1JHRCA9IE1ETF9BU1NfRElTUC5JRFBSVERfX19VSUQgQU5EIE1ETF9BU1NfUFJURC5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfVFBEUyBPTiBNRExfQVNTX1BSVEQuSURfX19fX19fUkdEID0gTURMX0FTU19ESVNQLklEUFJURF9fX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1NJVE8gT04gTURMX0FTU19ESVNQLlNJVE9JRF9fX1VJRCA9IE1ETF9BU1NfU0lUTy5JRF9fX19fX19SR0QgQU5EIE1ETF9BU1NfU0lUTy5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfQVJFQSBPTiBNRExfQVNTX1NJVE8uSURBUkVBX19fVUlEID0gTURMX0FTU19BUkVBLklEX19fX19fX1JHRCBBTkQgTURMX0FTU19BUkVBLkFUVElWT19fX1NORyA9IDENCklOTkVSIEpPSU4NCiAgTURMX0NOVF9DVVNUIE9OIE1ETF9BU1NfQVJFQS5JRENMSUNOVF9VSUQgPSBNRExfQ05UX0NVU1QuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfUE5EUyBPTiBNRExfQVNTX1BORFMuSURESVNQT1NfVUlEID0gTURMX0FTU19ESVNQLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BOVFMgT04gTURMX0FTU19QTlRTLklEX19fX19fX1JHRCA9IE1ETF9BU1NfUE5EUy5JRFBOVEVTVF9VSUQgQU5EIE1ETF9BU1NfUE5UUy5BVFRJVk9fX19TTkcgPSAxDQogIA0KV0hFUkUNCiAgTURMX0NOVF9DVVNULklEX19fX19fX1JHRCA9IEBJRF9DTElFTlRFX0NPTlRBQklMDQogIEFORA0KICBNRExfQVNTX0FSRUEuSURfX19fX19fUkdEID0gQ09BTEVTQ0UoQElEX0FSRUEsIE1ETF9BU1NfQVJFQS5JRF9fX19fX19SR0QpDQogIEFORA0KICBNRExfQVNTX1NJVE8uSURfX19fX19fUkdEID0gQ09BTEVTQ0UoQElEX1NJVE8sIE1ETF9BU1NfU0lUTy5JRF9fX19fX19SR0QpDQogIEFORA0KICBNRExfQVNTX1RQRFMuSURfX19fX19fUkdEID0gQ09BTEVTQ0UoQElEX1RJUE9fRElTUE9TSVRJVk8sIE1ETF9BU1NfVFBEUy5JRF9fX19fX19SR0QpDQogIEFORA0KICBNRExfQVNTX1BSVEQuSURfX19fX19fUkdEID0gQ09BTEVTQ0UoQElEX1BST0RPVFRfVElQT19ESVNQLCBNRExfQVNTX1BSVEQuSURfX19fX19fUkdEKQ0KICBBTkQNCiAgTURMX0FTU19ESVNQLkFUVElWT19fX1NORyA9IDE="; } }
        /// <summary>
        /// Id Cliente contabilità
        /// </summary>
        [PartNumber("XN3396JD")]
        [ParameterBinding("Id Cliente contabilità")]
        public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter("@ID_CLIENTE_CONTABIL", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id Area
        /// </summary>
        [PartNumber("XN4396JD")]
        [ParameterBinding("Id Area")]
        public SqlParameter INPUT_ID_AREA = new SqlParameter("@ID_AREA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id Sito
        /// </summary>
        [PartNumber("XN5396JD")]
        [ParameterBinding("Id Sito")]
        public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id Tipo Dispositivo
        /// </summary>
        [PartNumber("XN6396JD")]
        [ParameterBinding("Id Tipo Dispositivo")]
        public SqlParameter INPUT_ID_TIPO_DISPOSITIVO = new SqlParameter("@ID_TIPO_DISPOSITIVO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id Prodotto Tipo Dispositivo
        /// </summary>
        [PartNumber("XN7396JD")]
        [ParameterBinding("Id Prodotto Tipo Dispositivo")]
        public SqlParameter INPUT_ID_PRODOTT_TIPO_DISP = new SqlParameter("@ID_PRODOTT_TIPO_DISP", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
