/*
 * Supplies a constant SQL statement and declares no SqlParameter fields, so it runs with no
 * arguments and every instance issues identical text.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    /// <summary>
    /// Restituisce l'elenco dei fascicoli con relativi documenti abbinati
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETCONSISTENZATITOLARIO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce l'elenco dei fascicoli con relativi documenti abbinati")]
    public class GETCONSISTENZATITOLARIO : SqlQueryBase
    {
        /// <summary>
        /// Because there are no parameters, any narrowing of the result has to happen in the caller
        /// on the returned rows or by editing this literal.
        /// </summary>
        public override string QueryText => @"U0VMRUNUDQpTWVNfRE1TX0ZBU0MuSURfX19fX19fUkdELA0KU1lTX0RNU19GQURPLlBPU0laSU9OX0lORw0KRlJPTQ0KU1lTX0RNU19GQVNDDQpJTk5FUiBKT0lODQpTWVNfRE1TX1RJVEwgT04gU1lTX0RNU19GQVNDLklEVElUT0xPX1VJRCA9IFNZU19ETVNfVElUTC5JRF9fX19fX19SR0QNCkxFRlQgT1VURVIgSk9JTg0KU1lTX0RNU19GQURPIE9OIFNZU19ETVNfRkFTQy5JRF9fX19fX19SR0QgPSBTWVNfRE1TX0ZBRE8uSURGQVNDSUNfVUlEDQpPUkRFUiBCWQ0KU1lTX0RNU19GQVNDLlBFUkNPUlNPX1RYRywNClNZU19ETVNfRkFTQy5OVU1FUk9fX19JTkcsDQpTWVNfRE1TX0ZBRE8uUE9TSVpJT05fSU5H";
    }
}
