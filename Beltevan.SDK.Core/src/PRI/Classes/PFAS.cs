/*
 * Maps rows of MDL_PRI_PFAS to a BoundEntity whose IDPROC_UID holds the ID_RGD of a PROC, and
 * blocks create, update and delete while that PROC is closed. Each hook runs the same steps inside
 * the caller's transaction: it reads the PROC, rejects the change when DATAFINE_DTC is set, and
 * otherwise hands over to the base hook. A failed read is thrown, and the catch turns it into an
 * ErrorMessage built from the exception, so every hook reports failure as false.
 */
using System;
using System.Xml.Serialization;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
	[TableBinding("MDL_PRI_PFAS", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-PRI-PFAS")]
	public class PFAS : BoundEntity
	{
		[FieldBinding("IDPROC___UID", null, false, false, "Id Procedimento")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(PROC))]
		[PartNumber("NN8376ID")]
		public string IDPROC_UID;

		[FieldBinding("DATA_____DTC", null, true, true, "Data")]
		[FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
		[PartNumber("NN9376ID")]
		public DateTime? DATA_DTC;

		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", true, null)]
		[PartNumber("ON0376ID")]
		public string TESTO_TXX;

		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The parent is read within theSqlTransaction, so the check sees the closing date
				// as it stands in that transaction.
				PROC L_ProcedimentoMDL = new PROC() { ID_RGD = IDPROC_UID };

				if (!L_ProcedimentoMDL.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Any DATAFINE_DTC value counts as closed, whatever the date; only null lets the
				// phase be added.
				if (L_ProcedimentoMDL.DATAFINE_DTC.HasValue)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile aggiungere la Fase perché il Procedimento è stato chiuso.");
					return false;
				}

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				PROC L_ProcedimentoMDL = new PROC() { ID_RGD = IDPROC_UID };

				if (!L_ProcedimentoMDL.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				if (L_ProcedimentoMDL.DATAFINE_DTC.HasValue)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile aggiornare la Fase perché il Procedimento è stato chiuso.");
					return false;
				}

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				PROC L_ProcedimentoMDL = new PROC() { ID_RGD = IDPROC_UID };

				if (!L_ProcedimentoMDL.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// PROC.OnBeforeDelete clears its own DATAFINE_DTC before it deletes its phases,
				// and that is what lets this check pass during that cascade.
				if (L_ProcedimentoMDL.DATAFINE_DTC.HasValue)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile eliminare la Fase perché il Procedimento è stato chiuso.");
					return false;
				}

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}
	}
}
