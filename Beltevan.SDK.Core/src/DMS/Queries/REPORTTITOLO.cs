/*
 * Describes a query for SqlQueryBase: its attributes label it as selecting a title's data for a
 * report, it supplies fixed query text, and it exposes one input parameter, @ID_TITOLO, which
 * holds DBNull until a caller assigns a value.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-REPORTTITOLO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione dati del Titolo per il report")]
    public class REPORTTITOLO : SqlQueryBase
    {
        public override string QueryText
       {
            get
            {
                // The text is an encoded constant, not readable SQL, and is the same on every
                // call.
                return "U0VMRUNUICANCiAgU1lTX0RNU19USVRMLklEX19fX19fX1JHRCAgICBBUyBUSVRPTE9fSUQsDQogIFNZU19ETVNfVElUTC5SRUdEQVRBX19EVFIgICAgQVMgVElUT0xPX0RBVEFDUkVBWklPTkUsDQogIFNZU19ETVNfVElUTC5DT0RJQ0VfX19UWEcgICAgQVMgVElUT0xPX0NPRElDRSwNCiAgU1lTX0RNU19USVRMLk5PTUVfX19fX1RYRyAgICBBUyBUSVRPTE9fTk9NRSwNCiAgU1lTX0RNU19USVRMLlBFUkNPUlNPX1RYRyAgICBBUyBUSVRPTE9fUEVSQ09SU08NCiAgDQpGUk9NDQogIFNZU19ETVNfVElUTA0KV0hFUkUNCiAgU1lTX0RNU19USVRMLklEX19fX19fX1JHRCA9IEBJRF9USVRPTE8="; 
            }
        }

        /// <summary>
        /// Id Titolo
        /// </summary>
        [ParameterBinding("Id Titolo"), PartNumber("TN5396ND")]       
        public SqlParameter INPUT_ID_TITOLO = new SqlParameter("@ID_TITOLO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
