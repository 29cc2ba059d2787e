/*
 * Stores a CMS menu entry as a bound database record and keeps the menu tree consistent as entries
 * are created, updated, deleted and copied. The create, update and delete hooks find the parent
 * menu through GetIdPadre. On create, an entry takes its section and level from the parent and
 * gets a default position after the last sibling. After a child is added or removed,
 * SetRamoFogliaMenu recomputes the parent's RAMO_SNG and FOGLIA_SNG flags. GetHTML renders an
 * entry recursively, mixing child MENU and AREA entries in POSIZION_ING order, and CopiaMenu
 * duplicates an entry with its child menus, areas and RUME rows, passing the same SqlTransaction
 * throughout.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CMS.Queries;
namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	/// <summary>
	/// Menu entry record. IDMENU_UID points at the parent MENU and IDSEZION_UID at the owning SEZN,
	/// so entries form a tree inside a section; children are always found through a ParentReference
	/// on the "IDMENU___UID" column.
	/// </summary>
	[TableBinding("MDL_CMS_MENU", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-MENU")]
	public  class MENU : BoundEntity
	{
		/// <summary>
		/// Parent menu id, which GetIdPadre checks first. Every child lookup in this class matches
		/// on the literal column name "IDMENU___UID", so that string and this binding must stay in
		/// step.
		/// </summary>
		[FieldBinding("IDMENU___UID", null,true,true,"Id Menu") , FieldRuleString("UID", false, null),ParentBinding(typeof(MENU)),PartNumber("DN7366JD")]  public string IDMENU_UID;
		/// <summary>
		/// Owning section. On create it is overwritten with the parent's section whenever a parent
		/// is found, so a child takes its parent's section whatever value was set before.
		/// </summary>
		[FieldBinding("IDSEZION_UID", null,false,false,"Id Sezione") , FieldRuleString("UID", true, null),ParentBinding(typeof(SEZN)),PartNumber("DN6366JD")]  public string IDSEZION_UID;
		/// <summary>
		/// Creation timestamp. CopiaMenu sets it to null on the copy rather than carrying over the
		/// source value.
		/// </summary>
		[FieldBinding("REGDATA__DTR", "GETDATE()",false,false,"Data Creazione Record") , FieldRuleDate("DTR", true, 0),PartNumber("CN5356WD")]  public DateTime? REGDATA_DTR;
		/// <summary>
		/// Written by GetHTML as the ID attribute of the wrapper tag when not empty.
		/// </summary>
		[FieldBinding("IDHTML___TXG", null,true,true,"Id HTML") , FieldRuleString("TXG", false, null),PartNumber("ON1366JD")]  public string IDHTML_TXG;
		/// <summary>
		/// Wrapper element name used by GetHTML. Null or empty makes GetHTML fall back to "ul".
		/// UIGetListaTAG supplies the selectable values, the first being the empty string.
		/// </summary>
		[FieldBinding("HTMLTAG__TXC", null,true,true,"Tag HTML") , FieldRuleString(0, 50, null, false, null),PartNumber("NN5376BD")]  public string HTMLTAG_TXC;
		/// <summary>
		/// Display name. CopiaMenu prefixes it, e.g. "Main" becomes "Copia di Main".
		/// </summary>
		[FieldBinding("NOME_____TXG", null,true,true,"Nome") , FieldRuleString("TXG", true, null),PartNumber("CN6356WD")]  public string NOME_TXG;
		/// <summary>
		/// Raw HTML that GetHTML writes before the wrapper tag, one non-empty line at a time.
		/// </summary>
		[FieldBinding("HTML_____TXX", null,true,true,"Prefisso") , FieldRuleString("TXX", false, null),PartNumber("DN2366JD")]  public string HTML_TXX;
		/// <summary>
		/// CSS that GetHTML wraps in a style block at the very top of its output, each line
		/// indented by two spaces.
		/// </summary>
		[FieldBinding("CSS______TXX", null,true,true,"Testo CSS") , FieldRuleString("TXX", false, null),PartNumber("DN3366JD")]  public string CSS_TXX;
		/// <summary>
		/// Depth in the tree, set in OnBeforeCreate: 1 for an entry without a parent, otherwise the
		/// parent's level plus 1.
		/// </summary>
		[FieldBinding("LIVELLO__ING", null,true,false,"Livello") , FieldRuleNumeric("ING", 0d),PartNumber("MN5366JD")]  public long LIVELLO_ING;
		/// <summary>
		/// Set by SetRamoFogliaMenu to true when the entry has child MENU rows and no AREA rows.
		/// </summary>
		[FieldBinding("RAMO_____SNG", null,true,false,"Ramo") , FieldRuleBoolean("SNG", false),PartNumber("DN5366JD")]  public bool RAMO_SNG;
		/// <summary>
		/// Set by SetRamoFogliaMenu to true when the entry has child AREA rows and no MENU rows.
		/// </summary>
		[FieldBinding("FOGLIA___SNG", null,true,false,"Foglia") , FieldRuleBoolean("SNG", false),PartNumber("DN4366JD")]  public bool FOGLIA_SNG;
		/// <summary>
		/// Written by GetHTML as the class attribute of the wrapper tag when not empty.
		/// </summary>
		[FieldBinding("CLASHTML_TXG", null,true,true,"Classe HTML") , FieldRuleString("TXG", false, null),PartNumber("ON2366JD")]  public string CLASHTML_TXG;
		/// <summary>
		/// Sort order among siblings, used by GetHTML to interleave menus and areas. A zero on
		/// create or update means append: it is replaced by the last position returned by the query
		/// plus 10.
		/// </summary>
		[FieldBinding("POSIZION_ING", null,true,true,"Posizione") , FieldRuleNumeric("ING", 0d),PartNumber("DN1366JD")]  public long POSIZION_ING;
		/// <summary>
		/// Raw HTML that GetHTML writes after the closing wrapper tag.
		/// </summary>
		[FieldBinding("HTMLSUF__TXX", null,true,true,"Suffisso") , FieldRuleString("TXX", false, null),PartNumber("BN6396PD")]  public string HTMLSUF_TXX;


        
        #region Legami tra menù padre e figli

        /// <summary>
        /// Ritorna l'id del padre
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theIdPadre"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        private bool GetIdPadre(SqlTransaction theSqlTransaction, out string theIdPadre, out ErrorMessage theErrorMessage)
        {
            // Resolves the parent id. An explicit IDMENU_UID wins and is confirmed by reading that
            // record. Otherwise a MENU set as OwnerEntity supplies the id. With neither, the out
            // value stays null, which every caller treats as no parent.
            try
            {
                theErrorMessage = null;
                theIdPadre = null;
                MENU theMenuPadre = null;

                //Se ho l'Id del padre lo prelevo
                if (IDMENU_UID != null)
                {
                    theMenuPadre = new MENU();
                    theMenuPadre.ID_RGD = IDMENU_UID;
                    // A failed read, such as an id with no matching record, is raised here and
                    // caught below, so the method returns false carrying the read's error.
                    if (!theMenuPadre.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    theIdPadre = theMenuPadre.ID_RGD;
                }
                //Se non ho il padre ma il conteiner è di tipo menu, allora prelevo il padre dall'owner (se mi hanno assegnato come owner il menu)
                else if (OwnerEntity is MENU)
                {
                    // Covers an entry attached to a parent menu object without IDMENU_UID filled
                    // in. OnBeforeCreate then writes this id back into IDMENU_UID.
                    theIdPadre = ((MENU)OwnerEntity).ID_RGD;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including a wrapped read error, becomes the out error and a false
                // result. Each caller in this class turns that back into an ErrorMessageException.
                theErrorMessage = new ErrorMessage(ex);
                theIdPadre = null;
                return false;
            }
        }

        #endregion

        #region Gestione Operazioni del Database


        /// <summary>
        /// Operazioni da effettuare prima della creazione del record
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            

            // Prepares a new entry before insert. It resolves and reads the parent, copies
            // section, parent id and level from it, and fills a zero position. Only then does it
            // call the base hook, so the base hook sees the final values.
            try
            {
                string theIdPadre = null;
                if (!GetIdPadre(theSqlTransaction, out theIdPadre, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Leggo Men'uùpadre
                MENU theMenuPadre = null;
                // The parent is read again here because GetIdPadre hands back only its id, not the
                // loaded record.
                if (theIdPadre != null)
                {
                    theMenuPadre = new MENU();
                    theMenuPadre.ID_RGD = theIdPadre;
                    if (!theMenuPadre.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                //Se ho il menù come padre aggiorno la sezione con quella del padre perchè i menu figli devono appartenere alla stessa sezione
                //se ho l'id della menù padre setto il livello con il padre +1 e se non ho il padre il livello è 1
                if (theMenuPadre != null)
                {
                    // Example: a parent in section S at level 2 gives this entry section S and
                    // level 3, overriding anything the caller set.
                    IDSEZION_UID = theMenuPadre.IDSEZION_UID;
                    // Writes the id back so a parent supplied only through OwnerEntity is stored
                    // in IDMENU_UID.
                    IDMENU_UID = theMenuPadre.ID_RGD;
                    LIVELLO_ING = theMenuPadre.LIVELLO_ING + 1;
                }
                else
                    LIVELLO_ING = 1;

                //Se la posizione non mi viene passata determino dove deve essere messa questa voce di menù
                if (POSIZION_ING == 0)
                {
                    // The lookup runs only for position zero. Any nonzero value set by the caller
                    // is kept as given.
                    int theUltimaPosizione = 0;
                    DataTable theTabellaDiDatiUltimaPosizione = null;

                    // With a parent, the query receives both the section and the parent id.
                    // Without a parent, GETMENUULTPOS1 receives only the section id.
                    if (theMenuPadre != null)
                    {
                        //Se ho il padre lo prendo per determinare l'ultima posizione
                        if (!SqlServerDriver.ReadCustomTable(new GETMENUULTPOS2
                                                    {
                                                        INPUT_ID_SEZIONE = { Value = IDSEZION_UID },
                                                        INPUT_ID_MENU = { Value = theMenuPadre.ID_RGD }
                                                    }, out theTabellaDiDatiUltimaPosizione, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        //Se ci pensa l'utente a creare il subitem con l'id padre completo
                        theUltimaPosizione = Convert.ToInt32(theTabellaDiDatiUltimaPosizione.Rows[0]["UltimaPosizione"].ToString());

                    }
                    else //Se non ho il padre determino l'ultima posizione della sezione
                    {
                        if (!SqlServerDriver.ReadCustomTable(new GETMENUULTPOS1
                                                    {
                                                        INPUT_ID_SEZIONE = { Value = IDSEZION_UID },
                                                    }, out theTabellaDiDatiUltimaPosizione, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        // Expects at least one row. If UltimaPosizione holds DBNull, ToString
                        // yields an empty string, Convert.ToInt32 throws, and the catch turns that
                        // into a false result.
                        theUltimaPosizione = Convert.ToInt32(theTabellaDiDatiUltimaPosizione.Rows[0]["UltimaPosizione"].ToString());
                    }

                    // New entries go after the last one in steps of 10. For example, a last
                    // position of 30 gives 40, leaving 31 to 39 free for entries placed in between
                    // by hand.
                    POSIZION_ING = theUltimaPosizione + 10;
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
        /// Operazioni da effetturare dopo la creazione del record
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theNeedReload"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            // After the insert, recomputes the parent's RAMO_SNG and FOGLIA_SNG now that it has
            // one more child. A top-level entry has no parent, so nothing is updated.
            try
            {
                string theIdPadre = null;
                if (!GetIdPadre(theSqlTransaction, out theIdPadre, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Leggo menu padre
                MENU theMenuPadre = null;
                if (theIdPadre != null)
                {
                    theMenuPadre = new MENU();
                    theMenuPadre.ID_RGD = theIdPadre;
                    if (!theMenuPadre.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                //Aggiorna i campi Ramo e Foglia del menù padre in base ai suoi figli
                if (theMenuPadre != null)
                {
                    // Uses the same transaction as the insert, so the new row is counted among the
                    // parent's children.
                    if (!MENU.SetRamoFogliaMenu(theMenuPadre, theSqlTransaction, out theErrorMessage))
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
        /// Operazioni da effetturare prima dell'aggiornamento del record
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Applies the same parent lookup and zero-position rule as OnBeforeCreate. Section,
            // parent id and level are left as they are; only a zero position is replaced.
            try
            {
                string theIdPadre = null;
                if (!GetIdPadre(theSqlTransaction, out theIdPadre, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Leggo menù padre
                MENU theMenuPadre = null;
                if (theIdPadre != null)
                {
                    theMenuPadre = new MENU();
                    theMenuPadre.ID_RGD = theIdPadre;
                    if (!theMenuPadre.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                //Se la posizione non mi viene passata determino dove deve essere messa questa voce di menù
                if (POSIZION_ING == 0)
                {
                    int theUltimaPosizione = 0;
                    DataTable theTabellaDiDatiUltimaPosizione = null;

                    if (theMenuPadre != null)
                    {
                        //Se ho il padre lo prendo per determinare l'ultima posizione
                        if (!SqlServerDriver.ReadCustomTable(new GETMENUULTPOS2
                        {
                            INPUT_ID_SEZIONE = { Value = IDSEZION_UID },
                            INPUT_ID_MENU = { Value = theMenuPadre.ID_RGD },
                        }, out theTabellaDiDatiUltimaPosizione, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        //Se ci pensa l'utente a creare il subitem con l'id padre completo
                        theUltimaPosizione = Convert.ToInt32(theTabellaDiDatiUltimaPosizione.Rows[0]["UltimaPosizione"].ToString());

                    }
                    else //Se non ho il padre determino l'ultima posizione della sezione
                    {
                        if (!SqlServerDriver.ReadCustomTable(new GETMENUULTPOS1
                        {
                            INPUT_ID_SEZIONE = { Value = IDSEZION_UID },
                        }, out theTabellaDiDatiUltimaPosizione, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        theUltimaPosizione = Convert.ToInt32(theTabellaDiDatiUltimaPosizione.Rows[0]["UltimaPosizione"].ToString());
                    }

                    // Same step-of-10 rule as on create, e.g. a last position of 70 gives 80.
                    POSIZION_ING = theUltimaPosizione + 10;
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
        /// Operazioni da effetturare prima dell'eliminazione del record
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theCausal"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            // Before the base delete, removes the rows that point at this entry through
            // IDMENU___UID: first AREA, then child MENU, then RUME. The first failing step stops
            // the sequence and returns false with its error.
            try
            {
                //Prima di cancellare il record vado ad eliminare le chiavi
                AREA theArea = new AREA();
                if (!theArea.Delete(theSqlTransaction, new ParentReference(this, "IDMENU___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Prima di cancellare il record vado ad eliminare le chiavi
                MENU theMenu = new MENU();
                if (!theMenu.Delete(theSqlTransaction, new ParentReference(this, "IDMENU___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Prima di cancellare il record vado ad eliminare le chiavi
                RUME theRume = new RUME();
                if (!theRume.Delete(theSqlTransaction, new ParentReference(this, "IDMENU___UID"), out theErrorMessage))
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
        /// Operazioni da effettuare dopo la cancellazione del record
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Once this row is gone, recomputes the parent's flags. A parent whose last child was
            // removed goes back to both flags false.
            try
            {
                string theIdPadre = null;
                if (!GetIdPadre(theSqlTransaction, out theIdPadre, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Leggo menù padre
                MENU theMenuPadre = null;
                if (theIdPadre != null)
                {
                    theMenuPadre = new MENU();
                    theMenuPadre.ID_RGD = theIdPadre;
                    if (!theMenuPadre.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                //controlla il campo ramo e foglia e li riporta ai valori necessari se il menù è stato svuotato 
                if (theMenuPadre != null)
                {
                    if (!MENU.SetRamoFogliaMenu(theMenuPadre, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }


        #endregion


        #region Metodi Pubblici

        /// <summary>
        /// Recomputes RAMO_SNG and FOGLIA_SNG of theMenu from its children. It counts the MENU and
        /// AREA rows whose IDMENU___UID points at it, then writes one of three flag pairs. It saves
        /// with Update and rereads so the passed object matches the stored row. If both kinds of
        /// children exist, no branch matches and the stored flags stay as they were.
        /// </summary>
        public static bool SetRamoFogliaMenu(MENU theMenu, SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Legge il menù
                MENU theMenuDataModel = new MENU();
                DataTable theMenuTbl = new DataTable();
                // The child menus are loaded into a table only to count its rows; no objects are
                // built from them.
                if (!theMenuDataModel.Read(new ParentReference(theMenu, "IDMENU___UID"), theMenuTbl, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Controlla i figli di tipo Area
                AREA theAreaDataModel = new AREA();
                DataTable theAreaTbl = new DataTable();
                theErrorMessage = null;
                if (!theAreaDataModel.Read(new ParentReference(theMenu, "IDMENU___UID"), theAreaTbl, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                //Se non ho figli di tipo Area ne di tipo Menù setto il campo ramo ed il campo foglia a "false" , perchè queste impostazioni mi indicano un menu senza figli
                if (theMenuTbl.Rows.Count == 0 && theAreaTbl.Rows.Count == 0)
                {
                    // No children of either kind: both flags are set to false.
                    theMenu.RAMO_SNG = false;
                    theMenu.FOGLIA_SNG = false;
                    if (theMenu.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    // The reread refreshes theMenu with whatever values the save stored.
                    if (!theMenu.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                //Se ho figli di tipo Menù ma non ho figli di tipo Area setto il campo ramo a "true" e il campo foglia a "false", perchè queste impostazioni mi indicano un menu di tipo Ramo
                if (theMenuTbl.Rows.Count > 0 && theAreaTbl.Rows.Count == 0)
                {
                    // Example: two child menus and no areas give RAMO_SNG true and FOGLIA_SNG
                    // false.
                    theMenu.RAMO_SNG = true;
                    theMenu.FOGLIA_SNG = false;
                    if (theMenu.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    if (!theMenu.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                //Se non ho figli di tipo Menù ma ho figli di tipo Area setto il campo ramo a "false"  e il campo foglia a "true", perchè queste impostazioni mi indicano un menu di tipo Foglia
                if (theMenuTbl.Rows.Count == 0 && theAreaTbl.Rows.Count > 0)
                {
                    // Example: no child menus and three areas give RAMO_SNG false and FOGLIA_SNG
                    // true.
                    theMenu.RAMO_SNG = false;
                    theMenu.FOGLIA_SNG = true;
                    if (theMenu.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    if (!theMenu.Read(theSqlTransaction, out theErrorMessage))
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
        /// Genera l'HTML del menu con i suoi menu figli e le sue aree
        /// </summary>
        /// <param name="theDivMENU"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool GetHTML(out string theDivMENU, out ErrorMessage theErrorMessage)
        {
            // Builds the markup as one string in a fixed order: optional style block, prefix
            // lines, opening wrapper tag with id and class, children sorted by position, closing
            // tag, suffix lines. Each child menu calls its own GetHTML, so the whole subtree
            // renders recursively, and each level indents its children by two more spaces.
            try
            {
                theErrorMessage = null;
                // Starting from an empty string, an entry with no CSS, prefix, children or suffix
                // still produces "<ul>", a newline and "</ul>".
                theDivMENU = "";

                //Appende il CSS
                if (CSS_TXX != null && CSS_TXX != "")
                {
                    theDivMENU = theDivMENU + "<style>";
                    theDivMENU = theDivMENU + Environment.NewLine;
                    // Splitting on CR and LF separately and removing empty entries drops blank
                    // lines and evens out line endings. For example, "a\r\n\r\nb" yields "a" and
                    // "b".
                    foreach (string theRigaCSS in CSS_TXX.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    {
                        theDivMENU = theDivMENU + "  " + theRigaCSS;
                        theDivMENU = theDivMENU + Environment.NewLine;
                    }

                    //Appende il CSS
                    theDivMENU = theDivMENU + "</style>";
                    theDivMENU = theDivMENU + Environment.NewLine;
                }

                //Appendo il prefisso HTML
                if (HTML_TXX != null && HTML_TXX != "")
                {
                    foreach (string theRigaHTML in HTML_TXX.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    {
                        theDivMENU = theDivMENU + theRigaHTML;
                        theDivMENU = theDivMENU + Environment.NewLine;
                    }
                }



                // Example: HTMLTAG_TXC "nav", IDHTML_TXG "m1" and CLASHTML_TXG "top" open with
                // <nav ID="m1" class="top">.
                if (HTMLTAG_TXC != null && HTMLTAG_TXC != "")
                {
                    //Aggiungo il tag con cui voglio delimitare il mio menu
                    theDivMENU = theDivMENU + "<" + HTMLTAG_TXC;
                }
                else{

                //Aggiungo l'elemento "ul"
                theDivMENU = theDivMENU + "<ul";
                }


                if (IDHTML_TXG != null && IDHTML_TXG != "")
                {
                    //Aggiungo l'id all'elemento "ul"
                    theDivMENU = theDivMENU + " ID=\"" + IDHTML_TXG + "\"";
                }

                if (CLASHTML_TXG != null && CLASHTML_TXG != "")
                {
                    //eventuali classi css
                    theDivMENU = theDivMENU + " class=\"" + CLASHTML_TXG + "\"";
                }

                //chiudo il tag aggiunto
                theDivMENU = theDivMENU + ">";
                theDivMENU = theDivMENU + Environment.NewLine;

                MENU theMenu = new MENU();
                DataTable theTabellaMenuDiUnaCertaSezione = new DataTable();
                // Reads direct children only, with no transaction argument. On failure the method
                // returns false straight away with the read's error, leaving the partial markup in
                // the out string.
                if (!theMenu.Read(new ParentReference(this, "IDMENU___UID"), theTabellaMenuDiUnaCertaSezione, out theErrorMessage))
                    return false;

                AREA theArea = new AREA();
                DataTable theTabellaAreaDiUnaCertaSezione = new DataTable();
                if (!theArea.Read(new ParentReference(this, "IDMENU___UID"), theTabellaAreaDiUnaCertaSezione, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // MENU and AREA children share one SortedList so they are interleaved by position
                // rather than grouped by type.
                SortedList theMenuOrdinatiPerPosizione = new SortedList();

                //Reperisco tutti i menu figli di questo menu
                foreach (DataRow theRow in theTabellaMenuDiUnaCertaSezione.Rows)
                {
                    theMenu = new MENU();
                    theMenu.LoadFromDataRow(theRow);
                    // The key is the position padded to eight digits followed by the id. Position
                    // 20 with id "x" gives "00000020x", so string order follows numeric order, and
                    // the id keeps equal positions apart.
                    theMenuOrdinatiPerPosizione.Add((theMenu.POSIZION_ING.ToString("00000000") + theMenu.ID_RGD), theMenu);
                }

                foreach (DataRow theRow in theTabellaAreaDiUnaCertaSezione.Rows)
                {
                    theArea = new AREA();
                    theArea.LoadFromDataRow(theRow);
                    theMenuOrdinatiPerPosizione.Add((theArea.POSIZION_ING.ToString("00000000") + theArea.ID_RGD), theArea);
                }



                // Walks by index because GetByIndex returns the values in key order.
                for (int i = 0; i < theMenuOrdinatiPerPosizione.Count; i++)
                {
                    if (theMenuOrdinatiPerPosizione.GetByIndex(i) is MENU)
                    {

                        theMenu = ((MENU)theMenuOrdinatiPerPosizione.GetByIndex(i));

                        string theMenuHTML = null;
                        // The child renders its own subtree. A failure at any depth aborts the
                        // whole render.
                        if (!theMenu.GetHTML(out theMenuHTML, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        //Appendo l'HTML del menu figlio
                        foreach (string theRigaMenu in theMenuHTML.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                        {
                            // Indents every child line by two spaces, so indentation grows with
                            // depth.
                            theDivMENU = theDivMENU + "  " + theRigaMenu + Environment.NewLine;
                        }

                    }
                    else if (theMenuOrdinatiPerPosizione.GetByIndex(i) is AREA)
                    {
                        theArea = ((AREA)theMenuOrdinatiPerPosizione.GetByIndex(i));

                        string theAreaHTML = null;
                        if (!theArea.GetHTML(out theAreaHTML, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        //Appendo l'HTML dell'area
                        foreach (string theRigaArea in theAreaHTML.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                        {
                            theDivMENU = theDivMENU + "  " + theRigaArea;
                            theDivMENU = theDivMENU + Environment.NewLine;
                        }
                    }
                }

                // Mirrors the opening branch so the tag opened above is the one closed here.
                if (HTMLTAG_TXC != null && HTMLTAG_TXC != "")
                {
                    //Chiudo il tag con cui ho delimitato il mio menu
                    theDivMENU = theDivMENU + "</" + HTMLTAG_TXC + ">";
                }
                else{

                //Chiudo il tag ul
                theDivMENU = theDivMENU + "</ul>";
                }


                //Appendo il suffisso HTML
                if (HTMLSUF_TXX != null && HTMLSUF_TXX != "")
                {

                    // No newline is written after the closing tag, so the first suffix line lands
                    // on the same line, e.g. "</ul><hr/>".
                    foreach (string theRigaHTML in HTMLSUF_TXX.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    {
                        theDivMENU = theDivMENU + theRigaHTML;
                        theDivMENU = theDivMENU + Environment.NewLine;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // On failure the out string is null rather than the partial markup.
                theErrorMessage = new ErrorMessage(ex);
                theDivMENU = null;
                return false;
            }
        }


        /// <summary>
        /// Metodo di copia di un menù
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theIdSezione"></param>
        /// <param name="theIdMenuPadre"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool CopiaMenu(SqlTransaction theSqlTransaction, String theIdSezione, String theIdMenuPadre, out ErrorMessage theErrorMessage)
        {
            // Copies this entry under theIdMenuPadre, or to the top level when that is null, in
            // section theIdSezione. It then copies its child menus recursively, its areas through
            // AREA.CopiaArea and its RUME rows. The copy is created before its children so its new
            // ID_RGD can be passed to them as their parent.
            try
            {
 
                 MENU theMENuPadreDest = null;
                // A null parent id makes the copy top level. A non-null id must exist, or the read
                // fails and the copy is not made.
                if (theIdMenuPadre != null)
                {
                    theMENuPadreDest = new MENU();
                    theMENuPadreDest.ID_RGD = theIdMenuPadre;
                    if (!theMENuPadreDest.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }


                // The destination section must exist. Its id is the one given to the copy.
                SEZN theSezioneDest = new SEZN();
                theSezioneDest.ID_RGD = theIdSezione;
                if (!theSezioneDest.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // ID_RGD null leaves the new id to Create. LIVELLO_ING is recalculated in
                // OnBeforeCreate, and so is IDSEZION_UID when a parent exists. The copied
                // POSIZION_ING is kept unless it is zero.
                MENU theMenuCopia = new MENU()
                {
                   
                   ID_RGD = null,
                   IDSEZION_UID = theSezioneDest.ID_RGD,
                   REGDATA_DTR = null,
                   NOME_TXG = "Copia di " + this.NOME_TXG,
                   POSIZION_ING = this.POSIZION_ING,
                   HTML_TXX = this.HTML_TXX,
                   HTMLSUF_TXX = this.HTMLSUF_TXX,
                   CSS_TXX = this.CSS_TXX,
                   FOGLIA_SNG = this.FOGLIA_SNG,
                   RAMO_SNG = this.RAMO_SNG,
                   LIVELLO_ING = this.LIVELLO_ING,
                   IDHTML_TXG = this.IDHTML_TXG,
                   CLASHTML_TXG = this.CLASHTML_TXG,
                   HTMLTAG_TXC = this.HTMLTAG_TXC,
                   
                };

                //Se ho il menù padre di destinazione lo passo come padre del menù copiato
                if (theMENuPadreDest != null)
                    theMenuCopia.IDMENU_UID = theMENuPadreDest.ID_RGD;
                else
                    theMenuCopia.IDMENU_UID = null;

                            
                // The children copied below use theMenuCopia.ID_RGD, so they depend on Create
                // having filled it.
                if (theMenuCopia.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                //Copio i menù figli
                {
                    DataTable theMENUPadreCercaMENUfiglio = new DataTable();
                    MENU theMENUPadreLeggeMENUfiglio = new MENU();
                    // Children are read from the source entry, not from the new copy.
                    if (!theMENUPadreLeggeMENUfiglio.Read(new ParentReference(this, "IDMENU___UID"), theMENUPadreCercaMENUfiglio, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow theRow in theMENUPadreCercaMENUfiglio.Rows)
                    {
                        MENU theMENURiga = new MENU();
                        theMENURiga.LoadFromDataRow(theRow);
                        // Rows found through this entry's IDMENU___UID match a non-null id, so
                        // they take the first branch and are copied under the new copy.
                        if (theMENURiga.IDMENU_UID != null)
                        {
                            // Each child copy repeats the whole procedure, so the subtree is
                            // duplicated depth first.
                            if (!theMENURiga.CopiaMenu(theSqlTransaction, theSezioneDest.ID_RGD, theMenuCopia.ID_RGD, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                        }
                        else
                        {
                            if (!theMENURiga.CopiaMenu(theSqlTransaction, theSezioneDest.ID_RGD, null, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                }

                //Copio le aree figlie
                {
                    DataTable theMenuPadreCercaArea = new DataTable();
                    AREA theMenuPadreLeggeArea = new AREA();
                    if (!theMenuPadreLeggeArea.Read(new ParentReference(this, "IDMENU___UID"), theMenuPadreCercaArea, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow theRow in theMenuPadreCercaArea.Rows)
                    {
                        AREA theAREARiga = new AREA();
                        theAREARiga.LoadFromDataRow(theRow);
                        // Each area is copied and attached to the new copy's id.
                        if (!theAREARiga.CopiaArea(theSqlTransaction, theMenuCopia.ID_RGD, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }

                //Riga menu padre Ruolo
                {
                    DataTable theTabellaRigaMenuPadreRuolo = new DataTable();
                    RUME theRigaDataModeRigheMenuPadreRuolo = new RUME();
                    if (!theRigaDataModeRigheMenuPadreRuolo.Read(new ParentReference(this, "IDMENU___UID"), theTabellaRigaMenuPadreRuolo, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow theRowRigaRuolo in theTabellaRigaMenuPadreRuolo.Rows)
                    {
                        RUME theRuoloRiga = new RUME();
                        theRuoloRiga.LoadFromDataRow(theRowRigaRuolo);
                        // Each RUME copy receives only the new parent id and IDRUOLO_UID. Its null
                        // ID_RGD leaves the new id to Create.
                        RUME theRigaRuoloCopia = new RUME()
                        {
                            ID_RGD = null,
                            IDMENU_UID = theMenuCopia.ID_RGD,
                            IDRUOLO_UID = theRuoloRiga.IDRUOLO_UID,
                        };

                        if (theRigaRuoloCopia.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }


                return true;
            }
            catch (Exception ex)
            {
                // Rows already created in the transaction before a failure remain until the caller
                // commits or rolls back.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #endregion

        #region Metodi Pubblici User Interface

        /// <summary>
        /// Ritorna il tag con cui delimitare il menù
        /// </summary>
        /// <param name="theCustomData"></param>
        /// <param name="theParentKeys"></param>
        /// <param name="theListaTAG"></param>
        /// <param name="theDefaultValue"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool UIGetListaTAG(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<Object, string>> theListaTAG, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            // Supplies the fixed list of choices for HTMLTAG_TXC as value and label pairs.
            // theCustomData and theParentKeys are not read, and theDefaultValue is always null.
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTAG = new List<KeyValuePair<Object, string>>();

                // The empty choice leaves HTMLTAG_TXC blank, which GetHTML renders as a "ul"
                // wrapper.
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
		#endregion 
	}
}
