/*
 * A query object built on SqlQueryBase. It has a constant QueryText and one public input
 * parameter, INPUT_ID_TITOLO, bound as @ID_TITOLO and initialised to DBNull.Value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries 
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETFASCICOLIORDERDESC")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione ordinata dei fascicoli di un titolo")]
    public class GETFASCICOLIORDERDESC : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                return 
@"U0VMRUNUDQogIFNZU19ETVNfRkFTQy5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBTWVNfRE1TX0ZBU0MNCldIRVJFDQogIFNZU19ETVNfRkFTQy5JRFRJVE9MT19VSUQgPSBASURfVElUT0xPDQpHUk9VUCBCWQ0KICBTWVNfRE1TX0ZBU0MuSURfX19fX19fUkdEDQpPUkRFUiBCWQ0KICBNQVgoU1lTX0RNU19GQVNDLk5VTUVST19fX0lORykgREVTQw=="; }
        }

        [PartNumber("GN9396ND")]
        [ParameterBinding("Id Titolo")]
        public SqlParameter INPUT_ID_TITOLO  = new SqlParameter("@ID_TITOLO", DBNull.Value) { Direction = ParameterDirection.Input } ;
         
        public GETFASCICOLIORDERDESC() : base()
        {
        }
    }
}
