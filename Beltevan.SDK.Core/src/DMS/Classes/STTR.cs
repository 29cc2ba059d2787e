/*
 * Defines the STTR record linking an origin STCL (IDSTCLPR_UID) to a destination STCL
 * (IDSTCLDS_UID), with notification settings NOTEMAIL_EML and NOTPRIOR_NMC. Its create and update
 * hooks refuse any row whose origin STCL is flagged POZZO_SNG. UIGetListaPriorita returns a fixed
 * three-entry priority list. UIGetListaStatiDestinazione queries LISTSTATIDESTINAZIONE for
 * destination choices, labels system STTO states, and keeps the current destination in the list
 * even when the query omits it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Taldaro.Logger.Core;

namespace Beltevan.SDK.Core.Modules.DMS.Classes {
  [TableBinding("SYS_DMS_STTR", false, true, false)]
  [ModelNumber("MSTSYS-PRJ-ERP-DMS-STTR")]
  public class STTR : BoundEntity {
    [FieldBinding("IDSTCLDS_UID", null, false, true, "Id Stato della Classe Documentale di Destinazione")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(STCL))]
    [PartNumber("AN8366KD")]
    public String IDSTCLDS_UID;

    [FieldBinding("IDSTCLPR_UID", null, false, false, "Id Stato della Classe Documentale di Provenienza")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(STCL))]
    [PartNumber("AN7366KD")]
    public String IDSTCLPR_UID;

    [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
    [FieldRuleDate("DTR", true)]
    [PartNumber("AN6366KD")]
    public DateTime? REGDATA_DTR;

    [FieldBinding("NOTEMAIL_EML", null, true, true, "Email del Mittente per Notifiche")]
    [FieldRuleString("EML", false, null)]
    [PartNumber("SN8366XD")]
    public String NOTEMAIL_EML;

    /// <summary>
    /// Reads the origin STCL inside the caller's transaction; a POZZO_SNG origin returns false with
    /// a message before base.OnBeforeCreate runs, so no STTR can be created from such an STCL.
    /// </summary>
    protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
      try {

        STCL theSTCL = new STCL();
        theSTCL.ID_RGD = this.IDSTCLPR_UID;
        if (!theSTCL.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        if (theSTCL.POZZO_SNG) {
          theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile creare questo Stato perché lo Stato di Provenienza è nella condizione 'Pozzo'.");
          return false;
        }

        return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
      }
      catch (Exception theException) {
        theErrorMessage = new ErrorMessage(theException);
        return false;
      }
    }

    /// <summary>
    /// Same POZZO_SNG check as on create, applied to the origin currently on the record, so
    /// changing IDSTCLPR_UID to a POZZO_SNG STCL is refused too.
    /// </summary>
    protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
      try {

        STCL theSTCL = new STCL();
        theSTCL.ID_RGD = this.IDSTCLPR_UID;
        if (!theSTCL.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        if (theSTCL.POZZO_SNG) {
          theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile mofificare questo Stato perché lo Stato di Provenienza è nella condizione 'Pozzo'.");
          return false;
        }

        return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
      }
      catch (Exception theException) {
        theErrorMessage = new ErrorMessage(theException);
        return false;
      }
    }

    public Boolean UIGetListaPriorita(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaPriorita, out Object theDefaultValue, out ErrorMessage theErrorMessage) {
      try {
        theErrorMessage = null;
        theDefaultValue = null;
        theListaPriorita = new List<KeyValuePair<object, string>>();

        // Keys are decimals 1M to 3M, matching the Decimal type of NOTPRIOR_NMC, whose default 3M
        // is the "Alta" entry.
        theListaPriorita.Add(new KeyValuePair<object, string>(1M, "Bassa"));
        theListaPriorita.Add(new KeyValuePair<object, string>(2M, "Media"));
        theListaPriorita.Add(new KeyValuePair<object, string>(3M, "Alta"));

        return true;
      }
      catch (Exception theException) {
        theErrorMessage = new ErrorMessage(theException);
        theListaPriorita = null;
        theDefaultValue = null;
        return false;
      }
    }

    /// <summary>
    /// Lists destination STCL choices for this STTR's origin without a transaction; a null
    /// IDSTCLPR_UID returns an empty list and true, and theDefaultValue stays null.
    /// </summary>
    public Boolean UIGetListaStatiDestinazione(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaStatiDestinazione, out Object theDefaultValue, out ErrorMessage theErrorMessage) {
      try {
        theErrorMessage = null;
        theDefaultValue = null;
        theListaStatiDestinazione = new List<KeyValuePair<object, string>>();

        STCL theSTCL = null;
        if (this.IDSTCLPR_UID != null) {
          theSTCL = new STCL();
          theSTCL.ID_RGD = this.IDSTCLPR_UID;
          if (!theSTCL.Read(out theErrorMessage)) {
            throw new ErrorMessageException(theErrorMessage);
          }
        }

        if (theSTCL != null) {

          STTO theSTTO = new STTO();
          theSTTO.ID_RGD = theSTCL.IDSTAGEN_UID;
          if (!theSTTO.Read(out theErrorMessage)) {
            throw new ErrorMessageException(theErrorMessage);
          }

          CLDC theCLDC = new CLDC();
          theCLDC.ID_RGD = theSTCL.IDCLADOC_UID;
          if (!theCLDC.Read(out theErrorMessage)) {
            throw new ErrorMessageException(theErrorMessage);
          }

          DataTable dtStati = null;
          Queries.LISTSTATIDESTINAZIONE theLISTSTATIDESTINAZIONE = new Queries.LISTSTATIDESTINAZIONE();
          theLISTSTATIDESTINAZIONE.INPUT_ID_CLASSE_DOC.Value = theCLDC.ID_RGD;
          theLISTSTATIDESTINAZIONE.INPUT_ID_STATO_CLAPROV.Value = theSTCL.ID_RGD;
          // LISTSTATIDESTINAZIONE takes the CLDC id and the origin STCL id; rows are read by
          // column name, so the query must return ID_______RGD, NOME_____TXG and SISTEMA__SNG.
          if (!SqlServerDriver.ReadCustomTable(theLISTSTATIDESTINAZIONE, out dtStati, out theErrorMessage)) {
            throw new ErrorMessageException(theErrorMessage);
          }

          Boolean theStatoTrovato = false;

          foreach (DataRow theDataRow in dtStati.Rows) {
            String theId = theDataRow["ID_______RGD"].ToString();
            String theNome = theDataRow["NOME_____TXG"].ToString();

            // Boolean.ToString gives "True" for a true bit, while false or DBNull gives something
            // else, so those rows keep the plain name.
            if (theDataRow["SISTEMA__SNG"].ToString() == "True") {
              theListaStatiDestinazione.Add(new KeyValuePair<object, string>(theId, theNome + " (di sistema)"));
            }
            else {
              theListaStatiDestinazione.Add(new KeyValuePair<object, string>(theId, theNome));
            }

            // Case-insensitive match notes that the record's current IDSTCLDS_UID is already among
            // the query results.
            if (this.IDSTCLDS_UID != null && this.IDSTCLDS_UID.ToLower() == theId.ToLower()) {
              theStatoTrovato = true;
            }
          }

          // If the current IDSTCLDS_UID was not returned by the query, it is read and appended
          // with the same labelling, so an existing destination stays in the list.
          if (this.IDSTCLDS_UID != null && !theStatoTrovato) {
            STCL theDestinationSTCL = new STCL();
            theDestinationSTCL.ID_RGD = this.IDSTCLDS_UID;
            if (!theDestinationSTCL.Read(out theErrorMessage)) {
              throw new ErrorMessageException(theErrorMessage);
            }

            STTO theDestinationSTTO = new STTO();
            theDestinationSTTO.ID_RGD = theDestinationSTCL.IDSTAGEN_UID;
            if (!theDestinationSTTO.Read(out theErrorMessage)) {
              throw new ErrorMessageException(theErrorMessage);
            }
            if (theDestinationSTTO.SISTEMA_SNG) {
              theListaStatiDestinazione.Add(new KeyValuePair<object, string>(theDestinationSTCL.ID_RGD, theDestinationSTTO.NOME_TXG + " (di sistema)"));
            }
            else {
              theListaStatiDestinazione.Add(new KeyValuePair<object, string>(theDestinationSTCL.ID_RGD, theDestinationSTTO.NOME_TXG));
            }
          }

        }

        return true;
      }
      catch (Exception theException) {
        theErrorMessage = new ErrorMessage(theException);
        theListaStatiDestinazione = null;
        theDefaultValue = null;
        return false;
      }
    }

    /// <summary>
    /// Defaults to 3M on new instances; UIGetListaPriorita offers 1M, 2M and 3M for it.
    /// </summary>
    [FieldBinding("NOTPRIOR_NMC", null, true, true, "Priorità delle Notifiche")]
    [FieldRuleNumeric(1, 3, 0, 3)]
    [PartNumber("SN9366XD")]
    public Decimal NOTPRIOR_NMC = 3M;
	}
}
