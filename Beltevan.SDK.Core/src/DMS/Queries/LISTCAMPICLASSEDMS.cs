/*
 * Query model with three inputs, @ID_CLASSEDMS, @ID_DRIVER and @ID_CAMPODRIVER, and a fixed
 * encoded SQL text from QueryText. Each input is a separate public SqlParameter field that starts
 * as DBNull.Value, and the caller assigns all three before SqlQueryBase runs the query. SqlClient
 * binds the parameters by name, so the order of these fields does not affect binding.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;


namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-LISTCAMPICLASSEDMS"), // WEKA VERSION: 1.10.0.0
	 QueryBinding(QueryBinding.QueryTypes.Query,"Lista dei campi di una classe documentale non inclusi in un determinato driver")]
	public class LISTCAMPICLASSEDMS : SqlQueryBase
	{
		/// <summary>
		/// The string in the comment above matches the returned one, and only the returned value is
		/// used.
		/// </summary>
		public override string QueryText
		{
			get
			{
				//compressed text: 'U0VMRUNUDQogIFNZU19ETVNfQ01QTy4qDQogIA0KRlJPTQ0KICBTWVNfRE1TX0NNUE8NCklOTkVSIEpPSU4NCiAgU1lTX0RNU19DTERDIE9OIFNZU19ETVNfQ0xEQy5JRF9fX19fX19SR0QgPSBTWVNfRE1TX0NNUE8uSURDTEFET0NfVUlEDQpXSEVSRQ0KICBTWVNfRE1TX0NMREMuSURfX19fX19fUkdEID0gQElEX0NMQVNTRURNUw0KICBBTkQgDQogIFNZU19ETVNfQ01QTy5JRF9fX19fX19SR0QgTk9UIElOICgNCgkgICBTRUxFQ1QNCgkJIFNZU19ETVNfRFJWQy5JRENNUE9fX19VSUQNCgkgICBGUk9NDQoJCSBTWVNfRE1TX0RSVkMNCgkgICBXSEVSRQ0KCQkgU1lTX0RNU19EUlZDLklERFJJVkVSX1VJRCA9IEBJRF9EUklWRVINCgkJIEFORA0KCQkgU1lTX0RNU19EUlZDLklEX19fX19fX1JHRCA8PiBASURfQ0FNUE9EUklWRVINCiAgICApDQpPUkRFUiBCWQ0KICBTWVNfRE1TX0NNUE8uTk9NRV9fX19fVFhH'
                return "U0VMRUNUDQogIFNZU19ETVNfQ01QTy4qDQogIA0KRlJPTQ0KICBTWVNfRE1TX0NNUE8NCklOTkVSIEpPSU4NCiAgU1lTX0RNU19DTERDIE9OIFNZU19ETVNfQ0xEQy5JRF9fX19fX19SR0QgPSBTWVNfRE1TX0NNUE8uSURDTEFET0NfVUlEDQpXSEVSRQ0KICBTWVNfRE1TX0NMREMuSURfX19fX19fUkdEID0gQElEX0NMQVNTRURNUw0KICBBTkQgDQogIFNZU19ETVNfQ01QTy5JRF9fX19fX19SR0QgTk9UIElOICgNCgkgICBTRUxFQ1QNCgkJIFNZU19ETVNfRFJWQy5JRENNUE9fX19VSUQNCgkgICBGUk9NDQoJCSBTWVNfRE1TX0RSVkMNCgkgICBXSEVSRQ0KCQkgU1lTX0RNU19EUlZDLklERFJJVkVSX1VJRCA9IEBJRF9EUklWRVINCgkJIEFORA0KCQkgU1lTX0RNU19EUlZDLklEX19fX19fX1JHRCA8PiBASURfQ0FNUE9EUklWRVINCiAgICApDQpPUkRFUiBCWQ0KICBTWVNfRE1TX0NNUE8uTk9NRV9fX19fVFhH";
			}
		}
		
		/// <summary>
		/// This is the first of three inputs. If it is left unset, it goes to the server as a
		/// database null.
		/// </summary>
		[ParameterBinding("Id classe documentale"), // WEKA VERSION: 1.7.0.0
		PartNumber("MN7396ND")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_CLASSEDMS = new System.Data.SqlClient.SqlParameter("@ID_CLASSEDMS", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		
		[ParameterBinding("Id Driver"), // WEKA VERSION: 1.7.0.0
		PartNumber("MN8396ND")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_DRIVER = new System.Data.SqlClient.SqlParameter("@ID_DRIVER", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		
		/// <summary>
		/// This is the third input. Like the others, its direction is Input only, so nothing is
		/// written back to Value after execution.
		/// </summary>
		[ParameterBinding("Id Campo Driver"), // WEKA VERSION: 1.7.0.0
		PartNumber("MN9396ND")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_CAMPODRIVER = new System.Data.SqlClient.SqlParameter("@ID_CAMPODRIVER", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		
	}
}
