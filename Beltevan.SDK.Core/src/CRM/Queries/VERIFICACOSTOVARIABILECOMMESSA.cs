/*
 * Defines a query class derived from SqlQueryBase. It supplies a fixed encoded query text through
 * an overridden property and exposes two public input SqlParameter fields, @ID_COMMESSA and
 * @ID_COSTOVARIABILE. Both fields start as DBNull and keep that value until a caller assigns one.
 * The attributes attach identifiers and descriptions to the class and its parameters.
 */
namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
    using Beltevan.SDK.Core.Platform.Data;

    /// <summary>
    /// Verifica del legame tra una Commessa ed un Costo variabile
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-VERIFICACOSTOVARIABILECOMMESSA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica del legame tra una Commessa ed un Costo variabile")]
    public class VERIFICACOSTOVARIABILECOMMESSA : SqlQueryBase
    {
        /// <summary>
        /// Query text
        /// </summary>
        public override string QueryText
        {
            // The getter builds nothing at run time: every read returns the same literal, so
            // changing the query means replacing the whole string.
            get
            {
                // The literal is in Base64 form rather than plain text, so any edit means
                // re-encoding the complete value, and the parameter names declared below must stay
                // in step with whatever the text references.
                return "U0VMRUNUDQogMQ0KRlJPTQ0KICBNRExfQ09NX0NWQVINCklOTkVSIEpPSU4NCiAgTURMX0NPTV9DVkFUIE9OIE1ETF9DT01fQ1ZBUi5JRF9fX19fX19SR0QgPSBNRExfQ09NX0NWQVQuSURDVkFSX19fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9DT01fUFRBUiBPTiBNRExfQ09NX1BUQVIuSURfX19fX19fUkdEID0gTURMX0NPTV9DVkFSLklEUFRBUl9fX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfQ09NX0NPTU0gT04gTURMX0NPTV9DT01NLklEUElBVEFSX1VJRCA9IE1ETF9DT01fUFRBUi5JRF9fX19fX19SR0QNCldIRVJFDQogIE1ETF9DT01fQ09NTS5JRF9fX19fX19SR0QgPSBASURfQ09NTUVTU0ENCiAgQU5EDQogIE1ETF9DT01fQ1ZBUi5JRF9fX19fX19SR0QgPSBASURfQ09TVE9WQVJJQUJJTEU=";
            }
        }
        /// <summary>
        /// Id Commessa
        /// </summary>
        [PartNumber("RN6396MD")]
        [ParameterBinding("Id Commessa")]
        public System.Data.SqlClient.SqlParameter INPUT_ID_COMMESSA = new System.Data.SqlClient.SqlParameter("@ID_COMMESSA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        /// <summary>
        /// Id Costo variabile
        /// </summary>
        [PartNumber("RN7396MD")]
        [ParameterBinding("Id Costo variabile")]
        public System.Data.SqlClient.SqlParameter INPUT_ID_COSTOVARIABILE = new System.Data.SqlClient.SqlParameter("@ID_COSTOVARIABILE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
