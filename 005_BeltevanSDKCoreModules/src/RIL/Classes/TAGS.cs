using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
	/// <summary>
	/// A named tag with a code. Both fields are bound as primary key parts.
	/// </summary>
	[ModelNumber("MSTMDL-PRJ-ERP-RIL-TAGS")]
	[TableBinding(Name="MDL_RIL_TAGS")]
	public class TAGS : BoundEntity
	{
		[FieldBinding(Name="NOME_____TXG", Nullable=true, PrimaryKey=true, Description="Nome")]
		[FieldRuleString("TXG", true)]
		[PartNumber("XN1376AD")]
		public string NOME_TXG;


		[FieldBinding(Name="CODICE___TXC", Nullable=true, PrimaryKey=true, Description="Codice")]
		[FieldRuleString(0, 50, null, true)]
		[PartNumber("XN0376AD")]
		public string CODICE_TXC;


		//--------------------------------------------------------------------------------
		#region Constructor
		//--------------------------------------------------------------------------------
		public TAGS()
		{
		}
		#endregion
	}
}
