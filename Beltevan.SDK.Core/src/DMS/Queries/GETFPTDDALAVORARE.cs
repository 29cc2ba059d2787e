/*
 * A query object built on SqlQueryBase. It has a fixed QueryText and one public input parameter,
 * INPUT_ID_CANALE, bound as @ID_CANALE and starting at DBNull.Value. The field initializer gives
 * each instance its own SqlParameter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries 
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETFPTDDALAVORARE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione FPTD da lavorare")]
    public class GETFPTDDALAVORARE : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                return 
@"U0VMRUNUDQogIFNZU19ETVNfRlBURC4qDQoNCkZST00NCiAgU1lTX0RNU19GUFREDQpJTk5FUiBKT0lODQogIFNZU19TRUNfUkVDTyBSRUNPX0ZQVEQgT04gUkVDT19GUFRELklEX19fX19fX1JHRCA9IFNZU19ETVNfRlBURC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgU1lTX0RNU19GUENQIE9OIFNZU19ETVNfRlBDUC5JRF9fX19fX19SR0QgPSBTWVNfRE1TX0ZQVEQuSURGUENQX19fVUlEDQpXSEVSRQ0KICBTWVNfRE1TX0ZQVEQuSURGUENQX19fVUlEID0gQElEX0NBTkFMRQ0KICBBTkQNCiAgKFJFQ09fRlBURC5TVE5BVElWT19UWEMgPSAnU0VMRUMnDQogIE9SDQogIChSRUNPX0ZQVEQuU1ROQVRJVk9fVFhDID0gJ0VFTElNJyBBTkQgU1lTX0RNU19GUFRELk5VTVJFVFJZX0lORyA8IFNZU19ETVNfRlBDUC5SRVRSWU1BWF9JTkcpKQ=="; }
        }

        [PartNumber("HN6396ND")]
        [ParameterBinding("Id Canale")]
        public SqlParameter INPUT_ID_CANALE  = new SqlParameter("@ID_CANALE", DBNull.Value) { Direction = ParameterDirection.Input } ;

        public GETFPTDDALAVORARE() : base()
        {
        }
    }
}
