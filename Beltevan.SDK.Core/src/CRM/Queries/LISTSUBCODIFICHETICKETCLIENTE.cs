/*
 * A query class with two inputs rather than one: a client id and a code. Each is a separate input
 * SqlParameter field that a caller sets before running the query, and both start as DBNull.Value.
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
    /// Lista Subcodifiche di un codice per un Cliente
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-LISTSUBCODIFICHETICKETCLIENTE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista Subcodifiche di un codice per un Cliente")]
    public class LISTSUBCODIFICHETICKETCLIENTE : SqlQueryBase
    {
        /// <summary>
        /// Neither parameter sets a SqlDbType, so SqlClient infers the type from whatever Value the
        /// caller assigns. The order in which the fields are declared does not affect binding,
        /// which is by name.
        /// </summary>
        public override string QueryText => @"U0VMRUNUDQogIE1ETF9DUk1fU0NESS4qDQoNCkZST00NCiAgTURMX0NSTV9TQ0RJDQpJTk5FUiBKT0lODQogIE1ETF9DUk1fQ0RJVCBPTiBNRExfQ1JNX0NESVQuSURfX19fX19fUkdEID0gTURMX0NSTV9TQ0RJLklEQ09ESUZJX1VJRA0KV0hFUkUNCiAgTURMX0NSTV9DRElULkNPRElDRV9fX1RYRyA9IEBDT0RJQ0UNCiAgQU5EDQogIE1ETF9DUk1fQ0RJVC5JRENMSUNOVF9VSUQgPSBASURfQ0xJRU5URV9DT05UQUJJTA0KICBBTkQNCiAgTURMX0NSTV9TQ0RJLkNISVVTQV9fX1NORyA9IDA=";

        //INPUT-OUTPUTS----------------------------------------------


        #region PARAMETERS

        [PartNumber("QN9396MD")]
        [ParameterBinding("Id Cliente")]
        public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter("@ID_CLIENTE_CONTABIL", DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Leaving Value as DBNull.Value sends SQL NULL for the code, whereas assigning C# null
        /// makes SqlClient treat the parameter as not supplied, which it reports as a missing
        /// parameter.
        /// </summary>
        [PartNumber("RN0396MD")]
        [ParameterBinding("Codice")]
        public SqlParameter INPUT_CODICE = new SqlParameter("@CODICE", DBNull.Value) { Direction = ParameterDirection.Input };

        #endregion

	}
}
