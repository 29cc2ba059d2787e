/*
 * A query object built on SqlQueryBase. It has a fixed QueryText and one public input parameter,
 * INPUT_PDFEncryptionIsEnabl, bound as @PDFEncryptionIsEnabl. Unless a caller assigns a value, the
 * parameter keeps DBNull.Value, so the query receives SQL NULL for it rather than any default flag
 * value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries 
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETCODAPOSTELABORAZIONEFILE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Select top 10 file post elaborazione coda")]
    public class GETCODAPOSTELABORAZIONEFILE : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                // The literal is the same on every read and does not depend on
                // INPUT_PDFEncryptionIsEnabl. Whatever that field holds reaches the query only
                // through parameter binding, never through this text.
                return 
@"U0VMRUNUIFRPUCAxMA0KICBJRF9fX19fX19SR0QNCkZST00NCiAgU1lTX0RNU19GSUxFDQpXSEVSRQ0KICAoDQogICAgKA0KICAgICAgKA0KICAgICAgICBSSUdIVChOT01FX19fX19UWEcsIDQpID0gJy5qcGcnDQogICAgICAgIE9SDQogICAgICAgIFJJR0hUKE5PTUVfX19fX1RYRywgNCkgPSAnLnBuZycNCiAgICAgICAgT1INCiAgICAgICAgUklHSFQoTk9NRV9fX19fVFhHLCA0KSA9ICcuYm1wJw0KICAgICAgICBPUg0KICAgICAgICBSSUdIVChOT01FX19fX19UWEcsIDQpID0gJy50aWYnDQogICAgICAgIE9SDQogICAgICAgIFJJR0hUKE5PTUVfX19fX1RYRywgNCkgPSAnLnBkZicNCiAgICAgICkNCiAgICAgIEFORA0KICAgICAgUE9TVFBST0NfU05HID0gMA0KICAgICkNCiAgICBPUg0KICAgICgNCiAgICAgICgNCiAgICAgICAgUklHSFQoTk9NRV9fX19fVFhHLCA0KSA9ICcucGRmJw0KICAgICAgKQ0KICAgICAgQU5EDQogICAgICBQT1NUUEVOQ19JTkcgPSAxDQogICAgICBBTkQNCiAgICAgIEBQREZFbmNyeXB0aW9uSXNFbmFibCA9IDENCiAgICApDQogICkNCiAgQU5EDQogIFBPU1RQRVJSX1RYWCBJUyBOVUxMDQpPUkRFUiBCWQ0KICBEQVRBX19fX19EVEMgQVND"; }
        }

        [PartNumber("GN0396ND")]
        [ParameterBinding("booleano abilitazione pdf encryption")]
        public SqlParameter INPUT_PDFEncryptionIsEnabl  = new SqlParameter("@PDFEncryptionIsEnabl", DBNull.Value) { Direction = ParameterDirection.Input } ;
         
        public GETCODAPOSTELABORAZIONEFILE() : base()
        {
        }
    }
}
