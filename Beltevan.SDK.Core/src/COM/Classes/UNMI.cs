/*
 * Maps the MDL_COM_UNMI table to a BoundEntity with two fields, a record date and a name, and no
 * overrides. The table binding passes three extra flags that the other entity classes here leave
 * out.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;





using System;
using System.Data.SqlClient;
using System.Drawing.Printing;


namespace Beltevan.SDK.Core.Modules.COM.Classes {
	[TableBinding("MDL_COM_UNMI", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-UNMI")]
	public class UNMI :
		BoundEntity {

		/// <summary>
		/// Nullable on the CLR side, so it stays null until loaded, while its binding names
		/// GETDATE() as the database-side default.
		/// </summary>
		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
		[FieldRuleDate("DTR", true, 0)]
		[PartNumber("LN9366BD")]
		public DateTime?		REGDATA_DTR;

		[FieldBinding("NOME_____TXG", null, false, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("MN0366BD")]
		public string			NOME_TXG;
	}
}
