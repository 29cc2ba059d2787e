/*
 * Maps the MDL_COM_TFIX table to a BoundEntity with three bound fields and no custom behaviour, so
 * loading and saving come entirely from BoundEntity and the attributes shown.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;





using System;
using System.Data.SqlClient;
using System.Drawing.Printing;


namespace Beltevan.SDK.Core.Modules.COM.Classes {
	[TableBinding("MDL_COM_TFIX")]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-TFIX")]
	public class TFIX :
		BoundEntity {

		/// <summary>
		/// The binding carries the SQL Server expression GETDATE() as its default, while the CLR
		/// field is nullable and starts as null until a value is loaded or set.
		/// </summary>
		[FieldBinding("CREAZREC_DTR", "GETDATE()", false, false)]
		[FieldRuleDate("DTR", true, 0)]
		[PartNumber("WN4356VD")]
		public DateTime?		CREAZREC_DTR;

		[FieldBinding("NOME_____TXG", "", false, false)]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("WN5356VD")]
		public string			NOME_TXG;

		/// <summary>
		/// A non-nullable long, so an unset value is 0 rather than null, matching the 0 given to
		/// its numeric rule.
		/// </summary>
		[FieldBinding("INTERMEN_ING", "", true, true)]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("WN6356VD")]
		public long				INTERMEN_ING;
	}
}
