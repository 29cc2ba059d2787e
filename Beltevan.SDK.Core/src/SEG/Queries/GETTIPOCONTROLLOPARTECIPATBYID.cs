/*
 * A query class derived from SqlQueryBase with a single input parameter,
 * INPUT_ID_AZIENDA_PARTECIPA, and a fixed statement returned by QueryText; it has the same shape
 * as the holding query beside it and differs in the parameter name and the literal.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETTIPOCONTROLLOPARTECIPATBYID")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica se un'Azienda partecipata è a sua volta controllata o controllante")]

    public class GETTIPOCONTROLLOPARTECIPATBYID : SqlQueryBase
    {
        [ParameterBinding("Id Contatto Azienda")]
        [PartNumber("HN3396JD")]
        public SqlParameter INPUT_ID_AZIENDA_PARTECIPA = new SqlParameter("@ID_AZIENDA_PARTECIPA", DBNull.Value) { Direction = ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                // The getter returns the same constant on every call and does nothing else, so
                // changing the query means replacing the whole literal in its existing form.
                return "U0VMRUNUDQogIFNVTShTVUIxLkNPTlRST0xMTykgQVMgQ09OVFJPTExPDQpGUk9NICgNCglTRUxFQ1QNCgkgIENBU0UNCgkgICAgV0hFTiBNRExfU0VHX0hPTEQuQ09OVFJPTF9fU05HID0gMCBUSEVOIDANCgkgICAgV0hFTiBNRExfU0VHX0hPTEQuQ09OVFJPTF9fU05HID0gMSBUSEVOIDEgDQoJICBFTkQgICAgICAgIAkgIEFTIENPTlRST0xMTw0KCUZST00NCgkgIE1ETF9TRUdfSE9MRA0KCVdIRVJFDQoJICBNRExfU0VHX0hPTEQuSURBWlBBUlRfVUlEID0gQElEX0FaSUVOREFfUEFSVEVDSVBBDQopU1VCMQ==";
            }
        }
    }
}
