/*
 * A query object built on SqlQueryBase with a constant QueryText and no parameter fields, so a
 * caller has nothing to set before use. Without DBNull or ParameterDirection in its code, it needs
 * neither System nor System.Data.
 */
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries 
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETCANALIPUBBLFORENQUEUE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Canali attivi in ordine di priorità per la coda")]
    public class GETCANALIPUBBLFORENQUEUE : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                return 
@"U0VMRUNUDQogIFNZU19ETVNfRlBDUC4qDQoNCkZST00NCiAgU1lTX0RNU19GUENQDQpXSEVSRQ0KICBTWVNfRE1TX0ZQQ1AuQVRUSVZPX19fU05HID0gMQ0KT1JERVIgQlkNCiAgU1lTX0RNU19GUENQLlBSSU9DT0RBX0lORyBERVND"; }
        }

        /// <summary>
        /// No fields are initialised and the body is empty, so construction does nothing beyond
        /// SqlQueryBase's own constructor.
        /// </summary>
        public GETCANALIPUBBLFORENQUEUE() : base()
        {
        }
    }
}
