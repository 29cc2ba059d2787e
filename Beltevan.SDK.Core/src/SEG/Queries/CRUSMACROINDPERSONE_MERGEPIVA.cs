/*
 * Supplies a query definition to SqlQueryBase by overriding QueryText with one fixed string
 * literal. The class declares no parameter fields, so nothing is bound per call and every instance
 * yields the same text.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Queries {
	/// <summary >
	/// <para xml:lang="it">
	/// Seleziona i Contatti di tipo Persona che hanno la stessa Partita Iva
	/// </para >
	/// </summary >
	[ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-CRUSMACROINDPERSONE_MERGEPIVA"), QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona i Contatti di tipo Persona che hanno la stessa Partita Iva")]
	public class CRUSMACROINDPERSONE_MERGEPIVA : SqlQueryBase {
		/// <summary>
		/// The getter builds nothing at run time. It returns the same constant on every call, so
		/// the text changes only by editing the literal below.
		/// </summary>
		public override string QueryText {
			get {
				return "U0VMRUNUIA0KICBNRExfU0VHX0NPTlQuSURfX19fX19fUkdEDQpGUk9NDQogIE1ETF9TRUdfQ09OVA0KSU5ORVIgSk9JTiAoDQoJU0VMRUNUIA0KCSAgTURMX1NFR19DT05ULklWQVBBUlRfX0lWQQ0KDQoJRlJPTSANCgkgIE1ETF9TRUdfQ09OVA0KCVdIRVJFDQoJICBNRExfU0VHX0NPTlQuREFUT0JMSU9fRFRDIElTIE5VTEwNCgkgIEFORA0KCSAgTURMX1NFR19DT05ULlRJUE9fX19fX1RYQyA9ICdQJw0KCSAgQU5EDQoJICBOT1QgTURMX1NFR19DT05ULklWQVBBUlRfX0lWQSBJUyBOVUxMDQoJR1JPVVAgQlkNCgkgIE1ETF9TRUdfQ09OVC5JVkFQQVJUX19JVkENCglIQVZJTkcgQ09VTlQoMSkgPiAxDQogIClTVUIxIE9OIFNVQjEuSVZBUEFSVF9fSVZBID0gTURMX1NFR19DT05ULklWQVBBUlRfX0lWQQ0KV0hFUkUNCglNRExfU0VHX0NPTlQuREFUT0JMSU9fRFRDIElTIE5VTEwNCglBTkQNCglNRExfU0VHX0NPTlQuVElQT19fX19fVFhDID0gJ1AnDQoJQU5EDQoJTk9UIE1ETF9TRUdfQ09OVC5JVkFQQVJUX19JVkEgSVMgTlVMTA==";
			}
		}
	}
}
