/*
 * Stores one web page as a bound entity: each annotated field maps to a column of the page table,
 * and the overridden hooks check the path, keep the mobile template and the mobile page exclusive,
 * and detach or delete dependent rows before the page row goes. InjectHTML and GetHTML build the
 * page body from the page CSS, an optional wrapping tag, the page HTML, one placeholder per CSTA,
 * CDMS, CEXT and CAPP row, and an optional iframe. Both fill only the CSTA and CEXT placeholders
 * themselves. GetContenutiDinamici and SetContenutiDinamici return the CDMS HTML keyed by record
 * id, so the caller can resolve the tokens that remain. CopiaPagina clones the page and its
 * dependent rows inside the caller's transaction, and GetRolesString merges linked roles with the
 * roles returned by the page's own SQL. The UI methods find the site through the page's template,
 * or through ourIdSito when no template is set, and list the choices for the edit form.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CMS.Queries;
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
    /// <summary>
    /// Web page record. It holds the path, name, desktop template, an optional mobile template or
    /// mobile page, HTML and CSS, external-content iframe settings, and an optional SQL query that
    /// adds roles.
    /// </summary>
    [TableBinding( "MDL_CMS_PAGN", false, true, false )]
    [ModelNumber( "MSTMDL-PRJ-ERP-CMS-PAGN" )]
    public class PAGN : BoundEntity
    {
        /// <summary>
        /// Desktop template of the page; the second argument of its string rule is true, the same
        /// as for NOME_TXG and PERCORSO_TXX. InjectHTML builds the text marker it replaces from
        /// this id, GetCSSTotale reads this template's head data, and the UI lists reach the site
        /// through it.
        /// </summary>
        [FieldBinding( "IDTEMPL__UID", null, true, true, "Id Template" )]
        [ParentBinding( typeof( TEMP ) )]
        [FieldRuleString( "UID", true, null )]
        [PartNumber( "EN0366JD" )]
        public string IDTEMPL_UID;

        /// <summary>
        /// Mobile alternative given as another page, since the parent binding points back to PAGN
        /// itself. OnBeforeCreate and OnBeforeUpdate reject a record that also holds IDTEMPMB_UID,
        /// and UIGetListaPagineMobile supplies its choices.
        /// </summary>
        [FieldBinding( "IDPAGNMB_UID", null, true, true, "Id Pagina per Mobile" )]
        [ParentBinding( typeof( PAGN ) )]
        [FieldRuleString( "UID", false, null )]
        [PartNumber( "QN4376DD" )]
        public string IDPAGNMB_UID;

        /// <summary>
        /// Mobile alternative given as a template. When it is set, InjectHTML writes the same body
        /// into this template's text marker as well as the desktop one.
        /// </summary>
        [FieldBinding( "IDTEMPMB_UID", null, true, true, "Id Template per Mobile" )]
        [ParentBinding( typeof( TEMP ) )]
        [FieldRuleString( "UID", false, null )]
        [PartNumber( "EN7376DD" )]
        public string IDTEMPMB_UID;

        /// <summary>
        /// Page HTML body text. InjectHTML runs it through MACR.SostituisciMacro before writing it,
        /// while GetHTML writes it unchanged; both indent each non-blank line by two spaces.
        /// </summary>
        [FieldBinding( "HTML_____TXX", null, true, true, "Testo HTML" )]
        [FieldRuleString( "TXX", false, null )]
        [PartNumber( "EN2366JD" )]
        public string HTML_TXX;

        /// <summary>
        /// Unlike the other bindings, this one carries the SQL expression GETDATE() as its second
        /// argument and false in the two flags after it. CopiaPagina sets it to null on the new
        /// record.
        /// </summary>
        [FieldBinding( "REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record" )]
        [FieldRuleDate( "DTR", true, 0L )]
        [PartNumber( "DN6356WD" )]
        public DateTime? REGDATA_DTR;

        /// <summary>
        /// Required page name, joined after the path by GetSummary and GetFullPath. CopiaPagina
        /// prefixes it on the copy, so "Home" becomes "Copia di Home".
        /// </summary>
        [FieldBinding( "NOME_____TXG", null, true, true, "Nome" )]
        [FieldRuleString( "TXG", true, null )]
        [PartNumber( "EN1366JD" )]
        public string NOME_TXG;

        /// <summary>
        /// Required page path, checked by OnAfterValidate to start with '/' and to contain no
        /// backslash. CopiaPagina takes it from its parameter instead of copying it.
        /// </summary>
        [FieldBinding( "PERCORSO_TXX", null, true, true, "Percorso Pagina" )]
        [FieldRuleString( "TXX", true, null )]
        [PartNumber( "DN7356WD" )]
        public string PERCORSO_TXX;

        /// <summary>
        /// Class attribute of the external-content iframe. It is written only when it is neither
        /// null nor empty, and only when CEURL_TXG is set.
        /// </summary>
        [FieldBinding( "CECLHTML_TXG", null, true, true, "Classe Html Contenuto Esterno" )]
        [FieldRuleString( "TXG", false, null )]
        [PartNumber( "ON9366UD" )]
        public string CECLHTML_TXG;

        /// <summary>
        /// Name of the element that wraps the page body; UIGetListaTAG supplies the choices. Its
        /// rule takes the numbers 0 and 50 instead of a type code, and a null or empty value means
        /// no wrapper is written.
        /// </summary>
        [FieldBinding( "HTMLTAG__TXC", null, true, true, "Tag HTML" )]
        [FieldRuleString( 0, 50, null, false, null )]
        [PartNumber( "MN9376BD" )]
        public string HTMLTAG_TXC;

        /// <summary>
        /// Keywords text for the page. CopiaPagina copies it, and GetCSSTotale leaves it out of the
        /// keywords it returns.
        /// </summary>
        [FieldBinding( "HTMLKEY__TXX", null, true, true, "Keywords HTML" )]
        [FieldRuleString( "TXX", false, null )]
        [PartNumber( "EN1356WD" )]
        public string HTMLKEY_TXX;

        /// <summary>
        /// Id attribute of the wrapping element, written only when HTMLTAG_TXC is set. Only null is
        /// tested, so an empty value still produces id="".
        /// </summary>
        [FieldBinding( "IDHTML___TXG", null, true, true, "Id HTML" )]
        [FieldRuleString( "TXG", false, null )]
        [PartNumber( "DN4366UD" )]
        public string IDHTML_TXG;

        /// <summary>
        /// Id attribute of the external-content iframe, written as ID= only when it is neither null
        /// nor empty.
        /// </summary>
        [FieldBinding( "CEIDHTML_TXG", null, true, true, "Id Html Contenuto Esterno" )]
        [FieldRuleString( "TXG", false, null )]
        [PartNumber( "ON8366UD" )]
        public string CEIDHTML_TXG;

        /// <summary>
        /// Head HTML text of the page, copied by CopiaPagina. GetCSSTotale returns the template's
        /// head instead of this value.
        /// </summary>
        [FieldBinding( "HEADHTML_TXX", null, true, true, "Head Html Pagina" )]
        [FieldRuleString( "TXX", false, null )]
        [PartNumber( "ON6366UD" )]
        public string HEADHTML_TXX;

        /// <summary>
        /// Title text of the page, copied by CopiaPagina. GetCSSTotale returns the template's title
        /// instead of this value.
        /// </summary>
        [FieldBinding( "HTMLTIT__TXX", null, true, true, "Titolo HTML" )]
        [FieldRuleString( "TXX", false, null )]
        [PartNumber( "DN9356WD" )]
        public string HTMLTIT_TXX;

        /// <summary>
        /// Source of the external-content iframe. Only null suppresses the iframe, so an empty
        /// string still emits one whose src is just the fixed query-string suffix.
        /// </summary>
        [FieldBinding( "CEURL____TXG", null, true, true, "URL Contenuto Esterno" )]
        [FieldRuleString( "TXG", false, null )]
        [PartNumber( "PN0366UD" )]
        public string CEURL_TXG;

        /// <summary>
        /// Page-level CSS. InjectHTML and GetHTML put it at the top of the body, and GetCSSTotale
        /// appends it to the template CSS; in each case it is emitted as an indented style block
        /// with blank lines dropped.
        /// </summary>
        [FieldBinding( "CSS______TXX", null, true, true, "Testo CSS" )]
        [FieldRuleString( "TXX", false, null )]
        [PartNumber( "EN3366JD" )]
        public string CSS_TXX;

        /// <summary>
        /// Class attribute of the wrapping element. As with IDHTML_TXG, only null is tested, and
        /// the attribute is written only when HTMLTAG_TXC is set.
        /// </summary>
        [FieldBinding( "CLASHTML_TXG", null, true, true, "Classe HTML" )]
        [FieldRuleString( "TXG", false, null )]
        [PartNumber( "DN5366UD" )]
        public string CLASHTML_TXG;

        /// <summary>
        /// Online flag of the page, copied by CopiaPagina.
        /// </summary>
        [FieldBinding( "ONLINE___SNG", null, true, true, "Pagina Online" )]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber( "UN2366UD" )]
        public bool ONLINE_SNG;

        /// <summary>
        /// Numeric field whose binding label gives a TTL in seconds. Its numeric rule takes 0d, and
        /// CopiaPagina does not copy it.
        /// </summary>
        [FieldBinding( "TTL______ING", null, true, true, "TTL in secondi" )]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber( "XN0376BD" )]
        public long TTL_ING;

        [FieldBinding( "SQLRUOLI_TXX", null, true, true, "Regola SQL per selezione ruoli" )]
        [FieldRuleString( "TXX", false, null )]
        [PartNumber( "FN6376HD" )]
        public string SQLRUOLI_TXX;

        /// <summary>
        /// Description text of the page, copied by CopiaPagina. GetCSSTotale returns the template's
        /// description instead of this value.
        /// </summary>
        [FieldBinding( "HTMLDESC_TXX", null, true, true, "Descrizione HTML" )]
        [FieldRuleString( "TXX", false, null )]
        [PartNumber( "EN0356WD" )]
        public string HTMLDESC_TXX;

        /// <summary>
        /// Boolean flag whose binding label refers to users with a login. CopiaPagina does not copy
        /// it.
        /// </summary>
        [FieldBinding( "EVERYONE_SNG", null, true, true, "Utenti con Login" )]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber( "FN5376HD" )]
        public bool EVERYONE_SNG;

        /// <summary>
        /// Site id used by the UI list methods when no template is set yet, so the lists can still
        /// be filled for a page that has not been created.
        /// </summary>
        public string ourIdSito = null;

        /// <summary>
        /// The summary is the path and name joined with a single slash. For example, "/news" and
        /// "a" give "/news/a", and "/" and "a" give "/a".
        /// </summary>
        public override bool GetSummary( SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage )
        {
            // The whole body is one string concatenation. A null path concatenates as empty and
            // fails the "/" comparison, so a null path with name "a" gives "/a".
            try
            {
                theSummaryText=PERCORSO_TXX+(PERCORSO_TXX!="/"?"/":"")+NOME_TXG;
                theErrorMessage=null;
                return true;
            }
            catch ( Exception theException )
            {
                // Any exception is turned into an ErrorMessage and a false result with a null
                // summary, the same convention every method in this class follows.
                theErrorMessage=new ErrorMessage( theException );
                theSummaryText=null;
                return false;
            }
        }

        /// <summary>
        /// Only a non-empty path is checked: it must start with '/' and must contain no backslash.
        /// A null or empty path passes here and is left to the required-field rule.
        /// </summary>
        protected override bool OnAfterValidate( SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage )
        {
            try {

                // The non-empty test also guards Substring(0,1) below, which would throw on an
                // empty string.
                if (this.PERCORSO_TXX!=null && this.PERCORSO_TXX != "") {
                    if (this.PERCORSO_TXX.Substring(0,1)!="/") {
                        theErrorMessage=new ErrorMessage("Attenzione! Il Percorso della Pagina deve iniziare con il carattere '/' .");
                        return false;
                    }
                    // The loop scans every character and only sets the flag, so the result matches
                    // a plain contains-check. For example, "/a\b" is rejected and "/a/b" passes.
                    bool myTrovato = false;
                    for (int i=0; i<this.PERCORSO_TXX.Length; i++) {
                        if (this.PERCORSO_TXX.Substring(i,1)=="\\") myTrovato=true;
                    }
                    if (myTrovato) {
                        theErrorMessage=new ErrorMessage("Attenzione! Non è possibile usare il carattere '\\' nel Percorso della Pagina.");
                        return false;
                    }
                }

                // Base validation is reached only after both path checks pass, so a bad path
                // reports this method's message rather than any base rule.
                return base.OnAfterValidate(theSqlTransaction, out theErrorMessage);

            }
            catch ( Exception theException )
            {
                theErrorMessage=new ErrorMessage( theException );
                return false;
            }
        }

        /// <summary>
        /// A false result carries the message back out of the hook, and base.OnBeforeCreate runs
        /// only when the mobile check passes.
        /// </summary>
        protected override bool OnBeforeCreate( SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage )
        {
            try
            {

                // The mobile side takes either a template or a page, never both. The same check
                // runs again on update.
                if (this.IDTEMPMB_UID!=null && this.IDPAGNMB_UID!=null) {
                    // Only null is tested, so two empty strings count as both being set and are
                    // rejected.
                    theErrorMessage=new ErrorMessage("Attenzione! Non è possibile selezionare per la parte 'Mobile' sia un Template che una Pagina.");
                    return false;
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch ( Exception theException )
            {
                theErrorMessage=new ErrorMessage( theException );
                return false;
            }
        }

        /// <summary>
        /// Applies the same exclusivity rule as OnBeforeCreate, so an update cannot leave a page
        /// with both a mobile template and a mobile page.
        /// </summary>
        protected override bool OnBeforeUpdate( SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage )
        {
            try
            {

                // As on create, only null means "not set", so an empty string in either field
                // counts as a value.
                if (this.IDTEMPMB_UID!=null && this.IDPAGNMB_UID!=null) {
                    theErrorMessage=new ErrorMessage("Attenzione! Non è possibile selezionare per la parte 'Mobile' sia un Template che una Pagina.");
                    return false;
                }

                // The base update hook runs only after the mobile check passes.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch ( Exception theException )
            {
                theErrorMessage=new ErrorMessage( theException );
                return false;
            }
        }

        /// <summary>
        /// Before the page row is removed, areas and templates that point to it have their link
        /// cleared. Static, document, external and application contents and the role links are
        /// deleted, all inside the caller's transaction.
        /// </summary>
        protected override bool OnBeforeDelete( SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage )
        {
            try
            {

                // Reads every AREA row whose IDPAGINA_UID refers to this page, inside the same
                // transaction as the delete.
                AREA myArea = new AREA();
                DataTable myDataTableAREA = new DataTable();
                if ( !myArea.Read( new ParentReference(this, "IDPAGINA_UID"), myDataTableAREA, theSqlTransaction, out theErrorMessage ) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                // Each row is loaded into a fresh AREA instance before the update, so no field
                // values carry over from the previous row.
                foreach ( DataRow myDataRow in myDataTableAREA.Rows ) 
                {
                    myArea = new AREA();
                    myArea.LoadFromDataRow( myDataRow );
                    // Only records that still hold the link are updated, which avoids a pointless
                    // write.
                    if (myArea.IDPAGINA_UID!=null) { 
                        myArea.IDPAGINA_UID=null;
                        // Anything other than UpdateResult.Success aborts the whole delete through
                        // the throw and the catch below.
                        if ( myArea.Update( theSqlTransaction, out theErrorMessage )!=BoundEntity.UpdateResult.Success )
                        {
                            throw new ErrorMessageException( theErrorMessage );
                        }
                    }
                }

                // Templates that point to this page are detached with the same read, null and
                // update pattern used for AREA.
                TEMP myTemp = new TEMP();
                DataTable myDataTableTEMP = new DataTable();
                if ( !myTemp.Read( new ParentReference(this, "IDPAGINA_UID"), myDataTableTEMP, theSqlTransaction, out theErrorMessage ) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                foreach ( DataRow myDataRow in myDataTableTEMP.Rows ) 
                {
                    myTemp = new TEMP();
                    myTemp.LoadFromDataRow( myDataRow );
                    if (myTemp.IDPAGINA_UID!=null) { 
                        myTemp.IDPAGINA_UID=null;
                        if ( myTemp.Update( theSqlTransaction, out theErrorMessage )!=BoundEntity.UpdateResult.Success )
                        {
                            throw new ErrorMessageException( theErrorMessage );
                        }
                    }
                }
                
                // Any failure is thrown and turned into a false result below, so nothing is
                // deleted past the first error as long as the caller rolls back the transaction.
                CDMS myCDMS = new CDMS();
                // The dependent rows are deleted only after AREA and TEMP have been detached, and
                // all five deletes use the same parent reference on IDPAGINA_UID.
                if ( !myCDMS.Delete(theSqlTransaction, new ParentReference(this, "IDPAGINA_UID"), out theErrorMessage) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                
                CSTA myCSTA = new CSTA();
                if ( !myCSTA.Delete(theSqlTransaction, new ParentReference(this, "IDPAGINA_UID"), out theErrorMessage) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }

                CEXT myCEXT = new CEXT();
                if ( !myCEXT.Delete(theSqlTransaction, new ParentReference(this, "IDPAGINA_UID"), out theErrorMessage) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }

                CAPP myCAPP = new CAPP();
                if ( !myCAPP.Delete(theSqlTransaction, new ParentReference(this, "IDPAGINA_UID"), out theErrorMessage) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }

                // RUPA rows link this page to roles, the same rows GetRolesString reads; they are
                // removed last, before the base hook.
                RUPA myRUPA = new RUPA();
                if ( !myRUPA.Delete(theSqlTransaction, new ParentReference(this, "IDPAGINA_UID"), out theErrorMessage) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                
                // The base delete hook runs only after every detach and delete above has
                // succeeded.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);

            }
            catch ( Exception theException )
            {
                // Work already done in the transaction is not undone here; returning false leaves
                // the rollback to the caller.
                theErrorMessage = new ErrorMessage( theException );
                return false;
            }
        }

        /// <summary>
        /// Creates a new page at thePercorso with the same settings, named "Copia di " plus the
        /// original name, then copies every content and role link onto it. The mobile links, TTL,
        /// role SQL and the logged-in-users flag are not carried over.
        /// </summary>
        public bool CopiaPagina( SqlTransaction theSqlTransaction, string thePercorso, out ErrorMessage theErrorMessage )
        {
            try
            {

                // Each copied field is set by hand, so a field that is not listed keeps the value
                // a new PAGN gets by default.
                PAGN myPagina = new PAGN();
                // Clearing ID_RGD lets Create assign a new id, which the loops below read back
                // from myPagina.ID_RGD.
                myPagina.ID_RGD=null;
                myPagina.IDTEMPL_UID=this.IDTEMPL_UID;
                myPagina.REGDATA_DTR=null;
                // The copy gets the path passed in, not the source path, so a copy can sit beside
                // the original or elsewhere on the site.
                myPagina.PERCORSO_TXX=thePercorso;
                myPagina.HTMLTIT_TXX=this.HTMLTIT_TXX;
                myPagina.HTMLDESC_TXX=this.HTMLDESC_TXX;
                myPagina.HTMLKEY_TXX=this.HTMLKEY_TXX;
                myPagina.NOME_TXG="Copia di " + this.NOME_TXG;
                myPagina.HTML_TXX=this.HTML_TXX;
                myPagina.CSS_TXX=this.CSS_TXX;
                myPagina.IDHTML_TXG=this.IDHTML_TXG;
                myPagina.CLASHTML_TXG=this.CLASHTML_TXG;
                myPagina.HEADHTML_TXX=this.HEADHTML_TXX;
                myPagina.CEIDHTML_TXG=this.CEIDHTML_TXG;
                myPagina.CECLHTML_TXG=this.CECLHTML_TXG;
                myPagina.CEURL_TXG=this.CEURL_TXG;
                myPagina.ONLINE_SNG=this.ONLINE_SNG;
                myPagina.HTMLTAG_TXC=this.HTMLTAG_TXC;
		        // The new page must be created first, because its generated ID_RGD becomes the
		        // parent id for every copied content and role.
		        if ( myPagina.Create(theSqlTransaction, out theErrorMessage)!=BoundEntity.CreateResult.Success )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }

                // The dependent rows are read by this page's id and copied to the new page's id.
                // Each copy method receives null as its third argument.
                DataTable myListaCSTA = new DataTable();
                CSTA myCSTA = new CSTA();
                if ( !myCSTA.Read(new ParentReference(this, "IDPAGINA_UID"), myListaCSTA, theSqlTransaction, out theErrorMessage) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                foreach ( DataRow myRow in myListaCSTA.Rows )
                {
                    CSTA myContenuto = new CSTA();
                    myContenuto.LoadFromDataRow(myRow);
                    // CopiaContenutoStatico receives the new page id, so the copied content is
                    // attached to the copy rather than to the source page.
                    if ( !myContenuto.CopiaContenutoStatico( theSqlTransaction, myPagina.ID_RGD, null, out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                }

                // CDMS rows are copied with the same read-and-copy pattern, through
                // CopiaContenutoDocumentale.
                DataTable myListaCDMS = new DataTable();
                CDMS myCDMS = new CDMS();
                if ( !myCDMS.Read(new ParentReference(this, "IDPAGINA_UID"), myListaCDMS, theSqlTransaction, out theErrorMessage) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                foreach ( DataRow myRow in myListaCDMS.Rows )
                {
                    CDMS myContenuto = new CDMS();
                    myContenuto.LoadFromDataRow(myRow);
                    if ( !myContenuto.CopiaContenutoDocumentale( theSqlTransaction, myPagina.ID_RGD, null, out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                }

                // CEXT rows are copied with the same read-and-copy pattern, through
                // CopiaContenutoEsterno.
                DataTable myListaCEXT = new DataTable();
                CEXT myCEXT = new CEXT();
                if ( !myCEXT.Read(new ParentReference(this, "IDPAGINA_UID"), myListaCEXT, theSqlTransaction, out theErrorMessage) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                foreach ( DataRow myRow in myListaCEXT.Rows )
                {
                    CEXT myContenuto = new CEXT();
                    myContenuto.LoadFromDataRow(myRow);
                    if ( !myContenuto.CopiaContenutoEsterno( theSqlTransaction, myPagina.ID_RGD, null, out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                }

                // CAPP rows are copied with the same read-and-copy pattern, through
                // CopiaContenutoApplicazione.
                DataTable myListaCAPP = new DataTable();
                CAPP myCAPP = new CAPP();
                if ( !myCAPP.Read(new ParentReference(this, "IDPAGINA_UID"), myListaCAPP, theSqlTransaction, out theErrorMessage) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                foreach ( DataRow myRow in myListaCAPP.Rows )
                {
                    CAPP myContenuto = new CAPP();
                    myContenuto.LoadFromDataRow(myRow);
                    if ( !myContenuto.CopiaContenutoApplicazione( theSqlTransaction, myPagina.ID_RGD, null, out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                }

                DataTable myListaRUPA = new DataTable();
                RUPA myRUPA = new RUPA();
                if ( !myRUPA.Read(new ParentReference(this, "IDPAGINA_UID"), myListaRUPA, theSqlTransaction, out theErrorMessage) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                foreach ( DataRow myRow in myListaRUPA.Rows )
                {
                    // The myRUPA variable is reused for each source row, while a separate RUPA
                    // instance is built for the new link.
                    myRUPA = new RUPA();
                    myRUPA.LoadFromDataRow(myRow);
                    // Each role link is recreated with a fresh id under the new page. Only the
                    // role id is kept.
                    RUPA myNuovaRUPA = new RUPA();
                    myNuovaRUPA.ID_RGD=null;
                    myNuovaRUPA.IDPAGINA_UID=myPagina.ID_RGD;
                    myNuovaRUPA.IDRUOLO_UID=myRUPA.IDRUOLO_UID;
                    if ( myNuovaRUPA.Create(theSqlTransaction, out theErrorMessage)!=BoundEntity.CreateResult.Success )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                }

                // True is returned only after the page and all five groups of dependent rows have
                // been created.
                return true;
                
            }
            catch ( Exception theException )
            {
                // By the time a later step fails, the new page and some of its copies may already
                // exist in the transaction, so the caller must roll back to discard them.
                theErrorMessage = new ErrorMessage( theException );
                return false;
            }
        }

        /// <summary>
        /// Zero matches is a success with a null id, so callers can tell "not found" from a
        /// failure. More than one match is reported as an error.
        /// </summary>
        public bool FindByPath( string theSiteId, string thePagePath, out string thePageId, out ErrorMessage theErrorMessage )
        {
            // The site id and path are passed straight to FINDPAGEBYPATH, and the lookup runs on
            // its own without a transaction.
            try {
                DataTable myTabella = null;
                FINDPAGEBYPATH myQuery = new FINDPAGEBYPATH();
                myQuery.INPUT_SITEID.Value=theSiteId;
                myQuery.INPUT_PAGEPATH.Value=thePagePath;
                if ( !SqlServerDriver.ReadCustomTable( myQuery, out myTabella, out theErrorMessage ) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                // An empty result is a success with a null id.
                if (myTabella.Rows.Count==0) {
                    thePageId=null;
                    return true;
                }
                // Two or more matching pages return false with an error message and a null id, so
                // the caller cannot pick one of them.
                if (myTabella.Rows.Count>1) {
                    theErrorMessage = new ErrorMessage("Pagina non trovata");
                    thePageId=null;
                    return false;
                }
                // The page id is read from the first column of the single row.
                thePageId=myTabella.Rows[0][0].ToString();
                return true;
            }
            catch ( Exception theException )
            {
                theErrorMessage = new ErrorMessage( theException );
                thePageId=null;
                return false;
            }
        }

        /// <summary>
        /// This gives the same joined form as GetSummary, but checks for a trailing slash instead
        /// of comparing to "/", so "/news/" and "a" give "/news/a". A null path throws here.
        /// </summary>
        public string GetFullPath() {
            // A null name concatenates as empty, so "/news" with a null name gives "/news/".
            return this.PERCORSO_TXX + ( this.PERCORSO_TXX.EndsWith("/") ? "" : "/" ) + this.NOME_TXG;
        }

        /// <summary>
        /// Builds the page body and merges it into theBaseHtml. Section contents go into their
        /// section markers, markers left unfilled are removed, and the body replaces the template's
        /// text marker.
        /// </summary>
        public bool InjectHTML( SortedList theMacros, ref string theBaseHtml, out ErrorMessage theErrorMessage )
        {
            try 
            {

                // The error is cleared up front, so a successful run returns a null message.
                theErrorMessage=null;
                // myDivPAGN collects the body in this order: style block, opening tag, page HTML,
                // unsectioned placeholders, iframe, closing tag.
                string myDivPAGN = "";

                if (this.CSS_TXX!=null && this.CSS_TXX!="") { 
                    myDivPAGN+="<style>";
                    myDivPAGN+=Environment.NewLine;
                    // Splitting on both CR and LF with RemoveEmptyEntries drops blank lines, so
                    // for example "a\r\n\r\nb" becomes two indented lines, "  a" and "  b".
                    foreach( string myLine in this.CSS_TXX.Split("\r\n".ToCharArray(),StringSplitOptions.RemoveEmptyEntries) ) {
                        myDivPAGN+="  " + myLine;
                        myDivPAGN+=Environment.NewLine;
                    }
                    myDivPAGN+="</style>";
                    myDivPAGN+=Environment.NewLine;
                }

                // A null or empty tag means no wrapping element is written. The same check before
                // the closing tag keeps the opening and closing tags paired.
                if (this.HTMLTAG_TXC!=null && this.HTMLTAG_TXC!="") {
                    myDivPAGN+="<" + this.HTMLTAG_TXC;
                    // The id and class attributes are each tested only for null, so an empty value
                    // still writes an empty attribute.
                    if (this.IDHTML_TXG!=null) { 
                        myDivPAGN+=" id=\"" + this.IDHTML_TXG + "\" ";
                    }
                    if (this.CLASHTML_TXG!=null) { 
                        myDivPAGN+=" class=\"" + this.CLASHTML_TXG + "\" ";
                    }
                    myDivPAGN+=">";
                    myDivPAGN+=Environment.NewLine;
                }

                if (this.HTML_TXX!=null && this.HTML_TXX!="") {
                    // Macros are replaced before the split, so a macro whose value spans several
                    // lines is indented line by line like the rest of the page HTML.
                    foreach( string myLine in Beltevan.SDK.Core.Modules.CMS.Classes.MACR.SostituisciMacro(this.HTML_TXX, theMacros).Split("\r\n".ToCharArray(),StringSplitOptions.RemoveEmptyEntries) ) {
                        myDivPAGN+="  " + myLine;
                        myDivPAGN+=Environment.NewLine;
                    }
                }

                // The four dependent reads use the overload without a transaction, unlike the
                // delete and copy paths.
                DataTable myDivSTA = new DataTable();
				CSTA myCSTATemplate = new CSTA();
                if ( !myCSTATemplate.Read( new ParentReference(this, "IDPAGINA_UID"), myDivSTA, out theErrorMessage ) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                DataTable myDivCDMS = new DataTable();
				CDMS myCDMSPagina = new CDMS();
                if ( !myCDMSPagina.Read( new ParentReference(this, "IDPAGINA_UID"), myDivCDMS, out theErrorMessage ) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                DataTable myDivCEXT = new DataTable();
				CEXT myCEXTTemplate = new CEXT();
                if ( !myCEXTTemplate.Read( new ParentReference(this, "IDPAGINA_UID"), myDivCEXT, out theErrorMessage ) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                DataTable myDivCAPP = new DataTable();
				CAPP myCAPPTemplate = new CAPP();
                if ( !myCAPPTemplate.Read( new ParentReference(this, "IDPAGINA_UID"), myDivCAPP, out theErrorMessage ) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                // myCnt merges the rows of all four tables into one position order. Add throws on
                // a repeated key, which is caught below and returned as false.
                SortedList myCnt = new SortedList();
                foreach ( DataRow myDataRow in myDivSTA.Rows )
                {
                    // The key is the position padded to ten digits followed by the record id, so
                    // the SortedList's ordinal string order matches numeric position order and two
                    // contents at the same position do not collide. For example, position 5 with
                    // id "ab" gives "0000000005ab", which sorts before position 12
                    // ("0000000012..."). Without the padding, "12" would sort before "5".
                    myCnt.Add( ((long)myDataRow["POSIZION_ING"]).ToString("0000000000") + myDataRow["ID_______RGD"].ToString(), new string[]{ myDataRow["ID_______RGD"].ToString(), myDataRow["IDPAGSEZ_UID"].ToString() });
                }
                // CDMS rows join the same ordering, and their placeholders are left for
                // GetContenutiDinamici to resolve.
                foreach ( DataRow myDataRow in myDivCDMS.Rows )
                {
                    myCnt.Add( ((long)myDataRow["POSIZION_ING"]).ToString("0000000000") + myDataRow["ID_______RGD"].ToString(), new string[]{ myDataRow["ID_______RGD"].ToString(), myDataRow["IDPAGSEZ_UID"].ToString() });
                }
                foreach ( DataRow myDataRow in myDivCEXT.Rows )
                {
                    myCnt.Add( ((long)myDataRow["POSIZION_ING"]).ToString("0000000000") + myDataRow["ID_______RGD"].ToString(), new string[]{ myDataRow["ID_______RGD"].ToString(), myDataRow["IDPAGSEZ_UID"].ToString() });
                }
                foreach ( DataRow myDataRow in myDivCAPP.Rows )
                {
                    myCnt.Add( ((long)myDataRow["POSIZION_ING"]).ToString("0000000000") + myDataRow["ID_______RGD"].ToString(), new string[]{ myDataRow["ID_______RGD"].ToString(), myDataRow["IDPAGSEZ_UID"].ToString() });
                }
                // The ordered entries are placed one at a time, so both the body and each section
                // receive their placeholders in position order.
                for (int i=0; i<myCnt.Count; i++)
                {
                    string[] myField = (string[])myCnt.GetByIndex(i);
                    // An empty section id means the content has no section, so its placeholder
                    // goes into the page body in position order. Otherwise the placeholder is
                    // placed inside the base HTML at that section's marker.
                    if (myField[1]=="") 
                    {
                        // The placeholder goes into myDivPAGN, which replaces the template text
                        // marker further down, so it ends up in the base HTML before the CSTA and
                        // CEXT fill.
                        myDivPAGN+="[TELNEREX_CNT_" + myField[0].ToUpper() + "]";
                    }
                    else
                    {
                        // A positioned content tagged with a section is inserted just before that
                        // section's marker rather than replacing it, so several contents for the
                        // same section stack in position order and the marker stays available for
                        // the next one.
                        theBaseHtml=theBaseHtml.Replace( "<!--[TELNEREX_CNT_PAGINA_" + myField[1].ToUpper() + "]-->", Environment.NewLine + "[TELNEREX_CNT_" + myField[0].ToUpper() + "]<!--[TELNEREX_CNT_PAGINA_" + myField[1].ToUpper() + "]-->" );
                    }
                }
                // The loop re-searches from the start after each removal, so it ends only when no
                // complete marker is left; every marker still present at this point had no content
                // assigned to it.
                for ( int i=theBaseHtml.IndexOf( "<!--[TELNEREX_CNT_PAGINA_" ); i>=0; i=theBaseHtml.IndexOf( "<!--[TELNEREX_CNT_PAGINA_" ) )
                {
                    // facciamo sparire i placeholder non valorizzati
                    int myFine = theBaseHtml.IndexOf( "]-->", i );
                    // A marker with no closing "]-->" stops the loop and is left in place, because
                    // removing it would need an end position.
                    if (myFine<0) break;
                    // The length covers the marker through its four closing characters. For
                    // example, i=10 and myFine=40 remove 34 characters, positions 10 to 43.
                    theBaseHtml=theBaseHtml.Remove( i, myFine + 4 - i );
                }

                // The iframe comes after the content placeholders and before the closing wrapper
                // tag, so it sits inside the wrapping element when there is one.
                if (this.CEURL_TXG!=null) {
                    myDivPAGN+="<iframe ";
                    if (this.CEIDHTML_TXG!=null && this.CEIDHTML_TXG!="") { 
                        myDivPAGN+="ID=\"" + this.CEIDHTML_TXG + "\" ";
                    }
                    if (this.CECLHTML_TXG!=null && this.CECLHTML_TXG!="") { 
                        myDivPAGN+="class=\"" + this.CECLHTML_TXG + "\" ";
                    }
                    // The CEURL_TXG value is followed directly by "telnerex_query_string=0", so
                    // whatever separator the URL needs before it has to be present at the end of
                    // the stored value.
                    myDivPAGN+="src=\"" + this.CEURL_TXG + "telnerex_query_string=0\" scrolling=\"no\"></iframe>" + Environment.NewLine;
                    // The script calls iFrameResize(), which has to be defined by the scripts
                    // already loaded in the page.
                    myDivPAGN+="<script type=\"text/javascript\">";
                    myDivPAGN+="  iFrameResize();" + Environment.NewLine;
                    myDivPAGN+="</script>" + Environment.NewLine;
                }

                // The closing tag is the last part of the body.
                if (this.HTMLTAG_TXC!=null && this.HTMLTAG_TXC!="") {
                    myDivPAGN+="</" + this.HTMLTAG_TXC + ">";
                }

                // The page body replaces the text marker of the desktop template, and also that of
                // the mobile template when one is set, so both layouts receive the same body.
                // IDTEMPL_UID is required by its field rule, so ToUpper is not called on null
                // here.
                theBaseHtml=theBaseHtml.Replace( "<!--[TELNEREX_TXT_PAGINA_" + this.IDTEMPL_UID.ToUpper() + "]-->", myDivPAGN );
                // The mobile marker is replaced only when a mobile template is set.
                if (this.IDTEMPMB_UID!=null) {
                    theBaseHtml=theBaseHtml.Replace( "<!--[TELNEREX_TXT_PAGINA_" + this.IDTEMPMB_UID.ToUpper() + "]-->", myDivPAGN );
                }

                // Placeholders are filled only for static and external contents. Document and
                // application placeholders remain in the HTML as "[TELNEREX_CNT_<ID>]" tokens and are
                // resolved later by the dynamic-content methods, which key their output by the
                // same record ids.
                foreach ( DataRow myDataRow in myDivSTA.Rows )
                {
                    // This fill has to come after the body is placed into theBaseHtml, because
                    // only then are the body placeholders and the section placeholders both in the
                    // same string.
                    myCSTATemplate = new CSTA();
                    myCSTATemplate.LoadFromDataRow( myDataRow );
                    string myHTML = null;
                    if ( !myCSTATemplate.GetHTML( theMacros, out myHTML, out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                    // The lookup is by uppercase id because every placeholder above was written
                    // with ToUpper.
                    theBaseHtml=theBaseHtml.Replace( "[TELNEREX_CNT_" + myCSTATemplate.ID_RGD.ToUpper() + "]", myHTML );
                }
                // CEXT rows are rendered with the same macros and replaced the same way as the
                // CSTA rows.
                foreach ( DataRow myDataRow in myDivCEXT.Rows )
                {
                    myCEXTTemplate = new CEXT();
                    myCEXTTemplate.LoadFromDataRow( myDataRow );
                    string myHTML = null;
                    if ( !myCEXTTemplate.GetHTML( theMacros, out myHTML, out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                    theBaseHtml=theBaseHtml.Replace( "[TELNEREX_CNT_" + myCEXTTemplate.ID_RGD.ToUpper() + "]", myHTML );
                }

                // On success theBaseHtml holds the merged page, while CDMS and CAPP tokens may
                // still be in it.
                return true;

            }
            catch (Exception theException)
            {
                // On failure theBaseHtml is passed by ref and may already have been partly
                // changed.
                theErrorMessage=new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Builds the page body on its own, without a base template. All contents are listed in
        /// position order inside the body instead of being distributed into sections.
        /// </summary>
        public bool GetHTML( SortedList theMacros, out string theDivPAGN, out ErrorMessage theErrorMessage )
        {
            try 
            {

                // Output starts empty and is built in this order: style, opening tag, HTML,
                // contents, iframe, closing tag.
                theErrorMessage=null;
                theDivPAGN = "";

                if (this.CSS_TXX!=null && this.CSS_TXX!="") { 
                    theDivPAGN+="<style>";
                    theDivPAGN+=Environment.NewLine;
                    foreach( string myLine in this.CSS_TXX.Split("\r\n".ToCharArray(),StringSplitOptions.RemoveEmptyEntries) ) {
                        theDivPAGN+="  " + myLine;
                        theDivPAGN+=Environment.NewLine;
                    }
                    theDivPAGN+="</style>";
                    theDivPAGN+=Environment.NewLine;
                }

                // The wrapper is written with the same rules as in InjectHTML, including the
                // null-only tests on id and class.
                if (this.HTMLTAG_TXC!=null && this.HTMLTAG_TXC!="") {
                    theDivPAGN+="<" + this.HTMLTAG_TXC;
                    if (this.IDHTML_TXG!=null) { 
                        theDivPAGN+=" id=\"" + this.IDHTML_TXG + "\" ";
                    }
                    if (this.CLASHTML_TXG!=null) { 
                        theDivPAGN+=" class=\"" + this.CLASHTML_TXG + "\" ";
                    }
                    theDivPAGN+=">";
                    theDivPAGN+=Environment.NewLine;
                }

                if (this.HTML_TXX!=null && this.HTML_TXX!="") {
                    // Unlike InjectHTML, the page HTML is used here without macro substitution;
                    // only the static and external contents receive theMacros.
                    foreach( string myLine in this.HTML_TXX.Split("\r\n".ToCharArray(),StringSplitOptions.RemoveEmptyEntries) ) {
                        theDivPAGN+="  " + myLine;
                        theDivPAGN+=Environment.NewLine;
                    }
                }

                // All four dependent tables are read without a transaction, and a failed read
                // becomes a false result through the catch.
                DataTable myDivSTA = new DataTable();
				CSTA myCSTATemplate = new CSTA();
                if ( !myCSTATemplate.Read( new ParentReference(this, "IDPAGINA_UID"), myDivSTA, out theErrorMessage ) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                DataTable myDivCDMS = new DataTable();
				CDMS myCDMSPagina = new CDMS();
                if ( !myCDMSPagina.Read( new ParentReference(this, "IDPAGINA_UID"), myDivCDMS, out theErrorMessage ) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                DataTable myDivCEXT = new DataTable();
				CEXT myCEXTTemplate = new CEXT();
                if ( !myCEXTTemplate.Read( new ParentReference(this, "IDPAGINA_UID"), myDivCEXT, out theErrorMessage ) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                DataTable myDivCAPP = new DataTable();
				CAPP myCAPPTemplate = new CAPP();
                if ( !myCAPPTemplate.Read( new ParentReference(this, "IDPAGINA_UID"), myDivCAPP, out theErrorMessage ) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                // The values here are finished placeholder strings rather than id and section
                // pairs, because the section is not used.
                SortedList myCnt = new SortedList();
                foreach ( DataRow myDataRow in myDivSTA.Rows )
                {
                    // The same padded position-plus-id key is used as in InjectHTML. Here all
                    // placeholders are concatenated in position order, whatever their section,
                    // because no base HTML is available to hold section markers.
                    myCnt.Add( ((long)myDataRow["POSIZION_ING"]).ToString("0000000000") + myDataRow["ID_______RGD"].ToString(), "[TELNEREX_CNT_" + myDataRow["ID_______RGD"].ToString().ToUpper() + "]" );
                }
                foreach ( DataRow myDataRow in myDivCDMS.Rows )
                {
                    myCnt.Add( ((long)myDataRow["POSIZION_ING"]).ToString("0000000000") + myDataRow["ID_______RGD"].ToString(), "[TELNEREX_CNT_" + myDataRow["ID_______RGD"].ToString().ToUpper() + "]" );
                }
                foreach ( DataRow myDataRow in myDivCEXT.Rows )
                {
                    myCnt.Add( ((long)myDataRow["POSIZION_ING"]).ToString("0000000000") + myDataRow["ID_______RGD"].ToString(), "[TELNEREX_CNT_" + myDataRow["ID_______RGD"].ToString().ToUpper() + "]" );
                }
                foreach ( DataRow myDataRow in myDivCAPP.Rows )
                {
                    myCnt.Add( ((long)myDataRow["POSIZION_ING"]).ToString("0000000000") + myDataRow["ID_______RGD"].ToString(), "[TELNEREX_CNT_" + myDataRow["ID_______RGD"].ToString().ToUpper() + "]" );
                }
                string myHTMLContenuti = "";
                for (int i=0; i<myCnt.Count; i++)
                {
                    // Each placeholder is written on its own line, in key order.
                    myHTMLContenuti+=myCnt.GetByIndex(i).ToString() + Environment.NewLine;
                }                
                // As in InjectHTML, only static and external placeholders are filled here.
                // Document and application placeholders stay as tokens in theDivPAGN.
                foreach ( DataRow myDataRow in myDivSTA.Rows )
                {
                    myCSTATemplate = new CSTA();
                    myCSTATemplate.LoadFromDataRow( myDataRow );
                    string myHTML = null;
                    if ( !myCSTATemplate.GetHTML( theMacros, out myHTML, out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                    // Placeholders are replaced in myHTMLContenuti before it is appended, so the
                    // page HTML itself is never searched for tokens.
                    myHTMLContenuti=myHTMLContenuti.Replace( "[TELNEREX_CNT_" + myCSTATemplate.ID_RGD.ToUpper() + "]", myHTML );
                }
                foreach ( DataRow myDataRow in myDivCEXT.Rows )
                {
                    myCEXTTemplate = new CEXT();
                    myCEXTTemplate.LoadFromDataRow( myDataRow );
                    string myHTML = null;
                    if ( !myCEXTTemplate.GetHTML( theMacros, out myHTML, out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                    myHTMLContenuti=myHTMLContenuti.Replace( "[TELNEREX_CNT_" + myCEXTTemplate.ID_RGD.ToUpper() + "]", myHTML );
                }
                // The contents block follows the page HTML and comes before the iframe and the
                // closing tag.
                theDivPAGN+=myHTMLContenuti;

                if (this.CEURL_TXG!=null) {
                    theDivPAGN+="<iframe ";
                    if (this.CEIDHTML_TXG!=null && this.CEIDHTML_TXG!="") { 
                        theDivPAGN+="ID=\"" + this.CEIDHTML_TXG + "\" ";
                    }
                    if (this.CECLHTML_TXG!=null && this.CECLHTML_TXG!="") { 
                        theDivPAGN+="class=\"" + this.CECLHTML_TXG + "\" ";
                    }
                    // As in InjectHTML, the stored URL must already end with the separator that
                    // the fixed query-string text needs.
                    theDivPAGN+="src=\"" + this.CEURL_TXG + "telnerex_query_string=0\" scrolling=\"no\"></iframe>" + Environment.NewLine;
                    theDivPAGN+="<script type=\"text/javascript\">";
                    theDivPAGN+="  iFrameResize();" + Environment.NewLine;
                    theDivPAGN+="</script>" + Environment.NewLine;
                }

                if (this.HTMLTAG_TXC!=null && this.HTMLTAG_TXC!="") {
                    theDivPAGN+="</" + this.HTMLTAG_TXC + ">";
                }

                return true;

            }
            catch (Exception theException)
            {
                theErrorMessage=new ErrorMessage(theException);
                // On failure the body output is null rather than partly built.
                theDivPAGN=null;
                return false;
            }
        }

        /// <summary>
        /// Starts from the template's combined CSS, head, title, description and keywords, then
        /// appends this page's own CSS. The page's title, description and keywords are not applied
        /// here.
        /// </summary>
        public bool GetCSSTotale( out string theCSS, out string theHead, out string theTitle, out string theDescription, out string theKeywords, out ErrorMessage theErrorMessage )
        {
            try {

                // The outputs are set to empty strings first, and the template call below replaces
                // all five.
                theErrorMessage=null;

                theCSS="";
                theHead="";
                theTitle="";
                theDescription="";
                theKeywords="";
                
                SortedList myMacros = null;

                TEMP myTemplate = new TEMP();
                // The template is found from the required IDTEMPL_UID and read by its id.
                myTemplate.ID_RGD = this.IDTEMPL_UID;
                if ( !myTemplate.Read( out theErrorMessage ) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }

                // The template's combined values become this method's outputs; the macros it
                // returns are not passed on.
                if (!myTemplate.GetCSSTotale( out theCSS, out theHead, out theTitle, out theDescription, out theKeywords, out myMacros, out theErrorMessage)) {
                    throw new ErrorMessageException( theErrorMessage );
                }

                // The page CSS is appended after the template CSS as a separate style block, with
                // the same formatting as the body methods.
                if (this.CSS_TXX!=null && this.CSS_TXX!="") { 
                    theCSS+="<style>";
                    theCSS+=Environment.NewLine;
                    foreach( string myLine in this.CSS_TXX.Split("\r\n".ToCharArray(),StringSplitOptions.RemoveEmptyEntries) ) {
                        theCSS+="  " + myLine;
                        theCSS+=Environment.NewLine;
                    }
                    theCSS+="</style>";
                    theCSS+=Environment.NewLine;
                }

                return true;

            }
            catch (Exception theException) {
                theErrorMessage=new ErrorMessage(theException);
                theCSS=null;
                theHead=null;
                theTitle=null;
                theDescription=null;
                theKeywords=null;
                return false;
            }
        }

        /// <summary>
        /// Renders every CDMS content of the page through GetHTMLForView with the given view, form
        /// filters, document id, page number and macros, and returns the HTML keyed by each
        /// record's ID_RGD. The first failure stops the loop and returns false with a null
        /// collection.
        /// </summary>
        public bool GetContenutiDinamici( string theView, SortedList theFiltriForm, string theDocumentId, int thePaginaSelezionata, SortedList theMacros, out SortedList theContenuti, out ErrorMessage theErrorMessage )
        {
            try 
            {
                DataTable myDivCDMS=new DataTable();
				CDMS myCDMSPagina=new CDMS();
                if (!myCDMSPagina.Read( new ParentReference( this, "IDPAGINA_UID" ), myDivCDMS, out theErrorMessage ))
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                // The collection is created only after the read succeeds, so a failed read leaves
                // it null.
                theContenuti = new SortedList();
                foreach ( DataRow myDataRow in myDivCDMS.Rows )
                {
                    myCDMSPagina = new CDMS();
                    myCDMSPagina.LoadFromDataRow( myDataRow );
                    string myHTML = null;
                    if ( !myCDMSPagina.GetHTMLForView( theView, theFiltriForm, theDocumentId, thePaginaSelezionata, theMacros, out myHTML, out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                    // Keys are the raw ID_RGD values. A repeated id throws, and the catch turns
                    // that into false.
                    theContenuti.Add( myCDMSPagina.ID_RGD, myHTML );
                }
                return true;
            }
            catch (Exception theException) {
                theContenuti=null;
                theErrorMessage=new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// The result is false if any document content fails its action, but every content is still
        /// processed, and each one's HTML is recorded under its id. A thrown error gives false with
        /// a null collection.
        /// </summary>
        public bool SetContenutiDinamici( string theAction, SortedList theValoriForm, string myStato, ref string theDocumentId, out SortedList theContenuti, out ErrorMessage theErrorMessage )
        {
            try 
            {
                DataTable myDivCDMS=new DataTable();
				CDMS myCDMSPagina=new CDMS();
                if (!myCDMSPagina.Read( new ParentReference( this, "IDPAGINA_UID" ), myDivCDMS, out theErrorMessage ))
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                theContenuti = new SortedList();
                // myAnomalie holds the overall result: it starts true and is set to false by any
                // content that fails, and the loop goes on either way.
                bool myAnomalie = true;
                foreach ( DataRow myDataRow in myDivCDMS.Rows )
                {
                    myCDMSPagina = new CDMS();
                    myCDMSPagina.LoadFromDataRow( myDataRow );
                    string myHTML = null;
                    // theDocumentId is passed by ref to each content in read order, so a value one
                    // content sets is seen by the contents after it and by the caller.
                    if ( !myCDMSPagina.GetHTMLForAction( theAction, theValoriForm, myStato, ref theDocumentId, out myHTML, out theErrorMessage ) )
                    {
                        myAnomalie = false;
                    }
                    // The HTML is added even when the action failed, so every content appears in
                    // the result.
                    theContenuti.Add( myCDMSPagina.ID_RGD, myHTML );
                }
                return myAnomalie;
            }
            catch (Exception theException) {
                theContenuti=null;
                theErrorMessage=new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Returns the page's CAPP rows as loaded CAPP instances in read order, instead of
        /// rendering them, leaving the rendering to the caller. On failure the list is null.
        /// </summary>
        public bool GetContenutiApplicativi( out List<CAPP> theContenuti, out ErrorMessage theErrorMessage )
        {
            try 
            {

                DataTable myDivCAPP = new DataTable();
                CAPP myCAPP = new CAPP();
                if ( !myCAPP.Read( new ParentReference(this, "IDPAGINA_UID"), myDivCAPP, out theErrorMessage ) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                // The list is created only after the read succeeds.
                theContenuti = new List<CAPP>();
                foreach ( DataRow myDataRow in myDivCAPP.Rows )
                {
                    myCAPP = new CAPP();
                    myCAPP.LoadFromDataRow( myDataRow );
                    theContenuti.Add( myCAPP );
                }
                return true;
            }
            catch (Exception theException) {
                theContenuti = null;
                theErrorMessage=new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Runs LISTSEZIONIDESKTOPPAGINA with this page's ID_RGD and returns its table as is. On
        /// failure the table is null.
        /// </summary>
        public bool GetListaSezioniTemplateDesktop( out DataTable theDataTable, out ErrorMessage theErrorMessage )
        {
            try {
                LISTSEZIONIDESKTOPPAGINA myQuery = new LISTSEZIONIDESKTOPPAGINA();
                // The page id is the only input, so the page needs an id for the query to match
                // anything.
                myQuery.INPUT_IDPAGINA.Value=this.ID_RGD;
                if ( !SqlServerDriver.ReadCustomTable( myQuery, out theDataTable, out theErrorMessage ) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                return true;
            }
            catch ( Exception theException )
            {
                theDataTable=null;
                theErrorMessage = new ErrorMessage( theException );
                return false;
            }
        }

        /// <summary>
        /// The query is expected to return one row whose first column is a boolean. An empty result
        /// or a non-boolean value throws and is returned as false.
        /// </summary>
        public bool AutenticazioneRichiesta( bool theModalitaScheda, out bool theRichiestaAutenticazione, out ErrorMessage theErrorMessage )
        {
            try {

                DataTable myValore = null;
                PAGEREQUIRESAUTHENTICATION myQuery = new PAGEREQUIRESAUTHENTICATION();
                // The query takes the page id and the caller's flag unchanged.
                myQuery.INPUT_PAGEID.Value=this.ID_RGD;
                myQuery.INPUT_MODOSCHEDA.Value=theModalitaScheda;
                if ( !SqlServerDriver.ReadCustomTable( myQuery, out myValore, out theErrorMessage ) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                // The first column of the first row becomes the answer.
                theRichiestaAutenticazione=(bool)myValore.Rows[0][0];
                
                return true;
                
            }
            catch ( Exception theException )
            {
                // On failure the answer is reported as false, together with a false result.
                theRichiestaAutenticazione=false;
                theErrorMessage = new ErrorMessage( theException );
                return false;
            }
        }

        /// <summary>
        /// Builds a comma-separated, lowercase, duplicate-free list of roles from the page's role
        /// links, plus the roles returned by the page's own SQL when a document id is supplied.
        /// </summary>
        public bool GetRolesString( string theDocumentId, out string theRoles, out ErrorMessage theErrorMessage )
        {
            try 
            {
                RUPA myRUPAWeb = new RUPA();
                DataTable myDivRUPA = new DataTable();
                if ( !myRUPAWeb.Read( new ParentReference(this, "IDPAGINA_UID"), myDivRUPA, out theErrorMessage ) )
                {
                    throw new ErrorMessageException( theErrorMessage );
                }
                // Roles are lowercased as they are added, so "ADMIN" and "Editor" from two links
                // give "admin,editor".
                theRoles="";
                foreach ( DataRow myDataRow in myDivRUPA.Rows )
                {
                    // Duplicates are detected with a substring test on the joined string, so an id
                    // contained inside an id already present is also skipped.
                    if (theRoles.IndexOf(myDataRow["IDRUOLO__UID"].ToString().ToLower())<0) {
                        // A comma is added only when the string already has a role, so the list
                        // never starts with a comma.
                        theRoles+=(theRoles!=""?",":"") + myDataRow["IDRUOLO__UID"].ToString().ToLower();
                    }
                }

                // The page SQL runs only when both a document id and the SQL text are present;
                // otherwise only the linked roles are returned.
                if (theDocumentId!=null && this.SQLRUOLI_TXX!=null) {
                    // assegno l'utente corrente ai ruoli che sono previsti nel SQLRUOLI_TXX della pagina 
                    List<SqlParameter> myParametriQuery = new List<SqlParameter>();
                    myParametriQuery.Add( new SqlParameter( "@ID", theDocumentId ) );
                    // The query error is kept in its own variable and rethrown as an exception, so
                    // it reaches the caller through the catch.
                    ErrorMessage myErrore = null;
                    DataTable myValoriQuery = new DataTable();
                    // The stored SQL runs with the document id bound as @ID, and the first column
                    // of each row is taken as a role id.
                    if ( !SqlServerDriver.ReadCustomTable( this.SQLRUOLI_TXX, myParametriQuery, out myValoriQuery, out myErrore ) ) 
                    {
                        throw new ErrorMessageException( myErrore );
                    }
                    foreach ( DataRow myDataRow in myValoriQuery.Rows )
                    {
                        // Roles from the query go through the same lowercase and substring test as
                        // the linked roles, so a role that is both linked and returned appears
                        // once.
                        if (theRoles.IndexOf(myDataRow[0].ToString().ToLower())<0) {
                            theRoles+=(theRoles!=""?",":"") + myDataRow[0].ToString().ToLower();
                        }
                    }
                }

                return true;
                
            }
            catch ( Exception theException )
            {
                // On failure the role string is null rather than partly built.
                theRoles=null;
                theErrorMessage = new ErrorMessage( theException );
                return false;
            }        
        }

        #region UI

        /// <summary>
        /// The site comes from the page's template when one is set, otherwise from ourIdSito. With
        /// neither, the list is returned empty.
        /// </summary>
        public bool UIGetListaTemplateSito( object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTemplateSito, out object theDefaultValue, out ErrorMessage theErrorMessage )
        {
            try {
                theErrorMessage=null;
                theDefaultValue=null;
                theListaTemplateSito = new List<KeyValuePair<object, string>>();
                SITW mySito = null;
                // The template's site takes precedence, so ourIdSito matters only while
                // IDTEMPL_UID is null.
                if (this.IDTEMPL_UID!=null) {
                    TEMP myTEmplate = new TEMP();
                    myTEmplate.ID_RGD=this.IDTEMPL_UID;
                    if ( !myTEmplate.Read( out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                    mySito = new SITW();
	                // The site id is read from the template record, and the site is then read by
	                // that id.
	                mySito.ID_RGD=myTEmplate.IDSITWEB_UID;
                    if ( !mySito.Read( out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                }
                else if (this.ourIdSito!=null) {
                    mySito = new SITW();
	                mySito.ID_RGD=this.ourIdSito;
                    if ( !mySito.Read( out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                }

                // With no site found, the empty list is still returned with a true result.
                if (mySito!=null) {
                    DataTable myTemplateSito = null;
                    LISTTEMPLATESITO myQuery = new LISTTEMPLATESITO();
                    // The query returns template rows for the site, and each row is loaded as a
                    // TEMP.
                    myQuery.INPUT_ID_SITO.Value=mySito.ID_RGD;
                    if ( !SqlServerDriver.ReadCustomTable( myQuery, out myTemplateSito, out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                    foreach ( DataRow myRow in myTemplateSito.Rows )
                    {
                        TEMP myTemp = new TEMP();
                        myTemp.LoadFromDataRow(myRow);
                        // Each entry pairs the template id, used as the stored value, with its
                        // name as the label.
                        theListaTemplateSito.Add( new KeyValuePair<object, string>(myTemp.ID_RGD, myTemp.NOME_TXG ) );
                    }
                }
                
                return true;

            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage( theException );
                theListaTemplateSito=null;
                theDefaultValue=null;
                return false;
            }
        }

        /// <summary>
        /// Finds the site the same way as UIGetListaTemplateSito and runs the same LISTTEMPLATESITO
        /// query, so the mobile choices are the site's templates; theDefaultValue is returned null.
        /// </summary>
        public bool UIGetListaTemplateMobile( object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTemplateMobile, out object theDefaultValue, out ErrorMessage theErrorMessage )
        {
            try {
                theErrorMessage=null;
                theDefaultValue=null;
                theListaTemplateMobile = new List<KeyValuePair<object, string>>();
                SITW mySito = null;
                // A set desktop template decides the site; otherwise ourIdSito is used, and with
                // neither the list stays empty.
                if (this.IDTEMPL_UID!=null) {
                    TEMP myTEmplate = new TEMP();
                    myTEmplate.ID_RGD=this.IDTEMPL_UID;
                    if ( !myTEmplate.Read( out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                    mySito = new SITW();
	                mySito.ID_RGD=myTEmplate.IDSITWEB_UID;
                    if ( !mySito.Read( out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                }
                else if (this.ourIdSito!=null) {
                    mySito = new SITW();
	                mySito.ID_RGD=this.ourIdSito;
                    if ( !mySito.Read( out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                }

                if (mySito!=null) {
                    DataTable myTemplateSito = null;
                    LISTTEMPLATESITO myQuery = new LISTTEMPLATESITO();
                    myQuery.INPUT_ID_SITO.Value=mySito.ID_RGD;
                    if ( !SqlServerDriver.ReadCustomTable( myQuery, out myTemplateSito, out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                    foreach ( DataRow myRow in myTemplateSito.Rows )
                    {
                        TEMP myTemp = new TEMP();
                        myTemp.LoadFromDataRow(myRow);
                        // Entries pair the template id with its name, as in the desktop list.
                        theListaTemplateMobile.Add( new KeyValuePair<object, string>(myTemp.ID_RGD, myTemp.NOME_TXG ) );
                    }
                }
                
                return true;

            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage( theException );
                theListaTemplateMobile=null;
                theDefaultValue=null;
                return false;
            }
        }

        /// <summary>
        /// Lists the site's pages offered as the mobile page, found through the same
        /// template-or-ourIdSito site lookup; unlike the template lists, the query also receives
        /// this page's id.
        /// </summary>
        public bool UIGetListaPagineMobile( object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaPagineMobile, out object theDefaultValue, out ErrorMessage theErrorMessage )
        {
            try {
                theErrorMessage=null;
                theDefaultValue=null;
                theListaPagineMobile = new List<KeyValuePair<object, string>>();
                SITW mySito = null;
                if (this.IDTEMPL_UID!=null) {
                    TEMP myTEmplate = new TEMP();
                    myTEmplate.ID_RGD=this.IDTEMPL_UID;
                    if ( !myTEmplate.Read( out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                    mySito = new SITW();
	                mySito.ID_RGD=myTEmplate.IDSITWEB_UID;
                    if ( !mySito.Read( out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                }
                else if (this.ourIdSito!=null) {
                    mySito = new SITW();
	                mySito.ID_RGD=this.ourIdSito;
                    if ( !mySito.Read( out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                }

                if (mySito!=null) {
                    DataTable myTemplateSito = null;
                    LISTPAGINEMOBILESITO myQuery = new LISTPAGINEMOBILESITO();
                    myQuery.INPUT_ID_SITO.Value=mySito.ID_RGD;
                    // A page that has not been created yet has no id, so a fresh Guid is passed in
                    // its place, presumably so that no existing page matches it. A saved page
                    // passes its own id.
                    myQuery.INPUT_ID_PAGINA.Value=RequireCreate()?Guid.NewGuid().ToString():this.ID_RGD;
                    if ( !SqlServerDriver.ReadCustomTable( myQuery, out myTemplateSito, out theErrorMessage ) )
                    {
                        throw new ErrorMessageException( theErrorMessage );
                    }
                    foreach ( DataRow myRow in myTemplateSito.Rows )
                    {
                        // Each row is loaded as a PAGN so that its id and name can be read from
                        // the fields.
                        PAGN myPagina = new PAGN();
                        myPagina.LoadFromDataRow(myRow);
                        theListaPagineMobile.Add( new KeyValuePair<object, string>(myPagina.ID_RGD, myPagina.NOME_TXG ) );
                    }
                }
                
                return true;

            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage( theException );
                theListaPagineMobile=null;
                theDefaultValue=null;
                return false;
            }
        }

        /// <summary>
        /// Returns a fixed list of element names for HTMLTAG_TXC, each used as both value and
        /// label; nothing is read from the database.
        /// </summary>
        public bool UIGetListaTAG( object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTAG, out object theDefaultValue, out ErrorMessage theErrorMessage )
        {
            try {
                theErrorMessage=null;
                theDefaultValue=null;
                theListaTAG = new List<KeyValuePair<object, string>>();
                // The empty entry lets the tag be cleared, which leaves the page without a
                // wrapping element.
                theListaTAG.Add( new KeyValuePair<object, string>("", "") );
                // Each name is written unchanged as the wrapper element by InjectHTML and GetHTML.
                theListaTAG.Add( new KeyValuePair<object, string>("article", "article") );
                theListaTAG.Add( new KeyValuePair<object, string>("aside", "aside") );
                theListaTAG.Add( new KeyValuePair<object, string>("div", "div") );
                theListaTAG.Add( new KeyValuePair<object, string>("footer", "footer") );
                theListaTAG.Add( new KeyValuePair<object, string>("header", "header") );
                theListaTAG.Add( new KeyValuePair<object, string>("main", "main") );
                theListaTAG.Add( new KeyValuePair<object, string>("nav", "nav") );
                theListaTAG.Add( new KeyValuePair<object, string>("section", "section") );
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage( theException );
                theListaTAG=null;
                theDefaultValue=null;
                return false;
            }
        }

        #endregion

    }
}
