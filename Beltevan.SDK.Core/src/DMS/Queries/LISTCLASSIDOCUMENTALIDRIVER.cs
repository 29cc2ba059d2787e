/*
 * Defines a parameterless query object. The class takes its execution behaviour from SqlQueryBase
 * and supplies only a constant QueryText, and its attributes tag it with a model number and a
 * binding label.
 */
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    /// <summary>
    /// The ModelNumber and QueryBinding attributes attach an identifier string and a label to this
    /// query. There are no parameter fields, so nothing has to be set on an instance before it is
    /// used.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-LISTCLASSIDOCUMENTALIDRIVER")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista classi documentali ordinate per nome")]
    public class LISTCLASSIDOCUMENTALIDRIVER : SqlQueryBase
    {
        public override string QueryText
        {
            // The getter returns one constant literal, so every instance and every read yield the
            // same string. Changing the query means replacing this literal.
            get { return @"U0VMRUNUDQogIFNZU19ETVNfQ0xEQy4qDQogIA0KRlJPTQ0KICBTWVNfRE1TX0NMREMNCldIRVJFDQogIFNZU19ETVNfQ0xEQy5DTERJU0lTVF9TTkcgPSAwDQogIEFORA0KICBTWVNfRE1TX0NMREMuQVRUSVZBX19fU05HID0gMQ0KT1JERVIgQlkNCiAgU1lTX0RNU19DTERDLk5PTUVfX19fX1RYRw=="; }
        }
    }
}
