/*
 * Pairs one fixed query text with a single input parameter for the client id. The parameter is a
 * public instance field, so a caller sets its Value on a given query object before that object is
 * run. The parameter starts as DBNull.Value with Input direction, so an instance whose parameter
 * is left untouched sends SQL NULL for it. A SqlParameter can belong to only one parameter
 * collection at a time, so one instance's parameter should not be attached to two commands at
 * once.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Queries
{
    /// <summary>
    /// Seleziona le Aree di un determinato cliente
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-ASS-QRY-LISTCLIENTEAREE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona le Aree di un determinato cliente")]
    public class LISTCLIENTEAREE : SqlQueryBase
    {
        public override string QueryText { get { return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9BU1NfQVJFQS5JRF9fX19fX19SR0QsDQogIE1ETF9BU1NfQVJFQS5OT01FX19fX19UWEcNCg0KRlJPTSAgICAgICAgIA0KICBNRExfQVNTX0FSRUENCklOTkVSIEpPSU4NCiAgTURMX0NOVF9DVVNUIE9OIE1ETF9BU1NfQVJFQS5JRENMSUNOVF9VSUQgPSBNRExfQ05UX0NVU1QuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfU0lUTyBPTiBNRExfQVNTX1NJVE8uSURBUkVBX19fVUlEID0gTURMX0FTU19BUkVBLklEX19fX19fX1JHRCBBTkQgTURMX0FTU19TSVRPLkFUVElWT19fX1NORyA9IDEgIA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX0RJU1AgT04gTURMX0FTU19ESVNQLlNJVE9JRF9fX1VJRCA9IE1ETF9BU1NfU0lUTy5JRF9fX19fX19SR0QgQU5EIE1ETF9BU1NfRElTUC5BVFRJVk9fX19TTkcgPSAxDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfUE5EUyBPTiBNRExfQVNTX1BORFMuSURESVNQT1NfVUlEID0gTURMX0FTU19ESVNQLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BOVFMgT04gTURMX0FTU19QTlRTLklEX19fX19fX1JHRCA9IE1ETF9BU1NfUE5EUy5JRFBOVEVTVF9VSUQgQU5EIE1ETF9BU1NfUE5UUy5BVFRJVk9fX19TTkcgPSAxDQogIA0KV0hFUkUNCiAgTURMX0NOVF9DVVNULklEX19fX19fX1JHRCA9IEBJRF9DTElFTlRFX0NPTlRBQklMDQogIEFORA0KICBNRExfQVNTX0FSRUEuQVRUSVZPX19fU05HID0gMQ0KT1JERVIgQlkNCiAgTURMX0FTU19BUkVBLk5PTUVfX19fX1RYRw=="; } }
        /// <summary>
        /// Id Cliente Contabilità
        /// </summary>
        [PartNumber("WN2396JD")]
        [ParameterBinding("Id Cliente Contabilità")]
        public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter("@ID_CLIENTE_CONTABIL", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
