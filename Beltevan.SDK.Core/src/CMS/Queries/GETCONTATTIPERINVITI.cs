/*
 * Wraps one parameterized query as a SqlQueryBase subclass. The class attributes tag it with a
 * model code and a query label, and QueryText yields its fixed command literal. The single public
 * SqlParameter field holds the @IDGRUPPO value, which a caller assigns before the query runs.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    using System;
    using Beltevan.SDK.Core.Platform.Data;
    using System.Data;
    using System.Data.SqlClient;

    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETCONTATTIPERINVITI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona i contatti di un gruppo")]
    public class GETCONTATTIPERINVITI : SqlQueryBase
    {
        /// <summary>
        /// This read-only override returns the same constant literal on every read, so changing the
        /// query means replacing the whole string.
        /// </summary>
        public override string QueryText
        { 
            get
            {
                return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9TRUdfQ09OVC5JRF9fX19fX19SR0QNCkZST00NCiAgTURMX1NFR19DT05UDQpJTk5FUiBKT0lODQogIE1ETF9TRUdfQ05HUiBPTiBNRExfU0VHX0NPTlQuSURfX19fX19fUkdEID0gTURMX1NFR19DTkdSLkNPTlRJRF9fX1VJRA0KV0hFUkUNCiAgTURMX1NFR19DT05ULkRBVE9CTElPX0RUQyBJUyBOVUxMDQogIEFORA0KICBNRExfU0VHX0NPTlQuVElQT19fX19fVFhDID0gJ1AnDQogIEFORA0KICBNRExfU0VHX0NOR1IuR1JVUElEX19fVUlEID0gQElER1JVUFBP";
            }
        }

        [ParameterBinding("Id Gruppo")]
        [PartNumber("VN0396KD")]
        public SqlParameter INPUT_IDGRUPPO = new SqlParameter("@IDGRUPPO", DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
