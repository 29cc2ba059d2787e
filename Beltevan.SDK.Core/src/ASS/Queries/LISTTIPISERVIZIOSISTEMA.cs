namespace Beltevan.SDK.Core.Modules.ASS.Queries
{
    /// <summary>
    /// <b>LISTTIPISERVIZIOSISTEMA</b>: 
    /// 
    /// <para>
    /// Seleziona una lista di Tipi di Servizio di Sistema per un determinato Prodotto 
    /// </para>
    /// 
    /// </summary>
    [Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-ASS-QRY-LISTTIPISERVIZIOSISTEMA")]
    [Platform.Data.QueryBinding(Platform.Data.QueryBinding.QueryTypes.Query,
        "Seleziona una lista di Tipi di Servizio di Sistema per un determinato Prodotto")]
    public class LISTTIPISERVIZIOSISTEMA : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
    {
        /// <summary>
        /// Text of the SQL Query
        /// </summary>
        public override string QueryText => "U0VMRUNUICANCiAgTURMX0FTU19UUFNWLioNCg0KRlJPTQ0KICBNRExfQVNTX1RQU1YNCklOTkVSIEpPSU4NCiAgTURMX0FTU19TVlRTIE9OIE1ETF9BU1NfVFBTVi5JRF9fX19fX19SR0QgPSBNRExfQVNTX1NWVFMuSURUUFNWX19fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfVFBTTSBPTiBNRExfQVNTX1RQU00uSURfX19fX19fUkdEID0gTURMX0FTU19TVlRTLklEVFBTTV9fX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BSVFMgT04gTURMX0FTU19UUFNNLklEX19fX19fX1JHRCA9IE1ETF9BU1NfUFJUUy5JRFRQU01fX19VSUQNCldIRVJFDQogIE1ETF9BU1NfUFJUUy5JRF9fX19fX19SR0QgPSBASURfUFJPRE9UVE8NCiAgICANClVOSU9OICANCiAgDQpTRUxFQ1QgIA0KICBNRExfQVNTX1RQU1YuKg0KDQpGUk9NDQogIE1ETF9BU1NfVFBTViAgDQpJTk5FUiBKT0lODQogIE1ETF9BU1NfU1ZQUyBPTiBNRExfQVNTX1RQU1YuSURfX19fX19fUkdEID0gTURMX0FTU19TVlBTLklEVFBTVl9fX1VJRA0KV0hFUkUNCiAgTURMX0FTU19TVlBTLklEUFJUU19fX1VJRCA9IEBJRF9QUk9ET1RUTw==";

        /// <summary>
        /// Parameter INPUT_ID_PRODOTTO
        /// </summary>
        [Platform.Data.PartNumber("GN1396KD")]
        [Platform.Data.ParameterBinding("Id Prodotto")]
        public System.Data.SqlClient.SqlParameter INPUT_ID_PRODOTTO =
            new System.Data.SqlClient.SqlParameter("@ID_PRODOTTO", System.DBNull.Value)
            {Direction = System.Data.ParameterDirection.Input};

    }
}
