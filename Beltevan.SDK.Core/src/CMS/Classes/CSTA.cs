/*
 * Models a static content record that belongs either to a page (PAGN) or to a section (SEZN),
 * never to both, and renders it as HTML. The create hook fills the page or section id from the
 * owning entity and rejects records that end up with both. The delete hook removes the RUCS rows
 * that point at the record before the base delete runs. CopiaContenutoStatico clones a record and
 * its RUCS rows under a new page or section inside the caller's transaction. The two UI list
 * methods supply choices for the template section and wrapper tag fields. Every method reports
 * failure as false plus an ErrorMessage instead of letting exceptions escape.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Beltevan.SDK.Core.Modules.CMS.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using System.IO;
using Beltevan.SDK.Core.Modules.PRI.Classes;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
    /// <summary>Beltevan - Classe CMS_CSTA - CSTA - Contenuto Statico
    /// </summary>
    [TableBinding("MDL_CMS_CSTA", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CMS-CSTA")]

    public class CSTA:BoundEntity
    {
		/// <summary>Id Pagina</summary>
        [FieldBinding("IDPAGINA_UID", null, false, false, "Id Pagina")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(PAGN))]
        [PartNumber("QN1366UD")]
        public string IDPAGINA_UID;
        
		/// <summary>Id Sezione</summary>
        [FieldBinding("IDSEZION_UID", null, false, false, "Id Sezione")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(SEZN))]
        [PartNumber("QN0366UD")]
        public string IDSEZION_UID;
        
		/// <summary>Id Sezione del Template della Pagina</summary>
        [FieldBinding("IDPAGSEZ_UID", null, true, true, "Id Sezione del Template della Pagina")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(SEZN))]
        [PartNumber("WN3366UD")]
        public string IDPAGSEZ_UID;
        
		/// <summary>Nome</summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("PN8366UD")]
        public string NOME_TXG;
        
		/// <summary>Html utente non autorizzato</summary>
        [FieldBinding("HTMAUTOR_TXX", null, true, true, "Html utente non autorizzato")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("EN5376DD")]
        public string HTMAUTOR_TXX;
        
		/// <summary>Posizione</summary>
        [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("PN9366UD")]
        public long POSIZION_ING;
        
		/// <summary>Html utente non autenticato</summary>
        [FieldBinding("HTMAUTEN_TXX", null, true, true, "Html utente non autenticato")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("EN4376DD")]
        public string HTMAUTEN_TXX;
        
		/// <summary>Prefisso HTML</summary>
        [FieldBinding("HTMLPREF_TXX", null, true, true, "Prefisso HTML")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("GN3376ED")]
        public string HTMLPREF_TXX;
        
		/// <summary>Testo HTML</summary>
        [FieldBinding("HTML_____TXX", null, true, true, "Testo HTML")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("PN5366UD")]
        public string HTML_TXX;
        
		/// <summary>Id HTML</summary>
        [FieldBinding("IDHTML___TXG", null, true, true, "Id HTML")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("PN7366UD")]
        public string IDHTML_TXG;
        
		/// <summary>Tag HTML</summary>
        [FieldBinding("HTMLTAG__TXC", null, true, true, "Tag HTML")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("NN4376BD")]
        public string HTMLTAG_TXC;
        
		/// <summary>Testo CSS</summary>
        [FieldBinding("CSS______TXX", null, true, true, "Testo CSS")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("PN4366UD")]
        public string CSS_TXX;
        
		/// <summary>Suffisso HTML</summary>
        [FieldBinding("HTMLSUFF_TXX", null, true, true, "Suffisso HTML")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("GN4376ED")]
        public string HTMLSUFF_TXX;
        
		/// <summary>Classe HTML</summary>
        [FieldBinding("CLASHTML_TXG", null, true, true, "Classe HTML")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("PN3366UD")]
        public string CLASHTML_TXG;
        

        /// <summary>
        /// Derives the page/section link from OwnerEntity before the base create runs, so the
        /// caller's values for these two ids are overwritten whenever the owner is a SEZN or a
        /// PAGN.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // With a section owner the record is tied to that section and any page id the
                // caller set is dropped.
                if (OwnerEntity is SEZN)
                {
                    IDSEZION_UID = ((SEZN)OwnerEntity).ID_RGD;
                    IDPAGINA_UID = null;

                    // A template-section reference only makes sense for page content, so a
                    // section-owned record carrying one is refused before anything is written.
                    if (IDPAGSEZ_UID != null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile un riferimento ad una Sezione del Template della Pagina quando il Contenuto Statico viene creato da una Sezione specifica.");
                        return false;
                    }
                }
                else if (OwnerEntity is PAGN)
                {
                    // With a page owner the section id is cleared, which keeps the page/section
                    // exclusivity for page-created content.
                    IDSEZION_UID = null;
                    IDPAGINA_UID = ((PAGN)OwnerEntity).ID_RGD;
                }

                // Reached with the caller's own ids when the owner is neither a SEZN nor a PAGN
                // (or is null), so this check is what enforces exclusivity in that case.
                if (IDSEZION_UID != null && IDPAGINA_UID != null)
                {
                    theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare un Contenuto Statico agganciato ad una Pagina e contemporaneamente ad una Sezione.");
                    return false;
                }

                // The base create runs only after every check above has passed, so a rejected
                // record never reaches the base logic.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // Any exception, including ones from the base create, is turned into an
                // ErrorMessage and reported as a plain false.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Clears the RUCS rows linked through IDCONSTA_UID before the base delete, so no RUCS row
        /// is left pointing at a deleted record.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                RUCS aRUCS = new RUCS();
                // The delete runs in the same transaction as the parent delete, so both commit or
                // fail together under the caller's control.
                if (!aRUCS.Delete(theSqlTransaction, new ParentReference(this, nameof(RUCS.IDCONSTA_UID)), out theErrorMessage))
                {
                    // Throwing routes the failure into the shared catch, which rebuilds
                    // theErrorMessage from the exception and returns false without calling the
                    // base delete.
                    throw new ErrorMessageException(theErrorMessage);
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
        /// Restituisce html del Contenuto Statico per visualizzarlo nella pagina
        /// </summary>
        public bool GetHTML(SortedList theMacros, out string theHtml, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Builds the markup by appending, in a fixed order: optional style block, optional
                // opening tag, prefix, indented body, suffix, optional closing tag and a final
                // blank line.
                theHtml = "";

                if (CSS_TXX != null && CSS_TXX != "")
                {
                    theHtml += "<style>";
                    theHtml += Environment.NewLine;
                    // Splitting on the characters CR and LF with RemoveEmptyEntries drops blank
                    // lines and handles both line-ending styles: "a{\r\n}\r\n{}b" gives the lines
                    // "a{", "}", "{}b", each written with two leading spaces.
                    foreach (string aLinea in CSS_TXX.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    {
                        theHtml += "  " + aLinea;
                        theHtml += Environment.NewLine;
                    }
                    theHtml += "</style>";
                    theHtml += Environment.NewLine;
                }

                // A null or empty tag (the blank entry in UIGetListaTAG) emits no wrapper at all.
                if (HTMLTAG_TXC != null && HTMLTAG_TXC != "")
                {
                    // The id and class attributes are added only inside a wrapper tag, so
                    // IDHTML_TXG and CLASHTML_TXG have no effect when HTMLTAG_TXC is empty.
                    theHtml += "<" + HTMLTAG_TXC;
                    if (IDHTML_TXG != null && IDHTML_TXG != "")
                    {
                        theHtml += " id=\"" + IDHTML_TXG + "\"";
                    }
                    if (CLASHTML_TXG != null && CLASHTML_TXG != "")
                    {
                        theHtml += " class=\"" + CLASHTML_TXG + "\"";
                    }
                    theHtml += ">";
                }
                // This newline is written whether or not a tag was opened, so output without a
                // wrapper still starts the content on a fresh line.
                theHtml += Environment.NewLine;


                // Only null is skipped here, unlike the CSS and body checks, so an empty prefix is
                // still passed to MACR.SostituisciMacro and followed by a newline.
                if (HTMLPREF_TXX != null)
                {
                    theHtml += MACR.SostituisciMacro(HTMLPREF_TXX, theMacros) + Environment.NewLine;
                }

                if (HTML_TXX != null && HTML_TXX != "")
                {
                    // Substitution happens before the split, so lines coming from macro values are
                    // indented too, and blank lines they produce are dropped.
                    foreach (string aLinea in MACR.SostituisciMacro(HTML_TXX, theMacros).Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    {
                        theHtml += "  " + aLinea;
                        theHtml += Environment.NewLine;
                    }
                }

                if (HTMLSUFF_TXX != null)
                {
                    theHtml += MACR.SostituisciMacro(HTMLSUFF_TXX, theMacros) + Environment.NewLine;
                }

                // The closing tag repeats the same empty check as the opening one, so tags are
                // always emitted as a matching pair.
                if (HTMLTAG_TXC != null && HTMLTAG_TXC != "")
                {
                    theHtml += "</" + HTMLTAG_TXC + ">";
                    theHtml += Environment.NewLine;
                }
                theHtml += Environment.NewLine;

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                // On failure theHtml is null rather than the partial string built so far.
                theHtml = null;
                return false;
            }
        }

        public bool CopiaContenutoStatico(SqlTransaction theSqlTransaction, string theIdPagina, string theIdSezione, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Passing both ids is refused; passing neither is allowed and yields a copy with
                // no page and no section id.
                if (theIdPagina != null && theIdSezione != null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile copiare un Contenuto Statico da una Pagina ad una Sezione e viceversa.");
                    return false;
                }

                PAGN aPAGN = null;
                SEZN aSEZN = null;

                // At most one branch can run because the both-set case has already returned.
                if (theIdPagina != null)
                {
                    aPAGN = new PAGN();
                    aPAGN.ID_RGD = theIdPagina;
                    // Reading the target inside the caller's transaction confirms it exists, so a
                    // bad id fails before any row is created.
                    if(!aPAGN.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else if (theIdSezione != null)
                {
                    aSEZN = new SEZN();
                    aSEZN.ID_RGD = theIdSezione;
                    if (!aSEZN.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                CSTA aCSTANew = new CSTA();
                // A null key asks Create for a new record instead of overwriting the source.
                aCSTANew.ID_RGD = null;
                aCSTANew.IDPAGSEZ_UID = IDPAGSEZ_UID;
                if (aPAGN != null)
                {
                    aCSTANew.IDPAGINA_UID = aPAGN.ID_RGD;
                    aCSTANew.IDSEZION_UID = null;
                }
                else if (aSEZN != null)
                {
                    aCSTANew.IDPAGINA_UID = null;
                    aCSTANew.IDSEZION_UID = aSEZN.ID_RGD;
                }
                // The name gets a fixed prefix: a source named "Home" becomes "Copia di Home", and
                // a null name becomes "Copia di ".
                aCSTANew.NOME_TXG = "Copia di " + NOME_TXG;
                aCSTANew.CLASHTML_TXG = CLASHTML_TXG;
                aCSTANew.CSS_TXX = CSS_TXX;
                aCSTANew.HTML_TXX = HTML_TXX;
                aCSTANew.IDHTML_TXG = IDHTML_TXG;
                aCSTANew.POSIZION_ING = POSIZION_ING;
                aCSTANew.HTMLTAG_TXC = HTMLTAG_TXC;
                aCSTANew.HTMAUTEN_TXX = HTMAUTEN_TXX;
                aCSTANew.HTMAUTOR_TXX = HTMAUTOR_TXX;
                aCSTANew.HTMLPREF_TXX = HTMLPREF_TXX;
                aCSTANew.HTMLSUFF_TXX = HTMLSUFF_TXX;

                // Anything other than Success aborts the copy; the RUCS rows are only duplicated
                // once the new record exists.
                if (aCSTANew.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) 
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                DataTable aDataTableRUCS = new DataTable();
                RUCS aRUCS = new RUCS();

                // Reads the source's RUCS rows, using this instance as parent, into a table inside
                // the same transaction.
                if (!aRUCS.Read(new ParentReference(this, nameof(RUCS.IDCONSTA_UID)),
                     aDataTableRUCS, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach(DataRow aRow in aDataTableRUCS.Rows)
                {
                    aRUCS = new RUCS();
                    // Loading each row into a RUCS instance gives typed access to IDRUOLO_UID, the
                    // only value carried over.
                    aRUCS.LoadFromDataRow(aRow);

                    RUCS aRUCSNew = new RUCS();
                    aRUCSNew.ID_RGD = null;
					// Uses the key left on aCSTANew by the Create above, so each duplicated row
					// points at the copy rather than the source.
					aRUCSNew.IDCONSTA_UID = aCSTANew.ID_RGD;
                    aRUCSNew.IDRUOLO_UID = aRUCS.IDRUOLO_UID;
					
					if(aRUCSNew.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

                // Nothing is committed or rolled back here; on failure the caller must roll back
                // its transaction to discard a partly made copy.
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        public bool UIGetListaSezioniTemplate(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaSezioniTemplate, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                // No default is proposed, so the UI starts with no template section selected.
                theErrorMessage = null;
                theDefaultValue = null;

                theListaSezioniTemplate = new List<KeyValuePair<object, string>>();

                PAGN aPAGN = null;

                // An owning page gives the starting point for a record that is still being
                // created.
                if (OwnerEntity != null && OwnerEntity is PAGN)
                {
                    aPAGN = (PAGN)OwnerEntity;
                }

                // A stored page id takes precedence over the owner and is read fresh from the
                // database, outside any transaction.
                if (IDPAGINA_UID != null)
                {
                    aPAGN = new PAGN();
                    aPAGN.ID_RGD = IDPAGINA_UID;
                    if (!aPAGN.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // With no page from either source the list stays empty and the method still
                // returns true.
                if (aPAGN != null)
                {
                    DataTable aDataTable = new DataTable();
                    if (!aPAGN.GetListaSezioniTemplateDesktop(out aDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    foreach (DataRow aDataRow in aDataTable.Rows)
                    {
                        // The table from GetListaSezioniTemplateDesktop must expose ID_______RGD
                        // and NOME columns; each section id becomes the stored value and NOME the
                        // label shown.
                        string aIdSezione = aDataRow["ID_______RGD"].ToString();
                        string aDescrizione = aDataRow["NOME"].ToString();

                        theListaSezioniTemplate.Add(new KeyValuePair<object, string>(
                            aIdSezione,
                            aDescrizione
                        ));
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaSezioniTemplate = null;
                theDefaultValue = null;

                return false;
            }
        }

        public bool UIGetListaTAG(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTAG, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaTAG = new List<KeyValuePair<object, string>>();
                // The blank first entry lets the user pick no wrapper; GetHTML then emits neither
                // an opening nor a closing tag.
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
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaTAG = null;
                theDefaultValue = null;

                return false;
            }
        }

    }
}
