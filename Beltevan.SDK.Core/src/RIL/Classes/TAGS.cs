/*
 * Maps the table MDL_RIL_TAGS to an entity with a name and a code, each carrying a string field
 * rule.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
	[ModelNumber("MSTMDL-PRJ-ERP-RIL-TAGS")]
	[TableBinding("MDL_RIL_TAGS")]
	public class TAGS : BoundEntity
	{
		[FieldBinding("NOME_____TXG", "Nome")]
		[FieldRuleString("TXG", true)]
		[PartNumber("XN1376AD")]
		public string NOME_TXG;


		/// <summary>
		/// Unlike the name, this rule gives explicit bounds of 0 and 50 rather than a type code
		/// such as TXG.
		/// </summary>
		[FieldBinding("CODICE___TXC", "Codice")]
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
