/*
 * Holds a query parameterized by the value labelled Id Identity. INPUT_ID_IDENTITY feeds
 * @ID_IDENTITY, QueryText returns the fixed command, and the QueryBinding and ModelNumber
 * attributes expose its label and model number.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione FPTR senza ruolo")]
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETFPTRWITHROLEBYIDENTITY")]
    public class GETFPTRWITHROLEBYIDENTITY : SqlQueryBase
    {
        /// <summary>
        /// This is a public mutable field, not a property. Callers can replace the whole
        /// SqlParameter object, and a replacement with a different name or direction changes what
        /// gets sent.
        /// </summary>
        [ParameterBinding("Id Identity")]
        [PartNumber("IN8396ND")]
        public SqlParameter INPUT_ID_IDENTITY = new SqlParameter("@ID_IDENTITY", DBNull.Value) { Direction = ParameterDirection.Input };

        public override String QueryText
        {
            get
            {
                return @"U0VMRUNUDQogIFNZU19ETVNfRlBUUi4qDQoNCkZST00NCiAgU1lTX0RNU19GUFRSDQpXSEVSRQ0KICBTWVNfRE1TX0ZQVFIuSURFTlRJVFlfVUlEID0gQElEX0lERU5USVRZDQogIEFORA0KICBOT1QgU1lTX0RNU19GUFRSLlJVT0xPX19fX1RYQyBJUyBOVUxM";
            }
        }
    }
}
