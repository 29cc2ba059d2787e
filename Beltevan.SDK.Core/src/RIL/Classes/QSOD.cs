/*
 * Links one invitation recipient (IDQIND_UID) to one reminder (IDQSOL_UID) and records the message
 * created for that pair. The create and delete hooks read the parent reminder and refuse the
 * change once it has a send date, so QSOL.Invia works on a fixed set of rows.
 */
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
	[TableBinding("MDL_RIL_QSOD")]
	[ModelNumber("MSTMDL-PRJ-ERP-RIL-QSOD")]
	public class QSOD: BoundEntity
	{
		[FieldBinding("IDQIND___UID", null, false, false, "Id Destinatario dell'Invito del Questionario")]
		[FieldRuleString("UID")]
		[ParentBinding(typeof(QIND))]
		[PartNumber("VN4376CD")]
		public string IDQIND_UID;
		[FieldBinding("IDQSOL___UID", null, false, false, "Id Sollecito del Questionario")]
		[FieldRuleString("UID")]
		[ParentBinding(typeof(QSOL))]
		[PartNumber("VN2376CD")]
		public string IDQSOL_UID;
		/// <summary>
		/// Set by QSOL.PreparaMessaggio when the reminder message for this row is created through
		/// the recipient path, which is the one taken when no explicit address is passed.
		/// </summary>
		[FieldBinding("IDMESSAG_UID", null, true, false, "Id Messaggio")]
		[FieldRuleString()]
		[PartNumber("VN3376CD")]
		public string IDMESSAG_UID;
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				QSOL myQSOL = new QSOL();
				myQSOL.ID_RGD = this.IDQSOL_UID;
				// If the reminder cannot be read, the change is refused and the error from Read is
				// returned. Any exception is also turned into an ErrorMessage and refuses the
				// change.
				if (!myQSOL.Read(out theErrorMessage)) return false;
				if (myQSOL.DTINVIO_DTC != null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile aggiungere il Destinatario perché il Sollecito è già stato spedito.");
					return false;
				}
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, String theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				QSOL myQSOL = new QSOL();
				myQSOL.ID_RGD = this.IDQSOL_UID;
				if (!myQSOL.Read(out theErrorMessage)) return false;
				// This applies the same rule as creation: once the reminder has a send date, its
				// linked rows can no longer be removed.
				if (myQSOL.DTINVIO_DTC != null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile eliminare il Destinatario perché il Sollecito è già stato spedito.");
					return false;
				}
				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
	}
}
