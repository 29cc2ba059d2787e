/*
 * Holds one letter row of the ERP_LET_LETT table and runs its lifecycle through the hooks that
 * BoundEntity calls on create, update, delete and status change. On create, the code reads the
 * TLET row named by IDTLET_UID and takes default recipient text from the service. It then assigns
 * a running number, gives the record a fresh GUID key, links a Word template and copies the
 * service's roles onto the letter. Later calls work on the linked Word file: CompilaWord fills
 * merge fields and signature images and stores the result as a new file, GeneraPdf converts that
 * file to a PDF, and EstraiIncipit copies the text after the subject into INCIPIT_TXC. Failures
 * surface as a false return, and thrown errors are caught and wrapped into the ErrorMessage out
 * parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;

using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.LET.Classes
{
	/// <summary>
	/// Each public field maps to the column named in its FieldBinding. The column names keep
	/// padding underscores, as in IDREDA___UID, that the C# names drop. The ParentReference calls
	/// in this class use the padded form, such as IDLETT___UID and IDSERV___UID.
	/// </summary>
	[TableBinding("ERP_LET_LETT", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-LET-LETT")]
	public class LETT : BoundEntity
	{
		#region Public Fields

		/// <summary>
		/// CompilaWord reads this FIRM row to build the ESTENSORE1 text and, when the row has its
		/// own IDFPTR_UID, the FIRMA1 image path. When this field is null, both stay empty strings.
		/// </summary>
		[FieldBinding("IDFIRM1__UID", null, true, true, "Id Firma 1")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.LET.Classes.FIRM))]
		[PartNumber("PN0396FD")]
		public string IDFIRM1_UID;
		
		/// <summary>
		/// This field feeds ESTENSORE2 and FIRMA2 in CompilaWord, the same way IDFIRM1_UID feeds
		/// the first pair.
		/// </summary>
		[FieldBinding("IDFIRM2__UID", null, true, true, "Id Firma 2")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.LET.Classes.FIRM))]
		[PartNumber("PN1396FD")]
		public string IDFIRM2_UID;
		
		/// <summary>
		/// CompilaWord merges this REDA row's SIGLA_TXG as REDATTORE, and null gives an empty
		/// string.
		/// </summary>
		[FieldBinding("IDREDA___UID", null, true, true, "Id Redattore")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.LET.Classes.REDA))]
		[PartNumber("PN2396FD")]
		public string IDREDA_UID;
		
		/// <summary>
		/// CompilaWord merges this VERI row's SIGLA_TXG as VERIFICATORE, and null gives an empty
		/// string.
		/// </summary>
		[FieldBinding("IDVERI___UID", null, true, true, "Id Verificatore")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.LET.Classes.VERI))]
		[PartNumber("PN3396FD")]
		public string IDVERI_UID;
		
		/// <summary>
		/// This SERV key drives three defaults. OnBeforeCreate picks recipient text from its DEST
		/// rows, SetDefaultRoles copies its SPRI roles into LPRI rows, and CompilaWord merges its
		/// SIGLA_TXG as SERVIZIO. A null value skips all three.
		/// </summary>
		[FieldBinding("IDSERV___UID", null, true, true, "Id Servizio")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.LET.Classes.SERV))]
		[PartNumber("PN4396FD")]
		public string IDSERV_UID;
		
		/// <summary>
		/// This FPTR key points at the editable Word file. OnBeforeCreate and
		/// SetDefaultWordDocument set it from the template, and CompilaWord replaces it with the
		/// compiled copy. CompilaWord, GeneraPdf and EstraiIncipit return true without doing
		/// anything while it is null.
		/// </summary>
		[FieldBinding("IDFPTRWD_UID", null, true, true, "Id FPTR documento Word")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.DMS.Classes.FPTR))]
		[PartNumber("PN5396FD")]
		public string IDFPTRWD_UID;
		
		/// <summary>
		/// GeneraPdf sets this to the FPTR of the PDF it has just stored, and no method in this
		/// class reads it back.
		/// </summary>
		[FieldBinding("IDFTPRPD_UID", null, true, true, "Id FPTR documento PDF")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.DMS.Classes.FPTR))]
		[PartNumber("PN6396FD")]
		public string IDFTPRPD_UID;
		
		/// <summary>
		/// CompilaWord uses this PROT row only to fill the PROTOCOLLO fields, and null makes every
		/// one of them an empty string.
		/// </summary>
		[FieldBinding("IDPROTUS_UID", null, true, true, "Id Protocollo Uscita")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEG.Classes.PROT))]
		[PartNumber("QN4396FD")]
		public string IDPROTUS_UID;
		
		/// <summary>
		/// The status check, create, update, numbering, previous-letter and template lookups all
		/// read this as a TLET key, so each of those steps fails if it matches no TLET row.
		/// </summary>
		[FieldBinding("IDTLET___UID", null, false, true, "Id Tipo Lettera")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.LET.Classes.TLET))]
		[PartNumber("RN0396FD")]
		public string IDTLET_UID;
		
		/// <summary>
		/// The TESTO_TXX of this DEST row opens the text built by ComponiTestoDestinatari. While
		/// this field is set, that method never appends the address of a single recipient.
		/// </summary>
		[FieldBinding("IDDESTAS_UID", null, true, true, "Id Destinatario astratto")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.LET.Classes.DEST))]
		[PartNumber("SN8396FD")]
		public string IDDESTAS_UID;
		
		[FieldBinding("DATA_____DTC", null, true, true, "Data")]
		[FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
		[PartNumber("PN7396FD")]
		public Nullable<DateTime> DATA_DTC;
		
		/// <summary>
		/// Any non-null value makes OnBeforeCreate skip number assignment and leave NUMERO_ING as
		/// given.
		/// </summary>
		[FieldBinding("DATAPWEB_DTC", null, true, true, "Data pubblicazione web")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("PN9396FD")]
		public Nullable<DateTime> DATAPWEB_DTC;
		
		/// <summary>
		/// This text of up to 1000 characters is filled by OnBeforeCreate only while it is still
		/// null, and CompilaWord merges it as DESTINATARI.
		/// </summary>
		[FieldBinding("DESTINAT_TXC", null, true, true, "Destinatari")]
		[FieldRuleString(0, 1000, null, false, null)]
		[PartNumber("QN0396FD")]
		public string DESTINAT_TXC;
		
		/// <summary>
		/// EstraiIncipit writes this from the Word text after the subject, or writes an empty
		/// string when the subject is not found in that text.
		/// </summary>
		[FieldBinding("INCIPIT__TXC", null, true, true, "Incipit")]
		[FieldRuleString(0, 500, null, false, null)]
		[PartNumber("QN1396FD")]
		public string INCIPIT_TXC;
		
		/// <summary>
		/// Zero counts as not yet numbered. OnBeforeCreate assigns a number only then, and
		/// GeneraPdf leaves the number out of the PDF name. GetSummary and the NUMERO field pad the
		/// value to five digits, so 42 becomes 00042, while NUMERO0 keeps it as 42.
		/// </summary>
		[FieldBinding("NUMERO___ING", null, true, true, "Numero")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("QN2396FD")]
		public long NUMERO_ING;
		
		/// <summary>
		/// EstraiIncipit searches the Word text for this value after trimming it, and CompilaWord
		/// merges it as OGGETTO.
		/// </summary>
		[FieldBinding("OGGETTO__TXC", null, true, true, "Oggetto")]
		[FieldRuleString(0, 1000, null, true, null)]
		[PartNumber("QN3396FD")]
		public string OGGETTO_TXC;
		
		/// <summary>
		/// The five date fields from here on each carry a FieldStatusBinding code: BOZZA, COMPL,
		/// APPRV, PUBBL or ANNUL. The first argument of every FieldStatusTransition is one of those
		/// codes or null. This field alone has a null source and a GETDATE() default in its
		/// FieldBinding.
		/// </summary>
		[FieldBinding("DTBOZZA__DTC", "GETDATE()", true, true, "Data di messa in bozza")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("QN5396FD")]
		[FieldStatusBinding("Bozza", "BOZZA")]
		[FieldStatusTransition("COMPL", 20, "Rimetti in bozza")]
		[FieldStatusTransition(null, 10, "Creazione in bozza")]
		public Nullable<DateTime> DTBOZZA_DTC;
		
		/// <summary>
		/// The COMPL code is reached from BOZZA with order 10 and from PUBBL with order 20.
		/// </summary>
		[FieldBinding("DTCOMPL__DTC", null, true, true, "Data di completamento")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("QN6396FD")]
		[FieldStatusBinding("Completata", "COMPL")]
		[FieldStatusTransition("BOZZA", 10, "Completa")]
		[FieldStatusTransition("PUBBL", 20, "Rimetti in completata")]
		public Nullable<DateTime> DTCOMPL_DTC;
		
		/// <summary>
		/// Moving to APPRV is further gated by the APPRRICH_SNG flag of the TLET row, which
		/// OnValidatePotentialStatusTransition checks.
		/// </summary>
		[FieldBinding("DTAPPROV_DTC", null, true, true, "Data di approvazione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("QN7396FD")]
		[FieldStatusBinding("Approvata", "APPRV")]
		[FieldStatusTransition("COMPL", 10, "Approva")]
		[FieldStatusTransition("PUBBL", 20, "Rimetti in approvata")]
		public Nullable<DateTime> DTAPPROV_DTC;
		
		/// <summary>
		/// Moving to PUBBL is further gated by the PUBBPREV_SNG flag of the TLET row, which
		/// OnValidatePotentialStatusTransition checks.
		/// </summary>
		[FieldBinding("DTPUBBL__DTC", null, true, true, "Data di pubblicazione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("QN8396FD")]
		[FieldStatusBinding("Pubblicata", "PUBBL")]
		[FieldStatusTransition("COMPL", 10, "Pubblica")]
		[FieldStatusTransition("APPRV", 20, "Pubblica")]
		public Nullable<DateTime> DTPUBBL_DTC;
		
		/// <summary>
		/// ANNUL lists three sources, COMPL, APPRV and PUBBL, with orders 10, 20 and 30, and BOZZA
		/// is not among them.
		/// </summary>
		[FieldBinding("DTANNULL_DTC", null, true, true, "Data di annullamento")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("QN9396FD")]
		[FieldStatusBinding("Annullata", "ANNUL")]
		[FieldStatusTransition("COMPL", 10, "Annulla")]
		[FieldStatusTransition("APPRV", 20, "Annulla")]
		[FieldStatusTransition("PUBBL", 30, "Annulla")]
		public Nullable<DateTime> DTANNULL_DTC;
		
		#endregion Public Fields

		#region Public Methods

		/// <summary>
		/// Builds a one-line label from the number and the date, without using the transaction
		/// argument.
		/// </summary>
		public override bool GetSummary (SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				// With NUMERO_ING 42 this gives "Lettera n. 00042 del " followed by the short date
				// in the current culture. A null DATA_DTC throws at .Value, and the catch returns
				// false with a null text.
				theSummaryText = "Lettera n. " + NUMERO_ING.ToString("00000") + " del " + DATA_DTC.Value.ToShortDateString();
				theErrorMessage = new ErrorMessage("");
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theSummaryText = null;
				return false;
			}
		}

		/// <summary>
		/// Adds a per-type veto to the status moves declared on the date fields. Only the targets
		/// PUBBL and APPRV are checked, and every other target is allowed at once.
		/// </summary>
		protected override bool OnValidatePotentialStatusTransition (string theCurrentNativeStatusCode, string theTargetNativeStatusCode, out bool theAllowed, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Lettura eventuale tipo lettera
				TLET theTipoLettera = null;
				// ToUpper makes the match ignore case, so "pubbl" is treated like PUBBL. The TLET
				// row is read only for these two targets, and this read does not pass a
				// transaction.
				if (theTargetNativeStatusCode.ToUpper() == "PUBBL" || theTargetNativeStatusCode.ToUpper() == "APPRV")
				{
					theTipoLettera = new TLET();
					theTipoLettera.ID_RGD = IDTLET_UID;
					if (!theTipoLettera.Read(out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

				// Cambio di stato a Pubblicata
				if (theTargetNativeStatusCode.ToUpper() == "PUBBL")
					theAllowed = theTipoLettera.PUBBPREV_SNG;

				// Cambio di stato in Approvata
				else if (theTargetNativeStatusCode.ToUpper() == "APPRV")
					theAllowed = theTipoLettera.APPRRICH_SNG;

				// Non ci sono obbiezioni
				else
					theAllowed = true;
				theErrorMessage = null;
				// A true return only means that the check ran. Whether the move is permitted is
				// carried in theAllowed, which the catch forces to false.
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theAllowed = false;
				return false;
			}
		}

		/// <summary>
		/// Reads the TLET row inside the create transaction to name the progress, then defers to
		/// the base hook. A failed read stops the create before any progress starts.
		/// </summary>
		protected override bool OnBeginCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Lettura del tipo lettera
				TLET theTipoLettera = new TLET();
				theTipoLettera.ID_RGD = IDTLET_UID;
				if (!theTipoLettera.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Segnalazione avvio progress
				string theDescription = "Creazione " + theTipoLettera.NOME_TXG;
				// OnBeforeCreate makes three ProgressAndContinue calls, and SetDefaultRoles makes
				// one more, or two when IDSERV_UID is set. Together they advance at most five
				// times after this start, and OnEndCreate closes the progress again.
				if (ProgressManager != null)
					ProgressManager.StartProgress(theDescription, 5);
				return base.OnBeginCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The method fills defaults in three steps, each followed by a ProgressAndContinue
				// check. A cancelled progress returns false with no new error message, before the
				// remaining steps run.
				theErrorMessage = null;

				// Assegnazione eventuale destinatario predefinito da servizio per Destinatary
				if (IDSERV_UID != null && DESTINAT_TXC == null)
				{
					// Default recipients apply only when a service is set and the caller has left
					// DESTINAT_TXC null, so text supplied by the caller is never overwritten.
					if (ProgressManager != null)
						ProgressManager.AnnounceStep("Selezione dei destinatari predefiniti");

					// Lettura del servizio
					SERV theService = new SERV();
					theService.ID_RGD = IDSERV_UID;
					if (!theService.Read(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// Ricerca destinatari del servizio
					DEST theDestinatario = new DEST();
					DataTable theDestinatari = new DataTable();
					// Lettura destinatari
					if (!theDestinatario.Read(new BoundEntity.ParentReference(theService, "IDSERV___UID"), theDestinatari, theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// The service's own list is used only when it has exactly one DEST row. For
					// example, a service with three rows, or with none, falls through to the
					// fallback query below.
					if (theDestinatari.Rows.Count == 1) // Solo se è 1, altrimenti si lascia vuoto
					{
						theDestinatario.LoadFromDataRow(theDestinatari.Rows[0]);
						DESTINAT_TXC = theDestinatario.TESTO_TXX;
					}
					else
					{
						theDestinatari = new DataTable();
						// LET_GETDESTINATARINOSERVIZIO is called with no parameters. Its result is
						// used only when it also returns exactly one row, whose ID_______RGD is
						// then read as a DEST. Any other count leaves DESTINAT_TXC null.
						if (!SqlServerDriver.ReadCustomTable("LET_GETDESTINATARINOSERVIZIO", new List<SqlParameter>(), theSqlTransaction, out theDestinatari, out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);

						if (theDestinatari.Rows.Count == 1)
						{
							theDestinatario = new DEST();
							theDestinatario.ID_RGD = theDestinatari.Rows[0]["ID_______RGD"].ToString();
							if (!theDestinatario.Read(theSqlTransaction, out theErrorMessage))
								throw new ErrorMessageException(theErrorMessage);
							DESTINAT_TXC = theDestinatario.TESTO_TXX;
						}
					}

				}

				// Verifica se procedere avanti o chiudere
				if (ProgressManager != null && !ProgressManager.ProgressAndContinue())
					return false;

				// Assegnazione eventuale numero circolare
				if (DATAPWEB_DTC == null && NUMERO_ING == 0)
				{
					// A number is assigned only when DATAPWEB_DTC is null and NUMERO_ING is still
					// 0. GetNumeroLettera may itself return 0 for a TLET whose TIPNUMER_TXC is "N"
					// or an unknown code.
					if (ProgressManager != null)
						ProgressManager.AnnounceStep("Assegnazione numero circolare");

					// Ricerca numero
					long theCurrentNumeroLettera = 0;
					if (!GetNumeroLettera(theSqlTransaction, out theCurrentNumeroLettera, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// Assegnazione
					NUMERO_ING = theCurrentNumeroLettera;
				}

				// Verifica se procedere avanti o chiudere
				if (ProgressManager != null && !ProgressManager.ProgressAndContinue())
					return false;

				// Assegnazione modello di Word da tipo lettera e relativa copia di file
				if (ProgressManager != null)
					ProgressManager.AnnounceStep("Caricamento modello predefinito");
				// Serve la chiave primaria per salvare il nome del file
				ID_RGD = Guid.NewGuid().ToString();
				// Ricerca modello
				string currentFileId = null;
				// ID_RGD was replaced by a fresh GUID just before this lookup, so FPTR.Prepare
				// receives a letter that already has its key. Any key set by the caller is
				// overwritten at that point.
				if (!GetModelloPredefinito(theSqlTransaction, out currentFileId, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Se esiste associo il modello alla lettera
				if (currentFileId != null)
				{
					// When no template file is found, IDFPTRWD_UID keeps whatever value the caller
					// gave and the create still goes on.
					FPTR theCurrentWordFpt = null; // Si crea uno nuovo
					if (!FPTR.Prepare(theSqlTransaction, this, "IDFPTRWD_UID", currentFileId, out theCurrentWordFpt, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					IDFPTRWD_UID = theCurrentWordFpt.ID_RGD;
				}

				// Verifica se procedere avanti o chiudere
				if (ProgressManager != null && !ProgressManager.ProgressAndContinue())
					return false;

				// Ok
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Copies the service roles onto the new letter inside the create transaction. If
		/// SetDefaultRoles returns false, including after a cancelled progress, that becomes an
		/// ErrorMessageException here and the catch returns false.
		/// </summary>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Assegnazione privilegi di default
				if (!SetDefaultRoles(theSqlTransaction, ProgressManager, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Ok
				return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Closes the progress that OnBeginCreate started, then defers to the base hook.
		/// </summary>
		protected override bool OnEndCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Chiusura progress
				if (ProgressManager != null)
					ProgressManager.EndProgress();
				return base.OnEndCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Blocks date changes that would break the numbering order of letters of the same TLET.
		/// Every other change goes straight to the base hook.
		/// </summary>
		protected override bool OnBeforeUpdate (SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Lettura dal database
				LETT theLettera = new LETT { ID_RGD = ID_RGD };
				// The stored copy, read in the same transaction, is compared with the in-memory
				// DATA_DTC. Nullable inequality also counts a change between null and a date as a
				// change.
				if (!theLettera.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Verifica correttezza data
				if (theLettera.DATA_DTC != DATA_DTC)
				{
					// Lettura dal database dell'eventuale tipo lettera
					TLET theTipoLettera = new TLET { ID_RGD = IDTLET_UID };
					if (!theTipoLettera.Read(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// Si procede solo se ha una numerazione significativa
					if (theTipoLettera.TIPNUMER_TXC != "N")
					{
						// Si controlla solo se era e rimane l'ultima lettera
						bool isUltimaLettera = false;
						// For TLET rows whose TIPNUMER_TXC is not "N", the date may change only
						// while LET_GETIFULTIMALETTERA reports this letter as the last one.
						if (!GetIfUltimaLettera(theSqlTransaction, out isUltimaLettera, out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);

						if (!isUltimaLettera)
						{
							theErrorMessage = new ErrorMessage("Attenzione! La data non può essere cambiata perché la Lettera non è l'ultima della sua tipologia.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
							return false;
						}

						// Si fa anche un controllo col precedente se serve
						LETT theLetteraPrecedente = null;
						if (!GetLetteraPrecedente(theSqlTransaction, out theLetteraPrecedente, out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);

						// The new date is rejected only when it is strictly earlier than the
						// previous letter's date. For example, a previous letter dated the 10th
						// accepts a new date of the 10th but rejects the 5th. A null date on
						// either side compares as false and passes.
						if (theLetteraPrecedente != null)
							if (theLetteraPrecedente.DATA_DTC > DATA_DTC)
							{
								theErrorMessage = new ErrorMessage("Attenzione! La data non può essere cambiata perché sarebbe precedente all'ultima della sua tipologia.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
								return false;
							}

					}
					// E' tutto ok
				}

				// Ok
				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Removes the four kinds of child rows that point at this letter through IDLETT___UID,
		/// namely LPRI, LSER, LARG and ALLT, before the base delete runs. The first failure throws,
		/// so the later deletes and the base delete do not run.
		/// </summary>
		protected override bool OnBeforeDelete (SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Eliminazione privilegi di default
				LPRI theLPri = new LPRI();
				if (!theLPri.Delete(theSqlTransaction, new ParentReference(this, "IDLETT___UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Eliminazione allegati ad eventuali servizi
				LSER theServs = new LSER();
				if (!theServs.Delete(theSqlTransaction, new ParentReference(this, "IDLETT___UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Eliminazione destinatari aggiuntivi
				LARG theArgs = new LARG();
				if (!theArgs.Delete(theSqlTransaction, new ParentReference(this, "IDLETT___UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Eliminazione allegati della lettera
				ALLT theAllegati = new ALLT();
				if (!theAllegati.Delete(theSqlTransaction, new ParentReference(this, "IDLETT___UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// All five list methods follow one pattern. Each reads every row through a ParentReference
		/// of nulls and maps ID_RGD to a display name for a drop-down. They ignore theCustomData
		/// and theParentKeys, always return a null default, and read without a transaction.
		/// </summary>
		public bool UIGetListaTipiLettera (object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiLettera, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaTipiLettera = new List<KeyValuePair<object, string>>();

				TLET theTipoLetteraFilter = new TLET();
				DataTable theTipiLettera = new DataTable();
				if (!theTipoLetteraFilter.Read(new ParentReference(null, null), theTipiLettera, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				foreach (DataRow theTipoLetteraRow in theTipiLettera.Rows)
				{
					TLET theTipoLettera = new TLET();
					theTipoLettera.LoadFromDataRow(theTipoLetteraRow);
					theListaTipiLettera.Add(new KeyValuePair<object, string>(theTipoLettera.ID_RGD, theTipoLettera.NOME_TXG));
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theListaTipiLettera = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Unlike the other lists, services are shown by SIGLA_TXG rather than NOME_TXG.
		/// </summary>
		public bool UIGetListaServizi (object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaServizi, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaServizi = new List<KeyValuePair<object, string>>();

				SERV theServizioFilter = new SERV();
				DataTable theServizi = new DataTable();
				if (!theServizioFilter.Read(new ParentReference(null, null), theServizi, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				foreach (DataRow theServizioRow in theServizi.Rows)
				{
					SERV theServizio = new SERV();
					theServizio.LoadFromDataRow(theServizioRow);
					theListaServizi.Add(new KeyValuePair<object, string>(theServizio.ID_RGD, theServizio.SIGLA_TXG));
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theListaServizi = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Lists REDA rows by NOME_TXG, following the shared list pattern.
		/// </summary>
		public bool UIGetListaRedattori (object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaRedattori, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaRedattori = new List<KeyValuePair<object, string>>();

				REDA theRedattoreFilter = new REDA();
				DataTable theRedattori = new DataTable();
				if (!theRedattoreFilter.Read(new ParentReference(null, null), theRedattori, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				foreach (DataRow theRedattoreRow in theRedattori.Rows)
				{
					REDA theRedattore = new REDA();
					theRedattore.LoadFromDataRow(theRedattoreRow);
					theListaRedattori.Add(new KeyValuePair<object, string>(theRedattore.ID_RGD, theRedattore.NOME_TXG));
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theListaRedattori = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Lists VERI rows by NOME_TXG, following the shared list pattern.
		/// </summary>
		public bool UIGetListaVerificatori (object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaVerificatori, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaVerificatori = new List<KeyValuePair<object, string>>();

				VERI theVerificatoreFilter = new VERI();
				DataTable theVerificatori = new DataTable();
				if (!theVerificatoreFilter.Read(new ParentReference(null, null), theVerificatori, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				foreach (DataRow theVerificatoreRow in theVerificatori.Rows)
				{
					VERI theVerificatore = new VERI();
					theVerificatore.LoadFromDataRow(theVerificatoreRow);
					theListaVerificatori.Add(new KeyValuePair<object, string>(theVerificatore.ID_RGD, theVerificatore.NOME_TXG));
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theListaVerificatori = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Lists FIRM rows by NOME_TXG, the rows that IDFIRM1_UID and IDFIRM2_UID point at.
		/// </summary>
		public bool UIGetListaEstensori(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaEstensori, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaEstensori = new List<KeyValuePair<object, string>>();

				FIRM theEstensoreFilter = new FIRM();
				DataTable theEstensori = new DataTable();
				if (!theEstensoreFilter.Read(new ParentReference(null, null), theEstensori, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				foreach (DataRow theEstensoreRow in theEstensori.Rows)
				{
					FIRM theEstensore = new FIRM();
					theEstensore.LoadFromDataRow(theEstensoreRow);
					theListaEstensori.Add(new KeyValuePair<object, string>(theEstensore.ID_RGD, theEstensore.NOME_TXG));
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theListaEstensori = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Unlike the other lists, this one depends on the service chosen in the form. With no
		/// parent keys, or no IDSERV___UID key, it returns an empty list and true.
		/// </summary>
		public bool UIGetListaDestinatariAstratti (object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaDestinatariAstratti, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaDestinatariAstratti = new List<KeyValuePair<object, string>>();

				// Si mostrano solo i destinatari astratti del servizio selezionato
				if (theParentKeys == null || theParentKeys["IDSERV___UID"] == null)
					return true;      // Va bene comunque

				// Cerca eventuale servizio associato
				SERV theService = null;
				if (theParentKeys["IDSERV___UID"] != null)
				{
					theService = new SERV();
					theService.ID_RGD = theParentKeys["IDSERV___UID"].ToString();
					// The SERV row is read first, so an id that matches no service fails the call
					// instead of returning an empty list.
					if (!theService.Read(out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

				}

				if (theService != null)
				{
					// Lettura di tutti i destinatari astratti associati al servizio cliccato
					DataTable theDestinataries = new DataTable();
					List<SqlParameter> theCustomParameters = new List<SqlParameter>();
					theCustomParameters.Add(new SqlParameter("@ID_SERVIZIO", theService.ID_RGD));
					// LET_LISTDESTINATARIASTRATTI receives the service key as @ID_SERVIZIO, and
					// each row it returns is shown by NOME_TXG.
					if (!SqlServerDriver.ReadCustomTable("LET_LISTDESTINATARIASTRATTI", theCustomParameters, out theDestinataries, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					foreach (DataRow theDestinataryRow in theDestinataries.Rows)
					{
						DEST theDestinatary = new DEST();
						theDestinatary.LoadFromDataRow(theDestinataryRow);
						theListaDestinatariAstratti.Add(new KeyValuePair<object, string>(theDestinatary.ID_RGD, theDestinatary.NOME_TXG));
					}
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theListaDestinatariAstratti = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Picks the next number according to the TIPNUMER_TXC of the TLET row. "N" and any other
		/// unlisted code give 0, "P" counts per CODICE_TXC alone, and "A" also passes DATA_DTC so
		/// the query can count within the year.
		/// </summary>
		private bool GetNumeroLettera (SqlTransaction theSqlTransaction, out long theNumeroLettera, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Acquisizioni
				TLET theTipoLettera = new TLET();
				theTipoLettera.ID_RGD = IDTLET_UID;
				if (!theTipoLettera.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Preparazioni
				theNumeroLettera = 0;

				// Nessuna numerazione
				if (theTipoLettera.TIPNUMER_TXC == "N")
					return true;

				// Numerazione perpetua
				if (theTipoLettera.TIPNUMER_TXC == "P")
				{
					DataTable theDataTable = null;
					List<SqlParameter> theCustomParameters = new List<SqlParameter>();
					theCustomParameters.Add(new SqlParameter("@TIPO_CODICE", theTipoLettera.CODICE_TXC));
					if (!SqlServerDriver.ReadCustomTable("LET_GETNUMEROLETTERAPERPETUABYCODICE", theCustomParameters, theSqlTransaction, out theDataTable, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					// The first cell of the first row is cast to long. An empty result throws at
					// Rows[0], and the catch turns that into false with a number of 0.
					theNumeroLettera = (long)theDataTable.Rows[0][0];
				}

				// Numerazione annuale
				else if (theTipoLettera.TIPNUMER_TXC == "A")
				{
					DataTable theDataTable = null;
					List<SqlParameter> theCustomParameters = new List<SqlParameter>();
					theCustomParameters.Add(new SqlParameter("@TIPO_CODICE", theTipoLettera.CODICE_TXC));
					theCustomParameters.Add(new SqlParameter("@DATA_LETTERA", DATA_DTC));
					if (!SqlServerDriver.ReadCustomTable("LET_GETNUMEROLETTERAANNUALEBYCODICE", theCustomParameters, theSqlTransaction, out theDataTable, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					theNumeroLettera = (long)theDataTable.Rows[0][0];
				}

				// Ok
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theNumeroLettera = 0;
				return false;
			}
		}

		/// <summary>
		/// Asks LET_GETIFULTIMALETTERA about this letter's ID_RGD and takes the first cell as a
		/// bool. An empty result throws and is reported as false.
		/// </summary>
		private bool GetIfUltimaLettera (SqlTransaction theSqlTransaction, out bool theIsUltimaLettera, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable theDataTable = null;
				List<SqlParameter> theCustomParameters = new List<SqlParameter>();
				theCustomParameters.Add(new SqlParameter("@ID_LETTERA", ID_RGD));
				if (!SqlServerDriver.ReadCustomTable("LET_GETIFULTIMALETTERA", theCustomParameters, theSqlTransaction, out theDataTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				theIsUltimaLettera = (bool)theDataTable.Rows[0][0];
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theIsUltimaLettera = false;
				return false;
			}
		}

		/// <summary>
		/// Passes this letter's key together with the TIPNUMER_TXC and CODICE_TXC of its TLET row
		/// to LET_GETLETTERAPRECEDENTE.
		/// </summary>
		private bool GetLetteraPrecedente (SqlTransaction theSqlTransaction, out LETT theLetteraPrecedente, out ErrorMessage theErrorMessage)
		{
			try
			{
				theLetteraPrecedente = null;

				// Lettura TLET
				TLET theTipoLettera = new TLET();
				theTipoLettera.ID_RGD = IDTLET_UID;
				if (!theTipoLettera.Read(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				DataTable theDataTable = null;
				List<SqlParameter> theCustomParameters = new List<SqlParameter>();
				theCustomParameters.Add(new SqlParameter("@ID_LETTERA", ID_RGD));
				theCustomParameters.Add(new SqlParameter("@TIPO_NUMERATORE", theTipoLettera.TIPNUMER_TXC));
				theCustomParameters.Add(new SqlParameter("@TIPO_CODICE", theTipoLettera.CODICE_TXC));
				if (!SqlServerDriver.ReadCustomTable("LET_GETLETTERAPRECEDENTE", theCustomParameters, theSqlTransaction, out theDataTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Only a single returned row becomes a LETT. Zero rows, or two or more, leave the
				// result null, and OnBeforeUpdate then skips the earlier-date check.
				if (theDataTable.Rows.Count == 1)
				{
					theLetteraPrecedente = new LETT();
					theLetteraPrecedente.LoadFromDataRow(theDataTable.Rows[0]);
				}
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theLetteraPrecedente = null;
				return false;
			}
		}

		// Stringa dei destinatari astratti
		public bool ComponiTestoDestinatari (out string theTesto, out ErrorMessage theErrorMessage)
		{
			// Builds the recipient text without storing it anywhere. The text starts with the
			// TESTO_TXX of IDDESTAS_UID when that is set, followed by one line per LDES row. With
			// neither, the text stays null, and with only the header it is returned as it is.
			try
			{
				// Preparazione
				theErrorMessage = null;
				theTesto = null;

				// Lettura dei destinatari
				LDES theLDestinatario = new LDES();
				DataTable theDestinatari = new DataTable();
				// Reads the LDES rows linked to this letter through IDLETT___UID, without a
				// transaction.
				if (!theLDestinatario.Read(new ParentReference(this, "IDLETT___UID"), theDestinatari, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Se c'è un destinatario astratto caricamento del testo astratto da spedire
				if (IDDESTAS_UID != null)
				{
					DEST theDestinatarioAstratto = new DEST();
					theDestinatarioAstratto.ID_RGD = IDDESTAS_UID;
					if (!theDestinatarioAstratto.Read(out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					theTesto = theDestinatarioAstratto.TESTO_TXX;
				}

				// Se ci sono destinari in lista preparazione del testo
				if (theDestinatari.Rows.Count > 0)
				{
					// Gestione riga di intestazione
					if (theTesto != null)  // vuol dire che c'è già la riga di intestazione
						theTesto += Environment.NewLine;
					else
						theTesto = "";

					// Caricamento di tutte le righe dei destinatari
					int theCount = 0;
					// Rows are sorted by INDICE___ING, and theCount tracks position, so every row
					// but the last ends with a newline. For example, two rows where the second has
					// PERCONOS_SNG set give the first name, a newline, "epc", a newline, and then
					// the second name.
					int theCountRowsDestinari = theDestinatari.Rows.Count;
					DataRow[] theRows = theDestinatari.Select("", "INDICE___ING ASC");
					foreach (DataRow theRow in theRows)
					{
						// Preparazione record
						theLDestinatario = new LDES();
						theLDestinatario.LoadFromDataRow(theRow);
						theCount += 1;

						// Lettura del contatto
						CONT theContatto = new CONT();
						theContatto.ID_RGD = theLDestinatario.IDCONT_UID;
						if (!theContatto.Read(out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);

						// Composizione riga di testo del destinatario
						string theNominativo = null;

						//	epc  va messo all'interno della foreach
						if (theLDestinatario.PERCONOS_SNG)
							theTesto += "epc" + Environment.NewLine;


						// Contacts with TIPO_TXC "A" show AZNDNOME_DNM. Any other type shows the
						// title, surname and name, so title T, surname S and name N give "T S N",
						// and a null title drops the leading part and its space.
						if (theContatto.TIPO_TXC == "A")
							theNominativo = theContatto.AZNDNOME_DNM;
						else
						{
							string theTitolo = theContatto.PERSTITL_TXG != null ? theContatto.PERSTITL_TXG + " " : "";
							theNominativo = theTitolo + theContatto.PERSCOGN_COG + " " + theContatto.PERSNOME_NOM;
						}
						theTesto += theNominativo;

						// Sull'ultima riga si mette anche l'indirizzo se c'è un solo destinatario e non c'è il destinatario astratto
						if (theCount < theCountRowsDestinari)
							theTesto += Environment.NewLine;
						else if (theCountRowsDestinari == 1 && IDDESTAS_UID == null)    // se ce n'è uno solo inoltre ... e non c'è il destinatario astratto
						{
							// The address is added only after the last line, only when there is
							// exactly one row and no abstract recipient, and only when both the
							// address and the municipality are non-null. The province code in
							// parentheses is appended when present.
							string theCurrentIndirizzo = null;
							string theCurrentComune = null;
							string theCurrentProvinciaNome = null;
							string theCurrentProvinciaSigla = null;
							string theCurrentCap = null;
							string theCurrentRegione = null;
							string theCurrentNazione = null;
							if (!theContatto.GetIndirizzoPrincipale(null, out theCurrentIndirizzo, out theCurrentComune, out theCurrentProvinciaNome, out theCurrentProvinciaSigla, out theCurrentCap, out theCurrentRegione, out theCurrentNazione, out theErrorMessage))
								throw new ErrorMessageException(theErrorMessage);
							if (theCurrentIndirizzo != null && theCurrentComune != null)
							{
								theTesto += Environment.NewLine;
								theTesto += theCurrentIndirizzo + " " + theCurrentComune;
								if (theCurrentProvinciaSigla != null)
									theTesto += " (" + theCurrentProvinciaSigla + ")";
							}
						}
					}
				}



				// Ok
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theTesto = null;
				return false;
			}
		}

		// Aggiunta destinatari al protocollo di uscita
		public bool AggiungiDestinatariProtocollo (PROT theProtocolloUscita, out bool theDestinatariCreati, out ErrorMessage theErrorMessage)
		{
			// Copies every LDES recipient of this letter into a new PRDS row of the given
			// protocol. theDestinatariCreati becomes true as soon as any rows exist, before any
			// create runs, and is reset to false if one fails.
			try
			{
				// Preparazione
				theDestinatariCreati = false;

				// Lettura dei destinatari
				LDES theLDestinatario = new LDES();
				DataTable theDestinatari = new DataTable();
				if (!theLDestinatario.Read(new ParentReference(this, "IDLETT___UID"), theDestinatari, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Se ci sono destinatari
				if (theDestinatari.Rows.Count > 0)
					theDestinatariCreati = true;

				// Preparazione di tutti gli invii dei destinatari
				DataRow[] theRows = theDestinatari.Select("", "PERCONOS_SNG ASC, INDICE___ING ASC"); // ordino per persone per conoscenza e per indice
				// Sorting by PERCONOS_SNG ascending puts rows with the flag false before rows with
				// it true, and sorts each group by INDICE___ING.
				foreach (DataRow theRow in theRows)
				{
					// Preparazione record
					theLDestinatario = new LDES();
					theLDestinatario.LoadFromDataRow(theRow);

					// Lettura nominativo del destinatario
					string theCurrentDenominazione = null;
					string theCurrentSigla = null;
					string theCurrentCognome = null;
					string theCurrentNome = null;
					string theCurrentTitolo = null;
					string theCurrentCittaIndirizzo = null;
					string theCurrentCitta = null;
					string theCurrentCap = null;
					string theCurrentProvincia = null;
					string theCurrentNazione = null;
					string theCurrentEmail1 = null;
					string theCurrentEmail2 = null;
					string theCurrentFax1 = null;
					string theCurrentFax2 = null;
					PRDS theProtocolloDestinatario = new PRDS();
					// UIGetValoriDestinatario fills the out values from the contact. The same PRDS
					// instance is then reused as the record to create.
					if (!theProtocolloDestinatario.UIGetValoriDestinatario(theLDestinatario.IDCONT_UID, out theCurrentDenominazione, out theCurrentSigla, out theCurrentCognome, out theCurrentNome, out theCurrentTitolo, out theCurrentCittaIndirizzo, out theCurrentCitta, out theCurrentProvincia, out theCurrentCap, out theCurrentNazione, out theCurrentEmail1, out theCurrentEmail2, out theCurrentFax1, out theCurrentFax2, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// Creazione dell'invio
					theProtocolloDestinatario.ID_RGD = null;
					// ID_RGD and TINVID_UID are cleared so that the reused instance is created as
					// a new row linked to theProtocolloUscita.
					theProtocolloDestinatario.TINVID_UID = null;
					theProtocolloDestinatario.PROTID_UID = theProtocolloUscita.ID_RGD;
					theProtocolloDestinatario.INDICE_ING = theLDestinatario.INDICE_ING;
					theProtocolloDestinatario.DESCONID_UID = theLDestinatario.IDCONT_UID;
					theProtocolloDestinatario.PERSCOGN_COG = theCurrentCognome;
					theProtocolloDestinatario.PERSNOME_NOM = theCurrentNome;
					theProtocolloDestinatario.PERSTITO_TXG = theCurrentTitolo;
					theProtocolloDestinatario.AZNDDENM_DNM = theCurrentDenominazione;
					theProtocolloDestinatario.AZNDSIGL_TXG = theCurrentSigla;
					theProtocolloDestinatario.INDIRIZZ_IND = theCurrentCittaIndirizzo;
					theProtocolloDestinatario.CITTA_CIT = theCurrentCitta;
					theProtocolloDestinatario.CAP_CAP = theCurrentCap;
					theProtocolloDestinatario.PROVINC_TXC = theCurrentProvincia;
					theProtocolloDestinatario.NAZIONE_NZE = theCurrentNazione;
					theProtocolloDestinatario.EMAIL1_EML = theCurrentEmail1;
					theProtocolloDestinatario.EMAIL2_EML = theCurrentEmail2;
					theProtocolloDestinatario.FAX1_FAX = theCurrentFax1;
					theProtocolloDestinatario.FAX2_FAX = theCurrentFax2;
					// Each Create is called without a transaction argument, and the first failure
					// throws and stops the loop.
					if (theProtocolloDestinatario.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
						throw new ErrorMessageException(theErrorMessage);
				}


				// Ok
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theDestinatariCreati = false;
				return false;
			}
		}

		// Assegnazione della proprietà predefinita del documento word
		public bool SetDefaultWordDocument (SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// Links the default template as the Word file and saves the letter. It uses the
			// caller's transaction or opens its own, and commits or rolls back only a transaction
			// it opened.
			try
			{
				// Preparazione
				SqlTransaction theCurrentSqlTransaction = theSqlTransaction == null ? SqlServerDriver.GetTransaction() : theSqlTransaction;

				try
				{
					// Ricerca modello
					string currentFileId = null;
					// When no template is found, nothing is changed or updated. A transaction
					// opened here is still committed.
					if (!GetModelloPredefinito(theCurrentSqlTransaction, out currentFileId, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// Se esiste associo il modello alla lettera
					if (currentFileId != null)
					{
						FPTR theCurrentWordFpt = null; // Si crea uno nuovo
						if (!FPTR.Prepare(theCurrentSqlTransaction, this, "IDFPTRWD_UID", currentFileId, out theCurrentWordFpt, out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);
						IDFPTRWD_UID = theCurrentWordFpt.ID_RGD;

						// Update
						if (Update(theCurrentSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
							throw new ErrorMessageException(theErrorMessage);
					}

					// Tutto bene e se è creata qui conferma della transazione
					if (theSqlTransaction == null)
						SqlServerDriver.CommitTransaction(theCurrentSqlTransaction);

					// Ok
					return true;
				}
				catch (Exception theException)
				{
					// Rollback in caso di errori solo se è stata creata localmente (altrimenti c'era già)
					if (theSqlTransaction == null)
						SqlServerDriver.RollbackTransaction(theCurrentSqlTransaction);

					// Propagazione eccezione
					throw theException;
				}
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Looks up a template file id. The MODL row named by the TLET row is tried first, and the
		/// flat LET_GETMODELLODEFAULT list is the fallback. Finding none is not an error: the
		/// result is true with a null id.
		/// </summary>
		private bool GetModelloPredefinito (SqlTransaction theSqlTransaction, out string theIdFile, out ErrorMessage theErrorMessage)
		{
			// Preparazioni
			theErrorMessage = null;
			theIdFile = null;

			try
			{
				// Ricerca modello
				ErrorMessage currentErrorMessage = null;

				// Ricerca esistenza tipo lettera
				TLET theTipoLettera = new TLET();
				theTipoLettera.ID_RGD = IDTLET_UID;
				if (!theTipoLettera.Read(theSqlTransaction, out currentErrorMessage))
					throw new ErrorMessageException(currentErrorMessage);

				// Se c'è un modello predefinito per tipo lettera si ricava fpt
				if (theTipoLettera.IDMODL_UID != null)
				{
					// ricerca modello
					MODL theModello = new MODL();
					// The chain runs from TLET to MODL to FPTR, and the last step yields
					// IDFILE_UID. A broken key at any step fails the whole lookup.
					theModello.ID_RGD = theTipoLettera.IDMODL_UID;
					if (!theModello.Read(theSqlTransaction, out currentErrorMessage))
						throw new ErrorMessageException(currentErrorMessage);

					// Ricerca fpt del modello
					FPTR theFpt = new FPTR();
					theFpt.ID_RGD = theModello.IDFPTR_UID;
					if (!theFpt.Read(theSqlTransaction, out currentErrorMessage))
						throw new ErrorMessageException(currentErrorMessage);

					// Assegnazione
					theIdFile = theFpt.IDFILE_UID;
				}

				// Se non c'è si ricerca nell'elenco piatto di tutti i modelli:quello che ha impostato il checkbox di default e che è per lettere
				else
				{
					DataTable theModelli = null;
					if (!SqlServerDriver.ReadCustomTable("LET_GETMODELLODEFAULT", new List<SqlParameter>(), theSqlTransaction, out theModelli, out currentErrorMessage))
						throw new ErrorMessageException(currentErrorMessage);
					// The fallback is used only when exactly one row comes back, and its first
					// cell is taken as the file id. Zero rows, or several, give null.
					if (theModelli.Rows.Count == 1)
						theIdFile = theModelli.Rows[0][0].ToString();
				}

				// Ok
				theErrorMessage = null;
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theIdFile = null;
				return false;
			}
		}

		/// <summary>
		/// Merges letter data into the linked Word file and stores the result as a new FILE and
		/// FPTR. IDFPTRWD_UID is then repointed at that copy and the letter is updated. Each call
		/// therefore starts from the last compiled version.
		/// </summary>
		public bool CompilaWord (out ErrorMessage theErrorMessage)
		{
			try
			{
				// In caso di record in memoria fittizia
				theErrorMessage = null;
				// A record not yet created, or one with no Word link, has nothing to compile, and
				// the call returns true without touching anything.
				if (RequireCreate() || IDFPTRWD_UID == null)
					return true; // non c'è nulla

				// Apertura del documento di partenza
				Beltevan.SDK.Core.Modules.DMS.Classes.FPTR theFptSource = new Beltevan.SDK.Core.Modules.DMS.Classes.FPTR();
				theFptSource.ID_RGD = IDFPTRWD_UID;
				if (!theFptSource.Read(out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				Beltevan.SDK.Core.Modules.DMS.Classes.FILE theFileSource = new Beltevan.SDK.Core.Modules.DMS.Classes.FILE();
				theFileSource.ID_RGD = theFptSource.IDFILE_UID;
				if (!theFileSource.Read(out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Each file opened here goes into its own new GUID folder under the user's temp
				// folder, keeping its stored NOME_TXG. Files with the same name therefore do not
				// collide.
				string theFileNameSource = Path.Combine(Utility.GetUserTempFolder(), Guid.NewGuid().ToString()); // Directory temporanea
				Directory.CreateDirectory(theFileNameSource);
				theFileNameSource = Path.Combine(theFileNameSource, theFileSource.NOME_TXG);
				if (!theFileSource.Open(theFileNameSource, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Ricerca del mittente
				string theCopiaArgomentiMittente1 = "";
				string theCopiaArgomentiMittente2 = "";
				string theCopiaArgomentiEstensore1 = "";
				string theCopiaArgomentiEstensore2 = "";
				if (IDFIRM1_UID != null)
				{
					FIRM theMittente = new FIRM();
					theMittente.ID_RGD = IDFIRM1_UID;
					if (!theMittente.Read(out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// The three TESTO fields are joined by newlines, and the null ones are
					// skipped. For example, "A", null and "C" give "A", a newline, then "C".
					theCopiaArgomentiEstensore1 += theMittente.TESTO1_TXG;
					theCopiaArgomentiEstensore1 += theMittente.TESTO2_TXG != null ? Environment.NewLine + theMittente.TESTO2_TXG : "";
					theCopiaArgomentiEstensore1 += theMittente.TESTO3_TXG != null ? Environment.NewLine + theMittente.TESTO3_TXG : "";

					// Copia del file del primo mittente
					if (theMittente.IDFPTR_UID != null)
					{
						FPTR theMittenteFpt = new FPTR();
						theMittenteFpt.ID_RGD = theMittente.IDFPTR_UID;
						if (!theMittenteFpt.Read(out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);

						FILE theMittenteFile = new FILE();
						theMittenteFile.ID_RGD = theMittenteFpt.IDFILE_UID;
						if (!theMittenteFile.Read(out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);

						// The signature image is written to its own temp folder. Its path later
						// becomes FIRMA1, and it stays an empty string when the FIRM row has no
						// file.
						theCopiaArgomentiMittente1 = Path.Combine(Utility.GetUserTempFolder(), Guid.NewGuid().ToString()); // Directory temporanea
						Directory.CreateDirectory(theCopiaArgomentiMittente1);
						theCopiaArgomentiMittente1 = Path.Combine(theCopiaArgomentiMittente1, theMittenteFile.NOME_TXG);
						if (!theMittenteFile.Open(theCopiaArgomentiMittente1, out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);
					}
				}

				// Ricerca del secondo mittente
				if (IDFIRM2_UID != null)
				{
					FIRM theMittente = new FIRM();
					theMittente.ID_RGD = IDFIRM2_UID;
					if (!theMittente.Read(out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					theCopiaArgomentiEstensore2 += theMittente.TESTO1_TXG;
					theCopiaArgomentiEstensore2 += theMittente.TESTO2_TXG != null ? Environment.NewLine + theMittente.TESTO2_TXG : "";
					theCopiaArgomentiEstensore2 += theMittente.TESTO3_TXG != null ? Environment.NewLine + theMittente.TESTO3_TXG : "";

					// Copia del file del secondo mittente
					if (theMittente.IDFPTR_UID != null)
					{
						FPTR theMittenteFpt = new FPTR();
						theMittenteFpt.ID_RGD = theMittente.IDFPTR_UID;
						if (!theMittenteFpt.Read(out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);

						FILE theMittenteFile = new FILE();
						theMittenteFile.ID_RGD = theMittenteFpt.IDFILE_UID;
						if (!theMittenteFile.Read(out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);

						theCopiaArgomentiMittente2 = Path.Combine(Utility.GetUserTempFolder(), Guid.NewGuid().ToString()); // Directory temporanea
						Directory.CreateDirectory(theCopiaArgomentiMittente2);
						theCopiaArgomentiMittente2 = Path.Combine(theCopiaArgomentiMittente2, theMittenteFile.NOME_TXG);
						if (!theMittenteFile.Open(theCopiaArgomentiMittente2, out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);
					}
				}

				// ricerca allegati
				ALLT theAlloggiamento = new ALLT();
				DataTable theAllegati = new DataTable();
				// The ALLT rows are used only to count those published on the web for the ALLEGATI
				// field.
				if (!theAlloggiamento.Read(new ParentReference(this, "IDLETT___UID"), theAllegati, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);


				// ricerca redattori
				REDA theRedattore = null;
				if (IDREDA_UID != null)
				{
					theRedattore = new REDA();
					theRedattore.ID_RGD = IDREDA_UID;
					if (!theRedattore.Read(out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

				// ricerca verificatori
				VERI theVerificatore = null;
				if (IDVERI_UID != null)
				{
					theVerificatore = new VERI();
					theVerificatore.ID_RGD = IDVERI_UID;
					if (!theVerificatore.Read(out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}


				// ricerca dei servizi
				SERV theService = null;
				if (IDSERV_UID != null)
				{
					theService = new SERV();
					theService.ID_RGD = IDSERV_UID;
					if (!theService.Read(out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

				}

				// ricerca del protocollo
				PROT theProtocollo = null;
				if (IDPROTUS_UID != null)
				{
					theProtocollo = new PROT();
					theProtocollo.ID_RGD = IDPROTUS_UID;
					if (!theProtocollo.Read(out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

				// Preparazione dei campi fields con valori
				SortedList theFieldsTable = new SortedList();
				DateTime? theCurrentData = DATA_DTC;
				long theCurrentNumeroLettera = NUMERO_ING;
				string theCurrentOggetto = OGGETTO_TXC;
				theFieldsTable.Add("OGGETTO", theCurrentOggetto);
				// DATA uses the current culture's full month name. ANNO and ANNO2 give four and
				// two digit years, and each .Value throws if DATA_DTC is null.
				theFieldsTable.Add("DATA", theCurrentData.Value.ToString("dd MMMM yyyy"));
				theFieldsTable.Add("ANNO", theCurrentData.Value.ToString("yyyy"));
				theFieldsTable.Add("ANNO2", theCurrentData.Value.ToString("yy"));
				theFieldsTable.Add("SERVIZIO", theService == null ? "" : theService.SIGLA_TXG);
				// NUMERO pads the number to five digits and NUMERO0 keeps it as it is, so 42 gives
				// "00042" and "42".
				theFieldsTable.Add("NUMERO", theCurrentNumeroLettera.ToString("00000"));
				theFieldsTable.Add("NUMERO0", theCurrentNumeroLettera.ToString());
				theFieldsTable.Add("REDATTORE", theRedattore == null ? "" : theRedattore.SIGLA_TXG);
				theFieldsTable.Add("VERIFICATORE", theVerificatore == null ? "" : theVerificatore.SIGLA_TXG);
				theFieldsTable.Add("ESTENSORE1", theCopiaArgomentiEstensore1);
				theFieldsTable.Add("ESTENSORE2", theCopiaArgomentiEstensore2);
				theFieldsTable.Add("DESTINATARI", DESTINAT_TXC);
				// Protocol numbers are padded to seven digits. Number 1234 gives "0001234 del "
				// plus the short date, and both PROTOCOLLO_NUMERO and PROTOCOLLO_ANNO give the
				// two-digit year, "/", and "0001234".
				theFieldsTable.Add("PROTOCOLLO", theProtocollo == null ? "" : theProtocollo.PROTNUME_ING.ToString("0000000") + " del " + theProtocollo.PROTDATA_DTR.Value.ToShortDateString());
				theFieldsTable.Add("PROTOCOLLO_NUMERO", theProtocollo == null ? "" : theProtocollo.PROTDATA_DTR.Value.ToString("yy") + "/" + theProtocollo.PROTNUME_ING.ToString("0000000"));
				theFieldsTable.Add("PROTOCOLLO_NUMERO7", theProtocollo == null ? "" : theProtocollo.PROTNUME_ING.ToString("0000000"));
				theFieldsTable.Add("PROTOCOLLO_NUMERO0", theProtocollo == null ? "" : theProtocollo.PROTNUME_ING.ToString());
				theFieldsTable.Add("PROTOCOLLO_DATA", theProtocollo == null ? "" : theProtocollo.PROTDATA_DTR.Value.ToShortDateString());
				theFieldsTable.Add("PROTOCOLLO_ANNO2", theProtocollo == null ? "" : theProtocollo.PROTDATA_DTR.Value.ToString("yy"));
				theFieldsTable.Add("PROTOCOLLO_ANNO4", theProtocollo == null ? "" : theProtocollo.PROTDATA_DTR.Value.ToString("yyyy"));
				theFieldsTable.Add("PROTOCOLLO_ANNO", theProtocollo == null ? "" : theProtocollo.PROTDATA_DTR.Value.ToString("yy") + "/" + theProtocollo.PROTNUME_ING.ToString("0000000"));
				// Only attachments with PUBBLWEB_SNG = 1 count. Zero gives an empty string, one
				// gives "All.: c.s." and three give "All.: 3".
				DataRow[] theAllegatiPubblicati = theAllegati.Select("PUBBLWEB_SNG = 1", "");
				if (theAllegatiPubblicati.Length == 0)
					theFieldsTable.Add("ALLEGATI", "");
				else if (theAllegatiPubblicati.Length == 1)
					theFieldsTable.Add("ALLEGATI", "All.: c.s.");
				else
					theFieldsTable.Add("ALLEGATI", "All.: " + theAllegatiPubblicati.Length.ToString());
				// Preparazione del word e caricamento
				WordProcessor theWordProcessor = new WordProcessor();
				// Fields and images are written in place into the same temp copy, which the code
				// below then stores.
				theWordProcessor.UpdateFields(theFileNameSource, theFieldsTable);     // Campi nel documento

				// Preparazione dei campi images con valori
				theFieldsTable = new SortedList();
				theFieldsTable.Add("FIRMA1", theCopiaArgomentiMittente1);
				theFieldsTable.Add("FIRMA2", theCopiaArgomentiMittente2);
				theWordProcessor.UpdateImages(theFileNameSource, theFieldsTable); // Immagini nel documento

				// Caricamento del documento compilato come nuovo file
				theFileSource = new Beltevan.SDK.Core.Modules.DMS.Classes.FILE();
				if (!theFileSource.Create(theFileNameSource, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Creazione della nuova proprietà
				theFptSource = null;
				// FPTR.Prepare and Update run with no transaction, so the new file and the letter
				// update are separate calls.
				if (!FPTR.Prepare(null, this, "IDFPTRWD_UID", theFileSource.ID_RGD, out theFptSource, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Aggiornamento della lettera
				IDFPTRWD_UID = theFptSource.ID_RGD;
				if (Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
					throw new ErrorMessageException(theErrorMessage);

				// Ok
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Converts the current Word file to a PDF, stores that as a new FILE and FPTR, sets
		/// IDFTPRPD_UID and updates the letter. Nothing happens for a record not yet created or one
		/// without a Word link.
		/// </summary>
		public bool GeneraPdf(out ErrorMessage theErrorMessage)
		{
			// Preparazione files
			try
			{
				theErrorMessage = null;

				// In caso di record in memoria fittizio
				if (RequireCreate() || IDFPTRWD_UID == null)
					return true;    // non c'è nulla

				// Prima si ricava il file associato
				if (IDFPTRWD_UID == null)
					return true;

				// Apertura del documento di partenza
				string theWordFileName = null;
				Beltevan.SDK.Core.Modules.DMS.Classes.FPTR theWordFpt = new Beltevan.SDK.Core.Modules.DMS.Classes.FPTR();
				theWordFpt.ID_RGD = IDFPTRWD_UID;
				if (!theWordFpt.Read(out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				Beltevan.SDK.Core.Modules.DMS.Classes.FILE theWordFileSource = new Beltevan.SDK.Core.Modules.DMS.Classes.FILE();
				theWordFileSource.ID_RGD = theWordFpt.IDFILE_UID;
				if (!theWordFileSource.Read(out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				theWordFileName = Path.Combine(Utility.GetUserTempFolder(), Guid.NewGuid().ToString()); // Directory temporanea
				Directory.CreateDirectory(theWordFileName);
				theWordFileName = Path.Combine(theWordFileName, theWordFileSource.NOME_TXG);
				if (!theWordFileSource.Open(theWordFileName, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Nome del file pdf e relativa directory
				string thePdfFileName = Path.Combine(Utility.GetUserTempFolder(), Guid.NewGuid().ToString()); // Directory temporanea
				Directory.CreateDirectory(thePdfFileName);
				// The PDF name is the Word name without its extension, then "_" and the yyyyMMdd
				// of DATA_DTC, then "_" and a five-digit number unless the number is 0. Number 7
				// gives "Lettera_<yyyyMMdd>_00007.pdf" for Lettera.docx.
				thePdfFileName = Path.Combine(thePdfFileName, Path.GetFileNameWithoutExtension(theWordFileName));
				thePdfFileName += "_" + DATA_DTC.Value.ToString("yyyyMMdd");
				thePdfFileName += NUMERO_ING == 0 ? "" : "_" + NUMERO_ING.ToString("00000");
				thePdfFileName += ".pdf";

				// Generazione del pdf
				WordProcessor theWordProcessor = new WordProcessor();
				// The PDF goes to a separate GUID temp folder from the Word copy, and the FILE
				// below is created from that path.
				theWordProcessor.GeneratePDF(theWordFileName, thePdfFileName);

				// Caricamento del file Pdf							
				Beltevan.SDK.Core.Modules.DMS.Classes.FILE thePdfFileSource = new Beltevan.SDK.Core.Modules.DMS.Classes.FILE();
				thePdfFileSource.POSTPENC_ING = 1; // Serve per non cambiare il file name nel conteggio della post
				if (!thePdfFileSource.Create(thePdfFileName, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Creazione della nuova proprietà
				Beltevan.SDK.Core.Modules.DMS.Classes.FPTR thePdfFpt = null;
				if (!FPTR.Prepare(null, this, "IDFTPRPD_UID", thePdfFileSource.ID_RGD, out thePdfFpt, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Aggiornamento della lettera
				IDFTPRPD_UID = thePdfFpt.ID_RGD;
				if (Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
					throw new ErrorMessageException(theErrorMessage);

				// Ok
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		// Incipit della lettera
		public bool EstraiIncipit (out ErrorMessage theErrorMessage)
		{
			// Fills INCIPIT_TXC from the Word text that follows the subject and saves the letter.
			// Nothing happens for a record not yet created or one without a Word link.
			try
			{
				// In caso di record in memoria fittizio
				theErrorMessage = null;
				if (RequireCreate() || IDFPTRWD_UID == null)
					return true;    // non c'è nulla

				// Prima si ricava il file associato
				if (IDFPTRWD_UID == null)
					return true;

				// Apertura del documento di partenza
				string theWordFileName = null;
				Beltevan.SDK.Core.Modules.DMS.Classes.FPTR theWordFpt = new Beltevan.SDK.Core.Modules.DMS.Classes.FPTR();
				theWordFpt.ID_RGD = IDFPTRWD_UID;
				if (!theWordFpt.Read(out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				Beltevan.SDK.Core.Modules.DMS.Classes.FILE theWordFileSource = new Beltevan.SDK.Core.Modules.DMS.Classes.FILE();
				theWordFileSource.ID_RGD = theWordFpt.IDFILE_UID;
				if (!theWordFileSource.Read(out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				theWordFileName = Path.Combine(Utility.GetUserTempFolder(), Guid.NewGuid().ToString()); // Directory temporanea
				Directory.CreateDirectory(theWordFileName);
				theWordFileName = Path.Combine(theWordFileName, theWordFileSource.NOME_TXG);
				if (!theWordFileSource.Open(theWordFileName, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Estrazione del testo
				string theTestoCompleto = null;
				WordProcessor theWordProcessor = new WordProcessor();
				theWordProcessor.GetText(theWordFileName, out theTestoCompleto);
				// When GetText yields no text, the method returns false with a null error message
				// and makes no update.
				if (theTestoCompleto == null)
					return false;

				// Identificazione incipit
				int theIndex = theTestoCompleto.IndexOf(OGGETTO_TXC.Trim());
				if (theIndex >= 0)
				{
					// From where the trimmed subject starts, the match plus OGGETTO_TXC.Length
					// characters are cut. For example, a subject "Avviso" found at index 9 removes
					// 15 characters, and the rest is trimmed.
					theIndex += OGGETTO_TXC.Length;
					theTestoCompleto = theTestoCompleto.Remove(0, theIndex).Trim();
					// The remaining text is passed to TroncaTestoLungo with a limit of 300 before
					// it is stored.
					theTestoCompleto = Utility.TroncaTestoLungo(theTestoCompleto, 300);
					INCIPIT_TXC = theTestoCompleto;
				}
				else
					INCIPIT_TXC = "";
				// Aggiornamento della lettera
				if (Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
					throw new ErrorMessageException(theErrorMessage);

				// Ok
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		// Aggiunge privilegi al documento sulla base del servizio predefinito
		public bool SetDefaultRoles(SqlTransaction theSqlTransaction, IProgressManager theProgressionManager, out ErrorMessage theErrorMessage)
		{
			// Replaces the letter's LPRI rows with one per SPRI role of its service. Old rows are
			// always deleted first, so with no service the letter ends with none. It returns false
			// with no new error message if the progress is cancelled.
			try
			{
				// Notifica
				if (theProgressionManager != null)
					theProgressionManager.AnnounceStep("Eliminazione privilegi correnti");

				// Eliminazione privilegi di default
				LPRI theLPri = new LPRI();
				// The delete runs in the caller's transaction, through the same IDLETT___UID link
				// that OnBeforeDelete uses.
				if (!theLPri.Delete(theSqlTransaction, new ParentReference(this, "IDLETT___UID"), out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Avanza se bisogna
				if (theProgressionManager != null && !theProgressionManager.ProgressAndContinue())
					return false;

				// Notifica
				if (theProgressionManager != null)
					theProgressionManager.AnnounceStep("Aggiunta privilegi predefiniti");

				// Se c'è un servizio associato
				if (IDSERV_UID != null)
				{
					// Lettura del servizio
					SERV theService = new SERV();
					theService.ID_RGD = IDSERV_UID;
					if (!theService.Read(theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// Lettura dei privilegi in servizio se ci sono
					DataTable theDataTable = new DataTable();
					SPRI theServicePrivilege = new SPRI();
					if (!theServicePrivilege.Read(new BoundEntity.ParentReference(theService, "IDSERV___UID"), theDataTable, theSqlTransaction, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					// Associazione privilegi
					foreach (DataRow theDataRow in theDataTable.Rows)
					{
						// Preparazioen record
						theServicePrivilege = new SPRI();
						theServicePrivilege.LoadFromDataRow(theDataRow);

						// Aggiunta del privilegio
						LPRI theLettersPrivilege = new LPRI();
						// Each new LPRI row ties this letter's ID_RGD to the IDRUOL_UID of one
						// service role, so OnBeforeCreate must have set ID_RGD before this runs
						// during create.
						theLettersPrivilege.IDLETT_UID = ID_RGD;
						theLettersPrivilege.IDRUOL_UID = theServicePrivilege.IDRUOL_UID;
						if (theLettersPrivilege.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							throw new ErrorMessageException(theErrorMessage);
					}

					// Avanza se bisogna
					if (theProgressionManager != null && !theProgressionManager.ProgressAndContinue())
						return false;
				}


				// Ok
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		#endregion Public Methods
	}
}
