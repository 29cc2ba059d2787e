/*
 * Defines a query model on SqlQueryBase with a fixed, encoded query text and three input
 * parameters: a session identifier, a company contact identifier and a person contact identifier.
 * Each field is a separate SqlParameter with a distinct name. SqlClient matches parameters by
 * name, so their declaration order does not tie them to positions. Each parameter starts as
 * DBNull.Value until a caller sets it.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETRAPPORTILAVBYRUOLIACCOUNT")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona un rapporto di lavoro tra azienda e dipendente in base ad un Ruolo Account")]
    public class GETRAPPORTILAVBYRUOLIACCOUNT: SqlQueryBase
    {
        /// <summary>
        /// Expression-bodied constant, so each read returns the same encoded string.
        /// </summary>
        public override string QueryText =>
             "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9TRUdfUkFQUC4qDQpGUk9NDQogIE1ETF9TRUdfUkFQUA0KSU5ORVIgSk9JTg0KICBNRExfU0VHX1BSQ0wgT04gTURMX1NFR19SQVBQLklEUFJDTF9fX1VJRCA9IE1ETF9TRUdfUFJDTC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX1NFR19QUlJVIE9OIE1ETF9TRUdfUFJSVS5JRFBSQ0xfX19VSUQgPSBNRExfU0VHX1BSQ0wuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIE1ETF9DTVNfUlVPTCBPTiBNRExfQ01TX1JVT0wuSURfX19fX19fUkdEID0gTURMX1NFR19QUlJVLklEUlVPTF9fX1VJRA0KSU5ORVIgSk9JTiANCiAgTURMX0NNU19BQ1NTIE9OIE1ETF9DTVNfQUNTUy5ST0xFU19fX19UWFggTElLRSAnJXwnICsgQ09OVkVSVCh2YXJjaGFyKDI1NSksIE1ETF9DTVNfUlVPTC5JRF9fX19fX19SR0QpICsgJ3wlJw0KV0hFUkUgDQogIE1ETF9DTVNfQUNTUy5JRF9fX19fX19SR0QgPSBASURfU0VTU0lPTkUNCiAgQU5EDQogIE1ETF9TRUdfUkFQUC5JRFBSSVZBVF9VSUQgPSBASURfQ09OVEFUVE8NCglBTkQNCglNRExfU0VHX1JBUFAuSURBWklFTkRfVUlEID0gQElEX0FaSUVOREE=";
        [ParameterBinding("Id Sessione Beltevan")]
        [PartNumber("FN0396JD")]
        public SqlParameter INPUT_ID_SESSIONE = new SqlParameter("@ID_SESSIONE", DBNull.Value) { Direction = ParameterDirection.Input };
        /// <summary>
        /// Left as DBNull.Value if the caller skips it, so set it alongside the other two before
        /// running.
        /// </summary>
        [ParameterBinding("Id Contatto Azienda")]
        [PartNumber("FN1396JD")]
        public SqlParameter INPUT_ID_AZIENDA = new SqlParameter("@ID_AZIENDA", DBNull.Value) { Direction = ParameterDirection.Input };
        /// <summary>
        /// Like the company field, it holds SQL NULL unless Value is assigned.
        /// </summary>
        [ParameterBinding("Id Contatto Persona")]
        [PartNumber("FN2396JD")]
        public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
