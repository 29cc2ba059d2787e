/*
 * Declares a query whose SQL text comes from QueryText as a fixed encoded string. It has two input
 * parameters, @IDCLDC and @StudyInstanceUID, exposed as public fields for the caller to fill
 * before the query runs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-QRY-FINDDOCBYSTUDYINSTANCEUID")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Cerca un documento DMS in base allo StudyInstanceUID")]
    public class FINDDOCBYSTUDYINSTANCEUID : SqlQueryBase
	{
		public override string QueryText
		{
			get
			{
                // The same constant is returned on every call. No parameter values are inserted
                // into the text here; they travel only through the SqlParameter fields below.
                return "U0VMRUNUDQpTWVNfRE1TX0dTREMuKg0KRlJPTQ0KU1lTX0RNU19HU0RDDQpJTk5FUiBKT0lODQpTWVNfRE1TX0NMREMgT04gU1lTX0RNU19HU0RDLklEQ0xBRE9DX1VJRCA9IFNZU19ETVNfQ0xEQy5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NClNZU19ETVNfVkFEQyBPTiBTWVNfRE1TX0dTREMuSURfX19fX19fUkdEID0gU1lTX0RNU19WQURDLklER0VTRE9DX1VJRA0KSU5ORVIgSk9JTg0KU1lTX0RNU19DTVBPIE9OIFNZU19ETVNfVkFEQy5JRENBTVBPX19VSUQgPSBTWVNfRE1TX0NNUE8uSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQpTWVNfU0VDX1JFQ08gT04gU1lTX0RNU19HU0RDLklEX19fX19fX1JHRCA9IFNZU19TRUNfUkVDTy5JRF9fX19fX19SR0QNCldIRVJFDQpTWVNfRE1TX0NMREMuSURfX19fX19fUkdEID0gQElEQ0xEQw0KQU5EDQpTWVNfRE1TX0NMREMuQVRUSVZBX19fU05HID0gMQ0KQU5EDQpTWVNfRE1TX0NNUE8uQ09ESUNFX19fVFhHID0gJzAwMjAsMDAwRCctLVN0dWR5SW5zdGFuY2VVSUQNCkFORA0KU1lTX0RNU19WQURDLlZBTFRFU1RPX1RYRyA9IEBTdHVkeUluc3RhbmNlVUlEDQpBTkQNClNZU19TRUNfUkVDTy5TVE5BVElWT19UWEMgPSAnQk9aWkEn";

			}
		}
		[PartNumber("UN5396MD")]
        [ParameterBinding("Id della classe documentale")]
		public SqlParameter INPUT_IDCLDC = new SqlParameter("@IDCLDC", DBNull.Value) { Direction = ParameterDirection.Input };
		[PartNumber("UN6396MD")]
        [ParameterBinding("StudyInstanceUID")]
		public SqlParameter INPUT_StudyInstanceUID = new SqlParameter("@StudyInstanceUID", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
