/*
 * Declares a query filtered by one @ID_LOTTO value, set through INPUT_ID_LOTTO, with its command
 * text held as a constant in QueryText.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
	[QueryBinding(QueryBinding.QueryTypes.Query, "Selezione dei documenti di un lotto")]
	[ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETLISTADOCUMENTIBYLOTTO")]
	public class GETLISTADOCUMENTIBYLOTTO : SqlQueryBase
    {
		/// <summary>
		/// Each new instance creates its own SqlParameter, so separate instances can run side by
		/// side without sharing parameter state.
		/// </summary>
		[ParameterBinding("Id Lotto")]
		[PartNumber("JN6396ND")]
		public SqlParameter INPUT_ID_LOTTO = new SqlParameter("@ID_LOTTO", DBNull.Value) { Direction = ParameterDirection.Input };

		public override String QueryText
        {
            get
            {
                return @"U0VMRUNUDQogIFNZU19ETVNfR1NEQy4qDQoNCkZST00NCiAgU1lTX0RNU19HU0RDDQpXSEVSRQ0KICBTWVNfRE1TX0dTREMuSURDTE9UX19fVUlEID0gQElEX0xPVFRP";
            }
        }
    }
}
