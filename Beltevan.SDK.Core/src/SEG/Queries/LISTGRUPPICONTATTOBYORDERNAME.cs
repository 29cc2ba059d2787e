/*
 * A parameterless query class derived from SqlQueryBase whose QueryText override returns a fixed
 * string, so every instance gives the same statement.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-LISTGRUPPICONTATTOBYORDERNAME")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce una lista di Gruppi di contatti ordinati per nome")]

    public class LISTGRUPPICONTATTOBYORDERNAME : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {

                // The constant is returned unchanged on every call.
                return "U0VMRUNUICANCiAgTURMX1NFR19HUlVQLklEX19fX19fX1JHRCwNCiAgTURMX1NFR19HUlVQLk5PTUVfX19fX1RYRw0KDQpGUk9NDQogIE1ETF9TRUdfR1JVUA0KT1JERVIgQlkNCiAgTURMX1NFR19HUlVQLk5PTUVfX19fX1RYRw==";
            }
        }
    }
}
