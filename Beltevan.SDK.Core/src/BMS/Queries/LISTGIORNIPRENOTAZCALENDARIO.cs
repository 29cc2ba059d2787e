/*
 * Query class for SqlQueryBase whose SQL comes from the QueryText property as one fixed literal.
 * It takes three input parameters, a sede id and two dates, that a caller fills in before the
 * query runs. The parameter names and the description match LISTPRENOTAZIONICALENDARIO, but the
 * query text differs.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data;

namespace Beltevan.SDK.Core.Modules.BMS.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona una lista di prenotazioni per una sede tra due date")]
    [ModelNumber("TELNEREX-PRJ-ERP-BMS-QRY-LISTGIORNIPRENOTAZCALENDARIO")]
    public class LISTGIORNIPRENOTAZCALENDARIO : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                // The literal is not plain SQL text, so any change must replace the whole string
                // in the same form.
                return "U0VMRUNUIERJU1RJTkNUDQogIENPTlZFUlQoZGF0ZSwgTURMX0JNU19CT09LLkRBVEFJTklaX0RUQykgQVMgREFUQQ0KRlJPTQ0KICBNRExfQk1TX0JPT0sNCldIRVJFDQogIE1ETF9CTVNfQk9PSy5JRFNFREVfX19VSUQgPSBASURfU0VERQ0KICBBTkQNCiAgTURMX0JNU19CT09LLkRBVEFJTklaX0RUQyBCRVRXRUVOIEBEQVRBSU5JWklPIEFORCBAREFUQUZJTkUNCk9SREVSIEJZDQogIERBVEE=";
            }
        }


		/// <summary>
		/// Until a caller sets Value, the parameter holds DBNull.Value. Being an instance field,
		/// each query object gets its own SqlParameter.
		/// </summary>
		[PartNumber("JN6396KD")]
        [ParameterBinding("Id Sede")]
        public SqlParameter INPUT_ID_SEDE = new SqlParameter("@ID_SEDE", System.DBNull.Value)
        { 
            Direction = ParameterDirection.Input 
        };

		[PartNumber("JN7396KD")]
        [ParameterBinding("Data inizio")]
        public SqlParameter INPUT_DATAINIZIO = new SqlParameter("@DATAINIZIO", System.DBNull.Value)
        { 
            Direction = ParameterDirection.Input 
        };

		[PartNumber("JN8396KD")]
        [ParameterBinding("Data fine")]
        public SqlParameter INPUT_DATAFINE = new SqlParameter("@DATAFINE", System.DBNull.Value)
        { 
            Direction = ParameterDirection.Input 
        };

        public LISTGIORNIPRENOTAZCALENDARIO()
        {
        }
    }
}
