/*
 * Maps the MDL_AGE_APPU table to a bound entity and serves it in three ways: public API methods
 * that build SQL text from request parameters, entity lifecycle hooks that enforce date and status
 * rules, and helper queries used by other screens and site code. The API methods share one
 * pattern: each filter adds numbered SqlParameters plus a SQL fragment, optional joins collect in
 * one string, and each query over appointments keeps only rows with PUBBSITO_SNG = 1. Results come
 * back as the nested serializable classes, whose DataRow constructors expect the column aliases
 * those queries produce. The lifecycle hooks run inside the caller's transaction: status changes
 * sync two flags, create and update default the day count, and delete removes child records first.
 * Each method turns ordinary exceptions into a false return with an ErrorMessage; only the API
 * methods let APIExceptionBase escape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.AGE.Queries;
using Beltevan.SDK.Core.Modules.EML.Classes;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.API;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.AGE.Classes
{
	/// <summary>
	/// Entity bound to MDL_AGE_APPU. Each public field below is one table column, named after that
	/// column with its padding underscores dropped, so TITOLO_TXG stands for TITOLO___TXG. The SQL
	/// built in the API methods uses the padded column names, so a column rename must be made in
	/// both places.
	/// </summary>
	[TableBinding("MDL_AGE_APPU", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-AGE-APPU")]
	public class APPU : BoundEntity
	{

		[FieldBinding("IDSITO___UID", null, true, true, "Id Sito Web CMS")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(SITW))]
		[PartNumber("CN4366ZD")]
		public string IDSITO_UID;

		/// <summary>
		/// Optional tag reference. The API queries left-join MDL_AGE_TAGG on it, so an appointment
		/// without a tag is still returned, with TAG set to an empty string. UIGetListaTags keeps
		/// the current value selectable even after that tag stops being active.
		/// </summary>
		[FieldBinding("IDTAG____UID", null, true, true, "Id Tag")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(TAGG))]
		[PartNumber("GN1366VD")]
		public string IDTAG_UID;

		/// <summary>
		/// Optional appointment type reference. Validate reads the type it points to when an
		/// inscription start date is set, and PreparaInvioMassivoPartecipanti puts the type's name
		/// into the mailing subject.
		/// </summary>
		[FieldBinding("IDTIPOAP_UID", null, true, true, "Id Tipo Appuntamento")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(TPAP))]
		[PartNumber("FN4366VD")]
		public string IDTIPOAP_UID;

		/// <summary>
		/// Every API query over appointments reaches the calendar through an INNER JOIN on this
		/// column. A row whose calendar ID is null or points at no calendar is therefore missing
		/// from list, detail and date lookup results. The UI list methods read the same key from
		/// the parent keys to scope their choices.
		/// </summary>
		[FieldBinding("IDCALEND_UID", null, false, true, "Id Calendario")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CALE))]
		[PartNumber("FN1366VD")]
		public string IDCALEND_UID;

		[FieldBinding("INFOECON_TXX", null, true, true, "Informazioni Economiche")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("IN2376ED")]
		public string INFOECON_TXX;

		[FieldBinding("NOTE_____TXX", null, true, true, "Note")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("GN8366VD")]
		public string NOTE_TXX;

		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("KN5376ED")]
		public string CODICE_TXC;

		[FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("GN0366VD")]
		public string DESCRIZ_TXX;

		/// <summary>
		/// The title feeds the keyword search (together with the city), GetSummary, the talking ID
		/// in GetTalkingId, the ICS SUMMARY and DESCRIPTION lines, and the end of the mailing
		/// subject.
		/// </summary>
		[FieldBinding("TITOLO___TXG", null, true, true, "Titolo")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("FN5366VD")]
		public string TITOLO_TXG;

		[FieldBinding("DTFINEIS_DTC", null, true, true, "Data e Ora di Fine Iscrizione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("TN1366YD")]
		public DateTime? DTFINEIS_DTC;

		[FieldBinding("FILECAMP_FLG", null, true, true, "File Banner Campagna")]
		[FieldRuleString("FLG", false, null)]
		[PartNumber("IN4366VD")]
		public string FILECAMP_FLG;

		/// <summary>
		/// Gate for public exposure. Each API query over appointments requires this flag to be 1,
		/// and GetTalkingId creates a talking ID only while it is true.
		/// </summary>
		[FieldBinding("PUBBSITO_SNG", null, true, true, "Pubblicazione su Sito Web")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("GN7366VD")]
		public bool PUBBSITO_SNG;

		[FieldBinding("URLVIDEO_TXG", null, true, true, "URL Video")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("GN3366VD")]
		public string URLVIDEO_TXG;

		[FieldBinding("NOTEISCR_TXX", null, true, true, "Note dell'Iscrizione")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("RN3366YD")]
		public string NOTEISCR_TXX;

		[FieldBinding("PROMOTOR_TXG", null, true, true, "Promotore")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("FN9366VD")]
		public string PROMOTOR_TXG;

		[FieldBinding("DTINAVVI_DTC", null, true, true, "data Inizio Avviso")]
		[FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
		[PartNumber("IN3366VD")]
		public DateTime? DTINAVVI_DTC;

		/// <summary>
		/// Start of the appointment. The API period filters test this column alone, it drives list
		/// ordering and the ICS fallback event, and together with DATAFINE_DTC it gives the day
		/// span used for GIORNATE_ING. OnBeforeUpdate refuses to change it once the record has left
		/// BOZZA.
		/// </summary>
		[FieldBinding("DATAINIZ_DTC", null, true, true, "Data e Ora di Inizio")]
		[FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
		[PartNumber("FN2366VD")]
		public DateTime? DATAINIZ_DTC;

		[FieldBinding("FILEISCR_FLG", null, true, true, "File Banner Iscrizione")]
		[FieldRuleString("FLG", false, null)]
		[PartNumber("RN2366YD")]
		public string FILEISCR_FLG;

		[FieldBinding("SOTTOTIT_TXX", null, true, true, "Sottotitolo")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("FN6366VD")]
		public string SOTTOTIT_TXX;

		/// <summary>
		/// City. The keyword filter searches it appended to the title, and the ICS fallback event
		/// puts it in LOCATION ahead of the address.
		/// </summary>
		[FieldBinding("CITTA____CIT", null, true, true, "Città")]
		[FieldRuleString("CIT", false, null)]
		[PartNumber("FN7366VD")]
		public string CITTA_CIT;

		/// <summary>
		/// Zero means not set. OnBeforeCreate and OnBeforeUpdate replace 0 with the inclusive day
		/// span between start and end. Validate checks only a non-zero value, and rejects it when
		/// it exceeds that span.
		/// </summary>
		[FieldBinding("GIORNATE_ING", null, true, true, "Numero Giornate effettive dell'Appuntamento")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("IN5376ED")]
		public long GIORNATE_ING;

		[FieldBinding("FILEAVVI_FLG", null, true, true, "File Banner Avviso")]
		[FieldRuleString("FLG", false, null)]
		[PartNumber("IN5366VD")]
		public string FILEAVVI_FLG;

		[FieldBinding("INDIRIZZ_TXG", null, true, true, "Indirizzo")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("FN8366VD")]
		public string INDIRIZZ_TXG;

		[FieldBinding("DTINCAMP_DTC", null, true, true, "Data Inizio Campagna")]
		[FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
		[PartNumber("IN2366VD")]
		public DateTime? DTINCAMP_DTC;

		/// <summary>
		/// Start of the inscription window. When this is set together with a type, Validate
		/// requires that the type's ISCRIAMM_SNG flag is true. The API returns it as
		/// inscriptionStartDate, or null when the column is empty.
		/// </summary>
		[FieldBinding("DTINIZIS_DTC", null, true, true, "Data e Ora di Inizio Iscrizione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("TN2366YD")]
		public DateTime? DTINIZIS_DTC;

		/// <summary>
		/// APIAppointment joins this value against SYS_DMS_FPTR.ID_______RGD to return the program
		/// file's pointer ID, name and size.
		/// </summary>
		[FieldBinding("FILEPROG_FLG", null, true, true, "File Programma Iscrizione")]
		[FieldRuleString("FLG", false, null)]
		[PartNumber("CN2366ZD")]
		public string FILEPROG_FLG;

		/// <summary>
		/// Reserved appointments are excluded from API list and date lookup results unless the
		/// request sets showReserved.
		/// </summary>
		[FieldBinding("RISERVAT_SNG", null, true, true, "Riservato")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("GN6366VD")]
		public bool RISERVAT_SNG;

		[FieldBinding("DATAFINE_DTC", null, true, true, "Data e Ora di Fine")]
		[FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
		[PartNumber("FN3366VD")]
		public DateTime? DATAFINE_DTC;

		[FieldBinding("URLWEB___TXG", null, true, true, "URL Web")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("GN4366VD")]
		public string URLWEB_TXG;

		/// <summary>
		/// Fallback text: the API returns COALESCE(DESCRIZ__TXX, DESCPUBB_TXX), so this value is
		/// used only when DESCRIZ_TXX is null.
		/// </summary>
		[FieldBinding("DESCPUBB_TXX", null, true, true, "Descrizione per pubblicazione")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("BN8386YD")]
		public string DESCPUBB_TXX;

		[FieldBinding("VOUINECO_TXX", null, true, true, "Info economiche Voucher")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("IN6396FD")]
		public string VOUINECO_TXX;

		/// <summary>
		/// Status date bound to status code BOZZA. Its transition attributes name no status, CONFE
		/// and ANNUL as the other codes, with order numbers 10, 20 and 30. OnBeforeUpdate compares
		/// the current status code against BOZZA to decide whether the dates may still change.
		/// </summary>
		[FieldBinding("DTBOZZA__DTC", "GETDATE()", true, true, "Data di bozza")]
		[FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
		[PartNumber("PN4396HD")]
		[FieldStatusBinding("In bozza", "BOZZA")]
		[FieldStatusTransition(null, 10, "Creazione in bozza")]
		[FieldStatusTransition("CONFE", 20, "Rimetti in bozza")]
		[FieldStatusTransition("ANNUL", 30, "Rimetti in bozza")]
		public DateTime? DTBOZZA_DTC;

		/// <summary>
		/// Status date bound to status code CONFE. Its transition attributes name BOZZA and ANNUL.
		/// OnBeforeSetNativeStatus sets CONFERMA_SNG when the target is CONFE.
		/// </summary>
		[FieldBinding("DTCONFER_DTC", null, true, true, "Data di conferma")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("PN5396HD")]
		[FieldStatusBinding("Confermato", "CONFE")]
		[FieldStatusTransition("BOZZA", 10, "Conferma")]
		[FieldStatusTransition("ANNUL", 20, "Rimetti in confermato")]
		public DateTime? DTCONFER_DTC;

		/// <summary>
		/// Status date bound to status code ANNUL, with a single transition attribute naming CONFE.
		/// Moving to ANNUL sets ANNULLAT_SNG and clears CONFERMA_SNG.
		/// </summary>
		[FieldBinding("DTANNULL_DTC", null, true, true, "Data di annullamento")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("PN6396HD")]
		[FieldStatusBinding("Annullato", "ANNUL")]
		[FieldStatusTransition("CONFE", 10, "Annulla")]
		public DateTime? DTANNULL_DTC;

		/// <summary>
		/// Flag kept in step with the native status by OnBeforeSetNativeStatus: true only after a
		/// move to CONFE.
		/// </summary>
		[FieldBinding("CONFERMA_SNG", null, true, false, "Confermato")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("DN5366ZD")]
		public bool CONFERMA_SNG;

		/// <summary>
		/// Flag kept in step with the native status by OnBeforeSetNativeStatus: true only after a
		/// move to ANNUL.
		/// </summary>
		[FieldBinding("ANNULLAT_SNG", null, true, false, "Annullato")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("GN5366VD")]
		public bool ANNULLAT_SNG;

		/// <summary>
		/// Single-character participation code. UIGetTipiPartecipazione offers P, V and M as its
		/// choices, with P as the default.
		/// </summary>
		[FieldBinding("TIPOPART_TXC", null, true, true, "Tipo partecipazione")]
		[FieldRuleString(1, 1, null, true, null)]
		[PartNumber("HN7396RD")]
		public string TIPOPART_TXC;

		[FieldBinding("LINKVC___TXC", null, true, true, "Link per videoconferenza")]
		[FieldRuleString(0, 1000, null, false, null)]
		[PartNumber("HN8396RD")]
		public string LINKVC_TXC;

		#region Serializable class for API appointment

		/// <summary>
		/// Shape of one appointment in API responses. The DataRow constructor reads columns by the
		/// aliases chosen in APIList and APIAppointment, so renaming an alias in those queries
		/// breaks this mapping.
		/// </summary>
		[Serializable]
		public class appointment
		{
			public string id { get; set; }
			public string calendar { get; set; }
			public string tag { get; set; }
			public string type { get; set; }
			public System.DateTime startDate { get; set; }
			public System.DateTime endDate { get; set; }
			public string city { get; set; }
			public string address { get; set; }
			public string subject { get; set; }
			public string subtitle { get; set; }
			public string sponsor { get; set; }
			public string description { get; set; }
			public string code { get; set; }
			public string urlVideo { get; set; }
			public string urlWeb { get; set; }
			public DateTime? inscriptionStartDate { get; set; }
			public DateTime? inscriptionEndDate { get; set; }
			public FPTR.filePointer galleryCoverFilePointer { get; set; }
			public FPTR.filePointer programFilePointer { get; set; }
			public List<appointmentFile> appointmentFiles { get; set; }
			/// <summary>
			/// Filled from SYS_SEC_RECO.TALKID___TXG, which both queries inner-join on the
			/// appointment ID.
			/// </summary>
			public string talkingId { get; set; }


			/// <summary>
			/// Text columns go through ToString, so a DBNull arrives as an empty string rather than
			/// null. STARTDATE and ENDDATE are cast directly to DateTime, so those two columns must
			/// hold values. The two file-pointer blocks run only when their columns exist and are
			/// non-null.
			/// </summary>
			public appointment(DataRow theDataRow)
			{
				this.id = theDataRow["APPOINTMENTID"].ToString();
				this.calendar = theDataRow["CALENDAR"].ToString();
				this.tag = theDataRow["TAG"].ToString();
				this.subject = theDataRow["SUBJECT"].ToString();
				this.startDate = (DateTime)theDataRow["STARTDATE"];
				this.endDate = (DateTime)theDataRow["ENDDATE"];
				this.address = theDataRow["ADDRESS"].ToString();
				this.city = theDataRow["CITY"].ToString();
				this.type = theDataRow["TYPE"].ToString();
				this.talkingId = theDataRow["APPOINTMENTTALKINGID"].ToString();
				this.subtitle = theDataRow["SUBTITLE"].ToString();
				this.sponsor = theDataRow["SPONSOR"].ToString();
				this.description = theDataRow["DESCRIPTION"].ToString();
				this.urlVideo = theDataRow["URLVIDEO"].ToString();
				this.urlWeb = theDataRow["URLWEB"].ToString();
				this.code = theDataRow["CODE"].ToString();
				// Inscription dates keep null as null, unlike the text fields, because DBNull is
				// checked before the cast.
				this.inscriptionStartDate = (theDataRow["INSCRIPTIONSTART"] != DBNull.Value ? (DateTime?)theDataRow["INSCRIPTIONSTART"] : null);
				this.inscriptionEndDate = (theDataRow["INSCRIPTIONEND"] != DBNull.Value ? (DateTime?)theDataRow["INSCRIPTIONEND"] : null);
				// The same constructor serves two queries. The list query adds the GALLERYCOVER
				// columns only when includeFirstGalleryFile is set, and the detail query adds the
				// PROGRAMFILE columns. Columns.Contains lets a row without these columns leave the
				// pointer null instead of throwing.
				if (theDataRow.Table.Columns.Contains("GALLERYCOVERFILEID") && (theDataRow["GALLERYCOVERFILEID"] != DBNull.Value))
				{
					this.galleryCoverFilePointer = new FPTR.filePointer();
					this.galleryCoverFilePointer.file = new FILE.file();
					this.galleryCoverFilePointer.id = theDataRow["GALLERYCOVERFILEID"].ToString();
					this.galleryCoverFilePointer.file.name = theDataRow["GALLERYCOVERFILENAME"].ToString();
					this.galleryCoverFilePointer.file.size = Convert.ToInt64(theDataRow["GALLERYCOVERFILESIZE"]);
					this.galleryCoverFilePointer.description = theDataRow["GALLERYCOVERFILEDESCRIPTION"].ToString();
					this.galleryCoverFilePointer.index = Convert.ToInt64(theDataRow["GALLERYCOVERFILEINDEX"]);
				}
				// The program file pointer gets only its ID, name and size; its description and
				// index stay unset.
				if (theDataRow.Table.Columns.Contains("PROGRAMFILEID") && (theDataRow["PROGRAMFILEID"] != DBNull.Value))
				{
					this.programFilePointer = new FPTR.filePointer();
					this.programFilePointer.file = new FILE.file();
					this.programFilePointer.id = theDataRow["PROGRAMFILEID"].ToString();
					this.programFilePointer.file.name = theDataRow["PROGRAMFILENAME"].ToString();
					this.programFilePointer.file.size = Convert.ToInt64(theDataRow["PROGRAMFILESIZE"]);
				}
			}


			/// <summary>
			/// One attachment of the detail response. fileType holds the label that the CASE in
			/// APIAppointment's file query maps from the role code, such as GALLERY or PUBLIC
			/// TRACT.
			/// </summary>
			[Serializable]
			public class appointmentFile
			{
				public string fileType { get; set; }
				public FPTR.filePointer filePointer { get; set; }
			}
		}

		#endregion

		#region Serializable class for API list

		/// <summary>
		/// Request body for APIList. Each non-empty list adds an AND-ed filter, and the values
		/// inside one list are OR-ed.
		/// </summary>
		[Serializable]
		public class listInputParams
		{
			/// <summary>
			/// Each keyword is matched with LIKE '%keyword%' against the title and city joined
			/// without a separator.
			/// </summary>
			public List<string> keywords { get; set; }
			public List<string> calendars { get; set; }
			public List<string> tags { get; set; }
			public List<string> types { get; set; }
			public List<string> arguments { get; set; }
			public List<string> argumentsByName { get; set; }
			public List<string> argumentsByCode { get; set; }
			/// <summary>
			/// The backing field starts at true, so showUnreserved reads as true unless a caller
			/// sets it.
			/// </summary>
			private bool ourShowUnreserved = true;
			public bool showReserved { get; set; }
			public bool showUnreserved { get { return ourShowUnreserved; } set { ourShowUnreserved = value; } }
			public bool showConfirmed { get; set; }
			public bool showUnconfirmed { get; set; }
			public bool showOnlyWithTract { get; set; }
			public bool showOnlyWithGallery { get; set; }
			/// <summary>
			/// When true, this single join takes precedence over showOnlyWithTract and
			/// showOnlyWithGallery, which are then ignored.
			/// </summary>
			public bool showOnlyWithGalleryOrTract { get; set; }
			/// <summary>
			/// Adds the GALLERYCOVER columns to each result row, taken from the lowest-index
			/// gallery pointer.
			/// </summary>
			public bool includeFirstGalleryFile { get; set; }
			/// <summary>
			/// Day counts for the default period window; see the worked cases in APIList. startDate
			/// and endDate, when set, replace the computed bounds.
			/// </summary>
			public int showNextDays { get; set; }
			public int showPastDays { get; set; }
			public DateTime? startDate { get; set; }
			public DateTime? endDate { get; set; }
			/// <summary>
			/// pageStart is a 1-based row position, not a page number: pageStart 11 with pageSize
			/// 10 returns rows 11 to 20. Paging applies only when both values are above zero.
			/// </summary>
			public int pageStart { get; set; }
			public int pageSize { get; set; }
			/// <summary>
			/// A value above zero caps both the count and the rows selected; zero means no cap.
			/// </summary>
			public int maxRows { get; set; }
			/// <summary>
			/// null, empty or "asc" sorts ascending and "desc" sorts descending, in any letter
			/// case; any other value fails the call.
			/// </summary>
			public string orderDirection { get; set; }
			/// <summary>
			/// Shuffles the returned page only. Rows are still chosen by start date before the
			/// shuffle.
			/// </summary>
			public bool randomOrderInPage { get; set; }

		}

		/// <summary>
		/// totalRows counts distinct matching appointments, capped at maxRows when that is set.
		/// totalPages is 1 when the request is not paged.
		/// </summary>
		[Serializable]
		public class listOutput
		{
			public List<appointment> appointments { get; set; }
			public int totalRows { get; set; }
			public int totalPages { get; set; }
		}

		#endregion

		#region Serializable class for API appointment

		/// <summary>
		/// Request body for APIAppointment. Each include flag adds one role code to the attachment
		/// query; with no flag set, no attachment query runs.
		/// </summary>
		[Serializable]
		public class appointmentInputParams
		{
			public string appointmentId { get; set; }
			public bool includePublicAttachments { get; set; }
			public bool includePrivateAttachments { get; set; }
			public bool includePublicTracts { get; set; }
			public bool includePrivateTracts { get; set; }
			public bool includeGalleryPictures { get; set; }
		}

		[Serializable]
		public class appointmentOutput
		{
			public appointment appointment { get; set; }
		}


		#endregion

		#region Serializable class for API dateLookup

		[Serializable]
		public class dateLookupInputParams
		{
			public List<string> calendars { get; set; }
			public List<string> tags { get; set; }
			public List<string> types { get; set; }
			private bool ourShowUnreserved = true;
			public bool showReserved { get; set; }
			public bool showUnreserved { get { return ourShowUnreserved; } set { ourShowUnreserved = value; } }
			public bool showConfirmed { get; set; }
			public bool showUnconfirmed { get; set; }
			public bool showOnlyWithTract { get; set; }
			public bool showOnlyWithGallery { get; set; }
			public int showNextDays { get; set; }
			public int showPastDays { get; set; }
			public string orderDirection { get; set; }
			/// <summary>
			/// A .NET format string passed to the SQL FORMAT function; empty or null means "yyyy".
			/// </summary>
			public string outputFormat { get; set; }
		}

		[Serializable]
		public class dateLookupOutput
		{
			public List<string> values { get; set; }
		}

		[Serializable]
		public class icsInputParams
		{
			public string appointmentId { get; set; }
		}

		#endregion

		#region Serializable class for API argumentLookup

		/// <summary>
		/// Argument row of APIArgumentLookup. The constructor reads the ID, CODE and NAME aliases
		/// of that query.
		/// </summary>
		[Serializable]
		public class argument
		{
			public string id { get; set; }
			public string name { get; set; }
			public string code { get; set; }

			public argument(DataRow theDataRow)
			{
				this.id = theDataRow["ID"].ToString();
				this.code = theDataRow["CODE"].ToString();
				this.name = theDataRow["NAME"].ToString();
			}
		}

		[Serializable]
		public class argumentLookupInputParams
		{
			public string calendar { get; set; }
			public string orderDirection { get; set; }
		}

		[Serializable]
		public class argumentLookupOutput
		{
			public List<argument> arguments { get; set; }
		}

		#endregion

		#region API List

		/// <summary>
		/// Runs three statements on one transaction. The first counts matching appointments. The
		/// second writes the ordered IDs of the requested rows into a uniquely named global temp
		/// table. The third joins that table back to the appointment and its lookups. Every filter
		/// fragment and join is appended identically to the first two statements, so the count and
		/// the selected rows agree. Returns true with appointments in row order, false with an
		/// ErrorMessage on failure.
		/// </summary>
		public bool APIList(APIRequestContext theAPIRequestContext, APPU.listInputParams theListInputParams, out APPU.listOutput theListOutput, out ErrorMessage theErrorMessage)
		{
			try
			{
				theListOutput = new listOutput();
				theListOutput.appointments = new List<appointment>();

				DataTable rawTable = new DataTable();
				DataTable filteredTable = new DataTable();
				List<SqlParameter> parameters = new List<SqlParameter>();


				#region Keywords Filter

				string keywordsFilter = "";
				// Keywords become parameters @KEYWORD_1, @KEYWORD_2 and so on, numbered from 1.
				// Only the parameter names enter the SQL text, and the conditions are OR-ed inside
				// one AND group. With two keywords the fragment reads AND (title+city LIKE
				// '%'+@KEYWORD_1+'%' OR title+city LIKE '%'+@KEYWORD_2+'%').
				if (theListInputParams.keywords != null && theListInputParams.keywords.Count > 0)
				{
					for (int i = 1; i <= theListInputParams.keywords.Count; ++i)
					{
						string keyWord = theListInputParams.keywords[i - 1];

						string parameterName = "@KEYWORD_" + i.ToString();

						parameters.Add(SqlServerDriver.GetTypedParameter(parameterName, keyWord));

						keywordsFilter += ((keywordsFilter == "") ? "" : " OR ") + @" MDL_AGE_APPU.TITOLO___TXG + COALESCE(MDL_AGE_APPU.CITTA____CIT, '') LIKE '%' + " + parameterName + " + '%'";
					}

					keywordsFilter = @" AND (" + keywordsFilter + ")";
				}

				#endregion

				#region Calendar Filter

				string calendarsFilter = "";
				// Calendar names are compared with MDL_AGE_CALE.NOME_____TXG. That table is always
				// inner-joined by the queries, so this filter needs no join of its own. Two
				// calendars give IN (@CALENDAR_1,@CALENDAR_2).
				if (theListInputParams.calendars != null && theListInputParams.calendars.Count > 0)
				{
					for (int i = 1; i <= theListInputParams.calendars.Count; ++i)
					{
						string calendar = theListInputParams.calendars[i - 1];

						string parameterName = "@CALENDAR_" + i.ToString();

						parameters.Add(SqlServerDriver.GetTypedParameter(parameterName, calendar));

						calendarsFilter += ((calendarsFilter == "") ? "" : ",") + parameterName;
					}

					calendarsFilter = @" AND MDL_AGE_CALE.NOME_____TXG IN (" + calendarsFilter + ")";
				}

				#endregion

				#region Tags Filter

				string tagsFilter = "";
				string tagsJoin = "";
				// The tag table is joined LEFT OUTER, but the IN condition in WHERE drops every
				// row whose tag is missing or not in the list. tagsJoin collects all the optional
				// joins, not only the tag join.
				if (theListInputParams.tags != null && theListInputParams.tags.Count > 0)
				{
					for (int i = 1; i <= theListInputParams.tags.Count; ++i)
					{
						string tag = theListInputParams.tags[i - 1];

						string parameterName = "@TAG_" + i.ToString();

						parameters.Add(SqlServerDriver.GetTypedParameter(parameterName, tag));

						tagsFilter += ((tagsFilter == "") ? "" : ",") + parameterName;
					}

					tagsFilter = @" AND MDL_AGE_TAGG.NOME_____TXG IN (" + tagsFilter + ")";
					tagsJoin += " LEFT OUTER JOIN";
					tagsJoin += " MDL_AGE_TAGG ON MDL_AGE_APPU.IDTAG____UID = MDL_AGE_TAGG.ID_______RGD";
				}

				#endregion

				#region Types Filter

				string typesFilter = "";
				// The type join is appended to the same tagsJoin string. It must be present
				// because typesFilter refers to MDL_AGE_TPAP.
				if (theListInputParams.types != null && theListInputParams.types.Count > 0)
				{
					for (int i = 1; i <= theListInputParams.types.Count; ++i)
					{
						string type = theListInputParams.types[i - 1];

						string parameterName = "@TYPE_" + i.ToString();

						parameters.Add(SqlServerDriver.GetTypedParameter(parameterName, type));

						typesFilter += ((typesFilter == "") ? "" : ",") + parameterName;
					}

					typesFilter = @" AND MDL_AGE_TPAP.NOME_____TXG IN (" + typesFilter + ")";
					tagsJoin += " LEFT OUTER JOIN";
					tagsJoin += " MDL_AGE_TPAP ON MDL_AGE_APPU.IDTIPOAP_UID = MDL_AGE_TPAP.ID_______RGD";
				}

				#endregion

				#region Arguments Filter

				string argumentsFilter = "";
				// Argument IDs are matched on the link table MDL_AGE_APAR. The join it needs is
				// added after all three argument filters are built.
				if (theListInputParams.arguments != null && theListInputParams.arguments.Count > 0)
				{
					for (int i = 1; i <= theListInputParams.arguments.Count; ++i)
					{
						string argument = theListInputParams.arguments[i - 1];

						string parameterName = "@ARGOMENTOPERID_" + i.ToString();

						parameters.Add(SqlServerDriver.GetTypedParameter(parameterName, argument));

						argumentsFilter += ((argumentsFilter == "") ? "" : ",") + parameterName;
					}

					argumentsFilter = @" AND MDL_AGE_APAR.IDARGOM__UID IN (" + argumentsFilter + ")";
				}

				string argumentsFilterByName = "";
				if (theListInputParams.argumentsByName != null && theListInputParams.argumentsByName.Count > 0)
				{
					for (int i = 1; i <= theListInputParams.argumentsByName.Count; ++i)
					{
						string argument = theListInputParams.argumentsByName[i - 1];

						string parameterName = "@ARGOMENTOPERNOME_" + i.ToString();

						parameters.Add(SqlServerDriver.GetTypedParameter(parameterName, argument));

						argumentsFilterByName += ((argumentsFilterByName == "") ? "" : ",") + parameterName;
					}

					argumentsFilterByName = @" AND MDL_AGE_ARGM.NOME_____TXG IN (" + argumentsFilterByName + ")";
				}

				string argumentsFilterByCode = "";
				if (theListInputParams.argumentsByCode != null && theListInputParams.argumentsByCode.Count > 0)
				{
					for (int i = 1; i <= theListInputParams.argumentsByCode.Count; ++i)
					{
						string argument = theListInputParams.argumentsByCode[i - 1];

						string parameterName = "@ARGOMENTOPERCODICE_" + i.ToString();

						parameters.Add(SqlServerDriver.GetTypedParameter(parameterName, argument));

						argumentsFilterByCode += ((argumentsFilterByCode == "") ? "" : ",") + parameterName;
					}

					argumentsFilterByCode = @" AND MDL_AGE_ARGM.CODICE___TXG IN (" + argumentsFilterByCode + ")";
				}


				// A single MDL_AGE_APAR join serves all three argument filters. When IDs and names
				// are both given, the same argument link must satisfy both conditions. An
				// appointment matching several arguments yields several rows, which the count's
				// COUNT(DISTINCT) and the listing's GROUP BY fold back into one.
				if ((argumentsFilter != "") || (argumentsFilterByName != "") || (argumentsFilterByCode != ""))
				{
					tagsJoin += " INNER JOIN";
					tagsJoin += " MDL_AGE_APAR ON MDL_AGE_APPU.ID_______RGD = MDL_AGE_APAR.IDAPPUNT_UID";
					if ((argumentsFilterByName != "") || (argumentsFilterByCode != ""))
					{
						tagsJoin += " INNER JOIN";
						tagsJoin += " MDL_AGE_ARGM ON MDL_AGE_APAR.IDARGOM__UID = MDL_AGE_ARGM.ID_______RGD";
					}
				}

				#endregion

				#region Reserved Filter

				string reservedFilter = "";
				// Reserved appointments are excluded unless showReserved is true; the flag
				// defaults to false, so they are excluded by default.
				if (!theListInputParams.showReserved)
				{
					reservedFilter = @" AND MDL_AGE_APPU.RISERVAT_SNG = 0";
				}

				#endregion

				#region Has Tract Filter

				string hasTractFilter = "";

				// These filters work through INNER JOINs on SYS_DMS_FPTR, which drop appointments
				// that have no pointer with a matching role. Following the CASE mapping in
				// APIAppointment, ATAP and ATPA are the tract roles and AGAP the gallery role.
				// With both separate flags set, both joins apply, so an appointment needs a tract
				// and a gallery.
				if (theListInputParams.showOnlyWithGalleryOrTract)
				{
					tagsJoin += " INNER JOIN";
					tagsJoin += " SYS_DMS_FPTR SYS_DMS_FPTR_GALLERY_OR_TRACT ON MDL_AGE_APPU.ID_______RGD = SYS_DMS_FPTR_GALLERY_OR_TRACT.IDENTITY_UID AND (SYS_DMS_FPTR_GALLERY_OR_TRACT.RUOLO____TXC = 'ATAP' OR SYS_DMS_FPTR_GALLERY_OR_TRACT.RUOLO____TXC = 'ATPA' OR SYS_DMS_FPTR_GALLERY_OR_TRACT.RUOLO____TXC = 'AGAP')";
				}
				else
				{
					if (theListInputParams.showOnlyWithTract)
					{
						tagsJoin += " INNER JOIN";
						tagsJoin += " SYS_DMS_FPTR SYS_DMS_FPTR_TRACT ON MDL_AGE_APPU.ID_______RGD = SYS_DMS_FPTR_TRACT.IDENTITY_UID AND (SYS_DMS_FPTR_TRACT.RUOLO____TXC = 'ATAP' OR SYS_DMS_FPTR_TRACT.RUOLO____TXC = 'ATPA')";
					}
					if (theListInputParams.showOnlyWithGallery)
					{
						tagsJoin += " INNER JOIN";
						tagsJoin += " SYS_DMS_FPTR SYS_DMS_FPTR_GALLERY ON MDL_AGE_APPU.ID_______RGD = SYS_DMS_FPTR_GALLERY.IDENTITY_UID AND SYS_DMS_FPTR_GALLERY.RUOLO____TXC = 'AGAP'";
					}
				}

				#endregion

				#region Has Period Filter

				string hasPeriodFilter = "";

				// The window is tested on the start date only, so an appointment that began before
				// the window is left out even if it is still running.
				hasPeriodFilter += " AND MDL_AGE_APPU.DATAINIZ_DTC BETWEEN @STARTDATE AND @ENDDATE";

				// Both counts 0 gives today 00:00:00 to 23:59:59. showPastDays 7 with showNextDays
				// 0 gives now minus 7 days to now. showPastDays 0 with showNextDays 30 gives now
				// to now plus 30 days. Both set gives now minus past days to now plus next days.
				DateTime startDate = (theListInputParams.showPastDays == 0) && (theListInputParams.showNextDays == 0) ? new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day) : (theListInputParams.showPastDays == 0) ? DateTime.Now : DateTime.Now.AddDays(theListInputParams.showPastDays * -1);

				DateTime endDate = (theListInputParams.showPastDays == 0) && (theListInputParams.showNextDays == 0) ? new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59) : (theListInputParams.showNextDays == 0) ? DateTime.Now : DateTime.Now.AddDays(theListInputParams.showNextDays);

				// Explicit bounds replace the computed ones one at a time, so setting only
				// startDate keeps the computed end bound.
				if (theListInputParams.startDate.HasValue)
				{
					startDate = theListInputParams.startDate.Value;
				}

				if (theListInputParams.endDate.HasValue)
				{
					endDate = theListInputParams.endDate.Value;
				}

				parameters.Add(SqlServerDriver.GetTypedParameter("@STARTDATE", startDate));
				parameters.Add(SqlServerDriver.GetTypedParameter("@ENDDATE", endDate));

				#endregion


				#region Sorting

				string sortClause = @"MDL_AGE_APPU.DATAINIZ_DTC";

				// The sort always uses the start date; only the direction varies. The plain
				// Exception thrown for an unknown direction is caught below and returned as false
				// with an ErrorMessage.
				if ((theListInputParams.orderDirection == null) || (theListInputParams.orderDirection == "") || (theListInputParams.orderDirection.ToLower() == "asc"))
				{
					sortClause += " asc";
				}
				else if (theListInputParams.orderDirection.ToLower() == "desc")
				{
					sortClause += " desc";
				}
				else
				{
					throw new Exception("The specified Sort Direction is invalid");
				}

				#endregion


				#region Count Query

				string alternativeCountQuerySql = "";

				alternativeCountQuerySql += "SELECT ";

				// Without maxRows, matching appointments are counted directly. With maxRows, the
				// count runs over a TOP(maxRows) subquery of distinct IDs, so 80 matches with
				// maxRows 50 report totalRows 50.
				if (theListInputParams.maxRows == 0)
				{
					alternativeCountQuerySql += @" COUNT(DISTINCT MDL_AGE_APPU.ID_______RGD)";
					alternativeCountQuerySql += " FROM";
				}
				else
				{
					alternativeCountQuerySql += @" COUNT(DISTINCT ID_______RGD)";
					alternativeCountQuerySql += " FROM";
					alternativeCountQuerySql += " (";
					alternativeCountQuerySql += " SELECT DISTINCT";
					alternativeCountQuerySql += @" TOP(" + theListInputParams.maxRows.ToString() + ")";
					alternativeCountQuerySql += @" MDL_AGE_APPU.ID_______RGD";
					alternativeCountQuerySql += " FROM";
				}
				alternativeCountQuerySql += " MDL_AGE_APPU";
				alternativeCountQuerySql += " INNER JOIN";
				alternativeCountQuerySql += " MDL_AGE_CALE ON MDL_AGE_APPU.IDCALEND_UID = MDL_AGE_CALE.ID_______RGD";
				alternativeCountQuerySql += tagsJoin;
				alternativeCountQuerySql += " WHERE";
				alternativeCountQuerySql += " MDL_AGE_APPU.PUBBSITO_SNG = 1";		// We also need to add the Published Condition
				alternativeCountQuerySql += calendarsFilter;
				alternativeCountQuerySql += keywordsFilter;
				alternativeCountQuerySql += tagsFilter;
				alternativeCountQuerySql += typesFilter;
				alternativeCountQuerySql += argumentsFilter;
				alternativeCountQuerySql += argumentsFilterByName;
				alternativeCountQuerySql += argumentsFilterByCode;
				alternativeCountQuerySql += reservedFilter;
				alternativeCountQuerySql += hasTractFilter;
				alternativeCountQuerySql += hasPeriodFilter;
				if (theListInputParams.maxRows > 0)
				{
					alternativeCountQuerySql += " ) AS SUB1";
				}



				DataTable alternativeCountResult = new DataTable();
				// The count, the temp-table statement and the final read all use this transaction,
				// which is committed only after the last read. The temp table created by the
				// second statement is therefore read within the same transaction.
				SqlTransaction alternativeCountSqlTransaction = SqlServerDriver.GetTransaction();

				if (!SqlServerDriver.ReadCustomTable(alternativeCountQuerySql, parameters, alternativeCountSqlTransaction, out alternativeCountResult, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Worked cases: 23 rows with pageSize 10 give 2 + 1 = 3 pages, and 20 rows give
				// exactly 2. With paging active and no rows, the result is 0. Without paging, the
				// result is fixed at 1.
				theListOutput.totalRows = Convert.ToInt32(alternativeCountResult.Rows[0][0]);
				theListOutput.totalPages = ((theListInputParams.pageSize > 0) && (theListInputParams.pageStart > 0) ? ((theListOutput.totalRows / theListInputParams.pageSize) + ((theListOutput.totalRows % theListInputParams.pageSize != 0) ? 1 : 0)) : 1);

				#endregion

				#region Query Table

				// The ## prefix makes a SQL Server global temp table. A dash-free GUID is appended
				// so that concurrent calls write to different tables.
				string tempTable = @"##TEMPAPPU_" + Guid.NewGuid().ToString().Replace("-", "");
				string queryTempTableSql = "";

				// In paged mode the numbering select becomes a subquery, and an outer select
				// copies only rows ROWNUMBER BETWEEN @PAGESTART AND @PAGEEND into the temp table.
				// pageStart 11 with pageSize 10 binds @PAGEEND = 20.
				if ((theListInputParams.pageStart > 0) && (theListInputParams.pageSize > 0))
				{
					// Create temp table with start and end rows to return
					queryTempTableSql += "SELECT ";
					queryTempTableSql += " ROWNUMBER,";
					queryTempTableSql += " APPUID";
					queryTempTableSql += @" INTO " + tempTable;
					queryTempTableSql += " FROM (";

					parameters.Add(SqlServerDriver.GetTypedParameter("@PAGESTART", theListInputParams.pageStart));
					parameters.Add(SqlServerDriver.GetTypedParameter("@PAGEEND", theListInputParams.pageStart + theListInputParams.pageSize - 1));
				}

				queryTempTableSql += " SELECT";

				// TOP limits the numbering select to the rows it needs, up to the page end and no
				// further than maxRows. pageStart 11, pageSize 10 and maxRows 15 give TOP (15), so
				// the BETWEEN keeps rows 11 to 15. Without paging, pageEnd starts at 0 + 0 - 1 =
				// -1 and is replaced by maxRows.
				if (((theListInputParams.pageStart > 0) && (theListInputParams.pageSize > 0)) || (theListInputParams.maxRows > 0))
				{
					int pageEnd = theListInputParams.pageStart + theListInputParams.pageSize - 1;
					if (theListInputParams.maxRows > 0)
					{
						if (pageEnd == -1)
						{
							pageEnd = theListInputParams.maxRows;
						}
						else if (theListInputParams.maxRows < pageEnd)
						{
							pageEnd = theListInputParams.maxRows;
						}
					}
					queryTempTableSql += @" TOP (" + pageEnd.ToString() + ")";
				}

				// ROW_NUMBER is computed over the grouped rows, so each appointment gets one
				// number. Numbering starts at 1, which is why pageStart is a row position.
				queryTempTableSql += " ROW_NUMBER() OVER(ORDER BY " + sortClause + ") AS ROWNUMBER,";
				queryTempTableSql += " MDL_AGE_APPU.ID_______RGD AS APPUID";
				// Without paging there is no outer select, so this inner select writes into the
				// temp table itself.
				if ((theListInputParams.pageStart <= 0) || (theListInputParams.pageSize <= 0))
				{
					queryTempTableSql += @" INTO " + tempTable;
				}
				queryTempTableSql += " FROM";
				queryTempTableSql += " MDL_AGE_APPU";
				queryTempTableSql += " INNER JOIN";
				queryTempTableSql += " MDL_AGE_CALE ON MDL_AGE_APPU.IDCALEND_UID = MDL_AGE_CALE.ID_______RGD";
				queryTempTableSql += tagsJoin;
				queryTempTableSql += " WHERE";
				queryTempTableSql += " MDL_AGE_APPU.PUBBSITO_SNG = 1";		// We also need to add the Published Condition
				queryTempTableSql += calendarsFilter;
				queryTempTableSql += keywordsFilter;
				queryTempTableSql += tagsFilter;
				queryTempTableSql += typesFilter;
				queryTempTableSql += argumentsFilter;
				queryTempTableSql += argumentsFilterByName;
				queryTempTableSql += argumentsFilterByCode;
				queryTempTableSql += reservedFilter;
				queryTempTableSql += hasTractFilter;
				queryTempTableSql += hasPeriodFilter;
				// Grouping on the ID folds the duplicate rows produced by the argument and
				// file-pointer joins. DATAINIZ_DTC is also in the list because ROW_NUMBER orders
				// by it.
				queryTempTableSql += @" GROUP BY";
				queryTempTableSql += " MDL_AGE_APPU.DATAINIZ_DTC,";
				queryTempTableSql += " MDL_AGE_APPU.ID_______RGD";

				if ((theListInputParams.pageStart > 0) && (theListInputParams.pageSize > 0))
				{
					queryTempTableSql += @" ) AS SUB1";
					queryTempTableSql += " WHERE";
					queryTempTableSql += " ROWNUMBER BETWEEN @PAGESTART AND @PAGEEND";     // To get only selected rows
				}

				// This statement returns nothing; it only fills the temp table that the next query
				// joins.
				if (!SqlServerDriver.ExecuteCustomStatement(queryTempTableSql, parameters, alternativeCountSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				#endregion

				#region Query Results

				string querySql = "";

				querySql += "SELECT";
				querySql += " MDL_AGE_APPU.ID_______RGD AS APPOINTMENTID,";
				querySql += " SYS_SEC_RECO.TALKID___TXG AS APPOINTMENTTALKINGID,";
				querySql += " MDL_AGE_APPU.TITOLO___TXG AS SUBJECT,";
				querySql += " MDL_AGE_APPU.DATAINIZ_DTC AS STARTDATE,";
				querySql += " MDL_AGE_APPU.DATAFINE_DTC AS ENDDATE,";
				querySql += " MDL_AGE_APPU.INDIRIZZ_TXG AS ADDRESS,";
				querySql += " MDL_AGE_APPU.CITTA____CIT AS CITY,";
				querySql += " MDL_AGE_TAGG.NOME_____TXG AS TAG,";
				querySql += " MDL_AGE_TPAP.NOME_____TXG AS TYPE,";
				querySql += " MDL_AGE_CALE.NOME_____TXG AS CALENDAR,";
				querySql += " MDL_AGE_APPU.SOTTOTIT_TXX AS SUBTITLE,";
				querySql += " MDL_AGE_APPU.PROMOTOR_TXG AS SPONSOR,";
				// The main description wins; DESCPUBB_TXX is used only when DESCRIZ__TXX is null.
				querySql += " COALESCE(MDL_AGE_APPU.DESCRIZ__TXX,  MDL_AGE_APPU.DESCPUBB_TXX) AS DESCRIPTION,";
				querySql += " MDL_AGE_APPU.URLVIDEO_TXG AS URLVIDEO,";
				querySql += " MDL_AGE_APPU.URLWEB___TXG AS URLWEB,";
				querySql += " MDL_AGE_APPU.CODICE___TXC AS CODE,";
				querySql += " MDL_AGE_APPU.DTINIZIS_DTC AS INSCRIPTIONSTART,";
				querySql += " MDL_AGE_APPU.DTFINEIS_DTC AS INSCRIPTIONEND";
				if (theListInputParams.includeFirstGalleryFile)
				{
					querySql += ", GALLERY.GALLERYCOVERFILEID,";
					querySql += " GALLERY.GALLERYCOVERFILENAME,";
					querySql += " GALLERY.GALLERYCOVERFILESIZE,";
					querySql += " GALLERY.GALLERYCOVERFILEDESCRIPTION,";
					querySql += " GALLERY.GALLERYCOVERFILEINDEX";
				}
				querySql += " FROM";
				querySql += " MDL_AGE_APPU";
				querySql += " INNER JOIN";
				// The inner join to the temp table keeps only the selected rows and carries
				// ROWNUMBER for the final ORDER BY.
				querySql += " " + tempTable + " ON MDL_AGE_APPU.ID_______RGD = " + tempTable + ".APPUID";
				querySql += " INNER JOIN";
				querySql += " SYS_SEC_RECO ON MDL_AGE_APPU.ID_______RGD = SYS_SEC_RECO.ID_______RGD";
				querySql += " INNER JOIN";
				querySql += " MDL_AGE_CALE ON MDL_AGE_APPU.IDCALEND_UID = MDL_AGE_CALE.ID_______RGD";
				if (theListInputParams.includeFirstGalleryFile)
				{
					// The innermost query finds, for each appointment, the lowest INDEX____ING
					// among its AGAP pointers that have a file. The middle query takes the
					// smallest ID_______IDE among pointers at that index, so a tie still yields
					// one pointer. The outer query adds that file's name and size. The LEFT OUTER
					// JOIN leaves these columns null for appointments without gallery files, which
					// the appointment constructor then skips.
					querySql += " LEFT OUTER JOIN";
					querySql += " (";
					querySql += " SELECT";
					querySql += " SYS_DMS_FPTR.IDENTITY_UID AS APPOINTMENTID,";
					querySql += " SYS_DMS_FPTR.ID_______RGD AS GALLERYCOVERFILEID,";
					querySql += " SYS_DMS_FILE.NOME_____TXG AS GALLERYCOVERFILENAME,";
					querySql += " SYS_DMS_FILE.DIMENS___ING AS GALLERYCOVERFILESIZE,";
					querySql += " SYS_DMS_FPTR.NOTE_____TXG AS GALLERYCOVERFILEDESCRIPTION,";
					querySql += " SYS_DMS_FPTR.INDEX____ING AS GALLERYCOVERFILEINDEX";
					querySql += " FROM";
					querySql += " SYS_DMS_FPTR";
					querySql += " INNER JOIN";
					querySql += " (";
					querySql += " SELECT";
					querySql += " MIN(SYS_DMS_FPTR.ID_______IDE) AS ID_______IDE";
					querySql += " FROM";
					querySql += " SYS_DMS_FPTR";
					querySql += " INNER JOIN";
					querySql += " (";
					querySql += " SELECT";
					querySql += " SYS_DMS_FPTR.IDENTITY_UID AS APPOINTMENTID,";
					querySql += " MIN(SYS_DMS_FPTR.INDEX____ING) AS POSIZIONE";
					querySql += " FROM";
					querySql += " SYS_DMS_FPTR";
					querySql += " INNER JOIN";
					querySql += " SYS_DMS_FILE ON SYS_DMS_FPTR.IDFILE___UID  = SYS_DMS_FILE.ID_______RGD";
					querySql += " WHERE";
					querySql += " SYS_DMS_FPTR.RUOLO____TXC = 'AGAP'";
					querySql += " GROUP BY";
					querySql += " SYS_DMS_FPTR.IDENTITY_UID";
					querySql += " ) AS SUB1 ON SYS_DMS_FPTR.IDENTITY_UID = SUB1.APPOINTMENTID AND SYS_DMS_FPTR.INDEX____ING = SUB1.POSIZIONE AND SYS_DMS_FPTR.RUOLO____TXC = 'AGAP'";
					querySql += " GROUP BY";
					querySql += " APPOINTMENTID";
					querySql += " ) AS SUB1 ON SYS_DMS_FPTR.ID_______IDE = SUB1.ID_______IDE";
					querySql += " INNER JOIN";
					querySql += " SYS_DMS_FILE ON SYS_DMS_FPTR.IDFILE___UID  = SYS_DMS_FILE.ID_______RGD";
					querySql += " ) AS GALLERY ON MDL_AGE_APPU.ID_______RGD = GALLERY.APPOINTMENTID";
				}
				// Tag and type are joined here for display, whatever filters were used. Being
				// outer joins, they keep appointments that have no tag or type.
				querySql += " LEFT OUTER JOIN";
				querySql += " MDL_AGE_TAGG ON MDL_AGE_APPU.IDTAG____UID = MDL_AGE_TAGG.ID_______RGD";
				querySql += " LEFT OUTER JOIN";
				querySql += " MDL_AGE_TPAP ON MDL_AGE_APPU.IDTIPOAP_UID = MDL_AGE_TPAP.ID_______RGD";
				querySql += " ORDER BY";
				// Each row gets RAND with its own seed: ROWNUMBER × 100 × the current millisecond.
				// With ROWNUMBER 3 at millisecond 250 the seed is 75000. Rows are shuffled only
				// within the selected set, because the temp table already holds just those rows.
				if (theListInputParams.randomOrderInPage)
				{
					querySql += @" RAND(" + tempTable + ".ROWNUMBER * 100 * DATEPART(millisecond, getdate()))";
				}
				else
				{
					querySql += " " + tempTable + ".ROWNUMBER";
				}

				// No parameters are passed, because this query has no @ placeholders; the temp
				// table name is written into the text.
				if (!SqlServerDriver.ReadCustomTable(querySql, (List<SqlParameter>)null, alternativeCountSqlTransaction, out filteredTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				#endregion

				// The commit comes only after the results have been read into filteredTable.
				SqlServerDriver.CommitTransaction(alternativeCountSqlTransaction);


				Hashtable theTables = new Hashtable();
				foreach (DataRow currentRow in filteredTable.Rows)
				{
					theListOutput.appointments.Add(new appointment(currentRow));
				}

				return true;
			}
			catch (APIExceptionBase theAPIException)
			{
				// API exceptions reach the caller as exceptions rather than as a false return.
				throw theAPIException;
			}
			catch (Exception theException)
			{
				// All other failures, including driver errors and an invalid sort direction, are
				// returned as false with the exception wrapped in an ErrorMessage.
				theErrorMessage = new ErrorMessage(theException);
				theListOutput = null;
				return false;
			}
		}

		#endregion

		#region API Appointment

		/// <summary>
		/// Loads one published appointment by ID with its lookups and program file, then optionally
		/// its attachments grouped by role. Throws APINotFoundException when the first query does
		/// not return exactly one row. Returns false with an ErrorMessage on other failures.
		/// </summary>
		public bool APIAppointment(APIRequestContext theAPIRequestContext, APPU.appointmentInputParams theAppointmentInputParams, out APPU.appointmentOutput theAppointmentOutput, out ErrorMessage theErrorMessage)
		{
			try
			{
				theAppointmentOutput = new appointmentOutput();

				DataTable filteredTable = new DataTable();
				DataTable rawTable = new DataTable();

				List<SqlParameter> parameters = new List<SqlParameter>();
				// The same parameter list is passed to both queries here, since both filter on
				// @APPOINTMENTID.
				parameters.Add(new SqlParameter("@APPOINTMENTID", theAppointmentInputParams.appointmentId));

				// The program file comes from FILEPROG_FLG through two left joins, so an
				// appointment without a program file still yields one row, with null PROGRAMFILE
				// columns.
				string appointmentQuery =
					@"" + "SELECT" +
					@" MDL_AGE_APPU.ID_______RGD AS APPOINTMENTID," +
					@" SYS_SEC_RECO.TALKID___TXG AS APPOINTMENTTALKINGID," +
					@" MDL_AGE_APPU.TITOLO___TXG AS SUBJECT," +
					@" MDL_AGE_APPU.SOTTOTIT_TXX AS SUBTITLE," +
					@" MDL_AGE_APPU.DATAINIZ_DTC AS STARTDATE," +
					@" MDL_AGE_APPU.DATAFINE_DTC AS ENDDATE," +
					@" MDL_AGE_APPU.INDIRIZZ_TXG AS ADDRESS," +
					@" MDL_AGE_APPU.CITTA____CIT AS CITY," +
					@" MDL_AGE_TAGG.NOME_____TXG AS TAG," +
					@" MDL_AGE_TPAP.NOME_____TXG AS TYPE," +
					@" MDL_AGE_CALE.NOME_____TXG AS CALENDAR," +
					@" MDL_AGE_APPU.PROMOTOR_TXG AS SPONSOR," +
					@" COALESCE(MDL_AGE_APPU.DESCRIZ__TXX,  MDL_AGE_APPU.DESCPUBB_TXX) AS DESCRIPTION," +
					@" MDL_AGE_APPU.URLVIDEO_TXG AS URLVIDEO," +
					@" MDL_AGE_APPU.URLWEB___TXG AS URLWEB," +
					@" MDL_AGE_APPU.CODICE___TXC AS CODE," +
					@" MDL_AGE_APPU.DTINIZIS_DTC AS INSCRIPTIONSTART," +
					@" MDL_AGE_APPU.DTFINEIS_DTC AS INSCRIPTIONEND," +
					@" SYS_DMS_FPTR.ID_______RGD AS PROGRAMFILEID," +
					@" SYS_DMS_FILE.NOME_____TXG AS PROGRAMFILENAME," +
					@" SYS_DMS_FILE.DIMENS___ING AS PROGRAMFILESIZE" +
					@" FROM MDL_AGE_APPU" +
					@" INNER JOIN" +
					@" SYS_SEC_RECO ON MDL_AGE_APPU.ID_______RGD = SYS_SEC_RECO.ID_______RGD" +
					@" INNER JOIN MDL_AGE_CALE ON MDL_AGE_APPU.IDCALEND_UID = MDL_AGE_CALE.ID_______RGD" +
					@" LEFT OUTER JOIN MDL_AGE_TAGG ON MDL_AGE_APPU.IDTAG____UID = MDL_AGE_TAGG.ID_______RGD" +
					@" LEFT OUTER JOIN MDL_AGE_TPAP ON MDL_AGE_APPU.IDTIPOAP_UID = MDL_AGE_TPAP.ID_______RGD" +
					@" LEFT OUTER JOIN SYS_DMS_FPTR ON MDL_AGE_APPU.FILEPROG_FLG = SYS_DMS_FPTR.ID_______RGD" +
					@" LEFT OUTER JOIN SYS_DMS_FILE ON SYS_DMS_FPTR.IDFILE___UID = SYS_DMS_FILE.ID_______RGD" +
					@" WHERE" +
					@" MDL_AGE_APPU.PUBBSITO_SNG = 1" +
					@" AND" +
					@" MDL_AGE_APPU.ID_______RGD = @APPOINTMENTID";


				if (!SqlServerDriver.ReadCustomTable(appointmentQuery, parameters, out rawTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// An unknown ID and an unpublished appointment both return zero rows, and both end
				// as not found.
				if (rawTable.Rows.Count == 1)
				{
					theAppointmentOutput.appointment = new appointment(rawTable.Rows[0]);
				}
				else
				{
					throw new APINotFoundException();
				}

				// The IN list is built only from these five fixed role literals, never from
				// request text. Requesting gallery pictures and public tracts gives 'AGAP','ATPA'.
				string filterTypeNames = "";

				if (theAppointmentInputParams.includeGalleryPictures)
				{
					filterTypeNames += ((filterTypeNames == "") ? "" : ",") + @"'AGAP'";
				}
				if (theAppointmentInputParams.includePublicAttachments)
				{
					filterTypeNames += ((filterTypeNames == "") ? "" : ",") + @"'ALAP'";
				}
				if (theAppointmentInputParams.includePrivateAttachments)
				{
					filterTypeNames += ((filterTypeNames == "") ? "" : ",") + @"'APAP'";
				}
				if (theAppointmentInputParams.includePublicTracts)
				{
					filterTypeNames += ((filterTypeNames == "") ? "" : ",") + @"'ATPA'";
				}
				if (theAppointmentInputParams.includePrivateTracts)
				{
					filterTypeNames += ((filterTypeNames == "") ? "" : ",") + @"'ATAP'";
				}
				// With no include flag set, no attachment query runs and appointmentFiles stays
				// null.
				if (filterTypeNames != "")
				{
					// Rows are ordered by role code and then by pointer index. The CASE turns each
					// role code into the label returned in fileType.
					string appointmentFileQuery = "" +
						"SELECT" +
						@" SYS_DMS_FPTR.ID_______RGD AS FILEID," +
						@" SYS_DMS_FILE.NOME_____TXG AS FILENAME," +
						@" SYS_DMS_FILE.DIMENS___ING AS FILESIZE," +
						@" SYS_DMS_FPTR.NOTE_____TXG AS FILEDESCRIPTION," +
						@" SYS_DMS_FPTR.INDEX____ING AS FILEINDEX," +
						@" CASE" +
						@" WHEN SYS_DMS_FPTR.RUOLO____TXC = 'AGAP' THEN 'GALLERY'" +
						@" WHEN SYS_DMS_FPTR.RUOLO____TXC = 'ALAP' THEN 'PUBLIC ATTACHMENT'" +
						@" WHEN SYS_DMS_FPTR.RUOLO____TXC = 'APAP' THEN 'PRIVATE ATTACHMENT'" +
						@" WHEN SYS_DMS_FPTR.RUOLO____TXC = 'ATPA' THEN 'PUBLIC TRACT'" +
						@" WHEN SYS_DMS_FPTR.RUOLO____TXC = 'ATAP' THEN 'PRIVATE TRACT'" +
						" END AS TYPE" +
						" FROM" +
						" SYS_DMS_FPTR" +
						" INNER JOIN" +
						" SYS_DMS_FILE ON SYS_DMS_FPTR.IDFILE___UID = SYS_DMS_FILE.ID_______RGD" +
						" INNER JOIN" +
						" MDL_AGE_APPU ON SYS_DMS_FPTR.IDENTITY_UID = MDL_AGE_APPU.ID_______RGD" +
						" WHERE" +
						" MDL_AGE_APPU.PUBBSITO_SNG = 1" +
						" AND" +
						" SYS_DMS_FPTR.RUOLO____TXC IN (" + (filterTypeNames) + ")" +
						" AND" +
						" MDL_AGE_APPU.ID_______RGD = @APPOINTMENTID" +
						" ORDER BY" +
						" SYS_DMS_FPTR.RUOLO____TXC," +
						" SYS_DMS_FPTR.INDEX____ING";


					if (!SqlServerDriver.ReadCustomTable(appointmentFileQuery, parameters, out filteredTable, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					// The list is created only when rows exist, so an appointment without matching
					// files also returns appointmentFiles as null.
					if (filteredTable.Rows.Count > 0)
					{
						theAppointmentOutput.appointment.appointmentFiles = new List<appointment.appointmentFile>();
						foreach (DataRow currentFilteredRow in filteredTable.Rows)
						{
							appointment.appointmentFile currentFilteredAppointmentFile = new appointment.appointmentFile();
							currentFilteredAppointmentFile.filePointer = new FPTR.filePointer();
							currentFilteredAppointmentFile.filePointer.file = new FILE.file();
							currentFilteredAppointmentFile.filePointer.id = currentFilteredRow["FILEID"].ToString();
							currentFilteredAppointmentFile.filePointer.file.name = currentFilteredRow["FILENAME"].ToString();
							currentFilteredAppointmentFile.filePointer.file.size = Convert.ToInt64(currentFilteredRow["FILESIZE"]);
							currentFilteredAppointmentFile.filePointer.description = currentFilteredRow["FILEDESCRIPTION"].ToString();
							currentFilteredAppointmentFile.filePointer.index = Convert.ToInt64(currentFilteredRow["FILEINDEX"]);
							currentFilteredAppointmentFile.fileType = currentFilteredRow["TYPE"].ToString();

							theAppointmentOutput.appointment.appointmentFiles.Add(currentFilteredAppointmentFile);
						}
					}
				}

				return true;
			}
			catch (APIExceptionBase theAPIException)
			{
				throw theAPIException;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theAppointmentOutput = null;
				return false;
			}
		}

		#endregion

		#region API DateLookup

		/// <summary>
		/// Returns the distinct start dates of published appointments, formatted by the requested
		/// pattern, for example one entry per year with the default "yyyy". It uses the calendar,
		/// tag, type, reserved, tract, gallery and period filters of APIList without keywords,
		/// arguments or paging.
		/// </summary>
		public bool APIDateLookup(APIRequestContext theAPIRequestContext, APPU.dateLookupInputParams theDateLookupInputParams, out APPU.dateLookupOutput theDateLookupOutput, out ErrorMessage theErrorMessage)
		{
			try
			{
				theDateLookupOutput = new dateLookupOutput();
				theDateLookupOutput.values = new List<string>();

				DataTable rawTable = new DataTable();
				DataTable filteredTable = new DataTable();
				List<SqlParameter> parameters = new List<SqlParameter>();


				#region Calendar Filter

				string calendarsFilter = "";
				if (theDateLookupInputParams.calendars != null && theDateLookupInputParams.calendars.Count > 0)
				{
					for (int i = 1; i <= theDateLookupInputParams.calendars.Count; ++i)
					{
						string calendar = theDateLookupInputParams.calendars[i - 1];

						string parameterName = "@CALENDAR_" + i.ToString();

						parameters.Add(SqlServerDriver.GetTypedParameter(parameterName, calendar));

						calendarsFilter += ((calendarsFilter == "") ? "" : ",") + parameterName;
					}

					calendarsFilter = @" AND MDL_AGE_CALE.NOME_____TXG IN (" + calendarsFilter + ")";
				}

				#endregion

				#region Tags Filter

				string tagsFilter = "";
				string tagsJoin = "";
				if (theDateLookupInputParams.tags != null && theDateLookupInputParams.tags.Count > 0)
				{
					for (int i = 1; i <= theDateLookupInputParams.tags.Count; ++i)
					{
						string tag = theDateLookupInputParams.tags[i - 1];

						string parameterName = "@TAG_" + i.ToString();

						parameters.Add(SqlServerDriver.GetTypedParameter(parameterName, tag));

						tagsFilter += ((tagsFilter == "") ? "" : ",") + parameterName;
					}

					tagsFilter = @" AND MDL_AGE_TAGG.NOME_____TXG IN (" + tagsFilter + ")";
					tagsJoin += " LEFT OUTER JOIN";
					tagsJoin += " MDL_AGE_TAGG ON MDL_AGE_APPU.IDTAG____UID = MDL_AGE_TAGG.ID_______RGD";
				}

				#endregion

				#region Types Filter

				string typesFilter = "";
				if (theDateLookupInputParams.types != null && theDateLookupInputParams.types.Count > 0)
				{
					for (int i = 1; i <= theDateLookupInputParams.types.Count; ++i)
					{
						string type = theDateLookupInputParams.types[i - 1];

						string parameterName = "@TYPE_" + i.ToString();

						parameters.Add(SqlServerDriver.GetTypedParameter(parameterName, type));

						typesFilter += ((typesFilter == "") ? "" : ",") + parameterName;
					}

					typesFilter = @" AND MDL_AGE_TPAP.NOME_____TXG IN (" + typesFilter + ")";
					tagsJoin += " LEFT OUTER JOIN";
					tagsJoin += " MDL_AGE_TPAP ON MDL_AGE_APPU.IDTIPOAP_UID = MDL_AGE_TPAP.ID_______RGD";
				}

				#endregion

				#region Reserved Filter
				string reservedFilter = "";
				if (!theDateLookupInputParams.showReserved)
				{
					reservedFilter = @" AND MDL_AGE_APPU.RISERVAT_SNG = 0";
				}
				#endregion

				#region Has Tract Filter

				string hasTractFilter = "";
				// Unlike APIList, the tract and gallery joins are never merged here, so both flags
				// together require both kinds of pointer.
				if (theDateLookupInputParams.showOnlyWithTract)
				{
					tagsJoin += " INNER JOIN";
					tagsJoin += " SYS_DMS_FPTR SYS_DMS_FPTR_TRACT ON MDL_AGE_APPU.ID_______RGD = SYS_DMS_FPTR_TRACT.IDENTITY_UID AND (SYS_DMS_FPTR_TRACT.RUOLO____TXC = 'ATAP' OR SYS_DMS_FPTR_TRACT.RUOLO____TXC = 'ATPA')";
				}
				if (theDateLookupInputParams.showOnlyWithGallery)
				{
					tagsJoin += " INNER JOIN";
					tagsJoin += " SYS_DMS_FPTR SYS_DMS_FPTR_GALLERY ON MDL_AGE_APPU.ID_______RGD = SYS_DMS_FPTR_GALLERY.IDENTITY_UID AND SYS_DMS_FPTR_GALLERY.RUOLO____TXC = 'AGAP'";
				}

				#endregion

				#region Has Period Filter

				string hasPeriodFilter = "";

				hasPeriodFilter += " AND MDL_AGE_APPU.DATAINIZ_DTC BETWEEN @STARTDATE AND @ENDDATE";

				// The same window rules as in APIList apply. There are no explicit start or end
				// overrides, so the window always comes from the two day counts.
				DateTime startDate = (theDateLookupInputParams.showPastDays == 0) && (theDateLookupInputParams.showNextDays == 0) ? new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day) : (theDateLookupInputParams.showPastDays == 0) ? DateTime.Now : DateTime.Now.AddDays(theDateLookupInputParams.showPastDays * -1);

				DateTime endDate = (theDateLookupInputParams.showPastDays == 0) && (theDateLookupInputParams.showNextDays == 0) ? new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59) : (theDateLookupInputParams.showNextDays == 0) ? DateTime.Now : DateTime.Now.AddDays(theDateLookupInputParams.showNextDays);

				parameters.Add(SqlServerDriver.GetTypedParameter("@STARTDATE", startDate));
				parameters.Add(SqlServerDriver.GetTypedParameter("@ENDDATE", endDate));

				#endregion


				#region Sorting

				// Sorting is applied to the formatted text. "yyyy" therefore sorts in date order,
				// but a pattern such as "MM/yyyy" puts every January before every February
				// whatever the year.
				string sortClause = " VALUE";

				if ((theDateLookupInputParams.orderDirection == null) || (theDateLookupInputParams.orderDirection == "") || (theDateLookupInputParams.orderDirection.ToLower() == "asc"))
				{
					sortClause += " asc";
				}
				else if (theDateLookupInputParams.orderDirection.ToLower() == "desc")
				{
					sortClause += " desc";
				}
				else
				{
					throw new Exception("The specified Sort Direction is invalid");
				}

				#endregion


				#region Query Results

				// The pattern travels as a parameter to FORMAT rather than being written into the
				// SQL text.
				if ((theDateLookupInputParams.outputFormat != null) && (theDateLookupInputParams.outputFormat != ""))
				{
					parameters.Add(SqlServerDriver.GetTypedParameter("@FORMAT", theDateLookupInputParams.outputFormat));
				}
				else
				{
					parameters.Add(SqlServerDriver.GetTypedParameter("@FORMAT", "yyyy"));
				}

				string querySql = "";
				querySql += " SELECT DISTINCT";
				querySql += " FORMAT(MDL_AGE_APPU.DATAINIZ_DTC, @FORMAT) AS VALUE";
				querySql += " FROM";
				querySql += " MDL_AGE_APPU";
				querySql += " INNER JOIN";
				querySql += " MDL_AGE_CALE ON MDL_AGE_APPU.IDCALEND_UID = MDL_AGE_CALE.ID_______RGD";
				querySql += tagsJoin;
				querySql += " WHERE";
				querySql += " MDL_AGE_APPU.PUBBSITO_SNG = 1";		// We also need to add the Published Condition
				querySql += calendarsFilter;
				querySql += tagsFilter;
				querySql += typesFilter;
				querySql += reservedFilter;
				querySql += hasTractFilter;
				querySql += hasPeriodFilter;
				querySql += " ORDER BY";
				querySql += sortClause;

				if (!SqlServerDriver.ReadCustomTable(querySql, parameters, out filteredTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				#endregion


				Hashtable theTables = new Hashtable();
				foreach (DataRow currentRow in filteredTable.Rows)
				{
					theDateLookupOutput.values.Add(currentRow[0].ToString());
				}

				return true;
			}
			catch (APIExceptionBase theAPIException)
			{
				throw theAPIException;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theDateLookupOutput = null;
				return false;
			}
		}

		#endregion

		#region API ArgumentLookup

		/// <summary>
		/// Lists the arguments of one calendar, selected by calendar name, with their ID, name and
		/// code sorted by name. A missing calendar name or an unknown sort direction returns false
		/// with an ErrorMessage. No publication filter applies here.
		/// </summary>
		public bool APIArgumentLookup(APIRequestContext theAPIRequestContext, APPU.argumentLookupInputParams theArgumentLookupInputParams, out APPU.argumentLookupOutput theArgumentLookupOutput, out ErrorMessage theErrorMessage)
		{
			try
			{
				theArgumentLookupOutput = new argumentLookupOutput();
				theArgumentLookupOutput.arguments = new List<argument>();

				DataTable rawTable = new DataTable();
				DataTable filteredTable = new DataTable();
				List<SqlParameter> parameters = new List<SqlParameter>();


				#region Calendar Filter

				// The calendar name is mandatory here, unlike the optional calendar lists of the
				// other API methods.
				if ((theArgumentLookupInputParams.calendar == null) || (theArgumentLookupInputParams.calendar == ""))
				{
					throw new Exception("The calendar name has not been specified");
				}
				parameters.Add(SqlServerDriver.GetTypedParameter("@CALENDARNAME", theArgumentLookupInputParams.calendar));

				#endregion

				#region Sorting

				string sortClause = " NAME";

				if ((theArgumentLookupInputParams.orderDirection == null) || (theArgumentLookupInputParams.orderDirection == "") || (theArgumentLookupInputParams.orderDirection.ToLower() == "asc"))
				{
					sortClause += " asc";
				}
				else if (theArgumentLookupInputParams.orderDirection.ToLower() == "desc")
				{
					sortClause += " desc";
				}
				else
				{
					throw new Exception("The specified Sort Direction is invalid");
				}

				#endregion


				#region Query Results

				string querySql = "";
				querySql += " SELECT DISTINCT";
				querySql += " MDL_AGE_ARGM.ID_______RGD AS ID,";
				querySql += " MDL_AGE_ARGM.NOME_____TXG AS NAME,";
				querySql += " MDL_AGE_ARGM.CODICE___TXG AS CODE";
				querySql += " FROM";
				querySql += " MDL_AGE_ARGM";
				querySql += " INNER JOIN";
				querySql += " MDL_AGE_CALE ON MDL_AGE_ARGM.IDCALEND_UID = MDL_AGE_CALE.ID_______RGD";
				querySql += " WHERE";
				querySql += " MDL_AGE_CALE.NOME_____TXG = @CALENDARNAME";
				querySql += " ORDER BY";
				querySql += sortClause;

				if (!SqlServerDriver.ReadCustomTable(querySql, parameters, out filteredTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				#endregion


				Hashtable theTables = new Hashtable();
				foreach (DataRow currentRow in filteredTable.Rows)
				{
					theArgumentLookupOutput.arguments.Add(new argument(currentRow));
				}

				theErrorMessage = null;
				return true;
			}
			catch (APIExceptionBase theAPIException)
			{
				throw theAPIException;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theArgumentLookupOutput = null;
				return false;
			}
		}

		#endregion

		/// <summary>
		/// The entity summary is the title alone, returned as-is even when it is null.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = this.TITOLO_TXG;
				theErrorMessage = null;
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
		/// A talking ID is produced from the title only for published appointments. Unpublished
		/// ones succeed with a null ID. A failure inside TELNEREX_CreateTalkingId is rethrown and
		/// ends as false.
		/// </summary>
		public override bool GetTalkingId(SqlTransaction theSqlTransaction, out string theTalkingId, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (this.PUBBSITO_SNG)
				{
					ErrorMessage mErrMsg = null;
					if (!TELNEREX_CreateTalkingId(this.TITOLO_TXG, theSqlTransaction, out theTalkingId, out mErrMsg)) throw new ErrorMessageException(mErrMsg);

					theErrorMessage = null;
					return true;
				}
				theTalkingId = null;
				theErrorMessage = null;
				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theTalkingId = null;
				return false;
			}
		}

		/// <summary>
		/// Runs two consistency checks before the base validation. The day count must not exceed
		/// the date span, and a type must allow inscriptions when an inscription start date is set.
		/// The first failing check returns false with its message, and base.Validate runs only when
		/// both pass.
		/// </summary>
		public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				#region Validazioni di coerenza dati

				// Controllo Giornate
				if (this.DATAINIZ_DTC.HasValue && this.DATAFINE_DTC.HasValue)
				{
					// Only whole days are counted. A start at 09:00 and an end at 18:00 two days
					// later differ by 2 days 9 hours, giving 2 + 1 = 3, so GIORNATE_ING 4 fails
					// and 3 passes.
					int numeroGiornateEffettive = (this.DATAFINE_DTC.Value - this.DATAINIZ_DTC.Value).Days + 1;
					if (GIORNATE_ING != 0 && GIORNATE_ING > numeroGiornateEffettive)
					{
						theErrorMessage = new ErrorMessage("Attenzione! Il Numero di Giornate impostato per l'Appuntamento è superiore alla durata effettiva dello stesso.");
						return false;
					}
				}

				// Controllo iscrizione ammessa
				if (this.IDTIPOAP_UID != null && this.DTINIZIS_DTC.HasValue)
				{
					// The type is read inside the caller's transaction, so a type changed earlier
					// in that same transaction is seen.
					TPAP tpap = new TPAP();
					tpap.ID_RGD = this.IDTIPOAP_UID;

					if(!tpap.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					if (!tpap.ISCRIAMM_SNG)
					{
						theErrorMessage = new ErrorMessage("Attenzione! La tipologia di appuntamento selezionata non ammette iscrizione.");
						return false;
					}
				}


				#endregion

				return base.Validate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Keeps CONFERMA_SNG and ANNULLAT_SNG in line with the target status code, compared
		/// without regard to letter case. A code other than BOZZA, CONFE or ANNUL leaves both flags
		/// as they are. Returns true unless an exception occurs.
		/// </summary>
		protected override bool OnBeforeSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string theTargetNativeStatusCode, string theWorkflowTransitionNote, object theCustomData, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				switch(theTargetNativeStatusCode.ToUpper())
				{
					case "BOZZA":
						this.CONFERMA_SNG = false;
						this.ANNULLAT_SNG = false;
						break;
					case "CONFE":
						this.CONFERMA_SNG = true;
						this.ANNULLAT_SNG = false;
						break;
					case "ANNUL":
						this.CONFERMA_SNG = false;
						this.ANNULLAT_SNG = true;
						break;
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Before insert, a zero day count becomes the inclusive day span when both dates are set,
		/// e.g. start and end on the same day give 1. A non-zero count is kept, and Validate checks
		/// it separately.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Giornate = difetto
				if (this.DATAINIZ_DTC.HasValue && this.DATAFINE_DTC.HasValue)
				{
					int numeroGiornateEffettive = (this.DATAFINE_DTC.Value - this.DATAINIZ_DTC.Value).Days + 1;
					if (GIORNATE_ING == 0)
					{
						GIORNATE_ING = numeroGiornateEffettive;
					}
				}

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Outside BOZZA, the stored record is read in the same transaction and any change to the
		/// start or end date is rejected as a logical violation. Comparing the nullable dates with
		/// != also catches a date being set or cleared. The day count default is then applied as in
		/// OnBeforeCreate, before the base update hook runs.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				// Date obbligatorie se appuntamento fuori bozza
				if (GetNativeStatusCode() != "BOZZA")
				{
					// A fresh instance with only the ID set is read so that the stored values can
					// be compared with the values on this unsaved instance.
					APPU DB = new APPU();
					DB.ID_RGD = this.ID_RGD;
					if (!DB.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
					if ((DB.DATAINIZ_DTC != this.DATAINIZ_DTC)
						|| (DB.DATAFINE_DTC != this.DATAFINE_DTC))
						throw new ErrorMessageException(new ErrorMessage("Se l'Appuntamento è in uno stato diverso dalla bozza non è possibile modificarne le date di inizio o di fine.", ErrorMessage.ErrorMessageTypes.LogicalViolation));
				}


				// Giornate = difetto
				int numeroGiornateEffettive = (this.DATAFINE_DTC.Value - this.DATAINIZ_DTC.Value).Days + 1;
				if (GIORNATE_ING == 0)
				{
					GIORNATE_ING = numeroGiornateEffettive;
				}

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		/// <summary>
		/// Before the base delete, the child records of five entities that reference this
		/// appointment through IDAPPUNT_UID are deleted, in the order shown and inside the caller's
		/// transaction. The first failure stops the sequence and returns false, and the base delete
		/// does not run.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				APCN APCNToBeDeleted = new APCN();

				if (!APCNToBeDeleted.Delete(theSqlTransaction, new ParentReference(this, "IDAPPUNT_UID"), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);


				PROG PROGToBeDeleted = new PROG();

				if (!PROGToBeDeleted.Delete(theSqlTransaction, new ParentReference(this, "IDAPPUNT_UID"), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				APAR APARToBeDeleted = new APAR();

				if (!APARToBeDeleted.Delete(theSqlTransaction, new ParentReference(this, "IDAPPUNT_UID"), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				APLS APLSToBeDeleted = new APLS();

				if (!APLSToBeDeleted.Delete(theSqlTransaction, new ParentReference(this, "IDAPPUNT_UID"), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);


				APIS APISToBeDeleted = new APIS();

				if (!APISToBeDeleted.Delete(theSqlTransaction, new ParentReference(this, "IDAPPUNT_UID"), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);


				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return false;
			}
		}

		#region Business Source Code

		/// <summary>
		/// Builds a mailing session for the appointment's participants: one SESS record with a
		/// subject derived from type, start date and title, then one INVI row per participant
		/// linked to it. The entity must already be saved and the participant query must return
		/// rows; otherwise it returns false with a logical-violation message. Progress is reported
		/// per participant, and a cancel stops the loop early.
		/// </summary>
		public bool PreparaInvioMassivoPartecipanti(IProgressManager theProgressManager, out Modules.EML.Classes.SESS theSessione, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theSessione = null;

				// RequireCreate reporting true means the appointment has no stored record yet, so
				// the participant query has no ID to use.
				if (this.RequireCreate())
				{
					theErrorMessage = new ErrorMessage("Salvare l'Appuntamento e creare una lista di iscritti/partecipanti prima di poter creare una sessione di invio massivo.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}


				System.Data.DataTable theTable = null;
				// The participant query is filtered by this appointment's ID. Its column names are
				// read one by one in the loop below.
				if (!SqlServerDriver.ReadCustomTable(new FINDPARTECIPANTIAPPFORINVIOMAS() { INPUT_ID_APPUNTAMENTO = {Value = this.ID_RGD} }, out theTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				if(theTable.Rows.Count == 0)
				{
					theErrorMessage = new ErrorMessage("Creare una lista di iscritti/partecipanti prima di poter creare una sessione di invio massivo.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}

				// With type "Corso" and title "X" the subject reads "Corso del " + short start
				// date + " - X". Without a type it is just the short start date + " - X". Both
				// branches read DATAINIZ_DTC.Value, so a missing start date throws and the call
				// ends as false.
				string theOggetto = "";
				if (this.IDTIPOAP_UID != null)
				{
					TPAP theTipoAppuntamento = new TPAP();
					theTipoAppuntamento.ID_RGD = this.IDTIPOAP_UID;
					if (!theTipoAppuntamento.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					theOggetto = theTipoAppuntamento.NOME_TXG + " del " + this.DATAINIZ_DTC.Value.ToShortDateString();
				}
				else
				{
					theOggetto += this.DATAINIZ_DTC.Value.ToShortDateString();
				}
				theOggetto += " - " + this.TITOLO_TXG;

				// Write a new Sessione di Invio
				//	Si crea la sessione ad hoc
				theSessione = new SESS();
				// The session is created as HTML with priority 3. The cleared sender, text and
				// date fields are left for later editing.
				theSessione.ID_RGD = null;
				theSessione.REGDATA_DTR = null;
				theSessione.EMLMITT_EML = null;
				theSessione.OGGETTO_TXG = theOggetto;
				theSessione.DATASPED_DTC = null;
				theSessione.TESTO_TXX = null;
				theSessione.HTMLTEXT_SNG = true;
				theSessione.PRIORITA_NMC = 3;
				theSessione.REPLYTO_SNG = false;
				theSessione.UNICOEML_SNG = false;
				theSessione.IDINSC_UID = null;
				theSessione.IDSCTR_UID = null;
				theSessione.IDBLKL_UID = null;

				// Any create result other than Success ends the method through the outer catch.
				switch (theSessione.Create(out theErrorMessage))
				{
					case BoundEntity.CreateResult.Success:
						break;
					default:
						throw new ErrorMessageException(theErrorMessage);
				}

				// Write a new DestinatarioDiInvio for each participant
				theProgressManager.StartProgress("Preparazione invii", theTable.Rows.Count);
				try
				{
					foreach (DataRow theNextRow in theTable.Rows)
					{
						// Each DBNull column becomes null before being copied into the recipient
						// record.
						System.String theCONTATTO_PART_ID = (theNextRow["CONTATTO_PART_ID"] == DBNull.Value ? null : theNextRow["CONTATTO_PART_ID"].ToString());
						System.String theCONTATTO_PART_COGNOME = (theNextRow["PARTECIPANTE_COGNOME"] == DBNull.Value ? null : theNextRow["PARTECIPANTE_COGNOME"].ToString());
						System.String theCONTATTO_PART_NOME = (theNextRow["PARTECIPANTE_NOME"] == DBNull.Value ? null : theNextRow["PARTECIPANTE_NOME"].ToString());
						System.String theCONTATTO_PART_EMAIL = (theNextRow["PARTECIPANTE_EMAIL"] == DBNull.Value ? null : theNextRow["PARTECIPANTE_EMAIL"].ToString());
						System.String theCONTATTO_PART_RUOLO = (theNextRow["PARTECIPANTE_RUOLO"] == DBNull.Value ? null : theNextRow["PARTECIPANTE_RUOLO"].ToString());
						System.String theCONTATTO_PART_AREA = (theNextRow["PARTECIPANTE_AREA"] == DBNull.Value ? null : theNextRow["PARTECIPANTE_AREA"].ToString());
						System.String theCONTATTO_PART_AZIENDA = (theNextRow["ISCRIZIONE_AZIENDA_DENOMINAZIONE"] == DBNull.Value ? null : theNextRow["ISCRIZIONE_AZIENDA_DENOMINAZIONE"].ToString());
						System.String theCONTATTO_PART_AZIENDACITTA = (theNextRow["ISCRIZIONE_AZIENDA_CITTA"] == DBNull.Value ? null : theNextRow["ISCRIZIONE_AZIENDA_CITTA"].ToString());

						EML.Classes.INVI theInvio = new EML.Classes.INVI();
						theInvio.ID_RGD = null;
						theInvio.DESTCOGN_COG = theCONTATTO_PART_COGNOME;
						theInvio.DESTNOME_NOM = theCONTATTO_PART_NOME;
						theInvio.DESTMAIL_EML = theCONTATTO_PART_EMAIL;
						theInvio.DESTSETT_TXG = theCONTATTO_PART_AREA;
						theInvio.DESTQUAL_TXG = theCONTATTO_PART_RUOLO;
						theInvio.AZIENDA_DNM = theCONTATTO_PART_AZIENDA;
						theInvio.AZCITTA_CIT = theCONTATTO_PART_AZIENDACITTA;
						theInvio.DESTTITL_TXG = null;
						theInvio.FALLITO_SNG = false;
						theInvio.SUCCESS_SNG = false;
						theInvio.LAVORATO_SNG = false;
						theInvio.ESCPRI_SNG = false;
						theInvio.ESCTRATT_SNG = false;
						theInvio.ESCBLKL_SNG = false;
						theInvio.IDCONT_UID = theCONTATTO_PART_ID;
						// Each recipient is linked to the ID that the session carries after its
						// Create call.
						theInvio.IDSESS_UID = theSessione.ID_RGD;

						switch (theInvio.Create(out theErrorMessage))
						{
							case BoundEntity.CreateResult.Success:
								break;
							default:
								throw new ErrorMessageException(theErrorMessage);
						}



						// A cancel stops the loop but keeps the session and the recipients created
						// so far, and the method still returns true.
						if (!theProgressManager.ProgressAndContinue())
						{
							break;
						}
					}
				}
				catch (Exception e)
				{
					throw e;
				}
				finally
				{
					// EndProgress runs whether the loop completes, is cancelled or throws.
					theProgressManager.EndProgress();
				}


				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theSessione = null;
				return false;
			}
		}

		/// <summary>
		/// Looks up appointments with the FINDEVENTI query, using nullable filters plus a row
		/// range, and loads each row into an APPU. A second query gives the total count under the
		/// same filters, and a third, run only when theIncludiProgrammi is set, returns the
		/// matching PROG rows. On failure the count is 0 and both lists are null.
		/// </summary>
		public bool FindEventi(string theAgenda, string theTipo, string theTag, bool? theRiservato, bool theSoloConAtti, bool? theSoloPubblicato, int? theAnno, bool theValutaDataInizio, bool theValutaDataFine, DateTime theInizio, DateTime theFine, bool theOrderDesc, bool theOrderByTag, bool theFiltraProgrammi, bool theIncludiProgrammi, int thePrimoAppuntamento, int theNumeroAppuntamenti, out int theTotaleAppuntamenti, out List<Modules.AGE.Classes.APPU> theAPPUList, out List<Modules.AGE.Classes.PROG> thePROGList, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable theTable = null;

				Modules.CMS.Queries.FINDEVENTI theSelectCommandForEvents = new Modules.CMS.Queries.FINDEVENTI();
				// A null argument is sent as DBNull; how the query treats that value is left to
				// its SQL.
				theSelectCommandForEvents.INPUT_CALENDARIO.Value = (theAgenda != null ? (object)theAgenda : System.DBNull.Value);
				theSelectCommandForEvents.INPUT_TIPO.Value = (theTipo != null ? (object)theTipo : System.DBNull.Value);
				theSelectCommandForEvents.INPUT_TAG.Value = (theTag != null ? (object)theTag : System.DBNull.Value);
				theSelectCommandForEvents.INPUT_RISERVATO.Value = (theRiservato == null ? System.DBNull.Value : (object)theRiservato);
				theSelectCommandForEvents.INPUT_ATTI.Value = theSoloConAtti;
				theSelectCommandForEvents.INPUT_SOLOPUBBLICATO.Value = (theSoloPubblicato == null ? System.DBNull.Value : (object)theSoloPubblicato);
				theSelectCommandForEvents.INPUT_ANNO.Value = (theAnno == null ? System.DBNull.Value : (object)theAnno);
				theSelectCommandForEvents.INPUT_INIZIO.Value = theInizio;
				theSelectCommandForEvents.INPUT_FINE.Value = theFine;
				theSelectCommandForEvents.INPUT_FIRST.Value = thePrimoAppuntamento;
				theSelectCommandForEvents.INPUT_PAGE.Value = theNumeroAppuntamenti;
				theSelectCommandForEvents.INPUT_ORDERDESC.Value = theOrderDesc;
				theSelectCommandForEvents.INPUT_ORDERTAG.Value = theOrderByTag;
				theSelectCommandForEvents.INPUT_PROGRAMMI.Value = theFiltraProgrammi;
				theSelectCommandForEvents.INPUT_VALUTADATAINIZIO.Value = theValutaDataInizio;
				theSelectCommandForEvents.INPUT_VALUTADATAFINE.Value = theValutaDataFine;

				if (!SqlServerDriver.ReadCustomTable(theSelectCommandForEvents, out theTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				theAPPUList = new List<Modules.AGE.Classes.APPU>();
				foreach (DataRow theNextRow in theTable.Rows)
				{
					Modules.AGE.Classes.APPU theAPPU = new Modules.AGE.Classes.APPU();
					theAPPU.LoadFromDataRow(theNextRow);

					theAPPUList.Add(theAPPU);
				}


				theTable = null;
				// The count query receives the same filters but no first-row, page-size, tag-order
				// or order inputs, so the total does not depend on the requested range.
				Modules.CMS.Queries.FINDEVENTICOUNT theSelectCommandForEventsCount = new Modules.CMS.Queries.FINDEVENTICOUNT();
				theSelectCommandForEventsCount.INPUT_CALENDARIO.Value = (theAgenda != null ? (object)theAgenda : System.DBNull.Value);
				theSelectCommandForEventsCount.INPUT_TIPO.Value = (theTipo != null ? (object)theTipo : System.DBNull.Value);
				theSelectCommandForEventsCount.INPUT_TAG.Value = (theTag != null ? (object)theTag : System.DBNull.Value);
				theSelectCommandForEventsCount.INPUT_RISERVATO.Value = (theRiservato == null ? System.DBNull.Value : (object)theRiservato);
				theSelectCommandForEventsCount.INPUT_ATTI.Value = theSoloConAtti;
				theSelectCommandForEventsCount.INPUT_SOLOPUBBLICATO.Value = (theSoloPubblicato == null ? System.DBNull.Value : (object)theSoloPubblicato);
				theSelectCommandForEventsCount.INPUT_ANNO.Value = (theAnno == null ? System.DBNull.Value : (object)theAnno);
				theSelectCommandForEventsCount.INPUT_INIZIO.Value = theInizio;
				theSelectCommandForEventsCount.INPUT_FINE.Value = theFine;
				theSelectCommandForEventsCount.INPUT_PROGRAMMI.Value = theFiltraProgrammi;
				theSelectCommandForEventsCount.INPUT_VALUTADATAINIZIO.Value = theValutaDataInizio;
				theSelectCommandForEventsCount.INPUT_VALUTADATAFINE.Value = theValutaDataFine;

				if (!SqlServerDriver.ReadCustomTable(theSelectCommandForEventsCount, out theTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				// The direct cast requires the count query to return an int in its first cell.
				theTotaleAppuntamenti = (int)theTable.Rows[0][0];


				// When programs are not requested, thePROGList is null rather than an empty list.
				if (theIncludiProgrammi)
				{
					theTable = null;
					Modules.CMS.Queries.FINDEVENTIPROGRAMMI theSelectCommandForProgramms = new Modules.CMS.Queries.FINDEVENTIPROGRAMMI();
					theSelectCommandForProgramms.INPUT_CALENDARIO.Value = (theAgenda != null ? (object)theAgenda : System.DBNull.Value);
					theSelectCommandForProgramms.INPUT_TIPO.Value = (theTipo != null ? (object)theTipo : System.DBNull.Value);
					theSelectCommandForProgramms.INPUT_TAG.Value = (theTag != null ? (object)theTag : System.DBNull.Value);
					theSelectCommandForProgramms.INPUT_RISERVATO.Value = (theRiservato == null ? System.DBNull.Value : (object)theRiservato);
					theSelectCommandForProgramms.INPUT_SOLOPUBBLICATO.Value = (theSoloPubblicato == null ? System.DBNull.Value : (object)theSoloPubblicato);
					theSelectCommandForProgramms.INPUT_ANNO.Value = (theAnno == null ? System.DBNull.Value : (object)theAnno);
					theSelectCommandForProgramms.INPUT_INIZIO.Value = theInizio;
					theSelectCommandForProgramms.INPUT_FINE.Value = theFine;
					theSelectCommandForProgramms.INPUT_FIRST.Value = thePrimoAppuntamento;
					theSelectCommandForProgramms.INPUT_PAGE.Value = theNumeroAppuntamenti;
					theSelectCommandForProgramms.INPUT_ORDERDESC.Value = theOrderDesc;
					theSelectCommandForProgramms.INPUT_VALUTADATAINIZIO.Value = theValutaDataInizio;
					theSelectCommandForProgramms.INPUT_VALUTADATAFINE.Value = theValutaDataFine;

					if (!SqlServerDriver.ReadCustomTable(theSelectCommandForProgramms, out theTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					thePROGList = new List<Modules.AGE.Classes.PROG>();
					foreach (DataRow theNextRow in theTable.Rows)
					{
						Modules.AGE.Classes.PROG thePROG = new Modules.AGE.Classes.PROG();
						thePROG.LoadFromDataRow(theNextRow);

						thePROGList.Add(thePROG);
					}
				}
				else
				{
					thePROGList = null;
				}


				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theTotaleAppuntamenti = 0;
				theAPPUList = null;
				thePROGList = null;
				return false;
			}
		}



		/// <summary>
		/// Returns the years delivered by the FINDEVENTIANNI query under the given filters, sorted
		/// in memory.
		/// </summary>
		public bool FindEventiAnni(string theAgenda, string theTipo, string theTag, bool? theRiservato, bool theSoloConAtti, bool? theSoloPubblicato, DateTime theInizio, DateTime theFine, bool theOrderDesc, out List<int> theAnni, out ErrorMessage theErrorMessage)
		{
			try
			{
				System.Data.DataTable theTable = null;


				Modules.CMS.Queries.FINDEVENTIANNI theSelectCommandForYears = new Modules.CMS.Queries.FINDEVENTIANNI();
				theSelectCommandForYears.INPUT_CALENDARIO.Value = (theAgenda != null ? (object)theAgenda : System.DBNull.Value);
				theSelectCommandForYears.INPUT_TIPO.Value = (theTipo != null ? (object)theTipo : System.DBNull.Value);
				theSelectCommandForYears.INPUT_TAG.Value = (theTag != null ? (object)theTag : System.DBNull.Value);
				theSelectCommandForYears.INPUT_RISERVATO.Value = (theRiservato == null ? System.DBNull.Value : (object)theRiservato);
				theSelectCommandForYears.INPUT_SOLOPUBBLICATO.Value = (theSoloPubblicato == null ? System.DBNull.Value : (object)theSoloPubblicato);
				theSelectCommandForYears.INPUT_ATTI.Value = theSoloConAtti;
				theSelectCommandForYears.INPUT_INIZIO.Value = theInizio;
				theSelectCommandForYears.INPUT_FINE.Value = theFine;

				if (!SqlServerDriver.ReadCustomTable(theSelectCommandForYears, out theTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				theAnni = new List<int>();
				// Sorting happens on the returned DataTable with the ANNO column, and the first
				// column of each row is cast to int.
				foreach(DataRow theNextRow in theTable.Select("", "ANNO " + (theOrderDesc ? "desc" : "asc")))
				{
					theAnni.Add((int)theNextRow[0]);
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theAnni = null;
				return false;
			}
		}

		/// <summary>
		/// Loads into APPU instances the appointments returned by the FINDEVENTIISCRIZIONEAPERTA
		/// query for the given filters.
		/// </summary>
		public bool FindEventiIscrizioneAperta(string theAgenda, string theTipo, string theTag, bool? theRiservato, bool? thePubblicato, out List<Modules.AGE.Classes.APPU> theAPPUList, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable theTable = null;

				Modules.CMS.Queries.FINDEVENTIISCRIZIONEAPERTA theSelectCommandForEvents = new Modules.CMS.Queries.FINDEVENTIISCRIZIONEAPERTA();
				theSelectCommandForEvents.INPUT_CALENDARIO.Value = (theAgenda != null ? (object)theAgenda : System.DBNull.Value);
				theSelectCommandForEvents.INPUT_TIPO.Value = (theTipo != null ? (object)theTipo : System.DBNull.Value);
				theSelectCommandForEvents.INPUT_TAG.Value = (theTag != null ? (object)theTag : System.DBNull.Value);
				theSelectCommandForEvents.INPUT_RISERVATO.Value = (theRiservato == null ? System.DBNull.Value : (object)theRiservato);
				theSelectCommandForEvents.INPUT_PUBBLICATO.Value = (thePubblicato == null ? System.DBNull.Value : (object)thePubblicato);

				if (!SqlServerDriver.ReadCustomTable(theSelectCommandForEvents, out theTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				theAPPUList = new List<Modules.AGE.Classes.APPU>();
				foreach (DataRow theNextRow in theTable.Rows)
				{
					Modules.AGE.Classes.APPU theAPPU = new Modules.AGE.Classes.APPU();
					theAPPU.LoadFromDataRow(theNextRow);

					theAPPUList.Add(theAPPU);
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theAPPUList = null;
				return false;
			}
		}

		/// <summary>
		/// Pages through this appointment's registrations with FINDISCRIZIONI, loading each row
		/// into an APIS. The two totals come from the first row of FINDISCRIZIONICOUNT, columns 0
		/// and 1.
		/// </summary>
		public bool FindIscrizioni(bool theOrderDesc, int thePrimaIscrizione, int theNumeroIscrizioni, out int theTotaleVerificate, out int theTotaleNonVerificate, out List<Modules.AGE.Classes.APIS> theAPISList, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable theTable = null;

				Modules.CMS.Queries.FINDISCRIZIONI theSelectCommandForAPIS = new Modules.CMS.Queries.FINDISCRIZIONI();
				theSelectCommandForAPIS.INPUT_IDAPPU.Value = this.ID_RGD;
				theSelectCommandForAPIS.INPUT_FIRST.Value = thePrimaIscrizione;
				theSelectCommandForAPIS.INPUT_PAGE.Value = theNumeroIscrizioni;
				theSelectCommandForAPIS.INPUT_ORDERDESC.Value = theOrderDesc;

				if (!SqlServerDriver.ReadCustomTable(theSelectCommandForAPIS, out theTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				theAPISList = new List<Modules.AGE.Classes.APIS>();
				foreach (DataRow theNextRow in theTable.Rows)
				{
					Modules.AGE.Classes.APIS theAPIS = new Modules.AGE.Classes.APIS();
					theAPIS.LoadFromDataRow(theNextRow);

					theAPISList.Add(theAPIS);
				}


				theTable = null;
				Modules.CMS.Queries.FINDISCRIZIONICOUNT theSelectCommandForAPISCount = new Modules.CMS.Queries.FINDISCRIZIONICOUNT();
				theSelectCommandForAPISCount.INPUT_IDAPPU.Value = this.ID_RGD;

				if (!SqlServerDriver.ReadCustomTable(theSelectCommandForAPISCount, out theTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				theTotaleVerificate = (int)theTable.Rows[0][0];
				theTotaleNonVerificate = (int)theTable.Rows[0][1];

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theTotaleVerificate = 0;
				theTotaleNonVerificate = 0;
				theAPISList = null;
				return false;
			}
		}

		/// <summary>
		/// Returns, as a raw table, whatever GETALLEGATIAPPUNTAMENTO yields for this appointment
		/// with the public and private flags passed through.
		/// </summary>
		public bool GetAllegati(bool thePubblici, bool thePrivati, out DataTable theAllegati, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (!SqlServerDriver.ReadCustomTable(new GETALLEGATIAPPUNTAMENTO()
				{
					INPUT_ID = { Value = this.ID_RGD },
					INPUT_PRIVATI = { Value = thePrivati },
					INPUT_PUBBLICI = { Value = thePubblici }
				}, out theAllegati, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theAllegati = null;
				return false;
			}
		}

		public bool GetAtti(out DataTable theAllegati, out ErrorMessage theErrorMessage)
		{
			try
			{
				List<SqlParameter> theSqlParameters = new List<SqlParameter>();
				theSqlParameters.Add(new SqlParameter("@ID", this.ID_RGD));
				if (!SqlServerDriver.ReadCustomTable("AGE_GETATTIAPPUNTAMENTO", theSqlParameters, out theAllegati, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theAllegati = null;
				return false;
			}
		}

		/// <summary>
		/// Returns the GETGALLERYAPPUNTAMENTO result for this appointment as a raw table.
		/// </summary>
		public bool GetGallery(out DataTable theGallery, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (!SqlServerDriver.ReadCustomTable(new GETGALLERYAPPUNTAMENTO()
				{
					INPUT_ID = { Value = this.ID_RGD }
				}, out theGallery, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theGallery = null;
				return false;
			}
		}

		/// <summary>
		/// Table form: the GETARGOMENTIAPPUNTAMENTO result for this appointment.
		/// </summary>
		public bool GetArgomenti(out DataTable theArgomenti, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (!SqlServerDriver.ReadCustomTable(new GETARGOMENTIAPPUNTAMENTO()
				{
					INPUT_ID = { Value = this.ID_RGD }
				}, out theArgomenti, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theArgomenti = null;
				return false;
			}
		}

		/// <summary>
		/// Entity form: the APAR children that reference this appointment through IDAPPUNT_UID, in
		/// the order the read returns them.
		/// </summary>
		public bool GetArgomenti(out List<Modules.AGE.Classes.APAR> theArgomenti, out ErrorMessage theErrorMessage)
		{
			try
			{
				Modules.AGE.Classes.APAR theAPAR = new Modules.AGE.Classes.APAR();
				DataTable theAPARTable = new DataTable();

				// A failed read returns false with the read's own ErrorMessage instead of
				// throwing.
				if (!theAPAR.Read(new ParentReference(this, "IDAPPUNT_UID"), theAPARTable, out theErrorMessage))
				{
					theArgomenti = null;
					return false;
				}

				theArgomenti = new List<Modules.AGE.Classes.APAR>();
				foreach (DataRow theNextAPARRow in theAPARTable.Rows)
				{
					theAPAR = new Modules.AGE.Classes.APAR();
					theAPAR.LoadFromDataRow(theNextAPARRow);

					theArgomenti.Add(theAPAR);
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theArgomenti = null;
				return false;
			}
		}

		/// <summary>
		/// Reads the PROG children of this appointment and returns them sorted by their start date
		/// in memory.
		/// </summary>
		public bool GetListaProgrammi(out List<Modules.AGE.Classes.PROG> thePROGList, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable theTable = new DataTable();
				Modules.AGE.Classes.PROG theProg = new Modules.AGE.Classes.PROG();

				// Get Programmi
				if (!theProg.Read(new ParentReference(this, "IDAPPUNT_UID"), theTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				thePROGList = new List<Modules.AGE.Classes.PROG>();
				foreach (DataRow theNextRow in theTable.Select("", "DATAINIZ_DTC"))
				{
					theProg = new Modules.AGE.Classes.PROG();
					theProg.LoadFromDataRow(theNextRow);

					thePROGList.Add(theProg);
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				thePROGList = null;
				return false;
			}
		}

		/// <summary>
		/// Builds an iCalendar text with one VEVENT per program that has an end date, ordered by
		/// program start. When no program qualifies, it writes a single VEVENT from the
		/// appointment's own dates. DTSTAMP uses the database server's clock. Times are converted
		/// to UTC and written as yyyyMMddTHHmmssZ, where T and Z are copied literally, so 14:30:00
		/// UTC becomes ...T143000Z.
		/// </summary>
		public bool GetICS(out string theICS, out ErrorMessage theErrorMessage)
		{
			try
			{
				DateTime? theServerDate = null;
				if (!SqlServerDriver.GetServerDate(out theServerDate, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);


				DataTable theTable = new DataTable();
				Modules.AGE.Classes.PROG theProg = new Modules.AGE.Classes.PROG();

				// Get Programmi
				if (!theProg.Read(new ParentReference(this, "IDAPPUNT_UID"), theTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				System.String theICSExtract = "";
				foreach (DataRow theNextRow in theTable.Select("", "DATAINIZ_DTC"))
				{
					theProg = new Modules.AGE.Classes.PROG();
					theProg.LoadFromDataRow(theNextRow);

					DateTime? theDataInizio = theProg.DATAINIZ_DTC;
					DateTime? theDataFine = theProg.DATAFINE_DTC;

					// Programs without an end date are left out. A program with an end date also
					// needs a start date, because DTSTART reads its Value.
					if (theDataFine != null)
					{
						theICSExtract += @"BEGIN:VEVENT" + Environment.NewLine;
						theICSExtract += @"UID:" + theProg.ID_RGD + Environment.NewLine;
						theICSExtract += @"DTSTART:" + theDataInizio.Value.ToUniversalTime().ToString("yyyyMMddTHHmmssZ") + Environment.NewLine;
						theICSExtract += @"SEQUENCE:0" + Environment.NewLine;
						theICSExtract += @"TRANSP:OPAQUE" + Environment.NewLine;
						theICSExtract += @"DTEND:" + theDataFine.Value.ToUniversalTime().ToString("yyyyMMddTHHmmssZ") + Environment.NewLine;
						theICSExtract += @"LOCATION:" + ((theProg.LUOGO_TXG != null) ? theProg.LUOGO_TXG : "") + Environment.NewLine;
						theICSExtract += @"SUMMARY:" + theProg.TITOLO_TXG + Environment.NewLine;
						theICSExtract += @"CLASS:PUBLIC" + Environment.NewLine;
						theICSExtract += @"DESCRIPTION:" + this.TITOLO_TXG + Environment.NewLine;
						theICSExtract += @"DTSTAMP:" + theServerDate.Value.ToUniversalTime().ToString("yyyyMMddTHHmmssZ") + Environment.NewLine;
						theICSExtract += @"END:VEVENT" + Environment.NewLine;
					}
				}

				// The fallback reads DATAINIZ_DTC.Value and DATAFINE_DTC.Value, so it needs both
				// dates to be set.
				if (theICSExtract == "")
				{
					theICSExtract += @"BEGIN:VEVENT" + Environment.NewLine;
					theICSExtract += @"UID:" + this.ID_RGD + Environment.NewLine;
					theICSExtract += @"DTSTART:" + DATAINIZ_DTC.Value.ToUniversalTime().ToString("yyyyMMddTHHmmssZ") + Environment.NewLine;
					theICSExtract += @"SEQUENCE:0" + Environment.NewLine;
					theICSExtract += @"TRANSP:OPAQUE" + Environment.NewLine;
					theICSExtract += @"DTEND:" + DATAFINE_DTC.Value.ToUniversalTime().ToString("yyyyMMddTHHmmssZ") + Environment.NewLine;
					// LOCATION joins city and address with " - " only when both exist, for example
					// "city - address", and otherwise shows whichever one is present.
					theICSExtract += @"LOCATION:" + ((CITTA_CIT != null) ? CITTA_CIT : "") + ((CITTA_CIT != null && INDIRIZZ_TXG != null) ? " - " : "") + ((INDIRIZZ_TXG != null) ? INDIRIZZ_TXG : "") + Environment.NewLine;
					theICSExtract += @"SUMMARY:" + TITOLO_TXG + Environment.NewLine;
					theICSExtract += @"CLASS:PUBLIC" + Environment.NewLine;
					theICSExtract += @"DTSTAMP:" + theServerDate.Value.ToUniversalTime().ToString("yyyyMMddTHHmmssZ") + Environment.NewLine;
					theICSExtract += @"END:VEVENT" + Environment.NewLine;
				}

				// The header lines wrap the events. The closing line has no trailing newline,
				// while every other line ends with Environment.NewLine.
				theICS = "";
				theICS += @"BEGIN:VCALENDAR" + Environment.NewLine;
				theICS += @"VERSION:2.0" + Environment.NewLine;
				theICS += @"PRODID:agenda.example" + Environment.NewLine;
				theICS += @"X-PUBLISHED-TTL:P1W" + Environment.NewLine;

				theICS += theICSExtract;

				theICS += @"END:VCALENDAR";

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theICS = null;
				return false;
			}
		}

		/// <summary>
		/// Returns the APLS children of this appointment sorted by POSIZION_ING in memory.
		/// </summary>
		public bool GetListini(out List<Modules.AGE.Classes.APLS> theAPLSList, out ErrorMessage theErrorMessage)
		{
			try
			{
				Modules.AGE.Classes.APLS theAPLS = new Modules.AGE.Classes.APLS();
				DataTable theAPLSTable = new DataTable();

				if (!theAPLS.Read(new ParentReference(this, "IDAPPUNT_UID"), theAPLSTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				theAPLSList = new List<Modules.AGE.Classes.APLS>();
				foreach (DataRow theNextAPLSRow in theAPLSTable.Select("", "POSIZION_ING"))
				{
					theAPLS = new Modules.AGE.Classes.APLS();
					theAPLS.LoadFromDataRow(theNextAPLSRow);

					theAPLSList.Add(theAPLS);
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theAPLSList = null;
				return false;
			}
		}

		#endregion

		#region User Interface Event Handlers

		/// <summary>
		/// Fills a tag drop-down for the calendar given in the parent keys with its active tags
		/// sorted by name. If the record's current tag is not among them, it is appended last. With
		/// no calendar key, it succeeds with an empty list. No default value is offered.
		/// </summary>
		public bool UIGetListaTags(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTags, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaTags = new List<KeyValuePair<object, string>>();

				// A missing key is not an error: the list stays empty and the call reports
				// success.
				if (theParentKeys == null || theParentKeys["IDCALEND_UID"] == null) return true;           // In conditions where the Parent Key is not specified we exit gracefully

				CALE theCalendario = new CALE();
				theCalendario.ID_RGD = theParentKeys["IDCALEND_UID"].ToString();

				if (!theCalendario.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);


				DataTable theTable = new DataTable();
				Modules.AGE.Classes.TAGG theTAGG = new Modules.AGE.Classes.TAGG();

				// Get Tags
				if (!theTAGG.Read(new ParentReference(theCalendario, "IDCALEND_UID"), theTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				bool theValoreCorrenteTrovato = false;
				// The ATTIVA___SNG=1 filter keeps only active tags, and NOME_____TXG gives
				// alphabetical order.
				foreach (DataRow theNextRow in theTable.Select("ATTIVA___SNG=1", "NOME_____TXG"))
				{
					theTAGG = new Modules.AGE.Classes.TAGG();
					theTAGG.LoadFromDataRow(theNextRow);

					theListaTags.Add(new KeyValuePair<object, string>(theTAGG.ID_RGD, theTAGG.NOME_TXG));

					// IDs are compared without regard to letter case, so a stored ID in a
					// different case still counts as found.
					if (this.IDTAG_UID != null && this.IDTAG_UID.ToLower() == theTAGG.ID_RGD.ToLower())
					{
						theValoreCorrenteTrovato = true;
					}
				}

				// Aggiunta Tag obsoleto
				if (this.IDTAG_UID != null && !theValoreCorrenteTrovato)
				{
					// The current tag is read by ID and appended even when inactive, so editing an
					// older record does not lose its tag.
					theTAGG = new Modules.AGE.Classes.TAGG();
					theTAGG.ID_RGD = this.IDTAG_UID;

					// Leggi Tag
					if (!theTAGG.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					theListaTags.Add(new KeyValuePair<object, string>(theTAGG.ID_RGD, theTAGG.NOME_TXG));
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theListaTags = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Fills a type drop-down with every type of the calendar in the parent keys, unfiltered
		/// and in the order the read returns them. With no calendar key, it succeeds with an empty
		/// list.
		/// </summary>
		public bool UIGetListaTipiAppuntamento(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiAppuntamento, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaTipiAppuntamento = new List<KeyValuePair<object, string>>();

				if (theParentKeys == null || theParentKeys["IDCALEND_UID"] == null) return true;           // In conditions where the Parent Key is not specified we exit gracefully

				CALE theCalendario = new CALE();
				theCalendario.ID_RGD = theParentKeys["IDCALEND_UID"].ToString();

				if (!theCalendario.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);


				DataTable theTable = new DataTable();
				Modules.AGE.Classes.TPAP theTPAP = new Modules.AGE.Classes.TPAP();

				if (!theTPAP.Read(new ParentReference(theCalendario, "IDCALEND_UID"), theTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				foreach (DataRow theNextRow in theTable.Rows)
				{
					theTPAP = new Modules.AGE.Classes.TPAP();
					theTPAP.LoadFromDataRow(theNextRow);

					theListaTipiAppuntamento.Add(new KeyValuePair<object, string>(theTPAP.ID_RGD, theTPAP.NOME_TXG));
				}

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theListaTipiAppuntamento = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Offers the three fixed participation codes P, V and M with P as the default, matching
		/// the one-character TIPOPART_TXC column.
		/// </summary>
		public bool UIGetTipiPartecipazione(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theLista, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theLista = new List<KeyValuePair<object, string>>();

				theLista.Add(new KeyValuePair<object, string>("P", "Solo in presenza"));
				theLista.Add(new KeyValuePair<object, string>("V", "Solo in videoconferenza"));
				theLista.Add(new KeyValuePair<object, string>("M", "Sia in presenza che in videoconferenza"));

				theDefaultValue = "P";

				return true;
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theLista = null;
				theDefaultValue = null;
				return false;
			}
		}

		#endregion
	}
}
