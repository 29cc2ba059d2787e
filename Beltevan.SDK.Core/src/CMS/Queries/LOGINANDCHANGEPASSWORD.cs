/*
 * Declares a SqlQueryBase query with its own constant query string and the same six parameters as
 * the plain login query, under different PartNumber codes. The caller fills the username and both
 * password inputs, runs the query, and then reads the result code, the account id and the
 * first-login flag from the output parameters.
 */
#region Using Directives
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
#endregion

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LOGINANDCHANGEPASSWORD")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Verifica del Login per il cambio password")]

	 
	public class LOGINANDCHANGEPASSWORD : SqlQueryBase
	{

		public override string QueryText
		{
			get
			{
				// This is a fixed string that differs from the one in LOGIN and is returned as it
				// stands on every read.
				return "REVDTEFSRSBASVNMT0NLRURfU05HICAgYml0DQpERUNMQVJFIEBJU0NBTkNFTEVEX1NORyBiaXQNCkRFQ0xBUkUgQElERU5USUZJRURfU05HIGJpdA0KICANClNFTEVDVA0KICBAVVNFUklEICAgICAgICAgPSBNRExfQ01TX0FDQ04uSURfX19fX19fUkdELA0KICBASVNMT0NLRURfU05HICAgPSBDT05WRVJUKGJpdCwgQ0FTRSBXSEVOIERBVEFCTE9DX0RUQyBJUyBOVUxMIFRIRU4gMCBFTFNFIDEgRU5EKSwNCiAgQElTQ0FOQ0VMRURfU05HID0gQ09OVkVSVChiaXQsIENBU0UgV0hFTiBEQVRBQ0FOQ19EVEMgSVMgTlVMTCBUSEVOIDAgRUxTRSAxIEVORCksDQogIEBJREVOVElGSUVEX1NORyA9IENPTlZFUlQoYml0LCBDQVNFIFdIRU4gREFUQUlERU5fRFRDIElTIE5VTEwgVEhFTiAwIEVMU0UgMSBFTkQpLA0KICBARklSU1RMT0dfU05HICAgPSBDT05WRVJUKGJpdCwgQ0FTRSBXSEVOIERBVEFVTExHX0RUQyBJUyBOVUxMIFRIRU4gMSBFTFNFIDAgRU5EKQ0KRlJPTQ0KICBNRExfQ01TX0FDQ04NCldIRVJFDQogIE1ETF9DTVNfQUNDTi5VU0VSTkFNRV9UWEcgPSBAVVNFUk5BTUUNCiAgQU5EDQogICgNCiAgICBNRExfQ01TX0FDQ04uUEFTU1dPUkRfVFhHID0gQFBBU1NXT1JEDQoJT1INCglNRExfQ01TX0FDQ04uUEFTU1dPUkRfVFhHID0gQFBBU1NXT1JEMg0KICApDQoNCklGIEBVU0VSSUQgSVMgTlVMTCBCRUdJTiAgDQogIFNFVCBAUkVTVUxUID0gMQ0KRU5EDQpFTFNFIEJFR0lODQogIElGIEBJU0xPQ0tFRF9TTkcgPSAxIE9SIEBJU0NBTkNFTEVEX1NORyA9IDEgQkVHSU4NCgkgIFNFVCBAUkVTVUxUID0gMw0KICBFTkQNCiAgRUxTRSBCRUdJTg0KICAgIElGIEBJREVOVElGSUVEX1NORyA9IDAgQkVHSU4NCgkgICAgU0VUIEBSRVNVTFQgPSA0DQogICAgRU5EDQogICAgRUxTRSBCRUdJTg0KICAgICAgU0VUIEBSRVNVTFQgPSAwDQogICAgRU5EDQogIEVORA0KRU5E";
			}
		}
			 
		/// <summary>
		/// Each instance gets fresh parameter objects, and input values start as DBNull, so any
		/// input left unassigned goes to the server as NULL. The SQL type of an input is inferred
		/// from whatever value is assigned.
		/// </summary>
		[PartNumber("IN8396LD"), ParameterBinding("Username")]
		public SqlParameter INPUT_USERNAME = new SqlParameter("@USERNAME", System.DBNull.Value) { Direction = ParameterDirection.Input };

		[PartNumber("IN9396LD"), ParameterBinding("Password")]
		public SqlParameter INPUT_PASSWORD = new SqlParameter("@PASSWORD", System.DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// The second password input is optional on the C# side; if no value is given it stays
		/// DBNull.
		/// </summary>
		[PartNumber("JN0396LD"), ParameterBinding("Password 2")]
		public SqlParameter INPUT_PASSWORD2 = new SqlParameter("@PASSWORD2", System.DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// The type is fixed to Int because a DBNull starting value cannot imply one; check Value
		/// against DBNull before casting.
		/// </summary>
		[PartNumber("JN1396LD"), ParameterBinding("Result")]
		public SqlParameter OUTPUT_RESULT = new SqlParameter("@RESULT", System.DBNull.Value) { Direction = ParameterDirection.Output, SqlDbType = SqlDbType.Int };

		/// <summary>
		/// A UniqueIdentifier output, so a non-null Value is a Guid.
		/// </summary>
		[PartNumber("JN2396LD"), ParameterBinding("Id Account")]
		public SqlParameter OUTPUT_USERID = new SqlParameter("@USERID", System.DBNull.Value) { Direction = ParameterDirection.Output, SqlDbType = SqlDbType.UniqueIdentifier };

		/// <summary>
		/// The Bit type makes a non-null Value come back as a bool.
		/// </summary>
		[PartNumber("JN3396LD"), ParameterBinding("Primo Login")]
		public SqlParameter OUTPUT_FIRSTLOG_SNG = new SqlParameter("@FIRSTLOG_SNG", System.DBNull.Value) { Direction = ParameterDirection.Output, SqlDbType = SqlDbType.Bit };
	}
}
