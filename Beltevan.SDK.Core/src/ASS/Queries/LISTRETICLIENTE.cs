namespace Beltevan.SDK.Core.Modules.ASS.Queries
{
    using Beltevan.SDK.Core.Platform.Data;
    using System;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Seleziona le Reti di un Cliente.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-ASS-QRY-LISTRETICLIENTE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona le Reti di un Cliente")]
    public class LISTRETICLIENTE : SqlQueryBase
    {
        /// <inheritdoc/>
        public override string QueryText => "U0VMRUNUICANCiAgU1VCMS5JRF9fX19fX19SR0QsDQogIFNVQjEuTk9NRV9fX19fVFhHICsgQ09BTEVTQ0UoU1VCMS5JTkRJUklaWk8sICcnKSBBUyBOT01FX0lORElSSVpaTw0KICANCkZST00gKA0KICBTRUxFQ1QgIA0KICAgIE1ETF9BU1NfUkVURS5JRF9fX19fX19SR0QsDQogICAgTURMX0FTU19SRVRFLk5PTUVfX19fX1RYRywNCglDQVNFDQogICAgICBXSEVOIE5PVCBNRExfQVNTX1JFVEUuSU5ESVJJWlpfVFhHIElTIE5VTEwgVEhFTiAnICgnICsgTURMX0FTU19SRVRFLklORElSSVpaX1RYRyArICcpJw0KICAgICAgRUxTRSBOVUxMDQogICAgRU5EIEFTIElORElSSVpaTw0KICANCiAgRlJPTSANCiAgICBNRExfQVNTX1JFVEUNCiAgSU5ORVIgSk9JTg0KICAgIE1ETF9DTlRfQ1VTVCBPTiBNRExfQ05UX0NVU1QuSURfX19fX19fUkdEID0gTURMX0FTU19SRVRFLklEQ0xJQ05UX1VJRA0KICBXSEVSRQ0KICAgIE1ETF9DTlRfQ1VTVC5JRF9fX19fX19SR0QgPSBASURfQ0xJRU5URV9DT05UQUJJTA0KKSBBUyBTVUIx";

        /// <summary>
        /// Id Cliente contabilità.
        /// </summary>
        [PartNumber("EN1396KD")]
        [ParameterBinding("Id Cliente contabilità")]
        public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter("@ID_CLIENTE_CONTABIL", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
