/*
 * Defines the STDC record, bound to table SYS_DMS_STDC, which links a GSDC document (IDDOCUM_UID)
 * to an STCL record (IDSTACLA_UID) and reacts to its own lifecycle. Validate refuses the record
 * when the STCL is flagged TERMINAL_SNG or POZZO_SNG and a CMPO field of the document's CLDC with
 * CARDINAL_TXC "11" or "1N" has no value. After creation, the GSDC's IDULTSTA_UID is set to
 * IDSTACLA_UID. If exactly one STTR is found through GETTRANSIZIONEPROVENIENZA, one STIN is then
 * written per distinct TRNE address, and those STIN rows are removed before deletion.
 * UIGetListaStatiDocumentoAmmessi builds the id/name list of STCL choices for a document, outside
 * any caller transaction.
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
  /// <summary>
  /// Each field's column name is padded with underscores to twelve characters (IDDOCUM__UID for
  /// IDDOCUM_UID), and the ParentReference calls below use that column form, not the field name.
  /// </summary>
  [TableBinding("SYS_DMS_STDC", false, true, false)]
  [ModelNumber("MSTSYS-PRJ-ERP-DMS-STDC")]
  public class STDC : BoundEntity {
    /// <summary>
    /// Id of the parent GSDC; Validate, OnAfterCreate and the transition lookup all read that GSDC
    /// through it.
    /// </summary>
    [FieldBinding("IDDOCUM__UID", null, false, false, "Id Documento")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(GSDC))]
    [PartNumber("BN5366KD")]
    public String IDDOCUM_UID;

    /// <summary>
    /// Id of the STCL this row points at; OnAfterCreate copies it into the GSDC's IDULTSTA_UID, and
    /// the UI list compares it case-insensitively against candidate ids.
    /// </summary>
    [FieldBinding("IDSTACLA_UID", null, false, true, "Id Stato della Classe Documentale")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(STCL))]
    [PartNumber("BN4366KD")]
    public String IDSTACLA_UID;

    [FieldBinding("OWNER____OWN", "NEWID()", false, false, "Autore Registrazione Record")]
    [FieldRuleString("OWN", false, null)]
    [PartNumber("BN3366KD")]
    public String OWNER_OWN;

    [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
    [FieldRuleDate("DTR", true)]
    [PartNumber("BN1366KD")]
    public DateTime? REGDATA_DTR;

    [FieldBinding("NOTE_____TXX", null, false, true, "Note")]
    [FieldRuleString("TXX", false, null)]
    [PartNumber("BN2366KD")]
    public String NOTE_TXX;

    /// <summary>
    /// Runs inside the caller's transaction and reports failure as false with theErrorMessage set
    /// rather than by throwing; each failed Read is rethrown as ErrorMessageException and turned
    /// back into a message by the catch at the end.
    /// </summary>
    public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
      try {

        /* Controllo Campi Obbligatori */
        STCL theSTCL = new STCL();
        theSTCL.ID_RGD = this.IDSTACLA_UID;
        if (!theSTCL.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        // The mandatory-field check applies only when the STCL is flagged TERMINAL_SNG or
        // POZZO_SNG; any other STCL goes straight to the base validation.
        if (theSTCL.TERMINAL_SNG || theSTCL.POZZO_SNG) {
          GSDC theDocument = new GSDC();
          theDocument.ID_RGD = this.IDDOCUM_UID;
          if (!theDocument.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

          /* Recupero dei Campi di Classe */
          CLDC theCLDC = new CLDC();
          // The CMPO fields come from the document's CLDC, not from the STCL, so documents of
          // different CLDC meet different field lists for the same IDSTACLA_UID.
          theCLDC.ID_RGD = theDocument.IDCLADOC_UID;
          if (!theCLDC.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

          CMPO theCMPO = new CMPO();
          DataTable theDataTable = new DataTable();
          // Fills theDataTable with the CMPO rows whose IDCLADOC_UID column refers to theCLDC;
          // each row is reloaded into a fresh CMPO inside the loop.
          if (!theCMPO.Read(new BoundEntity.ParentReference(theCLDC, "IDCLADOC_UID"), theDataTable, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
          foreach (DataRow theDataRow in theDataTable.Rows) {
            theCMPO = new CMPO();
            theCMPO.LoadFromDataRow(theDataRow);

            /* Controllo Campi Obbligatori */
            if (theCMPO.CARDINAL_TXC == "11" || theCMPO.CARDINAL_TXC == "1N") {
              // Only CMPO rows whose CARDINAL_TXC is exactly "11" or "1N" get here; the comparison
              // is case-sensitive, so "1n" is skipped.
              DataTable dtCampoValore = null;
              Queries.GETVALORE theGETVALORE = new Queries.GETVALORE();
              theGETVALORE.INPUT_ID_CAMPO.Value = theCMPO.ID_RGD;
              theGETVALORE.INPUT_ID_DOCUMENTO.Value = theDocument.ID_RGD;
              // GETVALORE runs with this CMPO's id and the document's id; any returned row counts
              // as a value, whatever it holds.
              if (!SqlServerDriver.ReadCustomTable(theGETVALORE, theSqlTransaction, out dtCampoValore, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

              // The first field with no row ends validation with false, so the message names one
              // field even when several are empty, and base.Validate is not reached.
              if (dtCampoValore.Rows.Count == 0) {
                theErrorMessage = new ErrorMessage("ATTENZIONE! Il Documento non può assumere lo stato selezionato perché il campo obbligatorio '" + theCMPO.NOME_TXG + "' non è stato valorizzato.");
                return false;
              }
            }

          }

        }

        // Validate ends by running the validation of the base class, so a state that
        // passes the mandatory-field check must still pass the base class rules before it is
        // accepted.
        return base.Validate(theSqlTransaction, out theErrorMessage);
      }
      catch (Exception theException) {
        // Catches both wrapped read failures and unexpected exceptions, so the caller always gets
        // false plus theErrorMessage instead of an exception.
        theErrorMessage = new ErrorMessage(theException);
        return false;
      }
    }

    /// <summary>
    /// Runs in the given transaction: first records this STDC's IDSTACLA_UID as the GSDC's
    /// IDULTSTA_UID, then creates STIN rows for the recipients of the originating STTR.
    /// theNeedReload is left as passed in.
    /// </summary>
    protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref Boolean theNeedReload, out ErrorMessage theErrorMessage) {
      try {

        /* Recupero del Documento */
        GSDC theGSDC = new GSDC();
        theGSDC.ID_RGD = this.IDDOCUM_UID;
        if (!theGSDC.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        theGSDC.IDULTSTA_UID = this.IDSTACLA_UID;
        // Update must return UpdateResult.Success; any other result aborts the hook with false
        // through the catch below.
        if (theGSDC.Update(theSqlTransaction, out theErrorMessage) != UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);

        /* Recupero Transizione di Provenienza */
        STTR theSTTR = null;
        // The Boolean result is not checked; only theSTTR matters, and it stays null unless the
        // query returned exactly one row, in which case no STIN is created.
        GetTransizioneProvenienza(theSqlTransaction, out theSTTR, out theErrorMessage);
        if (theSTTR != null) {
          /* Creazione Notifiche Interne */
          TRNE theTRNE = new TRNE();
          DataTable dtRecipients = new DataTable();
          // Loads every TRNE row whose IDSTTR___UID column points at the found STTR.
          if (!theTRNE.Read(new BoundEntity.ParentReference(theSTTR, "IDSTTR___UID"), dtRecipients, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

          SortedList lsRecipients = new SortedList();
          foreach (DataRow theRow in dtRecipients.Rows) {

            theTRNE = new TRNE();
            theTRNE.LoadFromDataRow(theRow);

            // Keys are lowercased and trimmed, so addresses differing only in case or surrounding
            // spaces collapse to one entry and the first TRNE read supplies ALLDOCUM_SNG; a null
            // EMAIL_EML throws here and the catch turns it into false.
            if (!lsRecipients.Contains(theTRNE.EMAIL_EML.ToLower().Trim())) {
              lsRecipients.Add(theTRNE.EMAIL_EML.ToLower().Trim(), theTRNE);
            }

          }

          // SortedList enumerates by key, so STIN rows are created one per distinct address in
          // ascending order of the normalized address.
          for (Int32 i = 0; i < lsRecipients.Count; i++) {
            TRNE theNextTRNE = (TRNE)lsRecipients.GetByIndex(i);

            STIN theSTIN = new STIN();
            theSTIN.ALLDOCUM_SNG = theNextTRNE.ALLDOCUM_SNG;
            theSTIN.EMAIL_EML = theNextTRNE.EMAIL_EML;
            // Links each STIN to this STDC by its ID_RGD, which is how OnBeforeDelete finds and
            // deletes them.
            theSTIN.IDSTDC_UID = this.ID_RGD;
            if (theSTIN.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success) throw new ErrorMessageException(theErrorMessage);

          }

        }

        return true;
      }
      catch (Exception theException) {
        theErrorMessage = new ErrorMessage(theException);
        return false;
      }
    }

    /// <summary>
    /// Deletes the STIN rows linked through IDSTDC___UID before running the base pre-delete hook;
    /// if that delete fails, the base hook is skipped and false is returned.
    /// </summary>
    protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, String theCausal, out ErrorMessage theErrorMessage) {
      try {

        STIN theSTIN = new STIN();
        if (!theSTIN.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDSTDC___UID"), out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
      }
      catch (Exception theException) {
        theErrorMessage = new ErrorMessage(theException);
        return false;
      }
    }

    /// <summary>
    /// Entry for callers without a transaction: opens one from SqlServerDriver, delegates to the
    /// private overload, commits on true and rolls back on false or on any exception.
    /// </summary>
    public Boolean GetTransizioneProvenienza(out STTR theSTTR, out ErrorMessage theErrorMessage) {
      try {

        SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();

        try {

          if (GetTransizioneProvenienza(theSqlTransaction, out theSTTR, out theErrorMessage)) {
            theSqlTransaction.Commit();
            return true;
          }
          else {
            theSqlTransaction.Rollback();
            return false;
          }

        }
        catch (Exception theException) {
          theSqlTransaction.Rollback();
          // Passes the exception to the outer catch, which nulls theSTTR and wraps it in
          // theErrorMessage.
          throw theException;
        }

      }
      catch (Exception theException) {
        theErrorMessage = new ErrorMessage(theException);
        theSTTR = null;
        return false;
      }
    }

    /// <summary>
    /// Runs GETTRANSIZIONEPROVENIENZA with this record's ID_RGD and IDDOCUM_UID, inside the
    /// transaction handed in.
    /// </summary>
    private Boolean GetTransizioneProvenienza(SqlTransaction theSqlTransaction, out STTR theSTTR, out ErrorMessage theErrorMessage) {
      try {

        DataTable dt = null;
        Queries.GETTRANSIZIONEPROVENIENZA theGETTRANSIZIONEPROVENIENZA = new Queries.GETTRANSIZIONEPROVENIENZA();
        theGETTRANSIZIONEPROVENIENZA.INPUT_ID.Value = this.ID_RGD;
        theGETTRANSIZIONEPROVENIENZA.INPUT_IDDOC.Value = this.IDDOCUM_UID;
        if (!SqlServerDriver.ReadCustomTable(theGETTRANSIZIONEPROVENIENZA, theSqlTransaction, out dt, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

        // Exactly one row yields an STTR and true; zero rows or more than one both yield null and
        // false, with theErrorMessage left as ReadCustomTable set it.
        if (dt.Rows.Count == 1) {
          theSTTR = new STTR();
          theSTTR.LoadFromDataRow(dt.Rows[0]);
          return true;
        }
        else {
          theSTTR = null;
          return false;
        }

      }
      catch (Exception theException) {
        theSTTR = null;
        theErrorMessage = new ErrorMessage(theException);
        return false;
      }
    }

    /// <summary>
    /// Builds id/display-name pairs of STCL records offered for this STDC, using Read overloads
    /// without a transaction; theDefaultValue is always null, and a null IDDOCUM_UID yields an
    /// empty list and true.
    /// </summary>
    public Boolean UIGetListaStatiDocumentoAmmessi(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaStatiDocumentoAmmessi, out Object theDefaultValue, out ErrorMessage theErrorMessage) {
      try {
        theErrorMessage = null;
        theDefaultValue = null;
        theListaStatiDocumentoAmmessi = new List<KeyValuePair<object, string>>();

        GSDC theGSDC = null;
        if (this.IDDOCUM_UID != null) {
          theGSDC = new GSDC();
          theGSDC.ID_RGD = this.IDDOCUM_UID;
          if (!theGSDC.Read(out theErrorMessage)) {
            throw new ErrorMessageException(theErrorMessage);
          }
        }

        if (theGSDC != null) {

          String theIDSTDC = null;
          String theIDSTAGEN = null;
          String theIDISTAGCUR = null;
          // theIDSTDC is the document's last STDC id and may be null; the other two outputs are
          // not used here.
          if (!theGSDC.GetUltimoStatoDocumento(out theIDSTDC, out theIDSTAGEN, out theIDISTAGCUR, out theErrorMessage)) {
            throw new ErrorMessageException(theErrorMessage);
          }

          /* Recupero della Stato della Classe Documentale Provenienza */
          String theIDSTACLAPR = null;
          if (theIDSTDC != null) {
            STDC theSTDC = new STDC();
            theSTDC.ID_RGD = theIDSTDC;
            if (!theSTDC.Read(out theErrorMessage)) {
              throw new ErrorMessageException(theErrorMessage);
            }

            theIDSTACLAPR = theSTDC.IDSTACLA_UID;
          }

          // With a previous STCL, the choices are the destinations of STTR rows starting from it;
          // without one, the else branch offers every STCL of the document's CLDC.
          if (theIDSTACLAPR != null) {

            STCL theSTCL = new STCL();
            theSTCL.ID_RGD = theIDSTACLAPR;
            if (!theSTCL.Read(out theErrorMessage)) {
              throw new ErrorMessageException(theErrorMessage);
            }

            STTR theSTTR = new STTR();
            DataTable theDataTable = new DataTable();
            // Reads the STTR rows whose IDSTCLPR_UID column refers to the previous STCL.
            if (!theSTTR.Read(new BoundEntity.ParentReference(theSTCL, "IDSTCLPR_UID"), theDataTable, out theErrorMessage)) {
              throw new ErrorMessageException(theErrorMessage);
            }

            Boolean theTransitionTrovata = false;

            foreach (DataRow theDataRow in theDataTable.Rows) {

              theSTTR = new STTR();
              theSTTR.LoadFromDataRow(theDataRow);

              STCL theDestinationSTCL = new STCL();
              // Each destination STCL is read and its STTO supplies the label; two STTR rows to
              // the same destination give two entries, as the list is not deduplicated.
              theDestinationSTCL.ID_RGD = theSTTR.IDSTCLDS_UID;
              if (!theDestinationSTCL.Read(out theErrorMessage)) {
                throw new ErrorMessageException(theErrorMessage);
              }

              STTO theSTTO = new STTO();
              theSTTO.ID_RGD = theDestinationSTCL.IDSTAGEN_UID;
              if (!theSTTO.Read(out theErrorMessage)) {
                throw new ErrorMessageException(theErrorMessage);
              }
              if (theSTTO.SISTEMA_SNG) {
                // STTO rows flagged SISTEMA_SNG get " (di sistema)" appended, so NOME_TXG "X"
                // shows as "X (di sistema)"; the key stays the STCL id.
                theListaStatiDocumentoAmmessi.Add(new KeyValuePair<object, string>(theDestinationSTCL.ID_RGD, theSTTO.NOME_TXG + " (di sistema)"));
              }
              else {
                theListaStatiDocumentoAmmessi.Add(new KeyValuePair<object, string>(theDestinationSTCL.ID_RGD, theSTTO.NOME_TXG));
              }

              // Case-insensitive id match notes that the record's current IDSTACLA_UID is already
              // among the choices.
              if (this.IDSTACLA_UID != null && this.IDSTACLA_UID.ToLower() == theDestinationSTCL.ID_RGD.ToLower()) {
                theTransitionTrovata = true;
              }

            }

            // When the current IDSTACLA_UID is not reachable from the previous STCL, it is
            // appended with the same labelling, so the list still holds the value already set.
            if (this.IDSTACLA_UID != null && !theTransitionTrovata) {
              STCL theDestinationSTCL = new STCL();
              theDestinationSTCL.ID_RGD = this.IDSTACLA_UID;
              if (!theDestinationSTCL.Read(out theErrorMessage)) {
                throw new ErrorMessageException(theErrorMessage);
              }

              STTO theSTTO = new STTO();
              theSTTO.ID_RGD = theDestinationSTCL.IDSTAGEN_UID;
              if (!theSTTO.Read(out theErrorMessage)) {
                throw new ErrorMessageException(theErrorMessage);
              }
              if (theSTTO.SISTEMA_SNG) {
                theListaStatiDocumentoAmmessi.Add(new KeyValuePair<object, string>(theDestinationSTCL.ID_RGD, theSTTO.NOME_TXG + " (di sistema)"));
              }
              else {
                theListaStatiDocumentoAmmessi.Add(new KeyValuePair<object, string>(theDestinationSTCL.ID_RGD, theSTTO.NOME_TXG));
              }
            }

          }
          else {

            /* Ricavo gli stati della classe della classe documentale in quel momento */
            CLDC theCLDC = new CLDC();
            // Reached only when no previous STCL id was found, so no STTR filtering applies and
            // every STCL of the CLDC is listed.
            theCLDC.ID_RGD = theGSDC.IDCLADOC_UID;
            if (!theCLDC.Read(out theErrorMessage)) {
              throw new ErrorMessageException(theErrorMessage);
            }

            STCL theSTCL = new STCL();
            DataTable theDataTable = new DataTable();
            if (!theSTCL.Read(new BoundEntity.ParentReference(theCLDC, "IDCLADOC_UID"), theDataTable, out theErrorMessage)) {
              throw new ErrorMessageException(theErrorMessage);
            }

            foreach (DataRow theDataRow in theDataTable.Rows) {

              theSTCL = new STCL();
              theSTCL.LoadFromDataRow(theDataRow);

              STTO theSTTO = new STTO();
              theSTTO.ID_RGD = theSTCL.IDSTAGEN_UID;
              if (!theSTTO.Read(out theErrorMessage)) {
                throw new ErrorMessageException(theErrorMessage);
              }
              if (theSTTO.SISTEMA_SNG) {
                theListaStatiDocumentoAmmessi.Add(new KeyValuePair<object, string>(theSTCL.ID_RGD, theSTTO.NOME_TXG + " (di sistema)"));
              }
              else {
                theListaStatiDocumentoAmmessi.Add(new KeyValuePair<object, string>(theSTCL.ID_RGD, theSTTO.NOME_TXG));
              }

            }

          }

        }

        return true;
      }
      catch (Exception theException) {
        // On failure both outputs are nulled, unlike the success path, where the list is at least
        // empty.
        theErrorMessage = new ErrorMessage(theException);
        theListaStatiDocumentoAmmessi = null;
        theDefaultValue = null;
        return false;
      }
    }

  }
}
