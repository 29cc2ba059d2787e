/*
 * Defines a stored content block, bound to table MDL_CMS_CDMS, that hangs under either a PAGN or a
 * SEZN and turns documents held in the SYS_DMS_* tables into HTML. GetHTMLForView resolves the
 * requested document id and picks between the single-document template and the list template. It
 * then calls GetDocumento or GetListaDocumenti, which build SQL from this record's class, state,
 * fascicolo and title settings and from its CFIL, CORD and CGRU child rows. Stored values are
 * written into the templates by ScriviValoreSuHtml, and macros are applied through MACR.
 * GetHTMLForAction handles a posted form by creating a new document and its values in one
 * transaction inside CreateDocumento. The child sets are deleted before this record is deleted and
 * duplicated by CopiaContenutoDocumentale, and the UIGetLista* methods return id/label pairs.
 */
using System;
using System.Web.UI;
using System.Linq;
using System.Data;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MA = Beltevan.SDK.Core.Modules.CMS.Classes;
using DMS = Beltevan.SDK.Core.Modules.DMS.Classes;
using System.Windows.Forms;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using static Beltevan.SDK.Core.Platform.Utility;
using Beltevan.SDK.Core.Modules.CMS.Queries;
using System.Drawing.Imaging;
using System.Net.Sockets;
using System.Net.Mail;
using static System.Net.Mime.MediaTypeNames;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	[TableBinding("MDL_CMS_CDMS", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-CDMS")]
	public class CDMS : BoundEntity 
	{
		#region bindings
		/// <summary>
		/// Set only when the block belongs to a section. OnBeforeCreate fills it from a SEZN owner
		/// and rejects a record that has both this and IDPAGINA_UID set.
		/// </summary>
		[FieldBinding("IDSEZION_UID", null, false, false, "Id Sezione"), FieldRuleString("UID", false), ParentBinding(typeof(SEZN)), PartNumber("FN1366JD")]
		public string IDSEZION_UID;

		/// <summary>
		/// Copied unchanged by CopiaContenutoDocumentale. UIGetListaSezioniTemplate builds id/name
		/// pairs from the owning page's template sections, and this field holds that kind of id.
		/// </summary>
		[FieldBinding("IDPAGSEZ_UID", null, true, true, "Id Sezione del Template della Pagina"), FieldRuleString("UID", false), ParentBinding(typeof(SEZN)), PartNumber("HN7376CD")]
		public string IDPAGSEZ_UID;

		/// <summary>
		/// Set only when the block belongs to a page. It is filled from a PAGN owner on create and
		/// is also the page UIGetListaSezioniTemplate reads when it is set.
		/// </summary>
		[FieldBinding("IDPAGINA_UID", null, false, false, "Id Pagina"), FieldRuleString("UID", false), ParentBinding(typeof(PAGN)), PartNumber("LN8366UD")]
		public string IDPAGINA_UID;

		/// <summary>
		/// When set, every document query adds this id to the ON clause of the LEFT OUTER JOIN on
		/// SYS_DMS_STTO and then requires SYS_DMS_STTO.ID_______RGD to be non-null in WHERE.
		/// Together these keep only documents whose latest state maps to this general state. When
		/// null, documents with no state are also kept.
		/// </summary>
		[FieldBinding("IDSTADMS_UID", null, true, true, "Id Stato DMS"), FieldRuleString("UID", false), ParentBinding(typeof(DMS.Classes.STTO)), PartNumber("WN6366ZD")]
		public string IDSTADMS_UID;

		/// <summary>
		/// Restricts documents to this fascicolo through the same LEFT JOIN plus NOT NULL pattern.
		/// In the list query it also becomes the first alias that other fascicolo joins are pinned
		/// to.
		/// </summary>
		[FieldBinding("IDFASDMS_UID", null, true, true, "Id Fascicolo DMS"), FieldRuleString("UID", false), ParentBinding(typeof(DMS.Classes.FASC)), PartNumber("WN5366ZD")]
		public string IDFASDMS_UID;

		/// <summary>
		/// Restricts all queries to one document class through the INNER JOIN on SYS_DMS_CLDC.
		/// CreateDocumento uses it as the class of the new document, and GetDocumento writes it
		/// into a hidden input. The column name is padded differently from the field name.
		/// </summary>
		[FieldBinding("IDCLDMS__UID", null, true, true, "Id Classe Documentale DMS"), FieldRuleString("UID", false), ParentBinding(typeof(DMS.Classes.CLDC)), PartNumber("WN3366ZD")]
		public string IDCLDMS_UID;

		/// <summary>
		/// When set, the TITL record is read before querying. If its RAMO_SNG flag is on, documents
		/// match by path prefix below this title; otherwise they must sit in a fascicolo of exactly
		/// this title.
		/// </summary>
		[FieldBinding("IDTITDMS_UID", null, true, true, "Id Titolo DMS"), FieldRuleString("UID", false), ParentBinding(typeof(DMS.Classes.TITL)), PartNumber("WN4366ZD")]
		public string IDTITDMS_UID;

		/// <summary>
		/// Emitted right after the style block in both GetHTMLForView and GetHTMLForAction,
		/// followed by a newline, but only when non-empty.
		/// </summary>
		[FieldBinding("HTMLPREF_TXX", null, true, true, "Prefisso HTML"), FieldRuleString("TXX"), PartNumber("FN8376ED")]
		public string HTMLPREF_TXX;

		[FieldBinding("IDHTMLSN_TXG", null, true, true, "Id HTML Singolare"), FieldRuleString("TXG"), PartNumber("SN6366XD")] // ID del contenitore HTML del singolo documento
		public string IDHTMLSN_TXG;

		/// <summary>
		/// Together with IDHTMLFL_TXG this produces a wrapper div around the filter selects. The
		/// div is emitted only when at least one of the two is non-empty and the block has at least
		/// one CFIL filter.
		/// </summary>
		[FieldBinding("CLHTMLFL_TXG", null, true, true, "Classe HTML Filtri"), FieldRuleString("TXG"), PartNumber("UN8376AD")]
		public string CLHTMLFL_TXG;

		[FieldBinding("LAYOUT___TXX", null, true, true, "Layout"), FieldRuleString("TXX"), PartNumber("LN9366UD")]
		public string LAYOUT_TXX;

		/// <summary>
		/// Class attribute of the list wrapper tag. It is emitted only when HTMLTAG_TXC is set,
		/// because without a tag name no wrapper is written.
		/// </summary>
		[FieldBinding("CLASHTML_TXG", null, true, true, "Classe HTML"), FieldRuleString("TXG"), PartNumber("ON0366JD")]
		public string CLASHTML_TXG;

		/// <summary>
		/// Emitted last in both view and action output when non-empty, followed by a newline.
		/// </summary>
		[FieldBinding("HTMLSUFF_TXX", null, true, true, "Suffisso HTML"), FieldRuleString("TXX"), PartNumber("FN7376ED")]
		public string HTMLSUFF_TXX;

		/// <summary>
		/// Paging is active only when this value is above zero and at least one of PAPRHTML_TXX and
		/// PASUHTML_TXX is non-null. With 0 the list query reads up to 1000 documents starting from
		/// row 1.
		/// </summary>
		[FieldBinding("PAGINATA_ING", null, true, true, "Paginata"), FieldRuleNumeric("ING"), PartNumber("MN0366UD")] // Numero di documenti per pagina, se 0 la paginazione non viene utilizzata
		public long PAGINATA_ING;

		/// <summary>
		/// Written into a style element line by line, each line indented by two spaces; blank lines
		/// are dropped.
		/// </summary>
		[FieldBinding("CSS______TXX", null, true, true, "Testo CSS"), FieldRuleString("TXX"), PartNumber("FN0366JD")]
		public string CSS_TXX;

		[FieldBinding("CLHTMLSN_TXG", null, true, true, "Classe HTML Singolare"), FieldRuleString("TXG"), PartNumber("SN5366XD")] // Classe del contenitore HTML del singolo documento
		public string CLHTMLSN_TXG;

		/// <summary>
		/// The copy made by CopiaContenutoDocumentale gets the prefix "Copia di", so "News" becomes
		/// "Copia di News".
		/// </summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG", true), PartNumber("MN4366UD")]
		public string NOME_TXG;

		[FieldBinding("IDHTMLFL_TXG", null, true, true, "Id HTML Filtri"), FieldRuleString("TXG"), PartNumber("UN7376AD")]
		public string IDHTMLFL_TXG;

		/// <summary>
		/// Appended after the page select once its [$PAGINE$] placeholder is replaced by the page
		/// count. Being non-null is one of the two conditions that enable paging.
		/// </summary>
		[FieldBinding("PASUHTML_TXX", null, true, true, "Suffisso HTML della Paginazione"), FieldRuleString("TXX"), PartNumber("MN1376BD")]
		public string PASUHTML_TXX;

		[FieldBinding("HTMAUTEN_TXX", null, true, true, "Html utente non autenticato"), FieldRuleString("TXX"), PartNumber("DN9376DD")]
		public string HTMAUTEN_TXX;

		/// <summary>
		/// Id attribute of the result div when a "create" action fails. IDHTMLFR_TXG plays the same
		/// role on success.
		/// </summary>
		[FieldBinding("IDHTMLER_TXG", null, true, true, "Id HTML Form Error"), FieldRuleString("TXG"), PartNumber("WN3366XD")]
		public string IDHTMLER_TXG;

		[FieldBinding("CLHTMLER_TXG", null, true, true, "Classe HTML Form Error"), FieldRuleString("TXG"), PartNumber("WN2366XD")]
		public string CLHTMLER_TXG;

		[FieldBinding("POSIZION_ING", null, true, true, "Posizione"), FieldRuleNumeric("ING"), PartNumber("EN8366JD")]
		public long POSIZION_ING;

		/// <summary>
		/// Appended at the very end of the list HTML, after macro substitution. The check is only
		/// for null, so an empty string still goes through MACR.SostituisciMacro.
		/// </summary>
		[FieldBinding("HFSUHTML_TXX", null, true, true, "Suffisso HTML di Header e Footer"), FieldRuleString("TXX"), PartNumber("LN9376BD")]
		public string HFSUHTML_TXX;

		[FieldBinding("HTMAUTOR_TXX", null, true, true, "Html utente non autorizzato"), FieldRuleString("TXX"), PartNumber("DN8376DD")]
		public string HTMAUTOR_TXX;

		[FieldBinding("CLHTMLFR_TXG", null, true, true, "Classe HTML Form Success"), FieldRuleString("TXG"), PartNumber("TN8366VD")]
		public string CLHTMLFR_TXG;

		/// <summary>
		/// When true, the list body is wrapped in a table and each document row goes into its own
		/// tr/td pair.
		/// </summary>
		[FieldBinding("USATABEL_SNG", null, true, true, "Usa Tabella"), FieldRuleBoolean("SNG"), PartNumber("LN4376BD")]
		public bool USATABEL_SNG;

		/// <summary>
		/// Per-document row template for the list view. Whether it is non-empty also decides
		/// whether the list view can be chosen, and its placeholders, together with those of the
		/// CGRU blocks, determine which field values are fetched.
		/// </summary>
		[FieldBinding("HTML_____TXX", null, true, true, "Testo HTML"), FieldRuleString("TXX"), PartNumber("EN9366JD")]
		public string HTML_TXX;

		[FieldBinding("IDHTMLFR_TXG", null, true, true, "Id HTML Form Success"), FieldRuleString("TXG"), PartNumber("UN0366VD")]
		public string IDHTMLFR_TXG;

		/// <summary>
		/// Emitted before the page select with [$PAGINE$] replaced. Being non-null is the other
		/// condition that enables paging.
		/// </summary>
		[FieldBinding("PAPRHTML_TXX", null, true, true, "Prefisso HTML della Paginazione"), FieldRuleString("TXX"), PartNumber("MN0376BD")]
		public string PAPRHTML_TXX;

		/// <summary>
		/// Single-document template. Whether it is non-empty decides whether the document view can
		/// be chosen, and its placeholders determine which field values LoadDocumentFromDB fetches.
		/// </summary>
		[FieldBinding("TXHTMLSN_TXX", null, true, true, "Testo HTML Singolare"), FieldRuleString("TXX"), PartNumber("SN7366XD")]
		public string TXHTMLSN_TXX;

		/// <summary>
		/// Error template for a failed "create". [$LAST_ERROR$] is replaced by the error text; when
		/// null, a fixed Italian message plus the error is shown instead.
		/// </summary>
		[FieldBinding("TXHTMLER_TXX", null, true, true, "Testo HTML Form Error"), FieldRuleString("TXX"), PartNumber("WN4366XD")]
		public string TXHTMLER_TXX;

		/// <summary>
		/// Class attribute of the page select element.
		/// </summary>
		[FieldBinding("PACLHTML_TXG", null, true, true, "Classe HTML della Paginazione"), FieldRuleString("TXG"), PartNumber("MN5376BD")]
		public string PACLHTML_TXG;

		/// <summary>
		/// Tag name of the list wrapper, limited to 50 characters by its field rule. UIGetListaTAG
		/// offers an empty entry and a fixed set of block-level element names.
		/// </summary>
		[FieldBinding("HTMLTAG__TXC", null, true, true, "Tag HTML"), FieldRuleString(0, 50), PartNumber("NN3376BD")]
		public string HTMLTAG_TXC;

		[FieldBinding("IDHTML___TXG", null, true, true, "Id HTML"), FieldRuleString("TXG"), PartNumber("NN9366JD")]
		public string IDHTML_TXG;

		/// <summary>
		/// Success template for "create", supporting [$ID_DOCUMENTO$], [$NOME_CLASSE$] and
		/// [$CODICE_CLASSE$]. When null, the fixed text "Dati inviati con successo" is used.
		/// </summary>
		[FieldBinding("TXHTMLFR_TXX", null, true, true, "Testo HTML Form Success"), FieldRuleString("TXX"), PartNumber("TN9366VD")]
		public string TXHTMLFR_TXX;

		[FieldBinding("HFPRHTML_TXX", null, true, true, "Prefisso HTML di Header e Footer"), FieldRuleString("TXX"), PartNumber("LN5376BD")]
		public string HFPRHTML_TXX;
		#endregion bindings

		#region overrides
		/// <summary>
		/// Decides which parent this block belongs to before the base create runs, so the base
		/// checks see the final ids. A SEZN owner clears the page id and a PAGN owner clears the
		/// section id. With any other owner the caller's values stay as they are.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
            try 
			{
				if (OwnerEntity is SEZN)
				{
					IDSEZION_UID = (OwnerEntity as SEZN).ID_RGD;
					IDPAGINA_UID = null;
				}
				else if (OwnerEntity is PAGN)
				{
					IDSEZION_UID = null;
					IDPAGINA_UID = (OwnerEntity as PAGN).ID_RGD;
				}
				// Reached only when the owner is neither SEZN nor PAGN and the caller set both
				// ids. The record is refused instead of being attached to two parents.
				if (IDSEZION_UID != null && IDPAGINA_UID != null)
				{
					theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare un Contenuto Documentale agganciato ad una Pagina e contemporaneamente ad una Sezione.");
					return false;
				}
				return base.OnBeforeCreate (theSqlTransaction, out theErrorMessage);
			}
			catch (Exception exception) 
			{
				// Any exception, including one raised by the base create, is turned into an
				// ErrorMessage and a false result instead of propagating.
				theErrorMessage = new ErrorMessage(exception);
				return false;
			}
		}

		/// <summary>
		/// Deletes the five child sets inside the caller's transaction before the base delete, so
		/// no child row still points at this record's id once it is gone. Any failed child delete
		/// is rethrown and ends in the catch below, making the whole call return false. Ending the
		/// transaction is left to the caller.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try 
			{
				// CFIL, CORD and CGRU rows reference this record through IDCONDOC_UID, while RCDD
				// and RCDA use IDCONDMS_UID. CopiaContenutoDocumentale uses the same column names,
				// so the two methods must change together.
				CFIL aCFIL = new CFIL();
				if (!aCFIL.Delete (theSqlTransaction, new ParentReference (this, "IDCONDOC_UID"), out theErrorMessage)) 
				{
					throw new ErrorMessageException (theErrorMessage);
				}

				CORD aCORD = new CORD ();
				if (!aCORD.Delete (theSqlTransaction, new ParentReference (this, "IDCONDOC_UID"), out theErrorMessage))
				{
					throw new ErrorMessageException (theErrorMessage);
				}

				RCDD aRCDD = new RCDD ();
				if (!aRCDD.Delete (theSqlTransaction, new ParentReference (this, "IDCONDMS_UID"), out theErrorMessage)) 
				{
					throw new ErrorMessageException (theErrorMessage);
				}

				RCDA aRCDA = new RCDA ();
				if (!aRCDA.Delete (theSqlTransaction, new ParentReference (this, "IDCONDMS_UID"), out theErrorMessage)) 
				{
					throw new ErrorMessageException (theErrorMessage);
				}

				CGRU aCGRU = new CGRU ();
				if (!aCGRU.Delete (theSqlTransaction, new ParentReference (this, "IDCONDOC_UID"), out theErrorMessage)) 
				{
					throw new ErrorMessageException (theErrorMessage);
				}

				// Runs only after all child sets are gone.
				return base.OnBeforeDelete (theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception exception) 
			{
				theErrorMessage = new ErrorMessage(exception);
				return false;
			}
		}
		#endregion overrides

		/// <summary>
		/// Builds a new CDMS under the given page or section with this record's settings, then
		/// duplicates every CFIL, CORD, RCDD, RCDA and CGRU child so it points at the new record.
		/// All writes go through the caller's transaction. The method returns false at the first
		/// failure and does not roll back itself, so the caller must discard the transaction to
		/// avoid a half-made copy.
		/// </summary>
		public bool CopiaContenutoDocumentale (SqlTransaction theSqlTransaction, string theIdPagina, string theIdSezione, out ErrorMessage theErrorMessage)
		{
			try 
			{
				// A target can be a page or a section, never both. If both are null, neither
				// parent id is assigned here.
				if (theIdPagina != null && theIdSezione != null)
				{
					theErrorMessage = new ErrorMessage ("Attenzione! Non è possibile copiare un Contenuto Documentale da una Pagina ad una Sezione e viceversa.");
					return false;
				}

				PAGN aPAGN = null;
				SEZN aSEZN = null;

				// The target is read first, so a missing page or section fails before anything is
				// written.
				if (theIdPagina != null)
				{
					aPAGN = new PAGN ();
					aPAGN.ID_RGD = theIdPagina;
					if (!aPAGN.Read (theSqlTransaction, out theErrorMessage)) 
					{
						throw new ErrorMessageException (theErrorMessage);
					}
				}
				else if (theIdSezione != null)
				{
					aSEZN = new SEZN ();
					aSEZN.ID_RGD = theIdSezione;
					if (!aSEZN.Read (theSqlTransaction, out theErrorMessage)) 
					{
						throw new ErrorMessageException (theErrorMessage);
					}
				}

				CDMS aCDMSCopy = new CDMS ();
				// The new record must get its own id. The child copies below read aCDMSCopy.ID_RGD
				// after Create, so they depend on Create having filled it in.
				aCDMSCopy.ID_RGD = null;
				aCDMSCopy.IDPAGSEZ_UID = IDPAGSEZ_UID;
				if (aPAGN != null)
				{
					aCDMSCopy.IDPAGINA_UID = aPAGN.ID_RGD;
					aCDMSCopy.IDSEZION_UID = null;
				}
				else if (aSEZN != null)
				{
					aCDMSCopy.IDPAGINA_UID = null;
					aCDMSCopy.IDSEZION_UID = aSEZN.ID_RGD;
				}
				aCDMSCopy.IDCLDMS_UID = IDCLDMS_UID;
				aCDMSCopy.IDTITDMS_UID = IDTITDMS_UID;
				aCDMSCopy.IDFASDMS_UID = IDFASDMS_UID;
				aCDMSCopy.IDSTADMS_UID = IDSTADMS_UID;
				aCDMSCopy.NOME_TXG = "Copia di " + NOME_TXG;
				aCDMSCopy.POSIZION_ING = POSIZION_ING;
				aCDMSCopy.HTML_TXX = HTML_TXX;
				aCDMSCopy.CSS_TXX = CSS_TXX;
				aCDMSCopy.IDHTML_TXG = IDHTML_TXG;
				aCDMSCopy.CLASHTML_TXG = CLASHTML_TXG;
				aCDMSCopy.LAYOUT_TXX = LAYOUT_TXX;
				aCDMSCopy.PAGINATA_ING = PAGINATA_ING;
				aCDMSCopy.CLHTMLSN_TXG = CLHTMLSN_TXG;
				aCDMSCopy.TXHTMLSN_TXX = TXHTMLSN_TXX;
				aCDMSCopy.IDHTMLSN_TXG = IDHTMLSN_TXG;
				aCDMSCopy.IDHTMLFR_TXG = IDHTMLFR_TXG;
				aCDMSCopy.CLHTMLFR_TXG = CLHTMLFR_TXG;
				aCDMSCopy.TXHTMLFR_TXX = TXHTMLFR_TXX;
				aCDMSCopy.IDHTMLER_TXG = IDHTMLER_TXG;
				aCDMSCopy.CLHTMLER_TXG = CLHTMLER_TXG;
				aCDMSCopy.TXHTMLER_TXX = TXHTMLER_TXX;
				aCDMSCopy.IDHTMLFL_TXG = IDHTMLFL_TXG;
				aCDMSCopy.CLHTMLFL_TXG = CLHTMLFL_TXG;
				aCDMSCopy.USATABEL_SNG = USATABEL_SNG;
				aCDMSCopy.HFPRHTML_TXX = HFPRHTML_TXX;
				aCDMSCopy.HFSUHTML_TXX = HFSUHTML_TXX;
				aCDMSCopy.PAPRHTML_TXX = PAPRHTML_TXX;
				aCDMSCopy.PASUHTML_TXX = PASUHTML_TXX;
				aCDMSCopy.PACLHTML_TXG = PACLHTML_TXG;
				aCDMSCopy.HTMLTAG_TXC = HTMLTAG_TXC;
				aCDMSCopy.HTMAUTEN_TXX = HTMAUTEN_TXX;
				aCDMSCopy.HTMAUTOR_TXX = HTMAUTOR_TXX;
				aCDMSCopy.HTMLPREF_TXX = HTMLPREF_TXX;
				aCDMSCopy.HTMLSUFF_TXX = HTMLSUFF_TXX;
				// The parent copy is created before any child because each child copy stores
				// aCDMSCopy.ID_RGD as its parent reference.
				if (aCDMSCopy.Create (theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) 
				{
					throw new ErrorMessageException (theErrorMessage);
				}

				// Each child set follows the same pattern: read this record's rows by parent
				// reference, load each row into an entity, build a fresh entity with a null id,
				// point its parent column at the copy and copy the listed fields one by one.
				DataTable aDataTableCFIL = new DataTable ();
				CFIL aCFIL = new CFIL ();
				if (!aCFIL.Read (new ParentReference (this, "IDCONDOC_UID"), aDataTableCFIL, theSqlTransaction, out theErrorMessage)) 
				{
					throw new ErrorMessageException (theErrorMessage);
				}
				foreach (DataRow aDataRow in aDataTableCFIL.Rows) 
				{
					aCFIL = new CFIL ();
					aCFIL.LoadFromDataRow (aDataRow);
					CFIL aCFILCopy = new CFIL ();
					aCFILCopy.ID_RGD = null;
					// Re-points the filter to the copy. Every other column is taken from the
					// source filter.
					aCFILCopy.IDCONDOC_UID = aCDMSCopy.ID_RGD;
					aCFILCopy.TIPO_TXC = aCFIL.TIPO_TXC;
					aCFILCopy.NOME_TXG = aCFIL.NOME_TXG;
					aCFILCopy.POSIZION_ING = aCFIL.POSIZION_ING;
					aCFILCopy.ORDERASC_SNG = aCFIL.ORDERASC_SNG;
					aCFILCopy.IDHTML_TXG = aCFIL.IDHTML_TXG;
					aCFILCopy.CLASHTML_TXG = aCFIL.CLASHTML_TXG;
					aCFILCopy.LIVELLO_ING = aCFIL.LIVELLO_ING;
					aCFILCopy.CODCAMPO_TXG = aCFIL.CODCAMPO_TXG;
					aCFILCopy.FORMATO_TXG = aCFIL.FORMATO_TXG;
					aCFILCopy.TIPOCAMP_ING = aCFIL.TIPOCAMP_ING;
					aCFILCopy.PREFHTML_TXX = aCFIL.PREFHTML_TXX;
					aCFILCopy.SUFFHTML_TXX = aCFIL.SUFFHTML_TXX;
					aCFILCopy.SELPRELE_SNG = aCFIL.SELPRELE_SNG;
					if (aCFILCopy.Create (theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) 
					{
						throw new ErrorMessageException (theErrorMessage);
					}
				}

				DataTable aDataTableCORD = new DataTable ();
				CORD aCORD = new CORD ();
				if (!aCORD.Read (new ParentReference (this, "IDCONDOC_UID"), aDataTableCORD, theSqlTransaction, out theErrorMessage)) 
				{
					throw new ErrorMessageException (theErrorMessage);
				}
				foreach (DataRow aDataRow in aDataTableCORD.Rows) 
				{
					aCORD = new CORD ();
					aCORD.LoadFromDataRow (aDataRow);
					CORD aCORDCopy = new CORD ();
					aCORDCopy.ID_RGD = null;
					aCORDCopy.IDCONDOC_UID = aCDMSCopy.ID_RGD;
					aCORDCopy.CODCAMPO_TXG = aCORD.CODCAMPO_TXG;
					aCORDCopy.LIVELLO_ING = aCORD.LIVELLO_ING;
					aCORDCopy.ORDERASC_SNG = aCORD.ORDERASC_SNG;
					aCORDCopy.POSIZION_ING = aCORD.POSIZION_ING;
					aCORDCopy.TIPO_TXC = aCORD.TIPO_TXC;
					aCORDCopy.TIPOCAMP_ING = aCORD.TIPOCAMP_ING;
					if(aCORDCopy.Create (theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) 
					{
						throw new ErrorMessageException (theErrorMessage);
					}
				}

				DataTable aDataTableRCDD = new DataTable ();
				RCDD aRCDD = new RCDD ();
				// RCDD and RCDA rows are looked up and re-pointed through IDCONDMS_UID, which
				// matches the columns used for them in OnBeforeDelete.
				if (!aRCDD.Read (new ParentReference (this, "IDCONDMS_UID"), aDataTableRCDD, theSqlTransaction, out theErrorMessage)) 
				{
					throw new ErrorMessageException (theErrorMessage);
				}
				foreach (DataRow aDataRow in aDataTableRCDD.Rows) 
				{
					aRCDD = new RCDD ();
					aRCDD.LoadFromDataRow (aDataRow);
					RCDD aRCDDCopy = new RCDD ();
					aRCDDCopy.ID_RGD = null;
					aRCDDCopy.IDCONDMS_UID = aCDMSCopy.ID_RGD;
					aRCDDCopy.IDRUOLO_UID = aRCDD.IDRUOLO_UID;
					aRCDDCopy.LIVELLO_ING = aRCDD.LIVELLO_ING;
					if(aRCDDCopy.Create (theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) 
					{
						throw new ErrorMessageException (theErrorMessage);
					}
				}

				DataTable aDataTableRCDA = new DataTable ();
				RCDA aRCDA = new RCDA ();
				if (!aRCDA.Read (new ParentReference (this, "IDCONDMS_UID"), aDataTableRCDA, theSqlTransaction, out theErrorMessage)) 
				{
					throw new ErrorMessageException (theErrorMessage);
				}
				foreach (DataRow aDataRow in aDataTableRCDA.Rows) 
				{
					aRCDA = new RCDA ();
					aRCDA.LoadFromDataRow (aDataRow);
					RCDA aRCDACopy = new RCDA ();
					aRCDACopy.ID_RGD = null;
					aRCDACopy.IDCONDMS_UID = aCDMSCopy.ID_RGD;
					aRCDACopy.IDRUOLO_UID = aRCDA.IDRUOLO_UID;
					aRCDACopy.CODCAMPO_TXG = aRCDA.CODCAMPO_TXG;
					if (aRCDACopy.Create (theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) 
					{
						throw new ErrorMessageException (theErrorMessage);
					}
				}

				DataTable aDataTableCGRU = new DataTable ();
				CGRU aCGRU = new CGRU ();
				if (!aCGRU.Read (new ParentReference (this, "IDCONDOC_UID"), aDataTableCGRU, theSqlTransaction, out theErrorMessage)) 
				{
					throw new ErrorMessageException (theErrorMessage);
				}
				foreach (DataRow aDataRow in aDataTableCGRU.Rows) 
				{
					aCGRU = new CGRU ();
					aCGRU.LoadFromDataRow (aDataRow);
					CGRU aCGRUCopy = new CGRU ();
					aCGRUCopy.ID_RGD = null;
					aCGRUCopy.IDCONDOC_UID = aCDMSCopy.ID_RGD;
					aCGRUCopy.POSIZION_ING = aCGRU.POSIZION_ING;
					aCGRUCopy.TEXTHTML_TXX = aCGRU.TEXTHTML_TXX;
					aCGRUCopy.CLASHTML_TXG = aCGRU.CLASHTML_TXG;
					aCGRUCopy.IDHTML_TXG = aCGRU.IDHTML_TXG;
					if (aCGRUCopy.Create (theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) 
					{
						throw new ErrorMessageException (theErrorMessage);
					}
				}

				return true;
			}
			catch (Exception exception) 
			{
				// Any failure after some rows were created still returns false here, leaving those
				// rows in the caller's transaction.
				theErrorMessage = new ErrorMessage(exception);
				return false;
			}
		}

		/// <summary>
		/// Assembles the page fragment in a fixed order: style block, HTMLPREF_TXX, wrapper open
		/// tag, body from GetDocumento or GetListaDocumenti, wrapper close tag and HTMLSUFF_TXX. A
		/// false result from the body builder is passed straight back with its ErrorMessage, and
		/// theOutputHTML keeps only what had been built so far. On an exception the output is null.
		/// </summary>
		public bool GetHTMLForView(string theView, SortedList theFiltriForm, string theDocumentId, int thePaginaSelezionata, SortedList theMacros, out string theOutputHTML, out ErrorMessage theErrorMessage)
		{
            try 
			{
				theErrorMessage = null;
				theOutputHTML = "";

				// Se esiste uno stile CSS lo riversa nel documento di risposta
				if (CSS_TXX != null && CSS_TXX != "")
				{
					theOutputHTML += "<style>";
					theOutputHTML += Environment.NewLine;
					// The split uses both '\r' and '\n' as separators and drops empty entries, so
					// CRLF line ends do not produce blank lines. For example, "a\r\n\r\nb" becomes
					// two lines, "  a" and "  b".
					foreach (string aRiga in CSS_TXX.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
					{
						theOutputHTML += "  " + aRiga;
						theOutputHTML += Environment.NewLine;
					}
					theOutputHTML += "</style>";
					theOutputHTML += Environment.NewLine;
				}

				// Se esiste un html di prefisso e/o suffisso lo riversa nel documento di risposta
				if (HTMLPREF_TXX != null && HTMLPREF_TXX != "")
				{
					theOutputHTML += HTMLPREF_TXX;
					theOutputHTML += Environment.NewLine;
				}

				// myView may be overridden below when a document id was supplied but cannot be
				// resolved.
				string myView = theView;
				string myDocumentId = null;
				if (theDocumentId != null)
				{
					try
					{
						// A GUID string is normalised through Guid.ToString(), which gives the
						// lowercase hyphenated form regardless of how the caller wrote it.
						System.Guid aIdDocumento = new Guid(theDocumentId);
						myDocumentId = aIdDocumento.ToString();
					}
					catch
					{
						// A non-GUID id is evaluated as a date: an eight-character yyyyMMdd value
						// selects the single document carrying that date. Anything else resolves
						// to null, and an error there aborts the whole view.
						if (!ValutaIdentificativoDocumento(theDocumentId, out myDocumentId, out theErrorMessage))
						{
							return false;
						}
					}
					// An id that could not be resolved falls back to the list view instead of
					// showing an empty document. A null theDocumentId leaves the requested view
					// unchanged.
					if (myDocumentId == null)
					{
						myView = "list";
					}
				}

				// Crea il documento di risposta
				string aOutputType = null;
				// The requested view is honoured only when its template exists. Otherwise
				// whichever single template exists wins; for example, "document" with an empty
				// TXHTMLSN_TXX and a non-empty HTML_TXX ends up as "list". With both templates and
				// any other view, or with neither template, aOutputType stays null and the body is
				// empty.
				if (myView == "document" && TXHTMLSN_TXX != null && TXHTMLSN_TXX != "")
				{
					aOutputType = "document";
				}
				else if (myView == "list" && HTML_TXX != null && HTML_TXX != "")
				{
					aOutputType = "list";
				}
				else if ((HTML_TXX != null && HTML_TXX != "") && (TXHTMLSN_TXX == null || TXHTMLSN_TXX == ""))
				{
					aOutputType = "list";
				}
				else if ((TXHTMLSN_TXX != null && TXHTMLSN_TXX != "") && (HTML_TXX == null || HTML_TXX == ""))
				{
					aOutputType = "document";
				}

				// Crea un div contenitore (solo per documento singolo)
				if (aOutputType == "document")
				{
					// The document div gets id and class only when they are non-empty.
					theOutputHTML += "<div";
					if (IDHTMLSN_TXG != null && IDHTMLSN_TXG != "")
					{
						theOutputHTML += " id=\"" + IDHTMLSN_TXG + "\"";
					}
					if (CLHTMLSN_TXG != null && CLHTMLSN_TXG != "")
					{
						theOutputHTML += " class=\"" + CLHTMLSN_TXG + "\"";
					}
					theOutputHTML += ">";
				}
				// Crea il tag di apertura (solo per lista filtrata)
				else if (aOutputType == "list")
				{
					if (HTMLTAG_TXC != null && HTMLTAG_TXC != "")
					{
						// The list wrapper is written only when a tag name is configured. The
						// closing tag below checks the same condition, so the markup stays
						// balanced.
						theOutputHTML += "<" + HTMLTAG_TXC;
						if (IDHTML_TXG != null && IDHTML_TXG != "")
						{
							theOutputHTML += " id=\"" + IDHTML_TXG + "\"";
						}
						if (CLASHTML_TXG != null && CLASHTML_TXG != "")
						{
							theOutputHTML += " class=\"" + CLASHTML_TXG + "\"";
						}
						theOutputHTML += ">";
					}
				}

				// Crea l'html relativo al tipo
                theOutputHTML += Environment.NewLine;
				string theListaHtml = null;
				switch (aOutputType)
				{
					case "document":
						// With view "document" and no document id, myDocumentId is null and
						// GetDocumento renders the template as an empty form whose hidden action
						// is "create".
						if (!GetDocumento(myDocumentId, theMacros, out theListaHtml, out theErrorMessage))
						{
							return false;
						}
						break;
					case "list":
						if (!GetListaDocumenti(theFiltriForm, thePaginaSelezionata, theMacros, out theListaHtml, out theErrorMessage))
						{
							return false;
						}
						break;
					default:
						// No usable template means no body, though the wrapper-independent parts
						// (style, prefix, suffix) are still written.
						theListaHtml = "";
						break;
				}
				theOutputHTML += theListaHtml;

				// Chiude il div contenitore (solo per documento singolo)
				if (aOutputType == "document")
				{
					theOutputHTML += "</div>";
				}
				// Crea il tag di chiusura (solo per lista filtrata)
				else if (aOutputType == "list")
				{
					if (HTMLTAG_TXC != null && HTMLTAG_TXC != "")
					{
						theOutputHTML += "</" + HTMLTAG_TXC + ">";
					}
				}

				if (HTMLSUFF_TXX != null && HTMLSUFF_TXX != "")
				{
					theOutputHTML += HTMLSUFF_TXX;
					theOutputHTML += Environment.NewLine;
				}

				return true;
			}
			catch (Exception exception) 
			{
				// Any exception leaves theOutputHTML null, unlike a false result from the body
				// builders.
				theErrorMessage = new ErrorMessage(exception);
				theOutputHTML = null;
				return false;
			}
		}

		/// <summary>
		/// Only "create" is handled: it calls CreateDocumento and wraps the success or error text
		/// in a div whose id and class come from the FR or ER fields. For any other action aEsito
		/// stays false, the div gets no attributes and an empty body, theErrorMessage stays null
		/// and theDocumentId is untouched. For "create", theDocumentId receives the new id or null.
		/// </summary>
		public bool GetHTMLForAction(string theAction, SortedList theValoriForm, string myStato, ref string theDocumentId, out string theOutputHTML, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theOutputHTML = "";

				// Se esiste uno stile CSS lo riversa nel documento di risposta
				if (CSS_TXX != null && CSS_TXX != "")
				{
					theOutputHTML += "<style>";
					theOutputHTML += Environment.NewLine;
					// Same style-block formatting as in GetHTMLForView.
					foreach (string aRiga in CSS_TXX.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
					{
						theOutputHTML += "  " + aRiga;
						theOutputHTML += Environment.NewLine;
					}
					theOutputHTML += "</style>";
					theOutputHTML += Environment.NewLine;
				}

				// Se esiste un html di prefisso e/o suffisso lo riversa nel documento di risposta
				if (HTMLPREF_TXX != null && HTMLPREF_TXX != "")
				{
					theOutputHTML += HTMLPREF_TXX;
					theOutputHTML += Environment.NewLine;
				}

				// Crea il documento di risposta
				string theOutputHtml = null;
				bool aEsito = false;
				if (theAction == "create")
				{
					// CreateDocumento returns display text in both cases: the success template on
					// true and the error template on false. Either way it goes into the div below.
					aEsito = CreateDocumento(theValoriForm, myStato, out theDocumentId, out theOutputHtml, out theErrorMessage);
				}
                // Each attribute added below ends with a space, giving for example <div ID="ok"
                // class="msg" > .
                theOutputHTML += "<div ";
				if (aEsito)
				{
					if (theAction == "create")
					{
						if (IDHTMLFR_TXG != null && IDHTMLFR_TXG != "")
						{
							theOutputHTML += "ID=\"" + IDHTMLFR_TXG + "\" ";
						}
						if (CLHTMLFR_TXG != null && CLHTMLFR_TXG != "")
						{
							theOutputHTML += "class=\"" + CLHTMLFR_TXG + "\" ";
						}
					}
				}
				else
				{
					if (theAction == "create")
					{
						if (IDHTMLER_TXG != null && IDHTMLER_TXG != "")
						{
							theOutputHTML += "ID=\"" + IDHTMLER_TXG + "\" ";
						}
						if (CLHTMLER_TXG != null && CLHTMLER_TXG != "")
						{
							theOutputHTML += "class=\"" + CLHTMLER_TXG + "\" ";
						}
					}
				}
                theOutputHTML += ">";
				theOutputHTML += Environment.NewLine;
				// For actions other than "create" this is null, and appending null to a string
				// adds nothing.
				theOutputHTML += theOutputHtml;
                theOutputHTML += "</div>";

				if (HTMLSUFF_TXX != null && HTMLSUFF_TXX != "")
				{
					theOutputHTML += HTMLSUFF_TXX;
					theOutputHTML += Environment.NewLine;
				}

				// A failed creation still produces displayable HTML, so callers should show
				// theOutputHTML even when the result is false.
				return aEsito;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
                theOutputHTML = null;
				return false;
			}
		}

		/// <summary>
		/// Turns a non-GUID document identifier into a document id. Only an eight-character string
		/// whose parts parse as year, month and day is looked up, through GetDocumentoPerData. Any
		/// other string, a date with no match or a date with several matches all give a null id and
		/// true, which makes the caller fall back to the list view.
		/// </summary>
		private bool ValutaIdentificativoDocumento(string theInputParameter, out string theDocumentId, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Valutiamo se è una data
				if (theInputParameter.Length == 8)
				{
					int aY = 0;
					int aM = 0;
					int aD = 0;
					DateTime? aData = null;
					// Eight non-digit characters fail TryParse, leave aData null and fall through
					// to the "no document" result.
					if (int.TryParse(theInputParameter.Substring(0, 4), out aY) && int.TryParse(theInputParameter.Substring(4, 2), out aM) && int.TryParse(theInputParameter.Substring(6, 2), out aD))
					{
						// Digits that do not form a valid date, for example month 13, make the
						// DateTime constructor throw. The catch then returns false, which aborts
						// GetHTMLForView.
						aData = new DateTime(aY, aM, aD);
					}
					if (aData != null)
					{
						if (!GetDocumentoPerData(aData.Value, out theDocumentId, out theErrorMessage))
						{
							return false;
						}
						// A null id from GetDocumentoPerData (zero or several documents on that
						// date) falls through to the null result below.
						if (theDocumentId != null)
						{
							return true;
						}
					}
				}

				// Non esiste documento
				theErrorMessage = null;
				theDocumentId = null;
				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theDocumentId = null;
				return false;
			}
		}

		/// <summary>
		/// Builds the single-document HTML: four hidden inputs, then TXHTMLSN_TXX. When a document
		/// id is given, stored values replace its placeholders. Empty tags are then removed, macros
		/// replaced and every line indented by two spaces, with blank lines dropped.
		/// </summary>
		private bool GetDocumento(string theDocumentId, SortedList theMacros, out string theOutputHTML, out ErrorMessage theErrorMessage)
		{
			try
			{
                theOutputHTML = "";
				theErrorMessage = null;

				// Compone l'html di output
				string aOutputHTML = "";
				// The hidden action is "update" for an existing document and "create" for an empty
				// form. Concatenating a null id yields value="" in the last input.
				aOutputHTML += "<input type=\"hidden\" name=\"TELNEREX_ACTION\" value=\"" + (theDocumentId != null ? "update" : "create") + "\" />";
				aOutputHTML += "<input type=\"hidden\" name=\"TELNEREX_ID_CONTENUTO\" value=\"" + ID_RGD + "\" />";
				aOutputHTML += "<input type=\"hidden\" name=\"TELNEREX_ID_CLASSE\" value=\"" + IDCLDMS_UID + "\" />";
				aOutputHTML += "<input type=\"hidden\" name=\"TELNEREX_ID_DOCUMENTO\" value=\"" + theDocumentId + "\" />";
				aOutputHTML += TXHTMLSN_TXX;
				// Without an id, or with an empty template, the placeholders are left for the
				// empty-tag cleanup below to handle.
				if (theDocumentId != null && TXHTMLSN_TXX != null && TXHTMLSN_TXX != "")
				{
					// Recupera i dati dal DB
					DataTable theDataTableDocumento = null;
					DataTable theDataTableValori = null;
					List<Tag> theTags = null;
					if (!LoadDocumentFromDB(theDocumentId, out theDataTableDocumento, out theDataTableValori, out theTags, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// Compone la lista dei tag da tradurre senza duplicati
					List<Tag> aTags = new List<Tag>();
					// Tags are de-duplicated by element plus format. The same field used twice
					// with one format is written once, while "DATA|dd/MM/yyyy" and "DATA|yyyy" are
					// both kept and each is substituted with its own format.
					Hashtable aHTHtmlN = new Hashtable();
					foreach (Tag aTag in theTags)
					{
						if (!aHTHtmlN.Contains(aTag.Element + "|" + aTag.Format))
						{
							aHTHtmlN.Add(aTag.Element + "|" + aTag.Format, null);
							aTags.Add(aTag);
						}
					}

					// The class record is read only if the template mentions a class placeholder,
					// saving the lookup otherwise.
					if (aOutputHTML.IndexOf("_CLASSE$]") >= 0)
					{
						ErrorMessage aErrorMessage = null;
						DMS.Classes.CLDC aCLDC = new DMS.Classes.CLDC();
						aCLDC.ID_RGD = IDCLDMS_UID;
						if (!aCLDC.Read(out aErrorMessage))
						{
							throw new ErrorMessageException(aErrorMessage);
						}

						aOutputHTML = aOutputHTML.Replace("[$NOME_CLASSE$]", aCLDC.NOME_TXG);
						aOutputHTML = aOutputHTML.Replace("[$CODICE_CLASSE$]", aCLDC.CODICE_TXG);
					}

					// LoadDocumentFromDB applies this block's class, state, fascicolo and title
					// settings as well as the id. A document outside them gives an empty table,
					// this indexing throws, and the catch turns it into false.
					DataRow aDataRowDocumento = theDataTableDocumento.Rows[0];
					// Repeatedly takes the value group keyed by $ID_FILE_DOCUMENTO$, fills it in
					// and writes it back until GetGruppoValori returns an empty string. When the
					// document has no file, the group is replaced by an empty string.
					string aVar = Utility.GetGruppoValori(aOutputHTML, "$ID_FILE_DOCUMENTO$");
					while (aVar != "")
					{
						aVar = aDataRowDocumento["DOCUMENTO_FILE_ID"] == DBNull.Value ? "" : aVar.Replace("[$ID_FILE_DOCUMENTO$]", aDataRowDocumento["DOCUMENTO_FILE_ID"].ToString());
						aOutputHTML = Utility.SostituisciGruppoValori(aOutputHTML, "$ID_FILE_DOCUMENTO$", aVar, false);
						aVar = Utility.GetGruppoValori(aOutputHTML, "$ID_FILE_DOCUMENTO$");
					}

					// Sostituisce le Custom Property comuni
					aOutputHTML = aOutputHTML.Replace("[$ID_DOCUMENTO$]", aDataRowDocumento["DOCUMENTO_ID"].ToString());
					aOutputHTML = aOutputHTML.Replace("[$ID_FILE_DOCUMENTO$]", aDataRowDocumento["DOCUMENTO_FILE_ID"].ToString());

					// Sostituisce i valori
					bool aHaValoriHtml = false;
					// Values rows are ordered by field and position, so the rows of a multi-valued
					// field are applied in position order. Values are written before macros are
					// substituted, so macro tokens inside stored values are expanded too.
					foreach (DataRow aDataRowValore in theDataTableValori.Rows)
					{
						foreach (Tag aTag in aTags)
						{
							if (aTag.Element == aDataRowValore["CODICE___TXG"].ToString())
							{
								aOutputHTML = ScriviValoreSuHtml(aOutputHTML, aDataRowValore, aTag);
							}
						}
						// A value row whose CODICE___ING is 10 sets the flag that enables the
						// resource rewriting below. Without such a row the rewriting is skipped
						// entirely.
						if ((long)aDataRowValore["CODICE___ING"] == 10)
						{
							aHaValoriHtml = true;
						}
					}

					// Sostituisce le risorse se ci sono valori HTML
					if (aHaValoriHtml)
					{
						// Each value row with CODICE___ING 9 is handed to ScriviRisorsaSuHtml,
						// which reads its FILE_NOME and VALFILE__UID columns.
						foreach (DataRow aDataRowValoreRisorsa in theDataTableValori.Select("CODICE___ING=9", ""))
						{
							// Per ogni risorsa sostituisce l'URL
							aOutputHTML = ScriviRisorsaSuHtml(aOutputHTML, aDataRowValoreRisorsa);
						}
					}
				}

				// Cancella i tag residui
				aOutputHTML = Utility.RimuoviTagVuoteHtml(aOutputHTML);

				// Sostituisce i macros template
				aOutputHTML = MACR.SostituisciMacro(aOutputHTML, theMacros);

				// Crea l'html richiesto
				foreach (string aRiga in aOutputHTML.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
				{
					// Re-indents the final HTML by two spaces per line so it nests inside the
					// wrapper div.
					theOutputHTML += "  " + aRiga;
					theOutputHTML += Environment.NewLine;
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
                theOutputHTML = null;
				return false;
			}
		}

		/// <summary>
		/// Builds the list view. It reads the CFIL filters, CGRU group blocks and optional title,
		/// runs one DISTINCT query per filter for its options, and counts matching documents when
		/// paging. It then selects one page of document ids ordered by the CORD rows, fetches the
		/// field values needed by the templates and renders filter selects, rows and the page
		/// select. None of these reads use a transaction.
		/// </summary>
		private bool GetListaDocumenti(SortedList theFiltriForm, int thePaginaSelezionata, SortedList theMacros, out string theListaHtml, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Recupera i filtri
				CFIL aCFIL = new CFIL();
				// Filter definitions are reused throughout: for option queries, for matching
				// posted form keys to joins and parameters, and for rendering the select elements.
				DataTable aDataTableFilters = new DataTable();
				if (!aCFIL.Read(new ParentReference(this, "IDCONDOC_UID"), aDataTableFilters, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// Legge i tag filtro e aggiunge i valori
				CGRU aCGRU = new CGRU();
				// CGRU rows hold group-header blocks rendered before each row's HTML_TXX, but only
				// when their rendered text changes from one document to the next.
				DataTable aDataTableHTMLFiltri = new DataTable();
				if (!aCGRU.Read(new ParentReference(this, "IDCONDOC_UID"), aDataTableHTMLFiltri, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// Se è settato il titolo lo legge per filtrare i documenti
				DMS.Classes.TITL myTITL = null;
				// Loaded once here because its RAMO_SNG, PERCORSO_TXG and CODICE_TXG choose
				// between path matching and exact-id matching in every query below.
				if (IDTITDMS_UID != null)
				{
					myTITL = new DMS.Classes.TITL();
					myTITL.ID_RGD = IDTITDMS_UID;
					if (!myTITL.Read(out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				// Recupera i valori dei filtri
				string aSqlCommand = "";
				List<SqlParameter> aParameters = null;
				// Maps each filter id to its option rows. Later steps use it to render the options
				// and to take the first option as the default value of a preselected filter.
				SortedList aSLDataTableHTML = new SortedList();
				// Remembers the previous filter in read order, so consecutive TITOLODMS filters
				// can be chained.
				CFIL aCFILPrec = null;
				foreach (DataRow aDataRowFilters in aDataTableFilters.Rows)
				{
					// Aggancia il tag filtro se settato
					aCFIL = new CFIL();
					aCFIL.LoadFromDataRow(aDataRowFilters);
					aSqlCommand = "";
					// Each case builds a SELECT DISTINCT of one column over the documents allowed
					// by this block's class, state, fascicolo and title settings, ordered by that
					// column in the direction set by ORDERASC_SNG.
					switch (aCFIL.TIPO_TXC)
					{
                        case "VALOREDMS":
							aSqlCommand += " SELECT DISTINCT";
							// The stored-value column is chosen by field type through
							// VADC.GetNomeCampo and wrapped by FormattaValoreFiltro. Date values
							// are truncated to the filter format's precision, so DISTINCT returns,
							// for example, one option per month instead of one per timestamp.
							aSqlCommand += " " + FormattaValoreFiltro("SYS_DMS_VADC." + DMS.Classes.VADC.GetNomeCampo((int)aCFIL.TIPOCAMP_ING), aCFIL.FORMATO_TXG);
							aSqlCommand += " FROM";
							aSqlCommand += " SYS_DMS_GSDC";
							aSqlCommand += " INNER JOIN";
							aSqlCommand += " SYS_DMS_CLDC ON SYS_DMS_GSDC.IDCLADOC_UID = SYS_DMS_CLDC.ID_______RGD";
							// The class condition sits in the INNER JOIN, so documents of other
							// classes drop out immediately.
							aSqlCommand += (IDCLDMS_UID != null ? " AND SYS_DMS_CLDC.ID_______RGD = @IDCLASSE" : "");
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_STCL ON SYS_DMS_GSDC.IDULTSTA_UID = SYS_DMS_STCL.ID_______RGD";
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_STTO ON SYS_DMS_STCL.IDSTAGEN_UID = SYS_DMS_STTO.ID_______RGD";
							// The state id sits in the ON clause of a LEFT JOIN and is paired with
							// a NOT NULL test in WHERE below. Together they act as a required
							// match, while an unset state keeps documents that have no state at
							// all.
							aSqlCommand += (IDSTADMS_UID != null ? " AND SYS_DMS_STTO.ID_______RGD = @IDSTATO" : "");
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_FADO ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_FADO.IDDOCUM__UID";
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_FASC ON SYS_DMS_FADO.IDFASCIC_UID = SYS_DMS_FASC.ID_______RGD";
							aSqlCommand += (IDFASDMS_UID != null ? " AND SYS_DMS_FASC.ID_______RGD = @IDFASCICOLO" : "");
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_TITL ON SYS_DMS_FASC.IDTITOLO_UID = SYS_DMS_TITL.ID_______RGD";
							if (myTITL != null)
							{
								if (myTITL.RAMO_SNG)
								{
									// Branch mode matches titles strictly below the configured
									// one. For a title with path "A" and code "B" the parameter is
									// "A\B\%": a title with path "A\B" and code "C" yields "A\B\C"
									// and matches, while the configured title itself yields "A\B"
									// and does not.
									aSqlCommand += " AND SYS_DMS_TITL.PERCORSO_TXG + '\\' + SYS_DMS_TITL.CODICE___TXG LIKE @PERCORSOTITOLO";
								}
								else
								{
									aSqlCommand += " AND SYS_DMS_TITL.ID_______RGD = @IDTITOLO";
								}
							}
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_VADC ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_VADC.IDGESDOC_UID";
							aSqlCommand += " INNER JOIN";
							// Only values of the field whose code equals the filter's CODCAMPO_TXG
							// are listed; the INNER JOIN drops all other fields.
							aSqlCommand += " SYS_DMS_CMPO ON SYS_DMS_VADC.IDCAMPO__UID = SYS_DMS_CMPO.ID_______RGD AND SYS_DMS_CMPO.CODICE___TXG = @CODICE";
							aSqlCommand += " WHERE";
							// Only documents whose class is active ever appear, in this query and
							// in all the others.
							aSqlCommand += " SYS_DMS_CLDC.ATTIVA___SNG = 1";
							if (IDCLDMS_UID != null)
							{
								aSqlCommand += " AND";
								aSqlCommand += " NOT SYS_DMS_CLDC.ID_______RGD IS NULL";
							}
							if (IDSTADMS_UID != null)
							{
								aSqlCommand += " AND";
								aSqlCommand += " NOT SYS_DMS_STTO.ID_______RGD IS NULL";
							}
							if (IDFASDMS_UID != null)
							{
								aSqlCommand += " AND";
								aSqlCommand += " NOT SYS_DMS_FASC.ID_______RGD IS NULL";
							}
							if (IDTITDMS_UID != null)
							{
								aSqlCommand += " AND";
								aSqlCommand += " NOT SYS_DMS_TITL.ID_______RGD IS NULL";
							}
							aSqlCommand += " ORDER BY";
							// Sorting uses the same formatted expression as the SELECT so that the
							// DISTINCT options come out in date order rather than string order.
							aSqlCommand += " " + FormattaValoreFiltro("SYS_DMS_VADC." + DMS.Classes.VADC.GetNomeCampo((int) aCFIL.TIPOCAMP_ING), aCFIL.FORMATO_TXG) + (aCFIL.ORDERASC_SNG ? " ASC" : " DESC");
							aParameters = new List<SqlParameter>();
							aParameters.Add(new SqlParameter("@CODICE", aCFIL.CODCAMPO_TXG));
							if (IDCLDMS_UID != null)
							{
								aParameters.Add(new SqlParameter("@IDCLASSE", IDCLDMS_UID));
							}
							if (IDSTADMS_UID != null)
							{
								aParameters.Add(new SqlParameter("@IDSTATO", IDSTADMS_UID));
							}
							if (IDFASDMS_UID != null)
							{
								aParameters.Add(new SqlParameter("@IDFASCICOLO", IDFASDMS_UID));
							}
							if (myTITL != null)
							{
								if (myTITL.RAMO_SNG)
								{
									aParameters.Add(new SqlParameter("@PERCORSOTITOLO", myTITL.PERCORSO_TXG + "\\" + myTITL.CODICE_TXG + "\\%"));
								}
								else
								{
									aParameters.Add(new SqlParameter("@IDTITOLO", IDTITDMS_UID));
								}
							}
							break;
						// Lists the descriptions of the fascicoli that hold allowed documents.
						case "FASCICOLODMS":
							aSqlCommand += " SELECT DISTINCT";
							aSqlCommand += " SYS_DMS_FASC.DESCRIZ__TXG";
							aSqlCommand += " FROM";
							aSqlCommand += " SYS_DMS_GSDC";
							aSqlCommand += " INNER JOIN";
							aSqlCommand += " SYS_DMS_CLDC ON SYS_DMS_GSDC.IDCLADOC_UID = SYS_DMS_CLDC.ID_______RGD";
							aSqlCommand += (IDCLDMS_UID != null ? " AND SYS_DMS_CLDC.ID_______RGD = @IDCLASSE" : "");
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_STCL ON SYS_DMS_GSDC.IDULTSTA_UID = SYS_DMS_STCL.ID_______RGD";
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_STTO ON SYS_DMS_STCL.IDSTAGEN_UID = SYS_DMS_STTO.ID_______RGD";
							aSqlCommand += (IDSTADMS_UID != null ? " AND SYS_DMS_STTO.ID_______RGD = @IDSTATO" : "");
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_FADO ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_FADO.IDDOCUM__UID";
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_FASC ON SYS_DMS_FADO.IDFASCIC_UID = SYS_DMS_FASC.ID_______RGD";
							aSqlCommand += (IDFASDMS_UID != null ? " AND SYS_DMS_FASC.ID_______RGD = @IDFASCICOLO" : "");
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_TITL ON SYS_DMS_FASC.IDTITOLO_UID = SYS_DMS_TITL.ID_______RGD";
							if (myTITL != null)
							{
								if (myTITL.RAMO_SNG)
								{
									aSqlCommand += " AND SYS_DMS_TITL.PERCORSO_TXG + '\\' + SYS_DMS_TITL.CODICE___TXG LIKE @PERCORSOTITOLO";
								}
								else
								{
									aSqlCommand += " AND SYS_DMS_TITL.ID_______RGD = @IDTITOLO";
								}
							}
							aSqlCommand += " WHERE";
							aSqlCommand += " SYS_DMS_CLDC.ATTIVA___SNG = 1";
							if (IDCLDMS_UID != null)
							{
								aSqlCommand += " AND";
								aSqlCommand += " NOT SYS_DMS_CLDC.ID_______RGD IS NULL";
							}
							if (IDSTADMS_UID != null)
							{
								aSqlCommand += " AND";
								aSqlCommand += " NOT SYS_DMS_STTO.ID_______RGD IS NULL";
							}
							if (IDFASDMS_UID != null)
							{
								aSqlCommand += " AND";
								aSqlCommand += " NOT SYS_DMS_FASC.ID_______RGD IS NULL";
							}
							if (IDTITDMS_UID != null)
							{
								aSqlCommand += " AND";
								aSqlCommand += " NOT SYS_DMS_TITL.ID_______RGD IS NULL";
							}
							aSqlCommand += " ORDER BY";
							aSqlCommand += " SYS_DMS_FASC.DESCRIZ__TXG" + (aCFIL.ORDERASC_SNG ? " ASC" : " DESC");
							aParameters = new List<SqlParameter>();
							if (IDCLDMS_UID != null)
							{
								aParameters.Add(new SqlParameter("@IDCLASSE", IDCLDMS_UID));
							}
							if (IDSTADMS_UID != null)
							{
								aParameters.Add(new SqlParameter("@IDSTATO", IDSTADMS_UID));
							}
							if (IDFASDMS_UID != null)
							{
								aParameters.Add(new SqlParameter("@IDFASCICOLO", IDFASDMS_UID));
							}
							if (myTITL != null)
							{
								if (myTITL.RAMO_SNG)
								{
									aParameters.Add(new SqlParameter("@PERCORSOTITOLO", myTITL.PERCORSO_TXG + "\\" + myTITL.CODICE_TXG + "\\%"));
								}
								else
								{
									aParameters.Add(new SqlParameter("@IDTITOLO", IDTITDMS_UID));
								}
							}
							break;
						// Lists title names. Consecutive TITOLODMS filters form a chain: when the
						// previous filter was also TITOLODMS, this one lists only titles below the
						// one chosen there. If nothing was chosen there, it lists nothing.
						case "TITOLODMS":
							aSqlCommand += " SELECT DISTINCT";
							aSqlCommand += " SYS_DMS_TITL.NOME_____TXG";
							aSqlCommand += " FROM SYS_DMS_TITL";
							// Recupera il valore del filtro selezionato
							bool aHaFiltro = false;
							object aFiltroRdg = null;
							if (aCFILPrec != null && aCFILPrec.TIPO_TXC == "TITOLODMS")
							{
								// The previous filter's posted value is looked up by the
								// lowercased key built from its id, then by the lowercased key
								// built from its name.
								aFiltroRdg = theFiltriForm["TELNEREX_FILTRO_" + aCFILPrec.ID_RGD.ToLower()];
								if (aFiltroRdg == null)
								{
									aFiltroRdg = theFiltriForm["TELNEREX_FILTRO_" + aCFILPrec.NOME_TXG.ToLower()];
								}
								if (aFiltroRdg != null)
								{
									aHaFiltro = true;
								}
								else
								{
									// With no parent choice, WHERE 1 = 0 returns an empty option
									// list. The early break skips the rest of this case, so
									// aCFILPrec is updated here instead.
									aSqlCommand += " WHERE 1 = 0";
									aCFILPrec = aCFIL;
									break;
								}
							}
							if (aHaFiltro)
							{
								// Keeps titles whose path starts with the chosen ancestor's path,
								// a backslash and its code. For an ancestor with path "A" and code
								// "B", titles with path "A\B" or "A\B\C" qualify.
								aSqlCommand += " INNER JOIN SYS_DMS_TITL SYS_DMS_TITL_ANTENATO ON SYS_DMS_TITL.PERCORSO_TXG LIKE SYS_DMS_TITL_ANTENATO.PERCORSO_TXG + '\\' + SYS_DMS_TITL_ANTENATO.CODICE___TXG + '%' AND SYS_DMS_TITL_ANTENATO.NOME_____TXG = @NOMETITOLO";
							}
							else if (IDTITDMS_UID != null)
							{
								// Without a chain choice, the configured title becomes the root of
								// the listed titles.
								aSqlCommand += " INNER JOIN SYS_DMS_TITL SYS_DMS_TITL_ANTENATO ON SYS_DMS_TITL.PERCORSO_TXG LIKE SYS_DMS_TITL_ANTENATO.PERCORSO_TXG + '\\' + SYS_DMS_TITL_ANTENATO.CODICE___TXG + '%' AND SYS_DMS_TITL_ANTENATO.ID_______RGD = @IDTITOLO";
							}
							// A title counts when documents sit in fascicoli of the title itself
							// or of any of its descendants.
							aSqlCommand += " LEFT OUTER JOIN SYS_DMS_TITL SYS_DMS_TITL_DISCENDENTI ON SYS_DMS_TITL_DISCENDENTI.PERCORSO_TXG LIKE SYS_DMS_TITL.PERCORSO_TXG + '\\' + SYS_DMS_TITL.CODICE___TXG + '%'";
							aSqlCommand += " LEFT OUTER JOIN SYS_DMS_FASC ON (SYS_DMS_FASC.IDTITOLO_UID = SYS_DMS_TITL_DISCENDENTI.ID_______RGD OR SYS_DMS_FASC.IDTITOLO_UID = SYS_DMS_TITL.ID_______RGD)" + (IDFASDMS_UID != null ? " AND SYS_DMS_FASC.ID_______RGD = @IDFASCICOLO" : "");
							aSqlCommand += " LEFT OUTER JOIN SYS_DMS_FADO ON SYS_DMS_FASC.ID_______RGD = SYS_DMS_FADO.IDFASCIC_UID";
							aSqlCommand += " LEFT OUTER JOIN SYS_DMS_GSDC ON SYS_DMS_FADO.IDDOCUM__UID = SYS_DMS_GSDC.ID_______RGD";
							aSqlCommand += " LEFT OUTER JOIN SYS_DMS_CLDC ON SYS_DMS_GSDC.IDCLADOC_UID = SYS_DMS_CLDC.ID_______RGD" + (IDCLDMS_UID != null ? " AND SYS_DMS_CLDC.ID_______RGD = @IDCLASSE" : "");
							aSqlCommand += " LEFT OUTER JOIN SYS_DMS_STCL ON SYS_DMS_GSDC.IDULTSTA_UID = SYS_DMS_STCL.ID_______RGD";
							aSqlCommand += " LEFT OUTER JOIN SYS_DMS_STTO ON SYS_DMS_STCL.IDSTAGEN_UID = SYS_DMS_STTO.ID_______RGD" + (IDSTADMS_UID != null ? " AND SYS_DMS_STTO.ID_______RGD = @IDSTATO" : "");
							aSqlCommand += " WHERE";
							// SYS_DMS_CLDC is LEFT joined here, so this WHERE test keeps only
							// titles through which at least one document of an active class is
							// reachable.
							aSqlCommand += " SYS_DMS_CLDC.ATTIVA___SNG = 1";
							if (IDCLDMS_UID != null)
							{
								aSqlCommand += " AND";
								aSqlCommand += " NOT SYS_DMS_CLDC.ID_______RGD IS NULL";
							}
							if (IDSTADMS_UID != null)
							{
								aSqlCommand += " AND";
								aSqlCommand += " NOT SYS_DMS_STTO.ID_______RGD IS NULL";
							}
							if (IDFASDMS_UID != null)
							{
								aSqlCommand += " AND";
								aSqlCommand += " NOT SYS_DMS_FASC.ID_______RGD IS NULL";
							}
							// A level above zero restricts the options to titles at that depth.
							if (aCFIL.LIVELLO_ING > 0)
							{
								aSqlCommand += " AND SYS_DMS_TITL.LIVELLO__ING = @LIVELLO";
							}
							aSqlCommand += " ORDER BY";
							aSqlCommand += " SYS_DMS_TITL.NOME_____TXG" + (aCFIL.ORDERASC_SNG ? " ASC" : " DESC");
							aParameters = new List<SqlParameter>();
							if (IDCLDMS_UID != null)
							{
								aParameters.Add(new SqlParameter("@IDCLASSE", IDCLDMS_UID));
							}
							if (IDSTADMS_UID != null)
							{
								aParameters.Add(new SqlParameter("@IDSTATO", IDSTADMS_UID));
							}
							if (IDFASDMS_UID != null)
							{
								aParameters.Add(new SqlParameter("@IDFASCICOLO", IDFASDMS_UID));
							}
							if (aHaFiltro)
							{
								aParameters.Add(new SqlParameter("@NOMETITOLO", aFiltroRdg.ToString()));
							}
							else if (IDTITDMS_UID != null)
							{
								aParameters.Add(new SqlParameter("@IDTITOLO", IDTITDMS_UID));
							}
							if (aCFIL.LIVELLO_ING > 0)
							{
								aParameters.Add(new SqlParameter("@LIVELLO", aCFIL.LIVELLO_ING));
							}
							aCFILPrec = aCFIL;
							break;
						// Lists the names of the active classes that hold allowed documents.
						case "CLASSEDOCDMS":
							aSqlCommand += " SELECT DISTINCT";
							aSqlCommand += " SYS_DMS_CLDC.NOME_____TXG";
							aSqlCommand += " FROM";
							aSqlCommand += " SYS_DMS_GSDC";
							aSqlCommand += " INNER JOIN";
							aSqlCommand += " SYS_DMS_CLDC ON SYS_DMS_GSDC.IDCLADOC_UID = SYS_DMS_CLDC.ID_______RGD";
							aSqlCommand += (IDCLDMS_UID != null ? " AND SYS_DMS_CLDC.ID_______RGD = @IDCLASSE" : "");
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_STCL ON SYS_DMS_GSDC.IDULTSTA_UID = SYS_DMS_STCL.ID_______RGD";
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_STTO ON SYS_DMS_STCL.IDSTAGEN_UID = SYS_DMS_STTO.ID_______RGD";
							aSqlCommand += (IDSTADMS_UID != null ? " AND SYS_DMS_STTO.ID_______RGD = @IDSTATO" : "");
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_FADO ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_FADO.IDDOCUM__UID";
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_FASC ON SYS_DMS_FADO.IDFASCIC_UID = SYS_DMS_FASC.ID_______RGD";
							aSqlCommand += (IDFASDMS_UID != null ? " AND SYS_DMS_FASC.ID_______RGD = @IDFASCICOLO" : "");
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_TITL ON SYS_DMS_FASC.IDTITOLO_UID = SYS_DMS_TITL.ID_______RGD";
							if (myTITL != null)
							{
								if (myTITL.RAMO_SNG)
								{
									aSqlCommand += " AND SYS_DMS_TITL.PERCORSO_TXG + '\\' + SYS_DMS_TITL.CODICE___TXG LIKE @PERCORSOTITOLO";
								}
								else
								{
									aSqlCommand += " AND SYS_DMS_TITL.ID_______RGD = @IDTITOLO";
								}
							}
							aSqlCommand += " WHERE";
							aSqlCommand += " SYS_DMS_CLDC.ATTIVA___SNG = 1";
							if (IDCLDMS_UID != null)
							{
								aSqlCommand += " AND";
								aSqlCommand += " NOT SYS_DMS_CLDC.ID_______RGD IS NULL";
							}
							if (IDSTADMS_UID != null)
							{
								aSqlCommand += " AND";
								aSqlCommand += " NOT SYS_DMS_STTO.ID_______RGD IS NULL";
							}
							if (IDFASDMS_UID != null)
							{
								aSqlCommand += " AND";
								aSqlCommand += " NOT SYS_DMS_FASC.ID_______RGD IS NULL";
							}
							if (IDTITDMS_UID != null)
							{
								aSqlCommand += " AND";
								aSqlCommand += " NOT SYS_DMS_TITL.ID_______RGD IS NULL";
							}
							aSqlCommand += " ORDER BY";
							aSqlCommand += " SYS_DMS_CLDC.NOME_____TXG" + (aCFIL.ORDERASC_SNG ? " ASC" : " DESC");
							aParameters = new List<SqlParameter>();
							if (IDCLDMS_UID != null)
							{
								aParameters.Add(new SqlParameter("@IDCLASSE", IDCLDMS_UID));
							}
							if (IDSTADMS_UID != null)
							{
								aParameters.Add(new SqlParameter("@IDSTATO", IDSTADMS_UID));
							}
							if (IDFASDMS_UID != null)
							{
								aParameters.Add(new SqlParameter("@IDFASCICOLO", IDFASDMS_UID));
							}
							if (myTITL != null)
							{
								if (myTITL.RAMO_SNG)
								{
									aParameters.Add(new SqlParameter("@PERCORSOTITOLO", myTITL.PERCORSO_TXG + "\\" + myTITL.CODICE_TXG + "\\%"));
								}
								else
								{
									aParameters.Add(new SqlParameter("@IDTITOLO", IDTITDMS_UID));
								}
							}
							break;
					}
					DataTable aDataTableDomande = null;
					// Each filter's options are stored under its id for the rendering and
					// default-value steps that follow.
					if (!SqlServerDriver.ReadCustomTable(aSqlCommand, aParameters, out aDataTableDomande, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					aSLDataTableHTML.Add(aCFIL.ID_RGD, aDataTableDomande);
				}

				// Recupera le aggregazioni
				CORD aCORD = new CORD();
				// CORD rows define the sort keys of the document list, applied in POSIZION_ING
				// order.
				DataTable aDataTableAggregazioni = new DataTable();
				if (!aCORD.Read(new ParentReference(this, "IDCONDOC_UID"), aDataTableAggregazioni, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// Calcola le pagine
				bool aPaginata = (PAGINATA_ING > 0 && (PAPRHTML_TXX != null || PASUHTML_TXX != null));
				// This receives a document count, not a page count; it is converted into pages
				// only when the page select is rendered.
				int aNumeroPagine = 0;
				// Holds the alias of the first fascicolo join. Later fascicolo joins add an
				// equality with it, so all fascicolo conditions refer to the same fascicolo row of
				// a document.
				string aFilterFascicoloWhere = "";
				if (aPaginata)
				{
					aSqlCommand = "";
					// Counts distinct document ids that pass the configured settings, the posted
					// filters and the defaults of preselected filters, using the same joins as the
					// list query below.
					aSqlCommand += " SELECT COUNT(1)";
					aSqlCommand += " FROM(";
					aSqlCommand += " SELECT DISTINCT";
					aSqlCommand += " SYS_DMS_GSDC.ID_______RGD AS DOCUMENTO_ID";
					aSqlCommand += " FROM";
					aSqlCommand += " SYS_DMS_GSDC";
					aSqlCommand += " INNER JOIN";
					aSqlCommand += " SYS_DMS_CLDC ON SYS_DMS_GSDC.IDCLADOC_UID = SYS_DMS_CLDC.ID_______RGD";
					aSqlCommand += (IDCLDMS_UID != null ? " AND SYS_DMS_CLDC.ID_______RGD = @IDCLASSE" : "");
					aSqlCommand += " LEFT OUTER JOIN";
					aSqlCommand += " SYS_DMS_FPTR ON SYS_DMS_GSDC.DOCFILID_FLG = SYS_DMS_FPTR.ID_______RGD";
					aSqlCommand += " LEFT OUTER JOIN";
					aSqlCommand += " SYS_DMS_FILE ON SYS_DMS_FPTR.IDFILE___UID = SYS_DMS_FILE.ID_______RGD";
					aSqlCommand += " LEFT OUTER JOIN";
					aSqlCommand += " SYS_DMS_STCL ON SYS_DMS_GSDC.IDULTSTA_UID = SYS_DMS_STCL.ID_______RGD";
					aSqlCommand += " LEFT OUTER JOIN";
					aSqlCommand += " SYS_DMS_STTO ON SYS_DMS_STCL.IDSTAGEN_UID = SYS_DMS_STTO.ID_______RGD";
					aSqlCommand += (IDSTADMS_UID != null ? " AND SYS_DMS_STTO.ID_______RGD = @IDSTATO" : "");
					aSqlCommand += " LEFT OUTER JOIN";
					aSqlCommand += " SYS_DMS_FADO ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_FADO.IDDOCUM__UID";
					aSqlCommand += " INNER JOIN";
					aSqlCommand += " SYS_DMS_FASC ON SYS_DMS_FADO.IDFASCIC_UID = SYS_DMS_FASC.ID_______RGD";
					aSqlCommand += (IDFASDMS_UID != null ? " AND SYS_DMS_FASC.ID_______RGD = @IDFASCICOLO" : "");
					if (IDFASDMS_UID != null)
					{
						aFilterFascicoloWhere = "SYS_DMS_FASC";
					}
					aSqlCommand += " LEFT OUTER JOIN";
					aSqlCommand += " SYS_DMS_TITL ON SYS_DMS_FASC.IDTITOLO_UID = SYS_DMS_TITL.ID_______RGD";
					if (myTITL != null)
					{
						if (myTITL.RAMO_SNG)
						{
							aSqlCommand += " AND SYS_DMS_TITL.PERCORSO_TXG + '\\' + SYS_DMS_TITL.CODICE___TXG LIKE @PERCORSOTITOLO";
						}
						else
						{
							aSqlCommand += " AND SYS_DMS_TITL.ID_______RGD = @IDTITOLO";
						}
					}
                    // For each non-empty posted value, the filter is found by a
                    // "TELNEREX_FILTRO_<id>" key or by its name, and an INNER JOIN restricts
                    // documents to that value. Keys that match no filter, and empty values, are
                    // ignored.
                    if (theFiltriForm.Count > 0)
					{
                        for (int theV = 0; theV < theFiltriForm.Count; theV++)
                        {
                            if (theFiltriForm.GetByIndex(theV).ToString() != "")
                            {
								// Aggancia il tag filtro se settato
								DataRow[] aDataRowFilters = null;
                                if (theFiltriForm.GetKey(theV).ToString().StartsWith("TELNEREX_FILTRO_"))
                                {
                                    // Single quotes are doubled because the key is embedded in a
                                    // DataTable.Select expression.
                                    aDataRowFilters = aDataTableFilters.Select("ID_______RGD = '" + theFiltriForm.GetKey(theV).ToString().Replace("TELNEREX_FILTRO_", "").Replace("'", "''") + "'");
                                }
                                else
                                {
                                    aDataRowFilters = aDataTableFilters.Select("NOME_____TXG = '" + theFiltriForm.GetKey(theV).ToString().Replace("'", "''") + "'");
                                }
                                if (aDataRowFilters.Length > 0)
                                {
                                    aCFIL = new CFIL();
                                    aCFIL.LoadFromDataRow(aDataRowFilters[0]);
                                    if (aCFIL.TIPO_TXC == "VALOREDMS")
                                    {
                                        aSqlCommand += " INNER JOIN";
                                        // Join aliases and parameter names take the filter id with
                                        // '-' replaced by '_', so an id "ab-cd" gives alias
                                        // SYS_DMS_VADC_ab_cd and parameter @VALORE_ab_cd. Each
                                        // filter therefore joins independently and several value
                                        // filters can apply at once.
                                        aSqlCommand += " SYS_DMS_VADC SYS_DMS_VADC_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_VADC_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDGESDOC_UID AND " + FormattaValoreFiltro("SYS_DMS_VADC_" + aCFIL.ID_RGD.Replace("-", "_") + "." + DMS.Classes.VADC.GetNomeCampo((int)aCFIL.TIPOCAMP_ING), aCFIL.FORMATO_TXG) + " = @VALORE_" + aCFIL.ID_RGD.Replace("-", "_");
                                        aSqlCommand += " INNER JOIN";
                                        aSqlCommand += " SYS_DMS_CMPO SYS_DMS_CMPO_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_VADC_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDCAMPO__UID = SYS_DMS_CMPO_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD AND SYS_DMS_CMPO_" + aCFIL.ID_RGD.Replace("-", "_") + ".CODICE___TXG = @CODICE_" + aCFIL.ID_RGD.Replace("-", "_");
                                    }
                                    else if (aCFIL.TIPO_TXC == "FASCICOLODMS")
                                    {
                                        aSqlCommand += " INNER JOIN";
                                        aSqlCommand += " SYS_DMS_FADO SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDDOCUM__UID";
                                        aSqlCommand += " INNER JOIN";
                                        aSqlCommand += " SYS_DMS_FASC SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDFASCIC_UID = SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD AND SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".DESCRIZ__TXG = @VALORE_" + aCFIL.ID_RGD.Replace("-", "_");
                                        if (aFilterFascicoloWhere != "")
                                        {
                                            // A second fascicolo filter must match the same
                                            // fascicolo row as the first, rather than any
                                            // fascicolo of the document.
                                            aSqlCommand += " AND SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD = " + aFilterFascicoloWhere + ".ID_______RGD";
                                        }
                                        else
                                        {
                                            aFilterFascicoloWhere = "SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_");
                                        }
                                    }
                                    else if (aCFIL.TIPO_TXC == "TITOLODMS")
                                    {
                                        aSqlCommand += " INNER JOIN";
                                        aSqlCommand += " SYS_DMS_FADO SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDDOCUM__UID";
                                        aSqlCommand += " INNER JOIN";
                                        aSqlCommand += " SYS_DMS_FASC SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDFASCIC_UID = SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD";
                                        aSqlCommand += " INNER JOIN";
                                        aSqlCommand += " SYS_DMS_TITL SYS_DMS_TITL_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDTITOLO_UID = SYS_DMS_TITL_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD";
                                        aSqlCommand += " INNER JOIN";
                                        // Keeps documents whose title either is the title named by
                                        // the value or lies below it by path.
                                        aSqlCommand += " SYS_DMS_TITL SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + " ON (SYS_DMS_TITL_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD = SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD OR SYS_DMS_TITL_" + aCFIL.ID_RGD.Replace("-", "_") + ".PERCORSO_TXG LIKE SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + ".PERCORSO_TXG  + '\\' + SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + ".CODICE___TXG + '%') AND SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + ".NOME_____TXG = @VALORE_" + aCFIL.ID_RGD.Replace("-", "_");
                                    }
                                    else if (aCFIL.TIPO_TXC == "CLASSEDOCDMS")
                                    {
                                        aSqlCommand += " INNER JOIN";
                                        aSqlCommand += " SYS_DMS_CLDC SYS_DMS_CLDC_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.IDCLADOC_UID = SYS_DMS_CLDC_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD AND SYS_DMS_CLDC_" + aCFIL.ID_RGD.Replace("-", "_") + ".NOME_____TXG = @VALORE_" + aCFIL.ID_RGD.Replace("-", "_");
                                    }
                                }
                            }
                        }
                    }
					// A preselected filter with no posted value under either key form still
					// restricts the list, using its first option as the value. The parameters are
					// added in the matching loop further down.
					foreach (DataRow aDataRowFilters in aDataTableFilters.Rows)
					{
						aCFIL = new CFIL();
						aCFIL.LoadFromDataRow(aDataRowFilters);
						if (aCFIL.SELPRELE_SNG && !theFiltriForm.Contains("TELNEREX_FILTRO_" + aCFIL.ID_RGD) && !theFiltriForm.Contains(aCFIL.NOME_TXG.ToUpper()))
						{
							if (aCFIL.TIPO_TXC == "VALOREDMS")
							{
								aSqlCommand += " INNER JOIN";
								aSqlCommand += " SYS_DMS_VADC SYS_DMS_VADC_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_VADC_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDGESDOC_UID AND " + FormattaValoreFiltro("SYS_DMS_VADC_" + aCFIL.ID_RGD.Replace("-", "_") + "." + DMS.Classes.VADC.GetNomeCampo((int)aCFIL.TIPOCAMP_ING), aCFIL.FORMATO_TXG) + " = @VALORE_" + aCFIL.ID_RGD.Replace("-", "_");
								aSqlCommand += " INNER JOIN";
								aSqlCommand += " SYS_DMS_CMPO SYS_DMS_CMPO_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_VADC_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDCAMPO__UID = SYS_DMS_CMPO_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD AND SYS_DMS_CMPO_" + aCFIL.ID_RGD.Replace("-", "_") + ".CODICE___TXG = @CODICE_" + aCFIL.ID_RGD.Replace("-", "_");
							}
							else if (aCFIL.TIPO_TXC == "FASCICOLODMS")
							{
								aSqlCommand += " INNER JOIN";
								aSqlCommand += " SYS_DMS_FADO SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDDOCUM__UID";
								aSqlCommand += " INNER JOIN";
								aSqlCommand += " SYS_DMS_FASC SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDFASCIC_UID = SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD AND SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".DESCRIZ__TXG = @VALORE_" + aCFIL.ID_RGD.Replace("-", "_");
								if (aFilterFascicoloWhere != "")
								{
									aSqlCommand += " AND SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD = " + aFilterFascicoloWhere + ".ID_______RGD";
								}
								else
								{
									aFilterFascicoloWhere = "SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_");
								}
							}
							else if (aCFIL.TIPO_TXC == "TITOLODMS")
							{
								aSqlCommand += " INNER JOIN";
								aSqlCommand += " SYS_DMS_FADO SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDDOCUM__UID";
								aSqlCommand += " INNER JOIN";
								aSqlCommand += " SYS_DMS_FASC SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDFASCIC_UID = SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD";
								aSqlCommand += " INNER JOIN";
								aSqlCommand += " SYS_DMS_TITL SYS_DMS_TITL_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDTITOLO_UID = SYS_DMS_TITL_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD";
								aSqlCommand += " INNER JOIN";
								aSqlCommand += " SYS_DMS_TITL SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + " ON (SYS_DMS_TITL_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD = SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD OR SYS_DMS_TITL_" + aCFIL.ID_RGD.Replace("-", "_") + ".PERCORSO_TXG LIKE SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + ".PERCORSO_TXG  + '\\' + SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + ".CODICE___TXG + '%') AND SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + ".NOME_____TXG = @VALORE_" + aCFIL.ID_RGD.Replace("-", "_");
							}
							else if (aCFIL.TIPO_TXC == "CLASSEDOCDMS")
							{
								aSqlCommand += " INNER JOIN";
								aSqlCommand += " SYS_DMS_CLDC SYS_DMS_CLDC_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.IDCLADOC_UID = SYS_DMS_CLDC_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD AND SYS_DMS_CLDC_" + aCFIL.ID_RGD.Replace("-", "_") + ".NOME_____TXG = @VALORE_" + aCFIL.ID_RGD.Replace("-", "_");
							}
						}
					}
					aSqlCommand += " WHERE";
					aSqlCommand += " SYS_DMS_CLDC.ATTIVA___SNG = 1";
					if (IDCLDMS_UID != null)
					{
						aSqlCommand += " AND";
						aSqlCommand += " NOT SYS_DMS_CLDC.ID_______RGD IS NULL";
					}
					if (IDSTADMS_UID != null)
					{
						aSqlCommand += " AND";
						aSqlCommand += " NOT SYS_DMS_STTO.ID_______RGD IS NULL";
					}
					if (IDFASDMS_UID != null)
					{
						aSqlCommand += " AND";
						aSqlCommand += " NOT SYS_DMS_FASC.ID_______RGD IS NULL";
					}
					if (IDTITDMS_UID != null)
					{
						aSqlCommand += " AND";
						aSqlCommand += " NOT SYS_DMS_TITL.ID_______RGD IS NULL";
					}
					// SQL Server requires an alias on the derived table that COUNT runs over.
					aSqlCommand += " )AS SUB1";
					aParameters = new List<SqlParameter>();
					if (IDCLDMS_UID != null)
					{
						aParameters.Add(new SqlParameter("@IDCLASSE", IDCLDMS_UID));
					}
					if (IDSTADMS_UID != null)
					{
						aParameters.Add(new SqlParameter("@IDSTATO", IDSTADMS_UID));
					}
					if (IDFASDMS_UID != null)
					{
						aParameters.Add(new SqlParameter("@IDFASCICOLO", IDFASDMS_UID));
					}
					if (myTITL != null)
					{
						if (myTITL.RAMO_SNG)
						{
							aParameters.Add(new SqlParameter("@PERCORSOTITOLO", myTITL.PERCORSO_TXG + "\\" + myTITL.CODICE_TXG + "\\%"));
						}
						else
						{
							aParameters.Add(new SqlParameter("@IDTITOLO", IDTITDMS_UID));
						}
					}
                    // This loop must choose exactly the same filters as the join loop above;
                    // otherwise a join would reference an @VALORE_ or @CODICE_ parameter that was
                    // never supplied.
                    if (theFiltriForm.Count > 0)
					{
                        for (int theV = 0; theV < theFiltriForm.Count; theV++)
                        {
                            if (theFiltriForm.GetByIndex(theV).ToString() != "")
                            {
								// Aggancia il tag filtro se settato
								DataRow[] aDataRowFilters = null;
                                if (theFiltriForm.GetKey(theV).ToString().StartsWith("TELNEREX_FILTRO_"))
                                {
                                    aDataRowFilters = aDataTableFilters.Select("ID_______RGD = '" + theFiltriForm.GetKey(theV).ToString().Replace("TELNEREX_FILTRO_", "").Replace("'", "''") + "'");
                                }
                                else
                                {
                                    aDataRowFilters = aDataTableFilters.Select("NOME_____TXG = '" + theFiltriForm.GetKey(theV).ToString().Replace("'", "''") + "'");
                                }
                                if (aDataRowFilters.Length > 0)
                                {
                                    aCFIL = new CFIL();
                                    aCFIL.LoadFromDataRow(aDataRowFilters[0]);
                                    // The posted string is passed as is and compared in SQL
                                    // against the column or formatted expression of the join.
                                    aParameters.Add(new SqlParameter("@VALORE_" + aCFIL.ID_RGD.Replace("-", "_"), theFiltriForm.GetByIndex(theV).ToString()));
                                    if (aCFIL.TIPO_TXC == "VALOREDMS")
                                    {
                                        aParameters.Add(new SqlParameter("@CODICE_" + aCFIL.ID_RGD.Replace("-", "_"), aCFIL.CODCAMPO_TXG));
                                    }
                                }
                            }
                        }
                    }
					foreach (DataRow aDataRowFilters in aDataTableFilters.Rows)
					{
						aCFIL = new CFIL();
						aCFIL.LoadFromDataRow(aDataRowFilters);
						if (aCFIL.SELPRELE_SNG && !theFiltriForm.Contains("TELNEREX_FILTRO_" + aCFIL.ID_RGD) && !theFiltriForm.Contains(aCFIL.NOME_TXG.ToUpper()))
						{
							// Takes the first option row, which is also the option rendered as
							// selected for a preselected filter. An empty option list makes
							// Rows[0] throw, and the catch returns false.
							aParameters.Add(new SqlParameter("@VALORE_" + aCFIL.ID_RGD.Replace("-", "_"), ((DataTable)aSLDataTableHTML[aCFIL.ID_RGD]).Rows[0][0]));
							if (aCFIL.TIPO_TXC == "VALOREDMS")
							{
								aParameters.Add(new SqlParameter("@CODICE_" + aCFIL.ID_RGD.Replace("-", "_"), aCFIL.CODCAMPO_TXG));
							}
						}
					}
					DataTable aDataTableNumeroElementi = null;
					// A failed count returns false directly with the driver's message.
					if (!SqlServerDriver.ReadCustomTable(aSqlCommand, aParameters, out aDataTableNumeroElementi, out theErrorMessage))
					{
						theListaHtml = null;
						return false;
					}
					// COUNT(1) comes back as int, so the direct unboxing cast works.
					aNumeroPagine = (int) aDataTableNumeroElementi.Rows[0][0];
				}
				// Calcola la lista dei documenti
				aSqlCommand = "";
				// Paging works in three layers: SUB2 selects distinct documents with their sort
				// columns, SUB1 numbers them with ROW_NUMBER, and the outer query keeps rows from
				// @FIRST onwards, limited by TOP(@PAGE). With 10 per page and page 3, rows 21 to
				// 30 are returned.
				aSqlCommand += " SELECT TOP(@PAGE)";
				aSqlCommand += " *";
				aSqlCommand += " FROM";
				aSqlCommand += " (";
				aSqlCommand += " SELECT";
				aSqlCommand += " ROW_NUMBER() OVER(ORDER BY";
				// ROW_NUMBER needs an ORDER BY, so without any CORD row the document id gives a
				// stable order.
				if (aDataTableAggregazioni.Rows.Count == 0)
				{
					aSqlCommand += " DOCUMENTO_ID";
				}
				DataRow[] aDataRowAggregaziones = aDataTableAggregazioni.Select("", "POSIZION_ING");
				for (int i = 0; i < aDataRowAggregaziones.Length; i++)
				{
					// Aggancia l'aggregazione
					aCORD = new CORD();
					aCORD.LoadFromDataRow(aDataRowAggregaziones[i]);
					if (i > 0)
					{
						aSqlCommand += ",";
					}
					switch (aCORD.TIPO_TXC)
					{
						// Sort keys refer to the column aliases that SUB2 exposes; the aliases
						// built here must match the ones added to the select list below.
						case "CLASSEDOCDMS":
							aSqlCommand += " CLASSE_NOME" + (aCORD.ORDERASC_SNG ? " ASC" : " DESC");
							break;
						case "FASCICOLODMS":
							aSqlCommand += " SYS_DMS_FASC_" + aCORD.ID_RGD.Replace("-", "_") + "_DESCRIZ__TXG" + (aCORD.ORDERASC_SNG ? " ASC" : " DESC");
							break;
						case "POSIZIONEINFASCICOLODMS":
							aSqlCommand += " SYS_DMS_FADO_" + aCORD.ID_RGD.Replace("-", "_") + "_POSIZION_ING" + (aCORD.ORDERASC_SNG ? " ASC" : " DESC");
							break;
						case "POSIZIONEFASCICOLODMS":
							aSqlCommand += " SYS_DMS_FASC_" + aCORD.ID_RGD.Replace("-", "_") + "_NUMERO___ING" + (aCORD.ORDERASC_SNG ? " ASC" : " DESC");
							break;
						case "VALOREDMS":
							aSqlCommand += " SYS_DMS_VADC_" + aCORD.ID_RGD.Replace("-", "_") + "_" + DMS.Classes.VADC.GetNomeCampo((int)aCORD.TIPOCAMP_ING) + (aCORD.ORDERASC_SNG ? " ASC" : " DESC");
							break;
					}
				}
				aSqlCommand += ") AS NUMERO,";
				aSqlCommand += " SUB2.*";
				aSqlCommand += " FROM";
				aSqlCommand += " (";
				aSqlCommand += " SELECT DISTINCT";
				// Aggancia il risultato del filtro
				aSqlCommand += " SYS_DMS_CLDC.ID_______RGD AS CLASSE_ID,";
				aSqlCommand += " SYS_DMS_CLDC.NOME_____TXG AS CLASSE_NOME,";
				aSqlCommand += " SYS_DMS_CLDC.CODICE___TXG AS CLASSE_CODICE,";
				aSqlCommand += " SYS_DMS_GSDC.ID_______RGD AS DOCUMENTO_ID,";
				aSqlCommand += " SYS_DMS_STTO.NOME_____TXG AS STATO_NOME,";
				aSqlCommand += " SYS_DMS_FILE.ID_______RGD AS DOCUMENTO_FILE_ID,";
				aSqlCommand += " SYS_DMS_FILE.NOME_____TXG AS DOCUMENTO_FILE_NOME,";
				aSqlCommand += " SYS_DMS_FILE.DIMENS___ING AS DOCUMENTO_FILE_DIMENSIONI,";
				aSqlCommand += " SYS_DMS_FILE.DATA_____DTC AS DOCUMENTO_FILE_DATA";
				// Aggancia i valori
				foreach (DataRow aDataRowAggregazione in aDataTableAggregazioni.Rows)
				{
					// Aggancia l'aggregazione
					aCORD = new CORD();
					aCORD.LoadFromDataRow(aDataRowAggregazione);
					// Each CORD row adds its sort column to SUB2's select list under the alias the
					// ORDER BY above expects. CLASSEDOCDMS needs no extra column because
					// CLASSE_NOME is already selected.
					switch (aCORD.TIPO_TXC)
					{
						case "FASCICOLODMS":
							aSqlCommand += ", SYS_DMS_FASC_" + aCORD.ID_RGD.Replace("-", "_") + ".DESCRIZ__TXG AS SYS_DMS_FASC_" + aCORD.ID_RGD.Replace("-", "_") + "_DESCRIZ__TXG";
							break;
						case "POSIZIONEINFASCICOLODMS":
							aSqlCommand += ", SYS_DMS_FADO_" + aCORD.ID_RGD.Replace("-", "_") + ".POSIZION_ING AS SYS_DMS_FADO_" + aCORD.ID_RGD.Replace("-", "_") + "_POSIZION_ING";
							break;
						case "POSIZIONEFASCICOLODMS":
							aSqlCommand += ", SYS_DMS_FASC_" + aCORD.ID_RGD.Replace("-", "_") + ".NUMERO___ING AS SYS_DMS_FASC_" + aCORD.ID_RGD.Replace("-", "_") + "_NUMERO___ING";
							break;
						case "VALOREDMS":
							aSqlCommand += ", SYS_DMS_VADC_" + aCORD.ID_RGD.Replace("-", "_") + "." + DMS.Classes.VADC.GetNomeCampo((int)aCORD.TIPOCAMP_ING) + " AS SYS_DMS_VADC_" + aCORD.ID_RGD.Replace("-", "_") + "_" + DMS.Classes.VADC.GetNomeCampo((int)aCORD.TIPOCAMP_ING);
							break;
					}
				}
				// The base joins and conditions repeat those of the count query, so the count and
				// the listed rows are filtered the same way.
				aSqlCommand += " FROM";
				aSqlCommand += " SYS_DMS_GSDC";
				aSqlCommand += " INNER JOIN";
				aSqlCommand += " SYS_DMS_CLDC ON SYS_DMS_GSDC.IDCLADOC_UID = SYS_DMS_CLDC.ID_______RGD";
				aSqlCommand += (IDCLDMS_UID != null ? " AND SYS_DMS_CLDC.ID_______RGD = @IDCLASSE" : "");
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_FPTR ON SYS_DMS_GSDC.DOCFILID_FLG = SYS_DMS_FPTR.ID_______RGD";
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_FILE ON SYS_DMS_FPTR.IDFILE___UID = SYS_DMS_FILE.ID_______RGD";
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_STCL ON SYS_DMS_GSDC.IDULTSTA_UID = SYS_DMS_STCL.ID_______RGD";
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_STTO ON SYS_DMS_STCL.IDSTAGEN_UID = SYS_DMS_STTO.ID_______RGD";
				aSqlCommand += (IDSTADMS_UID != null ? " AND SYS_DMS_STTO.ID_______RGD = @IDSTATO" : "");
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_FADO ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_FADO.IDDOCUM__UID";
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_FASC ON SYS_DMS_FADO.IDFASCIC_UID = SYS_DMS_FASC.ID_______RGD";
				aSqlCommand += (IDFASDMS_UID != null ? " AND SYS_DMS_FASC.ID_______RGD = @IDFASCICOLO" : "");
				if (IDFASDMS_UID != null)
				{
					aFilterFascicoloWhere = "SYS_DMS_FASC";
				}
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_TITL ON SYS_DMS_FASC.IDTITOLO_UID = SYS_DMS_TITL.ID_______RGD";
				if (myTITL != null)
				{
					if (myTITL.RAMO_SNG)
					{
						aSqlCommand += " AND SYS_DMS_TITL.PERCORSO_TXG + '\\' + SYS_DMS_TITL.CODICE___TXG LIKE @PERCORSOTITOLO";
					}
					else
					{
						aSqlCommand += " AND SYS_DMS_TITL.ID_______RGD = @IDTITOLO";
					}
				}
                // The same posted-filter joins as in the count query, in the same order.
                if (theFiltriForm.Count > 0)
				{
                    for (int theV = 0; theV < theFiltriForm.Count; theV++)
                    {
                        if (theFiltriForm.GetByIndex(theV).ToString() != "")
                        {
							// Aggancia il tag filtro se settato
							DataRow[] aDataRowFilters = null;
                            if (theFiltriForm.GetKey(theV).ToString().StartsWith("TELNEREX_FILTRO_"))
                            {
                                aDataRowFilters = aDataTableFilters.Select("ID_______RGD = '" + theFiltriForm.GetKey(theV).ToString().Replace("TELNEREX_FILTRO_", "").Replace("'", "''") + "'");
                            }
                            else
                            {
                                aDataRowFilters = aDataTableFilters.Select("NOME_____TXG = '" + theFiltriForm.GetKey(theV).ToString().Replace("'", "''") + "'");
                            }
                            if (aDataRowFilters.Length > 0)
                            {
                                aCFIL = new CFIL();
                                aCFIL.LoadFromDataRow(aDataRowFilters[0]);
                                if (aCFIL.TIPO_TXC == "VALOREDMS")
                                {
                                    aSqlCommand += " INNER JOIN";
                                    aSqlCommand += " SYS_DMS_VADC SYS_DMS_VADC_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_VADC_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDGESDOC_UID AND " + FormattaValoreFiltro("SYS_DMS_VADC_" + aCFIL.ID_RGD.Replace("-", "_") + "." + DMS.Classes.VADC.GetNomeCampo((int)aCFIL.TIPOCAMP_ING), aCFIL.FORMATO_TXG) + " = @VALORE_" + aCFIL.ID_RGD.Replace("-", "_");
                                    aSqlCommand += " INNER JOIN";
                                    aSqlCommand += " SYS_DMS_CMPO SYS_DMS_CMPO_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_VADC_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDCAMPO__UID = SYS_DMS_CMPO_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD AND SYS_DMS_CMPO_" + aCFIL.ID_RGD.Replace("-", "_") + ".CODICE___TXG = @CODICE_" + aCFIL.ID_RGD.Replace("-", "_");
                                }
                                else if (aCFIL.TIPO_TXC == "FASCICOLODMS")
                                {
                                    aSqlCommand += " INNER JOIN";
                                    aSqlCommand += " SYS_DMS_FADO SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDDOCUM__UID";
                                    aSqlCommand += " INNER JOIN";
                                    aSqlCommand += " SYS_DMS_FASC SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDFASCIC_UID = SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD AND SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".DESCRIZ__TXG = @VALORE_" + aCFIL.ID_RGD.Replace("-", "_");
                                    if (aFilterFascicoloWhere != "")
                                    {
                                        aSqlCommand += " AND SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD = " + aFilterFascicoloWhere + ".ID_______RGD";
                                    }
                                    else
                                    {
                                        aFilterFascicoloWhere = "SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_");
                                    }
                                }
                                else if (aCFIL.TIPO_TXC == "TITOLODMS")
                                {
                                    aSqlCommand += " INNER JOIN";
                                    aSqlCommand += " SYS_DMS_FADO SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDDOCUM__UID";
                                    aSqlCommand += " INNER JOIN";
                                    aSqlCommand += " SYS_DMS_FASC SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDFASCIC_UID = SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD";
                                    aSqlCommand += " INNER JOIN";
                                    aSqlCommand += " SYS_DMS_TITL SYS_DMS_TITL_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDTITOLO_UID = SYS_DMS_TITL_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD";
                                    aSqlCommand += " INNER JOIN";
                                    aSqlCommand += " SYS_DMS_TITL SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + " ON (SYS_DMS_TITL_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD = SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD OR SYS_DMS_TITL_" + aCFIL.ID_RGD.Replace("-", "_") + ".PERCORSO_TXG LIKE SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + ".PERCORSO_TXG  + '\\' + SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + ".CODICE___TXG + '%') AND SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + ".NOME_____TXG = @VALORE_" + aCFIL.ID_RGD.Replace("-", "_");
                                }
                                else if (aCFIL.TIPO_TXC == "CLASSEDOCDMS")
                                {
                                    aSqlCommand += " INNER JOIN";
                                    aSqlCommand += " SYS_DMS_CLDC SYS_DMS_CLDC_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.IDCLADOC_UID = SYS_DMS_CLDC_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD AND SYS_DMS_CLDC_" + aCFIL.ID_RGD.Replace("-", "_") + ".NOME_____TXG = @VALORE_" + aCFIL.ID_RGD.Replace("-", "_");
                                }
                            }
                        }
                    }
                }
                // Defaults for preselected filters are joined exactly as in the count query.
                foreach (DataRow aDataRowFilters in aDataTableFilters.Rows)
				{
					aCFIL = new CFIL();
					aCFIL.LoadFromDataRow(aDataRowFilters);
					if (aCFIL.SELPRELE_SNG && !theFiltriForm.Contains("TELNEREX_FILTRO_" + aCFIL.ID_RGD) && !theFiltriForm.Contains(aCFIL.NOME_TXG.ToUpper()))
					{
						if (aCFIL.TIPO_TXC == "VALOREDMS")
						{
							aSqlCommand += " INNER JOIN";
							aSqlCommand += " SYS_DMS_VADC SYS_DMS_VADC_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_VADC_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDGESDOC_UID AND " + FormattaValoreFiltro("SYS_DMS_VADC_" + aCFIL.ID_RGD.Replace("-", "_") + "." + DMS.Classes.VADC.GetNomeCampo((int)aCFIL.TIPOCAMP_ING), aCFIL.FORMATO_TXG) + " = @VALORE_" + aCFIL.ID_RGD.Replace("-", "_");
							aSqlCommand += " INNER JOIN";
							aSqlCommand += " SYS_DMS_CMPO SYS_DMS_CMPO_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_VADC_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDCAMPO__UID = SYS_DMS_CMPO_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD AND SYS_DMS_CMPO_" + aCFIL.ID_RGD.Replace("-", "_") + ".CODICE___TXG = @CODICE_" + aCFIL.ID_RGD.Replace("-", "_");
						}
						else if (aCFIL.TIPO_TXC == "FASCICOLODMS")
						{
							aSqlCommand += " INNER JOIN";
							aSqlCommand += " SYS_DMS_FADO SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDDOCUM__UID";
							aSqlCommand += " INNER JOIN";
							aSqlCommand += " SYS_DMS_FASC SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDFASCIC_UID = SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD AND SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".DESCRIZ__TXG = @VALORE_" + aCFIL.ID_RGD.Replace("-", "_");
							if (aFilterFascicoloWhere != "")
							{
								aSqlCommand += " AND SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD = " + aFilterFascicoloWhere + ".ID_______RGD";
							}
							else
							{
								aFilterFascicoloWhere = "SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_");
							}
						}
						else if (aCFIL.TIPO_TXC == "TITOLODMS")
						{
							aSqlCommand += " INNER JOIN";
							aSqlCommand += " SYS_DMS_FADO SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDDOCUM__UID";
							aSqlCommand += " INNER JOIN";
							aSqlCommand += " SYS_DMS_FASC SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_FADO_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDFASCIC_UID = SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD";
							aSqlCommand += " INNER JOIN";
							aSqlCommand += " SYS_DMS_TITL SYS_DMS_TITL_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_FASC_" + aCFIL.ID_RGD.Replace("-", "_") + ".IDTITOLO_UID = SYS_DMS_TITL_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD";
							aSqlCommand += " INNER JOIN";
							aSqlCommand += " SYS_DMS_TITL SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + " ON (SYS_DMS_TITL_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD = SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD OR SYS_DMS_TITL_" + aCFIL.ID_RGD.Replace("-", "_") + ".PERCORSO_TXG LIKE SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + ".PERCORSO_TXG  + '\\' + SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + ".CODICE___TXG + '%') AND SYS_DMS_TITL_ANTENATO_" + aCFIL.ID_RGD.Replace("-", "_") + ".NOME_____TXG = @VALORE_" + aCFIL.ID_RGD.Replace("-", "_");
						}
						else if (aCFIL.TIPO_TXC == "CLASSEDOCDMS")
						{
							aSqlCommand += " INNER JOIN";
							aSqlCommand += " SYS_DMS_CLDC SYS_DMS_CLDC_" + aCFIL.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.IDCLADOC_UID = SYS_DMS_CLDC_" + aCFIL.ID_RGD.Replace("-", "_") + ".ID_______RGD AND SYS_DMS_CLDC_" + aCFIL.ID_RGD.Replace("-", "_") + ".NOME_____TXG = @VALORE_" + aCFIL.ID_RGD.Replace("-", "_");
						}
					}
				}
				foreach (DataRow aDataRowAggregazione in aDataTableAggregazioni.Rows)
				{
					// Aggancia l'aggregazione
					aCORD = new CORD();
					aCORD.LoadFromDataRow(aDataRowAggregazione);
					switch (aCORD.TIPO_TXC)
					{
						case "POSIZIONEINFASCICOLODMS":
						case "POSIZIONEFASCICOLODMS":
						case "FASCICOLODMS":
							aSqlCommand += " LEFT OUTER JOIN";
							// Sort-only joins start with a LEFT JOIN to SYS_DMS_FADO and then
							// INNER JOIN SYS_DMS_FASC, and are pinned to the first fascicolo alias
							// like the filter joins.
							aSqlCommand += " SYS_DMS_FADO SYS_DMS_FADO_" + aCORD.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_FADO_" + aCORD.ID_RGD.Replace("-", "_") + ".IDDOCUM__UID";
							aSqlCommand += " INNER JOIN";
							aSqlCommand += " SYS_DMS_FASC SYS_DMS_FASC_" + aCORD.ID_RGD.Replace("-", "_") + " ON SYS_DMS_FADO_" + aCORD.ID_RGD.Replace("-", "_") + ".IDFASCIC_UID = SYS_DMS_FASC_" + aCORD.ID_RGD.Replace("-", "_") + ".ID_______RGD" + (IDFASDMS_UID != null ? " AND SYS_DMS_FASC_" + aCORD.ID_RGD.Replace("-", "_") + ".ID_______RGD = @IDFASCICOLO" : "");
							if (aFilterFascicoloWhere != "")
							{
								aSqlCommand += " AND SYS_DMS_FASC_" + aCORD.ID_RGD.Replace("-", "_") + ".ID_______RGD = " + aFilterFascicoloWhere + ".ID_______RGD";
							}
							else
							{
								aFilterFascicoloWhere = "SYS_DMS_FASC_" + aCORD.ID_RGD.Replace("-", "_");
							}
							break;
						case "VALOREDMS":
							aSqlCommand += " LEFT OUTER JOIN";
							aSqlCommand += " SYS_DMS_VADC SYS_DMS_VADC_" + aCORD.ID_RGD.Replace("-", "_") + " ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_VADC_" + aCORD.ID_RGD.Replace("-", "_") + ".IDGESDOC_UID";
							aSqlCommand += " INNER JOIN";
							// The field code for a value sort key is passed as a parameter named
							// "@" plus the CORD id with '-' replaced by '_'. It is added further
							// down.
							aSqlCommand += " SYS_DMS_CMPO SYS_DMS_CMPO_" + aCORD.ID_RGD.Replace("-", "_") + " ON SYS_DMS_VADC_" + aCORD.ID_RGD.Replace("-", "_") + ".IDCAMPO__UID = SYS_DMS_CMPO_" + aCORD.ID_RGD.Replace("-", "_") + ".ID_______RGD AND SYS_DMS_CMPO_" + aCORD.ID_RGD.Replace("-", "_") + ".CODICE___TXG = @" + aCORD.ID_RGD.Replace("-", "_");
							break;
						case "CLASSEDOCDMS":
							break;
					}
				}
				aSqlCommand += " WHERE";
				aSqlCommand += " SYS_DMS_CLDC.ATTIVA___SNG = 1";
				if (IDCLDMS_UID != null)
				{
					aSqlCommand += " AND";
					aSqlCommand += " NOT SYS_DMS_CLDC.ID_______RGD IS NULL";
				}
				if (IDSTADMS_UID != null)
				{
					aSqlCommand += " AND";
					aSqlCommand += " NOT SYS_DMS_STTO.ID_______RGD IS NULL";
				}
				if (IDFASDMS_UID != null)
				{
					aSqlCommand += " AND";
					aSqlCommand += " NOT SYS_DMS_FASC.ID_______RGD IS NULL";
				}
				if (IDTITDMS_UID != null)
				{
					aSqlCommand += " AND";
					aSqlCommand += " NOT SYS_DMS_TITL.ID_______RGD IS NULL";
				}
				// Closes SUB2 and then SUB1, matching the two opening brackets written earlier.
				aSqlCommand += " ) AS SUB2";
				aSqlCommand += " ) AS SUB1";
				aSqlCommand += " WHERE";
				aSqlCommand += " NUMERO >= @FIRST";
				aSqlCommand += " ORDER BY NUMERO";
				// First row of the requested page, 1-based. With PAGINATA_ING 10 and page 3 this
				// gives 21. Without a page size it is always 1. This also applies when a size is
				// set but paging is not active because both page prefix and suffix are null.
				int aDA = (int)PAGINATA_ING == 0 ? 1 : (thePaginaSelezionata - 1) * (int)PAGINATA_ING + 1;
				// Without a page size, at most 1000 documents are listed.
				int aPage = (int)PAGINATA_ING == 0 ? 1000 : (int)PAGINATA_ING;
				aParameters = new List<SqlParameter>();
				aParameters.Add(new SqlParameter("@PAGE", aPage));
				aParameters.Add(new SqlParameter("@FIRST", aDA));
				if (IDCLDMS_UID != null)
				{
					aParameters.Add(new SqlParameter("@IDCLASSE", IDCLDMS_UID));
				}
				if (IDSTADMS_UID != null)
				{
					aParameters.Add(new SqlParameter("@IDSTATO", IDSTADMS_UID));
				}
				if (IDFASDMS_UID != null)
				{
					aParameters.Add(new SqlParameter("@IDFASCICOLO", IDFASDMS_UID));
				}
				if (myTITL != null)
				{
					if (myTITL.RAMO_SNG)
					{
						aParameters.Add(new SqlParameter("@PERCORSOTITOLO", myTITL.PERCORSO_TXG + "\\" + myTITL.CODICE_TXG + "\\%"));
					}
					else
					{
						aParameters.Add(new SqlParameter("@IDTITOLO", IDTITDMS_UID));
					}
				}
				foreach (DataRow aDataRowAggregazione in aDataTableAggregazioni.Rows)
				{
					// Aggancia l'aggregazione
					aCORD = new CORD();
					aCORD.LoadFromDataRow(aDataRowAggregazione);
					switch (aCORD.TIPO_TXC)
					{
						case "CLASSEDOCDMS":
						case "POSIZIONEINFASCICOLODMS":
						case "POSIZIONEFASCICOLODMS":
						case "FASCICOLODMS":
						case "TITOLODMS":
							break;
						case "VALOREDMS":
							// Only VALOREDMS sort keys declare a parameter; the other kinds join
							// on ids alone.
							aParameters.Add(new SqlParameter("@" + aCORD.ID_RGD.Replace("-", "_"), aCORD.CODCAMPO_TXG));
							break;
					}
				}
                // Same parameter rules as in the count query, mirroring the join loop of this
                // query.
                if (theFiltriForm.Count > 0)
				{
                    for (int theV = 0; theV < theFiltriForm.Count; theV++)
                    {
                        if (theFiltriForm.GetByIndex(theV).ToString() != "")
                        {
							// Aggancia il tag filtro se settato
							DataRow[] aDataRowFilters = null;
                            if (theFiltriForm.GetKey(theV).ToString().StartsWith("TELNEREX_FILTRO_"))
                            {
                                aDataRowFilters = aDataTableFilters.Select("ID_______RGD = '" + theFiltriForm.GetKey(theV).ToString().Replace("TELNEREX_FILTRO_", "").Replace("'", "''") + "'");
                            }
                            else
                            {
                                aDataRowFilters = aDataTableFilters.Select("NOME_____TXG = '" + theFiltriForm.GetKey(theV).ToString().Replace("'", "''") + "'");
                            }
                            if (aDataRowFilters.Length > 0)
                            {
                                aCFIL = new CFIL();
                                aCFIL.LoadFromDataRow(aDataRowFilters[0]);
                                aParameters.Add(new SqlParameter("@VALORE_" + aCFIL.ID_RGD.Replace("-", "_"), theFiltriForm.GetByIndex(theV).ToString()));
                                if (aCFIL.TIPO_TXC == "VALOREDMS")
                                {
                                    aParameters.Add(new SqlParameter("@CODICE_" + aCFIL.ID_RGD.Replace("-", "_"), aCFIL.CODCAMPO_TXG));
                                }
                            }
                        }
                    }
                }
                foreach (DataRow aDataRowFilters in aDataTableFilters.Rows)
				{
					aCFIL = new CFIL();
					aCFIL.LoadFromDataRow(aDataRowFilters);
					if (aCFIL.SELPRELE_SNG && !theFiltriForm.Contains("TELNEREX_FILTRO_" + aCFIL.ID_RGD) && !theFiltriForm.Contains(aCFIL.NOME_TXG.ToUpper()))
					{
						aParameters.Add(new SqlParameter("@VALORE_" + aCFIL.ID_RGD.Replace("-", "_"), ((DataTable)aSLDataTableHTML[aCFIL.ID_RGD]).Rows[0][0]));
						if (aCFIL.TIPO_TXC == "VALOREDMS")
						{
							aParameters.Add(new SqlParameter("@CODICE_" + aCFIL.ID_RGD.Replace("-", "_"), aCFIL.CODCAMPO_TXG));
						}
					}
				}
				DataTable aDataTableLista = null;
				// A failed list query returns false directly, like the count.
				if (!SqlServerDriver.ReadCustomTable(aSqlCommand, aParameters, out aDataTableLista, out theErrorMessage))
				{
					theListaHtml = null;
					return false;
				}
				// Recupera l'aggregazione della lista
				string theRowAggregationHtml = MACR.SostituisciMacro(HTML_TXX, theMacros);
				foreach (DataRow aDataRowCGRU in aDataTableHTMLFiltri.Select("", "POSIZION_ING"))
				{
					aCGRU = new CGRU();
					aCGRU.LoadFromDataRow(aDataRowCGRU);
					theRowAggregationHtml += aCGRU.TEXTHTML_TXX;
				}
				// Recupera i tag
				List<Tag> theTags = null;
				// A template whose placeholders cannot be parsed stops the list with a fixed error
				// message.
				if (!Utility.GetRequestedTags(theRowAggregationHtml, out theTags))
				{
					theErrorMessage = new ErrorMessage("Codice di composizione documento errato!");
					theListaHtml = null;
					return false;
				}
				// Compone l'elenco dei tag letti
				List<string> aGV = new List<string>();
				// Compone la lista dei tag da tradurre senza duplicati
				List<Tag> aTags = new List<Tag>();
				// Tag de-duplication works as in GetDocumento. aGV, in addition, collects the
				// distinct field codes used to limit the values query.
				Hashtable aHTHtmlN = new Hashtable();
				foreach (Tag aTag in theTags)
				{
					if (!aGV.Contains(aTag.Element))
					{
						aGV.Add(aTag.Element);
					}
					if (!aHTHtmlN.Contains(aTag.Element + "|" + aTag.Format))
					{
						aHTHtmlN.Add(aTag.Element + "|" + aTag.Format, null);
						aTags.Add(aTag);
					}
				}
				// Recupera i valori di tutti i documenti estratti
				aSqlCommand = "";
				// Fetches all stored values of the listed documents for the requested field codes
				// in one query; rows are later picked per document with DataTable.Select.
				aSqlCommand += " SELECT";
				aSqlCommand += "   IDGESDOC_UID,";
				aSqlCommand += "   SYS_DMS_CMPO.ID_______RGD,";
				aSqlCommand += "   SYS_DMS_CMPO.CODICE___TXG,";
				aSqlCommand += "   SYS_DMS_CMPO.NOME_____TXG,";
				aSqlCommand += "   SYS_DMS_CMPO.NOME_____TXG,";
				aSqlCommand += "   SYS_DMS_TCMP.CODICE___ING,";
				aSqlCommand += "   SYS_DMS_VADC.VALDATA__DTC,";
				aSqlCommand += "   SYS_DMS_VADC.VALEMAIL_TXG,";
				aSqlCommand += "   SYS_DMS_VADC.VALFILE__UID,";
				aSqlCommand += "   SYS_DMS_VADC.VALFLDES_TXG,";
				aSqlCommand += "   SYS_DMS_VADC.VALINTER_ING,";
				aSqlCommand += "   SYS_DMS_VADC.VALLINK__TXG,";
				aSqlCommand += "   SYS_DMS_VADC.VALLKDES_TXG,";
				aSqlCommand += "   SYS_DMS_VADC.VALLKTAR_TXG,";
				aSqlCommand += "   SYS_DMS_VADC.VALSINO__SNG,";
				aSqlCommand += "   SYS_DMS_VADC.VALTESLU_TXX,";
				aSqlCommand += "   SYS_DMS_VADC.VALTESTO_TXG,";
				aSqlCommand += "   SYS_DMS_VADC.VALVALUT_IMP,";
				// Aggancia il valore html
				aSqlCommand += "   SYS_DMS_VADC.VALHTML__TXX,";
				aSqlCommand += "   SYS_DMS_FILE.ID_______RGD AS FILE_ID,";
				aSqlCommand += "   SYS_DMS_FILE.NOME_____TXG AS FILE_NOME,";
				aSqlCommand += "   SYS_DMS_FILE.DIMENS___ING AS FILE_DIMENSIONI,";
				aSqlCommand += "   SYS_DMS_FILE.DATA_____DTC AS FILE_DATA";
				aSqlCommand += " FROM";
				aSqlCommand += "   SYS_DMS_VADC";
				aSqlCommand += " INNER JOIN";
				aSqlCommand += "   SYS_DMS_CMPO ON SYS_DMS_VADC.IDCAMPO__UID = SYS_DMS_CMPO.ID_______RGD";
				aSqlCommand += " INNER JOIN";
				aSqlCommand += "   SYS_DMS_TCMP ON SYS_DMS_CMPO.IDTIPCAM_UID = SYS_DMS_TCMP.ID_______RGD";
				// Aggancia il path della risorsa se presente
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += "   SYS_DMS_FPTR ON SYS_DMS_VADC.VALFILE__UID = SYS_DMS_FPTR.ID_______RGD";
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += "   SYS_DMS_FILE ON SYS_DMS_FPTR.IDFILE___UID = SYS_DMS_FILE.ID_______RGD";
				if (aDataTableLista.Rows.Count > 0 || aGV.Count > 0)
				{
					aSqlCommand += " WHERE";
				}
				if (aDataTableLista.Rows.Count > 0)
				{
					aSqlCommand += "   SYS_DMS_VADC.IDGESDOC_UID IN (";
					bool aPrimoElemento = true;
					foreach (DataRow aDataRow in aDataTableLista.Rows)
					{
						// Document ids come from the previous query's results and are written
						// directly into the IN list.
						aSqlCommand += (aPrimoElemento ? "" : ", ") + "'" + aDataRow["DOCUMENTO_ID"].ToString() + "'";
						aPrimoElemento = false;
					}
					aSqlCommand += " )";
				}
				if (aDataTableLista.Rows.Count > 0 && aGV.Count > 0)
				{
					aSqlCommand += "  AND";
				}
				if (aGV.Count > 0)
				{
					aSqlCommand += "   SYS_DMS_CMPO.CODICE___TXG IN (";
					bool aPrimoElemento = true;
					foreach (string aTagRichiesto in aGV)
					{
						// Field codes come from the templates and are written as literals with
						// single quotes doubled.
						aSqlCommand += (aPrimoElemento ? "" : ", ") + "'" +  aTagRichiesto.Replace("'", "''") + "'";
						aPrimoElemento = false;
					}
					aSqlCommand += " )";
				}
				// Ordering by field and position makes the rows of a multi-valued field apply in
				// position order.
				aSqlCommand += " ORDER BY";
				aSqlCommand += "   SYS_DMS_VADC.IDCAMPO__UID,";
				aSqlCommand += "   SYS_DMS_VADC.POSIZION_ING";
				DataTable aDataTableValori = null;
				aParameters = new List<SqlParameter>();
				if (!SqlServerDriver.ReadCustomTable(aSqlCommand, aParameters, out aDataTableValori, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Compone l'elenco html dei filtri
				theListaHtml = "";
				if (HFPRHTML_TXX != null)
				{
					theListaHtml += MACR.SostituisciMacro(HFPRHTML_TXX, theMacros);
				}

				// Filter selects are rendered only when the block has filters.
				if (aDataTableFilters.Rows.Count > 0)
				{
					if ((IDHTMLFL_TXG != null && IDHTMLFL_TXG != "") || (CLHTMLFL_TXG != null && CLHTMLFL_TXG != ""))
					{
						theListaHtml += "<div";
						if (IDHTMLFL_TXG != null && IDHTMLFL_TXG != "")
						{
							theListaHtml += " id=\"" + IDHTMLFL_TXG + "\"";
						}
						if (CLHTMLFL_TXG != null && CLHTMLFL_TXG != "")
						{
							theListaHtml += " class=\"" + CLHTMLFL_TXG + "\"";
						}
						theListaHtml += ">";
					}
					// Selects are rendered in POSIZION_ING order, while the chaining of TITOLODMS
					// filters followed the order in which the rows were read.
					foreach (DataRow aDataRowFilters in aDataTableFilters.Select("", "POSIZION_ING"))
					{
						aCFIL = new CFIL();
						aCFIL.LoadFromDataRow(aDataRowFilters);
						if (aCFIL.PREFHTML_TXX != null)
						{
							theListaHtml += MACR.SostituisciMacro(aCFIL.PREFHTML_TXX, theMacros);
						}
						// Every change posts the form at once, and the select name carries the
						// filter id, so the next render finds the value under the
						// "TELNEREX_FILTRO_<id>" key.
						theListaHtml += "<select name=\"TELNEREX_FILTRO_" + aCFIL.ID_RGD + "\" onchange=\"this.form.submit();\" ";
						if (aCFIL.IDHTML_TXG != null && aCFIL.IDHTML_TXG != "")
						{
							theListaHtml += "id=\"" + aCFIL.IDHTML_TXG + "\" ";
						}
						if (aCFIL.CLASHTML_TXG != null && aCFIL.CLASHTML_TXG != "")
						{
							theListaHtml += "class=\"" + aCFIL.CLASHTML_TXG + "\" ";
						}
						theListaHtml += ">";
						theListaHtml += Environment.NewLine;
						DataTable aDataTableDomande = (DataTable) aSLDataTableHTML[aCFIL.ID_RGD];
						// Filters that are not preselected get an empty "< name >" option, which
						// is selected when nothing was posted for them. Preselected filters have
						// no empty option and default to the first row instead.
						if (!aCFIL.SELPRELE_SNG)
						{
							theListaHtml += "  <option value=\"\"";
							if (!theFiltriForm.Contains("TELNEREX_FILTRO_" + aCFIL.ID_RGD) && !theFiltriForm.Contains(aCFIL.NOME_TXG.ToUpper()))
							{
								theListaHtml += " selected ";
							}
							theListaHtml += ">&lt;&nbsp;" + aCFIL.NOME_TXG + "&nbsp;&gt;</option>";
						}
						bool aPrimaRiga = true;
						foreach (DataRow aDataRow in aDataTableDomande.Rows)
						{
							string aValoreCodice = "";
							string aValoreInput = "";
							// Trasforma il valore selezionato in stringa
							if (aCFIL.TIPO_TXC == "VALOREDMS")
							{
								// Turns the option value into a string by field type: text kinds
								// as is, booleans as "Si"/"No", integers as long, and amounts with
								// "#,##0.00" in the current culture.
								switch (aCFIL.TIPOCAMP_ING)
								{
									case DMS.Classes.TCMP.TIP__TXG:
										aValoreCodice = aDataRow[0].ToString();
										aValoreInput = aDataRow[0].ToString();
										break;
									case DMS.Classes.TCMP.LOG__SNG:
										aValoreCodice = (bool) aDataRow[0] ? "Si" : "No";
										aValoreInput = (bool) aDataRow[0] ? "Si" : "No";
										break;
									case DMS.Classes.TCMP.INT__ING:
										aValoreCodice = ((long) aDataRow[0]).ToString();
										aValoreInput = ((long) aDataRow[0]).ToString();
										break;
									case DMS.Classes.TCMP.CUR__IMP:
										aValoreCodice = Convert.ToDecimal(aDataRow[0]).ToString("#,##0.00");
										aValoreInput = Convert.ToDecimal(aDataRow[0]).ToString("#,##0.00");
										break;
									case DMS.Classes.TCMP.DAT__DTC:
										// Dates use the sortable "s" pattern (yyyy-MM-ddTHH:mm:ss)
										// as the posted value, while the label uses the filter's
										// FORMATO_TXG or dd/MM/yyyy. The posted value is what the
										// @VALORE_ parameter compares against the formatted
										// column.
										aValoreCodice = ((DateTime) aDataRow[0]).ToString("s");
										aValoreInput = ((DateTime) aDataRow[0]).ToString(aCFIL.FORMATO_TXG == null ? "dd/MM/yyyy" : aCFIL.FORMATO_TXG);
										break;
									case DMS.Classes.TCMP.TXL__TXX:
										aValoreCodice = aDataRow[0].ToString();
										aValoreInput = aDataRow[0].ToString();
										break;
									case DMS.Classes.TCMP.LNK__TXG:
										aValoreCodice = aDataRow[0].ToString();
										aValoreInput = aDataRow[0].ToString();
										break;
									case DMS.Classes.TCMP.EM__TXG:
										aValoreCodice = aDataRow[0].ToString();
										aValoreInput = aDataRow[0].ToString();
										break;
									case DMS.Classes.TCMP.HTM_TXX:
										aValoreCodice = aDataRow[0].ToString();
										aValoreInput = aDataRow[0].ToString();
										break;
								}
							}
							// Aggancia il tag filtro se settato
							else if (aCFIL.TIPO_TXC == "FASCICOLODMS")
							{
								aValoreCodice = aDataRow[0].ToString();
								aValoreInput = aDataRow[0].ToString();
							}
							else if (aCFIL.TIPO_TXC == "TITOLODMS")
							{
								aValoreCodice = aDataRow[0].ToString();
								aValoreInput = aDataRow[0].ToString();
							}
							else if (aCFIL.TIPO_TXC == "CLASSEDOCDMS")
							{
								aValoreCodice = aDataRow[0].ToString();
								aValoreInput = aDataRow[0].ToString();
							}
							// Both the value and the label are HTML-encoded, since they come
							// straight from stored data.
							theListaHtml += "  <option value=\"" + System.Net.WebUtility.HtmlEncode(aValoreCodice) + "\"";
							// An option is selected when it is the first row of a preselected
							// filter, or when it equals the value posted under the id key or under
							// the uppercased name key.
							if ((aPrimaRiga && aCFIL.SELPRELE_SNG) || (theFiltriForm.Contains("TELNEREX_FILTRO_" + aCFIL.ID_RGD) && theFiltriForm["TELNEREX_FILTRO_" + aCFIL.ID_RGD].ToString() == aValoreCodice) || (theFiltriForm.Contains(aCFIL.NOME_TXG.ToUpper()) && theFiltriForm[aCFIL.NOME_TXG.ToUpper()].ToString() == aValoreCodice))
							{
								theListaHtml += " selected ";
							}
							theListaHtml += ">" + System.Net.WebUtility.HtmlEncode(aValoreInput) + "</option>";
							aPrimaRiga = false;
						}
						theListaHtml += "</select>";
						if (aCFIL.SUFFHTML_TXX != null)
						{
							theListaHtml += MACR.SostituisciMacro(aCFIL.SUFFHTML_TXX, theMacros);
						}
						theListaHtml += Environment.NewLine;
					}
					if ((IDHTMLFL_TXG != null && IDHTMLFL_TXG != "") || (CLHTMLFL_TXG != null && CLHTMLFL_TXG != ""))
					{
						theListaHtml += "</div>";
					}
				}

				// Crea un elenco di DMS.Classes.VADC per ogni documento estratto
				if (USATABEL_SNG)
				{
					theListaHtml += "<table>" + Environment.NewLine;
				}
				// Numbers rows from 1 within the current page only.
				int aNumeroRiga = 0;
				// Keeps, per CGRU block, the HTML rendered for the previous document. A block is
				// written only when its text changes, so for fascicoli "X", "X", "Y" the header
				// appears before rows 1 and 3 only.
				SortedList aSLDivHTML = new SortedList();
				foreach (DataRow aDataRowLista in aDataTableLista.Rows)
				{
					if (USATABEL_SNG)
					{
						theListaHtml += "<tr>" + Environment.NewLine;
						theListaHtml += "<td>" + Environment.NewLine;
					}
					string theRowCache = "";
					foreach (DataRow aDataRowCGRU in aDataTableHTMLFiltri.Select("", "POSIZION_ING"))
					{
						aCGRU = new CGRU();
						aCGRU.LoadFromDataRow(aDataRowCGRU);
						string aDivHTML = "<div ";
						if (aCGRU.IDHTML_TXG != null && aCGRU.IDHTML_TXG != "")
						{
							aDivHTML += "ID=\"" + aCGRU.IDHTML_TXG + "\" ";
						}
						if (aCGRU.CLASHTML_TXG != null && aCGRU.CLASHTML_TXG != "")
						{
							aDivHTML += "class=\"" + aCGRU.CLASHTML_TXG + "\" ";
						}
						aDivHTML += ">";
						aDivHTML += Environment.NewLine;
						aDivHTML += MACR.SostituisciMacro(aCGRU.TEXTHTML_TXX, theMacros) + Environment.NewLine;
						aDivHTML += "</div>" + Environment.NewLine;
						// Fills the block with this document's values only.
						foreach (DataRow aDataRowValori in aDataTableValori.Select("IDGESDOC_UID='" + aDataRowLista["DOCUMENTO_ID"].ToString() + "'"))
						{
							foreach (Tag aTag in aTags)
							{
								if (aTag.Element == aDataRowValori["CODICE___TXG"].ToString())
								{
									aDivHTML = ScriviValoreSuHtml(aDivHTML, aDataRowValori, aTag);
								}
							}
						}
						// Empty tags are removed before the comparison, so the decision uses the
						// final text.
						aDivHTML = Utility.RimuoviTagVuoteHtml(aDivHTML);
						if (!aSLDivHTML.Contains(aCGRU.ID_RGD))
						{
							aSLDivHTML.Add(aCGRU.ID_RGD, "");
						}
						// The first document always writes the block, because the stored text
						// starts out empty.
						if (aSLDivHTML[aCGRU.ID_RGD].ToString() != aDivHTML)
						{
							aSLDivHTML[aCGRU.ID_RGD] = aDivHTML;
							theRowCache += aDivHTML;
						}
					}
					// The row template follows its group headers and is filled with the same
					// document's values below.
					theRowCache += MACR.SostituisciMacro(HTML_TXX, theMacros);
					aNumeroRiga++;
					// Parity follows the counter after it is incremented, so the first row is
					// "dispari" and the second "pari".
					theRowCache = theRowCache.Replace("[$RIGA_PARI_DISPARI$]", (aNumeroRiga % 2 == 0 ? "pari" : "dispari"));
					theRowCache = theRowCache.Replace("[$NUMERO_RIGA_PAGINA$]", aNumeroRiga.ToString());
					theRowCache = theRowCache.Replace("[$ID_DOCUMENTO$]", aDataRowLista["DOCUMENTO_ID"].ToString());
					theRowCache = theRowCache.Replace("[$NOME_CLASSE$]", aDataRowLista["CLASSE_NOME"].ToString());
					theRowCache = theRowCache.Replace("[$CODICE_CLASSE$]", aDataRowLista["CLASSE_CODICE"].ToString());
					foreach (DataRow aDataRowValori in aDataTableValori.Select("IDGESDOC_UID='" + aDataRowLista["DOCUMENTO_ID"].ToString() + "'"))
					{
						foreach (Tag aTag in aTags)
						{
							if (aTag.Element == aDataRowValori["CODICE___TXG"].ToString())
							{
								theRowCache = ScriviValoreSuHtml(theRowCache, aDataRowValori, aTag);
							}
						}
					}
					theRowCache = Utility.RimuoviTagVuoteHtml(theRowCache);
					// Re-indents the row by two spaces per line and drops blank lines.
					foreach (string aRiga in theRowCache.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
					{
						theListaHtml += "  " + aRiga;
						theListaHtml += Environment.NewLine;
					}
					if (USATABEL_SNG)
					{
						theListaHtml += "</td>" + Environment.NewLine;
						theListaHtml += "</tr>" + Environment.NewLine;
					}
				}
				if (USATABEL_SNG)
				{
					theListaHtml += "</table>" + Environment.NewLine;
				}

				// Crea l'elenco delle pagine
				if (aPaginata)
				{
					string thePaPrHtml = MACR.SostituisciMacro(PAPRHTML_TXX != null ? PAPRHTML_TXX : "", theMacros);
					string thePaSuHtml = MACR.SostituisciMacro(PASUHTML_TXX != null ? PASUHTML_TXX : "", theMacros);
					// Rounds up: 25 documents at 10 per page give 2 + 1 = 3 pages. With no
					// documents the page count is 0 and the select has no options.
					int aNumPagine = PAGINATA_ING > 0 ? aNumeroPagine / (int)PAGINATA_ING + (aNumeroPagine % (int)PAGINATA_ING > 0 ? 1 : 0) : 0;
					// The "#,###" format prints 0 as an empty string and uses the current
					// culture's group separator, so 1234 becomes "1,234" in an English culture.
					theListaHtml += thePaPrHtml.Replace("[$PAGINE$]", aNumPagine.ToString("#,###"));
					// The page field name includes this block's uppercased id, so several blocks
					// on one page keep separate page numbers.
					theListaHtml += "<select name=\"TELNEREX_PAGINA_" + ID_RGD.ToUpper() + "\" onchange=\"this.form.submit();\" ";
					if (PACLHTML_TXG != null && PACLHTML_TXG != "")
					{
						theListaHtml += "class=\"" + PACLHTML_TXG + "\" ";
					}
					theListaHtml += ">";
					for (int p = 1; p <= aNumPagine; p++)
					{
						theListaHtml += "  <option value=\"" + p.ToString() + "\"";
						if (p == thePaginaSelezionata)
						{
							theListaHtml += " selected ";
						}
						theListaHtml += ">" + p.ToString() + "</option>";
					}
					theListaHtml += "</select>";
					theListaHtml += thePaSuHtml.Replace("[$PAGINE$]", aNumPagine.ToString("#,###"));
					theListaHtml += Environment.NewLine;
				}

				if (HFSUHTML_TXX != null)
				{
					theListaHtml += MACR.SostituisciMacro(HFSUHTML_TXX, theMacros);
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theListaHtml = null;
				return false;
			}
		}

		/// <summary>
		/// Finds the documents that have a date-type field whose date part equals theDate and that
		/// pass this block's class, state, fascicolo and title settings. Exactly one match yields
		/// its id; zero or several yield null. The result is still true in both cases.
		/// </summary>
		private bool GetDocumentoPerData(DateTime theDate, out string theDocumentId, out ErrorMessage theErrorMessage)
		{
			try
			{
				DMS.Classes.TITL aTITL = null;
				if (IDTITDMS_UID != null)
				{
					aTITL = new DMS.Classes.TITL();
					aTITL.ID_RGD = IDTITDMS_UID;
					if (!aTITL.Read(out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				string aSqlCommand = "";
				List<SqlParameter> aParameters = null;
				aSqlCommand = "";
				aSqlCommand += " SELECT DISTINCT";
				aSqlCommand += " SYS_DMS_GSDC.ID_______RGD AS DOCUMENTO_ID";
				aSqlCommand += " FROM";
				aSqlCommand += " SYS_DMS_GSDC";
				aSqlCommand += " INNER JOIN";
				aSqlCommand += " SYS_DMS_CLDC ON SYS_DMS_GSDC.IDCLADOC_UID = SYS_DMS_CLDC.ID_______RGD";
				aSqlCommand += (IDCLDMS_UID != null ? " AND SYS_DMS_CLDC.ID_______RGD = @IDCLASSE" : "");
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_FPTR ON SYS_DMS_GSDC.DOCFILID_FLG = SYS_DMS_FPTR.ID_______RGD";
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_FILE ON SYS_DMS_FPTR.IDFILE___UID = SYS_DMS_FILE.ID_______RGD";
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_STCL ON SYS_DMS_GSDC.IDULTSTA_UID = SYS_DMS_STCL.ID_______RGD";
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_STTO ON SYS_DMS_STCL.IDSTAGEN_UID = SYS_DMS_STTO.ID_______RGD";
				aSqlCommand += (IDSTADMS_UID != null ? " AND SYS_DMS_STTO.ID_______RGD = @IDSTATO" : "");
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_FADO ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_FADO.IDDOCUM__UID";
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_FASC ON SYS_DMS_FADO.IDFASCIC_UID = SYS_DMS_FASC.ID_______RGD";
				aSqlCommand += (IDFASDMS_UID != null ? " AND SYS_DMS_FASC.ID_______RGD = @IDFASCICOLO" : "");
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_TITL ON SYS_DMS_FASC.IDTITOLO_UID = SYS_DMS_TITL.ID_______RGD";
				if (aTITL != null)
				{
					if (aTITL.RAMO_SNG)
					{
						aSqlCommand += " AND SYS_DMS_TITL.PERCORSO_TXG + '\\' + SYS_DMS_TITL.CODICE___TXG LIKE @PERCORSOTITOLO";
					}
					else
					{
						aSqlCommand += " AND SYS_DMS_TITL.ID_______RGD = @IDTITOLO";
					}
				}
				aSqlCommand += " INNER JOIN";
				// Casting to DATE drops the time of day, so a value stored with any time on that
				// day matches.
				aSqlCommand += " SYS_DMS_VADC ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_VADC.IDGESDOC_UID AND CAST(SYS_DMS_VADC.VALDATA__DTC AS DATE) = @VALORE";
				aSqlCommand += " INNER JOIN";
				aSqlCommand += " SYS_DMS_CMPO ON SYS_DMS_VADC.IDCAMPO__UID = SYS_DMS_CMPO.ID_______RGD";
				aSqlCommand += " INNER JOIN";
				// The date field type code is written into the SQL as a literal rather than passed
				// as a parameter.
				aSqlCommand += " SYS_DMS_TCMP ON SYS_DMS_CMPO.IDTIPCAM_UID = SYS_DMS_TCMP.ID_______RGD AND SYS_DMS_TCMP.CODICE___ING = " + DMS.Classes.TCMP.DAT__DTC;
				aSqlCommand += " WHERE";
				aSqlCommand += " SYS_DMS_CLDC.ATTIVA___SNG = 1";
				if (IDCLDMS_UID != null)
				{
					aSqlCommand += " AND";
					aSqlCommand += " NOT SYS_DMS_CLDC.ID_______RGD IS NULL";
				}
				if (IDSTADMS_UID != null)
				{
					aSqlCommand += " AND";
					aSqlCommand += " NOT SYS_DMS_STTO.ID_______RGD IS NULL";
				}
				if (IDFASDMS_UID != null)
				{
					aSqlCommand += " AND";
					aSqlCommand += " NOT SYS_DMS_FASC.ID_______RGD IS NULL";
				}
				aParameters = new List<SqlParameter>();
				if (IDCLDMS_UID != null)
				{
					aParameters.Add(new SqlParameter("@IDCLASSE", IDCLDMS_UID));
				}
				if (IDSTADMS_UID != null)
				{
					aParameters.Add(new SqlParameter("@IDSTATO", IDSTADMS_UID));
				}
				if (IDFASDMS_UID != null)
				{
					aParameters.Add(new SqlParameter("@IDFASCICOLO", IDFASDMS_UID));
				}
				if (aTITL != null)
				{
					if (aTITL.RAMO_SNG)
					{
						aParameters.Add(new SqlParameter("@PERCORSOTITOLO", aTITL.PERCORSO_TXG + "\\" + aTITL.CODICE_TXG + "\\%"));
					}
					else
					{
						aParameters.Add(new SqlParameter("@IDTITOLO", IDTITDMS_UID));
					}
				}
				aParameters.Add(new SqlParameter("@VALORE", theDate));
				DataTable aDataTableIdDocumenti = null;
				if (!SqlServerDriver.ReadCustomTable(aSqlCommand, aParameters, out aDataTableIdDocumenti, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// Several documents on one date count as ambiguous and give no id, so the caller
				// falls back to the list view.
				if (aDataTableIdDocumenti.Rows.Count == 1)
				{
					theDocumentId = aDataTableIdDocumenti.Rows[0][0].ToString();
				}
				else
				{
					theDocumentId = null;
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theDocumentId = null;
				return false;
			}
		}

		/// <summary>
		/// Works out up to five placeholder names and values from one value row and one tag,
		/// according to the field type in CODICE___ING. If the HTML contains a value group named
		/// after the tag element, only that group is rewritten and written back; otherwise the
		/// placeholders are replaced in the whole text.
		/// </summary>
		private string ScriviValoreSuHtml(string theHtml, DataRow theDataRow, Tag theTag)
		{
			string theNewHtml = theHtml;
			string aNomeSegnaposto = "";
			string aNomeSegnapostoURL = "";
			string aNomeSegnapostoDesc = "";
			string aNomeSegnapostoExt = "";
			string aNomeSegnapostoId = "";
			string aValoreSegnaposto = "";
			string aValoreSegnapostoURL = "";
			string aValoreSegnapostoDesc = "";
			string aValoreSegnapostoExt = "";
			string aValoreSegnapostoId = "";
			switch ((long)theDataRow["CODICE___ING"])
			{
				case DMS.Classes.TCMP.TIP__TXG:
					aNomeSegnaposto = theTag.Element;
					aValoreSegnaposto = theDataRow["VALTESTO_TXG"].ToString();
					break;
				case DMS.Classes.TCMP.LOG__SNG:
					aNomeSegnaposto = theTag.Element;
					// A null stored value breaks out with an empty value, so the placeholder is
					// replaced by an empty string.
					if (theDataRow["VALSINO__SNG"] == DBNull.Value)
					{
						break;
					}
					aValoreSegnaposto = (bool) theDataRow["VALSINO__SNG"] ? "Si" : "No";
					break;
				case DMS.Classes.TCMP.INT__ING:
					// Integer, amount and date fields use theTag.Core as the placeholder name and
					// theTag.Format as the ToString format.
					aNomeSegnaposto = theTag.Core;
					if (theDataRow["VALINTER_ING"] == DBNull.Value)
					{
						break;
					}
					// Default integer format "#,##0": 1234567 becomes "1,234,567" in an English
					// culture.
					aValoreSegnaposto = ((long) theDataRow["VALINTER_ING"]).ToString(theTag.Format == "" ? "#,##0" : theTag.Format);
					break;
				case DMS.Classes.TCMP.CUR__IMP:
					aNomeSegnaposto = theTag.Core;
					if (theDataRow["VALVALUT_IMP"] == DBNull.Value)
					{
						break;
					}
					// Default amount format "#,##0.00": 1234.5 becomes "1,234.50" in an English
					// culture.
					aValoreSegnaposto = Convert.ToDecimal(theDataRow["VALVALUT_IMP"]).ToString(theTag.Format == "" ? "#,##0.00" : theTag.Format);
					break;
				case DMS.Classes.TCMP.DAT__DTC:
					aNomeSegnaposto = theTag.Core;
					if (theDataRow["VALDATA__DTC"] == DBNull.Value)
					{
						break;
					}
					aValoreSegnaposto = ((DateTime) theDataRow["VALDATA__DTC"]).ToString(theTag.Format == "" ? "dd/MM/yyyy" : theTag.Format);
					break;
				case DMS.Classes.TCMP.TXL__TXX:
					aNomeSegnaposto = theTag.Element;
					aValoreSegnaposto = theDataRow["VALTESLU_TXX"].ToString();
					break;
				case DMS.Classes.TCMP.LNK__TXG:
					// Link fields expose code$URL, code$TARGET and code$DESCRIZIONE. The bare
					// element gets a complete anchor built from them.
					aNomeSegnaposto = theDataRow["CODICE___TXG"].ToString() + "$URL";
					aNomeSegnapostoURL = theDataRow["CODICE___TXG"].ToString() + "$TARGET";
					aNomeSegnapostoDesc = theDataRow["CODICE___TXG"].ToString() + "$DESCRIZIONE";
					aNomeSegnapostoExt = theTag.Element;
					aValoreSegnaposto = theDataRow["VALLINK__TXG"].ToString();
					aValoreSegnapostoURL = theDataRow["VALLKTAR_TXG"].ToString();
					aValoreSegnapostoDesc = theDataRow["VALLKDES_TXG"].ToString();
					// The target attribute is omitted when no target is stored, and the link text
					// falls back to the URL when no description is stored.
					aValoreSegnapostoExt = "<a href=\"" + theDataRow["VALLINK__TXG"].ToString() + "\"" + (theDataRow["VALLKTAR_TXG"] == DBNull.Value ? "" : " target=\"" + theDataRow["VALLKTAR_TXG"].ToString() + "\"") + ">" + (theDataRow["VALLKDES_TXG"] == DBNull.Value ? theDataRow["VALLINK__TXG"].ToString() : theDataRow["VALLKDES_TXG"].ToString()) + "</a>";
					break;
				case DMS.Classes.TCMP.EM__TXG:
					// Email fields expose the raw address as code$EMAIL and a mailto anchor under
					// the bare element.
					aNomeSegnaposto = theDataRow["CODICE___TXG"].ToString() + "$EMAIL";
					aNomeSegnapostoURL = theTag.Element;
					aValoreSegnaposto = theDataRow["VALEMAIL_TXG"].ToString();
					aValoreSegnapostoURL = "<a href=\"mailto:" + theDataRow["VALEMAIL_TXG"].ToString() + "\">" + theDataRow["VALEMAIL_TXG"].ToString() + "</a>";
					break;
				case DMS.Classes.TCMP.FLE_TXG:
					// File fields expose code$ID, code$NOME, code$DESCRIZIONE and code$ESTENSIONE.
					// The bare element gets an anchor that opens the file in a new window.
					aNomeSegnaposto = theDataRow["CODICE___TXG"].ToString() + "$ID";
					aNomeSegnapostoURL = theDataRow["CODICE___TXG"].ToString() + "$NOME";
					aNomeSegnapostoDesc = theDataRow["CODICE___TXG"].ToString() + "$DESCRIZIONE";
					aNomeSegnapostoExt = theDataRow["CODICE___TXG"].ToString() + "$ESTENSIONE";
					aNomeSegnapostoId = theTag.Element;
					aValoreSegnaposto = theDataRow["VALFILE__UID"].ToString();
					aValoreSegnapostoURL = theDataRow["FILE_NOME"].ToString();
					aValoreSegnapostoDesc = theDataRow["VALFLDES_TXG"] == DBNull.Value ? theDataRow["FILE_NOME"].ToString() : theDataRow["VALFLDES_TXG"].ToString();
					// The extension is lowercased without its dot: "Report.PDF" gives "pdf".
					aValoreSegnapostoExt = Path.GetExtension(theDataRow["FILE_NOME"].ToString()).Replace(".", "").ToLower();
					aValoreSegnapostoId = "<a href=\"/dms/file/open?" + theDataRow["VALFILE__UID"].ToString() + "\" target=\"_blank\">" + (theDataRow["VALFLDES_TXG"] == DBNull.Value ? theDataRow["FILE_NOME"].ToString() : theDataRow["VALFLDES_TXG"].ToString()) + "</a>";
					break;
				case DMS.Classes.TCMP.HTM_TXX:
					aNomeSegnaposto = theTag.Element;
					aValoreSegnaposto = theDataRow["VALHTML__TXX"].ToString();
					break;
			}
			string aGruppoValori = Utility.GetGruppoValori(theNewHtml, theTag.Element);
			// Every field type except HTM_TXX passes true for this flag to SostituisciValoreHtml.
			bool aReplaceNewLine = (long)theDataRow["CODICE___ING"] != DMS.Classes.TCMP.HTM_TXX;
			// Inside a group the substitution flag is false, and the rewritten group is put back
			// as a whole. Outside a group the flag is true.
			if (aGruppoValori != "")
			{
				aGruppoValori = Utility.SostituisciValoreHtml(aGruppoValori, aNomeSegnaposto, aValoreSegnaposto, false, aReplaceNewLine);
				aGruppoValori = Utility.SostituisciValoreHtml(aGruppoValori, aNomeSegnapostoURL, aValoreSegnapostoURL, false, aReplaceNewLine);
				aGruppoValori = Utility.SostituisciValoreHtml(aGruppoValori, aNomeSegnapostoDesc, aValoreSegnapostoDesc, false, aReplaceNewLine);
				aGruppoValori = Utility.SostituisciValoreHtml(aGruppoValori, aNomeSegnapostoExt, aValoreSegnapostoExt, false, aReplaceNewLine);
				aGruppoValori = Utility.SostituisciValoreHtml(aGruppoValori, aNomeSegnapostoId, aValoreSegnapostoId, false, aReplaceNewLine);
				theNewHtml = Utility.SostituisciGruppoValori(theNewHtml, theTag.Element, aGruppoValori);
			}
			else
			{
				theNewHtml = Utility.SostituisciValoreHtml(theNewHtml, aNomeSegnaposto, aValoreSegnaposto, true, aReplaceNewLine);
				theNewHtml = Utility.SostituisciValoreHtml(theNewHtml, aNomeSegnapostoURL, aValoreSegnapostoURL, true, aReplaceNewLine);
				theNewHtml = Utility.SostituisciValoreHtml(theNewHtml, aNomeSegnapostoDesc, aValoreSegnapostoDesc, true, aReplaceNewLine);
				theNewHtml = Utility.SostituisciValoreHtml(theNewHtml, aNomeSegnapostoExt, aValoreSegnapostoExt, true, aReplaceNewLine);
				theNewHtml = Utility.SostituisciValoreHtml(theNewHtml, aNomeSegnapostoId, aValoreSegnapostoId, true, aReplaceNewLine);
			}
			return theNewHtml;
		}

		private string ScriviRisorsaSuHtml(string theHtml, DataRow theDataRow)
		{
			return theHtml.Replace("cid:" + theDataRow["FILE_NOME"].ToString(), "/dms/file/open?" + theDataRow["VALFILE__UID"].ToString());
		}

		/// <summary>
		/// Creates a document of class IDCLDMS_UID from posted form values. The document, its
		/// values, file links and file tags are written in one transaction that is rolled back on
		/// any failure. BeginUpdate and EndUpdate bracket the value writes. The optional state is
		/// set after the commit, and displayable HTML is returned for both outcomes.
		/// </summary>
		private bool CreateDocumento(SortedList theValoriForm, string myStato, out string theDocumentId, out string theDocumentoHtml, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Recupera la Classe Documentale
				DMS.Classes.CLDC aCLDC = new DMS.Classes.CLDC();
				aCLDC.ID_RGD = IDCLDMS_UID;
				if (!aCLDC.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
                // Recupera i valori
                DataTable aDT = new DataTable();
				DMS.Classes.CMPO aCMPO = new DMS.Classes.CMPO();
				// The class's field definitions, matched by CODICE___TXG, decide which posted keys
				// become values and how each is parsed.
				if (!aCMPO.Read(new ParentReference(aCLDC, "IDCLADOC_UID"), aDT, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// Crea un documento
				DMS.Classes.GSDC aGSDC = new DMS.Classes.GSDC();
				aGSDC.IDCLADOC_UID = IDCLDMS_UID;
				ErrorMessage theErrorMessageTransaction = null;
				// The transaction is opened only after the class and its fields have been read, so
				// lookup failures leave nothing to roll back.
				SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();
				try
				{
					if (aGSDC.Create(theSqlTransaction, out theErrorMessageTransaction) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessageTransaction);
					}
					// Every exit from the block below passes through the finally, so each
					// BeginUpdate is paired with an EndUpdate.
					if (!DMS.Classes.GSDC.BeginUpdate(aGSDC.ID_RGD, out theErrorMessageTransaction))
					{
						throw new ErrorMessageException(theErrorMessageTransaction);
					}
					try
					{
						// Compone l'elenco delle descrizioni dei file
						Hashtable aHTDescr = new Hashtable();
						Hashtable aHTTags = new Hashtable();
						// First pass: keys shaped "code#DESCRIZIONE#n" and "code#TAG#n" are
						// collected as side data under "code#n". For example,
						// "TELNEREX_VALORE_ALLEGATO#DESCRIZIONE#1" is stored under "ALLEGATO#1";
						// only the first entry for a key is kept.
						for (int i = 0; i < theValoriForm.Count; i++)
						{
							// Strips the TELNEREX_VALORE_ prefix, drops everything from the first
							// '|' and splits the rest on '#'.
							string[] aCampiValore = theValoriForm.GetKey(i).ToString().Replace("TELNEREX_VALORE_", "").Split('|')[0].Split('#');
							if (aCampiValore.Length == 3)
							{
								if (aCampiValore[1].ToUpper() == "DESCRIZIONE" && aCampiValore[2] != "")
								{
									if (!aHTDescr.ContainsKey(aCampiValore[0] + "#" + aCampiValore[2]))
									{
										aHTDescr.Add(aCampiValore[0] + "#" + aCampiValore[2], theValoriForm.GetByIndex(i));
									}
								}
								else if (aCampiValore[1].ToUpper() == "TAG" && aCampiValore[2] != "")
								{
									if (!aHTTags.ContainsKey(aCampiValore[0] + "#" + aCampiValore[2]))
									{
										aHTTags.Add(aCampiValore[0] + "#" + aCampiValore[2], theValoriForm.GetByIndex(i));
									}
								}
							}
						}
						// Salva i valori
						for (int i = 0; i < theValoriForm.Count; i++)
						{
							// Second pass: every other non-empty key is treated as a field value,
							// with the field code taken from before the first '#'.
							string aCaption = theValoriForm.GetKey(i).ToString().Replace("TELNEREX_VALORE_", "").Split('|')[0];
							object aValore = theValoriForm.GetByIndex(i);
							// Null or empty values are skipped, so a blank input creates no value
							// row; string values are trimmed.
							if (aValore != null && aValore.ToString() != "")
							{
								if (aValore is string)
								{
									aValore = aValore.ToString().Trim();
								}
								string[] aCampiValore = aCaption.Split('#');
								// Description and tag keys were consumed in the first pass and are
								// not stored as values.
								if (aCampiValore.Length != 3 || (aCampiValore[1].ToUpper() != "DESCRIZIONE" && aCampiValore[1].ToUpper() != "TAG"))
								{
									string aCampo = aCaption.Split('#')[0];
									// A code that matches no field of the class, or more than one,
									// is silently skipped.
									DataRow[] aDataRow = aDT.Select("CODICE___TXG = '" + aCampo.Replace("'", "''") + "'");
									if (aDataRow.Length == 1)
									{
										aCMPO = new DMS.Classes.CMPO();
										aCMPO.LoadFromDataRow(aDataRow[0]);
										DMS.Classes.VADC aVADC = new DMS.Classes.VADC();
										aVADC.IDCAMPO_UID = aCMPO.ID_RGD;
										aVADC.IDGESDOC_UID = aGSDC.ID_RGD;
										DMS.Classes.FPTR theFPTR = null;
										// Any parse failure, such as bool.Parse receiving
										// something other than "True" or "False" in any casing,
										// throws and rolls back the whole document.
										switch (DMS.Classes.TCMP.GetById(aCMPO.IDTIPCAM_UID).CODICE_ING)
										{
											case DMS.Classes.TCMP.TIP__TXG:
												aVADC.VALTESTO_TXG = aValore.ToString();
												break;
											case DMS.Classes.TCMP.LOG__SNG:
												// Numbers and dates are parsed with the current
												// culture's rules.
												aVADC.VALSINO_SNG = bool.Parse(aValore.ToString());
												break;
											case DMS.Classes.TCMP.INT__ING:
												aVADC.VALINTER_ING = long.Parse(aValore.ToString());
												break;
											case DMS.Classes.TCMP.CUR__IMP:
												aVADC.VALVALUT_IMP = decimal.Parse(aValore.ToString());
												break;
											case DMS.Classes.TCMP.DAT__DTC:
												aVADC.VALDATA_DTC = DateTime.Parse(aValore.ToString());
												break;
											case DMS.Classes.TCMP.TXL__TXX:
												aVADC.VALTESLU_TXX = aValore.ToString();
												break;
											case DMS.Classes.TCMP.LNK__TXG:
												aVADC.VALLINK_TXG = aValore.ToString();
												break;
											case DMS.Classes.TCMP.EM__TXG:
												aVADC.VALEMAIL_TXG = aValore.ToString();
												break;
											case DMS.Classes.TCMP.FLE_TXG:
												// A file value arrives as an object array holding a
												// stream and an original file name. The stream is
												// copied to memory, and Path.GetFileName keeps only
												// the name, so "C:\tmp\a.pdf" is stored as "a.pdf".
												DMS.Classes.FILE aFILE = new DMS.Classes.FILE();
												MemoryStream aContenuto = new MemoryStream();
												((Stream)((object[])aValore)[0]).CopyTo(aContenuto);
												if (!aFILE.Create(aContenuto.ToArray(), Path.GetFileName(((object[])aValore)[1].ToString()), DateTime.Now, out theErrorMessageTransaction))
												{
													throw new ErrorMessageException(theErrorMessageTransaction);
												}
												// Prepare produces the file pointer whose id becomes
												// VALFILE_UID. Description and tag links from the
												// first pass are attached to it through the shared
												// "code#n" key.
												if (!DMS.Classes.FPTR.Prepare(null, aVADC, "VALFILE__UID", aFILE.ID_RGD, out theFPTR, out theErrorMessageTransaction))
												{
													throw new ErrorMessageException(theErrorMessageTransaction);
												}
												if (aCampiValore.Length == 3)
												{
													if (aHTDescr.ContainsKey(aCampiValore[0] + "#" + aCampiValore[2]))
													{
														aVADC.VALFLDES_TXG = aHTDescr[aCampiValore[0] + "#" + aCampiValore[2]].ToString();
													}
													if (aHTTags.ContainsKey(aCampiValore[0] + "#" + aCampiValore[2]))
													{
														// Tag ids are comma-separated; each creates one link
														// between the file pointer and a tag inside the
														// transaction.
														foreach (string aIDTag in aHTTags[aCampiValore[0] + "#" + aCampiValore[2]].ToString().Split(","[0]))
														{
															if (new DMS.Classes.FPTG() { IDFPTR_UID = theFPTR.ID_RGD, IDFTAG_UID = aIDTag }.Create(theSqlTransaction, out theErrorMessageTransaction) != BoundEntity.CreateResult.Success)
															{
																throw new ErrorMessageException(theErrorMessageTransaction);
															}
														}
													}
												}
												aVADC.VALFILE_UID = theFPTR.ID_RGD;
												break;
											case DMS.Classes.TCMP.HTM_TXX:
												aVADC.VALHTML_TXX = aValore.ToString();
												break;
										}
										if (aVADC.Create(theSqlTransaction, out theErrorMessageTransaction) != BoundEntity.CreateResult.Success)
										{
											throw new ErrorMessageException(theErrorMessageTransaction);
										}
										// For file fields the pointer is completed only after the
										// value row exists.
										if (DMS.Classes.TCMP.GetById(aCMPO.IDTIPCAM_UID).CODICE_ING == DMS.Classes.TCMP.FLE_TXG && !theFPTR.Complete(null, aVADC, out theErrorMessageTransaction))
										{
											throw new ErrorMessageException(theErrorMessageTransaction);
										}
									}
								}
							}
						}
					}
					catch (Exception exception)
					{
						throw exception;
					}
					finally
					{
						// Runs after success and after failure alike, while the transaction is
						// still open.
						if (!DMS.Classes.GSDC.EndUpdate(theSqlTransaction, aGSDC.ID_RGD, out theErrorMessageTransaction))
						{
							throw new ErrorMessageException(theErrorMessageTransaction);
						}
					}
					// Commits only after EndUpdate has succeeded.
					SqlServerDriver.CommitTransaction(theSqlTransaction);
				}
				catch (Exception exception)
				{
					// Rolls back and rethrows, so the outer catch builds the error HTML and
					// returns false.
					SqlServerDriver.RollbackTransaction(theSqlTransaction);
					throw exception;
				}
				// Imposta lo stato
				if (myStato != null)
				{
					// Runs after the commit and outside the transaction, so a failure here reports
					// an error while the document and its values stay saved.
					DMS.Classes.STCL aSTCL = null;
					if (!DMS.Classes.STCL.FindStatoClasse(myStato, aCLDC.ID_RGD, out aSTCL, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					if (new DMS.Classes.STDC() { IDDOCUM_UID = aGSDC.ID_RGD, IDSTACLA_UID = aSTCL.ID_RGD }.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				// Compone il documento di ritorno
				theDocumentoHtml = "";
				// The success template receives the new document id and the class name and code.
				string aPrintTXHTMLFR_TXX = null;
				if (TXHTMLFR_TXX != null)
				{
					aPrintTXHTMLFR_TXX = TXHTMLFR_TXX;
					aPrintTXHTMLFR_TXX = aPrintTXHTMLFR_TXX.Replace("[$ID_DOCUMENTO$]", aGSDC.ID_RGD);
					aPrintTXHTMLFR_TXX = aPrintTXHTMLFR_TXX.Replace("[$NOME_CLASSE$]", aCLDC.NOME_TXG);
					aPrintTXHTMLFR_TXX = aPrintTXHTMLFR_TXX.Replace("[$CODICE_CLASSE$]", aCLDC.CODICE_TXG);
				}
				else
				{
					aPrintTXHTMLFR_TXX = "Dati inviati con successo";
				}
				foreach (string aRiga in aPrintTXHTMLFR_TXX.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
				{
					theDocumentoHtml += "  " + aRiga;
					theDocumentoHtml += Environment.NewLine;
				}

				// Ritorna il documento
				theDocumentId = aGSDC.ID_RGD;
				return true;
			}
			catch (Exception exception)
			{
				// The error template's [$LAST_ERROR$] becomes the exception message for
				// exception-type errors and the plain message otherwise. The fallback text appends
				// the whole error message.
				theErrorMessage = new ErrorMessage(exception);
				theDocumentId = null;
				theDocumentoHtml = "";
				string aPrintTXHTMLER_TXX = null;
				if (TXHTMLER_TXX != null)
				{
					aPrintTXHTMLER_TXX = TXHTMLER_TXX;
					aPrintTXHTMLER_TXX = aPrintTXHTMLER_TXX.Replace("[$LAST_ERROR$]", theErrorMessage.ErrorMessageType == ErrorMessage.ErrorMessageTypes.Exception ? theErrorMessage.Exception.Message : theErrorMessage.Message);
				}
				else
				{
					aPrintTXHTMLER_TXX = "Si è verificato il seguente errore: " + theErrorMessage.ToString();
				}
				foreach (string aRiga in aPrintTXHTMLER_TXX.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
				{
					theDocumentoHtml += "  " + aRiga;
					theDocumentoHtml += Environment.NewLine;
				}
				return false;
			}
		}

		/// <summary>
		/// Reads one document row that must also pass this block's class, state, fascicolo and
		/// title settings. It then parses TXHTMLSN_TXX for placeholders and reads only the stored
		/// values whose field codes appear there.
		/// </summary>
		private bool LoadDocumentFromDB(string theDocumentId, out DataTable theDataTableDocumento, out DataTable theDataTableValori, out List<Tag> theTags, out ErrorMessage theErrorMessage)
		{
			try
			{
				DMS.Classes.TITL aTITL = null;
				if (IDTITDMS_UID != null)
				{
					aTITL = new DMS.Classes.TITL();
					aTITL.ID_RGD = IDTITDMS_UID;
					if (!aTITL.Read(out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				string aSqlCommand = "";
				List<SqlParameter> aParameters = null;
				aSqlCommand = "";
				aSqlCommand += " SELECT DISTINCT";
				aSqlCommand += " SYS_DMS_CLDC.ID_______RGD AS CLASSE_ID,";
				aSqlCommand += " SYS_DMS_CLDC.NOME_____TXG AS CLASSE_NOME,";
				aSqlCommand += " SYS_DMS_CLDC.CODICE___TXG AS CLASSE_CODICE,";
				aSqlCommand += " SYS_DMS_GSDC.ID_______RGD AS DOCUMENTO_ID,";
				aSqlCommand += " SYS_DMS_STTO.NOME_____TXG AS STATO_NOME,";
				// Here DOCUMENTO_FILE_ID is the pointer column of SYS_DMS_GSDC, whereas the list
				// query exposes the file record's id under the same name.
				aSqlCommand += " SYS_DMS_GSDC.DOCFILID_FLG AS DOCUMENTO_FILE_ID,";
				aSqlCommand += " SYS_DMS_FILE.NOME_____TXG AS DOCUMENTO_FILE_NOME,";
				aSqlCommand += " SYS_DMS_FILE.DIMENS___ING AS DOCUMENTO_FILE_DIMENSIONI,";
				aSqlCommand += " SYS_DMS_FILE.DATA_____DTC AS DOCUMENTO_FILE_DATA";
				aSqlCommand += " FROM";
				aSqlCommand += " SYS_DMS_GSDC";
				aSqlCommand += " INNER JOIN";
				aSqlCommand += " SYS_DMS_CLDC ON SYS_DMS_GSDC.IDCLADOC_UID = SYS_DMS_CLDC.ID_______RGD";
				aSqlCommand += (IDCLDMS_UID != null ? " AND SYS_DMS_CLDC.ID_______RGD = @IDCLASSE" : "");
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_FPTR ON SYS_DMS_GSDC.DOCFILID_FLG = SYS_DMS_FPTR.ID_______RGD";
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_FILE ON SYS_DMS_FPTR.IDFILE___UID = SYS_DMS_FILE.ID_______RGD";
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_STCL ON SYS_DMS_GSDC.IDULTSTA_UID = SYS_DMS_STCL.ID_______RGD";
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_STTO ON SYS_DMS_STCL.IDSTAGEN_UID = SYS_DMS_STTO.ID_______RGD";
				aSqlCommand += (IDSTADMS_UID != null ? " AND SYS_DMS_STTO.ID_______RGD = @IDSTATO" : "");
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_FADO ON SYS_DMS_GSDC.ID_______RGD = SYS_DMS_FADO.IDDOCUM__UID";
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_FASC ON SYS_DMS_FADO.IDFASCIC_UID = SYS_DMS_FASC.ID_______RGD";
				aSqlCommand += (IDFASDMS_UID != null ? " AND SYS_DMS_FASC.ID_______RGD = @IDFASCICOLO" : "");
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += " SYS_DMS_TITL ON SYS_DMS_FASC.IDTITOLO_UID = SYS_DMS_TITL.ID_______RGD";
				if (aTITL != null)
				{
					if (aTITL.RAMO_SNG)
					{
						aSqlCommand += " AND SYS_DMS_TITL.PERCORSO_TXG + '\\' + SYS_DMS_TITL.CODICE___TXG LIKE @PERCORSOTITOLO";
					}
					else
					{
						aSqlCommand += " AND SYS_DMS_TITL.ID_______RGD = @IDTITOLO";
					}
				}
				aSqlCommand += " WHERE";
				aSqlCommand += " SYS_DMS_CLDC.ATTIVA___SNG = 1";
				aSqlCommand += " AND";
				// The document is matched by id in addition to the configured settings.
				aSqlCommand += " SYS_DMS_GSDC.ID_______RGD = @IDDOCUMENTO";
				if (IDCLDMS_UID != null)
				{
					aSqlCommand += " AND";
					aSqlCommand += " NOT SYS_DMS_CLDC.ID_______RGD IS NULL";
				}
				if (IDSTADMS_UID != null)
				{
					aSqlCommand += " AND";
					aSqlCommand += " NOT SYS_DMS_STTO.ID_______RGD IS NULL";
				}
				if (IDFASDMS_UID != null)
				{
					aSqlCommand += " AND";
					aSqlCommand += " NOT SYS_DMS_FASC.ID_______RGD IS NULL";
				}
				if (IDTITDMS_UID != null)
				{
					aSqlCommand += " AND";
					aSqlCommand += " NOT SYS_DMS_TITL.ID_______RGD IS NULL";
				}
				aParameters = new List<SqlParameter>();
				aParameters.Add(new SqlParameter("@IDDOCUMENTO", theDocumentId));
				if (IDCLDMS_UID != null)
				{
					aParameters.Add(new SqlParameter("@IDCLASSE", IDCLDMS_UID));
				}
				if (IDSTADMS_UID != null)
				{
					aParameters.Add(new SqlParameter("@IDSTATO", IDSTADMS_UID));
				}
				if (IDFASDMS_UID != null)
				{
					aParameters.Add(new SqlParameter("@IDFASCICOLO", IDFASDMS_UID));
				}
				if (aTITL != null)
				{
					if (aTITL.RAMO_SNG)
					{
						aParameters.Add(new SqlParameter("@PERCORSOTITOLO", aTITL.PERCORSO_TXG + "\\" + aTITL.CODICE_TXG + "\\%"));
					}
					else
					{
						aParameters.Add(new SqlParameter("@IDTITOLO", IDTITDMS_UID));
					}
				}
				if (!SqlServerDriver.ReadCustomTable(aSqlCommand, aParameters, out theDataTableDocumento, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// Recupera i tag del template
				if (!Utility.GetRequestedTags(TXHTMLSN_TXX, out theTags))
				{
					// A template that cannot be parsed gives false and no values table.
					theErrorMessage = new ErrorMessage("Codice di composizione documento errato!");
					theDataTableValori = null;
					return false;
				}
				// Compone l'elenco dei valori estratti
				List<string> aGV = new List<string>();
				foreach (Tag aTag in theTags)
				{
					if (!aGV.Contains(aTag.Element))
					{
						aGV.Add(aTag.Element);
					}
				}
				// Recupera i valori del documento cercato
				aSqlCommand = "";
				aSqlCommand += " SELECT";
				aSqlCommand += "   IDGESDOC_UID,";
				aSqlCommand += "   SYS_DMS_CMPO.ID_______RGD,";
				aSqlCommand += "   SYS_DMS_CMPO.CODICE___TXG,";
				aSqlCommand += "   SYS_DMS_CMPO.NOME_____TXG,";
				aSqlCommand += "   SYS_DMS_CMPO.NOME_____TXG,";
				aSqlCommand += "   SYS_DMS_TCMP.CODICE___ING,";
				aSqlCommand += "   SYS_DMS_VADC.VALDATA__DTC,";
				aSqlCommand += "   SYS_DMS_VADC.VALEMAIL_TXG,";
				aSqlCommand += "   SYS_DMS_VADC.VALFILE__UID,";
				aSqlCommand += "   SYS_DMS_VADC.VALFLDES_TXG,";
				aSqlCommand += "   SYS_DMS_VADC.VALINTER_ING,";
				aSqlCommand += "   SYS_DMS_VADC.VALLINK__TXG,";
				aSqlCommand += "   SYS_DMS_VADC.VALLKDES_TXG,";
				aSqlCommand += "   SYS_DMS_VADC.VALLKTAR_TXG,";
				aSqlCommand += "   SYS_DMS_VADC.VALSINO__SNG,";
				aSqlCommand += "   SYS_DMS_VADC.VALTESLU_TXX,";
				aSqlCommand += "   SYS_DMS_VADC.VALTESTO_TXG,";
				aSqlCommand += "   SYS_DMS_VADC.VALVALUT_IMP,";
				// Aggancia il valore html
				aSqlCommand += "   SYS_DMS_VADC.VALHTML__TXX,";
				aSqlCommand += "   SYS_DMS_FILE.ID_______RGD AS FILE_ID,";
				aSqlCommand += "   SYS_DMS_FILE.NOME_____TXG AS FILE_NOME,";
				aSqlCommand += "   SYS_DMS_FILE.DIMENS___ING AS FILE_DIMENSIONI,";
				aSqlCommand += "   SYS_DMS_FILE.DATA_____DTC AS FILE_DATA";
				aSqlCommand += " FROM";
				aSqlCommand += "   SYS_DMS_VADC";
				aSqlCommand += " INNER JOIN";
				aSqlCommand += "   SYS_DMS_CMPO ON SYS_DMS_VADC.IDCAMPO__UID = SYS_DMS_CMPO.ID_______RGD";
				aSqlCommand += " INNER JOIN";
				aSqlCommand += "   SYS_DMS_TCMP ON SYS_DMS_CMPO.IDTIPCAM_UID = SYS_DMS_TCMP.ID_______RGD";
				// Aggancia il path della risorsa se presente
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += "   SYS_DMS_FPTR ON SYS_DMS_VADC.VALFILE__UID = SYS_DMS_FPTR.ID_______RGD";
				aSqlCommand += " LEFT OUTER JOIN";
				aSqlCommand += "   SYS_DMS_FILE ON SYS_DMS_FPTR.IDFILE___UID = SYS_DMS_FILE.ID_______RGD";
				aSqlCommand += " WHERE";
				aSqlCommand += "   SYS_DMS_VADC.IDGESDOC_UID = @IDDOCUMENTO";
				aSqlCommand += "  AND";
				// Starting the IN list with null keeps the SQL valid when no tag exists; null
				// never equals a code, so with no tags the query returns no rows.
				aSqlCommand += "   SYS_DMS_CMPO.CODICE___TXG IN (null";
				foreach (string aTagRichiesto in aGV)
				{
					aSqlCommand += ", '" + aTagRichiesto.Replace("'", "''") + "'";
				}
				aSqlCommand += " )";
				aSqlCommand += " ORDER BY";
				aSqlCommand += "   SYS_DMS_VADC.IDCAMPO__UID,";
				aSqlCommand += "   SYS_DMS_VADC.POSIZION_ING";
				aParameters = new List<SqlParameter>();
				aParameters.Add(new SqlParameter("@IDDOCUMENTO", theDocumentId));
				if (!SqlServerDriver.ReadCustomTable(aSqlCommand, aParameters, out theDataTableValori, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theDataTableDocumento = null;
				theDataTableValori = null;
				theTags = null;
				return false;
			}
		}

		/// <summary>
		/// Wraps a date column in a SQL expression that truncates it to the precision implied by a
		/// .NET format string. The letters y, M, d, H and m are looked for anywhere in the format
		/// and always collected in that order; combinations other than the five below leave the
		/// column unchanged.
		/// </summary>
		private string FormattaValoreFiltro(string theNomeCampo, string theFormato)
		{
			if (theFormato == null)
			{
				return theNomeCampo;
			}
			// For example "dd/MM/yyyy" gives "yMd", "MM/yyyy" gives "yM" and "HH:mm" gives "Hm",
			// which falls to the default. Seconds are never considered, and "MM" does not count as
			// minutes.
			string thePatternFormat = "";
			if (theFormato.IndexOf("y") >= 0)
			{
				thePatternFormat += "y";
			}
			if (theFormato.IndexOf("M") >= 0)
			{
				thePatternFormat += "M";
			}
			if (theFormato.IndexOf("d") >= 0)
			{
				thePatternFormat += "d";
			}
			if (theFormato.IndexOf("H") >= 0)
			{
				thePatternFormat += "H";
			}
			if (theFormato.IndexOf("m") >= 0)
			{
				thePatternFormat += "m";
			}
			switch (thePatternFormat)
			{
				case "y":
					// Year only: the date becomes 1 January of its year by parsing "yyyy0101" with
					// style 112.
					return "CONVERT(DATETIME, CONVERT(VARCHAR(255), YEAR(" + theNomeCampo + ")) + '0101', 112)";
				case "yM":
					return "CONVERT(DATETIME, CONVERT(VARCHAR(255), YEAR(" + theNomeCampo + ")) + RIGHT('0' + CONVERT(VARCHAR(255), MONTH(" + theNomeCampo + ")), 2) + '01', 112)";
				case "yMd":
					// Day precision: style 112 produces yyyymmdd, and parsing it back drops the
					// time.
					return "CONVERT(DATETIME, CONVERT(VARCHAR(255), " + theNomeCampo + ", 112), 112)";
				case "yMdH":
					// Style 120 gives "yyyy-mm-dd hh:mi:ss". The first 13 characters plus ":00"
					// keep the hour, and the first 16 characters below keep the minute.
					return "CONVERT(DATETIME, LEFT(CONVERT(VARCHAR(255), " + theNomeCampo + ", 120), 13) + ':00', 120)";
				case "yMdHm":
					return "CONVERT(DATETIME, LEFT(CONVERT(VARCHAR(255), " + theNomeCampo + ", 120), 16), 120)";
				default:
					return theNomeCampo;
			}
		}

		#region UI Events
		/// <summary>
		/// Returns the template sections of the page this block belongs to. A stored IDPAGINA_UID
		/// takes precedence over the owner entity; a block with no page gets an empty list.
		/// </summary>
		public bool UIGetListaSezioniTemplate(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaSezioniTemplate, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaSezioniTemplate = new List<KeyValuePair<object, string>>();
				PAGN aPAGN = null;
				if (OwnerEntity != null && OwnerEntity is PAGN)
				{
					aPAGN = (PAGN) OwnerEntity;
				}
				if (IDPAGINA_UID != null)
				{
					aPAGN = new PAGN();
					aPAGN.ID_RGD = IDPAGINA_UID;
					if (!aPAGN.Read(out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				// Rows are read by their ID_______RGD and NOME columns.
				if (aPAGN != null)
				{
					DataTable aDataTable = new DataTable();
					if (!aPAGN.GetListaSezioniTemplateDesktop(out aDataTable, out theErrorMessage))
					{
						throw new ErrorMessageException (theErrorMessage);
					}
					foreach (DataRow aDataRow in aDataTable.Rows)
					{
						string aKey = aDataRow["ID_______RGD"].ToString();
						string aDescription = aDataRow["NOME"].ToString();
						theListaSezioniTemplate.Add(new KeyValuePair<object, string>(aKey, aDescription));
					}
				}
				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theListaSezioniTemplate = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Returns id and name of each class returned by the LISTCLASSIDOCUMENTALIDMS query.
		/// </summary>
		public bool UIGetListaClassiDocumentaliDMS(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaClassiDocumentaliDMS, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaClassiDocumentaliDMS = new List<KeyValuePair<object, string>>();
				DataTable aDataTable = null;
				if (!SqlServerDriver.ReadCustomTable(new LISTCLASSIDOCUMENTALIDMS(), out aDataTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				foreach (DataRow aDataRow in aDataTable.Rows)
				{
					DMS.Classes.CLDC aCLDC = new DMS.Classes.CLDC();
					aCLDC.LoadFromDataRow(aDataRow);
					theListaClassiDocumentaliDMS.Add(new KeyValuePair<object, string>(aCLDC.ID_RGD, aCLDC.NOME_TXG));
				}
				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theListaClassiDocumentaliDMS = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Returns each title's id paired with its PercorsoNome column as the label.
		/// </summary>
		public bool UIGetListaTitoliDMS(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTitoliDMS, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaTitoliDMS = new List<KeyValuePair<object, string>>();
				DataTable aDataTable = null;
				if (!SqlServerDriver.ReadCustomTable(new LISTTITOLIDMS(), out aDataTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				foreach (DataRow aDataRow in aDataTable.Rows)
				{
					string aKey = aDataRow["ID_______RGD"].ToString();
					string aDescription = aDataRow["PercorsoNome"].ToString();
					theListaTitoliDMS.Add(new KeyValuePair<object, string>(aKey, aDescription));
				}
				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theListaTitoliDMS = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Depends on the IDTITDMS_UID parent key; without one the list is empty and the call still
		/// succeeds.
		/// </summary>
		public bool UIGetListaFascicoliTitoloDMS(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaFascicoliTitoloDMS, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaFascicoliTitoloDMS = new List<KeyValuePair<object, string>>();
				if (theParentKeys == null || theParentKeys["IDTITDMS_UID"] == null)
				{
					return true;
				}
				// The title is read first, so an unknown title id fails before the fascicolo query
				// runs.
				DMS.Classes.TITL aTITL = new DMS.Classes.TITL();
				aTITL.ID_RGD = theParentKeys["IDTITDMS_UID"].ToString();
				if (!aTITL.Read(out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				DataTable aDataTable = null;
				LISTFASCICOLIDMS aLISTFASCICOLIDMS = new LISTFASCICOLIDMS();
				aLISTFASCICOLIDMS.INPUT_ID_TITOLO.Value = aTITL.ID_RGD;
				if (!SqlServerDriver.ReadCustomTable(aLISTFASCICOLIDMS, out aDataTable, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				foreach (DataRow aDataRow in aDataTable.Rows)
				{
					DMS.Classes.FASC aFASC = new DMS.Classes.FASC();
					aFASC.LoadFromDataRow(aDataRow);
					theListaFascicoliTitoloDMS.Add(new KeyValuePair<object, string>(aFASC.ID_RGD, aFASC.DESCRIZ_TXG));
				}
				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theListaFascicoliTitoloDMS = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Returns id and name of each state returned by the LISTSTATIDMS query.
		/// </summary>
		public bool UIGetListaStatiDMS(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaStatiDMS, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaStatiDMS = new List<KeyValuePair<object, string>>();
				DataTable aDataTable = null;
				if (!SqlServerDriver.ReadCustomTable(new LISTSTATIDMS(), out aDataTable, out theErrorMessage))
				{
                    throw new ErrorMessageException(theErrorMessage);
				}
				foreach (DataRow aDataRow in aDataTable.Rows)
				{
					DMS.Classes.STTO aSTTO = new DMS.Classes.STTO();
					aSTTO.LoadFromDataRow(aDataRow);
					theListaStatiDMS.Add(new KeyValuePair<object, string>(aSTTO.ID_RGD, aSTTO.NOME_TXG));
				}
				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theListaStatiDMS = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// Returns a fixed list of HTMLTAG_TXC choices.
		/// </summary>
		public bool UIGetListaTAG(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTAG, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;
				theListaTAG = new List<KeyValuePair<object, string>>();
                // The empty first entry lets HTMLTAG_TXC stay blank, which makes GetHTMLForView
                // write the list without any wrapper tag.
                theListaTAG.Add(new KeyValuePair<object, string>("", ""));
                theListaTAG.Add(new KeyValuePair<object, string>("article", "article"));
                theListaTAG.Add(new KeyValuePair<object, string>("aside", "aside"));
                theListaTAG.Add(new KeyValuePair<object, string>("div", "div"));
                theListaTAG.Add(new KeyValuePair<object, string>("footer", "footer"));
                theListaTAG.Add(new KeyValuePair<object, string>("header", "header"));
                theListaTAG.Add(new KeyValuePair<object, string>("main", "main"));
                theListaTAG.Add(new KeyValuePair<object, string>("nav", "nav"));
                theListaTAG.Add(new KeyValuePair<object, string>("section", "section"));
				return true;
			}
			catch (Exception exception)
			{
				theErrorMessage = new ErrorMessage(exception);
				theListaTAG = null;
				theDefaultValue = null;
				return false;
			}
		}
		#endregion
	}
}
