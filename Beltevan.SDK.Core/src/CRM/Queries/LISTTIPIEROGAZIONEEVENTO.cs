/*
 * A single-input query class keyed by a ticket id, with the same shape as its siblings: a
 * SqlQueryBase subclass with a constant QueryText and one public input SqlParameter. The class
 * itself opens no connection and reads no results. It only supplies the text and the parameter
 * that the caller fills in.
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
    /// Lista dei tipi di erogazione possibili per gli eventi di un Ticket
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-LISTTIPIEROGAZIONEEVENTO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista dei tipi di erogazione possibili per gli eventi di un Ticket")]
    public class LISTTIPIEROGAZIONEEVENTO : SqlQueryBase
    {
        /// <summary>
        /// The parameter below has Direction set to Input, so only the ticket id is sent and
        /// nothing is read back into it after execution.
        /// </summary>
        public override string QueryText => @"U0VMRUNUIERJU1RJTkNUDQogIE1ETF9DUk1fRVZFUi4qDQogIA0KRlJPTQ0KICBNRExfQ1JNX0VWRVINCklOTkVSIEpPSU4NCiAgTURMX0NPTV9DVkVSIE9OIE1ETF9DT01fQ1ZFUi5JREVWRVJfX19VSUQgPSBNRExfQ1JNX0VWRVIuSURfX19fX19fUkdEICANCklOTkVSIEpPSU4NCiAgTURMX0NPTV9DVkFUIE9OIE1ETF9DT01fQ1ZBVC5JRF9fX19fX19SR0QgPSBNRExfQ09NX0NWRVIuSURDVkFUX19fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9DT01fQ1ZBUiBPTiBNRExfQ09NX0NWQVIuSURfX19fX19fUkdEID0gTURMX0NPTV9DVkFULklEQ1ZBUl9fX1VJRCAgDQpJTk5FUiBKT0lODQogIE1ETF9DUk1fVElDSyBPTiBNRExfQ1JNX1RJQ0suSURDT1NWQVJfVUlEID0gTURMX0NPTV9DVkFSLklEX19fX19fX1JHRCAgIA0KV0hFUkUNCiAgTURMX0NSTV9FVkVSLkFUVElWT19fX1NORyA9IDENCiAgQU5EDQogIE1ETF9DUk1fVElDSy5JRF9fX19fX19SR0QgPSBASURfVElDS0VU";

        //INPUT-OUTPUTS----------------------------------------------


        #region PARAMETERS

        [PartNumber("RN2396MD")]
        [ParameterBinding("Id Ticket")]
        public SqlParameter INPUT_ID_TICKET = new SqlParameter("@ID_TICKET", DBNull.Value) { Direction = ParameterDirection.Input };

        #endregion

	}
}
