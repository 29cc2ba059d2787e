/*
 * Models a reminder for a questionnaire and sends it. Invia reads the questionnaire and loads
 * every QSOD row linked to this reminder. For each row it reads the referenced invitation
 * recipient (QIND), personalises the reminder body and queues a MESS row. The recipient, not the
 * QSOD row, supplies the placeholder values and the destination address. After the loop the
 * reminder gets the server date as its send date, which blocks further QSOD changes and sends.
 */
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
	[TableBinding("MDL_RIL_QSOL")]
	[ModelNumber("MSTMDL-PRJ-ERP-RIL-QSOL")]
	public class QSOL: BoundEntity
	{
		[FieldBinding("IDQUEST__UID", null, false, false, "Id Questionario")]
		[FieldRuleString("UID")]
		[ParentBinding(typeof(QUES))]
		[PartNumber("UN4376CD")]
		public String IDQUEST_UID;
		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXC", true)]
		[PartNumber("UN9376CD")]
		public String TESTO_TXX;
		/// <summary>
		/// Null until Invia finishes. QSOD's create and delete hooks and both send methods check
		/// it.
		/// </summary>
		[FieldBinding("DTINVIO__DTC", null, true, false, "Data di Invio")]
		[FieldRuleDate(0, 3155378112000000000, true)]
		[PartNumber("UN5376CD")]
		public Nullable<DateTime> DTINVIO_DTC;
		[FieldBinding("MITTENTE_TXG", null, true, true, "Mittente")]
		[FieldRuleString("TXC", true)]
		[PartNumber("UN6376CD")]
		public String MITTENTE_TXG;
		[FieldBinding("OGGETTO__TXG", null, true, true, "Oggetto")]
		[FieldRuleString("TXC", true)]
		[PartNumber("UN7376CD")]
		public String OGGETTO_TXG;
		[FieldBinding("REPLYTO__TXG", null, true, true, "Reply To")]
		[FieldRuleString]
		[PartNumber("UN8376CD")]
		public String REPLYTO_TXG;
		public Boolean Invia(IProgressManager theProgressManager, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (DTINVIO_DTC != null)
				{
					theErrorMessage = new ErrorMessage("Sollecito già eseguito");
					return false;
				}
				QUES myQUES = new QUES();
				myQUES.ID_RGD = this.IDQUEST_UID;
				if (!myQUES.Read(out theErrorMessage)) return false;
				QSOD myQSOD = new QSOD();
				DataTable myTable = new DataTable();
				if (!myQSOD.Read(new BoundEntity.ParentReference(this, "IDQSOL___UID"), myTable, out theErrorMessage)) return false;
				// With no linked rows the method succeeds without a send date, so rows can still
				// be added.
				if (myTable.Rows.Count == 0) return true;
				theProgressManager.StartProgress("Preparazione messaggi", myTable.Rows.Count);
				try
				{
					foreach (DataRow myRow in myTable.Rows)
					{
						myQSOD = new QSOD();
						myQSOD.LoadFromDataRow(myRow);
						// Every linked row is passed on, whatever its IDMESSAG_UID holds.
						InviaSollecito(null, myQUES, myQSOD, out theErrorMessage);
						// Stopping returns true while the send date is still null.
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
				// The stamp takes the database server's clock. If that call or the later update
				// fails, the reminder stays unsent in the table even though its messages already
				// exist.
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
		public Boolean InviaSollecito(String theEmailDestinatario, QUES theQUES, QSOD theQSOD, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (DTINVIO_DTC != null)
				{
					theErrorMessage = new ErrorMessage("Sollecito già eseguito");
					return false;
				}
				QIND myQIND = new QIND();
				// QSOD holds only the link. The names, company and addresses for the placeholders
				// come from the invitation recipient that it points to.
				myQIND.ID_RGD = theQSOD.IDQIND_UID;
				if (!myQIND.Read(out theErrorMessage)) return false;
				String myEmailTesto = null;
				myQIND.GetTestoInvito(this.TESTO_TXX, theQUES.DATAFINE_DTC, out myEmailTesto);
				if (!PreparaMessaggio(theEmailDestinatario, theQSOD, myQIND, myEmailTesto, out theErrorMessage)) return false;
				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		private Boolean PreparaMessaggio(String theEmailDestinatario, QSOD theQSOD, QIND theQIND, String theEmailTesto, out ErrorMessage theErrorMessage)
		{
			try
			{
				MESS myMESS = new MESS();
				// With an explicit address, the message is tied to this reminder with priority 5,
				// and no row is updated. With a null address, it goes to the recipient's EMAIL_EML
				// with priority 3, is tied to the QSOD row, and its id is stored on that row.
				if (theEmailDestinatario != null)
				{
					myMESS.IDENTITY_UID = this.ID_RGD;
					myMESS.MAILDEST_EML = theEmailDestinatario;
					myMESS.PRIORITA_NMC = 5;
				}
				else
				{
					myMESS.IDENTITY_UID = theQSOD.ID_RGD;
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
				if (theEmailDestinatario == null)
				{
					theQSOD.IDMESSAG_UID = myMESS.ID_RGD;
					if (theQSOD.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success) return false;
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
