/*
 * Describes one typed, dated MDL_CNT_DPON record tied to a TION type and a contact, with a
 * surcharge held both as a percentage and as a fixed amount. GetSummary reads the TION type to
 * build a one-line description. OnBeforeDelete removes dependent ONER rows in the caller's
 * transaction before the base delete hook runs.
 */
using System;
using Beltevan.SDK.Core.Modules;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
	/// <summary>
	/// Header of an Other Expense Document, typed by its nature (Other Expense Type, TION) 
	/// and linked to a contact. Its Other Expense lines (ONER) are deleted together with it.
	/// </summary>
	[TableBinding("MDL_CNT_DPON")]
	[ModelNumber("MSTMDL-PRJ-ERP-CNT-DPON")]
	public class DPON : BoundEntity
	{
		#region FieldsDefinition

		[FieldBinding("IDTIPO___UID", null, true, true, "Tipo")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TION))]
		[PartNumber("GN0356XD")]
		public string IDTIPO_UID;

		[FieldBinding("IDCONT___UID", null, true, true, "Id Contatto")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CONT))]
		[PartNumber("SN9376LD")]
		public string IDCONT_UID;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("FN7356XD")]
		public string NOME_TXG;

		[FieldBinding("DATA_____DTC", null, true, true, "Data Inizio")]
		[FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
		[PartNumber("FN8356XD")]
		public DateTime? DATA_DTC;
		
		[FieldBinding("IDDOCUME_FLG", null, true, true, "Documento")]
		[FieldRuleString("FLG", false, null)]
		[PartNumber("FN9356XD")]
		public string IDDOCUME_FLG;

		[FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine")]
		[FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
		[PartNumber("SN8376LD")]
		public DateTime? DATAFINE_DTC;

		[FieldBinding("PERCEMAG_ALI", null, true, true, "Percentuale di Maggiorazione sugli Oneri")]
		[FieldRuleNumeric("ALI", 0)]
		[PartNumber("ON5376LD")]
		public decimal PERCEMAG_ALI = (decimal)0.000000;

		[FieldBinding("IMPORMAG_IMP", null, true, true, "Importo fisso di Maggiorazione sugli Oneri")]
		[FieldRuleNumeric("IMP", 0)]
		[PartNumber("ON6376LD")]
		public decimal IMPORMAG_IMP = (decimal)0.000000;

		#endregion

		/// <summary>
		/// Builds 'NOME_TXG (Tipo: type name del short date)', reading the type by IDTIPO_UID; a
		/// failed read or a null DATA_DTC gives a null summary and false.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = "";

				TION theOnerType = new TION();
				theOnerType.ID_RGD = IDTIPO_UID;
				if (!theOnerType.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				theSummaryText += NOME_TXG;
				theSummaryText += " (Tipo: " + theOnerType.NOME_TXG + " del " + DATA_DTC.Value.ToShortDateString() +")"; 
				
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex); theSummaryText = null; return false;
			}
		}
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				ONER theRecord = new ONER();
				// ONER rows are matched by their IDDOCPRE_UID column pointing at this record; if
				// that delete fails, the base hook is not reached and the delete of this record is
				// refused.
				if (!theRecord.Delete(theSqlTransaction, new Beltevan.SDK.Core.Platform.Data.BoundEntity.ParentReference(this, "IDDOCPRE_UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch(Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex); return false;
			}
		}	}
}
