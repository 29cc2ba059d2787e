/*
 * CEXT is a bound-entity record that holds configurable markup and an iframe URL, tied through
 * ParentBinding to either a PAGN or a SEZN. Create and update hooks keep two rules: only one
 * parent id may be set, and only one of the iframe URL and the HTML text may be filled. Delete
 * first removes the linked RUCE rows. GetHTML renders the stored fields into a markup string,
 * expanding macros through MACR.SostituisciMacro. CopiaContenutoEsterno clones the record and its
 * RUCE rows under a new parent within one transaction, and the two UI methods supply dropdown
 * choices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Classes {

	[TableBinding("MDL_CMS_CEXT", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-CEXT")]
	public class CEXT : BoundEntity {

		#region FIELDS

		/// <summary>
		/// OnBeforeCreate and CopiaContenutoEsterno leave at most one of IDPAGINA_UID and
		/// IDSEZION_UID non-null.
		/// </summary>
		[FieldBinding("IDPAGINA_UID", null, false, false, "Id Pagina")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(PAGN))]
		[PartNumber("RN3366UD")]
		public string IDPAGINA_UID;

		[FieldBinding("IDSEZION_UID", null, false, false, "Id Sezione")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(SEZN))]
		[PartNumber("RN2366UD")]
		public string IDSEZION_UID;

		/// <summary>
		/// CopiaContenutoEsterno copies this value unchanged, even when the copy goes to a
		/// different page or section.
		/// </summary>
		[FieldBinding("IDPAGSEZ_UID", null, true, true, "Id Sezione del Template della Pagina")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(SEZN))]
		[PartNumber("HN6376CD")]
		public string IDPAGSEZ_UID;

		/// <summary>
		/// GetHTML writes this as an id attribute on the wrapper tag, and only when both the tag
		/// and this value are non-empty.
		/// </summary>
		[FieldBinding("IDHTML___TXG", null, true, true, "Id HTML")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("QN7366UD")]
		public string IDHTML_TXG;

		/// <summary>
		/// A null or empty value makes GetHTML emit no opening or closing wrapper; UIGetListaTAG
		/// offers the allowed choices.
		/// </summary>
		[FieldBinding("HTMLTAG__TXC", null, true, true, "Tag HTML")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("NN2376BD")]
		public string HTMLTAG_TXC;

		[FieldBinding("CSS______TXX", null, true, true, "Testo CSS")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("QN4366UD")]
		public string CSS_TXX;

		[FieldBinding("CLASHTML_TXG", null, true, true, "Classe HTML")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("QN3366UD")]
		public string CLASHTML_TXG;

		/// <summary>
		/// The create and update hooks treat this field and HTML_TXX as mutually exclusive; any
		/// non-null value, even "", counts as filled.
		/// </summary>
		[FieldBinding("URLIFRAM_TXG", null, true, true, "URL iFrame")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("RN0366UD")]
		public string URLIFRAM_TXG;

		/// <summary>
		/// A null value is skipped by GetHTML; any other value goes through macro substitution and
		/// is followed by a line break.
		/// </summary>
		[FieldBinding("HTMLSUFF_TXX", null, true, true, "Suffisso HTML")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("GN0376ED")]
		public string HTMLSUFF_TXX;
		[FieldBinding("HTMAUTOR_TXX", null, true, true, "Html utente non autorizzato")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("EN3376DD")]
		public string HTMAUTOR_TXX;

		/// <summary>
		/// A copy receives this name with "Copia di " prefixed.
		/// </summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("QN8366UD")]
		public string NOME_TXG;
		[FieldBinding("HTMAUTEN_TXX", null, true, true, "Html utente non autenticato")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("EN2376DD")]
		public string HTMAUTEN_TXX;
		[FieldBinding("HTML_____TXX", null, true, true, "Testo HTML")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("QN5366UD")]
		public string HTML_TXX;

		[FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
		[FieldRuleNumeric("ING", 0.0)]
		[PartNumber("QN9366UD")]
		public long POSIZION_ING;
		/// <summary>
		/// This value is rendered after the opening tag and before the iframe, through the same
		/// macro substitution as HTMLSUFF_TXX.
		/// </summary>
		[FieldBinding("HTMLPREF_TXX", null, true, true, "Prefisso HTML")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("FN9376ED")]
		public string HTMLPREF_TXX;
		#endregion

		#region CREATE METHODS 

		/// <summary>
		/// The owner entity wins over any preset ids. For example, with a SEZN owner whose ID_RGD
		/// is X, IDSEZION_UID becomes X and IDPAGINA_UID becomes null. The both-set check below can
		/// therefore only fail when the owner is neither type and the caller filled both ids.
		/// Exceptions become a false return carrying the message.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
			try {

				if (this.OwnerEntity is SEZN) {
					this.IDSEZION_UID = ((SEZN)this.OwnerEntity).ID_RGD;
					this.IDPAGINA_UID = null;
				}
				else
				if (this.OwnerEntity is PAGN) {
					this.IDSEZION_UID = null;
					this.IDPAGINA_UID = ((PAGN)this.OwnerEntity).ID_RGD;
				}

				if (IDSEZION_UID != null && IDPAGINA_UID != null ) {
					theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare un Contenuto Esterno agganciato ad una Pagina e contemporaneamente ad una Sezione.");
					return false;
				}

				// The test is against null, not emptiness, so URL "" together with HTML "abc" is
				// still rejected.
				if (URLIFRAM_TXG != null && HTML_TXX != null ) {
					theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile salvare il Contenuto Esterno. E' possibile compilare solo uno tra i due campi 'URL iFrame' o 'Testo HTML'.");
					return false;
				}

				// Base creation runs only after both rules pass.
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		#endregion

		#region DELETE METHODS

		/// <summary>
		/// The dependent RUCE rows that reference this record through IDCONEXT_UID are deleted in
		/// the same transaction before the base delete. If they fail, the exception path returns
		/// false, so the base delete never runs.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage) {

			try {

				RUCE lRUCE = new RUCE();
				if (lRUCE.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDCONEXT_UID"), out theErrorMessage) == false) {
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		#endregion

		#region UPDATE METHODS 

		/// <summary>
		/// Only the URL/HTML exclusivity is rechecked here; the parent ids are neither reassigned
		/// from the owner nor checked for both being set.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
			try {

				if (URLIFRAM_TXG != null && HTML_TXX != null) {
					theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile aggiornare il Contenuto Esterno. E' possibile compilare solo uno tra i due campi 'URL iFrame' o 'Testo HTML'.");
					return false;
				}

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		#endregion

		#region PUBLIC METHODS

		/// <summary>
		/// Output order: style block, opening tag, line break, prefix, iframe plus resize script,
		/// blank line, suffix, closing tag. The iframe and script are emitted on every call,
		/// whatever the other fields hold.
		/// </summary>
		public bool GetHTML(SortedList theMacros, out string theHtml, out ErrorMessage theErrorMessage) {
			try {

				theHtml = "";

				//CSS
				if (this.CSS_TXX != null && this.CSS_TXX != "") {
					theHtml += "<style>";
					theHtml += Environment.NewLine;

					// The split is on the CR and LF characters separately, and empty entries are
					// removed, so blank lines vanish. For example, "a{}\r\n\r\nb{}" yields the two
					// lines "  a{}" and "  b{}".
					foreach (string lLine in this.CSS_TXX.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)) {
						theHtml += "  " + lLine;
						theHtml += Environment.NewLine;
					}

					theHtml += "</style>";
					theHtml += Environment.NewLine;
				}

				//TAG
				if (this.HTMLTAG_TXC != null && this.HTMLTAG_TXC != "") {
					//apertura tag

					theHtml += "<" + this.HTMLTAG_TXC;
					if (this.IDHTML_TXG != null && this.IDHTML_TXG != "") {
						theHtml += " id=\"" + this.IDHTML_TXG + "\"";
					}
					if (this.CLASHTML_TXG != null && this.CLASHTML_TXG != "") {
						theHtml += " class=\"" + this.CLASHTML_TXG + "\"";
					}

					theHtml += ">";
				}

				//Frame
				theHtml += Environment.NewLine;

				if (this.HTMLPREF_TXX != null) {
					theHtml += $"{MACR.SostituisciMacro(HTMLPREF_TXX, theMacros)}{Environment.NewLine}";
				}

				// The iframe URL is emitted as stored with "telnerex_query_string=0" appended directly,
				// so the stored value must already end with "?" or "&" for the parameter to be
				// separate. When URLIFRAM_TXG is null the src becomes just the parameter text.
				theHtml += $"<iframe src=\"{this.URLIFRAM_TXG}telnerex_query_string=0\" scrolling=\"no\"></iframe>{Environment.NewLine}";
				// No line break follows the opening script tag, so the iFrameResize call lands on
				// the same line.
				theHtml += $"<script type=\"text/javascript\">" ;
				// The doubled braces escape the interpolated string and produce a literal
				// {checkOrigin:false}.
				theHtml += $"  iFrameResize({{checkOrigin:false}});{Environment.NewLine}";
				theHtml += $"</script>{Environment.NewLine}";

				theHtml += Environment.NewLine;

				if (this.HTMLSUFF_TXX != null) {
					theHtml += $"{MACR.SostituisciMacro(HTMLSUFF_TXX, theMacros)}{Environment.NewLine}";
				}

				//chiusura tag
				if (this.HTMLTAG_TXC != null && this.HTMLTAG_TXC != "") {
					theHtml += "</" + this.HTMLTAG_TXC + ">";
					theHtml += Environment.NewLine;
				}

				// On success the error is null; the exception path instead returns a null HTML
				// string.
				theErrorMessage = null;
				return true;
			}
			catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				theHtml = null;
				return false;
			}
		}

		/// <summary>
		/// Passing both ids is refused. If both are null, the copy is created with neither parent
		/// id set.
		/// </summary>
		public bool CopiaContenutoEsterno(SqlTransaction theSqlTransaction, string theIdPagina, string theIdSezione, out ErrorMessage theErrorMessage) {
			try {

				if(theIdPagina != null && theIdSezione !=  null) {
					theErrorMessage = new ErrorMessage("Attenzione! Non è possibile copiare un Contenuto Esterno da una Pagina ad una Sezione e viceversa.");
					return false;
				}

				// Reading the target first makes a missing page or section fail before anything is
				// written; the copy then takes the id from the entity that was read.
				PAGN lPagina = null;
				if (theIdPagina != null) {
					lPagina = new PAGN();
					lPagina.ID_RGD = theIdPagina;
					if (lPagina.Read(theSqlTransaction, out theErrorMessage) == false) {
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				SEZN lSezione = null;
				if (theIdSezione != null) {
					lSezione = new SEZN();
					lSezione.ID_RGD = theIdSezione;
					if (lSezione.Read(theSqlTransaction, out theErrorMessage) == false) {
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				CEXT lCEXT = new CEXT();
				// The id is cleared rather than carried over from this record.
				lCEXT.ID_RGD = null;
				lCEXT.IDPAGSEZ_UID = this.IDPAGSEZ_UID;

				if(lPagina != null) {
					lCEXT.IDPAGINA_UID = lPagina.ID_RGD;
					lCEXT.IDSEZION_UID = null ;
				} 
				else
				if(lSezione != null) {
					lCEXT.IDPAGINA_UID = null;
					lCEXT.IDSEZION_UID = lSezione.ID_RGD ;
				}

				lCEXT.NOME_TXG = "Copia di " + this.NOME_TXG;
				lCEXT.CLASHTML_TXG = this.CLASHTML_TXG;
				lCEXT.CSS_TXX = this.CSS_TXX;
				lCEXT.HTML_TXX = this.HTML_TXX;
				lCEXT.IDHTML_TXG = this.IDHTML_TXG;
				lCEXT.POSIZION_ING = this.POSIZION_ING;
				lCEXT.URLIFRAM_TXG = this.URLIFRAM_TXG;
				lCEXT.HTMLTAG_TXC = this.HTMLTAG_TXC;
				lCEXT.HTMAUTEN_TXX = this.HTMAUTEN_TXX;
				lCEXT.HTMAUTOR_TXX = this.HTMAUTOR_TXX;
				lCEXT.HTMLPREF_TXX = this.HTMLPREF_TXX;
				lCEXT.HTMLSUFF_TXX = this.HTMLSUFF_TXX;

				// Create is compared against CreateResult.Success rather than tested as a bool, unlike the
				// other calls here.
				if (lCEXT.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) {
					throw new ErrorMessageException(theErrorMessage);
				}

				//RUOLO
				DataTable lRUCE_DT = new DataTable();
				RUCE lRUCE = new RUCE();
				if (lRUCE.Read(new BoundEntity.ParentReference(this, "IDCONEXT_UID"), lRUCE_DT, theSqlTransaction, out theErrorMessage) == false) {
					throw new ErrorMessageException(theErrorMessage);
				}
				foreach (DataRow lRow in lRUCE_DT.Rows) {
					lRUCE = new RUCE();
					lRUCE.LoadFromDataRow(lRow);

					RUCE lRUCE2 = new RUCE();
					lRUCE2.ID_RGD = null;
					lRUCE2.IDCONEXT_UID = lCEXT.ID_RGD;
					lRUCE2.IDRUOLO_UID = lRUCE.IDRUOLO_UID;

					if (lRUCE2.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) {
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				return true;
			}
			catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		#endregion

		#region UI RULES METHODS

		/// <summary>
		/// A PAGN owner is used as the starting point, but a non-null IDPAGINA_UID replaces it with
		/// a fresh read. This read is made without a transaction. With neither one, the method
		/// returns true and an empty list. Each row's ID_______RGD and NOME columns become the key
		/// and the label; the default value is always null.
		/// </summary>
		public bool UIGetListaSezioniTemplate(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaSezioniTemplate, out object theDefaultValue, out ErrorMessage theErrorMessage) {
			try {

				theErrorMessage = null;
				theDefaultValue = null;
				theListaSezioniTemplate = new List<KeyValuePair<object, string>>();
				PAGN lPAGN = null;

				if (this.OwnerEntity != null && this.OwnerEntity is PAGN) {
					lPAGN = (PAGN)this.OwnerEntity;
				}

				if (this.IDPAGINA_UID != null) {
					lPAGN = new PAGN();
					lPAGN.ID_RGD = this.IDPAGINA_UID;

					if (lPAGN.Read(out theErrorMessage) == false) {
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				if (lPAGN != null) {
					DataTable lDT = new DataTable();

					if (lPAGN.GetListaSezioniTemplateDesktop(out lDT, out theErrorMessage) == false) {
						throw new ErrorMessageException(theErrorMessage);
					}

					foreach (DataRow lRow in lDT.Rows) {
						string lId = lRow["ID_______RGD"].ToString();
						string lValue = lRow["NOME"].ToString();

						theListaSezioniTemplate.Add(new KeyValuePair<object, string>(lId, lValue));
					}
				}

				return true;
			}
			catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				theListaSezioniTemplate = null;
				theDefaultValue = null;
				return false;
			}
		}

		/// <summary>
		/// The first entry is blank, and GetHTML treats an empty tag as no wrapper at all. Every
		/// key equals its label.
		/// </summary>
		public bool UIGetListaTAG(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTAG, out object theDefaultValue, out ErrorMessage theErrorMessage) {
			try {

				theErrorMessage = null;
				theDefaultValue = null;
				theListaTAG = new List<KeyValuePair<object, string>>();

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
			catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				theListaTAG = null;
				theDefaultValue = null;
				return false;
			}
		}
		#endregion
	}
}
