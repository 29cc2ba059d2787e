/*
 * Provides only a fixed SQL command text and declares no parameter fields, so every execution runs
 * the same text with nothing to bind.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTCLASSIDOCUMENTALIDMS")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Lista delle classi documentali non di sistema ordinate per nome")]
	public class LISTCLASSIDOCUMENTALIDMS : SqlQueryBase {

		//#region ISqlQueryBase Members
		public override string QueryText {
			get
			{
				// The literal is returned on each read without change.
				return "U0VMRUNUDQogIFNZU19ETVNfQ0xEQy4qDQogIA0KRlJPTQ0KICBTWVNfRE1TX0NMREMNCldIRVJFDQogIFNZU19ETVNfQ0xEQy5DTERJU0lTVF9TTkcgPSAwDQpPUkRFUiBCWQ0KICBTWVNfRE1TX0NMREMuTk9NRV9fX19fVFhH";
			}
		}
		//#endregion
	} // class -  LISTCLASSIDOCUMENTALIDMS
} // ns
