/*
 * Defines a query class derived from SqlQueryBase whose statement is an encoded literal returned
 * by QueryText, paired with one input SqlParameter named @CODICE___TXG. That field holds the only
 * per-instance state, so the code value is assigned to it before the query is executed.
 */
namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
    using Beltevan.SDK.Core;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Xml.Serialization;

    /// <summary>
    /// Lettura della MPC configuration attiva di Beltevan in base al codice culture
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-READMPCCONFIGURATION")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lettura della MPC configuration attiva di Beltevan in base al codice culture")]
    public class READMPCCONFIGURATION : SqlQueryBase
    {
        /// <summary>
        /// The literal is returned unchanged on every access, so an edit to the statement requires
        /// re-encoding and replacing the string as a whole. INPUT_CODICE___TXG is created with
        /// DBNull.Value and Direction Input, so leaving it unset sends SQL NULL to the server.
        /// </summary>
        public override string QueryText => @"U0VMRUNUDQogIE1ETF9DUk1fTVBDRi4qIA0KDQpGUk9NICAgICAgICAgDQogIE1ETF9DUk1fTVBDRg0KSU5ORVIgSk9JTg0KICBNRExfQ1JNX0NVTFQgT04gTURMX0NSTV9NUENGLkNVTFRVUkVfX1VJRCA9IE1ETF9DUk1fQ1VMVC5JRF9fX19fX19SR0QNCldIRVJFIA0KICBNRExfQ1JNX0NVTFQuQ09ESUNFX19fVFhHID0gQENPRElDRV9fX1RYRw0KQU5EDQogIEdFVERBVEUoKSBCRVRXRUVOIE1ETF9DUk1fTVBDRi5EVFNUQVJUX19EVEMgQU5EIENPQUxFU0NFKE1ETF9DUk1fTVBDRi5EVEVORF9fX19EVEMsIENPTlZFUlQoZGF0ZXRpbWUsICc1MDAwLTEyLTMxJywgMTIxKSk=";

        //INPUT-OUTPUTS----------------------------------------------


        #region PARAMETERS

        [PartNumber("MN7396RD")]
        [ParameterBinding("Codice culture")]
        public SqlParameter INPUT_CODICE___TXG = new SqlParameter("@CODICE___TXG", DBNull.Value) { Direction = ParameterDirection.Input };

        #endregion

	}
}
