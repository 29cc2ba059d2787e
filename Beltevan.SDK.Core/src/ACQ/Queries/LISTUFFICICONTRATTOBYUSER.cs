/*
 * Declares a query type that derives from SqlQueryBase and pairs a fixed query text with one
 * public input parameter field named @ID_USER. Callers can read both the text and the parameter
 * from the same instance.
 */
using System;
namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
    using Beltevan.SDK.Core.Platform.Data;
    
    /// <summary>
    /// Definizione della query : "TELNEREX-PRJ-ERP-ACQ-QRY-LISTUFFICICONTRATTOBYUSER"
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-LISTUFFICICONTRATTOBYUSER")]
    [Beltevan.SDK.Core.Platform.Data.QueryBinding(Beltevan.SDK.Core.Platform.Data.QueryBinding.QueryTypes.Query, "Seleziona gli Uffici di cui fa parte un Componente")]
	public class LISTUFFICICONTRATTOBYUSER 
        : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
    {
        /// <summary>
        /// Testo della query
        /// </summary>
        public override string QueryText 
        {
            get
            {
                // Returned unchanged on every read; the getter never reads INPUT_ID_USER, so the
                // parameter's value does not alter this string.
                return "U0VMRUNUDQogIFNZU19TRUNfVUZGQy5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBTWVNfU0VDX1VGRkMNCklOTkVSIEpPSU4NCiAgU1lTX1NFQ19VQ09NIE9OIFNZU19TRUNfVUNPTS5JRFVGRkNfX19VSUQgPSBTWVNfU0VDX1VGRkMuSURfX19fX19fUkdEDQpXSEVSRQ0KICBTWVNfU0VDX1VGRkMuQ05UQUxMQVJfU05HID0gMQ0KICBBTkQNCiAgU1lTX1NFQ19VQ09NLklEVVNFUl9fX1VJRCA9IEBJRF9VU0VS";
            }
        }

        /// <summary>
        /// @ID_USER : Parametro di input 
        /// </summary>
        [Beltevan.SDK.Core.Platform.Data.PartNumber("MN8396ID")]
        [Beltevan.SDK.Core.Platform.Data.ParameterBinding("Id User")]
        public System.Data.SqlClient.SqlParameter INPUT_ID_USER = new System.Data.SqlClient.SqlParameter("@ID_USER", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		public LISTUFFICICONTRATTOBYUSER()
        {
        }

    }
}
