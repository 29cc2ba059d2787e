/*
 * Defines a query object taking INPUT_ID_TITOLO and INPUT_MINUTI, following the same pattern as
 * its neighbours: a constant QueryText, SqlQueryBase as the base, and public SqlParameter fields
 * with labelled bindings. Every parameter begins at DBNull.Value and is input-only, so the caller
 * supplies both values before use. Nothing is computed in the class itself; all variation comes
 * from the two parameter values.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-LISTDOCUMENTICOMPLBYMINANDTIT")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista documenti in base alla data di completamento e Titolo")]
    public class LISTDOCUMENTICOMPLBYMINANDTIT : SqlQueryBase
    {
        /// <summary>
        /// Constant text; the getter does no work beyond returning the literal.
        /// </summary>
        public override string QueryText
        {
            get { return @"U0VMRUNUIFRPUCAoMTAwMCkNCiAgU1lTX0RNU19HU0RDLioNCkZST00NCiAgU1lTX0RNU19HU0RDDQpJTk5FUiBKT0lODQogIFNZU19TRUNfUkVDTyBPTiBTWVNfU0VDX1JFQ08uSURfX19fX19fUkdEID0gU1lTX0RNU19HU0RDLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBTWVNfRE1TX0ZBRE8gT04gU1lTX0RNU19GQURPLklERE9DVU1fX1VJRCA9IFNZU19ETVNfR1NEQy5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgU1lTX0RNU19GQVNDIE9OIFNZU19ETVNfRkFTQy5JRF9fX19fX19SR0QgPSBTWVNfRE1TX0ZBRE8uSURGQVNDSUNfVUlEDQpJTk5FUiBKT0lODQogIFNZU19ETVNfVElUTCBPTiBTWVNfRE1TX1RJVEwuSURfX19fX19fUkdEID0gU1lTX0RNU19GQVNDLklEVElUT0xPX1VJRA0KV0hFUkUNCiAgU1lTX0RNU19USVRMLklEX19fX19fX1JHRCA9IEBJRF9USVRPTE8NCiAgQU5EDQogIFNZU19ETVNfR1NEQy5JRENMT1RfX19VSUQgSVMgTlVMTA0KICBBTkQNCiAgU1lTX1NFQ19SRUNPLlNUTkFUSVZPX1RYQyBJTiAoJ0NPTVBMJywgJ0lOQVJDJykNCiAgQU5EDQogIERBVEVESUZGKE1JTlVURSwgU1lTX0RNU19HU0RDLkRUQ09NUExfX0RUQywgR0VUREFURSgpKSA+IEBNSU5VVEkNCk9SREVSIEJZDQogIFNZU19ETVNfR1NEQy5EVENPTVBMX19EVEMgQVND"; }
        }

        #region Parameters
        /// <summary>
        /// Public input parameter with a DBNull.Value default, which ADO.NET sends as SQL NULL if
        /// the field is not assigned. No SqlDbType is declared, so the type follows the runtime
        /// type of the value assigned.
        /// </summary>
        [PartNumber("ON3396ND")]
        [ParameterBinding("Id Titolo")]
        public SqlParameter INPUT_ID_TITOLO = new SqlParameter
        {
            ParameterName = "@ID_TITOLO",
            Direction = ParameterDirection.Input,
            Value = DBNull.Value,
        };
        /// <summary>
        /// Independent of INPUT_ID_TITOLO. For example, assigning 15 infers SqlDbType.Int, while
        /// leaving it alone keeps it NULL. Each instance owns its copy through the field
        /// initializer.
        /// </summary>
        [PartNumber("ON4396ND")]
        [ParameterBinding("Minuti")]
        public SqlParameter INPUT_MINUTI = new SqlParameter
        {
            ParameterName = "@MINUTI",
            Direction = ParameterDirection.Input,
            Value = DBNull.Value,
        };
        #endregion
    }
}
