using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.EML.Classes
{
	/// <summary>
	/// SELI
	/// </summary>
	[TableBinding("MDL_EML_SELI", false, true)]
	[ModelNumber("MSTMDL-PRJ-ERP-EML-SELI")]
	public class SELI : BoundEntity
	{

		/// <summary>
		/// Gets or sets the idlista___UID.
		/// </summary>
		/// <value>The idlista___UID.</value>
		[FieldBinding(@"IDLISTA__UID", null, false, false, @"Id Lista")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(LIST))]
		[PartNumber("GN4366MD")]
		public string		IDLISTA_UID;


		/// <summary>
		/// Gets or sets the idsess___UID.
		/// </summary>
		/// <value>The idsess___UID.</value>
		[FieldBinding(@"IDSESS___UID", null, false, false, @"Id Sessione di Invii")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(SESS))]
		[PartNumber("GN5366MD")]
		public string		IDSESS_UID;


		/// <summary>
		/// Gets or sets the regdata_ DTR.
		/// </summary>
		/// <value>The regdata_ DTR.</value>
		[FieldBinding(@"REGDATA__DTR", @"GETDATE()", false, false, @"Data Creazione Record")]
		[FieldRuleDate(@"DTR", true, 0)]
		[PartNumber("GN3366MD")]
		public DateTime?		REGDATA_DTR;

		
	}
}
