/*
 * Models one registration stored in table MDL_AGE_APIS, holding the registrant's personal, company
 * and invoicing data, and drives its lifecycle through validation against the linked APPU record,
 * verification, cancellation, completion, price calculation, PDF form generation and e-mail
 * dispatch. Verification is the central step. RegistraVerifica, or a successful OTP check, stamps
 * DATAVRFC_DTC from the server clock. When OnBeforeUpdate finds the stored value null and the
 * in-memory value set, it copies the date to the child PRTC rows, links or creates CONT contacts,
 * records privacy subscriptions, adds group memberships and marks the record and its children
 * committed, all within the caller's SqlTransaction. Every method reports failure as a false
 * return with an ErrorMessage and turns thrown exceptions into messages; only the two voucher
 * methods rethrow NotAuthorizedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.AGE.Classes
{
    /// <summary>
    /// Binds the class to table MDL_AGE_APIS. Each field below maps to the column named in its
    /// FieldBinding, followed by a descriptive label. Child PRTC and ADPA rows point back to this
    /// record through the IDAPIS___UID column, which every ParentReference in this class uses.
    /// </summary>
    [TableBinding("MDL_AGE_APIS", false, true, true)]
    [ModelNumber("MSTMDL-PRJ-ERP-AGE-APIS")]
    public class APIS : BoundEntity
    {
        #region Property

        /// <summary>
        /// Link to the APLS record. CalcolaPrezzoIscrizione prices participants only when this is
        /// set; otherwise the total stays at zero.
        /// </summary>
        [FieldBinding("IDAPLS___UID", null, true, true, "Id Listino dell'Appuntamento")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(APLS))]
        [PartNumber("SN2376ED")]
        public string IDAPLS_UID;

        /// <summary>
        /// CONT record for the person who filled in the registration. When it is null at
        /// verification time, AssociaContattoCompilatore fills it by matching an existing contact
        /// or creating one. The compiler's privacy and group steps do nothing while it is still
        /// null, and InviaModuloIscrizione reads the contact through it.
        /// </summary>
        [FieldBinding("IDCONT___UID", null, true, true, "Id Contatto Compilatore")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("LN4376HD")]
        public string IDCONT_UID;

        /// <summary>
        /// APPU record this registration belongs to. Validate, OnBeforeUpdate,
        /// CalcolaPrezzoIscrizione, the form, mailing and OTP methods all read the appointment
        /// through this id, and a failed read aborts each of them.
        /// </summary>
        [FieldBinding("IDAPPUNT_UID", null, false, false, "Id Appuntamento")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(APPU))]
        [PartNumber("SN4366YD")]
        public string IDAPPUNT_UID;

        /// <summary>
        /// CONT record for the administrative contact. AssociaContattoReferenteAmministrazione
        /// fills it only when REFCOGN_COG and REFNOME_NOM are both present.
        /// VerificaPrivacyRefAmministrazione and AssociaRefAmministrazioneAiGruppi do nothing while
        /// it stays null.
        /// </summary>
        [FieldBinding("IDCONTRA_UID", null, true, true, "Id Contatto Referente Amministrazione")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(CONT))]
        [PartNumber("XN1376HD")]
        public string IDCONTRA_UID;

        /// <summary>
        /// Compiler's address. It is trimmed and used as the third search key when matching an
        /// existing contact, and is copied into EMAIL1_EML when a new contact is created.
        /// InviaVerifica always sends to it, and InviaModuloIscrizione sends to it on request.
        /// </summary>
        [FieldBinding("EMAIL____EML", null, true, false, "Email della Persona iscritta")]
        [FieldRuleString("EML", true, null)]
        [PartNumber("SN2366YD")]
        public string EMAIL_EML;

        [FieldBinding("FATNOTE__TXX", null, true, true, "Note per la Fatturazione")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("NN5376ED")]
        public string FATNOTE_TXX;

        /// <summary>
        /// Verification timestamp, set from the server clock by RegistraVerifica. A change from
        /// null in the stored row to a value on this instance triggers the cascade in
        /// OnBeforeUpdate. The same value is copied to every child PRTC row and becomes the
        /// subscription date in VerificaPrivacyCompilatore. GeneraModuloIscrizione refuses to run
        /// while it is null.
        /// </summary>
        [FieldBinding("DATAVRFC_DTC", null, true, false, "Data Verifica")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [PartNumber("SN3366YD")]
        public DateTime? DATAVRFC_DTC;

        /// <summary>
        /// Surname. It leads the summary text and, once trimmed, is the first search key in
        /// AssociaContattoCompilatore, which also retries with name and surname swapped.
        /// </summary>
        [FieldBinding("COGNOME__COG", null, true, false, "Cognome della Persona iscritta")]
        [FieldRuleString("COG", true, null)]
        [PartNumber("RN7366YD")]
        public string COGNOME_COG;

        /// <summary>
        /// Optional. AssociaContattoCompilatore adds it to a fax slot of the matched contact, or
        /// stores it as FAX1_FAX of a newly created contact.
        /// </summary>
        [FieldBinding("FAX______FAX", null, true, false, "Fax della Persona iscritta")]
        [FieldRuleString("FAX", false, null)]
        [PartNumber("IN7376ED")]
        public string FAX_FAX;

        [FieldBinding("FATCUELE_TXG", null, true, true, "Codice univoco Ufficio Fatturazione Elettronica")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("KN2376ED")]
        public string FATCUELE_TXG;

        [FieldBinding("FATCAP___CAP", null, true, true, "CAP dell'Intestatario della Fattura")]
        [FieldRuleString("CAP", false, null)]
        [PartNumber("JN5376ED")]
        public string FATCAP_CAP;

        [FieldBinding("FATCITTA_CIT", null, true, true, "Città dell'Intestatario della Fattura")]
        [FieldRuleString("CIT", false, null)]
        [PartNumber("JN4376ED")]
        public string FATCITTA_CIT;

        [FieldBinding("FATEMLIN_EML", null, true, true, "Email per l'Invio della Fattura")]
        [FieldRuleString("EML", false, null)]
        [PartNumber("MN9376ED")]
        public string FATEMLIN_EML;

        [FieldBinding("AZINDIR__IND", null, true, true, "Indirizzo dell'Azienda")]
        [FieldRuleString("IND", false, null)]
        [PartNumber("IN8376ED")]
        public string AZINDIR_IND;

        [FieldBinding("AZTELEF__TEL", null, true, true, "Telefono dell'Azienda")]
        [FieldRuleString("TEL", false, null)]
        [PartNumber("JN0376ED")]
        public string AZTELEF_TEL;

        [FieldBinding("FATSPPAY_SNG", null, true, true, "Split Payment della Fattura")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("KN0376ED")]
        public Boolean FATSPPAY_SNG;

        [FieldBinding("FATPIVA__IVA", null, true, true, "Partita IVA dell'Intestatario della Fattura")]
        [FieldRuleString("IVA", false, null)]
        [PartNumber("JN8376ED")]
        public string FATPIVA_IVA;

        [FieldBinding("CITTA____CIT", null, true, true, "Città dell'Azienda")]
        [FieldRuleString("CIT", false, null)]
        [PartNumber("SN0366YD")]
        public string CITTA_CIT;

        /// <summary>
        /// Phone used for the administrative contact. AssociaContattoReferenteAmministrazione adds
        /// it to a free phone slot of the matched contact, or stores it as TELEF1_TEL of a new one.
        /// </summary>
        [FieldBinding("FATTELEF_TEL", null, true, false, "Telefono dell'Intestatario della Fattura")]
        [FieldRuleString("TEL", false, null)]
        [PartNumber("JN6376ED")]
        public string FATTELEF_TEL;

        /// <summary>
        /// Set once by RegistraPerfezionamento from the server date; further calls are rejected
        /// while it holds a value.
        /// </summary>
        [FieldBinding("DATAPERF_DTC", null, true, false, "Data di Perfezionamento dell'Iscrizione")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [PartNumber("LN3376ED")]
        public DateTime? DATAPERF_DTC;

        [FieldBinding("FATINDIR_IND", null, true, true, "Indirizzo dell'Intestatario della Fattura")]
        [FieldRuleString("IND", false, null)]
        [PartNumber("JN3376ED")]
        public string FATINDIR_IND;

        [FieldBinding("FATINTES_TXG", null, true, true, "Intestatario della Fattura")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("JN2376ED")]
        public string FATINTES_TXG;

        /// <summary>
        /// Holds the FPTR id that GeneraModuloIscrizione produces for the generated PDF.
        /// InviaModuloIscrizione refuses to send while it is null, CreaMessaggio reads it to attach
        /// the file, and the OTP success path regenerates the PDF only when this is still null.
        /// </summary>
        [FieldBinding("VOUCHER__FLG", null, true, true, "File Voucher")]
        [FieldRuleString("FLG", false, null)]
        [PartNumber("CN3366ZD")]
        public string VOUCHER_FLG;

        /// <summary>
        /// Given name. It is the second part of the summary and the second search key for the
        /// compiler contact match.
        /// </summary>
        [FieldBinding("NOME_____NOM", null, true, false, "Nome della Persona iscritta")]
        [FieldRuleString("NOM", true, null)]
        [PartNumber("RN6366YD")]
        public string NOME_NOM;

        [FieldBinding("FATELETT_SNG", null, true, true, "Fattura Elettronica")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("KN1376ED")]
        public Boolean FATELETT_SNG;

        [FieldBinding("NOTE_____TXX", null, true, true, "Note")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("LN2376ED")]
        public string NOTE_TXX;

        [FieldBinding("FATCODFS_CFS", null, true, true, "Codice Fiscale dell'Intestatario della Fattura")]
        [FieldRuleString("CFS", false, null)]
        [PartNumber("JN9376ED")]
        public string FATCODFS_CFS;

        /// <summary>
        /// Compiler's phone. It is added to the matched contact's first empty phone slot, but only
        /// when none of the three slots already holds the same text.
        /// </summary>
        [FieldBinding("TELEFONO_TEL", null, true, false, "Telefono della Persona iscritta")]
        [FieldRuleString("TEL", true, null)]
        [PartNumber("SN1366YD")]
        public string TELEFONO_TEL;

        /// <summary>
        /// Starts at zero for a new instance. CalcolaPrezzoIscrizione returns its total through an
        /// out parameter and does not assign this field.
        /// </summary>
        [FieldBinding("FATPREZZ_IMP", null, true, false, "Prezzo per la fatturazione in base al Listino")]
        [FieldRuleNumeric("IMP", 0d)]
        [PartNumber("SN1376ED")]
        public Decimal FATPREZZ_IMP = 0.000000M;

        [FieldBinding("AZFAX____FAX", null, true, true, "Fax dell'Azienda")]
        [FieldRuleString("FAX", false, null)]
        [PartNumber("JN1376ED")]
        public string AZFAX_FAX;

        [FieldBinding("AZCAP____CAP", null, true, true, "CAP dell'Azienda")]
        [FieldRuleString("CAP", false, null)]
        [PartNumber("IN9376ED")]
        public string AZCAP_CAP;

        /// <summary>
        /// Appended in parentheses to the summary text when not null.
        /// </summary>
        [FieldBinding("AZIENDA__DNM", null, true, true, "Azienda")]
        [FieldRuleString("DNM", false, null)]
        [PartNumber("RN8366YD")]
        public string AZIENDA_DNM;

        /// <summary>
        /// Address of the administrative contact. AssociaContattoReferenteAmministrazione uses it
        /// as a search key (an empty string when null) and as the e-mail of a new contact.
        /// InviaModuloIscrizione can also send to it.
        /// </summary>
        [FieldBinding("FATEMAIL_EML", null, true, false, "Email amministrazione dell'Intestatario della Fattura")]
        [FieldRuleString("EML", false, null)]
        [PartNumber("JN7376ED")]
        public string FATEMAIL_EML;

        /// <summary>
        /// Together with REFNOME_NOM, it must be non-null for the administrative contact match to
        /// run; both are trimmed before searching.
        /// </summary>
        [FieldBinding("REFCOGN__COG", null, true, false, "Cognome Referente Amministrazione")]
        [FieldRuleString("COG", false, null)]
        [PartNumber("XN2376HD")]
        public string REFCOGN_COG;

        [FieldBinding("REFNOME__NOM", null, true, false, "Nome Referente Amministrazione")]
        [FieldRuleString("NOM", false, null)]
        [PartNumber("XN3376HD")]
        public string REFNOME_NOM;

        /// <summary>
        /// Cancellation timestamp from the server clock, set by RegistraAnnullamento, which a
        /// failed OTP check also calls. While it is set, verification, completion, form and voucher
        /// generation and every send are refused.
        /// </summary>
        [FieldBinding("DATAANNU_DTC", null, true, false, "Data di Annullamento")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [PartNumber("SN7376KD")]
        public DateTime? DATAANNU_DTC;

        /// <summary>
        /// Participation mode code. UIGetTipiPartecipazione offers P and V with P as the default.
        /// Validate rejects a mode that is the opposite of the one set on the appointment.
        /// </summary>
        [FieldBinding("TIPOPART_TXC", null, true, true, "Tipo partecipazione")]
        [FieldRuleString(1, 1, null, true, null)]
        [PartNumber("HN9396RD")]
        public string TIPOPART_TXC;

        #endregion Property

        /// <summary>
        /// Builds "surname name" and adds " (company)" when AZIENDA_DNM is set, so surname S, name
        /// N and company C give "S N (C)". A null surname or name concatenates as an empty string,
        /// leaving only the separating space.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = this.COGNOME_COG + " " + this.NOME_NOM;

                if (this.AZIENDA_DNM != null)
                {
                    theSummaryText += " (" + this.AZIENDA_DNM + ")";
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Reads the appointment inside the caller's transaction and rejects only the two crossed
        /// combinations: appointment P with registration V, or appointment V with registration P.
        /// Any other pair, including a null or different code on either side, falls through to the
        /// base validation. A failed appointment read is thrown and comes back as false with its
        /// message.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                APPU a = new APPU();
                a.ID_RGD = this.IDAPPUNT_UID;

                if (!a.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (a.TIPOPART_TXC == "P" && this.TIPOPART_TXC == "V")
                {
                    theErrorMessage = new ErrorMessage("La modalità di partecipazione selezionata non è ammessa per l'appuntamento corrente.");
                    return false;
                }

                if (a.TIPOPART_TXC == "V" && this.TIPOPART_TXC == "P")
                {
                    theErrorMessage = new ErrorMessage("La modalità di partecipazione selezionata non è ammessa per l'appuntamento corrente.");
                    return false;
                }

                // Reached only when the participation modes are compatible; the base result and
                // its message are returned unchanged.
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs the verification cascade before an update. It first loads the appointment, its
        /// optional TPAP type, the calendar and the stored copy of this record, all inside the
        /// transaction. The cascade then updates the participants, links contacts, records privacy
        /// consents, adds group memberships and marks this record and its ADPA and PRTC children
        /// committed. Any failing step throws, the catch turns the exception into false, and no
        /// later step runs.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                APPU a = new APPU();
                a.ID_RGD = this.IDAPPUNT_UID;

                if (!a.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                TPAP tp = null;

                // The TPAP record is optional. tp stays null when the appointment has no type, and
                // every later use checks for that.
                if (a.IDTIPOAP_UID != null)
                {
                    tp = new TPAP();
                    tp.ID_RGD = a.IDTIPOAP_UID;

                    if (!tp.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // The calendar supplies the group ids that the membership steps use further down.
                CALE c = new CALE();
                c.ID_RGD = a.IDCALEND_UID;

                if (!c.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // A separate instance with the same id is read so the database value can be
                // compared with this in-memory one. Without this read, the cascade could not tell
                // a new verification from a save of an already verified record.
                APIS apis = new APIS() { ID_RGD = this.ID_RGD };

                if (!apis.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The cascade runs only on the transition from a null stored date to a set new
                // date. Saving an already verified record, or one still unverified, goes straight
                // to returning true.
                if (apis.DATAVRFC_DTC == null && DATAVRFC_DTC != null)
                {
                    PRTC p = new PRTC();
                    DataTable partecipanti = new DataTable();

                    if (!p.Read(new ParentReference(this, "IDAPIS___UID"), partecipanti, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Verification needs at least one participant. With zero child PRTC rows the
                    // method returns false with a message, before the cascade has written
                    // anything.
                    if (partecipanti.Rows.Count == 0)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! L'Iscrizione non può essere verificata perché non è presente nessun Partecipante.");
                        return false;
                    }

                    // Each participant row is loaded into its own PRTC instance and receives the
                    // same verification date. A failing update stops the loop and the whole
                    // method.
                    foreach (DataRow dr in partecipanti.Rows)
                    {
                        PRTC p2 = new PRTC();

                        p2.LoadFromDataRow(dr);
                        p2.DATAVRFC_DTC = DATAVRFC_DTC;

                        if (p2.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    // Contact linking has to come before the privacy and group steps, because
                    // those read IDCONT_UID and IDCONTRA_UID. A contact found or created here is
                    // assigned on this instance, so the later steps see it.
                    if (!this.AssociaContattoCompilatore(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (!this.AssociaContattoReferenteAmministrazione(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // The compiler's privacy step runs only when the type names an INFO record
                    // through IDINFO_UID. The appointment is passed along because its DATAFINE_DTC
                    // is the base for the subscription end date.
                    if (tp != null && tp.IDINFO_UID != null)
                    {
                        PRI.Classes.INFO info = new PRI.Classes.INFO();
                        info.ID_RGD = tp.IDINFO_UID;

                        if (!info.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if (!this.VerificaPrivacyCompilatore(theSqlTransaction, info, a, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    // The same step for the administrative contact, using IDINFORA_UID. This
                    // variant creates the subscription without a date and without consents.
                    if (tp != null && tp.IDINFORA_UID != null)
                    {
                        PRI.Classes.INFO info = new PRI.Classes.INFO();
                        info.ID_RGD = tp.IDINFORA_UID;

                        if (!info.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if (!this.VerificaPrivacyRefAmministrazione(theSqlTransaction, info, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    // Group membership is attempted when either the calendar or the type carries a
                    // group id. The helper skips whichever id is null, so one of the two is
                    // enough.
                    if (c.IDGRUP_UID != null || (tp != null && tp.IDGRUP_UID != null))
                    {
                        if (!this.AssociaCompilatoreAiGruppi(theSqlTransaction, c.IDGRUP_UID, tp != null ? tp.IDGRUP_UID : null, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    // The same rule for the administrative contact's groups, using the
                    // IDGRUPRA_UID ids.
                    if (c.IDGRUPRA_UID != null || (tp != null && tp.IDGRUPRA_UID != null))
                    {
                        if (!this.AssociaRefAmministrazioneAiGruppi(theSqlTransaction, c.IDGRUPRA_UID, tp != null ? tp.IDGRUPRA_UID : null, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    // Committing comes last, after every contact, consent and group write has
                    // succeeded. This record goes first, then its ADPA children, then its PRTC
                    // children, each found through the IDAPIS___UID link.
                    if (!this.SetAsCommitted(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    ADPA ad = new ADPA();

                    if (!ad.SetAsCommitted(theSqlTransaction, new ParentReference(this, "IDAPIS___UID"), out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    PRTC p3 = new PRTC();

                    if (!p3.SetAsCommitted(theSqlTransaction, new ParentReference(this, "IDAPIS___UID"), out theErrorMessage))
                    {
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
        /// Removes the child ADPA rows and then the child PRTC rows linked through IDAPIS___UID. If
        /// either delete fails, the method returns false with that message and the second delete
        /// does not run.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                ADPA ad = new ADPA();

                if (!ad.Delete(theSqlTransaction, new ParentReference(this, "IDAPIS___UID"), out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                PRTC p = new PRTC();

                if (!p.Delete(theSqlTransaction, new ParentReference(this, "IDAPIS___UID"), out theErrorMessage))
                {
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
        /// Adds the administrative contact to up to two groups: the calendar's and the appointment
        /// type's. For each non-null id it asks VERIFICACONTATTOINGRUPPO whether the contact is
        /// already a member, and creates a CNGR link only on an empty result, so repeated
        /// verifications add no duplicates. With IDCONTRA_UID null it returns true without touching
        /// anything.
        /// </summary>
        private bool AssociaRefAmministrazioneAiGruppi(SqlTransaction theSqlTransaction, string theIdGruppoCalendario, string theIdGruppoTipoAppuntamento, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (IDCONTRA_UID != null)
                {
                    // The contact is read first. A failed read aborts before any group is checked.
                    CONT cont = new CONT();
                    cont.ID_RGD = IDCONTRA_UID;

                    if (!cont.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theIdGruppoCalendario != null)
                    {
                        DataTable csv = new DataTable();
                        SEG.Queries.VERIFICACONTATTOINGRUPPO ccgq = new SEG.Queries.VERIFICACONTATTOINGRUPPO();

                        ccgq.INPUT_ID_CONTATTO.Value = cont.ID_RGD;
                        ccgq.INPUT_ID_GRUPPO.Value = theIdGruppoCalendario;

                        if (!SqlServerDriver.ReadCustomTable(ccgq, theSqlTransaction, out csv, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // An empty result means the contact is not yet a member. Any returned row,
                        // however many, means the link already exists and nothing is created.
                        if (csv.Rows.Count == 0)
                        {
                            CNGR cngr = new CNGR();

                            // The link starts with a null id; only the contact and group ids are
                            // filled before Create.
                            cngr.ID_RGD = null;
                            cngr.CONTID_UID = cont.ID_RGD;
                            cngr.GRUPID_UID = theIdGruppoCalendario;

                            if (cngr.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }

                    // The second group is checked and linked on its own. If both ids are equal,
                    // the second query runs in the same transaction, finds the link just created
                    // and adds nothing.
                    if (theIdGruppoTipoAppuntamento != null)
                    {
                        DataTable csv = new DataTable();
                        SEG.Queries.VERIFICACONTATTOINGRUPPO ccgq = new SEG.Queries.VERIFICACONTATTOINGRUPPO();

                        ccgq.INPUT_ID_CONTATTO.Value = cont.ID_RGD;
                        ccgq.INPUT_ID_GRUPPO.Value = theIdGruppoTipoAppuntamento;

                        if (!SqlServerDriver.ReadCustomTable(ccgq, theSqlTransaction, out csv, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if (csv.Rows.Count == 0)
                        {
                            CNGR cngr = new CNGR();

                            cngr.ID_RGD = null;
                            cngr.CONTID_UID = cont.ID_RGD;
                            cngr.GRUPID_UID = theIdGruppoTipoAppuntamento;

                            if (cngr.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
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
        /// Follows the same membership steps as AssociaRefAmministrazioneAiGruppi, applied to
        /// IDCONT_UID. Each non-null group id is checked with VERIFICACONTATTOINGRUPPO, and a CNGR
        /// link is created only when no row comes back. A null IDCONT_UID makes the method a no-op
        /// that returns true.
        /// </summary>
        private bool AssociaCompilatoreAiGruppi(SqlTransaction theSqlTransaction, string theIdGruppoCalendario, string theIdGruppoTipoAppuntamento, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (IDCONT_UID != null)
                {
                    CONT cont = new CONT();
                    cont.ID_RGD = IDCONT_UID;

                    if (!cont.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theIdGruppoCalendario != null)
                    {
                        DataTable csv = new DataTable();
                        SEG.Queries.VERIFICACONTATTOINGRUPPO ccgq = new SEG.Queries.VERIFICACONTATTOINGRUPPO();

                        ccgq.INPUT_ID_CONTATTO.Value = cont.ID_RGD;
                        ccgq.INPUT_ID_GRUPPO.Value = theIdGruppoCalendario;

                        if (!SqlServerDriver.ReadCustomTable(ccgq, theSqlTransaction, out csv, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if (csv.Rows.Count == 0)
                        {
                            CNGR cngr = new CNGR();

                            cngr.ID_RGD = null;
                            cngr.CONTID_UID = cont.ID_RGD;
                            cngr.GRUPID_UID = theIdGruppoCalendario;

                            if (cngr.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }

                    if (theIdGruppoTipoAppuntamento != null)
                    {
                        DataTable csv = new DataTable();
                        SEG.Queries.VERIFICACONTATTOINGRUPPO ccgq = new SEG.Queries.VERIFICACONTATTOINGRUPPO();

                        ccgq.INPUT_ID_CONTATTO.Value = cont.ID_RGD;
                        ccgq.INPUT_ID_GRUPPO.Value = theIdGruppoTipoAppuntamento;

                        if (!SqlServerDriver.ReadCustomTable(ccgq, theSqlTransaction, out csv, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if (csv.Rows.Count == 0)
                        {
                            CNGR cngr = new CNGR();

                            cngr.ID_RGD = null;
                            cngr.CONTID_UID = cont.ID_RGD;
                            cngr.GRUPID_UID = theIdGruppoTipoAppuntamento;

                            if (cngr.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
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
        /// Makes sure the administrative contact has a subscription for the given INFO.
        /// GETSOTTOSCRIZIONIVALIDE is queried with the INFO id, its category, its priority and the
        /// contact. When it returns no rows, a bare SOTT is created holding only the contact and
        /// INFO ids, with no subscription date, channel, end date or consents. Existing rows are
        /// left as they are. A null IDCONTRA_UID skips everything.
        /// </summary>
        private bool VerificaPrivacyRefAmministrazione(SqlTransaction theSqlTransaction, PRI.Classes.INFO theINFO, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (IDCONTRA_UID != null)
                {
                    CONT cont = new CONT();
                    cont.ID_RGD = IDCONTRA_UID;

                    if (!cont.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    DataTable infoSottoscrizioni = new DataTable();

                    if (!SqlServerDriver.ReadCustomTable(new AGE.Queries.GETSOTTOSCRIZIONIVALIDE() { INPUT_ID_INFORMATIVA = { Value = theINFO.ID_RGD }, INPUT_ID_CATEGORIA_INFORM = { Value = theINFO.IDICAT_UID }, INPUT_PRIORITA_INFORMATIVA = { Value = theINFO.PRIORITA_ING }, INPUT_ID_CONTATTO = { Value = cont.ID_RGD } }, theSqlTransaction, out infoSottoscrizioni, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Any returned row is enough to skip creation here, whereas
                    // VerificaPrivacyCompilatore compares each row's IDINFO___UID with the INFO
                    // id.
                    if (infoSottoscrizioni.Rows.Count == 0)
                    {
                        PRI.Classes.SOTT sott = new PRI.Classes.SOTT();

                        sott.ID_RGD = null;
                        sott.DATASOTT_DTC = null;
                        sott.MEZZO_TXG = null;
                        sott.DATITRAN_TXG = null;
                        sott.IDCONTAT_UID = cont.ID_RGD;
                        sott.IDINFO_UID = theINFO.ID_RGD;
                        sott.IDFPTR_UID = null;

                        if (sott.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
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
        /// Makes sure the compiler has a subscription for the INFO, along with its consents. When
        /// GETSOTTOSCRIZIONIVALIDE returns no rows, it creates a SOTT dated with DATAVRFC_DTC,
        /// channel WEB and an optional end date, then calls CreaConsensi on it. Otherwise it calls
        /// CreaConsensi on each returned subscription whose IDINFO___UID matches the INFO id. A
        /// null IDCONT_UID skips everything.
        /// </summary>
        private bool VerificaPrivacyCompilatore(SqlTransaction theSqlTransaction, PRI.Classes.INFO theINFO, APPU theAPPU, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (IDCONT_UID != null)
                {
                    CONT cont = new CONT();
                    cont.ID_RGD = IDCONT_UID;

                    if (!cont.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    DataTable infoSottoscrizioni = new DataTable();

                    if (!SqlServerDriver.ReadCustomTable(new AGE.Queries.GETSOTTOSCRIZIONIVALIDE() { INPUT_ID_INFORMATIVA = { Value = theINFO.ID_RGD }, INPUT_ID_CATEGORIA_INFORM = { Value = theINFO.IDICAT_UID }, INPUT_PRIORITA_INFORMATIVA = { Value = theINFO.PRIORITA_ING }, INPUT_ID_CONTATTO = { Value = cont.ID_RGD } }, theSqlTransaction, out infoSottoscrizioni, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (infoSottoscrizioni.Rows.Count == 0)
                    {
                        // The appointment's DATAFINE_DTC is the base for the end date. Its .Value
                        // is read only when GGTERMIN_ING is positive; a null date at that point
                        // throws, and the catch reports it as false.
                        var iscrizioniDataFine = theAPPU.DATAFINE_DTC;

                        PRI.Classes.SOTT sott = new PRI.Classes.SOTT();

                        sott.ID_RGD = null;
                        sott.DATASOTT_DTC = this.DATAVRFC_DTC;
                        sott.MEZZO_TXG = "WEB";
                        sott.DATITRAN_TXG = null;
                        sott.IDCONTAT_UID = cont.ID_RGD;
                        sott.IDINFO_UID = theINFO.ID_RGD;
                        sott.IDFPTR_UID = null;

                        // The end date is the appointment's end plus GGTERMIN_ING days: an end on
                        // day D with GGTERMIN_ING 30 gives DATATERM_DTC on day D + 30. A zero or
                        // negative value leaves the end date unset.
                        if (theINFO.GGTERMIN_ING > 0)
                        {
                            sott.DATATERM_DTC = iscrizioniDataFine.Value.AddDays(theINFO.GGTERMIN_ING);
                        }

                        if (sott.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // CreaConsensi runs on the subscription only after Create succeeded, with
                        // null as its second argument in both branches.
                        if (!sott.CreaConsensi(theSqlTransaction, null, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                    else
                    {
                        foreach (DataRow dr in infoSottoscrizioni.Rows)
                        {
                            // Ids are compared in lowercase, so the same id written in a different
                            // letter case still matches. Rows for any other INFO are skipped, so a
                            // non-empty result with no matching row creates nothing.
                            if (dr["IDINFO___UID"].ToString().ToLower() == theINFO.ID_RGD.ToLower())
                            {
                                PRI.Classes.SOTT sott = new PRI.Classes.SOTT();
                                sott.ID_RGD = dr["ID_______RGD"].ToString();

                                if (!sott.Read(theSqlTransaction, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }

                                if (!sott.CreaConsensi(theSqlTransaction, null, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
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
        /// Links the administrative contact when none is linked yet and both surname and name are
        /// given. It searches GETCONTATTOPERSONABYDATI by surname, name and FATEMAIL_EML (an empty
        /// string when null), and retries with surname and name swapped if nothing comes back. It
        /// refuses to pick among several matches, reuses a single match, and creates a new person
        /// contact when there is none. The resulting id is written into IDCONTRA_UID on this
        /// instance.
        /// </summary>
        private bool AssociaContattoReferenteAmministrazione(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (IDCONTRA_UID == null && REFCOGN_COG != null && REFNOME_NOM != null)
                {
                    string contId = null;

                    string persCognome = REFCOGN_COG.Trim();
                    string persNome = REFNOME_NOM.Trim();
                    string persEmail = FATEMAIL_EML == null ? null : FATEMAIL_EML.Trim();
                    string persTelefono = FATTELEF_TEL == null ? null : FATTELEF_TEL.Trim();

                    DataTable contattiTrovati = new DataTable();

                    if (!SqlServerDriver.ReadCustomTable(new AGE.Queries.GETCONTATTOPERSONABYDATI() { INPUT_PERSONA_COGNOME = { Value = persCognome }, INPUT_PERSONA_NOME = { Value = persNome }, INPUT_PERSONA_EMAIL = { Value = persEmail == null ? "" : persEmail } }, theSqlTransaction, out contattiTrovati, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (contattiTrovati.Rows.Count == 0)
                    {
                        // The second search passes the surname as name and the name as surname,
                        // covering data entered in the opposite order. Its result replaces the
                        // empty table from the first search.
                        if (!SqlServerDriver.ReadCustomTable(new AGE.Queries.GETCONTATTOPERSONABYDATI() { INPUT_PERSONA_COGNOME = { Value = persNome }, INPUT_PERSONA_NOME = { Value = persCognome }, INPUT_PERSONA_EMAIL = { Value = persEmail == null ? "" : persEmail } }, theSqlTransaction, out contattiTrovati, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    // More than one match, from whichever search filled the table, stops
                    // verification with a message. Exactly one match sets contId; zero matches
                    // leave it null, which leads to creating a contact.
                    if (contattiTrovati.Rows.Count > 1)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Impossibile procedere con la verifica dei dati. Contattare il fornitore del Servizio.");
                        return false;
                    }

                    if (contattiTrovati.Rows.Count == 1)
                    {
                        contId = contattiTrovati.Rows[0]["ID_______RGD"].ToString();
                    }

                    if (contId != null)
                    {
                        // The id is assigned before the DATOBLIO_DTC check, so the instance
                        // already holds it even when that check refuses the contact.
                        IDCONTRA_UID = contId;

                        CONT ct = new CONT();
                        ct.ID_RGD = contId;

                        if (!ct.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // A contact with DATOBLIO_DTC set cannot be reused. The method returns
                        // false, which OnBeforeUpdate turns into its own failure.
                        if (ct.DATOBLIO_DTC != null)
                        {
                            theErrorMessage = new ErrorMessage("Risulta una precedente iscrizione, a questo o altro servizio erogato dalla piattaforma, che è stata annullata da parte dell'interessato con conseguente revoca del trattamento dei suoi dati personali");
                            return false;
                        }

                        Boolean aggiornamentoTelefono = false;

                        // The phone is added only if it matches none of the three slots. It goes
                        // into the first empty slot, TELEF1_TEL then TELEF2_TEL, and replaces
                        // TELEF3_TEL when the first two are filled; with TELEF1_TEL set and
                        // TELEF2_TEL null, it lands in TELEF2_TEL. The comparison is exact text,
                        // so the same number formatted differently counts as new.
                        if (persTelefono != ct.TELEF1_TEL && persTelefono != ct.TELEF2_TEL && persTelefono != ct.TELEF3_TEL)
                        {
                            if (ct.TELEF1_TEL == null)
                            {
                                ct.TELEF1_TEL = persTelefono;
                                if (!aggiornamentoTelefono) aggiornamentoTelefono = true;
                            }
                            else if (ct.TELEF2_TEL == null)
                            {
                                ct.TELEF2_TEL = persTelefono;
                                if (!aggiornamentoTelefono) aggiornamentoTelefono = true;
                            }
                            else
                            {
                                ct.TELEF3_TEL = persTelefono;
                                if (!aggiornamentoTelefono) aggiornamentoTelefono = true;
                            }
                        }

                        // The contact is saved only when a slot actually changed.
                        if (aggiornamentoTelefono)
                        {
                            if (ct.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                    else
                    {
                        // With no match, a new contact of type P is created from the trimmed data,
                        // and its id is read from cn.ID_RGD after Create.
                        CONT cn = new CONT();

                        cn.ID_RGD = null;
                        cn.TIPO_TXC = "P";
                        cn.PERSCOGN_COG = persCognome;
                        cn.PERSNOME_NOM = persNome;
                        cn.EMAIL1_EML = persEmail;
                        cn.TELEF1_TEL = persTelefono;

                        if (cn.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        IDCONTRA_UID = cn.ID_RGD;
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
        /// Uses the same matching scheme as the administrative-contact variant, driven by
        /// COGNOME_COG, NOME_NOM and EMAIL_EML, with two differences. It runs whenever IDCONT_UID
        /// is null, without checking the name fields first, and it also merges the fax number. The
        /// id found or created ends up in IDCONT_UID.
        /// </summary>
        private bool AssociaContattoCompilatore(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (IDCONT_UID == null)
                {
                    string contId = null;

                    string persCognome = COGNOME_COG.Trim();
                    string persNome = NOME_NOM.Trim();
                    // The e-mail is trimmed directly and passed to both searches as it is, with no
                    // empty-string substitute as in the administrative variant.
                    string persEmail = EMAIL_EML.Trim();
                    string persTelefono = TELEFONO_TEL == null ? null : TELEFONO_TEL.Trim();
                    string persFax = FAX_FAX == null ? null : FAX_FAX.Trim();

                    DataTable contattiTrovati = new DataTable();

                    if (!SqlServerDriver.ReadCustomTable(new AGE.Queries.GETCONTATTOPERSONABYDATI() { INPUT_PERSONA_COGNOME = { Value = persCognome }, INPUT_PERSONA_NOME = { Value = persNome }, INPUT_PERSONA_EMAIL = { Value = persEmail } }, theSqlTransaction, out contattiTrovati, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (contattiTrovati.Rows.Count == 0)
                    {
                        if (!SqlServerDriver.ReadCustomTable(new AGE.Queries.GETCONTATTOPERSONABYDATI() { INPUT_PERSONA_COGNOME = { Value = persNome }, INPUT_PERSONA_NOME = { Value = persCognome }, INPUT_PERSONA_EMAIL = { Value = persEmail } }, theSqlTransaction, out contattiTrovati, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    // Several contacts with the same surname, name and e-mail stop the process
                    // with an explicit message instead of one being chosen.
                    if (contattiTrovati.Rows.Count > 1)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Impossibile procedere con la verifica dei dati in quanto risultano più anagrafiche con stessi dati. Contattare il fornitore del Servizio.");
                        return false;
                    }

                    if (contattiTrovati.Rows.Count == 1)
                    {
                        contId = contattiTrovati.Rows[0]["ID_______RGD"].ToString();
                    }

                    if (contId != null)
                    {
                        IDCONT_UID = contId;

                        CONT ct = new CONT();
                        ct.ID_RGD = contId;

                        if (!ct.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if (ct.DATOBLIO_DTC != null)
                        {
                            theErrorMessage = new ErrorMessage("Risulta una precedente iscrizione, a questo o altro servizio erogato dalla piattaforma, che è stata annullata da parte dell'interessato con conseguente revoca del trattamento dei suoi dati personali");
                            return false;
                        }

                        Boolean aggiornamentoTelefono = false;

                        if (persTelefono != ct.TELEF1_TEL && persTelefono != ct.TELEF2_TEL && persTelefono != ct.TELEF3_TEL)
                        {
                            if (ct.TELEF1_TEL == null)
                            {
                                ct.TELEF1_TEL = persTelefono;
                                if (!aggiornamentoTelefono) aggiornamentoTelefono = true;
                            }
                            else if (ct.TELEF2_TEL == null)
                            {
                                ct.TELEF2_TEL = persTelefono;
                                if (!aggiornamentoTelefono) aggiornamentoTelefono = true;
                            }
                            else
                            {
                                ct.TELEF3_TEL = persTelefono;
                                if (!aggiornamentoTelefono) aggiornamentoTelefono = true;
                            }
                        }

                        // Fax has two slots. It is skipped when null or already present; otherwise
                        // it goes into FAX1_FAX if that is empty, or else into FAX2_FAX, replacing
                        // what was there. The shared flag lets one Update cover both phone and fax
                        // changes.
                        if (persFax != null && persFax != ct.FAX1_FAX && persFax != ct.FAX2_FAX)
                        {
                            if (ct.FAX1_FAX == null)
                            {
                                ct.FAX1_FAX = persFax;
                                if (!aggiornamentoTelefono) aggiornamentoTelefono = true;
                            }
                            else
                            {
                                ct.FAX2_FAX = persFax;
                                if (!aggiornamentoTelefono) aggiornamentoTelefono = true;
                            }
                        }

                        if (aggiornamentoTelefono)
                        {
                            if (ct.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                    else
                    {
                        // The new contact of type P receives the trimmed surname, name, e-mail,
                        // phone and fax, and its id becomes IDCONT_UID.
                        CONT cn = new CONT();

                        cn.ID_RGD = null;
                        cn.TIPO_TXC = "P";
                        cn.PERSCOGN_COG = persCognome;
                        cn.PERSNOME_NOM = persNome;
                        cn.EMAIL1_EML = persEmail;
                        cn.TELEF1_TEL = persTelefono;
                        cn.FAX1_FAX = persFax;

                        if (cn.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        IDCONT_UID = cn.ID_RGD;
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
        /// Standalone entry point. It opens its own transaction, runs the transactional overload,
        /// commits on success and rolls back on any failure, including a failed commit. On failure
        /// the returned message is built from the exception's Message text.
        /// </summary>
        public bool CalcolaPrezzoIscrizione(out decimal thePrezzo, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                thePrezzo = 0;

                SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    if (!CalcolaPrezzoIscrizione(theSqlTransaction, out thePrezzo, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    SqlServerDriver.CommitTransaction(theSqlTransaction);
                }
                catch (Exception ex)
                {
                    SqlServerDriver.RollbackTransaction(theSqlTransaction);
                    theErrorMessage = new ErrorMessage(ex.Message);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                thePrezzo = 0;
                return false;
            }
        }

        /// <summary>
        /// Sums the price list's quote for each participant. Participants come from
        /// GETPARTECIPANTIBYDATACREAZIONE, queried only when ID_RGD is set. With no participants or
        /// no IDAPLS_UID, the total stays 0 and the method still returns true. For each row,
        /// APLS.GetPreventivo receives the row's INDICE and DATA_CREAZIONE and its price is added,
        /// so quotes of 100, 80 and 80 for three participants give 260.
        /// </summary>
        public bool CalcolaPrezzoIscrizione(SqlTransaction theSqlTransaction, out decimal thePrezzo, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                thePrezzo = 0;

                Int32 contaPartecipanti = 0;
                DataTable partecipanti = new DataTable();

                if (this.ID_RGD != null)
                {
                    if (!SqlServerDriver.ReadCustomTable(new AGE.Queries.GETPARTECIPANTIBYDATACREAZIONE() { INPUT_ID_ISCRIZIONE = { Value = this.ID_RGD } }, theSqlTransaction, out partecipanti, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    contaPartecipanti = partecipanti.Rows.Count;
                }

                if (contaPartecipanti > 0 && this.IDAPLS_UID != null)
                {
                    APPU a = new APPU();
                    a.ID_RGD = this.IDAPPUNT_UID;

                    if (!a.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    APLS l = new APLS();
                    l.ID_RGD = this.IDAPLS_UID;

                    if (!l.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    foreach (DataRow dr in partecipanti.Rows)
                    {
                        String idP = dr["ID_PARTECIPANTE"].ToString();
                        // INDICE is unboxed as Int64 and then narrowed to Int32, so the query must
                        // return it as a 64-bit integer; any other boxed type throws
                        // InvalidCastException.
                        Int32 indice = (Int32)(Int64)dr["INDICE"];
                        DateTime dataCreazione = (DateTime)dr["DATA_CREAZIONE"];

                        decimal prezzo = 0;
                        if (!l.GetPreventivo(theSqlTransaction, indice, dataCreazione, out prezzo, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // A failure on any participant discards the partial sum, because the catch
                        // resets thePrezzo to 0.
                        thePrezzo += prezzo;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                thePrezzo = 0;
                return false;
            }
        }

        /// <summary>
        /// Renders the registration form as a PDF and stores it; only a verified, not cancelled
        /// registration qualifies. It builds an optional banner from the appointment's FILEISCR_FLG
        /// image and reads the report data sets. It picks the single or multiple report by the
        /// number of rows REPORTMODULOISCRIZIONE_PARTEC returns, and sets visibility parameters
        /// from the TPAP flags. It then renders the PDF through ReportsManager, saves it as a FILE,
        /// links it to VOUCHER__FLG through FPTR and updates this record. These reads and writes
        /// use no caller transaction.
        /// </summary>
        public Boolean GeneraModuloIscrizione(out ErrorMessage theErrorMessage)
        {
            try
            {
                if (DATAVRFC_DTC == null)
                {
                    theErrorMessage = new ErrorMessage("Iscrizione non verificata.");
                    return false;
                }

                if (DATAANNU_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Iscrizione annullata.");
                    return false;
                }

                APPU a = new APPU();
                a.ID_RGD = this.IDAPPUNT_UID;

                if (!a.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                Byte[] banner = null;

                // The banner is optional. Without FILEISCR_FLG it stays null, and the report
                // queries receive DBNull instead.
                if (a.FILEISCR_FLG != null)
                {
                    FPTR fp2 = new FPTR();
                    fp2.ID_RGD = a.FILEISCR_FLG;

                    if (!fp2.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    FILE f2 = new FILE();
                    f2.ID_RGD = fp2.IDFILE_UID;

                    if (!f2.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // The stored file is reached through FPTR and then FILE, and Open writes its
                    // content into this memory stream.
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        if (!f2.Open(ms, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        try
                        {
                            // The image is placed on a white canvas whose width is 18/5 of its
                            // height, centred horizontally. A 200 by 100 picture gets a 360 by 100
                            // canvas and is drawn at x = (360 - 200) / 2 = 80. A picture wider
                            // than the canvas gets a negative offset and is cut on both sides.
                            // Integer division truncates, so a height of 7 gives a width of 25.
                            System.Drawing.Bitmap oldbm = (System.Drawing.Bitmap)(System.Drawing.Image.FromStream(ms));
                            System.Drawing.Bitmap newbm = new System.Drawing.Bitmap(18 * oldbm.Height / 5, oldbm.Height);
                            System.Drawing.Graphics.FromImage(newbm).FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.White), new System.Drawing.Rectangle(0, 0, newbm.Width, newbm.Height));
                            System.Drawing.Graphics.FromImage(newbm).DrawImage(oldbm, new System.Drawing.Point((newbm.Width - oldbm.Width) / 2, 0));

                            using (System.IO.MemoryStream mss = new System.IO.MemoryStream())
                            {
                                newbm.Save(mss, System.Drawing.Imaging.ImageFormat.Jpeg);
                                banner = mss.ToArray();
                            }
                        }
                        catch
                        {
                            //Non deve creare problemi il progblema dell'immagine
                        }
                    }
                }

                DataTable table = new DataTable();
                DataTable tb_p = new DataTable();
                DataTable tableMass = new DataTable();
                // tableMass lists the participants. Zero rows stop generation with a
                // LogicalViolation message; more than one row switches everything below to the
                // multiple-registration variant.
                if (!SqlServerDriver.ReadCustomTable(new AGE.Queries.REPORTMODULOISCRIZIONE_PARTEC() { INPUT_ID_ISCRIZIONE = { Value = this.ID_RGD } }, out tableMass, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (tableMass.Rows.Count == 0)
                {
                    throw new ErrorMessageException(new ErrorMessage("Non risultano presenti partecipanti verificati. Prima di generare il voucher di iscrizione procedere con l'eventuale Verifica Manuale dei partecipanti."
                    , ErrorMessage.ErrorMessageTypes.LogicalViolation));
                }
                bool multipla = tableMass.Rows.Count > 1;
                
                if (multipla)
                {
                    // Both variants receive the banner bytes, or DBNull.Value when none could be
                    // built, so the query always gets a value for that parameter.
                    if (!SqlServerDriver.ReadCustomTable(new AGE.Queries.REPORTMODULOISCRIZIONE_MULTIPL() { INPUT_ID_ISCRIZIONE = { Value = this.ID_RGD }, INPUT_APPUNTAMENTO_BANNER = { Value = banner != null ? (object)banner : DBNull.Value } }, out table, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    if (!SqlServerDriver.ReadCustomTable(new AGE.Queries.REPORTMODULOISCRIZIONE() { INPUT_ID_ISCRIZIONE = { Value = this.ID_RGD }, INPUT_APPUNTAMENTO_BANNER = { Value = banner != null ? (object)banner : DBNull.Value } }, out table, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // tb_p feeds the PARTI data source; when it is empty, PROGR_EXIST is passed as
                // false.
                if (!SqlServerDriver.ReadCustomTable(new AGE.Queries.REPORTMODULOISCRIZIONE_PARTI() { INPUT_ID_ISCRIZIONE = { Value = this.ID_RGD } }, out tb_p, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                String enteIntestazione = null;

                // DMS_ENTE is the fallback header used when the type sets no VOUINTES_TXG.
                if (!APP.Classes.PARM.StaticGetValore("DMS_ENTE", out enteIntestazione, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }


                String modalitapartecipa = null;

                if (!APP.Classes.PARM.StaticGetValore("AGE_MOSTRAMODPARTVOUCHER", out modalitapartecipa, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // A missing AGE_MOSTRAMODPARTVOUCHER parameter defaults to showing the
                // participation mode. A stored value is lowercased, so TRUE and True both arrive
                // as true.
                if (modalitapartecipa == null)
                {
                    modalitapartecipa = "true";
                }
                else {
                    modalitapartecipa = modalitapartecipa.ToLower();
                }

                TPAP tpap = null;
                string intestazioneVoucher = null;
                string titoloVoucher = null;

                // Header and title are taken from the TPAP record only when they are non-empty;
                // empty strings are treated like null.
                if (a.IDTIPOAP_UID != null)
                {
                    tpap = new TPAP();
                    tpap.ID_RGD = a.IDTIPOAP_UID;

                    if (!tpap.Read(out theErrorMessage)) {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (tpap.VOUINTES_TXG != null && tpap.VOUINTES_TXG != "") {
                        intestazioneVoucher = tpap.VOUINTES_TXG;
                    }

                    if (tpap.VOUTITOL_TXG != null && tpap.VOUTITOL_TXG != "") {
                        titoloVoucher = tpap.VOUTITOL_TXG;
                    }

                }
                
                // Header precedence is the TPAP VOUINTES_TXG, then DMS_ENTE, then an empty string,
                // so the ENTE parameter is never null.
                String intestazioneVoucher2 = "";
                if (intestazioneVoucher != null)
                {
                    intestazioneVoucher2 = intestazioneVoucher;
                }
                else if (enteIntestazione != null)
                {
                    intestazioneVoucher2 = enteIntestazione;
                }

                if (titoloVoucher == null) {
                    titoloVoucher = "Modulo di Iscrizione";
                }

                // Report parameters are strings, so the visibility flags are kept as "true" and
                // "false" text.
                String visibilitiIscType = "true";
                if (tb_p.Rows.Count == 0)
                {
                    visibilitiIscType = "false";
                }

                // The company and invoice sections are hidden unless the type enables them. The
                // participant fax, company phone and company fax lines start visible and are
                // hidden only by the type's omit flags.
                String visibilityDatiAzienda = "false", visibilityDatiFattura = "false",
                    visibilityFaxPartecip = "true", visibilityTelAzienda = "true", visibilityFaxAzienda = "true";
                
                String faxPartecipante = null;
                // For a single registration, the first row's participant fax decides whether the
                // fax line shows. A database NULL comes back as DBNull.Value, not null, so the
                // null test passes and ToString yields an empty string, which the emptiness tests
                // below catch.
                if (!multipla) {
                    if (table.Rows[0]["PARTECIPANTE_FAX"] != null) {
                        faxPartecipante = table.Rows[0]["PARTECIPANTE_FAX"].ToString();
                    }
                }
                String telAzienda = null;
                // Company phone and fax come from the first row in both variants, with the same
                // DBNull to empty-string behaviour.
                if (table.Rows[0]["ISCRIZIONE_AZIENDA_TELEFONO"] != null) {
                    telAzienda = table.Rows[0]["ISCRIZIONE_AZIENDA_TELEFONO"].ToString();
                }
                String faxAzienda = null;
                if (table.Rows[0]["ISCRIZIONE_AZIENDA_FAX"] != null) {
                    faxAzienda = table.Rows[0]["ISCRIZIONE_AZIENDA_FAX"].ToString();
                }
                String visibilityPrivacy = "false";
                String testoPrivacy = null;

                if (tpap != null)
                {
                    if (tpap.DATIAZND_SNG) {
                        visibilityDatiAzienda = "true";
                    }
                    if (tpap.DATIFATT_SNG) {
                        visibilityDatiFattura = "true";
                    }

                    // With the omit flag VOUOMFXP_SNG set, a single registration hides the
                    // participant fax line only when that fax is empty, while a multiple
                    // registration hides it unconditionally.
                    if (tpap.VOUOMFXP_SNG) {
                        if (!multipla) {
                            if (faxPartecipante == null || faxPartecipante == "") {
                                visibilityFaxPartecip = "false";
                            }
                        }
                        else if (tpap.VOUOMFXP_SNG) {
                            visibilityFaxPartecip = "false";
                        }
                    }

                    // The company phone and fax lines are hidden only when the company section is
                    // shown at all, the matching omit flag is set and the value is empty.
                    if (tpap.VOUOMTLA_SNG && visibilityDatiAzienda == "true") {
                        if (telAzienda == null || telAzienda == "") {
                            visibilityTelAzienda = "false";
                        }
                    }

                    if (tpap.VOUOMFXA_SNG && visibilityDatiAzienda == "true") {
                        if (faxAzienda == null || faxAzienda == "") {
                            visibilityFaxAzienda = "false";
                        }
                    }

                    // VOUINSC_SNG turns on the privacy section and converts the latest privacy
                    // text from HTML to plain lines. Existing line breaks are removed, closing p
                    // tags and br variants become Environment.NewLine, remaining tags are stripped
                    // by the non-greedy <.*?> pattern, and entities are decoded last. So "<p>A
                    // &amp; B</p><p>C</p>" becomes "A & B", a newline, "C", a newline.
                    if (tpap.VOUINSC_SNG) {
                        visibilityPrivacy = "true";
                        if (table.Rows[0]["TESTO_ULTIMA_VERSIONE_INFORMATIVA_PRIVACY"] != null) {
                            testoPrivacy = System.Web.HttpUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(table.Rows[0]["TESTO_ULTIMA_VERSIONE_INFORMATIVA_PRIVACY"]
                                .ToString().Replace(Environment.NewLine, "")
                                .Replace(@"</p>", Environment.NewLine).Replace(@"</P>", Environment.NewLine)
                                .Replace(@"<br />", Environment.NewLine).Replace(@"<BR />", Environment.NewLine)
                                .Replace(@"<br/>", Environment.NewLine).Replace(@"<BR/>", Environment.NewLine)
                            , @"<.*?>", string.Empty));
                        }
                    }

                }

                // The report looks these parameters up by name. INFO_ECONOMICHE gets an empty
                // string when the appointment's VOUINECO_TXX is null.
                List<Microsoft.Reporting.WinForms.ReportParameter> parameters = new List<Microsoft.Reporting.WinForms.ReportParameter>();
                parameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("ENTE", intestazioneVoucher2));
                parameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("TITOLO", titoloVoucher));
                parameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("PROGR_EXIST", visibilitiIscType));
                parameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("VISIBILITY_DATIAZIENDA", visibilityDatiAzienda));
                parameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("VISIBILITY_DATIFATTURA", visibilityDatiFattura));
                parameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("VISIBILITY_FAXPARTECIPANTE", visibilityFaxPartecip));
                parameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("VISIBILITY_TELAZIENDA", visibilityTelAzienda));
                parameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("VISIBILITY_FAXAZIENDA", visibilityFaxAzienda));
                
                parameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("VISIBILITY_PRIVACY", visibilityPrivacy));
                parameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("TESTO_ULTIMA_VERSIONE_PRIVACY", testoPrivacy));
                parameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("INFO_ECONOMICHE", a.VOUINECO_TXX == null ? "" : a.VOUINECO_TXX));
                parameters.Add(new Microsoft.Reporting.WinForms.ReportParameter("VISIBILITY_MODALITAPARTECIPAZIONE", modalitapartecipa));

                List<Microsoft.Reporting.WinForms.ReportDataSource> dataSources = new List<Microsoft.Reporting.WinForms.ReportDataSource>();
                // The two reports use different data source names, and the participant list is
                // added only for the multiple variant.
                dataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource(multipla ? "MODULO_ISCRIZIONE_ISCRIZIONE_MULTIPLA" : "MODULO_ISCRIZIONE_ISCRIZIONE", table));
                dataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource("MODULO_ISCRIZIONE_ISCRIZIONE_PARTI", tb_p));
                if (multipla)
                {
                    dataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource("MODULO_ISCRIZIONE_ISCRIZIONE_PARTECIPANTI", tableMass));
                }

                System.IO.Stream reportStream = null;
                // The report definition is picked by name to match the data source set built
                // above.
                if (!ReportsManager.GetReportStream(multipla ? "AGE_MODULO_ISCRIZIONE_MULTIPLA" : "AGE_MODULO_ISCRIZIONE", out reportStream, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                Microsoft.Reporting.WinForms.ReportViewer vw = null;

                if (!ReportsManager.PrepareReportViewer(reportStream, parameters, dataSources, ref vw, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                Byte[] rb = null;

                // Rendered to PDF bytes, then stored as a new FILE named MODULO_ISCRIZIONE.PDF and
                // stamped with the local clock, whereas the verification, cancellation and
                // completion dates come from the server.
                if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.PDF, vw, out rb, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                DMS.Classes.FILE nf = new DMS.Classes.FILE();
                if (!nf.Create(rb, "MODULO_ISCRIZIONE.PDF", System.DateTime.Now, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                FPTR fp = null;

                // FPTR.Prepare returns the pointer that links the new file to this record's
                // VOUCHER__FLG field. Its id is stored in VOUCHER_FLG and saved with Update, so a
                // regenerated form replaces the earlier reference.
                if (!FPTR.Prepare(null, this, "VOUCHER__FLG", nf.ID_RGD, out fp, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                this.VOUCHER_FLG = fp.ID_RGD;
                if (this.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Beltevan.SDK.Core.Platform.NotAuthorizedException)
            {
                // Authorization failures are rethrown to the caller instead of being folded into
                // the ErrorMessage like every other exception.
                throw;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Calls PRTC.GeneraVoucher for each child participant that is verified and not cancelled,
        /// and skips the rest. The first failure returns false with that participant's message and
        /// leaves the remaining participants untouched, while vouchers already generated stay in
        /// place. A cancelled registration is refused before any participant is read.
        /// </summary>
        public Boolean GeneraVouchersPartecipanti(out ErrorMessage theErrorMessage)
        {
            try
            {
                if (DATAANNU_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Iscrizione annullata.");
                    return false;
                }

                PRTC prtc = new PRTC();
                DataTable tb_prtc = new DataTable();

                // Participants are read without a transaction, and a read failure returns its
                // message directly instead of throwing.
                if (!prtc.Read(new ParentReference(this, "IDAPIS___UID"), tb_prtc, out theErrorMessage))
                {
                    return false;
                }

                foreach (DataRow dr in tb_prtc.Rows)
                {
                    prtc = new PRTC();
                    prtc.LoadFromDataRow(dr);

                    DateTime? annullamento = prtc.DATAANNU_DTC;
                    DateTime? verifica = prtc.DATAVRFC_DTC;

                    if (verifica != null && annullamento == null && (verifica != null && !prtc.GeneraVoucher(out theErrorMessage)))
                    {
                        return false;
                    }
                }

                theErrorMessage = null;

                return true;
            }
            catch (Beltevan.SDK.Core.Platform.NotAuthorizedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Stamps the verification date once. The guards run in order: unsaved record, cancelled
        /// registration, already verified. Only then is the server date fetched and saved with
        /// Update, without a caller transaction. The stored value is still null at this point,
        /// which is the condition OnBeforeUpdate tests before running its cascade.
        /// </summary>
        public Boolean RegistraVerifica(out ErrorMessage theErrorMessage)
        {
            try
            {
                // RequireCreate flags a record that has not been saved yet, and every Registra and
                // Invia method refuses to work on such a record.
                if (RequireCreate())
                {
                    theErrorMessage = new ErrorMessage("Record non ancora salvato. Impossibile procedere con l'operazione richiesta.");
                    return false;
                }

                if (DATAANNU_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Iscrizione annullata.");
                    return false;
                }

                if (this.DATAVRFC_DTC.HasValue)
                {
                    theErrorMessage = new ErrorMessage("Iscrizione già verificata.");
                    return false;
                }

                DateTime? sd;

                if (!SqlServerDriver.GetServerDate(out sd, out theErrorMessage))
                {
                    return false;
                }

                this.DATAVRFC_DTC = sd;

                if (this.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                {
                    return false;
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
        /// Stamps the cancellation date once, from the server clock. An unsaved or already
        /// cancelled record is refused, and the verification and completion dates are left as they
        /// are.
        /// </summary>
        public Boolean RegistraAnnullamento(out ErrorMessage theErrorMessage)
        {
            try
            {
                if (RequireCreate())
                {
                    theErrorMessage = new ErrorMessage("Record non ancora salvato. Impossibile procedere con l'operazione richiesta.");
                    return false;
                }

                if (DATAANNU_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Iscrizione già annullata.");
                    return false;
                }

                DateTime? sd;

                if (!SqlServerDriver.GetServerDate(out sd, out theErrorMessage))
                {
                    return false;
                }

                this.DATAANNU_DTC = sd;

                if (this.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                {
                    return false;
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
        /// Stamps the completion date once, from the server clock. It is refused for unsaved or
        /// cancelled records and when the registration is already completed, and it does not
        /// require a prior verification.
        /// </summary>
        public Boolean RegistraPerfezionamento(out ErrorMessage theErrorMessage)
        {
            try
            {
                if (RequireCreate())
                {
                    theErrorMessage = new ErrorMessage("Record non ancora salvato. Impossibile procedere con l'operazione richiesta.");
                    return false;
                }

                if (DATAANNU_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Iscrizione annullata.");
                    return false;
                }

                if (DATAPERF_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Iscrizione già perfezionata.");
                    return false;
                }

                DateTime? sd;

                if (!SqlServerDriver.GetServerDate(out sd, out theErrorMessage))
                {
                    return false;
                }

                this.DATAPERF_DTC = sd;

                if (this.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                {
                    return false;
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
        /// Queues the verification-request e-mail to EMAIL_EML, using the template from the
        /// calendar's IDMODLCO_UID; without that template the method fails with a message. No
        /// contact and no voucher are passed, so the contact placeholders stay in the text and only
        /// the template's resource files are attached.
        /// </summary>
        public Boolean InviaVerifica(out ErrorMessage theErrorMessage)
        {
            try
            {
                if (RequireCreate())
                {
                    theErrorMessage = new ErrorMessage("Record non ancora salvato. Impossibile procedere con l'operazione richiesta.");
                    return false;
                }

                if (DATAANNU_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Iscrizione annullata.");
                    return false;
                }

                APPU app = new APPU();
                app.ID_RGD = IDAPPUNT_UID;

                if (!app.Read(out theErrorMessage))
                {
                    return false;
                }

                CALE c = new CALE();
                c.ID_RGD = app.IDCALEND_UID;

                if (!c.Read(out theErrorMessage))
                {
                    return false;
                }

                if (c.IDMODLCO_UID == null)
                {
                    theErrorMessage = new ErrorMessage("Il calendario corrente non contiene un modello per l'invio della richiesta di verifica.");
                    return false;
                }

                EML.Classes.MODL m = new EML.Classes.MODL();
                m.ID_RGD = c.IDMODLCO_UID;

                if (!m.Read(out theErrorMessage))
                {
                    return false;
                }

                if (!this.CreaMessaggio(app, m, null, this.EMAIL_EML, false, out theErrorMessage))
                {
                    return false;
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
        /// Queues the voucher e-mail, using the calendar's IDMODLCV_UID template. It can go to any
        /// combination of the compiler, the administrative contact, the verified and not cancelled
        /// participants, and the calendar's internal list. Each address is appended to
        /// theReportMessage after its send, and a later recipient whose address already appears
        /// there, compared case-insensitively, is skipped. The registration must be saved and not
        /// cancelled, and the voucher must exist.
        /// </summary>
        public Boolean InviaModuloIscrizione(Boolean theSendToCompilatore, Boolean theSendToReferente, Boolean theSendToPartecipanti, Boolean theSendToInternal, out String theReportMessage, out ErrorMessage theErrorMessage)
        {
            try
            {
                theReportMessage = "";

                if (RequireCreate())
                {
                    theErrorMessage = new ErrorMessage("Record non ancora salvato. Impossibile procedere con l'operazione richiesta.");
                    return false;
                }

                if (DATAANNU_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Iscrizione annullata.");
                    return false;
                }

                if (VOUCHER_FLG == null)
                {
                    theErrorMessage = new ErrorMessage("Modulo iscrizione non presente.");
                    return false;
                }

                APPU app = new APPU();
                app.ID_RGD = IDAPPUNT_UID;

                if (!app.Read(out theErrorMessage))
                {
                    return false;
                }

                CALE c = new CALE();
                c.ID_RGD = app.IDCALEND_UID;

                if (!c.Read(out theErrorMessage))
                {
                    return false;
                }

                if (c.IDMODLCV_UID == null)
                {
                    theErrorMessage = new ErrorMessage("Il calendario corrente non contiene un modello per l'invio del Voucher.");
                    return false;
                }

                EML.Classes.MODL m = new EML.Classes.MODL();
                m.ID_RGD = c.IDMODLCV_UID;

                if (!m.Read(out theErrorMessage))
                {
                    return false;
                }

                // The compiler contact is read in every case and passed to every message so its
                // name fills the placeholders, even when the compiler is not a recipient.
                CONT cont = new CONT();
                cont.ID_RGD = IDCONT_UID;

                if (!cont.Read(out theErrorMessage))
                {
                    return false;
                }

                if (theSendToCompilatore)
                {
                    if (!this.CreaMessaggio(app, m, cont, EMAIL_EML, true, out theErrorMessage))
                    {
                        return false;
                    }

                    // Each entry starts with a newline, so the final text lists one address per
                    // line under the header added at the end.
                    theReportMessage += Environment.NewLine + EMAIL_EML;
                }

                // The administrative address is sent only if it is present and not already listed;
                // when the compiler send is off, nothing is listed yet, so it is sent whenever
                // present.
                if (theSendToReferente && FATEMAIL_EML != null && !theReportMessage.ToLower().Contains(FATEMAIL_EML.ToLower()))
                {
                    if (!this.CreaMessaggio(app, m, cont, FATEMAIL_EML, true, out theErrorMessage))
                    {
                        return false;
                    }

                    theReportMessage += Environment.NewLine + FATEMAIL_EML;
                }

                if (theSendToPartecipanti)
                {
                    PRTC prtc = new PRTC();
                    DataTable tb_prtc = new DataTable();

                    if (!prtc.Read(new ParentReference(this, "IDAPIS___UID"), tb_prtc, out theErrorMessage))
                    {
                        return false;
                    }

                    foreach (DataRow dr in tb_prtc.Rows)
                    {
                        prtc = new PRTC();
                        prtc.LoadFromDataRow(dr);

                        DateTime? verifica = prtc.DATAVRFC_DTC;
                        DateTime? annullamento = prtc.DATAANNU_DTC;

                        // A participant needs a verification date, no cancellation date and an
                        // address that is not yet listed.
                        if (annullamento == null && verifica != null && !theReportMessage.ToLower().Contains(prtc.EMAIL_EML.ToLower()))
                        {
                            if (!this.CreaMessaggio(app, m, cont, prtc.EMAIL_EML, true, out theErrorMessage))
                            {
                                return false;
                            }

                            theReportMessage += Environment.NewLine + prtc.EMAIL_EML;
                        }
                    }
                }

                if (theSendToInternal && c.NOTIFMOD_TXG != null)
                {
                    // NOTIFMOD_TXG is split on semicolons and each part is trimmed, so two
                    // addresses separated by one semicolon give two sends. An empty part, such as
                    // the one after a trailing semicolon, trims to "", which Contains always
                    // finds, so it is skipped.
                    foreach (String em in c.NOTIFMOD_TXG.Split(';'))
                    {
                        if (!theReportMessage.ToLower().Contains(em.Trim().ToLower()))
                        {
                            if (!this.CreaMessaggio(app, m, cont, em.Trim(), true, out theErrorMessage))
                            {
                                return false;
                            }

                            theReportMessage += Environment.NewLine + em.Trim();
                        }
                    }
                }

                // An empty log means no flag selected a recipient or every candidate was skipped.
                // That outcome is reported as text, and the method still returns true.
                if (theReportMessage != "")
                {
                    theReportMessage = "Modulo di iscrizione inviato ai seguenti indirizzi:" + theReportMessage;
                }
                else
                {
                    theReportMessage = "Nessun invio eseguito. Verificare i parametri indicati in fase di richiesta.";
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theReportMessage = "";
                return false;
            }
        }

        /// <summary>
        /// Builds and queues one e-mail from a template. It fills placeholders in body and subject,
        /// creates the MESS record with no state, attaches the voucher file when asked along with
        /// the template's resource files, and only then sets the state to READY and updates. A
        /// missing sender address stops it before anything is created. A failure after Create
        /// leaves the message without READY.
        /// </summary>
        private Boolean CreaMessaggio(APPU theAPPU, EML.Classes.MODL theMODL, CONT theCONT, String theDestinatoryEmail, Boolean theAllegaVoucher, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (theMODL.MITTENTE_TXG == null || theMODL.MITTENTE_TXG == "")
                {
                    theErrorMessage = new ErrorMessage("Il modello per l'invio non contiene un indirizzo email mittente.");
                    return false;
                }

                List<FPTR> resourceFiles = null;

                if (!theMODL.GetFilesRisorse(out resourceFiles, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                String testo = theMODL.TESTO_TXX;
                DateTime? dataAppuntamento = theAPPU.DATAINIZ_DTC;

                if (theCONT != null)
                {
                    // Contact placeholders are replaced only when a contact is passed.
                    // string.Replace with a null replacement removes the placeholder, so a contact
                    // without a name leaves empty text there.
                    testo = testo.Replace("[NOME]", theCONT.PERSNOME_NOM);
                    testo = testo.Replace("[COGNOME]", theCONT.PERSCOGN_COG);
                    testo = testo.Replace("[IDCONTATTO]", theCONT.ID_RGD);
                }

                testo = testo.Replace("[ID]", this.ID_RGD);
                testo = testo.Replace("[IDAPPUNTAMENTO]", theAPPU.ID_RGD);
                // [DATA] takes the appointment's DATAINIZ_DTC formatted as dd/MM/yyyy. Reading
                // .Value throws when that date is null, and the catch reports the failure.
                testo = testo.Replace("[DATA]", dataAppuntamento.Value.ToString("dd/MM/yyyy"));
                testo = testo.Replace("[OGGETTO]", theAPPU.TITOLO_TXG);

                // The subject accepts only [NOME], [COGNOME], [DATA] and [OGGETTO]; the id
                // placeholders are replaced in the body alone.
                String oggetto = theMODL.OGGETTO_TXG;

                if (theCONT != null)
                {
                    oggetto = oggetto.Replace("[NOME]", theCONT.PERSNOME_NOM);
                    oggetto = oggetto.Replace("[COGNOME]", theCONT.PERSCOGN_COG);
                }

                oggetto = oggetto.Replace("[DATA]", dataAppuntamento.Value.ToString("dd/MM/yyyy"));
                oggetto = oggetto.Replace("[OGGETTO]", theAPPU.TITOLO_TXG);

                SMT.Classes.MESS m = new SMT.Classes.MESS();
                // IDENTITY_UID ties the message to this registration, PRIORITA_NMC is set to 5,
                // and HTML_SNG marks the body as HTML.
                m.IDENTITY_UID = this.ID_RGD;
                m.MAILMITT_EML = theMODL.MITTENTE_TXG;
                m.MAILDEST_EML = theDestinatoryEmail;
                m.HTML_SNG = true;
                m.PRIORITA_NMC = 5;
                m.OGGETTO_TXG = oggetto;
                m.STATO_TXC = null;
                m.TESTO_TXX = testo;

                if (m.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (theAllegaVoucher)
                {
                    FPTR fp = new FPTR();
                    fp.ID_RGD = VOUCHER_FLG;

                    if (!fp.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    FPTR fp2 = null;

                    // Attachments are linked to the new message's id, so they can be prepared only
                    // after Create. The voucher is attached by passing the IDFILE_UID of the
                    // pointer held in VOUCHER_FLG.
                    if (!FPTR.Prepare(null, m.ID_RGD, "ALMS", fp.IDFILE_UID, out fp2, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                if (resourceFiles != null)
                {
                    foreach (FPTR fpo in resourceFiles)
                    {
                        FPTR fpa = null;

                        if (!FPTR.Prepare(null, m.ID_RGD, "RIME", fpo.IDFILE_UID, out fpa, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                }

                m.STATO_TXC = "READY";

                if (m.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                {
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
        /// Supplies the choices for TIPOPART_TXC: P labelled "In presenza" and V labelled "In
        /// videoconferenza", with P as the default. These are the two codes Validate compares with
        /// the appointment's mode. The custom data and parent keys are ignored.
        /// </summary>
        public bool UIGetTipiPartecipazione(Object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theLista, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theLista = new List<KeyValuePair<object, string>>();

                theLista.Add(new KeyValuePair<object, string>("P", "In presenza"));
                theLista.Add(new KeyValuePair<object, string>("V", "In videoconferenza"));

                theDefaultValue = "P";

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theLista = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Handles a successful OTP check. Only the APIS_VERIFICATION code is accepted; any other
        /// throws NotImplementedException, which the catch turns into false. It refuses an already
        /// verified registration, then requires a published, not cancelled appointment with
        /// DTINIZIS_DTC and DTFINEIS_DTC both set and the server date between them. It then
        /// verifies, generates the registration form if none exists, and generates the participant
        /// vouchers.
        /// </summary>
        internal override bool TELNEREX_OTPVerificationSucceed(SqlTransaction theSqlTransaction, SEC.Classes.OTPT theOTPTransaction, out object theCustomData, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage em = null;

                if (theOTPTransaction.CODICE_TXG == "APIS_VERIFICATION")
                {
                    if (this.DATAVRFC_DTC != null)
                    {
                        throw new ErrorMessageException(new ErrorMessage("Iscrizione già verificata", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }

                    DateTime? dataOdierna;
                    if (!SqlServerDriver.GetServerDate(out dataOdierna, out em))
                    {
                        throw new ErrorMessageException(em);
                    }

                    APPU app = new APPU();
                    app.ID_RGD = this.IDAPPUNT_UID;

                    if (!app.Read(out em))
                    {
                        throw new ErrorMessageException(em);
                    }

                    DateTime? dataTerminezzazione = app.DTFINEIS_DTC;
                    DateTime? dataInizio = app.DTINIZIS_DTC;

                    if (dataInizio == null || dataTerminezzazione == null || app.ANNULLAT_SNG || !app.PUBBSITO_SNG)
                    {
                        throw new ErrorMessageException(new ErrorMessage("Attualmente non è possibile iscriversi all'evento", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }
                    // Both bounds are inclusive: a server date one day after DTFINEIS_DTC is
                    // rejected as expired, one day before DTINIZIS_DTC as not yet open, and equal
                    // values pass.
                    if (dataOdierna > dataTerminezzazione)
                    {
                        throw new ErrorMessageException(new ErrorMessage("I termini per confermare l'iscrizione sono terminati", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }
                    if (dataOdierna < dataInizio)
                    {
                        throw new ErrorMessageException(new ErrorMessage("L'iscrizione per questo evento è stata posticipata", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }

                    // RegistraVerifica repeats the already-verified and cancellation checks and
                    // saves the date, and the voucher steps run only after it succeeds.
                    if (!this.RegistraVerifica(out em))
                    {
                        throw new ErrorMessageException(em);
                    }

                    if (this.VOUCHER_FLG == null)
                    {
                        //In caso di iscrizione multipla il voucher potrebbe essere stato precedentemente generato, per il primo o per gli spostamenti precedenti.
                        if (!this.GeneraModuloIscrizione(out em))
                        {
                            throw new ErrorMessageException(em);
                        }
                    }


                    //In caso di iscrizione multipla in riverifica i voucher potrebbero essere stati precedentemente generati, per il primo o per gli spostamenti precedenti.
                    if (!this.GeneraVouchersPartecipanti(out em))
                    {
                        throw new ErrorMessageException(em);
                    }
                }
                else
                {
                    throw new NotImplementedException("Codice transazione di verifica non implementato");
                }

                theCustomData = null;
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theCustomData = null;
                return false;
            }
        }

        /// <summary>
        /// A failed OTP check cancels the registration through RegistraAnnullamento. If the
        /// registration was already cancelled, that call fails and so does this method.
        /// </summary>
        internal override bool TELNEREX_OTPVerificationFails(SqlTransaction theSqlTransaction, SEC.Classes.OTPT theOTPTransaction, out object theCustomData, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage em = null;

                if (!this.RegistraAnnullamento(out em))
                {
                    throw new ErrorMessageException(em);
                }

                theCustomData = null;
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theCustomData = null;
                return false;
            }
        }
    }
}
