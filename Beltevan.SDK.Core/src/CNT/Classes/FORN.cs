/*
 * Models a record bound to table MDL_CNT_FORN that points to a CONT contact, an optional second
 * CONT contact and a TPAG record, and adds the reads that screens and other modules call on it.
 * The create and update hooks reject a non-empty FORNCODI_TXG when the GETCODICEFORNITORE query
 * returns any row, and they do so before the base hook runs. The other methods each load related
 * CONT, PRDO, PRTP, PRAT, ATEC, FODO or NAZI rows, or run a named query, and build a summary, a
 * pick list or a filtered list. Every method turns an exception into an ErrorMessage and returns
 * false, so callers test the bool and not the out values.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Collections;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Collections.Generic;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.CNT.Queries;
using Beltevan.SDK.Core.Modules.DDB.Classes;
using Taldaro.SDK.Core.Fattura_PA;

namespace Beltevan.SDK.Core.Modules.CNT.Classes {
  [TableBinding("MDL_CNT_FORN", false, true, false)]
  [ModelNumber("MSTMDL-PRJ-ERP-CNT-FORN")]
  public class FORN : BoundEntity {
    /// <summary>
    /// GetSummary reads this CONT to build the display text, UIGetIndirizziEmail takes its
    /// addresses, and GetProfiliDocumentaliApplicabili takes its IDPAESE_TXC.
    /// </summary>
    [FieldBinding("IDCONTAT_UID", null, false, true, "Id Contatto")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(CONT))]
    [PartNumber("CN7376CD")]
    public string IDCONTAT_UID;

    /// <summary>
    /// UIGetIndirizziEmail reads this second CONT only when the id is non-null and labels its
    /// addresses "referente amministrativo".
    /// </summary>
    [FieldBinding("IDCONTRA_UID", null, true, true, "Id Contatto Referente Amministrativo")]
    [FieldRuleString("UID", false, null)]
    [ParentBinding(typeof(CONT))]
    [PartNumber("ZN7376MD")]
    public string IDCONTRA_UID;

    [FieldBinding("IDTPAG___UID", null, true, true, "Id Tipo Pagamento")]
    [FieldRuleString("UID", false, null)]
    [ParentBinding(typeof(TPAG))]
    [PartNumber("ZN6386WD")]
    public string IDTPAG_UID;

    /// <summary>
    /// GetLastCodiceFornitoreInterno reads the current highest value of this code from the database
    /// but does not assign it to this field.
    /// </summary>
    [FieldBinding("FORNCDIN_ING", null, true, false, "Codice Fornitore Interno")]
    [FieldRuleNumeric("ING", 0)]
    [PartNumber("KN4366GD")]
    public Int64 FORNCDIN_ING;

    /// <summary>
    /// Checked for uniqueness in OnBeforeCreate and OnBeforeUpdate; null or empty skips the check.
    /// </summary>
    [FieldBinding("FORNCODI_TXG", null, true, true, "Codice Fornitore")]
    [FieldRuleString("TXG", false, null)]
    [PartNumber("SN7366FD")]
    public string FORNCODI_TXG;

    [FieldBinding("PACODDES_TXC", null, true, true, "Fatturazione Codice Destinatario")]
    [FieldRuleString(6, 7, null, false, null)]
    [PartNumber("WN7376MD")]
    public string PACODDES_TXC;

    /// <summary>
    /// Added last in UIGetIndirizziEmail, so its own label shows only when neither contact already
    /// supplied the same address.
    /// </summary>
    [FieldBinding("PAPECDES_EML", null, true, true, "Fatturazione PEC Destinatario")]
    [FieldRuleString("EML", false, null)]
    [PartNumber("WN8376MD")]
    public string PAPECDES_EML;

    /// <summary>
    /// UIGetListaRegimiFiscali supplies the candidate values for this field as codes from
    /// Documento.ConvertiRegimeFiscale.
    /// </summary>
    [FieldBinding("REGIMEFS_TXC", null, true, true, "Regime Fiscale della Società")]
    [FieldRuleString(4, 4, null, false, null)]
    [PartNumber("DN4396AD")]
    public string REGIMEFS_TXC;

    /// <summary>
    /// Decides which PRDO flag makes a profile eligible in GetProfiliDocumentaliApplicabili:
    /// FORNSTRG_SNG when true, FORNNOST_SNG when false.
    /// </summary>
    [FieldBinding("STRATEG__SNG", null, true, true, "Fornitore Strategico")]
    [FieldRuleBoolean("SNG", false)]
    [PartNumber("NN2396BD")]
    public bool STRATEG_SNG = false;

    [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
    [FieldRuleBoolean("SNG", true)]
    [PartNumber("CN8376CD")]
    public bool ATTIVO_SNG = true;


    /// <summary>
    /// The text comes from the CONT named by IDCONTAT_UID, read inside the caller's transaction; a
    /// read failure is rethrown so the catch returns false with a null summary.
    /// </summary>
    public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage) {
      try {
        theSummaryText = "";

        CONT theCONT = new CONT();
        theCONT.ID_RGD = IDCONTAT_UID;
        if (!theCONT.Read(theSqlTransaction, out theErrorMessage)) {
          throw new ErrorMessageException(theErrorMessage);
        }

        // For TIPO_TXC "A" only the company name is used; otherwise the result is "<cognome>
        // <titolo> <nome>" when a title is present, or "<cognome> <nome>" when it is not. Null
        // parts concatenate as empty strings, so a missing name still yields text with its spaces.
        if (theCONT.TIPO_TXC == "A") {
          theSummaryText = theSummaryText + theCONT.AZNDNOME_DNM;
        }
        else if (theCONT.PERSTITL_TXG != null && theCONT.PERSTITL_TXG != "") {
          theSummaryText = theSummaryText + theCONT.PERSCOGN_COG + " " + theCONT.PERSTITL_TXG + " " + theCONT.PERSNOME_NOM;
        }
        else {
          theSummaryText = theSummaryText + theCONT.PERSCOGN_COG + " " + theCONT.PERSNOME_NOM;
        }

        return true;
      }
      catch (Exception ex) {
        theErrorMessage = new ErrorMessage(ex);
        theSummaryText = null;
        return false;
      }
    }


    /// <summary>
    /// A non-empty code is sent to GETCODICEFORNITORE with a freshly generated Guid as
    /// INPUT_ID_FORNITORE, which differs from OnBeforeUpdate, where this record's ID_RGD is sent.
    /// </summary>
    protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
      try {
        if (FORNCODI_TXG != null && FORNCODI_TXG != "") {
          DataTable theDT = null;
          if (!SqlServerDriver.ReadCustomTable(new GETCODICEFORNITORE() { INPUT_CODICE_FORNITORE = { Value = FORNCODI_TXG },
            INPUT_ID_FORNITORE = {  Value = Guid.NewGuid().ToString() }
          },
                                               theSqlTransaction,
                                               out theDT,
                                               out theErrorMessage)) {
            throw new ErrorMessageException(theErrorMessage);
          }

          // Any returned row rejects the insert with the message below, and base.OnBeforeCreate is
          // then never called.
          if (theDT.Rows.Count > 0) {
            theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice Cliente che si vuole inserire è già utilizzato da un altro Fornitore. Si prega di utilizzare un nuovo Codice Cliente.");
            return false;
          }
        }

        // The base hook runs only once the code check has passed or been skipped.
        return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
      }
      catch (Exception ex) {
        theErrorMessage = new ErrorMessage(ex);
        return false;
      }
    }
    /// <summary>
    /// Same check as OnBeforeCreate, but INPUT_ID_FORNITORE carries this record's ID_RGD; any
    /// returned row rejects the update before base.OnBeforeUpdate runs.
    /// </summary>
    protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
      try {
        if (FORNCODI_TXG != null && FORNCODI_TXG != "") {
          DataTable theDT = null;
          if (!SqlServerDriver.ReadCustomTable(new GETCODICEFORNITORE() { INPUT_CODICE_FORNITORE = { Value = FORNCODI_TXG },
            INPUT_ID_FORNITORE = { Value = ID_RGD }
          },
                                               theSqlTransaction,
                                               out theDT,
                                               out theErrorMessage)) {
            throw new ErrorMessageException(theErrorMessage);
          }

          if (theDT.Rows.Count > 0) {
            theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice Cliente che si vuole inserire è già utilizzato da un altro Fornitore. Si prega di utilizzare un nuovo Codice Cliente.");
            return false;
          }
        }

        return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
      }
      catch (Exception ex) {
        theErrorMessage = new ErrorMessage(ex);
        return false;
      }
    }

    /// <summary>
    /// Runs CNT_GETLASTCODICEFORNITOREINTERNO with no parameters and outside any transaction, then
    /// returns the first cell of the first row.
    /// </summary>
    public bool GetLastCodiceFornitoreInterno(out Int64 theLastCodiceFornitoreInterno, out ErrorMessage theErrorMessage) {
      try {
        DataTable theDataTable = new DataTable();

        List<SqlParameter> theParameters = new List<SqlParameter>();

        if (!SqlServerDriver.ReadCustomTable("CNT_GETLASTCODICEFORNITOREINTERNO",
                                             theParameters,
                                             out theDataTable,
                                             out theErrorMessage)) {
          throw new ErrorMessageException(theErrorMessage);
        }

        // The unboxing cast needs a boxed Int64; an empty result, DBNull or another numeric type
        // throws, and the catch then returns false with 0.
        theLastCodiceFornitoreInterno = (Int64)theDataTable.Rows[0][0];

        return true;
      }
      catch (Exception ex) {
        theErrorMessage = new ErrorMessage(ex);
        theLastCodiceFornitoreInterno = 0;
        return false;
      }
    }

    /// <summary>
    /// Gathers up to nine addresses: four from the main CONT, four from the second CONT and
    /// PAPECDES_EML. Keys are lowercased so case variants collapse into one entry, and the first
    /// source to add an address keeps its label.
    /// </summary>
    public bool UIGetIndirizziEmail(out List<KeyValuePair<object, string>> theIndirizziEmail, out ErrorMessage theErrorMessage) {
      try {
        theErrorMessage = null;

        SortedList theList = new SortedList();

        // A null id skips the main contact; both reads here run without a transaction.
        if (IDCONTAT_UID != null) {
          CONT theCONT = new CONT()
          {
            ID_RGD = IDCONTAT_UID
          };

          if (!theCONT.Read(out theErrorMessage)) {
            throw new ErrorMessageException(theErrorMessage);
          }

          string theEmail1 = null;
          string theEmail2 = null;
          string theEmail3 = null;
          string theEmailPEC = null;

          if (!theCONT.GetContattiEmailPrincipali(null,
                                                  out theEmail1,
                                                  out theEmail2,
                                                  out theEmail3,
                                                  out theEmailPEC,
                                                  out theErrorMessage)) {
            throw new ErrorMessageException(theErrorMessage);
          }

          if (theEmail1 != null) {
            if (!theList.ContainsKey(theEmail1.ToLower())) {
              theList.Add(theEmail1.ToLower(), "Email 1 fornitore (" + theEmail1 + ")");
            }
          }
          if (theEmail2 != null) {
            if (!theList.ContainsKey(theEmail2.ToLower())) {
              theList.Add(theEmail2.ToLower(), "Email 2 fornitore (" + theEmail2 + ")");
            }
          }
          if (theEmail3 != null) {
            if (!theList.ContainsKey(theEmail3.ToLower())) {
              theList.Add(theEmail3.ToLower(), "Email 3 fornitore (" + theEmail3 + ")");
            }
          }
          if (theEmailPEC != null) {
            if (!theList.ContainsKey(theEmailPEC.ToLower())) {
              theList.Add(theEmailPEC.ToLower(), "PEC fornitore (" + theEmailPEC + ")");
            }
          }
        }

        // Runs after the main contact, so an address both contacts share keeps the "fornitore"
        // label.
        if (IDCONTRA_UID != null) {
          CONT theCONTRA = new CONT()
          {
            ID_RGD = IDCONTRA_UID
          };

          if (!theCONTRA.Read(out theErrorMessage)) {
            throw new ErrorMessageException(theErrorMessage);
          }

          string theEmail1 = null;
          string theEmail2 = null;
          string theEmail3 = null;
          string theEmailPEC = null;

          if (!theCONTRA.GetContattiEmailPrincipali(null,
                                                    out theEmail1,
                                                    out theEmail2,
                                                    out theEmail3,
                                                    out theEmailPEC,
                                                    out theErrorMessage)) {
            throw new ErrorMessageException(theErrorMessage);
          }

          if (theEmail1 != null) {
            if (!theList.ContainsKey(theEmail1.ToLower())) {
              theList.Add(theEmail1.ToLower(), "Email 1 referente amministrativo (" + theEmail1 + ")");
            }
          }
          if (theEmail2 != null) {
            if (!theList.ContainsKey(theEmail2.ToLower())) {
              theList.Add(theEmail2.ToLower(), "Email 2 referente amministrativo (" + theEmail2 + ")");
            }
          }
          if (theEmail3 != null) {
            if (!theList.ContainsKey(theEmail3.ToLower())) {
              theList.Add(theEmail3.ToLower(), "Email 3 referente amministrativo (" + theEmail3 + ")");
            }
          }
          if (theEmailPEC != null) {
            if (!theList.ContainsKey(theEmailPEC.ToLower())) {
              theList.Add(theEmailPEC.ToLower(), "PEC referente amministrativo (" + theEmailPEC + ")");
            }
          }
        }

        if (PAPECDES_EML != null) {
          if (!theList.ContainsKey(PAPECDES_EML.ToLower())) {
            theList.Add(PAPECDES_EML.ToLower(), "PEC fattura elettronica (" + PAPECDES_EML + ")");
          }
        }

        // Copies the sorted pairs out, with the lowercase address as key and the label as text.
        theIndirizziEmail = new List<KeyValuePair<object, string>>();
        for (int theIndex = 0; theIndex < theList.Count; theIndex++) {
          theIndirizziEmail.Add(new KeyValuePair<object, string>(theList.GetKey(theIndex).ToString(), theList.GetByIndex(theIndex).ToString()));
        }

        return true;
      }
      catch (Exception ex) {
        theErrorMessage = new ErrorMessage(ex);
        theIndirizziEmail = null;
        return false;
      }
    }

    /// <summary>
    /// Builds one pair per regime returned by Documento.GetAllRegimiFiscaliDocumento, in that
    /// order, with the converted code as key and the InfoRegimeFiscale text as display text.
    /// Neither theCustomData nor theParentKeys affects the result, and no default is proposed.
    /// </summary>
    public bool UIGetListaRegimiFiscali(object theCustomData,
                                        SortedList theParentKeys,
                                        out List<KeyValuePair<object, string>> theListaRegimiFiscali,
                                        out object theDefaultValue,
                                        out ErrorMessage theErrorMessage) {
      try {
        theErrorMessage = null;

        theDefaultValue = null;

        theListaRegimiFiscali = new List<KeyValuePair<object, string>>();
        foreach (Documento.RegimiFiscali regimiFiscale in Documento.GetAllRegimiFiscaliDocumento()) {
          theListaRegimiFiscali.Add(new KeyValuePair<object, string>(Documento.ConvertiRegimeFiscale(regimiFiscale),
                                                                     Documento.InfoRegimeFiscale(regimiFiscale)));
        }

        return true;
      }
      catch (Exception ex) {
        theErrorMessage = new ErrorMessage(ex);
        theListaRegimiFiscali = null;

        theDefaultValue = null;

        return false;
      }
    }

    /// <summary>
    /// Starts from the PRDO profiles and narrows them in four passes: flags, mandatory document
    /// types, ATECO codes and nation. After any pass that leaves nothing, the out list is set to
    /// null and true is returned, so null with true means no profile applies and false means an
    /// error. Keys are ID_RGD in upper case.
    /// </summary>
    public bool GetProfiliDocumentaliApplicabili(out SortedList theListaProfiliDocumentaliApplicabili, out ErrorMessage theErrorMessage) {
      try {
        theErrorMessage = null;
        theListaProfiliDocumentaliApplicabili = new SortedList();

        // NAZI rows are loaded once up front; they are only used to expand profiles flagged
        // EXTRAUE_SNG in the nation pass.
        NAZI theNAZI = new NAZI();
        DataTable theDataTableNAZI = new DataTable();
        if (!theNAZI.Read(new ParentReference(null, ""), theDataTableNAZI, out theErrorMessage)) {
          throw new ErrorMessageException(theErrorMessage);
        }

        PRDO theRoot = new PRDO();
        DataTable theDataTable = new DataTable();
        if (!theRoot.Read(new ParentReference(null, ""), theDataTable, out theErrorMessage)) {
          throw new ErrorMessageException(theErrorMessage);
        }
        foreach (DataRow theRow in theDataTable.Rows) {
          theRoot = new PRDO();
          theRoot.LoadFromDataRow(theRow);

          // First pass: a profile must be active and carry the flag matching STRATEG_SNG. Example:
          // with STRATEG_SNG false, a profile with FORNSTRG_SNG true and FORNNOST_SNG false is
          // left out.
          if (theRoot.ATTIVO_SNG) {
            if (STRATEG_SNG) {
              if (theRoot.FORNSTRG_SNG) {
                if (!theListaProfiliDocumentaliApplicabili.ContainsKey(theRoot.ID_RGD.ToUpper())) {
                  theListaProfiliDocumentaliApplicabili.Add(theRoot.ID_RGD.ToUpper(), theRoot);
                }
              }
            }
            else {
              if (theRoot.FORNNOST_SNG) {
                if (!theListaProfiliDocumentaliApplicabili.ContainsKey(theRoot.ID_RGD.ToUpper())) {
                  theListaProfiliDocumentaliApplicabili.Add(theRoot.ID_RGD.ToUpper(), theRoot);
                }
              }
            }
          }
        }
        if (theListaProfiliDocumentaliApplicabili.Count == 0) {
          theListaProfiliDocumentaliApplicabili = null;
          return true;
        }

        // FODO rows linked to this record through IDFORN___UID are read once and shared by every
        // profile in the second pass.
        FODO theFODO = new FODO();
        DataTable theDataTableFODO = new DataTable();
        if (!theFODO.Read(new ParentReference(this, "IDFORN___UID"), theDataTableFODO, out theErrorMessage)) {
          throw new ErrorMessageException(theErrorMessage);
        }

        // Removals are gathered first because a SortedList cannot be changed while it is being
        // enumerated; the enumerator would throw.
        List<string> theChiaviEliminazione = new List<string>();
        ////Enumerator della lista dei profili documentali
        foreach (DictionaryEntry theDictionaryEntry in theListaProfiliDocumentaliApplicabili) {
          string theProfiloKey = theDictionaryEntry.Key.ToString();
          PRDO theProfilo = (PRDO)theDictionaryEntry.Value;

          PRTP theSearch = new PRTP();
          DataTable theDataTableTPDO = new DataTable();
          if (!theSearch.Read(new ParentReference(theProfilo, "IDPRDO___UID"), theDataTableTPDO, out theErrorMessage)) {
            throw new ErrorMessageException(theErrorMessage);
          }
          foreach (DataRow theRow in theDataTableTPDO.Rows) {
            theSearch = new PRTP();
            theSearch.LoadFromDataRow(theRow);
            // Each mandatory PRTP type must match exactly one FODO row. Zero matches, or two rows
            // for the same IDTPDO_UID, drop the profile, and the loop stops at the first failure.
            if (theSearch.OBBLIGAT_SNG) {
              if (theDataTableFODO.Select("IDTPDO___UID = '" + theSearch.IDTPDO_UID + "'").Length != 1) {
                theChiaviEliminazione.Add(theProfiloKey.ToUpper());
                break;
              }
            }
          }
        }
        foreach (string theItem in theChiaviEliminazione) {
          if (theListaProfiliDocumentaliApplicabili.ContainsKey(theItem.ToUpper())) {
            theListaProfiliDocumentaliApplicabili.Remove(theItem.ToUpper());
          }
        }
        if (theListaProfiliDocumentaliApplicabili.Count == 0) {
          theListaProfiliDocumentaliApplicabili = null;
          return true;
        }

        // Third pass: a profile with no PRAT rows passes unchanged. Otherwise at least one of its
        // ATEC codes must be confirmed by VERIFICACODICEATECOFORNITORE for this ID_RGD.
        theChiaviEliminazione = new List<string>();
        ////Enumerator della lista dei profili documentali
        foreach (DictionaryEntry theDictionaryEntry in theListaProfiliDocumentaliApplicabili) {
          string theProfiloKey = theDictionaryEntry.Key.ToString();
          PRDO theProfilo = (PRDO)theDictionaryEntry.Value;

          PRAT theSearch = new PRAT();
          DataTable theDataTablePRAT = new DataTable();
          if (!theSearch.Read(new ParentReference(theProfilo, "IDPRDO___UID"), theDataTablePRAT, out theErrorMessage)) {
            throw new ErrorMessageException(theErrorMessage);
          }
          if (theDataTablePRAT.Rows.Count != 0) {
            bool theValida = false;
            foreach (DataRow theRow in theDataTablePRAT.Rows) {
              theSearch = new PRAT();
              theSearch.LoadFromDataRow(theRow);

              ATEC theSearchATEC = new ATEC();
              theSearchATEC.ID_RGD = theSearch.IDATEC_UID;
              if (!theSearchATEC.Read(out theErrorMessage)) {
                throw new ErrorMessageException(theErrorMessage);
              }

              // The code is DIVISION, then "." with GRUPPO and CLASSE, then "." with CATEGOR and
              // SOTTOCAT, cut off at the first null level. Example: 62, 0, 1, 0, 0 gives
              // "62.01.00". Combinations matching no branch, such as a null GRUPPO with a set
              // CLASSE, leave the key empty, and it is still queried.
              string theKeyATEC = "";

              if ((theSearchATEC.GRUPPO_TXC == null) &&
                   (theSearchATEC.CLASSE_TXC == null) &&
                   (theSearchATEC.CATEGOR_TXC == null) &&
                   (theSearchATEC.SOTTOCAT_TXC == null)) {
                theKeyATEC = theKeyATEC + theSearchATEC.DIVISION_TXC;
              }
              else if ((theSearchATEC.GRUPPO_TXC != null) &&
                       (theSearchATEC.CLASSE_TXC == null) &&
                       (theSearchATEC.CATEGOR_TXC == null) &&
                       (theSearchATEC.SOTTOCAT_TXC == null)) {
                theKeyATEC = theKeyATEC + theSearchATEC.DIVISION_TXC + "." + theSearchATEC.GRUPPO_TXC;
              }
              else if ((theSearchATEC.GRUPPO_TXC != null) &&
                       (theSearchATEC.CLASSE_TXC != null) &&
                       (theSearchATEC.CATEGOR_TXC == null) &&
                       (theSearchATEC.SOTTOCAT_TXC == null)) {
                theKeyATEC = theKeyATEC + theSearchATEC.DIVISION_TXC + "." + theSearchATEC.GRUPPO_TXC + theSearchATEC.CLASSE_TXC;
              }
              else if ((theSearchATEC.GRUPPO_TXC != null) &&
                       (theSearchATEC.CLASSE_TXC != null) &&
                       (theSearchATEC.CATEGOR_TXC != null) &&
                       (theSearchATEC.SOTTOCAT_TXC == null)) {
                theKeyATEC = theKeyATEC + theSearchATEC.DIVISION_TXC + "." + theSearchATEC.GRUPPO_TXC + theSearchATEC.CLASSE_TXC + "." + theSearchATEC.CATEGOR_TXC;
              }
              else if ((theSearchATEC.GRUPPO_TXC != null) &&
                       (theSearchATEC.CLASSE_TXC != null) &&
                       (theSearchATEC.CATEGOR_TXC != null) &&
                       (theSearchATEC.SOTTOCAT_TXC != null)) {
                theKeyATEC = theKeyATEC + theSearchATEC.DIVISION_TXC + "." + theSearchATEC.GRUPPO_TXC + theSearchATEC.CLASSE_TXC + "." + theSearchATEC.CATEGOR_TXC + theSearchATEC.SOTTOCAT_TXC;
              }

              DataTable theDataTable1 = null;
              if (!SqlServerDriver.ReadCustomTable(new VERIFICACODICEATECOFORNITORE()
              {
                INPUT_ID_FORNITORE = { Value = ID_RGD },
                INPUT_CODICE_ATECO = { Value = theKeyATEC },
              },
                                                   out theDataTable1,
                                                   out theErrorMessage)) {
                throw new ErrorMessageException(theErrorMessage);
              }

              // One matching row is enough to keep the profile, so the remaining PRAT rows are
              // skipped.
              if (theDataTable1.Rows.Count > 0) {
                theValida = true;
                break;
              }
            }

            if (!theValida) {
              theChiaviEliminazione.Add(theProfiloKey.ToUpper());
            }
          }
        }
        foreach (string theItem in theChiaviEliminazione) {
          if (theListaProfiliDocumentaliApplicabili.ContainsKey(theItem.ToUpper())) {
            theListaProfiliDocumentaliApplicabili.Remove(theItem.ToUpper());
          }
        }
        if (theListaProfiliDocumentaliApplicabili.Count == 0) {
          theListaProfiliDocumentaliApplicabili = null;
          return true;
        }

        // Fourth pass: the nation is the IDPAESE_TXC of the CONT named by IDCONTAT_UID.
        CONT theCONT = new CONT()
        {
          ID_RGD = IDCONTAT_UID
        };
        if (!theCONT.Read(out theErrorMessage)) {
          throw new ErrorMessageException(theErrorMessage);
        }

        string theNazione = theCONT.IDPAESE_TXC;

        theChiaviEliminazione = new List<string>();
        ////Enumerator della lista dei profili documentali
        foreach (DictionaryEntry theDictionaryEntry in theListaProfiliDocumentaliApplicabili) {
          string theProfiloKey = theDictionaryEntry.Key.ToString();
          PRDO theProfilo = (PRDO)theDictionaryEntry.Value;

          // With no nation, only unrestricted profiles survive. An unrestricted profile has all
          // three flags false and a null SIGLENAZ_TXG, and every restricted one is dropped.
          if (theNazione == null) {
            if ((!theProfilo.ITALIA_SNG) &&
                 (!theProfilo.COMUNIT_SNG) &&
                 (!theProfilo.EXTRAUE_SNG) &&
                 (theProfilo.SIGLENAZ_TXG == null)) {
              continue;
            }
            else { ////Non si rispettano le regole di applicabilità
                   ////Si esclude il profilo dalla lista
              theChiaviEliminazione.Add(theProfiloKey.ToUpper());
              continue;
            }
          }
          else {
            // With a nation, unrestricted profiles are kept without building the allowed set.
            if ((!theProfilo.ITALIA_SNG) &&
                 (!theProfilo.COMUNIT_SNG) &&
                 (!theProfilo.EXTRAUE_SNG) &&
                 (theProfilo.SIGLENAZ_TXG == null)) { ////Non ci sono restrizioni di nazione
              continue;
            }
          }

          ////Costruisco un array temporaneo con le nazioni ammesse
          SortedList theArrayTemp = new SortedList();
          // The allowed set is the union of IT for ITALIA_SNG, the listed member codes plus IT for
          // COMUNIT_SNG, every NAZI CODICE_TXC for EXTRAUE_SNG, and the comma-separated
          // SIGLENAZ_TXG entries.
          if (theProfilo.ITALIA_SNG) {
            theArrayTemp.Add("IT", "IT");
          }
          if (theProfilo.COMUNIT_SNG) {
            theArrayTemp.Add("AT", "AT");
            theArrayTemp.Add("BE", "BE");
            theArrayTemp.Add("BG", "BG");
            theArrayTemp.Add("CZ", "CZ");
            theArrayTemp.Add("CY", "CY");
            theArrayTemp.Add("HR", "HR");
            theArrayTemp.Add("DK", "DK");
            theArrayTemp.Add("EE", "EE");
            theArrayTemp.Add("FI", "FI");
            theArrayTemp.Add("FR", "FR");
            theArrayTemp.Add("DE", "DE");
            theArrayTemp.Add("GR", "GR");
            theArrayTemp.Add("IE", "IE");
            theArrayTemp.Add("LV", "LV");
            theArrayTemp.Add("LT", "LT");
            theArrayTemp.Add("LU", "LU");
            theArrayTemp.Add("MT", "MT");
            theArrayTemp.Add("NL", "NL");
            theArrayTemp.Add("PL", "PL");
            theArrayTemp.Add("PT", "PT");
            theArrayTemp.Add("RO", "RO");
            theArrayTemp.Add("SK", "SK");
            theArrayTemp.Add("SI", "SI");
            theArrayTemp.Add("ES", "ES");
            theArrayTemp.Add("SE", "SE");
            theArrayTemp.Add("HU", "HU");
            // The guard avoids a duplicate-key throw when ITALIA_SNG has already added IT.
            if (!theArrayTemp.ContainsKey("IT")) {
              theArrayTemp.Add("IT", "IT");
            }
          }
          if (theProfilo.EXTRAUE_SNG) {
            foreach (DataRow theRow in theDataTableNAZI.Rows) {
              theNAZI = new NAZI();
              theNAZI.LoadFromDataRow(theRow);

              if (!theArrayTemp.ContainsKey(theNAZI.CODICE_TXC)) {
                theArrayTemp.Add(theNAZI.CODICE_TXC, theNAZI.CODICE_TXC);
              }
            }
          }
          if (theProfilo.SIGLENAZ_TXG != null) {
            // Entries are uppercased but not trimmed, so "fr,de" gives FR and DE while "fr, de"
            // gives FR and " DE".
            foreach (string theItem in theProfilo.SIGLENAZ_TXG.Split(',')) {
              if (!theArrayTemp.ContainsKey(theItem.ToUpper())) {
                theArrayTemp.Add(theItem.ToUpper(), theItem.ToUpper());
              }
            }
          }

          // The nation is uppercased before the lookup; a profile whose allowed set lacks it is
          // removed.
          if (!theArrayTemp.ContainsKey(theNazione.ToUpper())) {
            theChiaviEliminazione.Add(theProfiloKey.ToUpper());
          }
        }
        foreach (string theItem in theChiaviEliminazione) {
          if (theListaProfiliDocumentaliApplicabili.ContainsKey(theItem.ToUpper())) {
            theListaProfiliDocumentaliApplicabili.Remove(theItem.ToUpper());
          }
        }
        if (theListaProfiliDocumentaliApplicabili.Count == 0) {
          theListaProfiliDocumentaliApplicabili = null;
          return true;
        }

        return true;
      }
      catch (Exception ex) {
        theErrorMessage = new ErrorMessage(ex);
        theListaProfiliDocumentaliApplicabili = null;
        return false;
      }
    }

    /// <summary>
    /// Runs GETIDFORNITORE with the given contact id as INPUT_ID_AZIENDA and returns the first
    /// column only when exactly one row comes back. Zero or several rows leave the id null while
    /// still returning true, and no field of this instance is used.
    /// </summary>
    public bool GetIdFornitoreByContatto(string theIdContatto,
                                       out string theIdFornitore,
                                       out ErrorMessage theErrorMessage) {
      try {
        theIdFornitore = null;

        DataTable theDataTable = null;

        if (!SqlServerDriver.ReadCustomTable(new GETIDFORNITORE()
        {
          INPUT_ID_AZIENDA = { Value = theIdContatto },
        },
                                             out theDataTable,
                                             out theErrorMessage)) {
          throw new ErrorMessageException(theErrorMessage);
        }
        if (theDataTable.Rows.Count == 1) {
          theIdFornitore = theDataTable.Rows[0][0].ToString();
        }

        return true;
      }
      catch (Exception ex) {
        theErrorMessage = new ErrorMessage(ex);
        theIdFornitore = null;
        return false;
      }
    }

    /// <summary>
    /// Runs FINDFORNBYCODICE with the given code and, only for exactly one row, returns a new FORN
    /// loaded from it. Zero or several rows give null with true, so callers must check the out
    /// value as well as the bool.
    /// </summary>
    public bool TELNEREX_GetFornitoreByCodiceAlfanumerico(
    string theCodice,
    out FORN theFORN,
    out ErrorMessage theErrorMessage) {
      try {
        DataTable theDataTable = null;
        if (!SqlServerDriver.ReadCustomTable(new FINDFORNBYCODICE() { INPUT_CODICE = { Value = theCodice  } },
                                             out theDataTable,
                                             out theErrorMessage)) {
          throw new ErrorMessageException(theErrorMessage);
        }

        if (theDataTable.Rows.Count == 1) {
          theFORN = new FORN();
          theFORN.LoadFromDataRow(theDataTable.Rows[0]);
        }
        else {
          theFORN = null;
        }

        return true;
      }
      catch (Exception ex) {
        theErrorMessage = new ErrorMessage(ex);
        theFORN = null;
        return false;
      }
    }

  }
}
