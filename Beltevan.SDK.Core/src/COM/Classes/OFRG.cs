/*
 * Maps one offer revision row, owned by the revision in IDOFRV_UID, to the MDL_COM_OFRG table as a
 * bound entity with no logic of its own.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules;


namespace Beltevan.SDK.Core.Modules.COM.Classes
{
	/// <summary>
	/// An offer revision row: code, title, description, a number and a quantity, owned by an offer
	/// revision.
	/// </summary>
	[TableBinding("MDL_COM_OFRG", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-OFRG")]
	public class OFRG : BoundEntity
	{
		#region Fields
		/// <summary>
		/// The column name given in the binding, with its triple underscore, is what links this
		/// field to the table; each field below follows the same pattern.
		/// </summary>
		[FieldBinding("IDOFRV___UID", null, false, false, "Id Revisione Offerta")]
		[FieldRuleString("UID", true, null) ]
		[ParentBinding(typeof(OFRV)) ]
		[PartNumber("IN3376MD")]
		public string IDOFRV_UID;
		/// <summary>
		/// The code is limited to between 0 and 50 characters.
		/// </summary>
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, true, null) ]
		[PartNumber("IN4376MD")]
		public string CODICE_TXC;
		[FieldBinding("TITOLO___TXG", null, true, true, "Titolo")]
		[FieldRuleString("TXG", true, null) ]
		[PartNumber("JN9376MD")]
		public string TITOLO_TXG;
		[FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
		[FieldRuleString("TXX", false, null) ]
		[PartNumber("KN0376MD")]
		public string DESCRIZ_TXX;
		[FieldBinding("NUMERO___ING", null, true, true, "Numero")]
		[FieldRuleNumeric("ING", 0d) ]
		[PartNumber("KN1376MD")]
		public long NUMERO_ING;
		/// <summary>
		/// The rule allows values from -999999999999 to 999999999999, so negative quantities pass;
		/// the field starts at zero for a new row.
		/// </summary>
		[FieldBinding("QUANTITA_NMC", null, true, true, "Quantità")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0d) ]
		[PartNumber("IN6376MD")]
		public decimal QUANTITA_NMC = 0.000000M;
		#endregion
		
		#region Constructors & Destructors			
		#endregion
		
		#region Properties
		#endregion
		
		#region Methods
		#endregion Methods
	}
}
