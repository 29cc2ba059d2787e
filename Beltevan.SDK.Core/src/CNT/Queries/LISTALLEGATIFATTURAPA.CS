using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    /// <summary>
	/// Lista degli Allegati della fattura da inserire nel File XML
	/// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-LISTALLEGATIFATTURAPA"), QueryBinding (QueryBinding.QueryTypes.Query, "Lista degli Allegati della fattura da inserire nel File XML")]
	public class LISTALLEGATIFATTURAPA : SqlQueryBase 
	{
		[ParameterBinding("Id Identity"), PartNumber("BN2396MD")]
		public SqlParameter INPUT_ID_IDENTITY = new SqlParameter("@ID_IDENTITY", DBNull.Value) { Direction = ParameterDirection.Input }; 
		
        public override string QueryText
        {
            get
            {
				return "U0VMRUNUICANCiAgU1lTX0RNU19GUFRSLioNCiAgDQpGUk9NDQogIFNZU19ETVNfRlBUUg0KV0hFUkUNCiAgU1lTX0RNU19GUFRSLlJVT0xPX19fX1RYQyA9ICdQQUZBJw0KICBBTkQNCiAgU1lTX0RNU19GUFRSLklERU5USVRZX1VJRCA9IEBJRF9JREVOVElUWQ==";
			}
		}
    }
}
