/*
 * Stores one person's place on an appointment registration: name, email, phone, fax and notes, a
 * verification date, a cancellation date and a pointer to a generated voucher file. Each record is
 * linked to a parent APIS record and, once known, to a CONT contact. The lifecycle hooks keep
 * related data consistent. Creation checks the parent and copies contact details. The update that
 * first sets the verification date links or creates a contact, accepts the privacy notice and adds
 * the contact to groups. Create and delete recompute the parent's price. RegistraVerifica and
 * RegistraAnnullamento stamp server dates, GeneraVoucher renders and stores a PDF, and
 * InviaVerifica and InviaVoucher queue emails through CreaMessaggio.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;

using Microsoft.Reporting.WinForms;

using Beltevan.SDK.Core.Modules.AGE.Queries;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.EML.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.SEG.Queries;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.AGE.Classes
{
    /// <summary>
    /// Bound to table MDL_AGE_PRTC; each public field below is mapped to the column named in the
    /// first argument of its FieldBinding.
    /// </summary>
    [ModelNumber("MSTMDL-PRJ-ERP-AGE-PRTC")]
    [TableBinding("MDL_AGE_PRTC", false, true, false)]
    public class PRTC : BoundEntity
    {
        #region Fields

        /// <summary>
        /// Stays null until a contact is known, either given at creation or found or created when
        /// the registration is verified. While it is null, AssociaContattoPartecipante does its
        /// search, and the privacy and group steps skip their work.
        /// </summary>
        [FieldBinding("IDCONT___UID", null, true, true, "Id Contatto")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(Modules.SEG.Classes.CONT))]
        [PartNumber("LN5376HD")]
        public String IDCONT_UID;

        /// <summary>
        /// Parent registration. Every lifecycle hook reads it first, so a value that cannot be read
        /// makes create, update and the after-hooks fail.
        /// </summary>
        [FieldBinding("IDAPIS___UID", null, false, false, "Id Iscrizione all'Appuntamento")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(Modules.AGE.Classes.APIS))]
        [PartNumber("NN8376ED")]
        public String IDAPIS_UID;

        /// <summary>
        /// Filled only from the server clock by RegistraVerifica. OnBeforeUpdate runs its automatic
        /// steps only when this value changes from empty to set, so those steps happen once per
        /// participant.
        /// </summary>
        [FieldBinding("DATAVRFC_DTC", null, true, false, "Data Verifica")]
        [FieldRuleDate(0, 3155378112000000000,true,false)]
        [PartNumber("UN5376KD")]
        public DateTime? DATAVRFC_DTC;

        [FieldBinding("NOTE_____TXX", null, true, true, "Note della Persona iscritta")]
        [FieldRuleString("TXX", false)]
        [PartNumber("ON4376ED")]
        public String NOTE_TXX;

        /// <summary>
        /// Surname, name, email, phone and fax are entered at registration. When IDCONT_UID is set
        /// at creation they are overwritten from the contact, and at verification they are the
        /// search keys for finding a matching contact.
        /// </summary>
        [FieldBinding("COGNOME__COG", null, true, false, "Cognome della Persona iscritta")]
        [FieldRuleString("COG", true)]
        [PartNumber("NN9376ED")]
        public String COGNOME_COG;

        [FieldBinding("TELEFONO_TEL", null, true, false, "Telefono della Persona iscritta")]
        [FieldRuleString("TEL", true)]
        [PartNumber("ON2376ED")]
        public String TELEFONO_TEL;

        [FieldBinding("FAX______FAX", null, true, false, "Fax della Persona iscritta")]
        [FieldRuleString("FAX", false)]
        [PartNumber("ON3376ED")]
        public String FAX_FAX;

        [FieldBinding("NOME_____NOM", null, true, false, "Nome della Persona iscritta")]
        [FieldRuleString("NOM", true)]
        [PartNumber("ON0376ED")]
        public String NOME_NOM;

        [FieldBinding("EMAIL____EML", null, true, false, "Email della Persona iscritta")]
        [FieldRuleString("EML", true)]
        [PartNumber("ON1376ED")]
        public String EMAIL_EML;

        /// <summary>
        /// Holds the ID of the FPTR record that points at the voucher PDF. GeneraVoucher sets it,
        /// and InviaVoucher refuses to send while it is null.
        /// </summary>
        [FieldBinding("VOUCHER__FLG", null, true, true, "File Voucher")]
        [FieldRuleString("FLG", false)]
        [PartNumber("ON5376ED")]
        public String VOUCHER_FLG;

        /// <summary>
        /// Set once by RegistraAnnullamento. While it has a value, verification, voucher generation
        /// and both send methods stop with an error.
        /// </summary>
        [FieldBinding("DATAANNU_DTC", null, true, false, "Data di Annullamento")]
        [FieldRuleDate(0, 3155378112000000000,true,false)]
        [PartNumber("SN9376KD")]
        public DateTime? DATAANNU_DTC;

        [FieldBinding("AREA_____TXG", null, true, true, "Area")]
        [FieldRuleString("TXG", false)]
        [PartNumber("UN2376KD")]
        public String AREA_TXG;

        [FieldBinding("FUNZIONE_TXG", null, true, true, "Funzione")]
        [FieldRuleString("TXG", false)]
        [PartNumber("UN3376KD")]
        public String FUNZIONE_TXG;

        [FieldBinding("RUOLO____TXG", null, true, true, "Ruolo della Persona partecipante nell'Azienda")]
        [FieldRuleString("TXG", false)]
        [PartNumber("UN4376KD")]
        public String RUOLO_TXG;

        #endregion
        #region Lifecycle events

        /// <summary>
        /// Runs inside the create transaction. Returning false, either directly or through the
        /// catch, stops the insert with theErrorMessage.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region Verifica esistenza iscrizione all'appuntamento

                // The read works only as an existence check on the parent registration. A failed
                // read throws, the catch turns it into a false return, and the insert is refused.
                APIS wAPIS = new APIS();
                wAPIS.ID_RGD = IDAPIS_UID;
                if (!wAPIS.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                #endregion

                #region Recupera informazioni del Contatto

                // A participant created already linked to a contact takes its personal data from
                // that contact, not from what was typed.
                if (IDCONT_UID != null)
                {
                    CONT wCONT = new CONT();
                    wCONT.ID_RGD = IDCONT_UID;
                    if (!wCONT.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    String wEmailPrincipale;
                    String wEmailAlternativa1;
                    String wEmailAlternativa2;
                    String wEmailPec;
                    if (!wCONT.GetContattiEmailPrincipali(theSqlTransaction, out wEmailPrincipale,
                        out wEmailAlternativa1, out wEmailAlternativa2, out wEmailPec, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                    // The contact must have a primary email and a first phone, because these
                    // become EMAIL_EML and TELEFONO_TEL on the participant. If either is missing,
                    // creation is refused with a specific message instead of an exception.
                    if (wEmailPrincipale == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Il Contatto non può essere associato al Partecipante perché mancante del campo Email 1");
                        return false;
                    }
                    if (wCONT.TELEF1_TEL == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Il Contatto non può essere associato al Partecipante perché mancante del campo Telefono 1");
                        return false;
                    }

                    // These assignments replace any values the caller set, so a caller cannot give
                    // a participant different personal data from its linked contact.
                    COGNOME_COG = wCONT.PERSCOGN_COG;
                    NOME_NOM = wCONT.PERSNOME_NOM;
                    EMAIL_EML = wEmailPrincipale;
                    TELEFONO_TEL = wCONT.TELEF1_TEL;
                    FAX_FAX = wCONT.FAX1_FAX != null ? wCONT.FAX1_FAX : null;
                }

                #endregion

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Walks the chain participant → registration → appointment → calendar (and appointment
        /// type when present) inside the update transaction. It then compares the stored row with
        /// the in-memory one to decide whether the automatic verification steps must run.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region Recupero informazioni iscrizione all'appuntamento

                APIS wAPIS = new APIS();
                wAPIS.ID_RGD = IDAPIS_UID;
                if (!wAPIS.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                #endregion
                #region Recupero informazioni appuntamento

                // The appointment is reached through the registration and the calendar through the
                // appointment. A failed read at any level aborts the whole update.
                APPU wAPPU = new APPU();
                wAPPU.ID_RGD = wAPIS.IDAPPUNT_UID;
                if (!wAPPU.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                #endregion

                #region Recupero informazioni calendario

                CALE wCALE = new CALE();
                wCALE.ID_RGD = wAPPU.IDCALEND_UID;
                if (!wCALE.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                #endregion

                #region Recupero tipo appuntamento

                // The appointment type is optional. When it is missing, wTPAP stays null, and the
                // privacy step and the type-group link are skipped below.
                TPAP wTPAP = null;
                if (wAPPU.IDTIPOAP_UID != null)
                {
                    wTPAP = new TPAP();
                    wTPAP.ID_RGD = wAPPU.IDTIPOAP_UID;
                    if (!wTPAP.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                }
                #endregion

                #region Verifica se si tratta di registrazione verifica e in tal caso procedimenti automatici

                //Lettura del partecipante come salvato in precedenza
                PRTC wPRTC = new PRTC();
                // A second instance with the same ID is read so that it holds the values still
                // stored in the database. The fields of this instance already hold the pending
                // changes.
                wPRTC.ID_RGD = ID_RGD;
                if (!wPRTC.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                //Verifica se iscrizione e' stata verificata nel frangentee in tal caso effettua automatismi
                if (!wPRTC.DATAVRFC_DTC.HasValue && DATAVRFC_DTC.HasValue)
                {
                    // The contact link must come first. The privacy subscription and the group
                    // links all use IDCONT_UID, which this call fills when it was null.
                    if (!AssociaContattoPartecipante(theSqlTransaction, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }
                    // Privacy acceptance happens only when the appointment type names a notice
                    // (IDINFOPR_UID). The notice is read in full because its ID, category and
                    // priority feed the subscription query.
                    if (wTPAP != null && wTPAP.IDINFOPR_UID != null)
                    {
                        INFO wINFO = new INFO();
                        wINFO.ID_RGD = wTPAP.IDINFOPR_UID;
                        if (!wINFO.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                        if (!VerificaPrivacyPartecipante(theSqlTransaction, wINFO, wAPPU, out theErrorMessage))
                        { throw new ErrorMessageException(theErrorMessage); }
                    }
                    // The call is made when at least one of the calendar group and the type group
                    // is set. The method skips whichever of the two is null.
                    if (wCALE.IDGRUPPR_UID != null || (wTPAP != null && wTPAP.IDGRUPPR_UID != null))
                    {
                        if (!AssociaPartecipanteAiGruppi(theSqlTransaction, wCALE.IDGRUPPR_UID,
                            wTPAP != null ? wTPAP.IDGRUPPR_UID : null, out theErrorMessage))
                        { throw new ErrorMessageException(theErrorMessage); }
                    }
                }

                //Verifica se iscrizione e' stata verificata nel frangentee in tal caso effettua automatismi
                if (!wPRTC.DATAVRFC_DTC.HasValue && DATAVRFC_DTC.HasValue)
                {
                    if (!AssociaPartecipanteAiGruppiArgomenti(theSqlTransaction, wAPPU, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }
                }

                #endregion

                // The base hook gets the last word after the automatic steps succeed. Its result
                // decides whether the update goes ahead.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs after the insert, in the same transaction, so the parent registration is
        /// recalculated with this participant already stored.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region Aggiornamento prezzo iscrizione

                APIS wAPIS = new APIS();
                wAPIS.ID_RGD = IDAPIS_UID;
                if (!wAPIS.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                // The parent computes its own price. Writing the result to FATPREZZ_IMP and
                // updating keeps the stored amount in line with the current participants.
                Decimal wPrezzoCalcolato = 0;
                if (!wAPIS.CalcolaPrezzoIscrizione(theSqlTransaction, out wPrezzoCalcolato, out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }
                wAPIS.FATPREZZ_IMP = wPrezzoCalcolato;

                if (wAPIS.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                { throw new ErrorMessageException(theErrorMessage); }

                #endregion
                #region Recupero eventuale organization master

                // FindMasterRecord returns the master RECO record for the registration. Its
                // garbage date decides the next step.
                RECO wRECO = null;
                if (!wAPIS.FindMasterRecord(theSqlTransaction, out wRECO, out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }

                #endregion
                #region Messa in lavorazione automatica dell'Organization master (se in garbage)

                // When the master record carries a garbage date, SetAsDirty is called on this
                // participant. A failure aborts the create.
                if (wRECO.DTGARBAG_DTC.HasValue)
                { if (!SetAsDirty(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); } }

                #endregion

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Mirrors the price step of OnAfterCreate, so removing a participant also recalculates and
        /// saves the registration's price.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                APIS wAPIS = new APIS();
                wAPIS.ID_RGD = IDAPIS_UID;
                if (!wAPIS.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                Decimal wPrezzoCalcolato = 0;
                if (!wAPIS.CalcolaPrezzoIscrizione(theSqlTransaction, out wPrezzoCalcolato, out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }
                wAPIS.FATPREZZ_IMP = wPrezzoCalcolato;

                if (wAPIS.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                { throw new ErrorMessageException(theErrorMessage); }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Marks the participant as verified. Its Update goes through OnBeforeUpdate, which sees
        /// the date change from empty to set and runs the contact, privacy and group steps.
        /// </summary>
        public Boolean RegistraVerifica(out ErrorMessage theErrorMessage)
        {
            try
            {
                // A record that was never created, a cancelled one or one already verified is
                // refused. Each case has its own message, and no date is written.
                if (RequireCreate()) { theErrorMessage = new ErrorMessage("Record non ancora salvato. Impossibile procedere con l'operazione richiesta."); return false; }
                if (DATAANNU_DTC.HasValue) { theErrorMessage = new ErrorMessage("Iscrizione partecipante annullata."); return false; }
                if (DATAVRFC_DTC.HasValue) { theErrorMessage = new ErrorMessage("Iscrizione partecipante già verificata."); return false; }

                DateTime? wServerDate;
                // The database server's clock supplies the date, not the local machine's, so all
                // participants are stamped on one time base.
                if (!SqlServerDriver.GetServerDate(out wServerDate, out theErrorMessage)) return false;
                DATAVRFC_DTC = wServerDate;
                // If the update fails, for example because an automatic verification step fails,
                // the method returns false. The in-memory DATAVRFC_DTC stays set even though it
                // was not saved.
                if (Update(out theErrorMessage) != BoundEntity.UpdateResult.Success) return false;

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Cancellation is allowed whether or not the participant was verified; only a second
        /// cancellation is refused.
        /// </summary>
        public Boolean RegistraAnnullamento(out ErrorMessage theErrorMessage)
        {
            try
            {
                if (RequireCreate()) { theErrorMessage = new ErrorMessage("Record non ancora salvato. Impossibile procedere con l'operazione richiesta."); return false; }
                if (DATAANNU_DTC.HasValue) { theErrorMessage = new ErrorMessage("Iscrizione partecipante già annullata."); return false; }

                DateTime? wServerDate;
                if (!SqlServerDriver.GetServerDate(out wServerDate, out theErrorMessage)) return false;
                DATAANNU_DTC = wServerDate;
                if (Update(out theErrorMessage) != BoundEntity.UpdateResult.Success) return false;

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Builds the participant's voucher as a PDF report and stores it as a new file linked
        /// through VOUCHER_FLG. The steps are: QR code, banner image, two data queries, visibility
        /// parameters, render, store. Every call makes a new file and points VOUCHER_FLG at it.
        /// </summary>
        public Boolean GeneraVoucher(out ErrorMessage theErrorMessage)
        {
            try
            {
                #region Verifica dello stato del partecipante

                // A voucher exists only for a saved, verified and not cancelled participant. These
                // checks come first, so nothing is read or rendered otherwise.
                if (RequireCreate()) { theErrorMessage = new ErrorMessage("Record non ancora salvato. Impossibile procedere con l'operazione richiesta."); return false; }
                if (!DATAVRFC_DTC.HasValue) { theErrorMessage = new ErrorMessage("Iscrizione partecipante non verificata."); return false; }
                if (DATAANNU_DTC.HasValue) { theErrorMessage = new ErrorMessage("Iscrizione partecipante annullata."); return false; }

                #endregion
                #region Recupera dati iscrizione

                APIS wAPIS = new APIS();
                wAPIS.ID_RGD = IDAPIS_UID;
                // Unlike the lifecycle hooks, this method reads without a transaction, so each
                // read and the final update stand alone.
                if (!wAPIS.Read(out theErrorMessage)) { return false; }

                #endregion
                #region Recupera dati evento

                APPU wAPPU = new APPU();
                wAPPU.ID_RGD = wAPIS.IDAPPUNT_UID;
                if (!wAPPU.Read(out theErrorMessage)) { return false; }

                #endregion

                #region Preparazione del link per il tracking presenza

                // The QR payload depends on the appointment. Without a site it is a block of
                // KEY=value lines, and with a site it is the site's CMS URL.
                String wLink = null;
                if (wAPPU.IDSITO_UID == null)
                {
                    //Gestione Pagine esterne
                    wLink += "EVENTO=" + wAPPU.ID_RGD + "\r\n";
                    wLink += "ISCRIZIONE=" + wAPIS.ID_RGD + "\r\n";
                    wLink += "PARTECIPANTE=" + ID_RGD + "\r\n";
                    wLink += "EMAIL=" + EMAIL_EML + "\r\n";
                    wLink += "COGNOME=" + COGNOME_COG + "\r\n";
                    wLink += "NOME=" + NOME_NOM;
                }
                else
                {
                    //Gestione Sito
                    SITW wSITW = new SITW();
                    wSITW.ID_RGD = wAPPU.IDSITO_UID;
                    if (!wSITW.Read(out theErrorMessage)) { return false; }
                    wLink = wSITW.URLCMS_TXG; 
                }

                #endregion
                #region Generazione del QRCode per il tracking presenza (se le librerie ZXing sono disponibili)

                Byte[] wQrCodeContent = null;

                // QR generation depends on the ZXing libraries being present. Without them
                // wQrCodeContent stays null and the query gets DBNull for the code.
                if (ZXingProcessor.TestZXingAvailability())
                {
                    System.Drawing.Bitmap wQRCode = null;
                    // The code is rendered at 1000×1000 pixels and then kept as JPEG bytes,
                    // because the report query takes the image as a byte array parameter.
                    if (!ZXingProcessor.GenerateBarCode(wLink, 1000, 1000,
                        ZXingProcessor.BarcodeFormats.QRCode, out wQRCode, out theErrorMessage))
                    { return false; }
                    using (MemoryStream wMemoryStream = new MemoryStream())
                    {
                        wQRCode.Save(wMemoryStream, ImageFormat.Jpeg);
                        wQrCodeContent = wMemoryStream.ToArray();
                    }
                }

                #endregion
                #region Preparazione della barra laterale contenente il banner

                //Recupera il banner
                Byte[] wBanner;
                // FILEISCR_FLG is a pointer ID. The image bytes are reached through FPTR, then
                // FILE, then Open into a stream.
                if (wAPPU.FILEISCR_FLG != null)
                {
                    FPTR wBannerFPTR = new FPTR();
                    wBannerFPTR.ID_RGD = wAPPU.FILEISCR_FLG;
                    if (!wBannerFPTR.Read(out theErrorMessage)) { return false; }

                    FILE wBannerFILE = new FILE();
                    wBannerFILE.ID_RGD = wBannerFPTR.IDFILE_UID;
                    if (!wBannerFILE.Read(out theErrorMessage)) { return false; }

                    using (MemoryStream wMemoryStream = new MemoryStream())
                    {
                        if (!wBannerFILE.Open(wMemoryStream, out theErrorMessage)) { return false; }

                        // The canvas drawn next keeps the banner's height and has a width of 18/5
                        // of that height. A 500-pixel-tall banner gives an 1800-pixel-wide white
                        // canvas.
                        Bitmap wBanner0 = (Bitmap)Bitmap.FromStream(wMemoryStream);

                        //Immagine piu' larga su sfondo bianco con il banner centrato orizzontalmente
                        Bitmap wBanner1 = new Bitmap((18 * wBanner0.Height / 5), wBanner0.Height);
                        Graphics wBanner1Image = Graphics.FromImage(wBanner1);
                        wBanner1Image.FillRectangle(new SolidBrush(Color.White), new Rectangle(0, 0, wBanner1.Width, wBanner1.Height));
                        // The horizontal offset is half the spare width. A 1000-pixel-wide banner
                        // on the 1800-pixel canvas starts at x = 400, so 400 pixels of white show
                        // on each side.
                        wBanner1Image.DrawImage(wBanner0, new Point((wBanner1.Width - wBanner0.Width) / 2, 0));

                        using (MemoryStream wMemoryStream2 = new MemoryStream())
                        {
                            wBanner1.Save(wMemoryStream2, ImageFormat.Jpeg);
                            wBanner = wMemoryStream2.ToArray();
                        }
                    }
                }
                else { wBanner = null; }

                #endregion
                #region Esecuzione della query

                //Esecuzione della query
                DataTable wDataTable = new DataTable();
                // The first query takes the participant ID plus the two images, so the report
                // receives the QR code and banner as fields of the rows it reads.
                REPORTVOUCHERISCRITTO wQuery = new REPORTVOUCHERISCRITTO() { INPUT_ID_PARTECIPANTE = { Value = ID_RGD } };
                // Null images become DBNull.Value, because a null parameter value is not sent as
                // SQL NULL by ADO.NET.
                wQuery.INPUT_ISCRITTO_QRCODE.Value = wQrCodeContent != null ? (object)wQrCodeContent : (object)DBNull.Value;
                wQuery.INPUT_APPUNTAMENTO_BANNER.Value = wBanner != null ? (object)wBanner : (object)DBNull.Value;
                if (!SqlServerDriver.ReadCustomTable(wQuery, out wDataTable, out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }

                //Esecuzione della query per i partecipanti: NB: e' un datasource separato rispetto alla query precedente perche' poteva esserci un problema di performance se l'evento ha tanti partecipanti
                DataTable wDataTable2 = new DataTable();
                // The second data source is keyed by registration ID, not participant ID, so it
                // returns rows for the whole registration.
                REPORTVOUCHERISCRITTO_PARTI wQuery2 = new REPORTVOUCHERISCRITTO_PARTI() { INPUT_ID_ISCRIZIONE = { Value = wAPIS.ID_RGD } };
                if (!SqlServerDriver.ReadCustomTable(wQuery2, out wDataTable2, out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }

                #endregion

                #region Preparazione delle informazioni visuali di stampa del Voucher

                //Ente
                String wEnte;
                // DMS_ENTE is the fallback organisation name when the appointment type supplies
                // none.
                if (!PARM.StaticGetValore("DMS_ENTE", out wEnte, out theErrorMessage)) { return false; }

                String wHideMDP;
                // A missing AGE_MOSTRAMODPARTVOUCHER parameter defaults to "true". Otherwise its
                // text is lowercased so that values such as "True" match the lowercase literals
                // the report expects.
                if (!PARM.StaticGetValore("AGE_MOSTRAMODPARTVOUCHER", out wHideMDP, out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }
                if (wHideMDP == null) { wHideMDP = "true"; }
                else { wHideMDP = wHideMDP.ToLower(); }

                TPAP wTPAP = null;
                String wTIPOENTE = null;
                String wTIPOTITOLO = null;
                if (wAPPU.IDTIPOAP_UID != null)
                {
                    wTPAP = new TPAP();
                    wTPAP.ID_RGD = wAPPU.IDTIPOAP_UID;
                    if (!wTPAP.Read(out theErrorMessage)) { return false; }

                    // An empty string counts as no value here, so only a non-empty VOUINTES_TXG
                    // overrides the organisation parameter.
                    if (wTPAP.VOUINTES_TXG != null && wTPAP.VOUINTES_TXG != "") { wTIPOENTE = wTPAP.VOUINTES_TXG; }
                }
                // ENTE precedence: text on the appointment type, then the DMS_ENTE parameter, then
                // an empty string.
                String wENTE = "";
                if (wTIPOENTE != null) { wENTE = wTIPOENTE; }
                else if (wEnte != null) { wENTE = wEnte; }
                // wTIPOTITOLO is only set here, so the TITOLO parameter is always this default
                // text.
                if (wTIPOTITOLO == null) { wTIPOTITOLO = "Voucher di partecipazione"; }

                String wPROGR = "";
                // PROGR_EXIST is "false" when the registration query returns no rows and an empty
                // string otherwise.
                if (wDataTable2.Rows.Count == 0) { wPROGR = "false"; }

                // Visibility flags start with company data hidden and the three phone and fax
                // sections shown. Only the appointment type can change them.
                String wD0 = "false";
                String wVF = "true";
                String wTA = "true";
                String wFA = "true";

                //Dati iscritto
                String wNFAX = null;                
                // Rows[0] needs at least one row from the first query. An empty result throws, and
                // the catch returns it as an error.
                if (wDataTable.Rows[0]["ISCRITTO_FAX"] != null) { wNFAX = wDataTable.Rows[0]["ISCRITTO_FAX"].ToString(); }
                String wTELAZ = null;
                if (wDataTable.Rows[0]["ISCRITTO_AZIENDA_TELEFONO"] != null) { wTELAZ = wDataTable.Rows[0]["ISCRITTO_AZIENDA_TELEFONO"].ToString(); }
                String wFAXAZ = null;
                if (wDataTable.Rows[0]["ISCRITTO_AZIENDA_FAX"] != null) { wFAXAZ = wDataTable.Rows[0]["ISCRITTO_AZIENDA_FAX"].ToString(); }

                //TPAP disponibile e valido
                String wVPRIV = "false";
                String wPRIV = null;
                if (wTPAP != null)
                {
                    // DATIAZND_SNG turns on the company block, and the three VOUOM flags then hide
                    // a phone or fax section when its value is empty. For example, with
                    // VOUOMFXP_SNG set and ISCRITTO_FAX equal to "", wVF becomes "false".
                    if (wTPAP.DATIAZND_SNG) { wD0 = "true"; }
                    if (wTPAP.VOUOMFXP_SNG) { if (wNFAX == null || wNFAX == "") { wVF = "false"; } }
                    // Company phone and fax are checked only when the company block is visible. A
                    // hidden block leaves wTA and wFA at "true".
                    if (wTPAP.VOUOMTLA_SNG && wD0 == "true") { if (wTELAZ == null || wTELAZ == "") { wTA = "false"; } }
                    if (wTPAP.VOUOMFXA_SNG && wD0 == "true") { if (wFAXAZ == null || wFAXAZ == "") { wFA = "false"; } }

                    // VOUINSC_SNG prints the privacy notice on the voucher. Its HTML is turned
                    // into plain text with line breaks because the report shows it as text.
                    if (wTPAP.VOUINSC_SNG)
                    {
                        wVPRIV = "true";
                        if (wDataTable.Rows[0]["TESTO_ULTIMA_VERSIONE_INFORMATIVA_PRIVACY"] != null)
                        {
                            // Existing newlines are removed first, so only paragraph ends and br
                            // tags produce breaks. The other tags are then stripped and entities
                            // decoded. For example, "<p>A &amp; B</p><p>C</p>" becomes "A & B", a
                            // newline, "C", and a newline.
                            wPRIV = HttpUtility.HtmlDecode
                                (Regex.Replace(
                                    wDataTable.Rows[0]["TESTO_ULTIMA_VERSIONE_INFORMATIVA_PRIVACY"].ToString()
                                        .Replace(Environment.NewLine, "").Replace("</p>", Environment.NewLine).Replace("</P>", Environment.NewLine)
                                        .Replace("<br />", Environment.NewLine).Replace("<BR />", Environment.NewLine)
                                        .Replace("<br/>", Environment.NewLine).Replace("<BR/>", Environment.NewLine)
                                    , "<.*?>", string.Empty));
                        }
                    }
                }

                // All values are passed as strings, including the visibility flags "true" and
                // "false" and possibly null privacy text.
                List<ReportParameter> wReportParameters = new List<ReportParameter>();
                wReportParameters.Add(new ReportParameter("ENTE", wENTE));
                wReportParameters.Add(new ReportParameter("TITOLO", wTIPOTITOLO));
                wReportParameters.Add(new ReportParameter("PROGR_EXIST", wPROGR));
                wReportParameters.Add(new ReportParameter("VISIBILITY_DATIAZIENDA", wD0));
                wReportParameters.Add(new ReportParameter("VISIBILITY_FAXPARTECIPANTE", wVF));
                wReportParameters.Add(new ReportParameter("VISIBILITY_TELAZIENDA", wTA));
                wReportParameters.Add(new ReportParameter("VISIBILITY_FAXAZIENDA", wFA));
                wReportParameters.Add(new ReportParameter("VISIBILITY_PRIVACY", wVPRIV));
                wReportParameters.Add(new ReportParameter("TESTO_ULTIMA_VERSIONE_PRIVACY", wPRIV));
                wReportParameters.Add(new ReportParameter("VISIBILITY_MODALITAPARTECIPAZIONE", wHideMDP));

                List<ReportDataSource> wReportDataSources = new List<ReportDataSource>();
                // The data source names must match the dataset names in the AGE_VOUCHER report
                // definition, or the report receives no data.
                wReportDataSources.Add(new ReportDataSource("AGE_VOUCHER_ISCRIZIONE", wDataTable));
                wReportDataSources.Add(new ReportDataSource("AGE_VOUCHER_ISCRIZIONE_PARTI", wDataTable2));

                //Preparazione del ReportViewer
                Stream wReportStream = null;
                // The report definition is fetched by name as a stream and bound, together with
                // the parameters and data sources, to a ReportViewer instance, which then renders
                // it.
                if (!ReportsManager.GetReportStream("AGE_VOUCHER", out wReportStream, out theErrorMessage)) { return false; }

                ReportViewer wReportViewer = null;
                if (!ReportsManager.PrepareReportViewer(wReportStream,
                    wReportParameters, wReportDataSources, ref wReportViewer, out theErrorMessage))
                { return false; }

                #endregion
                #region Preparazione del documento Voucher

                //Preparazione contenuto del report
                Byte[] wReportContent = null;
                // The bytes rendered as PDF become the content of a new stored file.
                if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.PDF, wReportViewer,
                    out wReportContent, out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }

                //Preparazione documento da assegnare a evento
                FILE wFILE = new FILE();
                // The stored file name is always VOUCHER.PDF, and the timestamp comes from the
                // local clock, not the server's.
                if (!wFILE.Create(wReportContent, "VOUCHER.PDF", DateTime.Now, out theErrorMessage)) { return false; }
                FPTR wFPTR = null;
                // The pointer is prepared for this participant's VOUCHER__FLG column. Its ID is
                // then written into the field and saved with Update.
                if (!FPTR.Prepare(null, this, "VOUCHER__FLG", wFILE.ID_RGD, out wFPTR, out theErrorMessage)) { return false; }

                // Any previous voucher pointer is replaced, so InviaVoucher always attaches the
                // most recent PDF.
                VOUCHER_FLG = wFPTR.ID_RGD;
                if (Update(out theErrorMessage) != BoundEntity.UpdateResult.Success) { return false; }

                return true;

                #endregion
            }
            catch (NotAuthorizedException ex) { throw ex; }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Queues an email asking the participant to verify the registration. The message text
        /// comes from the calendar's IDMODLPA_UID template and goes to EMAIL_EML.
        /// </summary>
        public Boolean InviaVerifica(out ErrorMessage theErrorMessage)
        {
            try
            {
                // Verification is not required here, but cancellation is refused; the request can
                // be sent again any number of times.
                if (RequireCreate()) { theErrorMessage = new ErrorMessage("Record non ancora salvato. Impossibile procedere con l'operazione richiesta."); return false; }
                if (DATAANNU_DTC.HasValue) { theErrorMessage = new ErrorMessage("Iscrizione partecipante annullata."); return false; }

                #region Recupero informazioni iscrizione all'appuntamento

                APIS wAPIS = new APIS();
                wAPIS.ID_RGD = IDAPIS_UID;
                if (!wAPIS.Read(out theErrorMessage)) { return false; }

                #endregion
                #region Recupero informazioni appuntamento

                APPU wAPPU = new APPU();
                wAPPU.ID_RGD = wAPIS.IDAPPUNT_UID;
                if (!wAPPU.Read(out theErrorMessage)) { return false; }

                #endregion

                #region Recupero informazioni calendario

                CALE wCALE = new CALE();
                wCALE.ID_RGD = wAPPU.IDCALEND_UID;
                if (!wCALE.Read(out theErrorMessage)) { return false; }

                // The calendar must name a verification template. Without one no message is
                // queued, and the caller gets a readable error.
                if (wCALE.IDMODLPA_UID == null)
                {
                    theErrorMessage = new ErrorMessage("Il calendario corrente non contiene un modello per l'invio della richiesta di verifica.");
                    return false;
                }
                MODL wMODL = new MODL();
                wMODL.ID_RGD = wCALE.IDMODLPA_UID;
                if (!wMODL.Read(out theErrorMessage)) { return false; }

                #endregion

                #region Recupera informazioni del Contatto

                // A participant not yet verified has no contact: the message takes the name given
                // at registration.
                CONT wCONT = new CONT();
                wCONT.ID_RGD = IDCONT_UID;
                if (IDCONT_UID == null) { wCONT.PERSNOME_NOM = NOME_NOM; wCONT.PERSCOGN_COG = COGNOME_COG; }
                else if (!wCONT.Read(out theErrorMessage)) { return false; }

                #endregion

                #region Messa in coda di messaggio email

                // The false argument sends no voucher attachment, which also allows sending when
                // VOUCHER_FLG is null.
                if (!CreaMessaggio(wAPPU, wAPIS, wMODL, wCONT, EMAIL_EML, false, out theErrorMessage))
                { return false; }

                #endregion

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Queues the voucher email to the participant and, when theSendToInternal is true, one
        /// copy for each address listed in the calendar's NOTIFVOU_TXG. Each message carries the
        /// stored voucher PDF.
        /// </summary>
        public Boolean InviaVoucher(Boolean theSendToInternal, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (RequireCreate()) { theErrorMessage = new ErrorMessage("Record non ancora salvato. Impossibile procedere con l'operazione richiesta."); return false; }
                if (DATAANNU_DTC.HasValue) { theErrorMessage = new ErrorMessage("Iscrizione partecipante annullata."); return false; }
                // The voucher must already exist (see GeneraVoucher). CreaMessaggio reads it
                // through VOUCHER_FLG to attach it.
                if (VOUCHER_FLG == null) { theErrorMessage = new ErrorMessage("Voucher non presente."); return false; }

                #region Recupero informazioni iscrizione all'appuntamento

                APIS wAPIS = new APIS();
                wAPIS.ID_RGD = IDAPIS_UID;
                if (!wAPIS.Read(out theErrorMessage)) { return false; }

                #endregion
                #region Recupero informazioni appuntamento

                APPU wAPPU = new APPU();
                wAPPU.ID_RGD = wAPIS.IDAPPUNT_UID;
                if (!wAPPU.Read(out theErrorMessage)) { return false; }

                #endregion
                #region Recupero informazioni calendario

                CALE wCALE = new CALE();
                wCALE.ID_RGD = wAPPU.IDCALEND_UID;
                if (!wCALE.Read(out theErrorMessage)) { return false; }

                // The voucher template lives in IDMODLPV_UID, separate from the verification
                // template used by InviaVerifica.
                if (wCALE.IDMODLPV_UID == null)
                {
                    theErrorMessage = new ErrorMessage("Il calendario corrente non contiene un modello per l'invio del Voucher.");
                    return false;
                }
                MODL wMODL = new MODL();
                wMODL.ID_RGD = wCALE.IDMODLPV_UID;
                if (!wMODL.Read(out theErrorMessage)) { return false; }

                #endregion

                #region Recupera informazioni del Contatto

                CONT wCONT = new CONT();
                wCONT.ID_RGD = IDCONT_UID;
                // Unlike InviaVerifica, this method has no fallback for a missing contact, so it
                // depends on IDCONT_UID being set, as it is after verification.
                if (!wCONT.Read(out theErrorMessage)) { return false; }

                #endregion

                #region Messa in coda di messaggio email

                if (!CreaMessaggio(wAPPU, wAPIS, wMODL, wCONT, EMAIL_EML, true,
                    out theErrorMessage))
                { return false; }

                // Each internal copy is a separate message. With NOTIFVOU_TXG "a@x;b@y" two more
                // messages are queued, after the participant's own.
                if (theSendToInternal && wCALE.NOTIFVOU_TXG != null)
                {
                    // Split keeps empty entries, so a trailing or doubled semicolon yields an
                    // empty address string for that message.
                    foreach (String wAddress in wCALE.NOTIFVOU_TXG.Split(';'))
                    {
                        // Messages are not created in a transaction. If one fails, the messages
                        // already queued stay and the method returns false.
                        if (!CreaMessaggio(wAPPU, wAPIS, wMODL, wCONT, wAddress, true,
                            out theErrorMessage))
                        { return false; }
                    }
                }

                #endregion

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #endregion
        #region Support methods

        /// <summary>
        /// Runs during the verifying update, in its transaction. When no contact is linked, it
        /// finds one by surname, name and email, or creates a new one. It merges the phone and fax
        /// into a found contact and saves the new IDCONT_UID on this participant.
        /// </summary>
        private Boolean AssociaContattoPartecipante(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Already-linked participants are left alone, so calling this again after a
                // contact is set does nothing and returns true.
                if (IDCONT_UID == null)
                {
                    String wIdContatto = null;

                    // Surname, name and email are trimmed without a null check. A null value
                    // throws, and the catch returns it as an error. Phone and fax may be null.
                    String wCognome = COGNOME_COG.Trim();
                    String wNome = NOME_NOM.Trim();
                    String wEmail = EMAIL_EML.Trim();
                    String wTelefono = TELEFONO_TEL == null ? null : TELEFONO_TEL.Trim();
                    String wFax = FAX_FAX == null ? null : FAX_FAX.Trim();

                    DataTable wDataTable = new DataTable();
                    GETCONTATTOPERSONABYDATI wQuery =
                        new GETCONTATTOPERSONABYDATI() { INPUT_PERSONA_COGNOME = { Value = wCognome }, INPUT_PERSONA_NOME = { Value = wNome }, INPUT_PERSONA_EMAIL = { Value = wEmail } };
                    // The query matches person contacts on the three trimmed values. Its rows give
                    // the candidate contact IDs.
                    if (!SqlServerDriver.ReadCustomTable(wQuery, theSqlTransaction, out wDataTable, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }
                    // The second search swaps the two names to catch registrations typed the other
                    // way round. It runs only if the first found nothing.
                    if (wDataTable.Rows.Count == 0)
                    {
                        //Tenta scambiando nome e cognome
                        if (!SqlServerDriver.ReadCustomTable(new GETCONTATTOPERSONABYDATI()
                        { INPUT_PERSONA_COGNOME = { Value = wNome }, INPUT_PERSONA_NOME = { Value = wCognome }, INPUT_PERSONA_EMAIL = { Value = wEmail } },
                            theSqlTransaction, out wDataTable, out theErrorMessage))
                        { throw new ErrorMessageException(theErrorMessage); }
                    }
                    // More than one match is ambiguous, so verification stops with a generic
                    // message instead of picking one.
                    if (wDataTable.Rows.Count > 1)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Impossibile procedere con la verifica dei dati. Contattare il fornitore del Servizio.");
                        return false;
                    }
                    if (wDataTable.Rows.Count == 1)
                    {
                        // ID_______RGD is the column name of the contact ID in the query result.
                        wIdContatto = wDataTable.Rows[0]["ID_______RGD"].ToString();
                    }

                    if (wIdContatto != null)
                    {
                        // The participant is linked before the forgotten-contact check below. If
                        // that check fails, false is returned and nothing is saved by this method.
                        IDCONT_UID = wIdContatto;
                        CONT wCONT = new CONT();
                        wCONT.ID_RGD = wIdContatto;
                        if (!wCONT.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                        //Il contatto preesistente ha chiesto l'oblio: viene bloccata l'operazione
                        if (wCONT.DATOBLIO_DTC != null)
                        {
                            theErrorMessage = new ErrorMessage(
                                "Risulta una precedente iscrizione, a questo o altro servizio erogato dalla piattaforma, " +
                                "che è stata annullata da parte dell'interessato con conseguente revoca del trattamento dei suoi dati personali");
                            return false;
                        }

                        // The participant's phone is added to the contact only if it matches none
                        // of the three phone slots. It goes into the first empty slot among 1 and
                        // 2, and otherwise overwrites slot 3.
                        bool wContattoModificato = false;
                        // Example: a contact with TELEF1 "111", TELEF2 null, TELEF3 null and
                        // participant phone "222" gets TELEF2 = "222". A phone of "111" changes
                        // nothing.
                        if (wTelefono != wCONT.TELEF1_TEL && wTelefono != wCONT.TELEF2_TEL && wTelefono != wCONT.TELEF3_TEL)
                        {
                            if (wCONT.TELEF1_TEL == null) { wCONT.TELEF1_TEL = wTelefono; if (!wContattoModificato) wContattoModificato = true; }
                            else if (wCONT.TELEF2_TEL == null) { wCONT.TELEF2_TEL = wTelefono; if (!wContattoModificato) wContattoModificato = true; }
                            else { wCONT.TELEF3_TEL = wTelefono; if (!wContattoModificato) wContattoModificato = true; }
                        }
                        // Fax works the same way with two slots: a new fax fills FAX1 when it is
                        // empty and otherwise replaces FAX2. A null fax is never written.
                        if (wFax != null && wFax != wCONT.FAX1_FAX && wFax != wCONT.FAX2_FAX)
                        {
                            if (wCONT.FAX1_FAX == null) { wCONT.FAX1_FAX = wFax; if (!wContattoModificato) wContattoModificato = true; }
                            else { wCONT.FAX2_FAX = wFax; if (!wContattoModificato) wContattoModificato = true; }
                        }

                        // The contact is updated only when a slot changed, which avoids an extra
                        // write for a returning person whose details match.
                        if (wContattoModificato)
                        {
                            if (wCONT.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            { throw new ErrorMessageException(theErrorMessage); }
                        }
                    }
                    else
                    {
                        // With no match, a new person contact is created from the trimmed
                        // registration data. Its generated ID is then copied back to the
                        // participant.
                        CONT wNewCONT = new CONT();
                        wNewCONT.ID_RGD = null;
                        wNewCONT.TIPO_TXC = "P";
                        wNewCONT.PERSCOGN_COG = wCognome;
                        wNewCONT.PERSNOME_NOM = wNome;
                        wNewCONT.EMAIL1_EML = wEmail;
                        wNewCONT.TELEF1_TEL = wTelefono;
                        wNewCONT.FAX1_FAX = wFax;
                        if (wNewCONT.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        { throw new ErrorMessageException(theErrorMessage); }

                        IDCONT_UID = wNewCONT.ID_RGD;
                    }

                    // This saves IDCONT_UID on the participant in the same transaction, so the
                    // later privacy and group steps see the link.
                    if (Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    { throw new ErrorMessageException(theErrorMessage); }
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
        /// Runs during verification. It makes sure the contact has a subscription to the given
        /// privacy notice and that consents exist for it. It either creates a subscription dated at
        /// verification or recreates consents on matching existing ones.
        /// </summary>
        private Boolean VerificaPrivacyPartecipante(SqlTransaction theSqlTransaction, INFO theINFO, APPU theAPPU, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Without a contact nothing can be subscribed, and the method returns true without
                // doing anything.
                if (IDCONT_UID != null)
                {
                    //Recupero CONT
                    CONT wCONT = new CONT();
                    wCONT.ID_RGD = IDCONT_UID;
                    if (!wCONT.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                    //Verifica sottoscrizioni valide
                    DataTable wDataTable = new DataTable();
                    // The query receives the notice's ID, category and priority along with the
                    // contact. Its rows may include subscriptions to other notices, so the rows
                    // are filtered by notice below.
                    AGE.Queries.GETSOTTOSCRIZIONIVALIDE wQuery = new AGE.Queries.GETSOTTOSCRIZIONIVALIDE()
                    {
                        INPUT_ID_INFORMATIVA = { Value = theINFO.ID_RGD },
                        INPUT_ID_CATEGORIA_INFORM = { Value = theINFO.IDICAT_UID },
                        INPUT_PRIORITA_INFORMATIVA = { Value = theINFO.PRIORITA_ING },
                        INPUT_ID_CONTATTO = { Value = wCONT.ID_RGD},
                    };
                    if (!SqlServerDriver.ReadCustomTable(wQuery, theSqlTransaction, out wDataTable, out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }

                    //Se l'informativa non era stata ancora sottoscritta accetta automaticamente
                    if (wDataTable.Rows.Count == 0)
                    {
                        //Crea nuova sottoscrizione
                        DateTime? wHTML2PDFTermin = theAPPU.DATAFINE_DTC;

                        // The new subscription is dated at DATAVRFC_DTC, the verification time set
                        // in this same update, and its medium is recorded as "WEB".
                        SOTT wSOTT = new SOTT();
                        wSOTT.ID_RGD = null;
                        wSOTT.DATASOTT_DTC = DATAVRFC_DTC;
                        wSOTT.MEZZO_TXG = "WEB";
                        wSOTT.DATITRAN_TXG = null;
                        wSOTT.IDCONTAT_UID = wCONT.ID_RGD;
                        wSOTT.IDINFO_UID = theINFO.ID_RGD;
                        wSOTT.IDFPTR_UID = null;
                        // A positive GGTERMIN_ING sets an end date that many days after the
                        // appointment end. An end plus 30 days gives DATATERM_DTC 30 days later.
                        // With zero or less, no end date is set. A null appointment end throws at
                        // the cast.
                        if (theINFO.GGTERMIN_ING > 0)
                        {
                            wSOTT.DATATERM_DTC = ((DateTime)wHTML2PDFTermin).AddDays(theINFO.GGTERMIN_ING);
                        }
                        if (wSOTT.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        { throw new ErrorMessageException(theErrorMessage); }

                        // Consents are created right after the subscription, inside the same
                        // transaction, so both are rolled back together on failure.
                        if (!wSOTT.CreaConsensi(theSqlTransaction, null, out theErrorMessage))
                        { throw new ErrorMessageException(theErrorMessage); }
                    }
                    //Per le sottoscrizioni gia' presenti sulla stessa informativa vengono creati i consensi
                    else
                    {
                        foreach (DataRow wDataRow in wDataTable.Rows)
                        {
                            // Only rows for this exact notice are used, compared
                            // case-insensitively because the ID text from the row may differ in
                            // case from the notice's ID.
                            if (wDataRow["IDINFO___UID"].ToString().ToLower() == theINFO.ID_RGD.ToLower())
                            {
                                SOTT wSOTT = new SOTT();
                                wSOTT.ID_RGD = wDataRow["ID_______RGD"].ToString();
                                if (!wSOTT.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

                                if (!wSOTT.CreaConsensi(theSqlTransaction, null, out theErrorMessage))
                                { throw new ErrorMessageException(theErrorMessage); }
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
        /// Links the contact to the calendar's group and to the appointment type's group, each only
        /// when its ID is given. Existing memberships are checked first, so a link is never created
        /// twice.
        /// </summary>
        private Boolean AssociaPartecipanteAiGruppi(SqlTransaction theSqlTransaction, String theIdGruppoCalendario, String theIdGruppoTipoAppuntamento, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (IDCONT_UID != null)
                {
                    #region Inserimento del contatto nel gruppo associato al calendario

                    // The membership check and the link use the same transaction as the verifying
                    // update, so they see each other's rows.
                    if (theIdGruppoCalendario != null)
                    {
                        DataTable wDataTable = new DataTable();
                        if (!SqlServerDriver.ReadCustomTable(new VERIFICACONTATTOINGRUPPO()
                        {
                            INPUT_ID_CONTATTO = { Value = IDCONT_UID },
                            INPUT_ID_GRUPPO = { Value = theIdGruppoCalendario }
                        }, theSqlTransaction, out wDataTable, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                        if (wDataTable.Rows.Count == 0)
                        {
                            // A failed link returns false with the message set by Create, instead
                            // of throwing like the other failures in this method.
                            if (new CNGR() { ID_RGD = null, CONTID_UID = IDCONT_UID, GRUPID_UID = theIdGruppoCalendario }.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            { return false; }
                        }
                    }

                    #endregion
                    #region Inserimento del contatto nel gruppo associato al tipo appuntamento

                    if (theIdGruppoTipoAppuntamento != null)
                    {
                        DataTable wDataTable = new DataTable();
                        if (!SqlServerDriver.ReadCustomTable(new VERIFICACONTATTOINGRUPPO()
                        {
                            INPUT_ID_CONTATTO = { Value = IDCONT_UID },
                            INPUT_ID_GRUPPO = { Value = theIdGruppoTipoAppuntamento }
                        }, theSqlTransaction, out wDataTable, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
                        if (wDataTable.Rows.Count == 0)
                        {
                            if (new CNGR() { ID_RGD = null, CONTID_UID = IDCONT_UID, GRUPID_UID = theIdGruppoTipoAppuntamento }.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            { return false; }
                        }
                    }

                    #endregion
                }

                // Set here because the method must assign theErrorMessage on every path, including
                // when IDCONT_UID is null and nothing ran.
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Creates one CNGR link between the contact and each group returned for this participant
        /// by GETGRUPPIARGOMENTIPARTECIPANTE. The query is keyed by participant ID.
        /// </summary>
        private Boolean AssociaPartecipanteAiGruppiArgomenti(SqlTransaction theSqlTransaction, APPU theAPPU, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable wDataTable = new DataTable();
                if (!SqlServerDriver.ReadCustomTable(new GETGRUPPIARGOMENTIPARTECIPANTE()
                { INPUT_IDPARTECIPANTE = { Value = this.ID_RGD } }, theSqlTransaction, out wDataTable, out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }

                // Unlike AssociaPartecipanteAiGruppi, this method makes no membership check, so
                // each returned row leads to one Create. The group ID is taken from the first
                // column.
                foreach (DataRow wDataRow in wDataTable.Rows)
                {
                    if (new CNGR()
                    { ID_RGD = null, CONTID_UID = this.IDCONT_UID, GRUPID_UID = wDataRow[0].ToString() }.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    { throw new ErrorMessageException(theErrorMessage); }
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
        /// Builds one queued email from a template for one recipient. It fills placeholders from
        /// the contact, the appointment and this participant, then saves the message with no
        /// status. It then attaches the voucher when asked and the template's resource files, and
        /// finally marks the message READY.
        /// </summary>
        private Boolean CreaMessaggio(APPU theAPPU, APIS theAPIS, MODL theMODL, CONT theCONT, String theDestinatoryEmail, 
            Boolean theAllegaVoucher, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                #region Verifica integrita' modello

                // A template without a sender address is refused before anything is written,
                // because the message's sender comes only from the template.
                if (theMODL.MITTENTE_TXG == null || theMODL.MITTENTE_TXG == "")
                {
                    theErrorMessage = new ErrorMessage("Il modello per l'invio non contiene un indirizzo email mittente.");
                    return false;
                }

                #endregion
                #region Preparazione dei file di risorsa da allegare al messaggio

                List<FPTR> wFPTRs = null;
                // The template's resource files are fetched before the message exists. Each one
                // becomes an attachment later.
                if (!theMODL.GetFilesRisorse(out wFPTRs, out theErrorMessage))
                { throw new ErrorMessageException(theErrorMessage); }

                #endregion
                #region Esegue sostituzione parametri testo e oggetto

                // The body replaces placeholders in a fixed list. [ID] and [IDCONTATTO] do not
                // clash because "[ID]" with its closing bracket is not part of "[IDCONTATTO]".
                String wTesto = theMODL.TESTO_TXX;
                DateTime? wDATAINIZ = theAPPU.DATAINIZ_DTC;
                wTesto = wTesto.Replace("[NOME]", theCONT.PERSNOME_NOM);
                wTesto = wTesto.Replace("[COGNOME]", theCONT.PERSCOGN_COG);
                wTesto = wTesto.Replace("[IDCONTATTO]", theCONT.ID_RGD);
                wTesto = wTesto.Replace("[ID]", this.ID_RGD);
                wTesto = wTesto.Replace("[IDAPPUNTAMENTO]", theAPPU.ID_RGD);
                // [DATA] is the appointment start in day/month/year form, so a start on the 5th of
                // March of year Y prints "05/03/Y". A null start date throws at the cast and ends
                // in the catch.
                wTesto = wTesto.Replace("[DATA]", ((DateTime)wDATAINIZ).ToString("dd/MM/yyyy"));
                wTesto = wTesto.Replace("[OGGETTO]", theAPPU.TITOLO_TXG);

                // The subject supports only [NOME], [COGNOME], [DATA] and [OGGETTO]. Other
                // placeholders in a subject stay as literal text.
                String wOggetto = theMODL.OGGETTO_TXG;
                wOggetto = wOggetto.Replace("[NOME]", theCONT.PERSNOME_NOM);
                wOggetto = wOggetto.Replace("[COGNOME]", theCONT.PERSCOGN_COG);
                wOggetto = wOggetto.Replace("[DATA]", ((DateTime)wDATAINIZ).ToString("dd/MM/yyyy"));
                wOggetto = wOggetto.Replace("[OGGETTO]", theAPPU.TITOLO_TXG);

                #endregion
                #region Preparazione del messaggio

                //Preparazione del messaggio
                MESS wMESS = new MESS();
                // The message records this participant's ID as the entity it belongs to.
                wMESS.IDENTITY_UID = this.ID_RGD;
                wMESS.MAILMITT_EML = theMODL.MITTENTE_TXG;
                wMESS.MAILDEST_EML = theDestinatoryEmail;
                wMESS.HTML_SNG = true;
                // The message is created with a null status, so it is not READY while its
                // attachments are still being added.
                wMESS.PRIORITA_NMC = new Decimal(5);
                wMESS.OGGETTO_TXG = wOggetto;
                wMESS.STATO_TXC = null;
                wMESS.TESTO_TXX = wTesto;

                //Creazione messaggio
                if (wMESS.Create(out theErrorMessage) != BoundEntity.CreateResult.Success) return false;

                //Allegare file
                if (theAllegaVoucher)
                {
                    FPTR wFPTR = new FPTR();
                    wFPTR.ID_RGD = this.VOUCHER_FLG;
                    if (!wFPTR.Read(out theErrorMessage)) { return false; }

                    FPTR wFPTR2 = null;
                    // The attachment pointers are owned by the message ID, which exists only after
                    // Create above. The voucher uses tag "ALMS" and reuses the existing voucher
                    // file.
                    if (!FPTR.Prepare(null, wMESS.ID_RGD, "ALMS", wFPTR.IDFILE_UID, out wFPTR2, out theErrorMessage)) { return false; }
                }

                //Inserimento allegati obbligatori al messaggio
                if (wFPTRs != null)
                {
                    foreach (FPTR wFPTR in wFPTRs)
                    {
                        FPTR wFPTR2 = null;
                        // Each resource file from the template is linked to the message under tag
                        // "RIME". The first failure returns false and leaves the message saved
                        // without READY status.
                        if (!FPTR.Prepare(null, wMESS.ID_RGD, "RIME", wFPTR.IDFILE_UID, out wFPTR2, out theErrorMessage)) { return false; }
                    }
                }

                //Messaggio pronto per l'invio
                wMESS.STATO_TXC = "READY";
                // Only this final update with status READY marks the message as ready to send. Any
                // failure before it leaves the message saved without that status.
                if (wMESS.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success) { return false; }

                #endregion

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #endregion
    }
}
