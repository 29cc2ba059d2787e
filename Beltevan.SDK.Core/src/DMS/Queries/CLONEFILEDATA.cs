/*
 * Describes one SQL statement as a SqlQueryBase subclass. The text is a constant, and its two
 * inputs, @SOURCEID and @TARGETID, are public SqlParameter fields that a caller sets before the
 * query runs. Both start as DBNull.Value with Input direction, so one left unset reaches the
 * server as SQL NULL.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    /// <summary>
    /// Clonazione di un File
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-CLONEFILEDATA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Clonazione di un File")]
    public class CLONEFILEDATA : SqlQueryBase
    {
        /// <summary>
        /// Get-only override, so every instance carries the same statement and differs only in its
        /// parameter values.
        /// </summary>
        public override string QueryText
        {
            get { return @"VVBEQVRFDQpTWVNfRE1TX0ZJTEUNClNFVA0KU1lTX0RNU19GSUxFLkRBVElfX19fX0JJTiA9IChTRUxFQ1QgU1lTX0RNU19GSUxFLkRBVElfX19fX0JJTiBGUk9NIFNZU19ETVNfRklMRSBXSEVSRSBTWVNfRE1TX0ZJTEUuSURfX19fX19fUkdEID0gQFNPVVJDRUlEKQ0KRlJPTQ0KU1lTX0RNU19GSUxFDQpXSEVSRQ0KU1lTX0RNU19GSUxFLklEX19fX19fX1JHRCA9IEBUQVJHRVRJRA=="; }
        }



        /// <summary>
        /// Id File sorgente
        /// </summary>
        [PartNumber("DN0396ND")]
        [ParameterBinding("Id File sorgente")]
        public SqlParameter INPUT_SOURCEID = new SqlParameter("@SOURCEID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// Id File target
        /// </summary>
        [PartNumber("DN1396ND")]
        [ParameterBinding("Id File target")]
        public SqlParameter INPUT_TARGETID = new SqlParameter("@TARGETID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

    }
}
