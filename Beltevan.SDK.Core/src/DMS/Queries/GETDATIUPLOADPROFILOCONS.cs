/*
 * Wraps a constant SQL statement that takes two inputs, @FILEID and @CODICECPRO, exposed as public
 * SqlParameter fields that start as DBNull.Value with Input direction. Callers set both Values
 * before running it. Binding is by name, so the order of the fields and of their attributes does
 * not matter, and an input left unset is sent as SQL NULL.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    /// <summary>
    /// Restituisce i dati necessari per pubblicare un file su un canale di tipo Conservazione
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETDATIUPLOADPROFILOCONS")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce i dati necessari per pubblicare un file su un canale di tipo Conservazione")]
    public class GETDATIUPLOADPROFILOCONS : SqlQueryBase
    {
        /// <summary>
        /// The text is fixed; when editing this literal, keep any placeholders it uses matching the
        /// two ParameterName values below.
        /// </summary>
        public override string QueryText => @"U0VMRUNUDQpTWVNfRE1TX0NMT1QuSURfX19fX19fUkdEIEFTIENMT1RJRCwNClNZU19ETVNfR1NEQy5JRF9fX19fX19SR0QgQVMgR1NEQ0lEDQpGUk9NDQpTWVNfRE1TX0dTREMNCklOTkVSIEpPSU4NClNZU19ETVNfQ0xPVCBPTiBTWVNfRE1TX0dTREMuSURDTE9UX19fVUlEID0gU1lTX0RNU19DTE9ULklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KU1lTX0RNU19DUFJPIE9OIFNZU19ETVNfQ0xPVC5JRENQUk9fX19VSUQgPSBTWVNfRE1TX0NQUk8uSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQpTWVNfRE1TX0ZQVFIgT04gU1lTX0RNU19HU0RDLkRPQ0ZJTElEX0ZMRyA9IFNZU19ETVNfRlBUUi5JRF9fX19fX19SR0QNCldIRVJFDQpTWVNfRE1TX0NQUk8uQ09ESUNFX19fVFhDID0gQENPRElDRUNQUk8NCkFORA0KU1lTX0RNU19GUFRSLklERklMRV9fX1VJRCA9IEBGSUxFSUQ=";

        /// <summary>
        /// Id del File
        /// </summary>
        [ParameterBinding("Id del File")]
        [PartNumber("SN1396PD")]
        public SqlParameter INPUT_FILEID = new SqlParameter("@FILEID", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary>
        /// Codice del profilo di conservazione
        /// </summary>
        [ParameterBinding("Codice del profilo di conservazione")]
        [PartNumber("SN2396PD")]
        public SqlParameter INPUT_CODICECPRO = new SqlParameter("@CODICECPRO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

    }
}
