/*
 * Represents one section of a template-based page as a database-bound entity, and renders it as
 * HTML and CSS. On create or update, a zero position is replaced by the template's last section
 * position plus a step of 10 raised to the template level. After every create, update or delete,
 * the template's average section position is recomputed from all of its sections. Deleting a
 * section first deletes its level-1 menus and its CDMS, CSTA, CEXT and CAPP children. CopiaSezione
 * copies a section and its children under another template. GetHTML wraps the section's own markup
 * around child fragments that GetChildHTML sorts by position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CMS;
using Beltevan.SDK.Core.Modules.CMS.Queries;
namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	/// <summary>
	/// The table binding and model number attributes tie this entity to its table; all persistence
	/// comes from BoundEntity, and the overrides below hook into its create, update and delete
	/// flow.
	/// </summary>
	[TableBinding("MDL_CMS_SEZN", false, true, false), ModelNumber("MSTMDL-PRJ-ERP-CMS-SEZN")]
	public class SEZN : BoundEntity
	{
		#region Binding
		/// <summary>
		/// The parent template key. It is used to read the TEMP row for position and CSS, and it
		/// scopes the sibling sections that feed the average position.
		/// </summary>
		[FieldBinding("IDTEMPL__UID", null, false, false, "Id Template"), FieldRuleString("UID", true, null),
		 ParentBinding(typeof(Classes.TEMP)),
		 PartNumber("DN0366JD")]
		public string IDTEMPL_UID;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG", true, null),
		 PartNumber("CN6366JD")]
        public string NOME_TXG;

		[FieldBinding("CLASHTML_TXG", null, true, true, "Classe HTML"), FieldRuleString("TXG", false, null),
		 PartNumber("ON4366JD")]
		public string CLASHTML_TXG;

		[FieldBinding("HTMLPREF_TXX", null, true, true, "Prefisso HTML"), FieldRuleString("TXX", false, null),
		 PartNumber("LN4376ED")]
		public string HTMLPREF_TXX;

		/// <summary>
		/// Orders the section among its siblings. Zero means "not yet placed", and the
		/// before-create and before-update hooks then replace it with a computed value.
		/// </summary>
		[FieldBinding("POSIZION_ING", null, true, true, "Posizione"), FieldRuleNumeric("ING", 0),
		 PartNumber("CN9366JD")]
        public Int64 POSIZION_ING;

		[FieldBinding("CSS______TXX", null, true, true, "Testo CSS"), FieldRuleString("TXX", false, null),
		 PartNumber("CN7366JD")]
		public string CSS_TXX;

		[FieldBinding("IDHTML___TXG", null, true, true, "Id HTML"), FieldRuleString("TXG", false, null),
		 PartNumber("ON3366JD")]
		public string IDHTML_TXG;

		/// <summary>
		/// The binding gives a GETDATE() default for this column. CopiaSezione clears it so that
		/// the copy gets its own creation date.
		/// </summary>
		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record"), FieldRuleDate("DTR", true, 0),
		 PartNumber("CN5366JD")]
		public DateTime? REGDATA_DTR;

		/// <summary>
		/// The wrapper element name written by GetHTML. UIGetListaTAG supplies the choices offered
		/// for it, including the empty one.
		/// </summary>
		[FieldBinding("HTMLTAG__TXC", null, true, true, "Tag HTML"), FieldRuleString(0, 50, null, false, null),
		 PartNumber("NN6376BD")]
        public string HTMLTAG_TXC;

		[FieldBinding("HTMLSUFF_TXX", null, true, true, "Suffisso HTML"), FieldRuleString("TXX", false, null),
		 PartNumber("LN5376ED")]
		public string HTMLSUFF_TXX;

		[FieldBinding("HTML_____TXX", null, true, true, "Testo HTML"), FieldRuleString("TXX", false, null),
		 PartNumber("CN8366JD")]
		public string HTML_TXX;
		#endregion Binding

		#region OnEvent
		/// <summary>
		/// Runs before the insert, so a computed position is stored with the row. Any failure
		/// becomes an ErrorMessage and a false return, which stops the create.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Only an unset position is computed. An explicit non-zero value, such as one
				// copied by CopiaSezione, is kept as it is.
				if(POSIZION_ING == 0)
				{
					TEMP templ = new TEMP();
					templ.ID_RGD = IDTEMPL_UID;
					if(!templ.Read(out theErrorMessage)) throw(new ErrorMessageException(theErrorMessage));

					// Calcolo la posizione Nuova
					DataTable dt = null;					
					// The query receives the template id and must return at least one row with an
					// UltimaPosizione column. If there is no row, or the value is not numeric, an
					// exception is raised and caught below.
					GETSEZIONIULTPOS qry = new GETSEZIONIULTPOS()
					{
						INPUT_ID_TEMPLATE = { Value = this.IDTEMPL_UID }
					};

					if (!SqlServerDriver.ReadCustomTable(qry, theSqlTransaction, out dt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					int Posizione = Convert.ToInt32(dt.Rows[0]["UltimaPosizione"].ToString());

					// The step depends on the template level. For example, with a last position of
					// 300 and LIVELLO_ING 2, the step is 10^2 = 100 and the new position is 400.
					int PosToAdd = Convert.ToInt32(Math.Pow(10.0, templ.LIVELLO_ING));

					POSIZION_ING = Posizione + PosToAdd;
				}
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);

			}
			catch(Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		/// <summary>
		/// Recomputes the template average once the new row exists, so that the new position
		/// counts. It returns true directly and does not call the base hook.
		/// </summary>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				if(!AggiornaPosizioneMediaTemplate(this.IDTEMPL_UID, theSqlTransaction, out theErrorMessage))
					throw(new ErrorMessageException(theErrorMessage));

				return true;

			}
			catch(Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		/// <summary>
		/// The same position computation as in OnBeforeCreate. Setting the position back to zero on
		/// an update moves the section after the current last one.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				if(this.POSIZION_ING == 0)
				{
					TEMP templ = new TEMP();
					templ.ID_RGD = IDTEMPL_UID;
					if(!templ.Read(out theErrorMessage)) throw(new ErrorMessageException(theErrorMessage));

					// Calcolo la posizione Nuova
					DataTable dt = null;					
					GETSEZIONIULTPOS qry = new GETSEZIONIULTPOS()
					{
						INPUT_ID_TEMPLATE = { Value = this.IDTEMPL_UID }
					};

					if (!SqlServerDriver.ReadCustomTable(qry, theSqlTransaction, out dt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					int Posizione = Convert.ToInt32(dt.Rows[0]["UltimaPosizione"].ToString());
					
					int PosToAdd = Convert.ToInt32(Math.Pow(10.0, templ.LIVELLO_ING));

					this.POSIZION_ING = Posizione + PosToAdd;
				}
				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		/// <summary>
		/// Refreshes the template average after the stored position may have changed.
		/// </summary>
		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				if(!AggiornaPosizioneMediaTemplate(this.IDTEMPL_UID, theSqlTransaction, out theErrorMessage))
					throw(new ErrorMessageException(theErrorMessage));

				return true;

			}
			catch(Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		/// <summary>
		/// Removes dependent rows before the section itself, inside the same transaction, so that
		/// no child keeps pointing at a deleted section.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				MENU oMenu = new MENU();
				DataTable tabMENU = new DataTable();
				// Menus are read first and deleted one at a time, and only the level-1 ones,
				// rather than deleted in bulk like the other child types.
				if(!oMenu.Read(new BoundEntity.ParentReference(this, "IDSEZION_UID"), tabMENU, theSqlTransaction, out theErrorMessage)) throw(new ErrorMessageException(theErrorMessage));
				foreach(DataRow row in tabMENU.Rows)
				{
					oMenu = new MENU();
					oMenu.LoadFromDataRow(row);
					if (oMenu.LIVELLO_ING == 1)
                    {
						if (!oMenu.Delete(theSqlTransaction, null, out theErrorMessage)) throw (new ErrorMessageException(theErrorMessage));
					}
				}

				// These four child types are deleted in bulk through the parent reference on
				// IDSEZION_UID.
				CDMS oCDMS = new CDMS();
				if(!oCDMS.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDSEZION_UID"), out theErrorMessage)) throw(new ErrorMessageException(theErrorMessage));

				CSTA oCSTA = new CSTA();
				if(!oCSTA.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDSEZION_UID"), out theErrorMessage)) throw(new ErrorMessageException(theErrorMessage));

				CEXT oCEXT = new CEXT();
				if(!oCEXT.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDSEZION_UID"), out theErrorMessage)) throw(new ErrorMessageException(theErrorMessage));

				CAPP oCAPP = new CAPP();
				if(!oCAPP.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDSEZION_UID"), out theErrorMessage)) throw(new ErrorMessageException(theErrorMessage));

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch(Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		/// <summary>
		/// Runs after the row is gone, so the recomputed average no longer includes this section.
		/// </summary>
		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				if(!AggiornaPosizioneMediaTemplate(this.IDTEMPL_UID, theSqlTransaction, out theErrorMessage))
					throw(new ErrorMessageException(theErrorMessage));

				return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}
		#endregion OnEvent

		#region public method
		/// <summary>
		/// Duplicates this section under theIdTemplate, which may be another template, and then
		/// copies each child type so that it points at the new section's id.
		/// </summary>
		public bool CopiaSezione(SqlTransaction theSqlTransaction, string theIdTemplate, out ErrorMessage theErrorMessage)
        {
			try
			{
				SEZN oSezioneNuova = new SEZN();
				oSezioneNuova.ID_RGD = null;
				oSezioneNuova.IDTEMPL_UID = theIdTemplate;
				oSezioneNuova.REGDATA_DTR = null;
				// The copy gets a "Copia di " prefix on its name so that it can be told apart from
				// the source.
				oSezioneNuova.NOME_TXG = "Copia di " + this.NOME_TXG;
				oSezioneNuova.CSS_TXX = this.CSS_TXX;
				oSezioneNuova.HTML_TXX = this.HTML_TXX;
				// Copying a non-zero position skips the automatic placement in OnBeforeCreate. A
				// source position of 0 would instead place the copy after the last section of the
				// target template.
				oSezioneNuova.POSIZION_ING = this.POSIZION_ING;
				oSezioneNuova.IDHTML_TXG = this.IDHTML_TXG;
				oSezioneNuova.CLASHTML_TXG = this.CLASHTML_TXG;
				oSezioneNuova.HTMLTAG_TXC = this.HTMLTAG_TXC;
				oSezioneNuova.HTMLPREF_TXX = this.HTMLPREF_TXX;
				oSezioneNuova.HTMLSUFF_TXX = this.HTMLSUFF_TXX;

				// The children below are linked through oSezioneNuova.ID_RGD, so they rely on
				// Create having set that id.
				if (oSezioneNuova.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
					throw new ErrorMessageException(theErrorMessage);

				//CSTA
				DataTable tabCSTA = new DataTable();
				CSTA CSTATemp = new CSTA();
				// The children are read through this source section, and each one is then copied
				// with the new section id as its parent.
				if (!CSTATemp.Read(new BoundEntity.ParentReference(this, "IDSEZION_UID"), tabCSTA, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				foreach (DataRow row in tabCSTA.Rows)
                {
					CSTA oCSTAElemento = new CSTA();
					oCSTAElemento.LoadFromDataRow(row);
					if (!oCSTAElemento.CopiaContenutoStatico(theSqlTransaction, null, oSezioneNuova.ID_RGD, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}


				//CDMS
				DataTable tabCDMS = new DataTable();
				CDMS CDMSTemp = new CDMS();
				if (!CDMSTemp.Read(new BoundEntity.ParentReference(this, "IDSEZION_UID"), tabCDMS, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				foreach (DataRow row in tabCDMS.Rows)
                {
					CDMS oCDMSElemento = new CDMS();
					oCDMSElemento.LoadFromDataRow(row);
					if (!oCDMSElemento.CopiaContenutoDocumentale(theSqlTransaction, null, oSezioneNuova.ID_RGD, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

				//CEXT
				DataTable tabCEXT = new DataTable();
				CEXT CEXTTemp = new CEXT();
				if (!CEXTTemp.Read(new BoundEntity.ParentReference(this, "IDSEZION_UID"), tabCEXT, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				foreach (DataRow row in tabCEXT.Rows)
                {
					CEXT oCEXTElemento = new CEXT();
					oCEXTElemento.LoadFromDataRow(row);
					if (!oCEXTElemento.CopiaContenutoEsterno(theSqlTransaction, null, oSezioneNuova.ID_RGD, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

				//CAPP
				DataTable tabCAPP = new DataTable();
				CAPP CAPPTemp = new CAPP();
				if (!CAPPTemp.Read(new BoundEntity.ParentReference(this, "IDSEZION_UID"), tabCAPP, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				foreach (DataRow row in tabCAPP.Rows)
				{
					CAPP oCAPPElemento = new CAPP();
					oCAPPElemento.LoadFromDataRow(row);
					if (!oCAPPElemento.CopiaContenutoApplicazione(theSqlTransaction, null, oSezioneNuova.ID_RGD, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

				//MENU
				DataTable tabMENU = new DataTable();
				MENU MenuTemp = new MENU();
				if (!MenuTemp.Read(new BoundEntity.ParentReference(this, "IDSEZION_UID"), tabMENU, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				foreach (DataRow row in tabMENU.Rows)
				{
					MenuTemp = new MENU();
					MenuTemp.LoadFromDataRow(row);
					// Each menu is passed its own IDMENU_UID as the parent menu. All menus are
					// read, but only level 1 ones are copied here; deeper levels come with them.
					if (MenuTemp.LIVELLO_ING == 1 && !MenuTemp.CopiaMenu(theSqlTransaction, oSezioneNuova.ID_RGD, MenuTemp.IDMENU_UID, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
                }


				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}
        #endregion public method

        #region private method
        /// <summary>
        /// Sets the template's POSMEDIA_ING to the integer mean of the positions of all its
        /// sections. For example, positions 100, 200 and 400 give 700 / 3 = 233.
        /// </summary>
        private bool AggiornaPosizioneMediaTemplate(string theIdTemplate, SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				//Aggiorno valore su Media Template - POSMEDIA_ING
				TEMP oTemplate = new TEMP();
				oTemplate.ID_RGD = theIdTemplate;
				if (!oTemplate.Read(theSqlTransaction, out theErrorMessage)) throw (new ErrorMessageException(theErrorMessage));

				//Calcolo nuovo Valore Media
				SEZN oSezione = new SEZN();
				DataTable tabSEZN = new DataTable();
				// Reads every section whose IDTEMPL__UID matches the template, inside the caller's
				// transaction, so rows just written in that transaction are included.
				if (!oSezione.Read(new BoundEntity.ParentReference(oTemplate, "IDTEMPL__UID"), tabSEZN, theSqlTransaction, out theErrorMessage)) throw (new ErrorMessageException(theErrorMessage));
				int somma = 0;
				foreach (DataRow row in tabSEZN.Rows)
				{
					oSezione = new SEZN();
					oSezione.LoadFromDataRow(row);
					somma += Convert.ToInt32(oSezione.POSIZION_ING);
				}
				// A template with no sections gets 0, which avoids dividing by zero. The division
				// is an integer division and discards the remainder.
				oTemplate.POSMEDIA_ING = tabSEZN.Rows.Count == 0 ? 0 : somma / tabSEZN.Rows.Count;

				//Aggiorno
				if (oTemplate.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw (new ErrorMessageException(theErrorMessage));

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		/// <summary>
		/// Assembles the section markup in this order: style block, opening tag, prefix,
		/// macro-expanded body, child fragments, suffix, closing tag.
		/// </summary>
		public bool GetHTML(SortedList theMacros, out string theDivSEZN, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDivSEZN = "";

				// Each CSS line is indented by two spaces. Splitting on both '\r' and '\n' with
				// RemoveEmptyEntries also drops blank lines.
				if (CSS_TXX != null && CSS_TXX != "")
				{
					theDivSEZN += "<style>";
					theDivSEZN += Environment.NewLine;
					foreach (string istruzione in CSS_TXX.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
					{
						theDivSEZN += "  " + istruzione;
						theDivSEZN += Environment.NewLine;
					}
					theDivSEZN += "</style>";
					theDivSEZN += Environment.NewLine;
				}

				// A null or empty tag means no wrapper element.
				if (!string.IsNullOrEmpty(HTMLTAG_TXC))
				{
					// The id and class values are inserted as they are stored, and each attribute
					// is added only when its value is non-empty.
					theDivSEZN += "<" + HTMLTAG_TXC;
					if (IDHTML_TXG != null && IDHTML_TXG != "")
						theDivSEZN += " id=\"" + IDHTML_TXG + "\"";
					if (CLASHTML_TXG != null && CLASHTML_TXG != "")
						theDivSEZN += " class=\"" + CLASHTML_TXG + "\"";
					theDivSEZN += ">";
					theDivSEZN += Environment.NewLine;
				}

				// The prefix is written whenever it is not null, so an empty prefix still adds a
				// line break. This differs from the body, which is skipped when empty.
				if (HTMLPREF_TXX != null)
				{
					theDivSEZN += HTMLPREF_TXX + Environment.NewLine;
				}

				if (HTML_TXX != null && HTML_TXX != "")
				{
					// Macros in theMacros are substituted before the body is split into lines and
					// indented.
					foreach (string istruzione in MACR.SostituisciMacro(HTML_TXX, theMacros).Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
					{
						theDivSEZN += "  " + istruzione;
						theDivSEZN += Environment.NewLine;
					}
				}

				string HtmlFigli = null;
				// A failure while building the children aborts the whole section render.
				if (!GetChildHTML(theMacros, out HtmlFigli, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				theDivSEZN += HtmlFigli;

				if (HTMLSUFF_TXX != null)
				{
					theDivSEZN += HTMLSUFF_TXX + Environment.NewLine;
				}

				// No newline follows the closing tag.
				if (!string.IsNullOrEmpty(HTMLTAG_TXC))
				{
					theDivSEZN += "</" + HTMLTAG_TXC + ">";
				}

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				theDivSEZN = null;
				return false;
			}
		}

		/// <summary>
		/// Collects the HTML of level-1 menus, CDMS items and CSTA items into one list ordered by
		/// position, and inserts a page-content marker into it. CEXT and CAPP children do not
		/// contribute here.
		/// </summary>
		public bool GetChildHTML(SortedList theMacros, out string theHtml, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theHtml = "";

				String HTML;

				SortedList lst = new SortedList();

				//MENU
				MENU oMENU = new MENU();
				DataTable tabMENU = new DataTable();
				// These reads take no transaction argument, unlike the reads in the hooks above.
				if (!oMENU.Read(new BoundEntity.ParentReference(this, "IDSEZION_UID"), tabMENU, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				if (tabMENU.Rows.Count > 0)
				{
					// The rows are pre-sorted by POSIZION_ING, but the final order comes from the
					// keys of the SortedList.
					foreach (DataRow rowMENU in tabMENU.Select("", "POSIZION_ING"))
					{
						oMENU = new MENU();
						oMENU.LoadFromDataRow(rowMENU);
						if (oMENU.LIVELLO_ING == 1)
						{
							string strHtml = null;
							if (!oMENU.GetHTML(out strHtml, out theErrorMessage))
								throw new ErrorMessageException(theErrorMessage);

							HTML = "";
							foreach (string istruzione in strHtml.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
							{
								HTML += "  " + istruzione;
								HTML += Environment.NewLine;
							}

							long posizione = oMENU.POSIZION_ING;
							// The key is the position zero-padded to ten digits, so string order
							// matches numeric order. For example, 500 becomes "0000000500" and
							// sorts before 1500, "0000001500". Appending the id keeps items with
							// the same position distinct, since SortedList.Add throws on a
							// duplicate key.
							lst.Add(posizione.ToString("0000000000") + oMENU.ID_RGD, HTML);
						}
					}
				}

				//CDMS
				CDMS oCDMS = new CDMS();
				DataTable tabCDMS = new DataTable();
				if (!oCDMS.Read(new BoundEntity.ParentReference(this, "IDSEZION_UID"), tabCDMS, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				foreach (DataRow row in tabCDMS.Rows)
				{
					oCDMS.LoadFromDataRow(row);
					string strHtml = null;
					// Each CDMS item is rendered in its "list" view with an empty parameter list
					// and the shared macros.
					if (!oCDMS.GetHTMLForView("list", new SortedList(), null, 1, theMacros, out strHtml, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					HTML = "";
					foreach (string istruzione in strHtml.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
					{
						HTML += "  " + istruzione;
						HTML += Environment.NewLine;
					}

					long posizione = oCDMS.POSIZION_ING;
					lst.Add(posizione.ToString("0000000000") + oCDMS.ID_RGD, HTML);
				}

				//CSTA
				CSTA oCSTA = new CSTA();
				DataTable tabCSTA = new DataTable();
				if (!oCSTA.Read(new BoundEntity.ParentReference(this, "IDSEZION_UID"), tabCSTA, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				foreach (DataRow row in tabCSTA.Rows)
				{
					oCSTA = new CSTA();
					oCSTA.LoadFromDataRow(row);
					string strHtml = null;
					if (!oCSTA.GetHTML(theMacros, out strHtml, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					HTML = "";
					foreach (string istruzione in strHtml.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
					{
						HTML += "  " + istruzione;
						HTML += Environment.NewLine;
					}

					long posizione = oCSTA.POSIZION_ING;
					lst.Add(posizione.ToString("0000000000") + oCSTA.ID_RGD, HTML);
				}

				bool FattoBodyPagina = false;

				// The first ten characters of each key are parsed back into a position to decide
				// where the marker goes.
				for (int i = 0; i < lst.Count; i++)
				{
					int pos = Int32.Parse(lst.GetKey(i).ToString().Substring(0, 10));
					// The marker goes before the first item whose position is above 1000. For
					// example, with positions 200, 800 and 1500, it lands between 800 and 1500.
					if (!FattoBodyPagina && (pos > 1000))
					{
						theHtml += "<!--[TELNEREX_CNT_PAGINA_" + this.ID_RGD.ToUpper() + "]-->";
						FattoBodyPagina = true;
					}
					theHtml += lst.GetByIndex(i).ToString();
				}

				// If no item is above 1000, including when there are no items, the marker is
				// appended at the end.
				if (!FattoBodyPagina) theHtml += "<!--[TELNEREX_CNT_PAGINA_" + this.ID_RGD.ToUpper() + "]-->";

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				theHtml = null;
				return false;
			}
		}

		/// <summary>
		/// Returns the template's head, title, description, keywords and macros unchanged, and adds
		/// this section's own style block after the template CSS.
		/// </summary>
		public bool GetCSSTotale(out string theCSS, out string theHead, out string theTitle, out string theDescription, out string theKeywords, out SortedList theMacros, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theCSS = "";
				theHead = "";
				theTitle = "";
				theDescription = "";
				theKeywords = "";
				theMacros = null;

				TEMP oTemplate = new TEMP() { ID_RGD = this.IDTEMPL_UID };
				if (!oTemplate.Read(out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Every output, theMacros included, is filled by the template first. This method
				// then only appends to theCSS.
				if (!oTemplate.GetCSSTotale(out theCSS, out theHead, out theTitle, out theDescription, out theKeywords, out theMacros, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// The same indentation and blank-line removal as the style block in GetHTML.
				if (CSS_TXX != null && CSS_TXX != "")
				{
					theCSS += "<style>";
					theCSS += Environment.NewLine;
					foreach (string istruzione in CSS_TXX.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
					{
						theCSS += "  " + istruzione;
						theCSS += Environment.NewLine;
					}
					theCSS += "</style>";
					theCSS += Environment.NewLine;
				}

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				theCSS = null;
				theHead = null;
				theTitle = null;
				theDescription = null;
				theKeywords = null;
				theMacros = null;
				return false;
			}
		}
		#endregion private method

		#region UIGetListaTAG
		/// <summary>
		/// Supplies the fixed choices for HTMLTAG_TXC, with no default value. Each entry uses the
		/// tag as both key and label.
		/// </summary>
		public bool UIGetListaTAG(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTAG, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theDefaultValue = null;

				theListaTAG = new List<KeyValuePair<object, string>>();
				// The empty entry lets the user choose no wrapper element, which GetHTML then
				// omits.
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
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				theListaTAG = null;
				theDefaultValue = null;
				return false;
			}
		}
		#endregion UIGetListaTAG
	}
}
