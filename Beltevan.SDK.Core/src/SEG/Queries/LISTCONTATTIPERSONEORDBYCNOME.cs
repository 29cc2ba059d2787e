/*
 * A query class derived from SqlQueryBase with no input parameters; its QueryText override returns
 * one fixed string, so each instance yields an identical statement and needs no setup.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-LISTCONTATTIPERSONEORDBYCNOME")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona Contatti di tipo Persona ordinandoli per Cognome e Nome")]

    public class LISTCONTATTIPERSONEORDBYCNOME : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {

                // The getter returns this constant unchanged on each call.
                return "U0VMRUNUICANCiAgTURMX1NFR19DT05ULioNCg0KRlJPTQ0KICBNRExfU0VHX0NPTlQNCldIRVJFDQogIE1ETF9TRUdfQ09OVC5EQVRPQkxJT19EVEMgSVMgTlVMTA0KICBBTkQNCiAgTURMX1NFR19DT05ULlRJUE9fX19fX1RYQyA9ICdQJw0KT1JERVIgQlkNCiAgTURMX1NFR19DT05ULlBFUlNDT0dOX0NPRywNCiAgTURMX1NFR19DT05ULlBFUlNOT01FX05PTQ==";
            }
        }
    }
}
