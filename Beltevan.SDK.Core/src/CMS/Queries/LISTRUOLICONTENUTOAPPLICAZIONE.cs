/*
 * A CMS query class: QueryText returns a constant string, and one input parameter carries an
 * application type id. That parameter stays DBNull.Value until set.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// The QueryBinding description calls this query a list of roles by application type.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTRUOLICONTENUTOAPPLICAZIONE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista di Ruoli per Tipo di applicazione")]
    public class LISTRUOLICONTENUTOAPPLICAZIONE : SqlQueryBase
    {
        /// <summary>
        /// The same literal is returned on every get.
        /// </summary>
        public override string QueryText { get {
            return
"U0VMRUNUICANCiAgTURMX0NNU19UQVBSLioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfQ01TX1RBUFINCldIRVJFDQogIE1ETF9DTVNfVEFQUi5JRFRBUFBfX19VSUQgPSBASURfVElQT19BUFBMSUNBWklPTkU=";
                }
            }

[PartNumber("DN8396LD")]
[ParameterBinding("Id Tipo Applicazione")]
public SqlParameter INPUT_ID_TIPO_APPLICAZIONE = new SqlParameter("@ID_TIPO_APPLICAZIONE", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
