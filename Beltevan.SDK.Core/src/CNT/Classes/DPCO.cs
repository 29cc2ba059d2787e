/*
 * Guards the running total of cost-center percentages under one DPVC rule. Before a create or
 * update, both hooks reject a single value over 100, read the parent DPVC, load every DPCO row
 * that references it through IDDPVC___UID and add their percentages to this one. A sum over 100 is
 * refused with the excess in the message. The update hook skips this record's own stored row, so
 * its old value is not counted alongside the new one. Any exception, including a failed read,
 * becomes an ErrorMessage and a false result.
 */
using System;
using Beltevan.SDK.Core.Modules;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.GES.Classes;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
	/// <summary>
	/// Share (percentage) of a Cost Center in a rule attributing an Other Expense Document to a Cost Item (DPVC).
	/// The shares of the same rule cannot exceed 100 in total.
	/// </summary>
	[TableBinding("MDL_CNT_DPCO")]
	[ModelNumber("MSTMDL-PRJ-ERP-CNT-DPCO")]
	[UniqueConstraint("NN5376LD", "Voce di Costo - Centro di Costo")]
	public class DPCO : BoundEntity
	{
		#region FieldsDefinition

		/// <summary>
		/// Together with IDDPVC_UID it forms unique constraint NN5376LD, so a cost center can
		/// appear only once per rule.
		/// </summary>
		[FieldBinding("IDCNCO___UID", null, false, true, "Id Centro di Costo")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CNCO))]
		[FieldUniqueConstraint("NN5376LD")]
		[PartNumber("GN3376LD")]
		public string IDCNCO_UID;

		[FieldBinding("IDDPVC___UID", null, false, false, "Id Regola attribuzione Documento Altro Onere a Voce di Costo")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(DPVC))]
		[FieldUniqueConstraint("NN5376LD")]
		[PartNumber("NN4376LD")]
		public string IDDPVC_UID;

		[FieldBinding("PERCENT__ALI", null, true, true, "Percentuale")]
		[FieldRuleNumeric("ALI", 0)]
		[PartNumber("GN0376LD")]
		public decimal PERCENT_ALI = (decimal)0.000000;

		#endregion

		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (PERCENT_ALI > 100)
				{
					theErrorMessage = new ErrorMessage("Il campo 'Percentuale' non può essere maggiore di 100.");
					return false;
				}

				DPVC theDPVC = new DPVC();
				theDPVC.ID_RGD = IDDPVC_UID;
				// Reading the parent DPVC first makes a missing or unreadable rule abort the
				// create with that error; the loaded instance then serves as the parent for the
				// child query.
				if (!theDPVC.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				DataTable theDataTable = new DataTable();
				DPCO dpcoObj = new DPCO();
				if (!dpcoObj.Read(new BoundEntity.ParentReference(theDPVC, "IDDPVC___UID"), theDataTable, theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				decimal PercentualeTotale = PERCENT_ALI;
				// Every stored share of the rule is added to the new one; for example, stored 60
				// and 30 plus a new 20 give 110, refused as exceeding by 10, while a total of
				// exactly 100 passes.
				foreach (DataRow theRowDpco in theDataTable.Rows)
				{
					dpcoObj = new DPCO();
					dpcoObj.LoadFromDataRow(theRowDpco);
					PercentualeTotale += dpcoObj.PERCENT_ALI;
				}
				if (PercentualeTotale > 100)
				{
					string exceedMessage = (PercentualeTotale - 100).ToString();
					theErrorMessage = new ErrorMessage("Il campo 'Percentuale' eccede di " + exceedMessage + " il valore Totale previsto.");
					return false;
				}

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex); return false;
			}
		}

		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (PERCENT_ALI > 100)
				{
					theErrorMessage = new ErrorMessage("Il campo 'Percentuale' non può essere maggiore di 100.");
					return false;
				}

				DPVC theDPVC = new DPVC();
				theDPVC.ID_RGD = IDDPVC_UID;
				if (!theDPVC.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				DataTable theDataTable = new DataTable();
				DPCO dpcoObj = new DPCO();
				if (!dpcoObj.Read(new BoundEntity.ParentReference(theDPVC, "IDDPVC___UID"), theDataTable, theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				decimal PercentualeTotale = PERCENT_ALI;
				foreach (DataRow theRowDpco in theDataTable.Rows)
				{
					dpcoObj = new DPCO();
					dpcoObj.LoadFromDataRow(theRowDpco);
					// IDs are compared case-insensitively; with stored rows this=40 and other=50,
					// updating this to 55 gives 55+50=105, which is refused as exceeding by 5.
					if (dpcoObj.ID_RGD.ToLower() != ID_RGD.ToLower())
						PercentualeTotale += dpcoObj.PERCENT_ALI;
				}
				if (PercentualeTotale > 100)
				{
					string exceedMessage = (PercentualeTotale - 100).ToString();
					theErrorMessage = new ErrorMessage("Il campo 'Percentuale' eccede di " + exceedMessage + " il valore Totale previsto.");
					return false;
				}

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex); return false;
			}
		}	}
}
