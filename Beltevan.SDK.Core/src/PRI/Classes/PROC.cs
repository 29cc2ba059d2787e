/*
 * Maps rows of MDL_PRI_PROC to a BoundEntity tied to a CONT through IDCONT_UID. Its PFAS rows
 * point back to it through IDPROC_UID. Closing it means setting DATAFINE_DTC: create refuses a
 * closing date, and update allows one only when at least one PFAS row exists. On the move from
 * open to closed, update also sets or clears the contact's DATOBLIO_DTC, depending on TIPO_TXC.
 * Delete reopens the record and then removes its phases. GeneraFaseReportDatiPersonali adds a
 * phase with a generated PDF attached, in the caller's transaction or its own.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.DMS.Classes;

using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
	[TableBinding("MDL_PRI_PROC")]
	[ModelNumber("MSTMDL-PRJ-ERP-PRI-PROC")]
	public class PROC : BoundEntity
	{
		[FieldBinding("IDCONT___UID", null, false, true, "Id Contatto")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CONT))]
		[PartNumber("NN3376ID")]
		public string IDCONT_UID;

		[FieldBinding("DATAINIZ_DTC", null, true, true, "Data di Inizio")]
		[FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
		[PartNumber("NN4376ID")]
		public DateTime? DATAINIZ_DTC;

		[FieldBinding("DATAFINE_DTC", null, true, true, "Data di Fine")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("NN5376ID")]
		public DateTime? DATAFINE_DTC;

		[FieldBinding("TIPO_____TXC", null, false, true, "Tipo")]
		[FieldRuleString(5, 5, null, true, null)]
		[PartNumber("NN6376ID")]
		public string TIPO_TXC;

		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// A record being created cannot have phases yet, so a closing date here can never
				// meet the rule that at least one phase must exist.
				if (DATAFINE_DTC.HasValue)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile finalizzare il Procedimento se non si inserisce almeno una Fase dello stesso.");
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
				// The whole closing logic runs only when the incoming record carries a closing
				// date; updates to an open record skip straight to the base hook.
				if (DATAFINE_DTC.HasValue)
				{
					// A separate PROC with the same ID_RGD is read so that the stored closing date
					// can be compared with the one held in this instance.
					PROC L_ProcedimentoMDL = new PROC() { ID_RGD = ID_RGD };

					if (!L_ProcedimentoMDL.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// Only the move from open to closed is handled; re-saving an already closed
					// record does not repeat the phase check or touch the contact.
					if (!L_ProcedimentoMDL.DATAFINE_DTC.HasValue)
					{
						PFAS L_FaseProceduraMDO = new PFAS();

						DataTable L_FasiProcedura = new DataTable();

						// Loads every PFAS row whose IDPROC___UID points to this record into a
						// DataTable; only the row count is used.
						if (!L_FaseProceduraMDO.Read(new ParentReference(this, "IDPROC___UID"), L_FasiProcedura, theSqlTransaction, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						if (L_FasiProcedura.Rows.Count == 0)
						{
							theErrorMessage = new ErrorMessage("Attenzione! Non è possibile finalizzare il Procedimento se non si inserisce almeno una Fase dello stesso.");
							return false;
						}

						CONT L_ContattoMDL = new CONT();

						L_ContattoMDL.ID_RGD = IDCONT_UID;

						if (!L_ContattoMDL.Read(theSqlTransaction, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						// Example: closing an OBLIO record whose contact has no DATOBLIO_DTC
						// stamps it with the server's current time. If the contact already has a
						// date, it is kept. These contact updates run in theSqlTransaction before
						// the base hook is called.
						if (TIPO_TXC == "OBLIO")
						{
							if (!L_ContattoMDL.DATOBLIO_DTC.HasValue)
							{
								DateTime? L_DataoraCorrente;

								if (!SqlServerDriver.GetServerDate(out L_DataoraCorrente, theSqlTransaction, out theErrorMessage))
								{
									throw new ErrorMessageException(theErrorMessage);
								}

								L_ContattoMDL.DATOBLIO_DTC = L_DataoraCorrente;

								if (L_ContattoMDL.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}
							}
						}
						else if (TIPO_TXC == "OBREV")
						{
							// For OBREV the date is cleared only when present; other TIPO_TXC
							// values leave the contact unchanged.
							if (L_ContattoMDL.DATOBLIO_DTC.HasValue)
							{
								L_ContattoMDL.DATOBLIO_DTC = null;

								if (L_ContattoMDL.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}
							}
						}
					}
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
				PFAS L_FaseProceduraMDL = new PFAS();

				// Clearing DATAFINE_DTC and writing it through UpdateRaw reopens the record first,
				// because each PFAS delete hook rejects the delete while its PROC has a closing
				// date.
				DATAFINE_DTC = null;

				if (UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Deletes every PFAS row whose IDPROC___UID points to this record, in the same
				// transaction.
				if (!L_FaseProceduraMDL.Delete(theSqlTransaction, new ParentReference(this, "IDPROC___UID"), out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		public bool UIGetListaTipiProcedimento(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiProcedimento, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;

				theListaTipiProcedimento = new List<KeyValuePair<object, string>>();

				// Keys are the TIPO_TXC values offered for selection. OBLIO and OBREV drive the
				// contact changes in OnBeforeUpdate, and ACCES is required by
				// GeneraFaseReportDatiPersonali. No default is proposed.
				theListaTipiProcedimento.Add(new KeyValuePair<object, string>("OBLIO", "Metti in Oblio"));
				theListaTipiProcedimento.Add(new KeyValuePair<object, string>("OBREV", "Revoca da Oblio"));
				theListaTipiProcedimento.Add(new KeyValuePair<object, string>("ESIBZ", "Accesso agli atti"));
				theListaTipiProcedimento.Add(new KeyValuePair<object, string>("AGGNM", "Rettifica (art. 16)"));
				theListaTipiProcedimento.Add(new KeyValuePair<object, string>("ACCES", "Accesso ai dati (art. 15)"));

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theListaTipiProcedimento = null;
				theDefaultValue = null;
				return false;
			}
		}

		public bool GeneraFaseReportDatiPersonali(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				// The new phase needs this record's ID_RGD, so an unsaved record is rejected.
				if (RequireCreate())
				{
					theErrorMessage = new ErrorMessage("Salvare i dati inseriti prima di poter creare una nuova Fase per il Procedimento.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}

				if (TIPO_TXC != "ACCES")
				{
					theErrorMessage = new ErrorMessage("Per generare la Fase richiesta il Tipo di Procedimento deve essere necessariamente 'Accesso'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}

				// When the caller passes a transaction, that transaction is used and left open.
				// Otherwise a new one is started, and only that case is committed or rolled back
				// here.
				SqlTransaction L_TRS = theSqlTransaction ?? SqlServerDriver.GetTransaction();

				try
				{
					CONT L_ContattoMDL = new CONT() { ID_RGD = IDCONT_UID };

					if (!L_ContattoMDL.Read(L_TRS, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					byte[] L_ReportPDF;

					if (!L_ContattoMDL.GeneraReportPrivacyDatiPersonaliPdf(L_TRS, out L_ReportPDF, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// A null PDF is handled without throwing: the method's own transaction is
					// rolled back here and false is returned, so the inner catch does not roll it
					// back a second time.
					if (L_ReportPDF == null)
					{
						if (theSqlTransaction == null)
						{
							SqlServerDriver.RollbackTransaction(L_TRS);
						}

						theErrorMessage = new ErrorMessage("Attenzione! Errore durante la fase di creazione del Report dei Dati Personali.");
						return false;
					}

					DateTime? L_DataoraCorrente;

					if (!SqlServerDriver.GetServerDate(out L_DataoraCorrente, L_TRS, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// ID_RGD starts null, and the value read from it after Create becomes the
					// FPTR's IDENTITY_UID. The same server time is used as the phase date and as
					// the file date.
					PFAS L_FaseProceduraMDO = new PFAS
					{
						ID_RGD = null,
						DATA_DTC = L_DataoraCorrente,
						TESTO_TXX = "Produzione del report con i dati personali dell’interessato",
						IDPROC_UID = ID_RGD
					};

					if (L_FaseProceduraMDO.Create(L_TRS, out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					FILE L_FileMDO = new FILE();

					if (!L_FileMDO.Create(L_ReportPDF, "REPORT_DATI_PERSONALI.pdf", L_DataoraCorrente.Value, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// Links the created FILE to the new phase with role PFAL at index 0.
					FPTR L_FptrMTO = new FPTR() { ID_RGD = null, RUOLO_TXC = "PFAL", NOTE_TXG = null, INDEX_ING = 0, CMPONOME_TXC = null, IDENTITY_UID = L_FaseProceduraMDO.ID_RGD, IDFILE_UID = L_FileMDO.ID_RGD };

					if (L_FptrMTO.Create(L_TRS, out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (theSqlTransaction == null)
					{
						SqlServerDriver.CommitTransaction(L_TRS);
					}
				}
				catch (Exception)
				{
					// Any failure after the transaction is chosen rolls back only a transaction
					// opened here. The exception is then rethrown, and the outer catch turns it
					// into theErrorMessage.
					if (theSqlTransaction == null)
					{
						SqlServerDriver.RollbackTransaction(L_TRS);
					}

					throw;
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}
	}
}
