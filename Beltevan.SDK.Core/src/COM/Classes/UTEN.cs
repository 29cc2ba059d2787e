/*
 * Maps the MDL_COM_UTEN table to a BoundEntity with five bound fields and no custom behaviour. Its
 * one link to another entity is IDMERCAT_UID, declared through a ParentBinding to MERC, while the
 * other fields hold a registration date, a default discount, a name and a terms text.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;





using System;
using System.Data.SqlClient;
using System.Drawing.Printing;


namespace Beltevan.SDK.Core.Modules.COM.Classes {
	[TableBinding("MDL_COM_UTEN")]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-UTEN")]
	public class UTEN :
		BoundEntity {

		/// <summary>
		/// Stored as a string identifier and tied to MERC by ParentBinding; its string rule passes
		/// true, as NOME_TXG does.
		/// </summary>
		[FieldBinding("IDMERCAT_UID", null, false, true, "Id Mercato")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(MERC))]
		[PartNumber("AN6366CD")]
		public string IDMERCAT_UID;

		[FieldBinding("REGDATE__DTR", "GETDATE()", false, false, "Data registrazione")]
		[FieldRuleDate("DTR", true, 0)]
		[PartNumber("BN8366CD")]
		public DateTime? REGDATE_DTR;

		/// <summary>
		/// A non-nullable decimal, so an unset discount is 0m rather than null, matching the 0 in
		/// its numeric rule.
		/// </summary>
		[FieldBinding("SCONTO___ALI", null, true, true, "Sconto predefinito")]
		[FieldRuleNumeric("ALI", 0d)]
		[PartNumber("AN5366CD")]
		public decimal SCONTO_ALI;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("AN4366CD")]
		public string NOME_TXG;

		[FieldBinding("TERMS____TXX", null, true, true, "Termini")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("WN5366GD")]
		public string TERMS_TXX;
	}
}
