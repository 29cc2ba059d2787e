/*
 * A CMS query class: QueryText returns a fixed string, and one input parameter holds the site id.
 * That parameter remains DBNull.Value until a caller sets it.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// The QueryBinding description calls this query a list of the paths of a website's resources.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTPERCORSIRISORSESITO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista dei percorsi delle risorse di un sito web")]
    public class LISTPERCORSIRISORSESITO : SqlQueryBase
{
    /// <summary>
    /// The getter returns the same literal every time.
    /// </summary>
    public override string QueryText { get {
        return
"U0VMRUNUIERJU1RJTkNUDQogIE1ETF9DTVNfUklTUi5QRVJDT1JTT19UWFgNCiAgDQpGUk9NICAgICAgICAgDQogIE1ETF9DTVNfUklTUg0KSU5ORVIgSk9JTg0KICBNRExfQ01TX1NJVFcgT04gTURMX0NNU19TSVRXLklEX19fX19fX1JHRCA9IE1ETF9DTVNfUklTUi5JRFNJVFdFQl9VSUQNCldIRVJFDQogIE1ETF9DTVNfU0lUVy5JRF9fX19fX19SR0QgPSBASURfU0lUTw0KT1JERVIgQlkNCiAgTURMX0NNU19SSVNSLlBFUkNPUlNPX1RYWA==";
                }
            }
[PartNumber("DN0396LD")]
[ParameterBinding("Id Sito web")]
public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
