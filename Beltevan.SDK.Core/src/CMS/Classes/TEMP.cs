/*
 * Maps one record of table MDL_CMS_TEMP, and these records form a tree of page templates. Each
 * template belongs to a site and may point to a parent template of the same type. Before the base
 * save runs, the save hooks derive the site, nesting level and position from the parent. Deletion
 * first removes the sections, child templates and styles that reference the record. CopiaTemplate
 * duplicates a template and its whole subtree into a site, while GetHTML and GetCSSTotale walk the
 * parent chain recursively to merge styles, head data, macros, roles and sections with this
 * template's own values. Every method here reports failure by returning false with an ErrorMessage
 * built from the caught exception, instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CMS.Queries;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
    /// <summary>
    /// Binds the class to table MDL_CMS_TEMP. The column names in the field bindings, such as
    /// IDTEMPL__UID with its double underscore, are the names that the ParentReference queries in
    /// this class pass to find children of a template.
    /// </summary>
    [TableBinding("MDL_CMS_TEMP", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CMS-TEMP")]
    public class TEMP : BoundEntity
    {
        // Id Pagina di Login
        [FieldBinding("IDPAGINA_UID", null, true, true, "Id Pagina di Login")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(PAGN))]
        [PartNumber("WN8376CD")]
        public string IDPAGINA_UID;

        // Id Sito Web
        [FieldBinding("IDSITWEB_UID", null, false, false, "Id Sito Web")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(SITW))]
        [PartNumber("CN1366JD")]
        public string IDSITWEB_UID;

        // Id Pagina Permessi Insufficienti
        [FieldBinding("IDPAGPIN_UID", null, true, true, "Id Pagina Permessi Insufficienti")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(PAGN))]
        [PartNumber("DN7376DD")]
        public string IDPAGPIN_UID;

        // Id Template Padre
        [FieldBinding("IDTEMPL__UID", null, true, false, "Id Template Padre")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(TEMP))]
        [PartNumber("CN2366JD")]
        public string IDTEMPL_UID;

        // Suffisso HTML
        [FieldBinding("HTMLSUFF_TXX", null, true, true, "Suffisso HTML")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("FN5376ED")]
        public string HTMLSUFF_TXX;

        // Posizione testo pagina
        [FieldBinding("POSTXTPA_ING", null, true, true, "Posizione testo pagina")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("DN3366UD")]
        public Int64 POSTXTPA_ING;

        // Data Creazione Record
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true, 0)]
        [PartNumber("BN5366JD")]
        public DateTime? REGDATA_DTR;

        // Prefisso HTML
        [FieldBinding("HTMLPREF_TXX", null, true, true, "Prefisso HTML")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("FN4376ED")]
        public string HTMLPREF_TXX;

        // Posizione Media delle Sezioni
        [FieldBinding("POSMEDIA_ING", null, true, false, "Posizione Media delle Sezioni")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("PN7366JD")]
        public Int64 POSMEDIA_ING;

        // Keywords HTML
        [FieldBinding("HTMLKEY__TXX", null, true, true, "Keywords HTML")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("CN0366JD")]
        public string HTMLKEY_TXX;

        // Tag HTML
        [FieldBinding("HTMLTAG__TXC", null, true, true, "Tag HTML")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("NN0376BD")]
        public string HTMLTAG_TXC;

        // Titolo HTML
        [FieldBinding("HTMLTIT__TXX", null, true, true, "Titolo HTML")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("BN8366JD")]
        public string HTMLTIT_TXX;

        // Nome
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("BN6366JD")]
        public string NOME_TXG;

        // Descrizione HTML
        [FieldBinding("HTMLDESC_TXX", null, true, true, "Descrizione HTML")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("BN9366JD")]
        public string HTMLDESC_TXX;

        // Id HTML Testo pagina
        [FieldBinding("IDHTMLPA_TXG", null, true, true, "Id HTML Testo pagina")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("DN6366UD")]
        public string IDHTMLPA_TXG;

        // Head Html Pagina
        [FieldBinding("HTMLHEAD_TXX", null, true, true, "Head Html Pagina")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("ON5366UD")]
        public string HTMLHEAD_TXX;

        // Testo CSS
        [FieldBinding("CSS______TXX", null, true, true, "Testo CSS")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("BN7366JD")]
        public string CSS_TXX;

        // Classe HTML Testo Pagina
        [FieldBinding("CLASHTMP_TXG", null, true, true, "Classe HTML Testo Pagina")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("DN7366UD")]
        public string CLASHTMP_TXG;

        // MIME Type
        [FieldBinding("MIMETYPE_TXG", null, true, true, "MIME Type")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("YN6376DD")]
        public string MIMETYPE_TXG;

        // Livello
        [FieldBinding("LIVELLO__ING", null, true, false, "Livello")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("KN0366JD")]
        public Int64 LIVELLO_ING;



        /// <summary>
        /// Resolves the id of this template's parent into theIdPadre. When IDTEMPL_UID is set, the
        /// parent row is read first, so a dangling id fails here, and the id returned is the one
        /// held by the read record. Otherwise, an owning entity that is itself a TEMP supplies the
        /// id. With neither, theIdPadre stays null and the method still returns true, which the
        /// callers treat as a root template.
        /// </summary>
        private bool GetIdPadre(SqlTransaction theSqlTransaction, out string theIdPadre, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theIdPadre = null;

                TEMP padre = null;
                if (this.IDTEMPL_UID != null)
                {
                    padre = new TEMP();
                    padre.ID_RGD = this.IDTEMPL_UID;
                    // A failed read is rethrown so that the catch below turns it into a false
                    // result with the error attached; every method in this class uses the same
                    // pattern.
                    if (!padre.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    theIdPadre = padre.ID_RGD;
                }
                else if (OwnerEntity is TEMP)
                    theIdPadre = ((TEMP)OwnerEntity).ID_RGD;

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theIdPadre = null;
                return false;
            }
        }



        /// <summary>
        /// Runs before a new row is inserted. It fills the site, parent id and level from the
        /// parent template and, when no position was given, places the template after its siblings.
        /// It then defers to the base hook, whose result becomes this method's result.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                string idPadre = null;
                if (!GetIdPadre(theSqlTransaction, out idPadre, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The parent is read again here because GetIdPadre only returns its id, while the
                // site and level are also needed below.
                TEMP padre = null;
                if (idPadre != null)
                {
                    padre = new TEMP();
                    padre.ID_RGD = idPadre;
                    if (!padre.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                // A child always takes its parent's site, overwriting any IDSITWEB_UID the caller
                // set, and sits one level deeper: a parent at level 2 gives level 3. A template
                // without a parent is level 1.
                if (padre != null)
                {
                    this.IDSITWEB_UID = padre.IDSITWEB_UID;
                    this.IDTEMPL_UID = padre.ID_RGD;
                    this.LIVELLO_ING = padre.LIVELLO_ING + 1;
                }
                else this.LIVELLO_ING = 1;

                // Zero in POSMEDIA_ING means the position should be assigned automatically; any
                // non-zero value the caller set is kept as it is.
                if (this.POSMEDIA_ING == 0)
                {
                    Int32 posizione = 0;
                    DataTable tabella = null;
                    // With a parent, the last position is looked up among templates of the same
                    // site under that parent; otherwise the site-only query is used. Both read
                    // IDSITWEB_UID, which for a child was copied from the parent just above, so
                    // this order of steps matters.
                    if (padre != null)
                    {
                        if (!SqlServerDriver.ReadCustomTable(new GETTEMPLATEULTPOS2() { INPUT_ID_SITOWEB = { Value = IDSITWEB_UID }, INPUT_ID_TEMPLATE = { Value = padre.ID_RGD } }, theSqlTransaction, out tabella, out theErrorMessage)) 
                            throw new ErrorMessageException(theErrorMessage);
                        // The query must return at least one row whose UltimaPosizione text
                        // converts to Int32; otherwise the exception is caught and the create is
                        // refused.
                        posizione = Convert.ToInt32(tabella.Rows[0]["UltimaPosizione"].ToString());
                    }
                    else
                    {
                        if (!SqlServerDriver.ReadCustomTable(new GETTEMPLATEULTPOS1() { INPUT_ID_SITOWEB = { Value = IDSITWEB_UID } }, theSqlTransaction, out tabella, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        posizione = Convert.ToInt32(tabella.Rows[0]["UltimaPosizione"].ToString());
                    }
                    // Positions grow in steps of 10, which leaves room to insert between siblings:
                    // a last position of 30 gives 40.
                    this.POSMEDIA_ING = posizione + 10;
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }



        /// <summary>
        /// Uses the same parent lookup and position assignment as OnBeforeCreate. On update,
        /// however, the site, parent id and level are left unchanged, so placing a template under
        /// another parent does not recompute its level here.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                string idPadre = null;
                if (!GetIdPadre(theSqlTransaction, out idPadre, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // On update, the parent is read only to choose which of the two position queries
                // runs.
                TEMP padre = null;
                if (idPadre != null)
                {
                    padre = new TEMP();
                    padre.ID_RGD = idPadre;
                    if (!padre.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                // A template whose position was reset to 0 moves to the end of its siblings, with
                // the same step of 10 as on create.
                if (this.POSMEDIA_ING == 0)
                {
                    Int32 posizione = 0;
                    DataTable tabella = null;
                    if (padre != null)
                    {
                        if (!SqlServerDriver.ReadCustomTable(new GETTEMPLATEULTPOS2() { INPUT_ID_SITOWEB = { Value = IDSITWEB_UID }, INPUT_ID_TEMPLATE = { Value = padre.ID_RGD } }, theSqlTransaction, out tabella, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        posizione = Convert.ToInt32(tabella.Rows[0]["UltimaPosizione"].ToString());
                    }
                    else
                    {
                        if (!SqlServerDriver.ReadCustomTable(new GETTEMPLATEULTPOS1() { INPUT_ID_SITOWEB = { Value = IDSITWEB_UID } }, theSqlTransaction, out tabella, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        posizione = Convert.ToInt32(tabella.Rows[0]["UltimaPosizione"].ToString());
                    }
                    this.POSMEDIA_ING = posizione + 10;
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }



        /// <summary>
        /// Before base.OnBeforeDelete is reached, this removes everything whose IDTEMPL__UID column
        /// points at this template: sections, then child templates, then styles. Any failure stops
        /// the sequence and returns false before the base hook runs.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                SEZN sezione = new SEZN();
                if (!sezione.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDTEMPL__UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                TEMP template = new TEMP();
                if (!template.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDTEMPL__UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                STIL stile = new STIL();
                if (!stile.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDTEMPL__UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }



        /// <summary>
        /// Creates a copy of this template inside site theIdSitoWeb, under parent
        /// theIdTemplatePadre or as a root when that is null. It then copies the child templates
        /// recursively under the new record, followed by this template's sections and styles.
        /// Everything runs on theSqlTransaction, and this method does not undo rows it already
        /// created when a later step fails, so the caller's transaction decides their fate.
        /// </summary>
        public bool CopiaTemplate(SqlTransaction theSqlTransaction, string theIdSitoWeb, string theIdTemplatePadre, out ErrorMessage theErrorMessage)
        {
            try
            {
                TEMP padre = null;
                // The parent and the site are read before anything is created, so a missing record
                // fails without leaving a partial copy.
                if (theIdTemplatePadre != null)
                {
                    padre = new TEMP();
                    padre.ID_RGD = theIdTemplatePadre;
                    if (!padre.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                SITW sitoweb = new SITW();
                sitoweb.ID_RGD = theIdSitoWeb;
                if (!sitoweb.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                TEMP template = new TEMP();
                // A null id leaves the new id to Create. The code depends on template.ID_RGD being
                // set after Create, because that id becomes the parent of the copied children,
                // sections and styles.
                template.ID_RGD = null;
                template.IDSITWEB_UID = sitoweb.ID_RGD;
                if (padre != null)
                    template.IDTEMPL_UID = padre.ID_RGD;
                else template.IDTEMPL_UID = null;
                // The level is copied from the source, but the OnBeforeCreate of this class
                // derives it from the parent when it runs. POSMEDIA_ING is copied as is, so a
                // non-zero source position is kept rather than reassigned.
                template.LIVELLO_ING = LIVELLO_ING;
                // REGDATA_DTR is left null; its field binding declares GETDATE() as the default.
                template.REGDATA_DTR = null;
                // The copy is renamed with a fixed prefix, so a template named 'Home' becomes
                // 'Copia di Home'.
                template.NOME_TXG = "Copia di " + this.NOME_TXG;
                template.CSS_TXX = this.CSS_TXX;
                template.HTMLTIT_TXX = this.HTMLTIT_TXX;
                template.HTMLDESC_TXX = this.HTMLDESC_TXX;
                template.HTMLKEY_TXX = this.HTMLKEY_TXX;
                template.POSMEDIA_ING = this.POSMEDIA_ING;
                template.POSTXTPA_ING = this.POSTXTPA_ING;
                template.IDHTMLPA_TXG = this.IDHTMLPA_TXG;
                template.CLASHTMP_TXG = this.CLASHTMP_TXG;
                template.HTMLHEAD_TXX = this.HTMLHEAD_TXX;
                template.HTMLTAG_TXC = this.HTMLTAG_TXC;
                
                template.IDPAGINA_UID = this.IDPAGINA_UID;
                template.IDPAGPIN_UID = this.IDPAGPIN_UID;
                
                template.MIMETYPE_TXG = this.MIMETYPE_TXG;
                template.HTMLPREF_TXX = this.HTMLPREF_TXX;
                template.HTMLSUFF_TXX = this.HTMLSUFF_TXX;
                // Any result other than CreateResult.Success counts as failure.
                if (template.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                DataTable tabTemplate = new DataTable();
                TEMP temp = new TEMP();
                // Children are found through IDTEMPL__UID pointing at the source template, not at
                // the new copy. Each child is copied under the new template into the same target
                // site, so the recursion depth follows the depth of the source subtree.
                if (!temp.Read(new BoundEntity.ParentReference(this, "IDTEMPL__UID"), tabTemplate, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow riga in tabTemplate.Rows)
                {
                    temp = new TEMP();
                    temp.LoadFromDataRow(riga);
                    if (temp.IDTEMPL_UID != null)
                    {
                        if (!temp.CopiaTemplate(theSqlTransaction, sitoweb.ID_RGD, template.ID_RGD, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }
                    else
                    {
                        if (!temp.CopiaTemplate(theSqlTransaction, sitoweb.ID_RGD, null, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }
                DataTable tabSezioni = new DataTable();
                SEZN sezine = new SEZN();
                // Sections and styles of the source are copied after the child templates and
                // attached to the new template id.
                if (!sezine.Read(new BoundEntity.ParentReference(this, "IDTEMPL__UID"), tabSezioni, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow riga in tabSezioni.Rows)
                {
                    sezine = new SEZN();
                    sezine.LoadFromDataRow(riga);
                    if (!sezine.CopiaSezione(theSqlTransaction, template.ID_RGD, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                DataTable tabStili = new DataTable();
                STIL stil = new STIL();
                if (!stil.Read(new BoundEntity.ParentReference(this, "IDTEMPL__UID"), tabStili, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow riga in tabStili.Rows)
                {
                    stil = new STIL();
                    stil.LoadFromDataRow(riga);
                    if (!stil.CopiaStileTemplate(theSqlTransaction, true, template.ID_RGD, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }



        /// <summary>
        /// Builds the rendered frame of a page that uses this template. theDivTEMP gets the style
        /// blocks of the parent chain and of this template, then every section of this template and
        /// its ancestors in position order, with the text block spliced in. The other outputs carry
        /// the head, title, description and keywords, the comma-separated roles, the login and
        /// access-denied page URLs, and the macro table handed to each section. The reads here take
        /// no transaction argument, and on failure every output is null.
        /// </summary>
        public bool GetHTML(out string theDivTEMP, out string theHead, out string theTitle, out string theDescription, out string theKeywords, out string theRoles, out string theLoginUrl, out string theAccessDeniedUrl, out SortedList theMacros, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // Nulls become empty strings so that the ancestor merge can test for "" to find
                // values that are still unset.
                theDivTEMP = "";
                theHead = HTMLHEAD_TXX != null ? HTMLHEAD_TXX : "";
                theTitle = HTMLTIT_TXX != null ? HTMLTIT_TXX : "";
                theDescription = HTMLDESC_TXX != null ? HTMLDESC_TXX : "";
                theKeywords = HTMLKEY_TXX != null ? HTMLKEY_TXX : "";
                theRoles = "";
                theAccessDeniedUrl = "";
                theLoginUrl = "";

                theMacros = new SortedList();

                // The template's own login and access-denied pages come first; the page's
                // GetFullPath supplies each URL.
                if (IDPAGINA_UID != null)
                {
                    PAGN pagina = new PAGN();
                    pagina.ID_RGD = IDPAGINA_UID;
                    if (!pagina.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    theLoginUrl = pagina.GetFullPath();
                }
                if (IDPAGPIN_UID != null)
                {
                    PAGN pagina = new PAGN();
                    pagina.ID_RGD = IDPAGPIN_UID;
                    if (!pagina.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    theAccessDeniedUrl = pagina.GetFullPath();
                }

                // The site's default login page (IDPAGLOG_UID) and access-denied page
                // (IDPAGACC_UID) only fill what the template left empty. Because this runs before
                // the parent chain is walked, an ancestor's login page is used only when neither
                // this template nor the site names one.
                if (theLoginUrl == "" || theAccessDeniedUrl == "")
                {
                    SITW sitoweb = new SITW();
                    sitoweb.ID_RGD = IDSITWEB_UID;
                    if (!sitoweb.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (theLoginUrl == "" && sitoweb.IDPAGLOG_UID != null)
                    {
                        PAGN pagina = new PAGN();
                        pagina.ID_RGD = sitoweb.IDPAGLOG_UID;
                        if (!pagina.Read(out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        theLoginUrl = pagina.GetFullPath();
                    }
                    if (theAccessDeniedUrl == "" && sitoweb.IDPAGACC_UID != null)
                    {
                        PAGN pagina = new PAGN();
                        pagina.ID_RGD = sitoweb.IDPAGACC_UID;
                        if (!pagina.Read(out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        theAccessDeniedUrl = pagina.GetFullPath();
                    }
                }

                MACR macro = new MACR();
                DataTable tabMacros = new DataTable();
                // This template's macros are keyed by code. SortedList.Add throws on a repeated
                // code within this template, which ends in a false result.
                if (!macro.Read(new BoundEntity.ParentReference(this, "IDTEMPL__UID"), tabMacros, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow riga in tabMacros.Rows)
                {
                    macro = new MACR();
                    macro.LoadFromDataRow(riga);
                    theMacros.Add(macro.CODICE_TXG, macro.TESTO_TXX);
                } 

                // Ancestors are merged after this template's macros are loaded, so an ancestor
                // macro with the same code is skipped and the nearest definition wins. theDivTEMP
                // is still empty here, so it receives only the ancestor style blocks, root first,
                // and this template's own block is appended afterwards.
                if (IDTEMPL_UID != null)
                {
                    if (!GetHTMLCSSeHeadPadre(ref theDivTEMP, ref theHead, ref theTitle, ref theDescription, ref theKeywords, ref theRoles, ref theLoginUrl, ref theAccessDeniedUrl, ref theMacros, IDTEMPL_UID, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                RUTE ruolo = new RUTE();
                DataTable tabRuoli = new DataTable();
                if (!ruolo.Read(new BoundEntity.ParentReference(this, "IDTEMPL__UID"), tabRuoli, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow riga in tabRuoli.Rows)
                {
                    // Role ids are lowercased and joined with commas. A role is skipped when its
                    // text already occurs anywhere in the string, so ids 'r1' then 'r1' give 'r1'.
                    // Ancestor roles were already added by the merge above.
                    if (theRoles.IndexOf(riga["IDRUOLO__UID"].ToString().ToLower()) < 0)
                        theRoles += (theRoles != "" ? "," : "") + riga["IDRUOLO__UID"].ToString().ToLower();
                }

                // Each non-empty line of CSS_TXX is indented by two spaces inside a style element.
                // Splitting on both CR and LF with RemoveEmptyEntries drops blank lines, so
                // 'a{}\r\n\r\nb{}' yields two lines.
                if (CSS_TXX != null && CSS_TXX != "")
                {
                    theDivTEMP += "<style>";
                    theDivTEMP += Environment.NewLine;
                    foreach (String riga in CSS_TXX.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    {
                        theDivTEMP += "  " + riga + Environment.NewLine;
                    }
                    theDivTEMP += "</style>";
                    theDivTEMP += Environment.NewLine;
                }

                // Sections are keyed by their position, so the SortedList keeps them in ascending
                // order across this template and all its ancestors. Two sections with the same
                // position, even from different templates, make Add throw and the method return
                // false.
                SortedList tabellaPagine = new SortedList();

                SEZN sezione = new SEZN();
                DataTable tabSezioni = new DataTable();
                if (!sezione.Read(new BoundEntity.ParentReference(this, "IDTEMPL__UID"), tabSezioni, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                if (tabSezioni.Rows.Count > 0)
                {
                    foreach (DataRow riga in tabSezioni.Rows)
                    {
                        sezione = new SEZN();
                        sezione.LoadFromDataRow(riga);
                        String outtext = null;
                        // Each section renders itself with the merged macro table, so it also sees
                        // macros defined only on ancestors.
                        if (!sezione.GetHTML(theMacros, out outtext, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        string pagina = "";
                        pagina += outtext;
                        pagina += Environment.NewLine;
                        tabellaPagine.Add(sezione.POSIZION_ING, pagina);
                    }
                }

                // Ancestor sections go into the same list and interleave with this template's
                // sections by position.
                if (IDTEMPL_UID != null)
                {
                    if (!GetHTMLSezioni(tabellaPagine, IDTEMPL_UID, theMacros, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                // Builds the text block. It holds an optional wrapper element named by HTMLTAG_TXC
                // with ID and class attributes, then the prefix, a marker comment carrying this
                // template's id in upper case, the suffix and the closing tag. With tag 'div', id
                // 'txt' and no class, the block starts with '<div ID="txt" >'.
                String textoSolidale = "";
                if (!string.IsNullOrEmpty(HTMLTAG_TXC))
                {
                    textoSolidale += "<" + HTMLTAG_TXC;
                    if (IDHTMLPA_TXG != null && IDHTMLPA_TXG != "")
                        textoSolidale += " ID=\"" + IDHTMLPA_TXG + "\" ";
                    if (CLASHTMP_TXG != null && CLASHTMP_TXG != "")
                        textoSolidale += " class=\"" + CLASHTMP_TXG + "\" ";
                    textoSolidale += ">";
                    textoSolidale += Environment.NewLine;
                }
                if (HTMLPREF_TXX != null)
                    textoSolidale += HTMLPREF_TXX + Environment.NewLine;

                // ID_RGD must be set, since ToUpper is called on it. The marker ends without a
                // line break, so a suffix follows on the same line.
                textoSolidale += "<!--[TELNEREX_TXT_PAGINA_" + this.ID_RGD.ToUpper() + "]-->";

                if (HTMLSUFF_TXX != null)
                    textoSolidale += HTMLSUFF_TXX + Environment.NewLine;
                if (!string.IsNullOrEmpty(HTMLTAG_TXC))
                {
                    textoSolidale += Environment.NewLine;
                    textoSolidale += "</" + HTMLTAG_TXC + ">";
                    textoSolidale += Environment.NewLine;
                }
                string paginaHTML = "";
                for (int i = 0; i < tabellaPagine.Count; i++)
                {
                    // Sections are emitted in ascending position order, and the text block is
                    // spliced in before the first section whose position is strictly greater than
                    // POSTXTPA_ING, while the previous position is not greater. Example:
                    // sections at 10, 20, 30 with POSTXTPA_ING = 15 or 10 gives 10, text, 20, 30.
                    // Zero never matches here.
                    long posizionePrecedente = i == 0 ? 0 : (long)tabellaPagine.GetKey(i - 1);

                    if (this.POSTXTPA_ING > 0 && this.POSTXTPA_ING >= posizionePrecedente && this.POSTXTPA_ING < (long)tabellaPagine.GetKey(i))
                    {
                        paginaHTML += textoSolidale;
                        textoSolidale = "";
                    }

                    // Every section is emitted exactly once, whether or not the text block lands
                    // before it.
                    paginaHTML += tabellaPagine.GetByIndex(i).ToString();
                }
                // The sections follow the style blocks already held in theDivTEMP.
                theDivTEMP += paginaHTML;
                // If the text block was not placed between sections (no sections, POSTXTPA_ING
                // zero or negative, or not below the last one), it is appended after all
                // sections.
                if (textoSolidale != "")
                    theDivTEMP += textoSolidale;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theDivTEMP = null;
                theHead = null;
                theTitle = null;
                theDescription = null;
                theKeywords = null;
                theRoles = null;
                theLoginUrl = null;
                theAccessDeniedUrl = null;
                theMacros = null;
                return false;
            }
        }


        /// <summary>
        /// Merges one ancestor, theIdTemplate, into the values built so far, then recurses to that
        /// ancestor's own parent until a template without a parent is reached. Style blocks,
        /// keywords and head text of older templates end up in front. Title, description, login URL
        /// and macros are taken from an ancestor only while still unset, so nearer templates win,
        /// and roles are unioned. A null theIdTemplate does nothing and returns true.
        /// </summary>
        private bool GetHTMLCSSeHeadPadre(ref string theCSS, ref string theHead, ref string theTitle, ref string theDescription, ref string theKeywords, ref string theRoles, ref string theLoginUrl, ref string theAccessDeniedUrl, ref SortedList theMacros, string theIdTemplate, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                if (theIdTemplate != null)
                {
                    TEMP template = new TEMP();
                    template.ID_RGD = theIdTemplate;
                    if (!template.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    string divCSS = "";
                    if (template.CSS_TXX != null && template.CSS_TXX != "")
                    {
                        divCSS += "<style>";
                        divCSS += Environment.NewLine;
                        foreach (String riga in template.CSS_TXX.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                        {
                            divCSS += "  " + riga + Environment.NewLine;
                        }
                        divCSS += "</style>";
                        divCSS += Environment.NewLine;
                        // Prepending at each level gives root-first order: for a child with parent
                        // P and grandparent G, the result is G's block, then P's block, then
                        // whatever the caller had.
                        theCSS = divCSS + theCSS;
                    }

                    if (theTitle == "" && template.HTMLTIT_TXX != null)
                        theTitle = template.HTMLTIT_TXX;
                    if (theDescription == "" && template.HTMLDESC_TXX != null)
                        theDescription = template.HTMLDESC_TXX;
                    // Keywords are prefixed, so ancestor 'a,b' and current 'c' give 'a,b,c'. Head
                    // text is prefixed the same way, with a line break as the separator.
                    if (template.HTMLKEY_TXX != null)
                        theKeywords = template.HTMLKEY_TXX + (theKeywords != "" ? "," + theKeywords : "");
                    if (template.HTMLHEAD_TXX != null)
                        theHead = template.HTMLHEAD_TXX + (theHead != "" ? Environment.NewLine + theHead : "");

                    RUTE ruolo = new RUTE();
                    DataTable tabRuoli = new DataTable();
                    if (!ruolo.Read(new BoundEntity.ParentReference(template, "IDTEMPL__UID"), tabRuoli, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    foreach (DataRow riga in tabRuoli.Rows)
                    {
                        if (theRoles.IndexOf(riga["IDRUOLO__UID"].ToString().ToLower()) < 0)
                            theRoles += (theRoles != "" ? "," : "") + riga["IDRUOLO__UID"].ToString().ToLower();
                    }

                    MACR macro = new MACR();
                    DataTable tabMacros = new DataTable();
                    if (!macro.Read(new BoundEntity.ParentReference(template, "IDTEMPL__UID"), tabMacros, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    foreach (DataRow riga in tabMacros.Rows)
                    {
                        macro = new MACR();
                        macro.LoadFromDataRow(riga);
                        if (!theMacros.Contains(macro.CODICE_TXG))
                            theMacros.Add(macro.CODICE_TXG, macro.TESTO_TXX);
                    }

                    if (theLoginUrl == "" && template.IDPAGINA_UID != null)
                    {
                        PAGN pagina = new PAGN();
                        pagina.ID_RGD = template.IDPAGINA_UID;
                        if (!pagina.Read(out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        // Unlike GetHTML, this URL is built from the page's path and name: path
                        // '/' and name 'login' give '/login', while path '/area' gives
                        // '/area/login'. theAccessDeniedUrl is passed along the chain but is never
                        // filled from an ancestor.
                        theLoginUrl = pagina.PERCORSO_TXX + (pagina.PERCORSO_TXX != "/" ? "/" : "") + pagina.NOME_TXG;
                    }

                    if (template.IDTEMPL_UID != null)
                    {
                        if (!GetHTMLCSSeHeadPadre(ref theCSS, ref theHead, ref theTitle, ref theDescription, ref theKeywords, ref theRoles, ref theLoginUrl, ref theAccessDeniedUrl, ref theMacros, template.IDTEMPL_UID, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }



        /// <summary>
        /// Adds every section of template theIdTemplate and of each of its ancestors, rendered with
        /// theMacros, to theSortedList keyed by position. The caller's list is filled in place, and
        /// a position already present makes Add throw, which ends the walk with false.
        /// </summary>
        private bool GetHTMLSezioni(SortedList theSortedList, string theIdTemplate, SortedList theMacros, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                if (theIdTemplate != null)
                {
                    TEMP template = new TEMP();
                    template.ID_RGD = theIdTemplate;
                    // The ancestor record is read so that its own parent id is known for the next
                    // step up.
                    if (!template.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    SEZN sezione = new SEZN();
                    DataTable tabSezioni = new DataTable();
                    if (!sezione.Read(new BoundEntity.ParentReference(template, "IDTEMPL__UID"), tabSezioni, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (tabSezioni.Rows.Count > 0)
                    {
                        foreach (DataRow riga in tabSezioni.Rows)
                        {
                            sezione = new SEZN();
                            sezione.LoadFromDataRow(riga);
                            String outtext = null;
                            if (!sezione.GetHTML(theMacros, out outtext, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                            string pagina = "";
                            pagina += outtext;
                            pagina += Environment.NewLine;
                            theSortedList.Add(sezione.POSIZION_ING, pagina);
                        }
                    }

                    if (template.IDTEMPL_UID != null)
                    {
                        if (!GetHTMLSezioni(theSortedList, template.IDTEMPL_UID, theMacros, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }


        /// <summary>
        /// Returns only the style and head parts of the template chain, without sections or roles:
        /// the ancestor style blocks root first, then this template's block, plus head, title,
        /// description, keywords and the merged macro table. Unlike GetHTML, the template's own
        /// values are not turned into empty strings. Because the merge fills only values equal to
        /// "", a null title or description is never filled from an ancestor.
        /// </summary>
        public bool GetCSSTotale(out string theCSS, out string theHead, out string theTitle, out string theDescription, out string theKeywords, out SortedList theMacros, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theCSS = "";
                theHead = HTMLHEAD_TXX;
                theTitle = HTMLTIT_TXX;
                theDescription = HTMLDESC_TXX;
                theKeywords = HTMLKEY_TXX;

                theMacros = new SortedList();

                MACR macro = new MACR();
                DataTable tabMacros = new DataTable();
                if (!macro.Read(new BoundEntity.ParentReference(this, "IDTEMPL__UID"), tabMacros, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow riga in tabMacros.Rows)
                {
                    macro = new MACR();
                    macro.LoadFromDataRow(riga);
                    theMacros.Add(macro.CODICE_TXG, macro.TESTO_TXX);
                }

                if (IDTEMPL_UID != null)
                {
                    // Roles and URLs are gathered only because the shared merge needs them, and
                    // are then dropped. login starts as null, so the ancestor login lookup never
                    // fires.
                    string ruoli = "";
                    string login = null;
                    string accesso = null;
                    if (!GetHTMLCSSeHeadPadre(ref theCSS, ref theHead, ref theTitle, ref theDescription, ref theKeywords, ref ruoli, ref login, ref accesso, ref theMacros, IDTEMPL_UID, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                // This template's CSS goes after the ancestors' blocks, so its rules come last in
                // the output.
                if (CSS_TXX != null && CSS_TXX != "")
                {
                    theCSS += "<style>";
                    theCSS += Environment.NewLine;
                    foreach (String riga in CSS_TXX.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    {
                        theCSS += "  " + riga + Environment.NewLine;
                    }
                    theCSS += "</style>";
                    theCSS += Environment.NewLine;
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theCSS = null;
                theHead = null;
                theTitle = null;
                theDescription = null;
                theKeywords = null;
                theMacros = null;
                return false;
            }
        }



        /// <summary>
        /// Supplies the fixed choice list for the wrapper tag HTMLTAG_TXC. Each HTML sectioning
        /// element is listed with the tag as both value and label, in alphabetical order, and no
        /// default is proposed.
        /// </summary>
        public bool UIGetListaTAG(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTAG, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTAG = new List<KeyValuePair<object, string>>();

                // The empty entry lets the user leave the wrapper tag unset. A null HTMLTAG_TXC
                // or empty HTMLTAG_TXC emits no wrapper element in GetHTML.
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
