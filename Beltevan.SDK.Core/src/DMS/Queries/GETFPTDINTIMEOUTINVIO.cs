/*
 * A query object built on SqlQueryBase. It has a constant QueryText and one public input
 * parameter, INPUT_ID_CANALE, bound as @ID_CANALE, holding DBNull.Value until a caller assigns it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries 
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETFPTDINTIMEOUTINVIO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "individuazione degli FPTD da mettere in Errore per Timeout Invio scaduto")]
    public class GETFPTDINTIMEOUTINVIO : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                // The literal is returned unchanged on every read, so no part of the query depends
                // on the C# side apart from the bound @ID_CANALE value.
                return 
@"U0VMRUNUDQogIFNZU19ETVNfRlBURC4qDQoNCkZST00NCiAgU1lTX0RNU19GUFREDQpJTk5FUiBKT0lODQogIFNZU19TRUNfUkVDTyBSRUNPX0ZQVEQgT04gUkVDT19GUFRELklEX19fX19fX1JHRCA9IFNZU19ETVNfRlBURC5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgU1lTX0RNU19GUENQIE9OIFNZU19ETVNfRlBDUC5JRF9fX19fX19SR0QgPSBTWVNfRE1TX0ZQVEQuSURGUENQX19fVUlEDQpXSEVSRQ0KICBTWVNfRE1TX0ZQVEQuSURGUENQX19fVUlEID0gQElEX0NBTkFMRQ0KICBBTkQNCiAgUkVDT19GUFRELlNUTkFUSVZPX1RYQyA9ICdJRUxJTScNCiAgQU5EDQogIFNZU19ETVNfRlBURC5EVElOSUVMSV9EVEMgPCBEQVRFQUREKFNFQ09ORCwgKFNZU19ETVNfRlBDUC5UTU9VVElOVl9JTkcgKiAtMSksIEdFVERBVEUoKSk="; }
        }

        [PartNumber("HN8396ND")]
        [ParameterBinding("Id Canale")]
        public SqlParameter INPUT_ID_CANALE  = new SqlParameter("@ID_CANALE", DBNull.Value) { Direction = ParameterDirection.Input } ;

        public GETFPTDINTIMEOUTINVIO() : base()
        {
        }
    }
}
