/*
 * Represents a delivery place with active, name and default flags, and blocks a second default
 * place. OnBeforeCreate and OnBeforeUpdate both run VerificaPredefinito first and call the base
 * hook only when that check passes, so a failed check stops the write with its ErrorMessage. The
 * check runs FINDLUOGOPREDEFINITO in the caller's SqlTransaction and refuses the save when any row
 * comes back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using Beltevan.SDK.Core.Modules.ACQ.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
	[TableBinding("MDL_ACQ_CLUO", false, true, false)]

	[ModelNumber("MSTMDL-PRJ-ERP-ACQ-CLUO")]

	public class CLUO: BoundEntity
	{
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("HN1376PD")]
		public Boolean ATTIVO_SNG;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("HN2376PD")]
		public String NOME_TXG;
		
		[FieldBinding("PREDEFIN_SNG", null, true, true, "Predefinito")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("HN3376PD")]
		public Boolean PREDEFIN_SNG;
		
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (!VerificaPredefinito(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (!VerificaPredefinito(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Records without PREDEFIN_SNG pass without a query. A stored record sends its own ID_RGD.
		/// A new record, whose ID_RGD is still null, sends a freshly generated Guid instead, so the
		/// parameter is never null.
		/// </summary>
		private bool VerificaPredefinito(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				if (PREDEFIN_SNG)
				{
					DataTable theRecordset = null;
					if (!SqlServerDriver.ReadCustomTable(new FINDLUOGOPREDEFINITO()
					{
						INPUT_ID_LUOGO = { Value = ID_RGD == null ? Guid.NewGuid().ToString() : ID_RGD }
					}, theSqlTransaction, out theRecordset,
						out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// Any returned row blocks the save. False is returned directly with the user
					// message rather than going through the catch.
					if (theRecordset.Rows.Count > 0)
					{
						theErrorMessage = new ErrorMessage("Attenzione! Impossibile proseguire. Esiste già un Luogo di Consegna predefinito.");
						return false;
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
	}
}
