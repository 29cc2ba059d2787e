/*
 * Declares a query model class for SqlQueryBase that declares no SqlParameter fields, so its fixed
 * text runs with no caller input and it needs no System.Data.SqlClient import.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.Common;

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
   [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETTIPOPAGAMENTOPREDEFINITO")]
   [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona il Tipo di pagamento predefinito")]
   public class GETTIPOPAGAMENTOPREDEFINITO : SqlQueryBase
   {
      public override string QueryText => "U0VMRUNUICANCiAgTURMX0NOVF9UUEFHLklEX19fX19fX1JHRA0KDQpGUk9NICAgICAgICAgDQogIE1ETF9DTlRfVFBBRw0KV0hFUkUNCiAgTURMX0NOVF9UUEFHLlBSRURFRklOX1NORyA9IDE=";

   }
}
