/*
 * Defines a query class derived from SqlQueryBase that hands over its statement as one encoded
 * literal through QueryText and exposes a single public input, a SqlParameter named
 * @ID_CLIENTE_CONTABIL. The parameter field is the class's only state, so a caller sets its Value
 * before each run of the query.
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
    /// Ricerca dell'ultimo numero di telefono inserito nell'ultimo ticket dello stesso cliente
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-LISTLASTTICKETACCOUNT")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell'ultimo numero di telefono inserito nell'ultimo ticket dello stesso cliente")]
    public class LISTLASTTICKETACCOUNT : SqlQueryBase
    {
        /// <summary>
        /// The expression body returns the same literal on every read, so changing the statement
        /// means replacing the whole string with a fully re-encoded one. The parameter below starts
        /// as DBNull.Value, so an unassigned id reaches the server as SQL NULL.
        /// </summary>
        public override string QueryText => @"U0VMRUNUDQogIE1ETF9DUk1fVElDSy5URUxFRk9OT19UWEMgQVMgTGFzdFRlbGVwaG9uZU51bWJlcg0KDQpGUk9NDQogIE1ETF9DUk1fVElDSw0KV0hFUkUNCiAgTURMX0NSTV9USUNLLk5VTUVST19fX0lORyA9IA0KICAoDQogIFNFTEVDVA0KICAgIE1BWChNRExfQ1JNX1RJQ0suTlVNRVJPX19fSU5HKSBBUyBNYXhUaWNrZXROdW1iZXINCiAgRlJPTQ0KICAgIE1ETF9DUk1fVElDSw0KICBXSEVSRQ0KICAgIE1ETF9DUk1fVElDSy5JRENMSUVOVF9VSUQgPSBASURfQ0xJRU5URV9DT05UQUJJTA0KICAp";

        //INPUT-OUTPUTS----------------------------------------------


        #region PARAMETERS

        [PartNumber("QN7396MD")]
        [ParameterBinding("Id Cliente")]
        public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter("@ID_CLIENTE_CONTABIL", DBNull.Value) { Direction = ParameterDirection.Input };

        #endregion

	}
}
