/*
 * A query class derived from SqlQueryBase that carries one input parameter,
 * INPUT_ID_AZIENDA_HOLDING, and supplies its statement through the QueryText override.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETTIPOCONTROLLOHOLDINGBYID")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica se un'azienda è una controllante o una controllata")]

    public class GETTIPOCONTROLLOHOLDINGBYID : SqlQueryBase
    {
        [ParameterBinding("Id Contatto Azienda")]
        [PartNumber("HN1396JD")]
        public SqlParameter INPUT_ID_AZIENDA_HOLDING = new SqlParameter("@ID_AZIENDA_HOLDING", DBNull.Value) { Direction = ParameterDirection.Input };

        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIFNVTShTVUIxLkNPTlRST0xMTykgQVMgQ09OVFJPTExPDQpGUk9NICgNCglTRUxFQ1QNCgkgIENBU0UNCgkgICAgV0hFTiBNRExfU0VHX0hPTEQuQ09OVFJPTF9fU05HID0gMCBUSEVOIDANCgkgICAgV0hFTiBNRExfU0VHX0hPTEQuQ09OVFJPTF9fU05HID0gMSBUSEVOIDEgDQoJICBFTkQgICAgICAgIAkgIEFTIENPTlRST0xMTw0KCUZST00NCgkgIE1ETF9TRUdfSE9MRA0KCVdIRVJFDQoJICBNRExfU0VHX0hPTEQuSURBWkhPTERfVUlEID0gQElEX0FaSUVOREFfSE9MRElORw0KKVNVQjE=";
            }
        }
    }
}
