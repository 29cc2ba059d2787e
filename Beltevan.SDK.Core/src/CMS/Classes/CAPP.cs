/*
 * Defines a database-bound entity mapped to table MDL_CMS_CAPP, whose fields link a record to a
 * PAGN or a SEZN, to a TAPP and to a SEZN template section, and hold HTML, CSS and configuration
 * text. The create hook fills the page or section link from the owner entity, refuses a record
 * bound to both, and takes a default configuration from the linked TAPP when none is given. The
 * delete hook first removes RCAP rows tied to the record. A copy method clones the record under a
 * new PAGN or SEZN and then clones its RCAP rows, and two UI helpers return key and label lists.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
  /// <summary>
  /// Binds the class to table MDL_CMS_CAPP; each public field below is mapped to a column by its
  /// FieldBinding, whose column name can differ from the field name, for example IDTAPP_UID maps to
  /// IDTAPP___UID.
  /// </summary>
  [ TableBinding("MDL_CMS_CAPP" , false , true , false ) ]
  [ ModelNumber("MSTMDL-PRJ-ERP-CMS-CAPP")]
  public class CAPP : BoundEntity
  {
    /// <summary>
    /// Links to a SEZN and is copied unchanged by CopiaContenutoApplicazione, unlike IDSEZION_UID,
    /// which the copy replaces.
    /// </summary>
    [ FieldBinding("IDPAGSEZ_UID"  , null , true , true , "Id Sezione del Template della Pagina" ) , FieldRuleString("UID" , false , null ) , ParentBinding( typeof( SEZN ))]
    [ PartNumber("HN8376CD")]
    public string IDPAGSEZ_UID;

    /// <summary>
    /// Set or cleared by OnBeforeCreate from the owner entity; when set, UIGetListaSezioniTemplate
    /// reads this PAGN in place of the owner.
    /// </summary>
    [ FieldBinding("IDPAGINA_UID"  , null , false , false , "Id Pagina" ) , FieldRuleString("UID" , false , null ) , ParentBinding( typeof( PAGN ))]
    [ PartNumber("UN0366YD")]
    public string IDPAGINA_UID;

    /// <summary>
    /// OnBeforeCreate uses this key to read the TAPP whose TEMPCONF_TXX becomes the default
    /// CONFIGUR_TXX.
    /// </summary>
    [ FieldBinding("IDTAPP___UID"  , null , false , true , "Id Tipo Applicazione" ) , FieldRuleString("UID" , true , null ) , ParentBinding( typeof( TAPP ))]
    [ PartNumber("UN3366YD")]
    public string IDTAPP_UID;

    /// <summary>
    /// OnBeforeCreate rejects a record that has both this and IDPAGINA_UID set.
    /// </summary>
    [ FieldBinding("IDSEZION_UID"  , null , false , false , "Id Sezione" ) , FieldRuleString("UID" , false , null ) , ParentBinding( typeof( SEZN ))]
    [ PartNumber("UN1366YD")]
    public string IDSEZION_UID;

    [ FieldBinding("CSS______TXX"  , null , true , true , "Testo CSS" ) , FieldRuleString("TXX" , false , null )]
    [ PartNumber("UN5366YD")]
    public string CSS_TXX;

    [ FieldBinding("HTMLTAG__TXC"  , null , true , true , "Tag HTML" ) , FieldRuleString(0 , 50 , null , false , null )]
    [ PartNumber("NN1376BD")]
    public string HTMLTAG_TXC;

    [ FieldBinding("CLASHTML_TXG"  , null , true , true , "Classe HTML" ) , FieldRuleString("TXG" , false , null )]
    [ PartNumber("UN9366YD")]
    public string CLASHTML_TXG;

    [ FieldBinding("IDHTML___TXG"  , null , true , true , "Id HTML" ) , FieldRuleString("TXG" , false , null )]
    [ PartNumber("UN7366YD")]
    public string IDHTML_TXG;

    [ FieldBinding("HTMLPREF_TXX"  , null , true , true , "Prefisso HTML" ) , FieldRuleString("TXX" , false , null )]
    [ PartNumber("GN1376ED")]
    public string HTMLPREF_TXX;

    [ FieldBinding("POSIZION_ING"  , null , true , true , "Posizione" ) , FieldRuleNumeric("ING" , 0d )]
    [ PartNumber("UN4366YD")]
    public long POSIZION_ING;

    /// <summary>
    /// CopiaContenutoApplicazione prefixes this with "Copia di " on the clone.
    /// </summary>
    [ FieldBinding("NOME_____TXG"  , null , true , true , "Nome" ) , FieldRuleString("TXG" , true , null )]
    [ PartNumber("UN2366YD")]
    public string NOME_TXG;

    [ FieldBinding("HTMLSUFF_TXX"  , null , true , true , "Suffisso HTML" ) , FieldRuleString("TXX" , false , null )]
    [ PartNumber("GN2376ED")]
    public string HTMLSUFF_TXX;

    [ FieldBinding("HTMAUTOR_TXX"  , null , true , true , "Html utente non autorizzato" ) , FieldRuleString("TXX" , false , null )]
    [ PartNumber("EN1376DD")]
    public string HTMAUTOR_TXX;

    /// <summary>
    /// When null or empty at creation, OnBeforeCreate fills it from the linked TAPP.
    /// </summary>
    [ FieldBinding("CONFIGUR_TXX"  , null , true , true , "Configurazione" ) , FieldRuleString("TXX" , false , null )]
    [ PartNumber("UN8366YD")]
    public string CONFIGUR_TXX;

    [ FieldBinding("HTMAUTEN_TXX"  , null , true , true , "Html utente non autenticato" ) , FieldRuleString("TXX" , false , null )]
    [ PartNumber("EN0376DD")]
    public string HTMAUTEN_TXX;

    /// <summary>
    /// Runs before insert. The owner type decides the link: with a SEZN owner whose ID_RGD is S1,
    /// IDSEZION_UID becomes S1 and IDPAGINA_UID null; with a PAGN owner it is the reverse. With any
    /// other owner the caller's values stand.
    /// </summary>
    protected override bool OnBeforeCreate(
      SqlTransaction theSqlTransaction ,
      out ErrorMessage theErrorMessage
    )
    {
      // Any exception, including the ErrorMessageException thrown when the TAPP read fails, lands
      // in the catch and becomes a false return with an ErrorMessage built from it.
      try
      {
        // Se l'owner entity e di tipo Sezione aggancio il Contenuto Applicazione alla Sezione
        if (this.OwnerEntity is SEZN)
        {
          this.IDSEZION_UID = ((SEZN)this.OwnerEntity).ID_RGD;
          this.IDPAGINA_UID = null;
        }
        // Se l'owner entity è di tipo Pagina aggancio il Contenuto Applicazione alla Pagina
        else if (this.OwnerEntity is PAGN)
        {
          this.IDSEZION_UID = null;
          this.IDPAGINA_UID = ((PAGN)this.OwnerEntity).ID_RGD;
        }

        // This can only be true when the owner is neither SEZN nor PAGN, because each branch above
        // clears one of the two links.
        if ((this.IDSEZION_UID != null) && (this.IDPAGINA_UID != null))
        {
          theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare un Contenuto Applicazione agganciato ad una Pagina e contemporaneamente ad una Sezione.");
          return false;
        }

        // Imposto la configurazione di default del tipo contenuto applicazione.
        if ((this.CONFIGUR_TXX == null) || (this.CONFIGUR_TXX == ""))
        {
          // Reads the TAPP passing the same transaction as the insert; a failed read aborts the
          // create with false.
          TAPP theTAPP = new TAPP();
          theTAPP.ID_RGD = this.IDTAPP_UID;
          if (!theTAPP.Read(theSqlTransaction, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);

          this.CONFIGUR_TXX = theTAPP.TEMPCONF_TXX;
        }

        // The base hook runs only after the links and configuration are settled, and its result
        // becomes this method's result.
        return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        return false;
      }
    }

    protected override bool OnBeforeDelete(
      SqlTransaction theSqlTransaction ,
      string theCausal ,
      out ErrorMessage theErrorMessage
    )
    {
      try
      {
        // Asks RCAP to delete the rows tied to this record through the IDCAPP___UID parent
        // reference, before the base hook; if that delete fails, the throw skips the base call and
        // the method returns false.
        RCAP theRCAP = new RCAP();
        if (!theRCAP.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDCAPP___UID"), out theErrorMessage))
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
    /// Clones this record under the PAGN given by theIdPagina or the SEZN given by theIdSezione,
    /// then clones its RCAP rows onto the clone. Passing both is refused; passing neither leaves
    /// both links unset on the clone before Create.
    /// </summary>
    public bool CopiaContenutoApplicazione(
      SqlTransaction theSqlTransaction ,
      string theIdPagina,
      string theIdSezione,
      out ErrorMessage theErrorMessage
    )
    {
      try
      {
        // Verifico che la pagina o la sezione siano valorizzati correttamente.
        // I due valori non possono stare insieme entrambi valorizzati
        if ((theIdPagina != null) && (theIdSezione != null))
        {
          theErrorMessage = new ErrorMessage("Attenzione! Non è possibile copiare un Contenuto Applicazione da una Pagina ad una Sezione e viceversa.");
          return false;
        }

        // Istanzio le variabili di tipo entita per riferimento
        PAGN theNewPAGN = null;
        SEZN theNewSEZN = null;

        // Reading the target first makes a missing PAGN or SEZN fail the copy before anything is
        // inserted, and the link is then taken from the read entity's ID_RGD.
        if (theIdPagina != null)
        {
          theNewPAGN = new PAGN();
          theNewPAGN.ID_RGD = theIdPagina;

          if (!theNewPAGN.Read(theSqlTransaction, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);
        }
        else if (theIdSezione != null)
        {
          theNewSEZN = new SEZN();
          theNewSEZN.ID_RGD = theIdSezione;

          if (!theNewSEZN.Read(theSqlTransaction, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);
        }

        CAPP theNewCAPP = new CAPP();

        // ID_RGD starts null and is read after Create as the parent key for the cloned RCAP rows.
        theNewCAPP.ID_RGD = null;

        theNewCAPP.IDPAGSEZ_UID = this.IDPAGSEZ_UID;
        theNewCAPP.IDTAPP_UID = this.IDTAPP_UID;

        // Imposto o la pagina o la sezione
        if (theNewPAGN != null)
        {
          theNewCAPP.IDPAGINA_UID = theNewPAGN.ID_RGD;
          theNewCAPP.IDSEZION_UID = null;
        }
        else if (theNewSEZN != null)
        {
          theNewCAPP.IDPAGINA_UID = null;
          theNewCAPP.IDSEZION_UID = theNewSEZN.ID_RGD;
        }

        // For NOME_TXG "Home" the clone is named "Copia di Home"; a null name gives "Copia di "
        // alone, since C# string concatenation treats null as empty.
        theNewCAPP.NOME_TXG = "Copia di " + this.NOME_TXG;
        theNewCAPP.POSIZION_ING = this.POSIZION_ING;
        theNewCAPP.CSS_TXX = this.CSS_TXX;
        theNewCAPP.CONFIGUR_TXX = this.CONFIGUR_TXX;
        theNewCAPP.CLASHTML_TXG = this.CLASHTML_TXG;
        theNewCAPP.IDHTML_TXG = this.IDHTML_TXG;
        theNewCAPP.HTMLTAG_TXC = this.HTMLTAG_TXC;
        theNewCAPP.HTMAUTEN_TXX = this.HTMAUTEN_TXX;
        theNewCAPP.HTMAUTOR_TXX = this.HTMAUTOR_TXX;
        theNewCAPP.HTMLPREF_TXX = this.HTMLPREF_TXX;
        theNewCAPP.HTMLSUFF_TXX = this.HTMLSUFF_TXX;

        // Create must succeed before the RCAP loop, because each cloned RCAP takes
        // theNewCAPP.ID_RGD as its IDCAPP_UID.
        if (theNewCAPP.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
          throw new ErrorMessageException(theErrorMessage);

        // Adesso creo i ruoli del content application
        DataTable theDataTable = new DataTable();
        RCAP theRCAP = new RCAP();

        // Loads the RCAP rows of the source record, not the clone, through the IDCAPP___UID
        // reference, in the same transaction.
        if (!theRCAP.Read(new BoundEntity.ParentReference(this, "IDCAPP___UID"), theDataTable, theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        foreach (DataRow theRowRuoli in theDataTable.Rows)
        {
          theRCAP = new RCAP();
          // Each row is loaded into an entity so its IDTAPR_UID and IDRUOCMS_UID can be copied;
          // only those two fields and the new parent link carry over.
          theRCAP.LoadFromDataRow(theRowRuoli);

          RCAP theNewRCAP = new RCAP();

          theNewRCAP.ID_RGD = null;
          theNewRCAP.IDCAPP_UID = theNewCAPP.ID_RGD;
          theNewRCAP.IDTAPR_UID = theRCAP.IDTAPR_UID;
          theNewRCAP.IDRUOCMS_UID = theRCAP.IDRUOCMS_UID;

          // One failed insert ends the copy with false; earlier inserts are not undone here, so
          // their fate rests with the caller's transaction.
          if (theNewRCAP.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
            throw new ErrorMessageException(theErrorMessage);
        } // fine foreach

        return true;
      }
      catch (Exception ex)
      {
        theErrorMessage = new ErrorMessage(ex);
        return false;
      }
    }

    /// <summary>
    /// Builds key and label pairs of template sections for this record's PAGN. The PAGN is read
    /// fresh from IDPAGINA_UID when set, otherwise taken from a PAGN owner entity; with neither, an
    /// empty list is returned with true. theDefaultValue is null on every path.
    /// </summary>
    public bool UIGetListaSezioniTemplate(
        object theCustomData ,
        SortedList theParentKeys ,
        out List<KeyValuePair<Object, String>> theListaSezioniTemplate ,
        out Object theDefaultValue ,
        out ErrorMessage theErrorMessage
    )
    {
      try
      {
        theErrorMessage = null;
        theDefaultValue = null;
        theListaSezioniTemplate = new List<KeyValuePair<object, string>>();

        // prelevo la pagina in valore nella CAPP da inserire.
        PAGN theContoPagina = null;
        if ((this.OwnerEntity != null) && (this.OwnerEntity is PAGN))
        {
          theContoPagina = (PAGN)this.OwnerEntity;
        }

        if (this.IDPAGINA_UID != null)
        {
          theContoPagina = new PAGN();
          theContoPagina.ID_RGD = this.IDPAGINA_UID;

          // This read takes no transaction, unlike the reads in the create and copy paths.
          if (!theContoPagina.Read(out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);
        }

        if (theContoPagina != null)
        {
          DataTable theDataTable = new DataTable();

          if (!theContoPagina.GetListaSezioniTemplateDesktop(out theDataTable, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);

          foreach (DataRow theRow in theDataTable.Rows)
          {
            // Each row gives its ID_______RGD column as key and NOME as label, both turned to
            // strings; a DBNull cell becomes an empty string through ToString.
            string theId = theRow["ID_______RGD"].ToString();
            string nome = theRow["NOME"].ToString();

            theListaSezioniTemplate.Add(new KeyValuePair<Object, String>(theId, nome));

          }

        }



        return true;
      }
      catch (Exception ex)
      {
        // On failure the list is null, not empty, so callers must check the return value before
        // using it.
        theErrorMessage = new ErrorMessage(ex);
        theListaSezioniTemplate = null;
        theDefaultValue = null;
        return false;
      }
    }

    /// <summary>
    /// Returns a fixed list of HTML element names, each used as both key and label, without
    /// touching the database; theDefaultValue stays null.
    /// </summary>
    public bool UIGetListaTAG(
        object theCustomData ,
        SortedList theParentKeys ,
        out List<KeyValuePair<Object, String>> theListaTAG ,
        out Object theDefaultValue ,
        out ErrorMessage theErrorMessage
    )
    {
      try
      {
        theErrorMessage = null;
        theDefaultValue = null;
        theListaTAG = new List<KeyValuePair<object, string>>();

        // The entry with empty key and label comes first, ahead of the eight element names in
        // alphabetical order.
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
        // Mirrors the other helper: on failure both the list and the default value are null.
        theErrorMessage = new ErrorMessage(ex);
        theListaTAG = null;
        theDefaultValue = null;
        return false;
      }
    }
  }
}
