/*
 * Models a questionnaire invitation and sends it. Invia reads the parent questionnaire and loads
 * every recipient row linked to this invitation. For each recipient that has no message id yet, it
 * builds the personalised body through QIND.GetTestoInvito and queues a MESS row in READY state.
 * After the loop it stamps the invitation with the server date and saves it, which blocks QIND
 * create and delete and any further sends. InviaInvito can also target one explicit address
 * without touching any recipient row.
 */
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
	[TableBinding("MDL_RIL_QINV")]
	[ModelNumber("MSTMDL-PRJ-ERP-RIL-QINV")]
	public class QINV: BoundEntity
	{
		[FieldBinding("IDQUEST__UID", null, false, false, "Id Questionario")]
		[FieldRuleString("UID")]
		[ParentBinding(typeof(QUES))]
		[PartNumber("SN6376CD")]
		public string IDQUEST_UID;
		[FieldBinding("OGGETTO__TXG", null, true, true, "Oggetto")]
		[FieldRuleString("TXC", true)]
		[PartNumber("SN7376CD")]
		public String OGGETTO_TXG;
		[FieldBinding("REPLYTO__TXG", null, true, true, "Reply To")]
		[FieldRuleString]
		[PartNumber("SN9376CD")]
		public String REPLYTO_TXG;
		[FieldBinding("MITTENTE_TXG", null, true, true, "Mittente")]
		[FieldRuleString("TXC", true)]
		[PartNumber("SN8376CD")]
		public String MITTENTE_TXG;
		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXC", true)]
		[PartNumber("TN0376CD")]
		public String TESTO_TXX;
		/// <summary>
		/// Null means the invitation has not been sent. Invia sets it only after it has processed
		/// every recipient.
		/// </summary>
		[FieldBinding("DTINVIO__DTC", null, true, false, "Data di Invio")]
		[FieldRuleDate(0, 3155378112000000000, true)]
		[PartNumber("TN7376CD")]
		public Nullable<DateTime> DTINVIO_DTC;
		public Boolean Invia(IProgressManager theProgressManager, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (DTINVIO_DTC != null)
				{
					theErrorMessage = new ErrorMessage("Invio già eseguito");
					return false;
				}
				QUES myQUES = new QUES();
				myQUES.ID_RGD = this.IDQUEST_UID;
				if (!myQUES.Read(out theErrorMessage)) return false;
				QIND myQIND = new QIND();
				DataTable myTable = new DataTable();
				if (!myQIND.Read(new BoundEntity.ParentReference(this, "IDQINV___UID"), myTable, out theErrorMessage)) return false;
				// With no recipients the method succeeds without stamping a send date, so the
				// invitation stays open for adding recipients.
				if (myTable.Rows.Count == 0) return true;
				theProgressManager.StartProgress("Preparazione messaggi", myTable.Rows.Count);
				try
				{
					foreach (DataRow myRow in myTable.Rows)
					{
						myQIND = new QIND();
						myQIND.LoadFromDataRow(myRow);
						// Rows that already carry a message id are skipped, so rerunning after a
						// cancelled run only creates messages for the remaining recipients.
						if (String.IsNullOrEmpty(myQIND.IDMESSAG_UID)) InviaInvito(null, myQUES, myQIND, out theErrorMessage);
						// Cancelling returns true before the send date is stamped, and the
						// messages already created stay queued.
						if (!theProgressManager.ProgressAndContinue()) return true;
					}
				}
				catch (Exception er)
				{
					throw er;
				}
				finally
				{
					theProgressManager.EndProgress();
				}
				Nullable<DateTime> myServerDate;
				if (!SqlServerDriver.GetServerDate(out myServerDate, out theErrorMessage)) return false;
				this.DTINVIO_DTC = myServerDate;
				if (this.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success) return false;
				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		public Boolean InviaInvito(String theEmailDestinatario, QUES theQUES, QIND theQIND, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Invia calls this while DTINVIO_DTC is still null, so this guard only stops
				// direct calls on an invitation that has already been sent.
				if (DTINVIO_DTC != null)
				{
					theErrorMessage = new ErrorMessage("Invio già eseguito");
					return false;
				}
				String myEmailTesto = null;
				theQIND.GetTestoInvito(this.TESTO_TXX, theQUES.DATAFINE_DTC, out myEmailTesto);
				if (!PreparaMessaggio(theEmailDestinatario, theQIND, myEmailTesto, out theErrorMessage)) return false;
				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		private Boolean PreparaMessaggio(String theEmailDestinatario, QIND theQIND, String theEmailTesto, out ErrorMessage theErrorMessage)
		{
			try
			{
				MESS myMESS = new MESS();
				// An explicit address creates a one-off message tied to the invitation itself,
				// with priority 5. A null address sends to the recipient's EMAIL_EML with priority
				// 3 and records the message on that recipient.
				if (theEmailDestinatario != null)
				{
					myMESS.IDENTITY_UID = this.ID_RGD;
					myMESS.MAILDEST_EML = theEmailDestinatario;
					myMESS.PRIORITA_NMC = 5;
				}
				else
				{
					myMESS.IDENTITY_UID = theQIND.ID_RGD;
					myMESS.MAILDEST_EML = theQIND.EMAIL_EML;
					myMESS.PRIORITA_NMC = 3;
				}
				myMESS.STATO_TXC = "READY";
				myMESS.MAILMITT_EML = this.MITTENTE_TXG;
				myMESS.MAILREPL_EML = this.REPLYTO_TXG;
				myMESS.HTML_SNG = true;
				myMESS.OGGETTO_TXG = this.OGGETTO_TXG;
				myMESS.TESTO_TXX = theEmailTesto;
				if (myMESS.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) return false;
				// Only the recipient path writes IDMESSAG_UID back, and that is what lets Invia
				// skip this recipient on a later run. If this update fails, the message row has
				// already been created.
				if (theEmailDestinatario == null)
				{
					theQIND.IDMESSAG_UID = myMESS.ID_RGD;
					if (theQIND.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success) return false;
				}
				theErrorMessage = null;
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
