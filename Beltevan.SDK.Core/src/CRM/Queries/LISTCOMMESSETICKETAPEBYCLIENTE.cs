/*
 * Declares a parameterized SQL query as a SqlQueryBase subclass: the text comes from the QueryText
 * override, and the single input value travels in a public SqlParameter field. A caller sets that
 * field's Value before the query runs, because the initializer leaves it as DBNull.Value.
 * Attributes on the class and on the field carry identifiers and labels, and nothing in this class
 * reads them.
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
    /// Lista delle Commesse di un Cliente associabili ad un Ticket
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-LISTCOMMESSETICKETAPEBYCLIENTE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista delle Commesse di un Cliente associabili ad un Ticket")]
    public class LISTCOMMESSETICKETAPEBYCLIENTE : SqlQueryBase
    {
        /// <summary>
        /// The text is one fixed literal with no interpolation, so the client id is never spliced
        /// into it and reaches the server only through the named parameter; the same parameter name
        /// string is also used by LISTSUBCODIFICHETICKETCLIENTE under a different binding label.
        /// </summary>
        public override string QueryText => @"U0VMRUNUIERJU1RJTkNUDQogIE1ETF9DT01fQ09NTS4qDQoNCkZST00NCiAgTURMX0NPTV9DT01NDQpJTk5FUiBKT0lODQogIE1ETF9DT01fUFRBUiBPTiBNRExfQ09NX1BUQVIuSURfX19fX19fUkdEID0gTURMX0NPTV9DT01NLklEUElBVEFSX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfQ09NX0NWQVIgT04gTURMX0NPTV9DVkFSLklEUFRBUl9fX1VJRCA9IE1ETF9DT01fUFRBUi5JRF9fX19fX19SR0QgDQpJTk5FUiBKT0lODQogIE1ETF9DT01fQ1ZBVCBPTiBNRExfQ09NX0NWQVIuSURfX19fX19fUkdEID0gTURMX0NPTV9DVkFULklEQ1ZBUl9fX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfQ05UX0NVU1QgT04gTURMX0NOVF9DVVNULklEX19fX19fX1JHRCA9IE1ETF9DT01fQ09NTS5JRENMSUVOVF9VSUQgDQpXSEVSRQ0KICBNRExfQ09NX0NPTU0uREFUQUNISVVfRFRDIElTIE5VTEwNCiAgQU5EDQogIE1ETF9DTlRfQ1VTVC5JRF9fX19fX19SR0QgPSBASURfQ0xJRU5URV9DT05UQUJJTA==";

        //INPUT-OUTPUTS----------------------------------------------


        #region PARAMETERS

        [PartNumber("QN1396MD")]
        [ParameterBinding("Id cliente contabilità")]
        public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter("@ID_CLIENTE_CONTABIL", DBNull.Value) { Direction = ParameterDirection.Input };

        #endregion

	}
}
