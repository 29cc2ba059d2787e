/*
 * A query object built on SqlQueryBase. It has a constant QueryText and one public input
 * parameter, INPUT_IDENTITY_UID, bound as @IDENTITY_UID and starting at DBNull.Value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries 
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-FINDORPHANFPTR")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica dell'esistenza di un FPTR tramite Id entity")]
    public class FINDORPHANFPTR : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                return 
@"U0VMRUNUIA0KICBTWVNfRE1TX0ZQVFIuKiANCg0KRlJPTQ0KICBTWVNfRE1TX0ZQVFINCldIRVJFIA0KICBTWVNfRE1TX0ZQVFIuSURFTlRJVFlfVUlEID0gQElERU5USVRZX1VJRA=="; }
        }

        [PartNumber("EN9396ND")]
        [ParameterBinding("Id Entity")]
        public SqlParameter INPUT_IDENTITY_UID  = new SqlParameter("@IDENTITY_UID", DBNull.Value) { Direction = ParameterDirection.Input } ;
         
        /// <summary>
        /// The empty body is enough because C# runs field initializers before the base() call, so
        /// INPUT_IDENTITY_UID already exists when SqlQueryBase's constructor runs.
        /// </summary>
        public FINDORPHANFPTR() : base()
        {
        }
    }
}
