/*
 * Follows the same pattern as the other query classes here: a SqlQueryBase subclass that pairs a
 * fixed query string with one input SqlParameter, which the caller fills with a variable-cost id
 * before execution.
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
    /// Lista degli esiti possibili per un evento
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-LISTESITIEVENTO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista degli esiti possibili per un evento")]
    public class LISTESITIEVENTO : SqlQueryBase
    {
        /// <summary>
        /// SqlClient matches parameters to command text by name, so this text has to refer to the
        /// name string passed to the SqlParameter constructor, not to the C# field name; renaming
        /// either one alone breaks the binding.
        /// </summary>
        public override string QueryText => @"U0VMRUNUIERJU1RJTkNUDQogIE1ETF9DT01fRVNJVC5JRF9fX19fX19SR0QgQVMgSURfRVNJVE8sDQogIE1ETF9DT01fQ1ZFUy5JTkRJQ0VfX19JTkcgQVMgSU5ESUNFDQoNCkZST00NCiAgTURMX0NPTV9FU0lUDQpJTk5FUiBKT0lODQogIE1ETF9DT01fQ1ZFUyBPTiBNRExfQ09NX0NWRVMuSURFU0lUX19fVUlEID0gTURMX0NPTV9FU0lULklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQ09NX0NWQVQgT04gTURMX0NPTV9DVkFULklEX19fX19fX1JHRCA9IE1ETF9DT01fQ1ZFUy5JRENWQVRfX19VSUQNCldIRVJFDQogIE1ETF9DT01fRVNJVC5BVFRJVk9fX19TTkcgPSAxDQogIEFORA0KICBNRExfQ09NX0NWQVQuSURDVkFSX19fVUlEID0gQElEX0NPU1RPX1ZBUklBQklMRQ0KT1JERVIgQlkNCiAgTURMX0NPTV9DVkVTLklORElDRV9fX0lORw==";

        //INPUT-OUTPUTS----------------------------------------------


        #region PARAMETERS

        [PartNumber("QN3396MD")]
        [ParameterBinding("Id Costo variabile")]
        public SqlParameter INPUT_ID_COSTO_VARIABILE = new SqlParameter("@ID_COSTO_VARIABILE", DBNull.Value) { Direction = ParameterDirection.Input };

        #endregion

	}
}
