using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
namespace Beltevan.SDK.Core.Modules.GES.Classes
{
	/// <summary>
	/// Classe di gestione dell'entita' Centro di Costo Ufficio.
	/// </summary>
	[TableBinding("MDL_GES_CCUF", false, true, false), ModelNumber("MSTMDL-PRJ-ERP-GES-CCUF")]
	public class CCUF : BoundEntity
	{
		#region Properties

		/// <summary>
		/// Centro di Costo associato.
		/// </summary>
		[FieldBinding("IDCNCO___UID", null,false,true,"Id Centro di Costo"),FieldRuleString("UID",true,null),ParentBinding(typeof(CNCO)),PartNumber("ZN5376MD")] 
		public string IDCNCO_UID=null;

		/// <summary>
		/// Ufficio Security associato.
		/// </summary>
		[FieldBinding("IDUFFC___UID", null,false,true,"Id Ufficio Security"),FieldRuleString("UID",true,null),ParentBinding(typeof(UFFC)),PartNumber("ZN6376MD")] 
		public string IDUFFC_UID=null;

		/// <summary>
		/// Percentuale di Utilizzo dell'Importo del CDC per il calcolo del costo dell'Ufficio.
		/// </summary>
		[FieldBinding("PERCENT__ALI", null,true,true,"Percentuale"),FieldRuleNumeric("ALI",0),PartNumber("ZN4376MD")] 
		public decimal PERCENT_ALI = 0.000000M;
		/// <summary>
		/// Data di Fine.
		/// </summary>
		[FieldBinding("DATAFINE_DTC", null,true,true,"Data di Fine"),FieldRuleDate(),PartNumber("ZN2376MD")] 
		public System.DateTime? DATAFINE_DTC = null;
		/// <summary>
		/// Data di Inizio.
		/// </summary>
		[FieldBinding("DATAINIZ_DTC", null,true,true,"Data di Inizio"),FieldRuleDate(),PartNumber("ZN3376MD")] 
		public System.DateTime? DATAINIZ_DTC = null;
		#endregion
		#region Methods
		/// <summary>
		/// Office and cost centre links must not have intersecting validity ranges for the same
		/// office and cost centre pair.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Controlla l'intersezione tra date per lo stesso ufficio/cdc.
				List<String> vKeys = new List<string>(); vKeys.Add("IDUFFC___UID"); vKeys.Add("IDCNCO___UID");
				// CheckOverlapping receives no transaction, so it does not see uncommitted rows
				// from the caller's transaction.
				if (CheckOverlapping("DATAINIZ_DTC", "DATAFINE_DTC", vKeys, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception Ex) { theErrorMessage = new ErrorMessage(Ex); return false; }
		}
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Controlla l'intersezione tra date per lo stesso ufficio/cdc.
				List<String> vKeys = new List<string>(); vKeys.Add("IDUFFC___UID"); vKeys.Add("IDCNCO___UID");
				// The same check runs on update, because changing a date or a key can create an
				// overlap on an existing link.
				if (CheckOverlapping("DATAINIZ_DTC", "DATAFINE_DTC", vKeys, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception Ex) { theErrorMessage = new ErrorMessage(Ex); return false; }
		}
		#endregion
	}
}
