/*
 * Declares a query type by deriving from SqlQueryBase and marking it with a model-number attribute
 * and a description attribute. Its only behaviour is handing back a fixed query text, and its
 * constructor does nothing.
 */
namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
    using Beltevan.SDK.Core.Platform.Data;

    /// <summary>
    /// Definizione della query : "TELNEREX-PRJ-ERP-ACQ-QRY-LISTLUOGHICONSEGNAATTIVI"
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-LISTLUOGHICONSEGNAATTIVI")]
    [Beltevan.SDK.Core.Platform.Data.QueryBinding(Beltevan.SDK.Core.Platform.Data.QueryBinding.QueryTypes.Query, "Seleziona i Luoghi di consegna attivi")]
    public class LISTLUOGHICONSEGNAATTIVI 
        : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
    {
        /// <summary>
        /// Testo della query
        /// </summary>
        public override string QueryText 
        {
            get
            {
                // The same constant is returned on every read, exactly as stored; this getter
                // neither builds nor transforms it.
                return "U0VMRUNUDQogIE1ETF9BQ1FfQ0xVTy4qDQoNCkZST00NCiAgTURMX0FDUV9DTFVPDQpXSEVSRQ0KICBNRExfQUNRX0NMVU8uQVRUSVZPX19fU05HID0gMQ0KT1JERVIgQlkNCiAgTURMX0FDUV9DTFVPLk5PTUVfX19fX1RYRw==";
            }
        }

        /// <summary>
        /// LISTLUOGHICONSEGNAATTIVI : Seleziona i Luoghi di consegna attivi
        /// </summary>
		public LISTLUOGHICONSEGNAATTIVI()
        {
        }

    }
}
