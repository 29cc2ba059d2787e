/*
 * Declares a SqlQueryBase query with one input parameter and three typed output parameters. A
 * caller sets the input Value, the query runs with the fixed QueryText, and the caller then reads
 * the outputs' Value properties. Until the command assigns them, those outputs hold DBNull.Value.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LOGINBYTOKEN")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Verifica del Login tramite Token")]
	public class LOGINBYTOKEN : SqlQueryBase
	{
		
		#region INPUT Parameters

		[PartNumber("JN5396LD")]
		[ParameterBinding("Id Token")]
		public SqlParameter INPUT_TOKEN = new SqlParameter("@TOKEN", DBNull.Value) { Direction = ParameterDirection.Input };



		#endregion
		
		#region OUTPUT Parameters

		/// <summary>
		/// Output parameters carry no value that implies a type, so SqlDbType is set explicitly.
		/// Int maps to a .NET int when read back. A caller should check for DBNull.Value before
		/// casting, since that is what remains if the command never assigns it.
		/// </summary>
		[PartNumber("JN6396LD")]
		[ParameterBinding("Result")]
		public SqlParameter OUTPUT_RESULT = new SqlParameter("@RESULT", DBNull.Value) { Direction = ParameterDirection.Output, SqlDbType = SqlDbType.Int };
		/// <summary>
		/// Typed as UniqueIdentifier, so a value read back from it is a Guid. Otherwise it is
		/// DBNull.Value, which must be tested before casting.
		/// </summary>
		[PartNumber("JN7396LD")]
		[ParameterBinding("Id Account")]
		public SqlParameter OUTPUT_USERID = new SqlParameter("@USERID", DBNull.Value) { Direction = ParameterDirection.Output, SqlDbType = SqlDbType.UniqueIdentifier };
		/// <summary>
		/// Typed as Bit, so a value read back from it is a bool. The DBNull.Value default stays in
		/// place if the command leaves it unassigned.
		/// </summary>
		[PartNumber("JN8396LD")]
		[ParameterBinding("Primo Login")]
		public SqlParameter OUTPUT_FIRSTLOG_SNG = new SqlParameter("@FIRSTLOG_SNG", DBNull.Value) { Direction = ParameterDirection.Output, SqlDbType = SqlDbType.Bit };



		#endregion
		
		
		#region Metodi sovrascritti
		
		public override string QueryText
		{
			get
			{
                return "REVDTEFSRSBASVNMT0NLRURfU05HICAgYml0DQpERUNMQVJFIEBJU0NBTkNFTEVEX1NORyBiaXQNCkRFQ0xBUkUgQElERU5USUZJRURfU05HIGJpdA0KICANClNFTEVDVA0KICBAVVNFUklEICAgICAgICAgPSBNRExfQ01TX0FDQ04uSURfX19fX19fUkdELA0KICBASVNMT0NLRURfU05HICAgPSBDT05WRVJUKGJpdCwgQ0FTRSBXSEVOIERBVEFCTE9DX0RUQyBJUyBOVUxMIFRIRU4gMCBFTFNFIDEgRU5EKSwNCiAgQElTQ0FOQ0VMRURfU05HID0gQ09OVkVSVChiaXQsIENBU0UgV0hFTiBEQVRBQ0FOQ19EVEMgSVMgTlVMTCBUSEVOIDAgRUxTRSAxIEVORCksDQogIEBJREVOVElGSUVEX1NORyA9IENPTlZFUlQoYml0LCBDQVNFIFdIRU4gREFUQUlERU5fRFRDIElTIE5VTEwgVEhFTiAwIEVMU0UgMSBFTkQpLA0KICBARklSU1RMT0dfU05HICAgPSBDT05WRVJUKGJpdCwgQ0FTRSBXSEVOIERBVEFVTExHX0RUQyBJUyBOVUxMIFRIRU4gMSBFTFNFIDAgRU5EKQ0KRlJPTQ0KICBNRExfQ01TX0FDQ04NCldIRVJFDQogIE1ETF9DTVNfQUNDTi5JRF9fX19fX19SR0QgPSBAVE9LRU4NCg0KSUYgQFVTRVJJRCBJUyBOVUxMIEJFR0lOICANCiAgU0VUIEBSRVNVTFQgPSAxDQpFTkQNCkVMU0UgQkVHSU4NCiAgSUYgQElTTE9DS0VEX1NORyA9IDEgT1IgQElTQ0FOQ0VMRURfU05HID0gMSBCRUdJTg0KCSAgU0VUIEBSRVNVTFQgPSAzDQogIEVORA0KICBFTFNFIEJFR0lODQogICAgSUYgQElERU5USUZJRURfU05HID0gMCBCRUdJTg0KCSAgICBTRVQgQFJFU1VMVCA9IDQNCiAgICBFTkQNCiAgICBFTFNFIEJFR0lODQogICAgICBTRVQgQFJFU1VMVCA9IDANCiAgICBFTkQNCiAgRU5EDQpFTkQ=";
			}
		}
		
		#endregion
	}
}
