using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-VERIFICACONTATTOINGRUPPO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona la relazione tra Contatto e Gruppo")]
    public class VERIFICACONTATTOINGRUPPO : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {

                return "U0VMRUNUDQogIE1ETF9TRUdfQ05HUi5JRF9fX19fX19SR0QNCkZST00gIA0KICBNRExfU0VHX0NOR1INCldIRVJFICANCiAgTURMX1NFR19DTkdSLkNPTlRJRF9fX1VJRCA9IEBJRF9DT05UQVRUTw0KICBBTkQNCiAgTURMX1NFR19DTkdSLkdSVVBJRF9fX1VJRCA9IEBJRF9HUlVQUE8=";
            }
        }
        [PartNumber("LN6396JD")]
        [ParameterBinding("Id Contatto")]
        public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
        [PartNumber("LN7396JD")]
        [ParameterBinding("Id Gruppo")]
        public SqlParameter INPUT_ID_GRUPPO = new SqlParameter("@ID_GRUPPO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
