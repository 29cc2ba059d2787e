/*
 * Defines a query object with two inputs, INPUT_ID_FASCICOLO and INPUT_MINUTI, paired with a
 * constant QueryText and inherited behaviour from SqlQueryBase. Both parameters are public mutable
 * fields created per instance with DBNull.Value. The caller fills them in before the query runs.
 * The class holds no other state, so one instance can be reused by reassigning the two values.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-LISTDOCUMENTICOMPLBYMINANDFASC")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista documenti in base alla data di completamento e fascicolo")]
    public class LISTDOCUMENTICOMPLBYMINANDFASC : SqlQueryBase
    {
        /// <summary>
        /// A single constant string; nothing in the class builds or edits it at run time.
        /// </summary>
        public override string QueryText
        {
            get { return @"U0VMRUNUIFRPUCAoMTAwMCkNCiAgU1lTX0RNU19HU0RDLioNCg0KRlJPTQ0KICBTWVNfRE1TX0dTREMNCklOTkVSIEpPSU4NCiAgU1lTX1NFQ19SRUNPIE9OIFNZU19TRUNfUkVDTy5JRF9fX19fX19SR0QgPSBTWVNfRE1TX0dTREMuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIFNZU19ETVNfRkFETyBPTiBTWVNfRE1TX0ZBRE8uSURET0NVTV9fVUlEID0gU1lTX0RNU19HU0RDLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBTWVNfRE1TX0ZBU0MgT04gU1lTX0RNU19GQVNDLklEX19fX19fX1JHRCA9IFNZU19ETVNfRkFETy5JREZBU0NJQ19VSUQNCldIRVJFDQogIFNZU19ETVNfRkFTQy5JRF9fX19fX19SR0QgPSBASURfRkFTQ0lDT0xPDQogIEFORA0KICBTWVNfRE1TX0dTREMuSURDTE9UX19fVUlEIElTIE5VTEwNCiAgQU5EDQogIFNZU19TRUNfUkVDTy5TVE5BVElWT19UWEMgSU4gKCdDT01QTCcsICdJTkFSQycpDQogIEFORA0KICBEQVRFRElGRihNSU5VVEUsIFNZU19ETVNfR1NEQy5EVENPTVBMX19EVEMsIEdFVERBVEUoKSkgPiBATUlOVVRJDQpPUkRFUiBCWQ0KICBTWVNfRE1TX0dTREMuRFRDT01QTF9fRFRDIEFTQw=="; }
        }

        #region Parameters
        /// <summary>
        /// Input-direction parameter that starts as DBNull.Value, so an unassigned field reaches
        /// the server as SQL NULL. Its SqlDbType is left unset and is therefore inferred from the
        /// value the caller assigns.
        /// </summary>
        [PartNumber("ON0396ND")]
        [ParameterBinding("Id Fascicolo")]
        public SqlParameter INPUT_ID_FASCICOLO = new SqlParameter
        {
            ParameterName = "@ID_FASCICOLO",
            Direction = ParameterDirection.Input,
            Value = DBNull.Value,
        };
        /// <summary>
        /// Assigned independently of INPUT_ID_FASCICOLO. An int value infers SqlDbType.Int, and
        /// leaving it unset sends NULL. Because the field is per instance, changing it on one query
        /// object leaves other objects untouched.
        /// </summary>
        [PartNumber("ON1396ND")]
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
