namespace Beltevan.SDK.Core.Modules.ASS.Queries
{
    /// <summary>
    /// <b>LISTTESTTESTDIP</b>: 
    /// 
    /// <para>
    /// Seleziona una lista di Test da cui un determinato Test dipende  
    /// </para>
    /// 
    /// </summary>
    [Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-ASS-QRY-LISTTESTTESTDIP")]
    [Platform.Data.QueryBinding(Platform.Data.QueryBinding.QueryTypes.Query,
        "Seleziona una lista di Test da cui un determinato Test dipende")]
    public class LISTTESTTESTDIP : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
    {
        /// <summary>
        /// Text of the SQL Query
        /// </summary>
        public override string QueryText => "U0VMRUNUDQogIE1ETF9BU1NfVEVTVC5JRF9fX19fX19SR0QsDQogIE1ETF9BU1NfVEVTVC5DT0RJQ0VfX19UWEMgKyAnIC0gJyArIE1ETF9BU1NfVEVTVC5OT01FX19fX19UWEcgQVMgVGVzdEluZGlwZW5kZW50ZUNvZGljZU5vbWUNCiAgDQpGUk9NICAgICAgICAgDQogIE1ETF9BU1NfVEVTVA0KSU5ORVIgSk9JTg0KICBNRExfQVNTX1BOVFMgT04gTURMX0FTU19QTlRTLklEX19fX19fX1JHRCA9IE1ETF9BU1NfVEVTVC5JRFBOVEVTVF9VSUQNCldIRVJFDQogIE1ETF9BU1NfUE5UUy5JRF9fX19fX19SR0QgPSBASURfUElBTk9ESVRFU1QNCiAgQU5EIA0KICBNRExfQVNTX1RFU1QuSURfX19fX19fUkdEIDw+IEBJRF9URVNURElQDQogIEFORCANCiAgTURMX0FTU19URVNULklEX19fX19fX1JHRCBOT1QgSU4gKA0KICAgU0VMRUNUICANCiAgICAgTURMX0FTU19UU0RQLklEVFNUSU5EX1VJRA0KICAgRlJPTQ0KICAgICBNRExfQVNTX1RTRFANCiAgIFdIRVJFDQogICAgIE1ETF9BU1NfVFNEUC5JRFRTVERJUF9VSUQgPSBASURfVEVTVERJUA0KICApDQpPUkRFUiBCWQ0KICBNRExfQVNTX1RFU1QuQ09ESUNFX19fVFhDLA0KICBNRExfQVNTX1RFU1QuTk9NRV9fX19fVFhH";

        /// <summary>
        /// Parameter INPUT_ID_PIANODITEST
        /// </summary>
        [Platform.Data.PartNumber("FN8396KD")]
        [Platform.Data.ParameterBinding("Id Piano di Test")]
        public System.Data.SqlClient.SqlParameter INPUT_ID_PIANODITEST =
            new System.Data.SqlClient.SqlParameter("@ID_PIANODITEST", System.DBNull.Value)
            {Direction = System.Data.ParameterDirection.Input};

        /// <summary>
        /// Parameter INPUT_ID_TESTDIP
        /// </summary>
        [Platform.Data.PartNumber("FN9396KD")]
        [Platform.Data.ParameterBinding("Id Test dipendente")]
        public System.Data.SqlClient.SqlParameter INPUT_ID_TESTDIP =
            new System.Data.SqlClient.SqlParameter("@ID_TESTDIP", System.DBNull.Value)
            {Direction = System.Data.ParameterDirection.Input};

    }
}
