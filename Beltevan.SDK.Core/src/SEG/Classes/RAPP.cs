/*
 * Persists one link between a company contact and a private contact in the MDL_SEG_RAPP table,
 * optionally classified by profile, function and sector, and supplies option lists for the UI to
 * pick those three values. Before each create or update it rejects a link whose two contact ids
 * are equal, recomputes HASH_TXG from the contact details, and checks the profile/function/sector
 * chain and any uniqueness the chosen function or sector demands among the company's other links.
 * Before a delete it detaches the COMP rows that point at the link. After a write it re-reads the
 * linked CONT records and asks them to refresh their privacy and completion state. Each hook and
 * helper reports failure by returning false with an ErrorMessage and runs its reads inside the
 * SqlTransaction it is given.
 */
namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Collections;
    using System.Collections.Generic;

    using System.Web;
    using System.ServiceModel;
    using System.Windows.Forms;

    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;


    using Beltevan.SDK.Core.Modules.ORG.Classes;



    using Beltevan.SDK.Core.Modules.SEG.Queries;

    using Taldaro.SDK.Core;


    /// <summary>
    /// Classe Entità RAPP per il modulo SEG.
    /// </summary>
    [TableBinding("MDL_SEG_RAPP", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-SEG-RAPP")]
    public class RAPP : BoundEntity
    {
        #region Attributes

        /// <summary>
        /// Id Contatto Azienda
        /// </summary>
        [FieldBinding("IDAZIEND_UID", null, true, true, "Id Contatto Azienda")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("QN9366KD")]
        public string IDAZIEND_UID;
		
		/// <summary>
        /// Id Contatto Privato
        /// </summary>
        [FieldBinding("IDPRIVAT_UID", null, true, true, "Id Contatto Privato")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("RN0366KD")]
        public string IDPRIVAT_UID;
		
		/// <summary>
        /// Id Profilo di Classificazione
        /// </summary>
        [FieldBinding("IDPRCL___UID", null, true, true, "Id Profilo di Classificazione")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(PRCL))]
        [PartNumber("KN8376ND")]
        public string IDPRCL_UID;
		
		/// <summary>
        /// Id Funzione
        /// </summary>
        [FieldBinding("IDFUNZ___UID", null, true, true, "Id Funzione")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(FUNZ))]
        [PartNumber("KN9376ND")]
        public string IDFUNZ_UID;
		
		/// <summary>
        /// Id Settore
        /// </summary>
        [FieldBinding("IDSETT___UID", null, true, true, "Id Settore")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(SETT))]
        [PartNumber("LN0376ND")]
        public string IDSETT_UID;
		
		/// <summary>
        /// Collegamento ad Email 3 Azienda
        /// </summary>
        [FieldBinding("COLEML3A_SNG", null, true, true, "Collegamento ad Email 3 Azienda")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("YN9366PD")]
        public bool COLEML3A_SNG;
		
		/// <summary>
        /// Email
        /// </summary>
        [FieldBinding("EMAIL____EML", null, true, true, "Email")]
        [FieldRuleString("EML", false, null)]
        [PartNumber("RN3366KD")]
        public string EMAIL_EML;
		
		/// <summary>
        /// Email 2
        /// </summary>
        [FieldBinding("EMAIL2___EML", null, true, true, "Email 2")]
        [FieldRuleString("EML", false, null)]
        [PartNumber("YN5366PD")]
        public string EMAIL2_EML;
		
		/// <summary>
        /// Qualifica
        /// </summary>
        [FieldBinding("QUALIFIC_TXG", null, true, true, "Qualifica")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("RN4366KD")]
        public string QUALIFIC_TXG;
		
		/// <summary>
        /// Fax
        /// </summary>
        [FieldBinding("FAX______FAX", null, true, true, "Fax")]
        [FieldRuleString("FAX", false, null)]
        [PartNumber("RN2366KD")]
        public string FAX_FAX;
		
		/// <summary>
        /// Telefono
        /// </summary>
        [FieldBinding("TELEFONO_TEL", null, true, true, "Telefono")]
        [FieldRuleString("TEL", false, null)]
        [PartNumber("RN1366KD")]
        public string TELEFONO_TEL;
		
		/// <summary>
        /// Email 3
        /// </summary>
        [FieldBinding("EMAIL3___EML", null, true, true, "Email 3")]
        [FieldRuleString("EML", false, null)]
        [PartNumber("YN6366PD")]
        public string EMAIL3_EML;
		
		/// <summary>
        /// Note
        /// </summary>
        [FieldBinding("NOTE_____TXX", null, true, true, "Note")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("RN6366KD")]
        public string NOTE_TXX;
		
		/// <summary>
        /// HASH del Rapporto Professionale
        /// </summary>
        [FieldBinding("HASH_____TXG", null, true, true, "HASH del Rapporto Professionale")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("LN3366MD")]
        public string HASH_TXG;
		
		/// <summary>
        /// Data Creazione Record
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true, 0L)]
        [PartNumber("QN8366KD")]
        public DateTime? REGDATA_DTR;
		
		/// <summary>
        /// Collegamento ad Email 1 Azienda
        /// </summary>
        [FieldBinding("COLEML1A_SNG", null, true, true, "Collegamento ad Email 1 Azienda")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("YN7366PD")]
        public bool COLEML1A_SNG;
		
		/// <summary>
        /// Collegamento ad Email 2 Azienda
        /// </summary>
        [FieldBinding("COLEML2A_SNG", null, true, true, "Collegamento ad Email 2 Azienda")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("YN8366PD")]
        public bool COLEML2A_SNG;
		
		/// <summary>
        /// Settore
        /// </summary>
        [FieldBinding("SETTORE__TXG", null, true, true, "Settore")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("RN5366KD")]
        public string SETTORE_TXG;

        /// <summary>
        /// Azienda Titolare del Trattamento dei Dati della Persona fisica
        /// </summary>
        [FieldBinding("TITTRATT_SNG", null, true, true, "Azienda Titolare del Trattamento dei Dati della Persona fisica")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("LN6376ID")]
        public bool TITTRATT_SNG;

        #endregion


        #region EntitaOperations

        /// <summary>
        /// Validation hook run before insert. Its steps run in a fixed order: the contact check,
        /// then the hash, then the two profile checks. Only after all of them pass does it hand
        /// over to the base hook. Any ErrorMessageException thrown inside is caught below and
        /// becomes an ErrorMessage built from the exception, with false returned.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Equal ids are rejected, and this also holds when both are null. A link with
                // neither contact set therefore fails here before any database work.
                if (IDAZIEND_UID == IDPRIVAT_UID) { theErrorMessage = new ErrorMessage("Errore nel collegamento tra persona ed azienda"); return false; }

                string oHash;
                // The hash is rebuilt on every save, so any value assigned to HASH_TXG by a caller
                // is replaced. Only the contact fields read by GetHashRapporto feed it.
                GetHashRapporto(out oHash, out theErrorMessage);
                HASH_TXG = oHash;

                // The cheap in-memory order check runs first, so the database reads in the
                // uniqueness check only happen for a well-formed profile/function/sector chain.
                if (!VerificaPresenzaProfiloFunzioneSettore(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                if (!VerificaUnivocitaFunzioneSettore(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                // The base hook runs last, so it only sees records that passed every check above,
                // with HASH_TXG already filled in.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex) { theErrorMessage = new ErrorMessage(ex); return false; }
        }

        /// <summary>
        /// Same sequence as OnBeforeCreate. Updates are held to the same contact, hash and profile
        /// rules, so a change of classification or contact data is revalidated.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (IDAZIEND_UID == IDPRIVAT_UID) { theErrorMessage = new ErrorMessage("Errore nel collegamento tra persona ed azienda"); return false; }

                string oHash;
                GetHashRapporto(out oHash, out theErrorMessage);
                HASH_TXG = oHash;

                if (!VerificaPresenzaProfiloFunzioneSettore(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                if (!VerificaUnivocitaFunzioneSettore(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                // The uniqueness check skips the record's own row by ID_RGD during updates. Saving
                // an unchanged classification therefore does not collide with itself.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex) { theErrorMessage = new ErrorMessage(ex); return false; }
        }

        /// <summary>
        /// Contenuto nell'evento OnBeforeDelete dell'entità.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da eseguire</param>
        /// <param name="theErrorMessage">Messaggio diagnostico di errore associato al risultato della funzione</param>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Detaches child COMP rows before the link itself is removed, so no COMP keeps an
                // IDRAPPER_UID pointing at a deleted record.
                Beltevan.SDK.Core.Modules.ORG.Classes.COMP comp = new Modules.ORG.Classes.COMP();
                DataTable dt_comp = new DataTable();
                // Loads every COMP whose IDRAPPER_UID references this entity into dt_comp. All of
                // it runs inside the delete's transaction.
                if (!comp.Read(new BoundEntity.ParentReference(this, "IDRAPPER_UID"), dt_comp, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                foreach (DataRow row in dt_comp.Rows)
                {
                    Beltevan.SDK.Core.Modules.ORG.Classes.COMP title = new Modules.ORG.Classes.COMP();
                    title.LoadFromDataRow(row);

                    // Each row is re-read as a full entity before it is changed, so Update writes
                    // the stored values with only the link column altered.
                    if (!title.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    // Only the reference is cleared; the COMP records themselves survive the
                    // delete.
                    title.IDRAPPER_UID = null;

                    // Any result other than Success aborts the delete. Rows already changed stay
                    // within the same transaction as the failed delete.
                    if (title.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) { throw new ErrorMessageException(theErrorMessage); }
                }

                // Reached only when every COMP was detached. If one update fails, the exception
                // skips the base delete hook entirely.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex) { theErrorMessage = new ErrorMessage(ex); return false; }
        }

        /// <summary>
        /// Contenuto nell'evento OnAfterCreate dell'entità.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da eseguire</param>
        /// <param name="theErrorMessage">Messaggio diagnostico di errore associato al risultato della funzione</param>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The private contact gets both a privacy refresh and a completion refresh,
                // because a new link can change both of them. A null id skips this block.
                if (IDPRIVAT_UID != null)
                {
                    CONT contattoPrivato = new CONT();
                    contattoPrivato.ID_RGD = IDPRIVAT_UID;
                    // The CONT is loaded by id inside the same transaction, so it can see the row
                    // just created.
                    if (!contattoPrivato.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    if (!contattoPrivato.AggiornaStatoPrivacy(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    // The reload flag returned by TELNEREX_ImpostaStatoCompletamento is discarded; it
                    // does not feed theNeedReload.
                    bool nr = false;
                    if (!contattoPrivato.TELNEREX_ImpostaStatoCompletamento(theSqlTransaction, ref nr, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                }
                // The company contact only gets the completion refresh; AggiornaStatoPrivacy is
                // called solely for the private side.
                if (IDAZIEND_UID != null)
                {
                    CONT contattoAzienda = new CONT();
                    contattoAzienda.ID_RGD = IDAZIEND_UID;
                    if (!contattoAzienda.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    bool nr = false;
                    if (!contattoAzienda.TELNEREX_ImpostaStatoCompletamento(theSqlTransaction, ref nr, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                }

                // The base hook receives theNeedReload untouched by the contact refreshes above.
                return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex) { theErrorMessage = new ErrorMessage(ex); return false; }
        }

        /// <summary>
        /// Contenuto nell'evento OnAfterUpdate dell'entità.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da eseguire</param>
        /// <param name="theErrorMessage">Messaggio diagnostico di errore associato al risultato della funzione</param>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // On update only the private contact's privacy state is refreshed. Completion
                // state of either contact is not recomputed here, unlike after create and delete.
                if (IDPRIVAT_UID != null)
                {
                    CONT contattoPrivato = new CONT();
                    contattoPrivato.ID_RGD = IDPRIVAT_UID;
                    if (!contattoPrivato.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    if (!contattoPrivato.AggiornaStatoPrivacy(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                }

                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception ex) { theErrorMessage = new ErrorMessage(ex); return false; }
        }

        /// <summary>
        /// Contenuto nell'evento OnAfterDelete dell'entità.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL da eseguire</param>
        /// <param name="theErrorMessage">Messaggio diagnostico di errore associato al risultato della funzione</param>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Mirrors OnAfterCreate so that, once the link is gone, both contacts recompute
                // their state without it. The privacy refresh again applies only to the private
                // contact.
                if (IDPRIVAT_UID != null)
                {
                    CONT contattoPrivato = new CONT();
                    contattoPrivato.ID_RGD = IDPRIVAT_UID;
                    if (!contattoPrivato.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    if (!contattoPrivato.AggiornaStatoPrivacy(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    bool nr = false;
                    if (!contattoPrivato.TELNEREX_ImpostaStatoCompletamento(theSqlTransaction, ref nr, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                }
                if (IDAZIEND_UID != null)
                {
                    CONT contattoAzienda = new CONT();
                    contattoAzienda.ID_RGD = IDAZIEND_UID;
                    if (!contattoAzienda.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    bool nr = false;
                    if (!contattoAzienda.TELNEREX_ImpostaStatoCompletamento(theSqlTransaction, ref nr, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                }

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex) { theErrorMessage = new ErrorMessage(ex); return false; }
        }

        #endregion


        #region DataFunctions

        /// <summary>
        /// Builds a fingerprint of the link's contact data: phone, fax, three emails, three
        /// company-email flags, qualification, sector text and notes, in that fixed order. Ids,
        /// REGDATA_DTR and TITTRATT_SNG are not part of it, so changing them leaves the hash the
        /// same. Reordering or adding fields changes every stored hash.
        /// </summary>
        public bool GetHashRapporto(out string theHashRapporto, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Null text fields become empty strings, and each value is closed by a pipe. For
                // example, TELEFONO_TEL = "123" with every other text null and all flags false
                // yields "|123|||||False|False|False||||".
                string stringaHash = "";

                // Only this first segment adds a leading pipe. Because of the separators, an empty
                // field still occupies its own position in the string.
                stringaHash = stringaHash + "|" + (TELEFONO_TEL == null ? "" : TELEFONO_TEL.ToString()) + "|";
                stringaHash = stringaHash + (FAX_FAX == null ? "" : FAX_FAX.ToString()) + "|";
                stringaHash = stringaHash + (EMAIL_EML == null ? "" : EMAIL_EML.ToString()) + "|";
                stringaHash = stringaHash + (EMAIL2_EML == null ? "" : EMAIL2_EML.ToString()) + "|";
                stringaHash = stringaHash + (EMAIL3_EML == null ? "" : EMAIL3_EML.ToString()) + "|";
                // The flags are written through bool.ToString, giving "True" or "False", so
                // toggling any of them changes the hash.
                stringaHash = stringaHash + (COLEML1A_SNG.ToString()) + "|";
                stringaHash = stringaHash + (COLEML2A_SNG.ToString()) + "|";
                stringaHash = stringaHash + (COLEML3A_SNG.ToString()) + "|";
                stringaHash = stringaHash + (QUALIFIC_TXG == null ? "" : QUALIFIC_TXG.ToString()) + "|";
                stringaHash = stringaHash + (SETTORE_TXG == null ? "" : SETTORE_TXG.ToString()) + "|";
                stringaHash = stringaHash + (NOTE_TXX == null ? "" : NOTE_TXX.ToString()) + "|";

                // The hash is computed from the whole joined string, so equal contact data always
                // yields the same HASH_TXG.
                theHashRapporto = Platform.Utility.GetTextHashSHA1(stringaHash);

                return true;
            }
            catch (Exception ex)
            {
                // On failure the hash output is null and the method returns false with the
                // exception wrapped.
                theErrorMessage = new ErrorMessage(ex);
                theHashRapporto = null;
                return false;
            }
        }

        /// <summary>
        /// Looks up the id of the existing link between a company and a private contact through
        /// GETRAPPORTOPROFESSIONALEBYCONT, run without a transaction. Returning true does not mean
        /// a link was found: theIdRapporto stays null unless the query returns exactly one row.
        /// </summary>
        public bool GetIdRapporto(string theIdAzienda, string theIdPrivato, out string theIdRapporto, out ErrorMessage theErrorMessage)
        {
            try
            {
                theIdRapporto = null;

                // A missing id is replaced by a freshly generated GUID, which in practice matches
                // no stored contact. A search with only one side given therefore finds nothing
                // instead of matching empty values.
                if (theIdAzienda  == null || theIdAzienda  == "") { theIdAzienda  = Guid.NewGuid().ToString(); }
                if (theIdPrivato == null || theIdPrivato == "") { theIdPrivato = Guid.NewGuid().ToString(); }

                GETRAPPORTOPROFESSIONALEBYCONT getRapporto = new GETRAPPORTOPROFESSIONALEBYCONT();
                getRapporto.INPUT_ID_AZIENDA.Value = theIdAzienda;
                getRapporto.INPUT_ID_PRIVATO.Value = theIdPrivato;
                DataTable dt_rapporto = new DataTable();
                if (!SqlServerDriver.ReadCustomTable(getRapporto, out dt_rapporto, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                // Zero rows and several rows are treated alike: no id, yet still a true result.
                if (dt_rapporto.Rows.Count == 1)
                {
                    theIdRapporto = dt_rapporto.Rows[0]["ID_______RGD"].ToString();
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theIdRapporto = null;
                return false;
            }
        }

        /// <summary>
        /// Enforces that a function or sector is only set under a classification profile. For
        /// example, profile null with function F gives an error. Profile P with sector S and no
        /// function passes this check, and the uniqueness check below then does no query for it.
        /// </summary>
        private bool VerificaPresenzaProfiloFunzioneSettore(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (IDPRCL_UID == null)
                {
                    if (IDFUNZ_UID != null || IDSETT_UID != null) { theErrorMessage = new ErrorMessage("ATTENZIONE! Errore nella sequenza della Profilazione."); return false; }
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
        /// Enforces uniqueness rules stored on the profile's function (PRFU) and on the function's
        /// sector (PRFS) across all links of the same company. Example: link A of the company
        /// already has profile P and function F. If that PRFU has UNIVOCA_SNG, a new link with P
        /// and F is rejected whatever its sector. If only the PRFS for sector S is unique, the new
        /// link is rejected only when A also has S.
        /// </summary>
        private bool VerificaUnivocitaFunzioneSettore(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                PRCL profSel = null;
                // Each selected profile, function and sector is read by id. A failed read, such as
                // an id that does not exist, surfaces as an error here through the catch.
                if (IDPRCL_UID != null) 
                {
                    profSel = new PRCL();
                    profSel.ID_RGD = this.IDPRCL_UID;
                    if (!profSel.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                }

                FUNZ funzSel = null;
                if (IDFUNZ_UID != null)
                {
                    funzSel = new FUNZ();
                    funzSel.ID_RGD = this.IDFUNZ_UID;
                    if (!funzSel.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                }

                SETT settSel = null;
                if (IDSETT_UID != null)
                {
                    settSel = new SETT();
                    settSel.ID_RGD = this.IDSETT_UID;
                    if (!settSel.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                }

                PRFU funzProf = null;

                // The company contact is loaded so its links can be fetched by IDAZIEND_UID.
                // dt_rapporti is the set of sibling links both uniqueness loops scan.
                CONT azienda = new CONT();
                azienda.ID_RGD = IDAZIEND_UID;
                if (!azienda.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                RAPP rapp = new RAPP();
                DataTable dt_rapporti = new DataTable();
                if (!rapp.Read(new BoundEntity.ParentReference(azienda, "IDAZIEND_UID"), dt_rapporti, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                
                // Function-level rules apply only when both profile and function are chosen. With
                // only a profile there is nothing to check and the method falls through to true.
                if (profSel != null && funzSel != null)
                {
                    DataTable dt_funzProf = new DataTable();

                    List<SqlParameter> pars = new List<SqlParameter>();
                    pars.Add(new SqlParameter("@ID_PROFILO_CLASS", profSel.ID_RGD));
                    pars.Add(new SqlParameter("@ID_FUNZIONE", funzSel.ID_RGD));
                    // The profile/function pair must map to exactly one PRFU row. Zero rows mean
                    // the function does not belong to the profile and the save is refused, and
                    // more than one row is refused too.
                    if (!SqlServerDriver.ReadCustomTable("SEG_GETFUNZIONEPROFILO", pars, theSqlTransaction, out dt_funzProf, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    if (dt_funzProf.Rows.Count != 1)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! La Funzione del Profilo non esiste."); return false;
                    }

                    funzProf = new PRFU();
                    funzProf.LoadFromDataRow(dt_funzProf.Rows[0]);

                    // The sibling scan runs only for a unique function. Otherwise any number of
                    // the company's links may share the same profile and function.
                    if (funzProf.UNIVOCA_SNG)
                    {
                        foreach (DataRow row in dt_rapporti.Rows)
                        {
                            rapp = new RAPP();
                            rapp.LoadFromDataRow(row);
                            // Skips this entity's own stored row, compared case-insensitively by
                            // ID_RGD. On create ID_RGD is null, so every sibling row is compared.
                            if (ID_RGD != null && rapp.ID_RGD.ToLower() == ID_RGD.ToLower())
                            {
                            }
                            else
                            {
                                // Sibling ids are compared case-insensitively, and a sibling
                                // lacking profile or function never conflicts.
                                if (rapp.IDPRCL_UID != null && rapp.IDFUNZ_UID != null && rapp.IDPRCL_UID.ToLower() == IDPRCL_UID.ToLower() && rapp.IDFUNZ_UID.ToLower() == IDFUNZ_UID.ToLower())
                                {
                                    theErrorMessage = new ErrorMessage("ATTENZIONE! La Funzione del Profilo selezionata richede Univocità per i Dipendenti dell'Azienda. Esiste già un Dipendente che ha questa Funzione per il Profilo.");
                                    return false;
                                }
                            }
                        }
                    }
                }
                // Sector rules are checked only when all three values are set, and they need the
                // PRFU found in the function block above.
                if (profSel != null && funzSel != null && settSel != null)
                {
                    if ( funzProf == null) { theErrorMessage = new ErrorMessage("ATTENZIONE! La Funzione del Profilo non esiste."); return false; }

                    DataTable dt_settFunzProf = new DataTable();
                    GETSETTOREFUNZIONEPROFILO getSettFunzProf = new GETSETTOREFUNZIONEPROFILO();
                    getSettFunzProf.INPUT_ID_FUNZIONE_PROFILO.Value = funzProf.ID_RGD;
                    getSettFunzProf.INPUT_ID_SETTORE.Value = settSel.ID_RGD;
                    // The PRFU/sector pair must resolve to exactly one PRFS row, which means the
                    // sector must be allowed for that function of the profile.
                    if (!SqlServerDriver.ReadCustomTable(getSettFunzProf, theSqlTransaction, out dt_settFunzProf, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    if (dt_settFunzProf.Rows.Count != 1)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Il Settore della Funzione per il Profilo non esiste."); return false;
                    }

                    PRFS settFunzProf = new PRFS();
                    settFunzProf.LoadFromDataRow(dt_settFunzProf.Rows[0]);

                    // A unique sector conflicts only with a sibling matching profile, function and
                    // sector together. Siblings with another sector or no sector pass.
                    if (settFunzProf.UNIVOCA_SNG)
                    {
                        foreach (DataRow row in dt_rapporti.Rows)
                        {
                            rapp = new RAPP();
                            rapp.LoadFromDataRow(row);
                            if (ID_RGD != null && rapp.ID_RGD.ToLower() == ID_RGD.ToLower())
                            {
                            }
                            else
                            {
                                // As in the function scan, any sibling with a null profile,
                                // function or sector is ignored.
                                if (rapp.IDPRCL_UID != null && rapp.IDFUNZ_UID != null && rapp.IDSETT_UID != null && rapp.IDPRCL_UID.ToLower() == IDPRCL_UID.ToLower() && rapp.IDFUNZ_UID.ToLower() == IDFUNZ_UID.ToLower() && rapp.IDSETT_UID.ToLower() == IDSETT_UID.ToLower())
                                {
                                    theErrorMessage = new ErrorMessage("ATTENZIONE! Il Settore della Funzione per il Profilo selezionato richede Univocità per i Dipendenti dell'Azienda. Esiste già un Dipendente che ha questo Settore della Funzione per il Profilo.");
                                    return false;
                                }
                            }
                        }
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
        /// Builds the web CRM profile choice list from the session found under the ID_SESSIONE
        /// parent key, through GETPROFILICLASSBYRUOLIACCOUNT. Without parent keys or without that
        /// key it returns true with an empty list and no default.
        /// </summary>
        public bool UIWebCrmGetListaProfiliClassificazione(SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaProfiliClassificazione, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theDefaultValue = null;

                theListaProfiliClassificazione = new List<KeyValuePair<object, string>>();

                if (theParentKeys == null) { return true; }

                string idsessione = null;
                // Every key and value is turned into text. A null value under any key makes
                // ToString throw, which the catch turns into a false result with null outputs.
                foreach (DictionaryEntry dentry in theParentKeys)
                {
                    string key = dentry.Key.ToString();
                    string val = dentry.Value.ToString();
                    if (key == "ID_SESSIONE") { idsessione = val; }
                }
                // Each returned row becomes an entry of PRCL ID_RGD and NOME_TXG, kept in query
                // order.
                if (idsessione != null)
                {
                    DataTable dt_PRCL = new DataTable();
                    GETPROFILICLASSBYRUOLIACCOUNT getPRCL = new GETPROFILICLASSBYRUOLIACCOUNT();
                    getPRCL.INPUT_ID_SESSIONE.Value = idsessione;
                    if (!SqlServerDriver.ReadCustomTable(getPRCL, out dt_PRCL, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    foreach (DataRow row in dt_PRCL.Rows) 
                    {
                        PRCL obj = new PRCL();
                        obj.LoadFromDataRow(row);
                        theListaProfiliClassificazione.Add(new KeyValuePair<object, string>(obj.ID_RGD, obj.NOME_TXG));
                    }
                    // A default is offered only when exactly one profile is returned, so a
                    // single-choice list comes preselected; two or more leave the default null.
                    if (dt_PRCL.Rows.Count == 1)
                    {
                        PRCL obj = new PRCL();
                        obj.LoadFromDataRow(dt_PRCL.Rows[0]);
                        theDefaultValue = obj.ID_RGD;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaProfiliClassificazione = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Builds the desktop profile choice list from the PRCL rows returned by the read below.
        /// theDefaultValue is never set here and stays null.
        /// </summary>
        public bool UIGetListaProfiliClassificazione(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaProfiliClassificazione, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theDefaultValue = null;

                theListaProfiliClassificazione = new List<KeyValuePair<object, string>>();

                DataTable dt = new DataTable();
                PRCL prcl = new PRCL();
                // Read with an empty parent reference and no transaction, outside any save in
                // progress.
                if (!prcl.Read(new BoundEntity.ParentReference(null, ""), dt, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                bool ipoteticamentePresente = false;
                foreach (DataRow row in dt.Rows)
                {
                    prcl = new PRCL();
                    prcl.LoadFromDataRow(row);
                    theListaProfiliClassificazione.Add(new KeyValuePair<object, string>(prcl.ID_RGD, prcl.NOME_TXG));

                    // Tracks, case-insensitively, whether the profile already stored on this link
                    // is among the rows read.
                    if (IDPRCL_UID != null && IDPRCL_UID.ToLower() == prcl.ID_RGD.ToLower()) { ipoteticamentePresente = true; }
                }
                // A stored profile missing from the list is read by id and appended at the end.
                // Editing an existing link thus still shows its current value.
                if (IDPRCL_UID != null && !ipoteticamentePresente)
                {
                    prcl = new PRCL();
                    prcl.ID_RGD = this.IDPRCL_UID;
                    if (!prcl.Read(out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    theListaProfiliClassificazione.Add(new KeyValuePair<object, string>(prcl.ID_RGD, prcl.NOME_TXG));
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaProfiliClassificazione = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Lists the functions allowed for the profile in the IDPRCL___UID parent key. Each PRFU
        /// under the profile is resolved to its FUNZ so the list holds FUNZ id and name. Without
        /// that key the list is empty, and the default stays null in every case.
        /// </summary>
        public bool UIGetListaFunzioniProfilo(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaFunzioniProfilo, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theDefaultValue = null;

                theListaFunzioniProfilo = new List<KeyValuePair<object, string>>();

                // The key is the column name with its padding, IDPRCL___UID, not the field name
                // IDPRCL_UID.
                if (theParentKeys == null || theParentKeys["IDPRCL___UID"] == null) { return true; }

                PRCL profSel = new PRCL();
                profSel.ID_RGD = theParentKeys["IDPRCL___UID"].ToString();
                if (!profSel.Read(out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                PRFU funz = new PRFU();
                DataTable dt = new DataTable();
                // PRFU rows are fetched by their IDPRCL___UID link to the profile. The loop then
                // performs one FUNZ read per row.
                if (!funz.Read(new BoundEntity.ParentReference(profSel, "IDPRCL___UID"), dt, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                foreach (DataRow row in dt.Rows)
                {
                    funz = new PRFU();
                    funz.LoadFromDataRow(row);

                    FUNZ funzEx = new FUNZ();
                    funzEx.ID_RGD = funz.IDFUNZ_UID;
                    // A PRFU pointing at a FUNZ that cannot be read aborts the whole list through
                    // the catch. In that case the caller receives null rather than a partial list.
                    if (!funzEx.Read(out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    theListaFunzioniProfilo.Add(new KeyValuePair<object, string>(funzEx.ID_RGD, funzEx.NOME_TXG));
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaFunzioniProfilo = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Lists the sectors allowed for the profile/function pair in the parent keys. Both
        /// IDPRCL___UID and IDFUNZ___UID must be present, otherwise the list is empty. The default
        /// is always left null.
        /// </summary>
        public bool UIGetListaSettoriFunzione(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaSettoriFunzione, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theDefaultValue = null;

                theListaSettoriFunzione = new List<KeyValuePair<object, string>>();

                if (theParentKeys == null || theParentKeys["IDPRCL___UID"] == null || theParentKeys["IDFUNZ___UID"] == null) { return true; }

                DataTable dt = new DataTable();
                GETFUNZIONEPROFILO getFunzProf = new GETFUNZIONEPROFILO();
                getFunzProf.INPUT_ID_PROFILO_CLASS.Value = theParentKeys["IDPRCL___UID"].ToString();
                getFunzProf.INPUT_ID_FUNZIONE.Value = theParentKeys["IDFUNZ___UID"].ToString();
                if (!SqlServerDriver.ReadCustomTable(getFunzProf, out dt, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                PRFU funzProf = null;
                // The pair must resolve to exactly one PRFU. Zero or several rows fall into the
                // fallback branch below.
                if (dt.Rows.Count == 1)
                {
                    funzProf = new PRFU();
                    funzProf.LoadFromDataRow(dt.Rows[0]);
                }

                // Fallback: with no valid pair, the only option is the sector already stored on
                // this entity, read by IDSETT_UID. If none is stored, the list stays empty.
                if (funzProf == null)
                {
                    SETT settore = null;
                    if (IDSETT_UID != null)
                    {
                        settore = new SETT();
                        settore.ID_RGD = this.IDSETT_UID;
                        if (!settore.Read(out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }                        
                    }

                    if (settore != null) { theListaSettoriFunzione.Add(new KeyValuePair<object, string>(settore.ID_RGD, settore.NOME_TXG)); }
                }
                else
                {
                    // With a valid PRFU, every PRFS row linked through IDPRFU___UID is resolved to
                    // its SETT. The list holds SETT id and name in the order the rows are read.
                    PRFS settFunz = new PRFS();
                    DataTable dt_settori = new DataTable();
                    if (!settFunz.Read(new BoundEntity.ParentReference(funzProf, "IDPRFU___UID"), dt_settori, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    foreach (DataRow row in dt_settori.Rows)
                    {
                        settFunz = new PRFS();
                        settFunz.LoadFromDataRow(row);

                        SETT settore = new SETT();
                        settore.ID_RGD = settFunz.IDSETT_UID;
                        if (!settore.Read(out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                        theListaSettoriFunzione.Add(new KeyValuePair<object, string>(settore.ID_RGD, settore.NOME_TXG));
                    }
                }

                // An empty list here is a success, for example a PRFU that has no PRFS rows; only
                // read failures return false.
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaSettoriFunzione = null;
                theDefaultValue = null;
                return false;
            }
        }

        #endregion
    }
}
