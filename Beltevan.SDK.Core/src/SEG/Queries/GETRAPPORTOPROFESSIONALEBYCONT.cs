/*
 * Declares a query class with two input parameters, @ID_AZIENDA and @ID_PRIVATO, which a caller
 * fills in before running it.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    /// <summary>
    /// Looks up the relation between one company and one private contact. Both ids are required,
    /// and each defaults to NULL when unset.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETRAPPORTOPROFESSIONALEBYCONT")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona un rapporto di lavoro tra un'Azienda ed un Dipendente")]
    public class GETRAPPORTOPROFESSIONALEBYCONT : SqlQueryBase
    {
        /// <summary>
        /// This text must stay in step with the two parameter names below, because SqlClient binds
        /// parameters by name.
        /// </summary>
        public override string QueryText =>
            "U0VMRUNUDQogIE1ETF9TRUdfUkFQUC5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfU0VHX1JBUFANCldIRVJFDQogIE1ETF9TRUdfUkFQUC5JREFaSUVORF9VSUQgPSBASURfQVpJRU5EQQ0KICBBTkQNCiAgTURMX1NFR19SQVBQLklEUFJJVkFUX1VJRCA9IEBJRF9QUklWQVRP";
        /// <summary>
        /// A caller sets Value on this field's object, and its parameter name is fixed when the
        /// object is constructed.
        /// </summary>
        [ParameterBinding("Id Contatto Azienda")]
        [PartNumber("FN4396JD")]
        public SqlParameter INPUT_ID_AZIENDA = new SqlParameter("@ID_AZIENDA", DBNull.Value) { Direction = ParameterDirection.Input };
        /// <summary>
        /// Direction is Input, so nothing is read back into this parameter after the query runs.
        /// </summary>
        [ParameterBinding("Id Contatto Privato")]
        [PartNumber("FN5396JD")]
        public SqlParameter INPUT_ID_PRIVATO = new SqlParameter("@ID_PRIVATO", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
