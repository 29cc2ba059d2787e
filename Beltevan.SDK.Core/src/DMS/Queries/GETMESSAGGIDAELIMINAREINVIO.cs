/*
 * Defines a query that takes one @ID_INVIO input through INPUT_ID_INVIO and returns its command
 * text from QueryText. Setting Value before execution is the only step required of the caller, and
 * the class keeps no other state.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
	[QueryBinding(QueryBinding.QueryTypes.Query, "Lista Messaggi di un Invio senza stato")]
	[ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETMESSAGGIDAELIMINAREINVIO")]
	public class GETMESSAGGIDAELIMINAREINVIO : SqlQueryBase
    {
		/// <summary>
		/// Input-only parameter. After execution its Value is still what the caller set, since the
		/// server writes nothing back to it.
		/// </summary>
		[ParameterBinding("Id Invio")]
		[PartNumber("KN3396ND")]
		public SqlParameter INPUT_ID_INVIO = new SqlParameter("@ID_INVIO", DBNull.Value) { Direction = ParameterDirection.Input };

		public override String QueryText
        {
            get
            {
                // Returned without formatting or concatenation, so no caller input is spliced into
                // the text. Values travel only through the parameter.
                return @"U0VMRUNUDQogIFNZU19TTVRfTUVTUy4qDQoNCkZST00NCiAgU1lTX1NNVF9NRVNTIA0KSU5ORVIgSk9JTiANCiAgU1lTX0RNU19TVElOIE9OIFNZU19TTVRfTUVTUy5JREVOVElUWV9VSUQgPSBTWVNfRE1TX1NUSU4uSURfX19fX19fUkdEDQpXSEVSRQ0KICBTWVNfRE1TX1NUSU4uSURfX19fX19fUkdEID0gQElEX0lOVklPDQogIEFORA0KICBTWVNfU01UX01FU1MuU1RBVE9fX19fVFhDIElTIE5VTEw=";
            }
        }
    }
}
