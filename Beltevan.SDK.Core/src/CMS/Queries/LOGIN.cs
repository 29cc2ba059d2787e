/*
 * Defines a query object derived from SqlQueryBase that pairs a fixed query string with six
 * SqlParameter fields: a username and two password inputs, plus a result code, an account id and a
 * first-login flag as outputs. A caller sets the Value of each input and, once the query has run,
 * reads the Value of each output. Each parameter field carries a PartNumber code and a
 * ParameterBinding label.
 */
#region Using Directives
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
#endregion

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LOGIN")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Verifica delle credenziali per il Login")]

	 
	public class LOGIN : SqlQueryBase
	{

		public override string QueryText
		{
			get
			{
				// The same constant string comes back on every read; nothing in this class builds
				// or changes it at run time.
				return "REVDTEFSRSBASVNMT0NLRURfU05HICAgYml0DQpERUNMQVJFIEBJU0NBTkNFTEVEX1NORyBiaXQNCkRFQ0xBUkUgQENIQU5HRVBXX1NORyAgIGJpdA0KREVDTEFSRSBASURFTlRJRklFRF9TTkcgYml0DQogIA0KU0VMRUNUDQogIEBVU0VSSUQgICAgICAgICA9IE1ETF9DTVNfQUNDTi5JRF9fX19fX19SR0QsDQogIEBJU0xPQ0tFRF9TTkcgICA9IENPTlZFUlQoYml0LCBDQVNFIFdIRU4gREFUQUJMT0NfRFRDIElTIE5VTEwgVEhFTiAwIEVMU0UgMSBFTkQpLA0KICBASVNDQU5DRUxFRF9TTkcgPSBDT05WRVJUKGJpdCwgQ0FTRSBXSEVOIERBVEFDQU5DX0RUQyBJUyBOVUxMIFRIRU4gMCBFTFNFIDEgRU5EKSwNCiAgQENIQU5HRVBXX1NORyAgID0gQ09OVkVSVChiaXQsIENBU0UgV0hFTiBEQVRFRElGRihkYXksIERBVEFQQVNTX0RUQywgR0VUREFURSgpKSA+IDE4MCBUSEVOIDEgRUxTRSAwIEVORCksDQogIEBJREVOVElGSUVEX1NORyA9IENPTlZFUlQoYml0LCBDQVNFIFdIRU4gREFUQUlERU5fRFRDIElTIE5VTEwgVEhFTiAwIEVMU0UgMSBFTkQpLA0KICBARklSU1RMT0dfU05HICAgPSBDT05WRVJUKGJpdCwgQ0FTRSBXSEVOIERBVEFVTExHX0RUQyBJUyBOVUxMIFRIRU4gMSBFTFNFIDAgRU5EKQ0KRlJPTQ0KICBNRExfQ01TX0FDQ04NCldIRVJFDQogIE1ETF9DTVNfQUNDTi5VU0VSTkFNRV9UWEcgPSBAVVNFUk5BTUUNCiAgQU5EDQogICgNCiAgICBNRExfQ01TX0FDQ04uUEFTU1dPUkRfVFhHID0gQFBBU1NXT1JEDQoJT1INCglNRExfQ01TX0FDQ04uUEFTU1dPUkRfVFhHID0gQFBBU1NXT1JEMg0KICApDQoNCklGIEBVU0VSSUQgSVMgTlVMTCBCRUdJTiAgDQogIFNFVCBAUkVTVUxUID0gMQ0KRU5EDQpFTFNFIEJFR0lODQogIElGIEBJU0xPQ0tFRF9TTkcgPSAxIE9SIEBJU0NBTkNFTEVEX1NORyA9IDEgQkVHSU4NCgkgIFNFVCBAUkVTVUxUID0gMw0KICBFTkQNCiAgRUxTRSBCRUdJTg0KICAgIElGIEBDSEFOR0VQV19TTkcgPSAxIEJFR0lODQoJICAgIFNFVCBAUkVTVUxUID0gMg0KICAgIEVORA0KICAgIEVMU0UgQkVHSU4NCiAgICAgIElGIEBJREVOVElGSUVEX1NORyA9IDAgQkVHSU4NCgkgICAgICBTRVQgQFJFU1VMVCA9IDQNCiAgICAgIEVORA0KICAgICAgRUxTRSBCRUdJTg0KICAgICAgICBTRVQgQFJFU1VMVCA9IDANCiAgICAgIEVORA0KICAgIEVORA0KICBFTkQNCkVORA==";
			}
		}
			 
		/// <summary>
		/// These are public instance fields, so each LOGIN instance owns its own SqlParameter
		/// objects, and a SqlParameter can belong to only one SqlParameterCollection at a time.
		/// Inputs start as DBNull.Value with no SqlDbType, so an unset input reaches the server as
		/// SQL NULL. A set input takes its type from the value assigned, for example a string
		/// becomes NVarChar.
		/// </summary>
		[PartNumber("GN9396LD"), ParameterBinding("Username")]
		public SqlParameter INPUT_USERNAME = new SqlParameter("@USERNAME", System.DBNull.Value) { Direction = ParameterDirection.Input };

		[PartNumber("HN0396LD"), ParameterBinding("Password")]
		public SqlParameter INPUT_PASSWORD = new SqlParameter("@PASSWORD", System.DBNull.Value) { Direction = ParameterDirection.Input };

		[PartNumber("HN1396LD"), ParameterBinding("Password 2")]
		public SqlParameter INPUT_PASSWORD2 = new SqlParameter("@PASSWORD2", System.DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// Outputs set SqlDbType explicitly because their starting DBNull value gives nothing to
		/// infer a type from; after execution Value holds the returned int, or DBNull if nothing
		/// was assigned.
		/// </summary>
		[PartNumber("IN3396LD"), ParameterBinding("Result")]
		public SqlParameter OUTPUT_RESULT = new SqlParameter("@RESULT", System.DBNull.Value) { Direction = ParameterDirection.Output, SqlDbType = SqlDbType.Int };

		/// <summary>
		/// Read as a Guid once the query has run.
		/// </summary>
		[PartNumber("IN4396LD"), ParameterBinding("Id Account")]
		public SqlParameter OUTPUT_USERID = new SqlParameter("@USERID", System.DBNull.Value) { Direction = ParameterDirection.Output, SqlDbType = SqlDbType.UniqueIdentifier };

		/// <summary>
		/// A bit output that reads back as a bool, or as DBNull when no value came back.
		/// </summary>
		[PartNumber("IN5396LD"), ParameterBinding("Primo Login")]
		public SqlParameter OUTPUT_FIRSTLOG_SNG = new SqlParameter("@FIRSTLOG_SNG", System.DBNull.Value) { Direction = ParameterDirection.Output, SqlDbType = SqlDbType.Bit };
	}
}
