/*
 * A query object built on SqlQueryBase. It has a fixed QueryText and two public input parameters,
 * @ID_TITOLO and @CODICE_FASCICOLO, both starting at DBNull.Value until a caller assigns them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries 
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETFASCICOLOBYTITOLO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione di un fascicolo in base al codice")]
    public class GETFASCICOLOBYTITOLO : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                return 
@"U0VMRUNUDQogIFNZU19ETVNfRkFTQy5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBTWVNfRE1TX0ZBU0MNCldIRVJFDQogIFNZU19ETVNfRkFTQy5JRFRJVE9MT19VSUQgPSBASURfVElUT0xPDQogIEFORA0KICBTWVNfRE1TX0ZBU0MuQ09ESUNFX19fVFhHID0gQENPRElDRV9GQVNDSUNPTE8="; }
        }

        [PartNumber("HN1396ND")]
        [ParameterBinding("Id Titolo")]
        public SqlParameter INPUT_ID_TITOLO  = new SqlParameter("@ID_TITOLO", DBNull.Value) { Direction = ParameterDirection.Input } ;

        [PartNumber("HN2396ND")]
        [ParameterBinding("Codice fascicolo")]
        public SqlParameter INPUT_CODICE_FASCICOLO  = new SqlParameter("@CODICE_FASCICOLO", DBNull.Value) { Direction = ParameterDirection.Input } ;

        public GETFASCICOLOBYTITOLO() : base()
        {
        }
    }
}
