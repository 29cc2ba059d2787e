/*
 * Represents one recipient of a questionnaire invitation, stored as a row linked to its parent
 * QINV through IDQINV_UID. The create and delete hooks each read that parent and refuse the change
 * once the parent has a send date, which freezes the recipient list after sending. GetTestoInvito
 * fills the placeholders of a message body with this recipient's data, and both QINV and QSOL call
 * it when they build messages.
 */
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
	[TableBinding("MDL_RIL_QIND")]
	[ModelNumber("MSTMDL-PRJ-ERP-RIL-QIND")]
	public class QIND: BoundEntity
	{
		[FieldBinding("IDQINV___UID", null, false, false, "Id Invito del Questionario")]
		[FieldRuleString("UID")]
		[ParentBinding(typeof(QINV))]
		[PartNumber("TN3376CD")]
		public string IDQINV_UID;
		[FieldBinding("EMAIL1AZ_EML", null, false, false, "Email 1 Azienda della quale il Destinatario è Dipendente")]
		[FieldRuleString]
		[PartNumber("RN0376DD")]
		public string EMAIL1AZ_EML;
		[FieldBinding("NOME_____NOM", null, false, false, "Nome")]
		[FieldRuleString]
		[PartNumber("UN0376CD")]
		public string NOME_NOM;
		[FieldBinding("IDACCCMS_UID", null, false, false, "Id Account CMS")]
		[FieldRuleString("UID")]
		[PartNumber("TN4376CD")]
		public string IDACCCMS_UID;
		/// <summary>
		/// Stays empty until QINV.PreparaMessaggio creates this recipient's message and writes the
		/// id back. QINV.Invia only sends to rows where it is null or empty, so a rerun after a
		/// cancelled run skips recipients already handled.
		/// </summary>
		[FieldBinding("IDMESSAG_UID", null, true, false, "Id Messaggio")]
		[FieldRuleString()]
		[PartNumber("TN5376CD")]
		public string IDMESSAG_UID;
		[FieldBinding("EMAIL____EML", null, false, false, "Email")]
		[FieldRuleString("TXC", true)]
		[PartNumber("TN8376CD")]
		public String EMAIL_EML;
		[FieldBinding("DENOMIN__DNM", null, false, false, "Denominazione")]
		[FieldRuleString()]
		[PartNumber("UN1376CD")]
		public String DENOMIN_DNM;
		[FieldBinding("EMAIL2AZ_EML", null, false, false, "Email 2 Azienda della quale il Destinatario è Dipendente")]
		[FieldRuleString]
		[PartNumber("RN1376DD")]
		public string EMAIL2AZ_EML;
		[FieldBinding("COGNOME__COG", null, false, false, "Cognome")]
		[FieldRuleString]
		[PartNumber("TN9376CD")]
		public string COGNOME_COG;
		[FieldBinding("USERNAME_TXG", null, false, false, "Username")]
		[FieldRuleString("TXC", true)]
		[PartNumber("TN6376CD")]
		public string USERNAME_TXG;
		[FieldBinding("EMAIL3AZ_EML", null, false, false, "Email 3 Azienda della quale il Destinatario è Dipendente")]
		[FieldRuleString]
		[PartNumber("RN2376DD")]
		public string EMAIL3AZ_EML;
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				QINV myQINV = new QINV();
				myQINV.ID_RGD = this.IDQINV_UID;
				// If the parent cannot be read, the create is refused and the error from Read is
				// returned, because the parent's send state is unknown.
				if (!myQINV.Read(out theErrorMessage)) return false;
				// A non-null send date means QINV.Invia has finished, and after that the set of
				// recipients must not change.
				if (myQINV.DTINVIO_DTC != null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile aggiungere il Destinatario perché l'Invito è già stato spedito.");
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
				QINV myQINV = new QINV();
				myQINV.ID_RGD = this.IDQINV_UID;
				if (!myQINV.Read(out theErrorMessage)) return false;
				if (myQINV.DTINVIO_DTC != null)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile eliminare il Destinatario perché l'Invito è già stato spedito.");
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
		/// <summary>
		/// Each placeholder is replaced everywhere it occurs, in the order shown. A null field
		/// removes its placeholder, because String.Replace treats a null replacement as empty. A
		/// null theTestoBase throws, and the exception reaches the caller.
		/// </summary>
		public void GetTestoInvito(String theTestoBase, DateTime? myDataFineQuestionario, out String theTestoInvio)
		{
			theTestoInvio = theTestoBase;
			// The surname comes first, so COGNOME_COG "Rossi" and NOME_NOM "Mario" give "Rossi
			// Mario". A null surname blanks the whole tag, even when a first name is set.
			theTestoInvio = theTestoInvio.Replace("[PERSONA]", this.COGNOME_COG != null ? this.COGNOME_COG + " " + this.NOME_NOM : "");
			theTestoInvio = theTestoInvio.Replace("[AZIENDA]", this.DENOMIN_DNM);
			// Day and month are written with two digits and the year with four, and the slash
			// becomes the current culture's date separator. If there is no end date, the tag is
			// left empty.
			theTestoInvio = theTestoInvio.Replace("[SCADENZA]", myDataFineQuestionario.HasValue ? myDataFineQuestionario.Value.ToString("dd/MM/yyyy") : "");
			theTestoInvio = theTestoInvio.Replace("[USERNAME]", this.USERNAME_TXG);
			theTestoInvio = theTestoInvio.Replace("[EMAIL1_AZIENDADIP]", this.EMAIL1AZ_EML);
			theTestoInvio = theTestoInvio.Replace("[EMAIL2_AZIENDADIP]", this.EMAIL2AZ_EML);
			theTestoInvio = theTestoInvio.Replace("[EMAIL3_AZIENDADIP]", this.EMAIL3AZ_EML);
		}
	}
}
