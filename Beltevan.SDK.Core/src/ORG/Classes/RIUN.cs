/*
 * Keeps one row of table MDL_ORG_RIUN and drives it through its life: date checks, RCVZ rows
 * copied from the owning COMM's MCVZ defaults, RCON rows loaded from COMP members, presence and
 * quorum checks, opening and closing of work, minutes text built from COMM templates, PDF reports
 * and outgoing messages. State is shared only through this entity's fields and through rows read
 * by parent reference to ID_RGD. Most methods take an optional SqlTransaction: with null they open
 * their own, and they pass theirs down to inner calls. The checks enforce this order: save,
 * CaricaConvocatiDaOrgano, ApriLavori, TerminaRiunione.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Microsoft.Reporting.WinForms;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.EML.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.AGE.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
    /// <summary>
    /// Each public field below maps to one column through FieldBinding, whose first argument is the
    /// column name. Column names differ from field names, for example IDCOMM___UID for IDCOMM_UID,
    /// so ParentReference strings such as "IDRIUN___UID" must use the column spelling. Rows are
    /// read and written through the Read, Update, UpdateRaw and Create members of BoundEntity. The
    /// hooks Validate, OnAfterCreate, OnBeforeUpdate and OnBeforeDelete are overridden below.
    /// </summary>
    [TableBinding("MDL_ORG_RIUN", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ORG-RIUN")]
    public class RIUN : BoundEntity
    {
        /// <summary>
        /// Id of the owning COMM. OnAfterCreate reads it to copy MCVZ defaults,
        /// CaricaConvocatiDaOrgano reads its COMP members, and the minutes builders and the sending
        /// methods read the COMM through it, so all of them depend on it pointing to a stored COMM.
        /// </summary>
        [FieldBinding("IDCOMM___UID", null, false, true, "Id Commissione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(COMM))]
        [PartNumber("MN1386ZD")]
        public string IDCOMM_UID;

        /// <summary>
        /// The RCVZ picked among this meeting's own RCVZ rows, which are the only ones
        /// UIGetListaConvocazioni offers. When a start is set, Validate demands that this RCVZ has
        /// an appointment starting no later than DATAINIZ_DTC. OnBeforeUpdate stops a set value
        /// from being switched to another id once the meeting has a start date. Verifica,
        /// CompilaVerbale and both report methods refuse to run while it is null.
        /// </summary>
        [FieldBinding("IDRCVZ___UID", null, true, true, "Id Regola di Convocazione della Riunione")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(RCVZ))]
        [PartNumber("SN6386ZD")]
        public string IDRCVZ_UID;

        /// <summary>
        /// Start of work. It is null until ApriLavori copies the server time from a passed
        /// Verifica. While it is set, CaricaConvocatiDaOrgano and ApriLavori refuse to run. While
        /// it is null, TerminaRiunione and CompilaVerbale refuse to run, and Validate rejects any
        /// end date.
        /// </summary>
        [FieldBinding("DATAINIZ_DTC", null, true, false, "Data Inizio")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [PartNumber("MN0386ZD")]
        public DateTime? DATAINIZ_DTC;

        /// <summary>
        /// Picks which MCVZ defaults OnAfterCreate copies: only rows with the same flag. It also
        /// picks whether [RIUN_ORD_STR] becomes "straordinaria" or "ordinaria" in the opening text.
        /// </summary>
        [FieldBinding("STRAORD__SNG", null, true, true, "Straordinaria")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("RN0386ZD")]
        public bool STRAORD_SNG;

        /// <summary>
        /// End of work. In this class only TerminaRiunione writes it, using the server time, and a
        /// second TerminaRiunione is refused once it is set. CompilaVerbaleChiusura prints its hour
        /// and minute, and uses the server time while it is null.
        /// </summary>
        [FieldBinding("DATAFINE_DTC", null, true, false, "Data Fine")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [PartNumber("UN5386ZD")]
        public DateTime? DATAFINE_DTC;

        /// <summary>
        /// AggiornaAventiDirittoVoti fills this field and the next four totals from
        /// ORG_GETVOTICONVOCATIDELEGHE. This one is cast from an int column AVENTI_DIRITTO and is
        /// printed for [RIUN_CONV] in the opening text.
        /// </summary>
        [FieldBinding("NUMAVDIR_NMC", null, true, false, "Numero Aventi Diritto")]
        [FieldRuleNumeric(0, 999999999999, 3, 0)]
        [PartNumber("YN2386ZD")]
        public decimal NUMAVDIR_NMC = 0.000000m;

        /// <summary>
        /// Filled by AggiornaAventiDirittoVoti from AVENTI_DIRITTO_DELEGA through an int cast, so
        /// the procedure must return that column as int.
        /// </summary>
        [FieldBinding("NAVDIRDL_NMC", null, true, false, "Numero Aventi Diritto di cui per Delega")]
        [FieldRuleNumeric(0, 999999999999, 3, 0)]
        [PartNumber("YN3386ZD")]
        public decimal NAVDIRDL_NMC = 0.000000m;

        /// <summary>
        /// Filled by AggiornaAventiDirittoVoti from VOTI through a decimal cast, which needs a
        /// decimal column.
        /// </summary>
        [FieldBinding("NUMVOTI__NMC", null, true, false, "Numero di Voti")]
        [FieldRuleNumeric(0, 999999999999, 3, 0)]
        [PartNumber("YN4386ZD")]
        public decimal NUMVOTI_NMC = 0.000000m;

        /// <summary>
        /// Filled by AggiornaAventiDirittoVoti from VOTI_DELEGA through a decimal cast.
        /// </summary>
        [FieldBinding("NVOTIDL__NMC", null, true, false, "Numero di Voti di cui per Delega")]
        [FieldRuleNumeric(0, 999999999999, 3, 0)]
        [PartNumber("YN5386ZD")]
        public decimal NVOTIDL_NMC = 0.000000m;

        /// <summary>
        /// Opening snapshot written by ApriLavori from Verifica's theAventiDiritto. That value is
        /// the sum of the first presence value of each RCON, not a count of rows. It is printed for
        /// [RIUN_CPRE] in the opening text.
        /// </summary>
        [FieldBinding("APPRAVDR_NMC", null, true, false, "Totale Aventi Diritto Presenti all'Apertura della Riunione")]
        [FieldRuleNumeric(0, 999999999999, 3, 0)]
        [PartNumber("YN6386ZD")]
        public decimal APPRAVDR_NMC = 0.000000m;

        /// <summary>
        /// Written by ApriLavori from theAventiDirittoDiCuiDelega, the sum of the second presence
        /// value that GetValoriPresenzaConvocato returns for each RCON.
        /// </summary>
        [FieldBinding("APAVDRDL_NMC", null, true, false, "Totale Aventi Diritto di cui per Delega Presenti all'Apertura della Riunione")]
        [FieldRuleNumeric(0, 999999999999, 3, 0)]
        [PartNumber("YN7386ZD")]
        public decimal APAVDRDL_NMC = 0.000000m;

        /// <summary>
        /// Written by ApriLavori from theTotaleVotiDiCuiDelega, the sum of the fourth presence
        /// value of each RCON.
        /// </summary>
        [FieldBinding("APVOTIDL_NMC", null, true, false, "Totale Voti di cui per Delega Presenti all'Apertura della Riunione")]
        [FieldRuleNumeric(0, 999999999999, 3, 0)]
        [PartNumber("YN8386ZD")]
        public decimal APVOTIDL_NMC = 0.000000m;

        /// <summary>
        /// Written by ApriLavori from theTotaleVoti. That value is the sum of the third presence
        /// value of each RCON, which Verifica also uses as the numerator of the vote percentage.
        /// </summary>
        [FieldBinding("APPRVOTI_NMC", null, true, false, "Totale Voti Presenti all'Apertura della Riunione")]
        [FieldRuleNumeric(0, 999999999999, 3, 0)]
        [PartNumber("YN9386ZD")]
        public decimal APPRVOTI_NMC = 0.000000m;

        /// <summary>
        /// Minutes text kept by code. ApriLavori sets it to the opening text, TerminaRiunione
        /// appends the closing text, and CompilaVerbale overwrites it with opening, agenda and
        /// closing together.
        /// </summary>
        [FieldBinding("VERBREAD_TXX", null, true, false, "Verbale in sola lettura")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("AN7396AD")]
        public string VERBREAD_TXX;

        /// <summary>
        /// The rebuilds of VERBREAD_TXX below leave this manual text as it is.
        /// </summary>
        [FieldBinding("VERBMOD__TXX", null, true, true, "Verbale modificabile manualmente")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("AN8396AD")]
        public string VERBMOD_TXX;

        /// <summary>
        /// Delinquent votes, written by AggiornaAventiDirittoVoti from VOTI_MOROSITA through a
        /// decimal cast.
        /// </summary>
        [FieldBinding("VOTIMORO_NMC", null, true, false, "Totale voti non esercitabili per morosità")]
        [FieldRuleNumeric(-999999999999, 999999999999, 3, 0)]
        [PartNumber("IN3396OD")]
        public decimal VOTIMORO_NMC = 0.000m;

        /// <summary>
        /// FPTR link to the latest presence report PDF. TELNEREXGeneraVerbalePresenze points it at
        /// the FPTR prepared for each newly created FILE, replacing any earlier link.
        /// </summary>
        [FieldBinding("IDRAPPPR_UID", null, true, true, "Id FPTR Rapporto Presenze")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(FPTR))]
        [PartNumber("GN9396OD")]
        public string IDRAPPPR_UID;

        /// <summary>
        /// FPTR link to the latest vote-commission PDF. TELNEREXGeneraVerbaleCommissione replaces
        /// it on each run, in the same way as IDRAPPPR_UID.
        /// </summary>
        [FieldBinding("IDVERBCO_UID", null, true, true, "Id FPTR Verbale commissione voti")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(FPTR))]
        [PartNumber("IN8396OD")]
        public string IDVERBCO_UID;



        /// <summary>
        /// Rules are checked in order, and the first broken one returns false with a
        /// LogicalViolation message. base.Validate runs only when none fails. RCVZ and APPU are
        /// read inside theSqlTransaction. A failed read throws and ends in the catch below.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The date rules: an end date needs a start date; the end cannot come before the
                // start; the start cannot come before the appointment of the chosen convocation.
                if (DATAINIZ_DTC != null)
                {
                    // With no RCVZ chosen, the appointment rule is skipped and only the start and
                    // end order is checked. Example: a start is set, IDRCVZ_UID is null and the
                    // end is an hour earlier; the end-date branch below still rejects it.
                    if (IDRCVZ_UID != null)
                    {
                        RCVZ myRcvz = new RCVZ();
                        myRcvz.ID_RGD = IDRCVZ_UID;
                        if (!myRcvz.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        // A convocation without an appointment has no date or place, so it cannot
                        // be the one the meeting runs under.
                        if (myRcvz.IDAPPU_UID == null)
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Per lo svolgimento della Riunione non è possibile selezionare una Convocazione priva di Appuntamento.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                        else
                        {
                            // The appointment row is read only to get its start. Example:
                            // appointment at 18:00 and meeting start at 17:30 gives the error; a
                            // start at 18:00 or later passes.
                            APPU myAppuntamento = new APPU();
                            myAppuntamento.ID_RGD = myRcvz.IDAPPU_UID;
                            if (!myAppuntamento.Read(theSqlTransaction, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            // If either date is null, the lifted comparison is false and this
                            // check passes.
                            if (myAppuntamento.DATAINIZ_DTC > DATAINIZ_DTC)
                            {
                                theErrorMessage = new ErrorMessage("Attenzione! La Data di Inizio dell'Appuntamento della Convocazione non può essere successiva alla Data di Inizio dei lavori della Riunione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                return false;
                            }
                        }
                    }

                    if (DATAFINE_DTC != null)
                    {
                        // Only a strictly earlier end is rejected. Example: start 10:00 and end
                        // 10:00 are accepted.
                        if (DATAFINE_DTC < DATAINIZ_DTC)
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! La Data di Fine lavori non può essere precedente alla Data di Inizio dei lavori della Riunione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                }
                else
                {
                    if (DATAFINE_DTC != null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Impossibile inserire una Data di Fine lavori senza la presenza della Data di Inizio lavori della Riunione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                // base.Validate applies the checks that BoundEntity supplies and sets
                // theErrorMessage itself.
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                // Every exception, including ErrorMessageException from a failed read, becomes an
                // ErrorMessage, so Validate reports failures only by returning false. The other
                // methods of this class end with the same pattern.
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Runs after the meeting row has been created, so this.ID_RGD is known and can be stored
        /// as IDRIUN_UID on each new RCVZ. A COMM with no MCVZ rows creates nothing and still
        /// returns true. The first RCVZ that fails to create throws and the method returns false.
        /// RCVZ rows created before it in this loop are not removed here.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // aggiorno la riunione appena creata in base alla commissione di selezione
                COMM myCommissione = new COMM();
                // The owning COMM is read only so that it can serve as parent in the MCVZ lookup.
                myCommissione.ID_RGD = IDCOMM_UID;
                if (!myCommissione.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                MCVZ convocazioneDefault = new MCVZ();
                DataTable convocazioni = new DataTable();
                // MCVZ rows are found through their IDCOMM___UID column and read into a DataTable
                // inside the creating transaction.
                if (!convocazioneDefault.Read(new BoundEntity.ParentReference(myCommissione, "IDCOMM___UID"), convocazioni, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                foreach (DataRow dr in convocazioni.Rows)
                {
                    convocazioneDefault = new MCVZ();
                    convocazioneDefault.LoadFromDataRow(dr);
                    bool creaRegola = false;

                    // Only default rules with the same ordinary or extraordinary flag as this
                    // meeting are copied. The others are skipped.
                    if (convocazioneDefault.STRAORD_SNG && STRAORD_SNG == true) 
                    { 
                        creaRegola = true; 
                    }
                    else if (!convocazioneDefault.STRAORD_SNG && STRAORD_SNG == false)
                    {
                        creaRegola = true;
                    }

                    // Example: the meeting has STRAORD_SNG true and three defaults are flagged
                    // true, false and true. The first and third become RCVZ rows and the second is
                    // skipped.
                    if (creaRegola)
                    {
                        RCVZ nuovaRegolaConvocazione = new RCVZ();
                        nuovaRegolaConvocazione.ID_RGD = null;                                  // in qianto la gestione dell'ID è automatica
                        // The values are copied one field at a time, so a column added to both
                        // MCVZ and RCVZ is copied only if a line for it is added here.
                        nuovaRegolaConvocazione.GGPREAVV_ING = convocazioneDefault.GGPREAVV_ING;
                        nuovaRegolaConvocazione.NUMERO_ING = convocazioneDefault.NUMERO_ING;
                        nuovaRegolaConvocazione.OREDACPR_ING = convocazioneDefault.OREDACPR_ING;
                        nuovaRegolaConvocazione.SGLAVDR_ALI = convocazioneDefault.SGLAVDR_ALI;
                        nuovaRegolaConvocazione.SGLAVDAM_TXC = convocazioneDefault.SGLAVDAM_TXC;
                        nuovaRegolaConvocazione.SGLVOTI_ALI = convocazioneDefault.SGLVOTI_ALI;
                        nuovaRegolaConvocazione.SGLVOTAM_TXC = convocazioneDefault.SGLVOTAM_TXC;
                        nuovaRegolaConvocazione.SGLANDOR_TXC = convocazioneDefault.SGLANDOR_TXC;
                        // The new rule starts with no appointment. One is linked later, when the
                        // meeting date and place are known.
                        nuovaRegolaConvocazione.IDAPPU_UID = null;                              // riunione non ancora inserita
                        nuovaRegolaConvocazione.IDRIUN_UID = this.ID_RGD;
                        nuovaRegolaConvocazione.ourExternalCreate = true;                       // tipo inserimento
                        if (nuovaRegolaConvocazione.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);

                    }
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Compares the in-memory row with the stored one before an update is written. An update
        /// that leaves IDRCVZ_UID or DATAINIZ_DTC null skips the check entirely.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // The check applies only to an update that carries both a convocation and a start
                // date.
                if (IDRCVZ_UID != null && DATAINIZ_DTC != null)
                {
                    RIUN old = new RIUN();
                    old.ID_RGD = ID_RGD;
                    // The stored row is read into a separate instance, so this instance's pending
                    // values are not overwritten by the read.
                    if (!old.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // The ids are compared ignoring case. The convocation may be set the first
                    // time, but it cannot be switched once the meeting has a start date.
                    if (old.IDRCVZ_UID!=null && old.IDRCVZ_UID.ToLower()!=IDRCVZ_UID.ToLower()) // Non modificare la Convocazione 
                    {                                                                     
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile modificare la Convocazione una volta che la Riunione è in svolgimento.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Children are removed before the meeting itself: summoned people, then agenda points,
        /// then convocation rules.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                RCON rcon = new RCON();
                // Each Delete removes every child row whose IDRIUN___UID column equals this
                // meeting's id, inside the delete transaction. The first failure throws, and the
                // child types after it are not attempted.
                if (!rcon.Delete(theSqlTransaction, new ParentReference(this, "IDRIUN___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                PODG podg = new PODG();
                if (!podg.Delete(theSqlTransaction, new ParentReference(this, "IDRIUN___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                RCVZ rcvz = new RCVZ();
                if (!rcvz.Delete(theSqlTransaction, new ParentReference(this, "IDRIUN___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }



        // Metodi asincroni per costruire le combo

        public bool UIGetListaConvocazioni(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaConvocazioni, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {

            // Builds the key-label pairs for the convocation combo. Each key is an RCVZ id, and
            // each label is its number plus the appointment date and time. theDefaultValue is
            // returned null on every path. The reads run without a transaction, and only RCVZ rows
            // of this meeting are listed.
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                // The list exists before the stored check, so an unsaved meeting returns true with
                // an empty, non-null list.
                theListaConvocazioni = new List<KeyValuePair<object, string>>();
                // A meeting not yet stored has no rules, so the list stays empty.
                if (!RequireCreate())
                {
                    var myRCVZ = new RCVZ();
                    var myDT = new DataTable();

                    // The RCVZ rows keep the order the read returns; the list is not sorted by
                    // number here.
                    if (!myRCVZ.Read(new BoundEntity.ParentReference(this, "IDRIUN___UID"), myDT, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    bool bRrgdRelativaTrovata = false;
                    foreach (DataRow dr in myDT.Rows)
                    {
                        myRCVZ = new RCVZ();
                        myRCVZ.LoadFromDataRow(dr);
                        long numero = myRCVZ.NUMERO_ING;

                        // Only rules that have an appointment show a date. A rule without one
                        // appears only below, and only if it is the selected rule.
                        if (myRCVZ.IDAPPU_UID != null)
                        {
                            APPU myAppuntamento = new APPU();
                            myAppuntamento.ID_RGD = myRCVZ.IDAPPU_UID;


                            if (!myAppuntamento.Read(out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            // Marks that the selected RCVZ already has a dated label, so the
                            // fallback below does not add it a second time. Example: the selected
                            // id matches a row that has an appointment; the flag turns true and no
                            // extra entry is added.
                            if (IDRCVZ_UID != null && IDRCVZ_UID.ToLower() == myRCVZ.ID_RGD.ToLower())
                            {
                                bRrgdRelativaTrovata = true;
                            }

                            DateTime? dataappuntamento = myAppuntamento.DATAINIZ_DTC;
                            // The label joins the number, the short date and the short time in the
                            // current culture. .Value needs the APPU to have a start. A null start
                            // throws, and the whole call returns false with a null list.
                            string nominativo = numero.ToString() + ".a convocazione del " + dataappuntamento.Value.ToShortDateString() + " alle " + dataappuntamento.Value.ToShortTimeString();

                            theListaConvocazioni.Add(new KeyValuePair<object, string>(myRCVZ.ID_RGD, nominativo));
                        }
                    }
                    // The selected rule must remain in the list even without an appointment, so
                    // the combo can still show the current value.
                    if (IDRCVZ_UID != null && !bRrgdRelativaTrovata)
                    {
                        myRCVZ = new RCVZ();
                        myRCVZ.ID_RGD = IDRCVZ_UID;
                        if (!myRCVZ.Read(out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        long numero = myRCVZ.NUMERO_ING;
                        // Same number prefix, with fixed wording in place of date and time,
                        // because this RCVZ has no appointment to read.
                        string nominativo = numero.ToString() + ".a convocazione (Data e Luogo da definire)";

                        theListaConvocazioni.Add(new KeyValuePair<object, string>(myRCVZ.ID_RGD, nominativo));
                    }
                }
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                // On failure the list is set to null rather than left partly filled.
                theListaConvocazioni = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// For each RCON of this meeting, compares its VOTI_NMC with the VOTI_DELEGANTE that
        /// ORG_CONTEGGIOVOTIASSEGNATIDELEGANTE returns for that RCON id. The result is a warning,
        /// not a failure. True with a null warning means no anomaly. True with text means each
        /// mismatching participant is listed on its own line. Example: 10 votes held and 7 assigned
        /// gives a line saying 7 assigned out of 10 available.
        /// </summary>
        public bool VerificaValiditaDeleghe(SqlTransaction theSqlTransaction, out string theWarningMessage, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theWarningMessage = null;

                // A transaction is opened here only when the caller passes none. Only a
                // transaction opened here is committed or rolled back here.
                SqlTransaction myTransazione = theSqlTransaction;
                // With a null argument a new transaction comes from SqlServerDriver. Otherwise the
                // caller's transaction is used, and this method neither commits nor rolls it back.
                if (theSqlTransaction == null)
                    myTransazione = SqlServerDriver.GetTransaction();

                try
                {
                    RCON rcon = new RCON();
                    DataTable dtRcon = new DataTable();

                    if (!rcon.Read(new BoundEntity.ParentReference(this, "IDRIUN___UID"), dtRcon, myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow dr in dtRcon.Rows)
                    {
                        rcon = new RCON();
                        rcon.LoadFromDataRow(dr);
                        decimal dVoti = rcon.VOTI_NMC;

                        DataTable dtResult = new DataTable();
                        List<SqlParameter> parameters = new List<SqlParameter>();
                        // The lookup is keyed by the RCON id, not by the contact id.
                        parameters.Add(new SqlParameter("@ID_CONVOCATO", rcon.ID_RGD));

                        if (!SqlServerDriver.ReadCustomTable("ORG_CONTEGGIOVOTIASSEGNATIDELEGANTE", parameters, myTransazione, out dtResult, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        // Only a single result row is checked. When no row comes back, this person
                        // is not reported.
                        if (dtResult.Rows.Count == 1)
                        {
                            // Convert.ToDecimal throws on a DBNull value, so a NULL VOTI_DELEGANTE
                            // makes the whole check fail instead of producing a report line.
                            decimal dVotiDeleganti = Convert.ToDecimal(dtResult.Rows[0]["VOTI_DELEGANTE"]);
                            // Any gap between the votes a person holds and the votes they assigned
                            // to delegates, in either direction, is reported as an anomaly.
                            if (dVoti - dVotiDeleganti != 0)
                            {
                                // The header line is written only once, before the first anomaly.
                                if (theWarningMessage == null)
                                    theWarningMessage = "Attenzione! Sono state riscontate le seguenti anomalie sulle Deleghe:";

                                // The CONT row behind the RCON supplies the surname and first name
                                // shown in the warning.
                                CONT myCont = new CONT();
                                myCont.ID_RGD = rcon.IDCONT_UID;
                                if (!myCont.Read(myTransazione, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                theWarningMessage = theWarningMessage + Environment.NewLine;
                                theWarningMessage = theWarningMessage + "Il partecipante " + myCont.PERSCOGN_COG + " " + myCont.PERSNOME_NOM;
                                theWarningMessage = theWarningMessage + " ha assegnato un totale di n. " + dVotiDeleganti.ToString();
                                theWarningMessage = theWarningMessage + " voti rispetto ad un totale disponibile di n. " + dVoti.ToString() + " voti.";
                                theWarningMessage = theWarningMessage + Environment.NewLine;
                            }
                        }
                    }

                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(myTransazione);
                }
                catch (Exception)
                {
                    // After an owned transaction is rolled back, the exception goes to the outer
                    // catch, which turns it into theErrorMessage and clears the warning.
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(myTransazione);

                    throw;
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theWarningMessage = null;
                return false;
            }
        }

        /// <summary>
        /// Recomputes the meeting totals from ORG_GETVOTICONVOCATIDELEGHE for this meeting id and
        /// saves them with UpdateRaw. The fields are assigned before the save. If the save fails,
        /// they keep the new values in memory while an owned transaction is rolled back.
        /// </summary>
        public bool AggiornaAventiDirittoVoti(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                SqlTransaction myTransazione = theSqlTransaction;
                if (theSqlTransaction == null)
                    myTransazione = SqlServerDriver.GetTransaction();

                try
                {
                    DataTable dtResult = new DataTable();
                    List<SqlParameter> parameters = new List<SqlParameter>();
                    // The procedure is keyed by this meeting's id, so the totals describe the RCON
                    // rows stored for it.
                    parameters.Add(new SqlParameter("@ID_RIUNIONE", ID_RGD));

                    if (!SqlServerDriver.ReadCustomTable("ORG_GETVOTICONVOCATIDELEGHE", parameters, myTransazione, out dtResult, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Exactly one result row is expected. Each cast requires the column's SQL type
                    // to match exactly; int against a decimal column would throw.
                    NUMAVDIR_NMC = (int)dtResult.Rows[0]["AVENTI_DIRITTO"];
                    // Example: the procedure returns AVENTI_DIRITTO 25 as int, and NUMAVDIR_NMC
                    // becomes 25. An empty result makes Rows[0] throw, and the method returns
                    // false.
                    NAVDIRDL_NMC = (int)dtResult.Rows[0]["AVENTI_DIRITTO_DELEGA"];
                    NUMVOTI_NMC = (decimal)dtResult.Rows[0]["VOTI"];
                    NVOTIDL_NMC = (decimal)dtResult.Rows[0]["VOTI_DELEGA"];
                    VOTIMORO_NMC = (decimal)dtResult.Rows[0]["VOTI_MOROSITA"];

                    // Writes the totals directly. The Validate hooks are not run.
                    if (UpdateRaw(myTransazione, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(myTransazione);
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(myTransazione);

                    throw;
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Brings this meeting's RCON rows in line with the COMP members of its COMM, and reports
        /// how many RCON rows were created, updated and deleted. Matching is by contact id. A
        /// member with a matching RCON adds its votes to it, a member without one gets a new RCON,
        /// and an RCON with no member is deleted. All writes share one transaction. On failure the
        /// counts are reset and an owned transaction is rolled back.
        /// </summary>
        public bool CaricaConvocatiDaOrgano(SqlTransaction theSqlTransaction, out int theConvocatiCreati, out int theConvocatiEliminati, out int theConvocatiAggiornati, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theConvocatiCreati = 0;
                theConvocatiAggiornati = 0;
                theConvocatiEliminati = 0;


                // The summoned rows hang off this meeting's id, so the meeting must already be
                // stored.
                if (RequireCreate())
                {
                    theErrorMessage = new ErrorMessage("Per proseguire occorre salvare la Riunione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }


                // Once work has started, the summoned list is frozen. Reloading it would change
                // the base of the quorum already recorded.
                if (DATAINIZ_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Impossibile proseguire perché la Riunione è iniziata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }



                SqlTransaction myTransazione = theSqlTransaction;
                if (theSqlTransaction == null)
                    myTransazione = SqlServerDriver.GetTransaction();

                try
                {
                    RCON rcon = new RCON();
                    DataTable dtRcon = new DataTable();

                    // Existing RCON rows are read in the same transaction that will later update
                    // and delete them.
                    if (!rcon.Read(new BoundEntity.ParentReference(this, "IDRIUN___UID"), dtRcon, myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);


                    // convocati maps the lower-case contact id to its RCON, kept sorted by key for
                    // the deletion pass. voti and votiMorosi keep the stored totals under the same
                    // keys.
                    SortedList convocati = new SortedList();
                    Hashtable voti = new Hashtable();
                    Hashtable votiMorosi = new Hashtable();

                    foreach (DataRow dr in dtRcon.Rows)
                    {
                        rcon = new RCON();
                        rcon.LoadFromDataRow(dr);
                        // The contact id, lower-cased, is the key. Two summoned rows for the same
                        // contact make Add throw, and the whole load is rolled back.
                        convocati.Add(rcon.IDCONT_UID.ToLower(), rcon);
                        voti.Add(rcon.IDCONT_UID.ToLower(), rcon.VOTI_NMC);
                        votiMorosi.Add(rcon.IDCONT_UID.ToLower(), rcon.VOTIMORO_NMC);
                        // Votes are zeroed here and rebuilt below from the committee members. The
                        // old values are kept in the two hashtables so that only rows whose totals
                        // actually change get written. Example: old 10 votes, members adding 4 + 6
                        // gives 10 again, so no update.
                        rcon.VOTI_NMC = 0;
                        rcon.VOTIMORO_NMC = 0;
                    }


                    // The COMP rows of the owning COMM are found through their IDCOMMIS_UID
                    // column.
                    COMM newCOMM = new COMM();
                    newCOMM.ID_RGD = IDCOMM_UID;
                    if (!newCOMM.Read(myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    COMP comp = new COMP();
                    DataTable dtComp = new DataTable();

                    if (!comp.Read(new BoundEntity.ParentReference(newCOMM, "IDCOMMIS_UID"), dtComp, myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // The progress total covers both passes: one step per member plus one per
                    // existing RCON. Example: 8 members and 5 RCON rows give 13 steps.
                    if (ProgressManager != null)
                        ProgressManager.StartProgress("Aggiornamento partecipanti", dtComp.Rows.Count + convocati.Count);

                    try
                    {
                        foreach (DataRow dr in dtComp.Rows)
                        {
                            comp = new COMP();
                            comp.LoadFromDataRow(dr);

                            // The lower-case key lets the match ignore letter case between member
                            // and summoned contact ids.
                            if (convocati.ContainsKey(comp.IDCONPER_UID.ToLower()))
                            {
                                // aggiorno
                                RCON oldconvocato = (RCON)convocati[comp.IDCONPER_UID.ToLower()];
                                oldconvocato.VOTI_NMC += comp.VOTI_NMC;
                                // Votes count as delinquent only when the member is flagged for
                                // it. Otherwise only the total grows.
                                oldconvocato.VOTIMORO_NMC += comp.MOROVOTI_SNG ? comp.VOTI_NMC : 0;

                                if (oldconvocato.VOTI_NMC != (decimal)voti[comp.IDCONPER_UID.ToLower()]
                                    || oldconvocato.VOTIMORO_NMC != (decimal)votiMorosi[comp.IDCONPER_UID.ToLower()])
                                {
                                    // The update runs in the shared transaction, so one failing
                                    // RCON aborts the whole load.
                                    if (oldconvocato.Update(myTransazione, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                        throw new ErrorMessageException(theErrorMessage);

                                    theConvocatiAggiornati++;
                                }
                            }
                            else
                            {
                                // creo
                                RCON newRcon = new RCON();
                                newRcon.ID_RGD = null;
                                newRcon.VOTI_NMC = comp.VOTI_NMC;
                                newRcon.VOTIMORO_NMC = comp.MOROVOTI_SNG ? comp.VOTI_NMC : 0;
                                newRcon.IDCONT_UID = comp.IDCONPER_UID;
                                newRcon.IDRIUN_UID = this.ID_RGD;

                                if (newRcon.Create(myTransazione, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                    throw new ErrorMessageException(theErrorMessage);

                                theConvocatiCreati++;
                            }

                            // If the user stops the progress, the remaining members are skipped,
                            // but everything done so far is still committed below.
                            if (ProgressManager != null)
                                if (!ProgressManager.ProgressAndContinue())
                                    break;
                        }

                        // A second pass deletes the summoned people who no longer appear among the
                        // committee members.
                        for (int i = 0; i < convocati.Count; i++)
                        {
                            // elimino
                            RCON oldconvocato = (RCON)convocati.GetByIndex(i);
                            // The member table is searched with a DataTable filter on the RCON's
                            // contact id, and any match keeps the RCON. Deleting while walking by
                            // index does not shift the SortedList, because only the database row
                            // is removed.
                            if (dtComp.Select("IDCONPER_UID = '" + oldconvocato.IDCONT_UID + "'").Length == 0)
                            {
                                if (!oldconvocato.Delete(myTransazione, null, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                theConvocatiEliminati++;
                            }

                            // Stopping here leaves the remaining stale summoned rows in place. The
                            // changes made so far are still committed.
                            if (ProgressManager != null)
                                if (!ProgressManager.ProgressAndContinue())
                                    break;
                        }
                    }
                    catch (Exception theException)
                    {
                        // The exception is rethrown so that the finally block ends the progress
                        // display before the outer handler rolls back.
                        throw theException;
                    }
                    finally
                    {
                        if (ProgressManager != null)
                            ProgressManager.EndProgress();
                    }

                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(myTransazione);
                }
                catch (Exception theException)
                {
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(myTransazione);

                    throw theException;
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                // The counts go back to zero on failure, even though some writes may already sit
                // in a caller's transaction.
                theConvocatiCreati = 0;
                theConvocatiAggiornati = 0;
                theConvocatiEliminati = 0;
                return false;
            }
        }

        /// <summary>
        /// Opens the meeting. If Verifica finds the quorum met, it stores the server time as
        /// DATAINIZ_DTC and the four opening totals, then builds and saves the opening minutes.
        /// myTransazione is never null below, so Verifica and CompilaVerbaleApertura run inside it
        /// and leave commit or rollback to this method. With an owned transaction, a failed minutes
        /// build therefore also rolls back the start date.
        /// </summary>
        public bool ApriLavori(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;


                // Both early checks return before any transaction is opened.
                if (RequireCreate())
                {
                    theErrorMessage = new ErrorMessage("Impossibile aprire i lavori. Riunione non salvata.");
                    return false;
                }


                if (DATAINIZ_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Impossibile aprire i lavori. E' già presente una Data di Inizio della Riunione.");
                    return false;
                }



                SqlTransaction myTransazione = theSqlTransaction;
                if (theSqlTransaction == null)
                    myTransazione = SqlServerDriver.GetTransaction();

                try
                {
                    bool risultato = false;

                    DateTime? dataVerifica = null;
                    decimal avdir = 0;
                    decimal avirdl = 0;
                    decimal voti = 0;
                    decimal vdl = 0;


                    // A false from Verifica throws here and rolls back an owned transaction, and
                    // its message is the one returned. Causes include missing RCON rows, a proxy
                    // anomaly or no useful presence.
                    if (!Verifica(myTransazione, out risultato, out dataVerifica, out avdir, out avirdl, out voti, out vdl, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);


                    // If quorum is not met, nothing changes and true is still returned. The caller
                    // must check the start date to tell the two outcomes apart.
                    if (risultato)
                    {
                        // The start date and the opening counts are stored first. The opening text
                        // reads these fields, so they must be set before it is built.
                        DATAINIZ_DTC = dataVerifica;
                        APPRAVDR_NMC = avdir;
                        APAVDRDL_NMC = avirdl;
                        APPRVOTI_NMC = voti;
                        APVOTIDL_NMC = vdl;

                        if (Update(myTransazione, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);

                        string testoApertura = "";
                        if (!CompilaVerbaleApertura(myTransazione, out testoApertura, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        VERBREAD_TXX = testoApertura;

                        // A second update stores the minutes text, which was built after the first
                        // update.
                        if (Update(myTransazione, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(myTransazione);
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(myTransazione);

                    throw;
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Builds a text report about presences at the current server time; the method itself
        /// writes no field of this meeting. Each RCON counts as present if
        /// ORG_FINDCONVOCATOPRESENTEAPERTURA returns one row for it. Otherwise it counts only
        /// through its proxies. Unlike VerificaValiditaDeleghe, the warning is never null on
        /// success, so callers cannot read null as meaning no problem.
        /// </summary>
        public bool VerificaPresenze(SqlTransaction theSqlTransaction, out string theWarningMessage, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theWarningMessage = "";



                SqlTransaction myTransazione = theSqlTransaction;
                if (theSqlTransaction == null)
                    myTransazione = SqlServerDriver.GetTransaction();

                try
                {
                    RCON rcon = new RCON();
                    DataTable dtRcon = new DataTable();

                    if (!rcon.Read(new BoundEntity.ParentReference(this, "IDRIUN___UID"), dtRcon, myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    RDEL rdel = new RDEL();
                    DataTable dtRdel = new DataTable();

                    // The RDEL rows of the meeting are used only to know whether any proxy exists,
                    // which selects the wording of the final sentence.
                    if (!rdel.Read(new BoundEntity.ParentReference(this, "IDRIUN___UID"), dtRdel, myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);



                    if (dtRcon.Rows.Count == 0)
                    {
                        theWarningMessage = theWarningMessage + "Attenzione! Prima di verificare le Presenze occorre riempire la lista dei Convocati.";
                    }
                    else
                    {
                        // prendo la data del server
                        DateTime? serverDate = null;
                        // Presence is judged against the database server's clock, not the client's
                        // clock.
                        if (!SqlServerDriver.GetServerDate(out serverDate, myTransazione, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);


                        int totaleConvocatiPresentiOrganoApertura = 0;
                        int totaleConvocatiDelegatiPresentiOrganoApertura = 0;
                        bool bPresidente = false;
                        bool bSegretario = false;



                        foreach (DataRow dr in dtRcon.Rows)
                        {
                            rcon = new RCON();
                            rcon.LoadFromDataRow(dr);

                            // The flags are only noted. Several chairmen or secretaries raise no
                            // warning here.
                            if (rcon.PRESIDEN_SNG)
                                bPresidente = true;

                            if (rcon.SEGRETAR_SNG)
                                bSegretario = true;


                            // presenze
                            DataTable dtResult = new DataTable();
                            List<SqlParameter> parameters = new List<SqlParameter>();
                            parameters.Add(new SqlParameter("@ID_CONVOCATO", rcon.ID_RGD));
                            // The same server date is passed to every lookup, so all RCON rows are
                            // judged at one instant.
                            parameters.Add(new SqlParameter("@DATA_RIFERIMENTO", serverDate));

                            if (!SqlServerDriver.ReadCustomTable("ORG_FINDCONVOCATOPRESENTEAPERTURA", parameters, myTransazione, out dtResult, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            bool isPresente = false;
                            // A person counts as present at opening only when the lookup returns
                            // exactly one row.
                            if (dtResult.Rows.Count == 1)
                                isPresente = true;

                            if (isPresente)
                            {
                                totaleConvocatiPresentiOrganoApertura++;
                            }
                            else
                            {
                                // deleghe
                                DataTable dtList = new DataTable();
                                List<SqlParameter> deleghe = new List<SqlParameter>();
                                deleghe.Add(new SqlParameter("@ID_CONVOCATO", rcon.ID_RGD));
                                // Each returned row is loaded as an RDEL whose IDRCONDT_UID names
                                // another RCON, and that RCON's own presence is then checked.
                                if (!SqlServerDriver.ReadCustomTable("ORG_FINDCONVOCATODELEGANTE", deleghe, myTransazione, out dtList, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                // Without being present, a person counts only through their
                                // proxies, and only when they have at least one proxy and every
                                // proxy holder is present at the server date.
                                if (dtList.Rows.Count > 0)
                                {
                                    bool allDelegheOk = true;

                                    foreach (DataRow drdel in dtList.Rows)
                                    {
                                        RDEL del = new RDEL();
                                        del.LoadFromDataRow(drdel);
                                        RCON delegato = new RCON();
                                        delegato.ID_RGD = del.IDRCONDT_UID;
                                        if (!delegato.Read(myTransazione, out theErrorMessage))
                                            throw new ErrorMessageException(theErrorMessage);

                                        DataTable dtResultDelegato = new DataTable();
                                        List<SqlParameter> deldelegato = new List<SqlParameter>();
                                        deldelegato.Add(new SqlParameter("@ID_CONVOCATO", delegato.ID_RGD));
                                        deldelegato.Add(new SqlParameter("@DATA_RIFERIMENTO", serverDate));

                                        if (!SqlServerDriver.ReadCustomTable("ORG_FINDCONVOCATOPRESENTEAPERTURA", deldelegato, myTransazione, out dtResultDelegato, out theErrorMessage))
                                            throw new ErrorMessageException(theErrorMessage);

                                        // One absent proxy holder is enough to leave this RCON
                                        // uncounted. The loop still goes on through the remaining
                                        // rows.
                                        if (dtResultDelegato.Rows.Count==0)
                                        {
                                            allDelegheOk = false;
                                        }                                        
                                    }

                                    // A person covered by proxies is counted both among the
                                    // present and among those present by proxy.
                                    if(allDelegheOk)
                                    {
                                        totaleConvocatiPresentiOrganoApertura++;
                                        totaleConvocatiDelegatiPresentiOrganoApertura++;
                                    }
                                }
                            }
                        }

                        if (bPresidente==false)
                        {
                            theWarningMessage = theWarningMessage + "La lista dei Convocati non presenta un Presidente." + Environment.NewLine;
                        }
                            
                        if (bSegretario==false)
                        {
                            theWarningMessage = theWarningMessage + "La lista dei Convocati non presenta un Segretario." + Environment.NewLine;
                        }

                        // When everyone is counted present, the warning reports a coherent list,
                        // even if chairman or secretary warnings were added before.
                        if (dtRcon.Rows.Count == totaleConvocatiPresentiOrganoApertura)
                        {
                            theWarningMessage = theWarningMessage + "La lista dei Convocati e delle Deleghe risulta coerente con le Presenze.";
                        }
                        else
                        {
                            // When there are no proxies at all, the message leaves out the "of
                            // whom by proxy" part.
                            if (dtRdel.Rows.Count == 0)
                            {
                                // Example without any RDEL row: 5 summoned and 3 present give the
                                // sentence with 5 and 3, and 0 present gives the sentence saying
                                // nobody is present.
                                if (totaleConvocatiPresentiOrganoApertura == 0)
                                {
                                    theWarningMessage = theWarningMessage + "Attenzione! Su un totale di n. " + dtRcon.Rows.Count.ToString() + " Convocati non risulta nessun presente";
                                }
                                else
                                {
                                    theWarningMessage = theWarningMessage + "Attenzione! Su un totale di n. " + dtRcon.Rows.Count.ToString() + " Convocati ne risultano presenti n. " + totaleConvocatiPresentiOrganoApertura.ToString();
                                }
                            }
                            else
                            {
                                if (totaleConvocatiPresentiOrganoApertura == 0 && totaleConvocatiDelegatiPresentiOrganoApertura == 0)
                                {
                                    theWarningMessage = theWarningMessage + "Attenzione! Su un totale di n. " + dtRcon.Rows.Count.ToString() + " Convocati non risulta nessun presente";
                                }
                                else
                                {
                                    // Example with RDEL rows: 5 summoned, 3 present in person and
                                    // 1 present through proxies give 4 present, of whom 1 by
                                    // proxy. If all 4 present came through proxies, the sentence
                                    // saying only 4 proxy-givers are present is used.
                                    if (dtRcon.Rows.Count > totaleConvocatiPresentiOrganoApertura)
                                    {
                                        // When everyone present came through proxies, the text
                                        // says that only proxy-givers are present.
                                        if (totaleConvocatiPresentiOrganoApertura > totaleConvocatiDelegatiPresentiOrganoApertura)
                                        {
                                            theWarningMessage = theWarningMessage + "Attenzione! Su un totale di n. " + dtRcon.Rows.Count.ToString() + " Convocati ne risultano presenti n. " + totaleConvocatiPresentiOrganoApertura.ToString() + " di cui n. " + totaleConvocatiDelegatiPresentiOrganoApertura.ToString() + " deleganti.";
                                        }
                                        else
                                        {
                                            theWarningMessage = theWarningMessage + "Attenzione! Su un totale di n. " + dtRcon.Rows.Count.ToString() + " Convocati risultano presenti esclusivamente n. " + totaleConvocatiDelegatiPresentiOrganoApertura.ToString() + " deleganti.";
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(myTransazione);
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(myTransazione);

                    throw;
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theWarningMessage = null;
                return false;
            }
        }

        /// <summary>
        /// Decides whether the meeting may open. Proxies must be consistent, RCON rows must exist,
        /// the summed presence values must be positive, and the chosen RCVZ must accept the two
        /// percentages. A broken precondition returns false with a LogicalViolation. Otherwise it
        /// returns true, and theRisultato gives the outcome. ApriLavori calls it and stores its
        /// outputs.
        /// </summary>
        public bool Verifica(SqlTransaction theSqlTransaction, out bool theRisultato, out DateTime? theDataRifVerifica, out decimal theAventiDiritto, out decimal theAventiDirittoDiCuiDelega, out decimal theTotaleVoti, out decimal theTotaleVotiDiCuiDelega, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theRisultato = false;
                theDataRifVerifica = null;
                theAventiDiritto = 0;
                theAventiDirittoDiCuiDelega = 0;
                theTotaleVoti = 0;
                theTotaleVotiDiCuiDelega = 0;


                if (RequireCreate())
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile aprire i lavori della Riunione perché la Riunione non è stata salvata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }


                // A chosen RCVZ is needed because its rule judges the percentages at the end.
                if (IDRCVZ_UID == null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile aprire i lavori della Riunione perché non è stata selezionata una Convocazione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }



                SqlTransaction myTransazione = theSqlTransaction;
                if (theSqlTransaction == null)
                    myTransazione = SqlServerDriver.GetTransaction();


                try
                {
                    string warningMessage = null;
                    // Runs inside the same transaction. Any warning text, even for a single
                    // anomaly, blocks opening below.
                    if (!VerificaValiditaDeleghe(myTransazione, out warningMessage, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Any proxy anomaly blocks opening. The warning text becomes the error
                    // message.
                    if (warningMessage != null)
                    {
                        if (theSqlTransaction == null)
                            SqlServerDriver.RollbackTransaction(myTransazione);

                        theErrorMessage = new ErrorMessage(warningMessage, ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }



                    RCON rcon = new RCON();
                    DataTable dtRcon = new DataTable();
                    if (!rcon.Read(new BoundEntity.ParentReference(this, "IDRIUN___UID"), dtRcon, myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // With no RCON rows the head-count base would be zero, so opening is refused
                    // before any division.
                    if (dtRcon.Rows.Count == 0)
                    {
                        if (theSqlTransaction == null)
                            SqlServerDriver.RollbackTransaction(myTransazione);

                        theErrorMessage = new ErrorMessage("Attenzione! Per aprire i lavori della Riunione riempire prima la lista dei Convocati alla Riunione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }

                    // The server time read here is the reference for every presence lookup and, on
                    // success, becomes theDataRifVerifica.
                    DateTime? dtServer = null;
                    if (!SqlServerDriver.GetServerDate(out dtServer, myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);



                    // The head-count base is the number of summoned rows, not a sum of votes.
                    decimal avdir = dtRcon.Rows.Count;
                    decimal avdirsdl = 0;
                    decimal voti = 0;
                    decimal votisdl = 0;
                    decimal totalevotiperpresenza = 0;
                    decimal totalevotiperpresenzasdl = 0;


                    foreach (DataRow dr in dtRcon.Rows)
                    {
                        rcon = new RCON();
                        rcon.LoadFromDataRow(dr);
                        // voti adds up the votes assigned to every RCON, present or not, and is
                        // the denominator of the vote percentage. If every RCON has zero votes
                        // while the presence sums are positive, that division throws and the outer
                        // catch returns false.
                        voti += rcon.VOTI_NMC;

                        decimal totalevotiperpresenza_tmp = 0;
                        decimal totalevotiperpresenzasdl_tmp = 0;
                        decimal voti_tmp = 0;
                        decimal votisdl_tmp = 0;
                        // GetValoriPresenzaConvocato returns four values for one RCON at the
                        // server date, and each is summed over all RCON rows. Example: three RCON
                        // rows whose first values are 1, 1 and 0 give totalevotiperpresenza 2.
                        if (!rcon.GetValoriPresenzaConvocato(myTransazione, dtServer, out totalevotiperpresenza_tmp, out totalevotiperpresenzasdl_tmp, out voti_tmp, out votisdl_tmp, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        totalevotiperpresenza += totalevotiperpresenza_tmp;
                        totalevotiperpresenzasdl += totalevotiperpresenzasdl_tmp;
                        avdirsdl += voti_tmp;
                        votisdl += votisdl_tmp;
                    }

                    // Opening is refused when either presence sum is zero, so no meeting opens
                    // with nobody usefully present.
                    if (totalevotiperpresenza == 0 || avdirsdl == 0)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile aprire i lavori della Riunione perché i Convocati alla Riunione non hanno presenze utili.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }

                    // Quorum by heads, as a percentage of everyone summoned. avdir is the number
                    // of summoned rows, and the check above guarantees it is at least 1. Example:
                    // 40 useful presences out of 50 summoned gives 40 * 100 / 50 = 80.
                    decimal avirdlpercent = totalevotiperpresenza * 100 / avdir;
                    // Quorum by votes, as a percentage of the votes assigned to all summoned
                    // people. Example: 600 present votes out of 1000 gives 600 * 100 / 1000 = 60.
                    decimal vdlpercent = avdirsdl * 100 / voti;



                    RCVZ myRcvz = new RCVZ();
                    myRcvz.ID_RGD = IDRCVZ_UID;
                    if (!myRcvz.Read(myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // The convocation rule alone decides whether both percentages reach its
                    // thresholds. The out flag is taken exactly as it comes back.
                    myRcvz.VerificaValiditaConvocazione(avirdlpercent, vdlpercent, out theRisultato);
                    if (theRisultato)
                    {
                        theDataRifVerifica = dtServer;
                        // The out values are filled only when the rule is met. Note the crossing:
                        // head-count presences go to theAventiDiritto, and the presence sum
                        // gathered in avdirsdl goes to theTotaleVoti. ApriLavori stores them in
                        // that same order.
                        theAventiDiritto = totalevotiperpresenza;
                        theAventiDirittoDiCuiDelega = totalevotiperpresenzasdl;
                        theTotaleVoti = avdirsdl;
                        theTotaleVotiDiCuiDelega = votisdl;
                    }

                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(myTransazione);
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(myTransazione);

                    throw;
                }

                return true;
            }
            catch (Exception theException)
            {

                theErrorMessage = new ErrorMessage(theException);
                theRisultato = false;
                theDataRifVerifica = null;
                theAventiDiritto = 0;
                theAventiDirittoDiCuiDelega = 0;
                theTotaleVoti = 0;
                theTotaleVotiDiCuiDelega = 0;
                return false;
            }
        }

        /// <summary>
        /// Looks for a PODG row of this meeting with a null DTFINDIS_DTC. If it finds one, it
        /// returns a single fixed warning and stops at that first row. No PODG rows, or all of them
        /// closed, give a null warning. It returns true in both cases. TerminaRiunione does not
        /// call it, so a caller who wants the warning runs it before closing.
        /// </summary>
        public bool VerificaTermineRiunione(SqlTransaction theSqlTransaction, out string theWarningMessage, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theWarningMessage = null;

                SqlTransaction myTransazione = theSqlTransaction;
                if (theSqlTransaction == null)
                    myTransazione = SqlServerDriver.GetTransaction();

                try
                {
                    PODG myPodg = new PODG();
                    DataTable dtPodg = new DataTable();

                    if (!myPodg.Read(new BoundEntity.ParentReference(this, "IDRIUN___UID"), dtPodg, myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (DataRow dr in dtPodg.Rows)
                    {
                        PODG newPodg = new PODG();
                        newPodg.LoadFromDataRow(dr);
                        if (newPodg.DTFINDIS_DTC == null)
                        {
                            theWarningMessage = "Attenzione! Almeno per un Punto dell'Ordine del Giorno non è stata chiusa la Discussione.";
                            break;
                        }
                    }


                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(myTransazione);
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(myTransazione);

                    throw;
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theWarningMessage = null;
                return false;
            }
        }

        /// <summary>
        /// Closes the meeting. It takes the server time as DATAFINE_DTC and saves it, builds the
        /// closing text with CompilaVerbaleChiusura, appends that text to VERBREAD_TXX and saves
        /// again, all in one transaction. The two early checks use the in-memory fields, so this
        /// instance is judged by its own values rather than by a fresh read.
        /// </summary>
        public bool TerminaRiunione(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (DATAINIZ_DTC == null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile inserire una Data di Fine perché non sono iniziati i lavori della Riunione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                if (DATAFINE_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile inserire una Data di Fine perché è gia terminata la Riunione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }


                SqlTransaction myTransazione = theSqlTransaction;
                if (theSqlTransaction == null)
                    myTransazione = SqlServerDriver.GetTransaction();

                try
                {
                    DateTime? dataServer = null;
                    if (!SqlServerDriver.GetServerDate(out dataServer, myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);


                    // The end time is the server time. It must not come before the start, which
                    // guards against a clock mismatch between when the start was stored and now.
                    if (dataServer < DATAINIZ_DTC)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! ERRORE. Si sta tentando di inserire una Data di Fine precedente alla Data di Inizio lavori della Riunione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }

                    // The end date is stored before the closing text is built, so that text uses
                    // this exact time.
                    DATAFINE_DTC = dataServer;

                    if (Update(myTransazione, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    string testoChiusura = "";
                    // CompilaVerbaleChiusura reads this instance's DATAFINE_DTC, so it prints the
                    // time just stored. With no closing template it returns empty text and the
                    // minutes stay as they were. A null VERBREAD_TXX plus the text gives just the
                    // text, because C# concatenation treats null as empty.
                    if (!CompilaVerbaleChiusura(myTransazione, out testoChiusura, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // The closing text is appended to the minutes already present, so the opening
                    // text is kept.
                    VERBREAD_TXX += testoChiusura;

                    if (Update(myTransazione, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(myTransazione);
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(myTransazione);

                    throw;
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the whole VERBREAD_TXX from the three builders, with each part followed by a
        /// newline, and saves it. Unlike TerminaRiunione, it overwrites instead of appending. It
        /// can run before the meeting ends, in which case the closing time falls back to the server
        /// time. Example: opening A, no agenda and closing C give A, newline, newline, C, newline.
        /// </summary>
        public bool CompilaVerbale(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;


                if (RequireCreate())
                {
                    theErrorMessage = new ErrorMessage("Impossibile compilare il Verbale. Riunione non salvata.");
                    return false;
                }

                // The opening text reads this convocation's appointment, so both are required.
                if (IDRCVZ_UID == null)
                {
                    theErrorMessage = new ErrorMessage("Impossibile compilare il Verbale. Nessuna convocazione selezionata.");
                    return false;
                }


                if (DATAINIZ_DTC == null)
                {
                    theErrorMessage = new ErrorMessage("Impossibile compilare il Verbale. Riunione non iniziata.");
                    return false;
                }


                SqlTransaction myTransazione = theSqlTransaction;
                if (theSqlTransaction == null)
                    myTransazione = SqlServerDriver.GetTransaction();

                try
                {
                    string testoApertura = null;
                    // All three builders share myTransazione, so none of them commits. A failure
                    // in any of them rolls back an owned transaction with nothing saved.
                    if (!CompilaVerbaleApertura(myTransazione, out testoApertura, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    string testoPOdG = null;
                    if (!CompilaVerbalePOdG(myTransazione, out testoPOdG, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    string testoChiusura = null;
                    if (!CompilaVerbaleChiusura(myTransazione, out testoChiusura, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    string tutto = "";
                    tutto = tutto + testoApertura + Environment.NewLine;
                    tutto = tutto + testoPOdG + Environment.NewLine;
                    tutto = tutto + testoChiusura + Environment.NewLine;

                    if (tutto == "")
                    {
                        theErrorMessage = new ErrorMessage("Impossibile compilare il Verbale. Il Verbale non è stato aggiornato perché mancano i testi nella scheda 'Organo' oppure le regole per la compilazione non sono ancora rispettate.");
                        return false;
                    }

                    // The whole read-only minutes are rebuilt from scratch: opening, then agenda,
                    // then closing.
                    VERBREAD_TXX = tutto;

                    // The save runs in the same transaction as the reads that built the text.
                    if (Update(myTransazione, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(myTransazione);
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(myTransazione);

                    throw;
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Turns the COMM opening template VERBAPER_TXX into text. Bracketed placeholders are
        /// replaced with values from this meeting, its RCVZ and APPU, its RCON and CONT rows, and
        /// its PODG rows. It only returns the text, and the callers store it. Each placeholder is
        /// replaced wherever it occurs.
        /// </summary>
        public bool CompilaVerbaleApertura(SqlTransaction theSqlTransaction, out string theTestoApertuta, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theTestoApertuta = null;


                SqlTransaction myTransazione = theSqlTransaction;
                if (theSqlTransaction == null)
                    myTransazione = SqlServerDriver.GetTransaction();

                try
                {
                    //Leggo commissione
                    COMM commissione = new COMM();
                    commissione.ID_RGD = IDCOMM_UID;
                    if (!commissione.Read(myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    #region READ Convocazione
                    RCVZ convocazione = new RCVZ();
                    convocazione.ID_RGD = IDRCVZ_UID;
                    // All rows are read before the template check, so a read failure here ends the
                    // call even when the COMM has no template.
                    if (!convocazione.Read(myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    #endregion

                    //Leggo Appuntamento
                    APPU appuntamento = new APPU();
                    appuntamento.ID_RGD = convocazione.IDAPPU_UID;
                    if (!appuntamento.Read(myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //Leggo Rcon
                    RCON rcon = new RCON();
                    DataTable dtRcon = new DataTable();
                    if (!rcon.Read(new BoundEntity.ParentReference(this, "IDRIUN___UID"), dtRcon, myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //Leggo Podg
                    PODG podg = new PODG();
                    DataTable dtPodg = new DataTable();
                    if (!podg.Read(new BoundEntity.ParentReference(this, "IDRIUN___UID"), dtPodg, myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // With no opening template set, the text is empty and still counts as success.
                    if (commissione.VERBAPER_TXX == null)
                    {
                        theTestoApertuta = "";
                        return true;
                    }
                    else
                    {

                        theTestoApertuta = commissione.VERBAPER_TXX;

                        string presidente = "";
                        string segretario = "";
                        foreach (DataRow dr in dtRcon.Rows)
                        {
                            rcon = new RCON();
                            rcon.LoadFromDataRow(dr);

                            // Each RCON's CONT row is read to build the "surname name" string for
                            // the chairman and secretary placeholders. Both strings stay empty
                            // when no row carries the flag.
                            CONT cont = new CONT();
                            cont.ID_RGD = rcon.IDCONT_UID;
                            if (!cont.Read(myTransazione, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            // If several rows carry the flag, the last one read is used.
                            if (rcon.PRESIDEN_SNG)
                                presidente = cont.PERSCOGN_COG + " " + cont.PERSNOME_NOM;

                            if (rcon.SEGRETAR_SNG)
                                segretario = cont.PERSCOGN_COG + " " + cont.PERSNOME_NOM;
                        }

                        DateTime? serverDate = null;

                        if (!SqlServerDriver.GetServerDate(out serverDate, myTransazione, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        DateTime? dataFinale = null;
                        // The stored start time wins. The server time is used only before opening,
                        // when the text is built during verification.
                        if (DATAINIZ_DTC != null)
                        {
                            dataFinale = DATAINIZ_DTC;
                        }
                        else
                        {
                            dataFinale = serverDate;    // data e ora this->Verifica
                        }

                        // Day and month are not zero-padded, while hour and minute below are.
                        // Example: day 7 of month 3 gives "7" and "marzo".
                        string giorno = dataFinale.Value.Day.ToString();
                        string mese = "";
                        for (int i = 1; i < 13; i++)
                        {
                            switch (dataFinale.Value.Month)
                            {
                                case 1: mese = "gennaio"; break;
                                case 2: mese = "febbraio"; break;
                                case 3: mese = "marzo"; break;
                                case 4: mese = "aprile"; break;
                                case 5: mese = "maggio"; break;
                                case 6: mese = "giugno"; break;
                                case 7: mese = "luglio"; break;
                                case 8: mese = "agosto"; break;
                                case 9: mese = "settembre"; break;
                                case 10: mese = "ottobre"; break;
                                case 11: mese = "novembre"; break;
                                case 12: mese = "dicembre"; break;
                            }
                        }
                        string anno = dataFinale.Value.Year.ToString();
                        string ora = dataFinale.Value.Hour.ToString();
                        // Pads to two digits. Example: 9:05 gives "09:05".
                        if (ora.Length == 1)
                            ora = "0" + ora;
                        string minuti = dataFinale.Value.Minute.ToString();
                        if (minuti.Length == 1)
                            minuti = "0" + minuti;

                        string odg = "";
                        int i2 = 0;
                        // Agenda points are listed in ascending number order, one per line, with
                        // no newline after the last.
                        foreach (DataRow dr in dtPodg.Select("", "NUMERO___ING ASC"))
                        {
                            podg = new PODG();
                            podg.LoadFromDataRow(dr);

                            // Example: PODG rows numbered 2 and 1, with subjects B and A, give "1
                            // A", a newline, then "2 B".
                            long numero = podg.NUMERO_ING;
                            i2++;
                            odg = odg + numero.ToString() + " " + podg.OGGETTO_TXC;
                            if (i2 < dtPodg.Rows.Count)
                            {
                                odg = odg + Environment.NewLine;
                            }
                        }
                        // Both values are printed with decimal.ToString in the current culture, so
                        // they keep whatever decimal places the value carries.
                        string avDir = APPRAVDR_NMC.ToString();
                        string copr = NUMAVDIR_NMC.ToString();




                        if (theTestoApertuta.Contains("[RIUN_ORD_STR]"))
                        {
                            // Example: a template "Riunione [RIUN_ORD_STR]" becomes "Riunione
                            // ordinaria" when STRAORD_SNG is false.
                            if (STRAORD_SNG)
                            {
                                theTestoApertuta = theTestoApertuta.Replace("[RIUN_ORD_STR]", "straordinaria");
                            }
                            else
                            {
                                theTestoApertuta = theTestoApertuta.Replace("[RIUN_ORD_STR]", "ordinaria");
                            }
                        }
                        // [RIUN_DATA] uses the APPU start, while day, month, year and time use
                        // dataFinale. A null APPU start makes .Value throw, and the call fails.
                        if (theTestoApertuta.Contains("[RIUN_DATA]"))
                            theTestoApertuta = theTestoApertuta.Replace("[RIUN_DATA]", appuntamento.DATAINIZ_DTC.Value.ToShortDateString());
                        if (theTestoApertuta.Contains("[RIUN_ANNO]"))
                            theTestoApertuta = theTestoApertuta.Replace("[RIUN_ANNO]", anno);
                        if (theTestoApertuta.Contains("[RIUN_MESE]"))
                            theTestoApertuta = theTestoApertuta.Replace("[RIUN_MESE]", mese);
                        if (theTestoApertuta.Contains("[RIUN_GIOR]"))
                            theTestoApertuta = theTestoApertuta.Replace("[RIUN_GIOR]", giorno);
                        if (theTestoApertuta.Contains("[RIUN_ORA]"))
                            theTestoApertuta = theTestoApertuta.Replace("[RIUN_ORA]", ora + ":" + minuti);
                        // With no city set, the placeholder is left in the text unchanged.
                        if (theTestoApertuta.Contains("[RIUN_CITTA]"))
                            if (appuntamento.CITTA_CIT != null)
                                theTestoApertuta = theTestoApertuta.Replace("[RIUN_CITTA]", appuntamento.CITTA_CIT);
                        // Unlike [RIUN_CITTA], a null title still replaces [RIUN_NOME], because
                        // string.Replace with a null new value removes the placeholder.
                        if (theTestoApertuta.Contains("[RIUN_NOME]"))
                            theTestoApertuta = theTestoApertuta.Replace("[RIUN_NOME]", appuntamento.TITOLO_TXG);
                        if (theTestoApertuta.Contains("[RIUN_PRES]"))
                            theTestoApertuta = theTestoApertuta.Replace("[RIUN_PRES]", presidente);
                        if (theTestoApertuta.Contains("[RIUN_SEGR]"))
                            theTestoApertuta = theTestoApertuta.Replace("[RIUN_SEGR]", segretario);
                        if (theTestoApertuta.Contains("[RIUN_PODG]"))
                            theTestoApertuta = theTestoApertuta.Replace("[RIUN_PODG]", odg);
                        // [RIUN_CPRE] is replaced by the count present at opening; [RIUN_CONV] by
                        // the number entitled.
                        if (theTestoApertuta.Contains("[RIUN_CPRE]"))
                            theTestoApertuta = theTestoApertuta.Replace("[RIUN_CPRE]", avDir);
                        if (theTestoApertuta.Contains("[RIUN_CONV]"))
                            theTestoApertuta = theTestoApertuta.Replace("[RIUN_CONV]", copr);
                    }


                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(myTransazione);
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(myTransazione);

                    throw;
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theTestoApertuta = null;
                return false;
            }
        }

        /// <summary>
        /// Fills the COMM closing template VERBCHIU_TXX. Only [RIUN_ORA], [RIUN_PRES] and
        /// [RIUN_SEGR] are replaced here. The time is DATAFINE_DTC when set, and otherwise the
        /// current server time. Example: an end at 18:07 gives "18:07", and one at 7:30 gives
        /// "07:30".
        /// </summary>
        public bool CompilaVerbaleChiusura(SqlTransaction theSqlTransaction, out string theTestoChiusura, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theTestoChiusura = null;


                SqlTransaction myTransazione = theSqlTransaction;
                if (theSqlTransaction == null)
                    myTransazione = SqlServerDriver.GetTransaction();

                try
                {
                    COMM commissione = new COMM();
                    commissione.ID_RGD = IDCOMM_UID;
                    if (!commissione.Read(myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    RCON rcon = new RCON();
                    DataTable dtRcon = new DataTable();
                    // RCON rows are read before the template check, as in the opening builder.
                    if (!rcon.Read(new BoundEntity.ParentReference(this, "IDRIUN___UID"), dtRcon, myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // With no closing template, the closing text is empty.
                    if (commissione.VERBCHIU_TXX == null)
                    {
                        theTestoChiusura = "";
                        return true;
                    }
                    else
                    {
                        theTestoChiusura = commissione.VERBCHIU_TXX;

                        DateTime? serverDate = null;

                        if (!SqlServerDriver.GetServerDate(out serverDate, myTransazione, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        DateTime? dataFinale = null;
                        if (DATAFINE_DTC != null)
                        {
                            dataFinale = DATAFINE_DTC;
                        }
                        else
                        {
                            dataFinale = serverDate;
                        }

                        string ora = dataFinale.Value.Hour.ToString();
                        if (ora.Length == 1)
                            ora = "0" + ora;
                        string minuti = dataFinale.Value.Minute.ToString();
                        if (minuti.Length == 1)
                            minuti = "0" + minuti;

                        string presidente = "";
                        string segretario = "";
                        // Same chairman and secretary lookup as the opening builder. With several
                        // flagged rows, the last one read is used.
                        foreach (DataRow dr in dtRcon.Rows)
                        {
                            rcon = new RCON();
                            rcon.LoadFromDataRow(dr);

                            CONT cont = new CONT();
                            cont.ID_RGD = rcon.IDCONT_UID;
                            if (!cont.Read(myTransazione, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            if (rcon.PRESIDEN_SNG)
                                presidente = cont.PERSCOGN_COG + " " + cont.PERSNOME_NOM;

                            if (rcon.SEGRETAR_SNG)
                                segretario = cont.PERSCOGN_COG + " " + cont.PERSNOME_NOM;
                        }


                        if (theTestoChiusura.Contains("[RIUN_ORA]"))
                            theTestoChiusura = theTestoChiusura.Replace("[RIUN_ORA]", ora + ":" + minuti);
                        if (theTestoChiusura.Contains("[RIUN_PRES]"))
                            theTestoChiusura = theTestoChiusura.Replace("[RIUN_PRES]", presidente);
                        if (theTestoChiusura.Contains("[RIUN_SEGR]"))
                            theTestoChiusura = theTestoChiusura.Replace("[RIUN_SEGR]", segretario);
                    }

                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(myTransazione);
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(myTransazione);

                    throw;
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theTestoChiusura = null;
                return false;
            }
        }

        /// <summary>
        /// Builds the agenda part of the minutes from this meeting's PODG rows in ascending
        /// NUMERO___ING order. Each PODG decides its own validity and produces its own text through
        /// its methods. This method only joins the texts, each followed by a newline. The COMM is
        /// read only to see whether either agenda template is set.
        /// </summary>
        public bool CompilaVerbalePOdG(SqlTransaction theSqlTransaction, out string theTestoPOdG, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theTestoPOdG = null;


                SqlTransaction myTransazione = theSqlTransaction;
                if (theSqlTransaction == null)
                    myTransazione = SqlServerDriver.GetTransaction();

                try
                {
                    COMM commissione = new COMM();
                    commissione.ID_RGD = IDCOMM_UID;
                    if (!commissione.Read(myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    PODG poreper = new PODG();
                    DataTable dtpodg = new DataTable();
                    if (!poreper.Read(new BoundEntity.ParentReference(this, "IDRIUN___UID"), dtpodg, myTransazione, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // With no agenda points, or neither agenda template set, the agenda text is
                    // empty.
                    if (dtpodg.Rows.Count == 0)
                    {
                        theTestoPOdG = "";
                        return true;
                    }

                    if (commissione.VERODGVT_TXX == null && commissione.VERODGNV_TXX == null)
                    {
                        theTestoPOdG = "";
                        return true;
                    }
                    else
                    {

                        string testocomposto = "";
                        foreach (DataRow dr in dtpodg.Select("", "NUMERO___ING ASC"))
                        {
                            poreper = new PODG();
                            poreper.LoadFromDataRow(dr);

                            bool verificaVotiOk = false;
                            // VerificaPOdGVotazioneValida decides, for each point and in the
                            // shared transaction, which text form applies. Example: of three
                            // points, only the second has a valid vote, so the first and third use
                            // the unvoted form.
                            if (!poreper.VerificaPOdGVotazioneValida(myTransazione, out verificaVotiOk, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            string testosingolo = null;

                            // Each point uses the voted or the unvoted form, depending on whether
                            // its vote is valid.
                            if (verificaVotiOk)
                            {
                                if (!poreper.CompilaVerbalePOdGConVotazione(myTransazione, out testosingolo, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                testocomposto = testocomposto + testosingolo + Environment.NewLine;
                            }
                            else
                            {
                                if (!poreper.CompilaVerbalePOdGSenzaVotazione(myTransazione, out testosingolo, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);

                                testocomposto = testocomposto + testosingolo + Environment.NewLine;
                            }
                        }
                        // The joined text ends with a newline after the last point as well.
                        theTestoPOdG = testocomposto;
                    }


                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(myTransazione);
                }
                catch (Exception)
                {
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(myTransazione);

                    throw;
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theTestoPOdG = null;
                return false;
            }
        }


        // Metodi per la stampa del Rapporto Presenze e della Commissione Conta Voti

        /// <summary>
        /// Generazione del documento contanente l'elenco dei partecipanti in RIUN alla data di stampa RIUN
        /// </summary>
        public bool TELNEREXGeneraVerbalePresenze(out ErrorMessage theErrorMessage)
        {
            // Renders the ORG_PRESENZE report to PDF, stores it as a FILE named
            // RAPPORTO_PRESENZE.PDF and links it to this meeting through IDRAPPPR_UID. No
            // transaction is passed to the reads, to the file creation or to the final Update.
            // Header data come from the stored meeting, its COMM and the APPU of the chosen RCVZ.
            // Detail rows and summary come from two stored procedures keyed by this meeting's id.
            try
            {
                #region Definizione dati iniziali
                // dati riunione
                RIUN riun = new RIUN();
                riun.ID_RGD = ID_RGD;
                // The meeting is read again from storage, so the header uses stored data rather
                // than unsaved edits.
                if (!riun.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                COMM comm = new COMM();
                comm.ID_RGD = riun.IDCOMM_UID;
                if (!comm.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // This check uses the in-memory IDRCVZ_UID, while the COMM id comes from the
                // re-read row. The two can differ when this instance has unsaved edits.
                if (IDRCVZ_UID == null)
                    throw new ErrorMessageException(new ErrorMessage("Convocazione non selezionata", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                RCVZ rkvz = new RCVZ();
                rkvz.ID_RGD = IDRCVZ_UID;
                if (!rkvz.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                APPU appu = new APPU();
                appu.ID_RGD = rkvz.IDAPPU_UID;
                if (!appu.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                string titolo = comm.NOME_TXG + Environment.NewLine;
                if (appu.CITTA_CIT != null)
                    titolo = titolo + appu.CITTA_CIT + ", ";
                // The "dd MMMM yyyy" format writes the month name in the current culture. The
                // (DateTime) cast throws when the APPU has no start, which ends the call with
                // false.
                titolo = titolo + ((DateTime)appu.DATAINIZ_DTC).ToString("dd MMMM yyyy") + Environment.NewLine;
                titolo = titolo + rkvz.NUMERO_ING.ToString() + "^ convocazione delle ore " + ((DateTime)appu.DATAINIZ_DTC).ToString("HH:mm");
                #endregion

                // prendo il logo
                byte[] theLogo = null;

                // The logo is optional. A COMM without IDLOGOSR_UID leaves theLogo null, which
                // changes a report parameter and the layout below. Otherwise the FPTR leads to the
                // FILE whose Open returns the bytes.
                if (comm.IDLOGOSR_UID != null)
                {
                    FPTR logo = new FPTR();
                    logo.ID_RGD = comm.IDLOGOSR_UID;
                    if (!logo.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    FILE logoFile = new FILE();
                    logoFile.ID_RGD = logo.IDFILE_UID;
                    if (!logoFile.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    if (!logoFile.Open(out theLogo, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                DataTable dtReportLogo = new DataTable();
                List<SqlParameter> pReportLogo = new List<SqlParameter>();
                pReportLogo.Add(SqlServerDriver.GetTypedParameter("@LOGO", theLogo != null ? theLogo : (object)DBNull.Value));

                // The logo bytes, or NULL, go through a one-column query so they reach the report
                // as an ordinary dataset.
                if (!SqlServerDriver.ReadCustomTable("SELECT CONVERT(varbinary(MAX), @LOGO) AS LOGO", pReportLogo, out dtReportLogo, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                //======= Report 297 OK
                // prendo elenco convocati/deleganti presenti
                DataTable dtReport297 = new DataTable();
                List<SqlParameter> pReport297 = new List<SqlParameter>();
                pReport297.Add(SqlServerDriver.GetTypedParameter("@IDRIUN", ID_RGD));

                // ORG_REPORT_CONVOCATIPRESENTI supplies the detail rows of the report.
                // ORG_REPORT_CONVOCATIRIEPILOGO supplies the single summary row read below.
                if (!SqlServerDriver.ReadCustomTable("ORG_REPORT_CONVOCATIPRESENTI", pReport297, out dtReport297, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // prendo dati di riepilogo
                DataTable dtReport297_Riepilogo = new DataTable();
                List<SqlParameter> pReport297_Riepilogo = new List<SqlParameter>();
                pReport297_Riepilogo.Add(SqlServerDriver.GetTypedParameter("@IDRIUN", ID_RGD));

                if (!SqlServerDriver.ReadCustomTable("ORG_REPORT_CONVOCATIRIEPILOGO", pReport297_Riepilogo, out dtReport297_Riepilogo, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                //==============================

                // stampo
                string ente = null;
                // DMS_ENTE from PARM supplies the value printed as the ENTE header parameter.
                if (!PARM.StaticGetValore("DMS_ENTE", out ente, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                DateTime? dtSrv = null;
                if (!SqlServerDriver.GetServerDate(out dtSrv, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The generation stamp uses the server clock in a fixed dd/MM/yyyy HH:mm:ss
                // pattern.
                string dataGenerazione = "Elaborato il " + ((DateTime)dtSrv).ToString("dd/MM/yyyy HH:mm:ss");
                string report297 = "ORG_PRESENZE";

                // copio su variabili decimali per rendere meno macchinosa l'assegnazione
                int enti = (int)dtReport297_Riepilogo.Rows[0]["ENTI_TOTALI"];
                // Each cast needs the exact column type: int for counts and decimal for votes. A
                // NULL value, or an empty summary that makes Rows[0] throw, ends the call with
                // false.
                int enti_rapps = (int)dtReport297_Riepilogo.Rows[0]["RAPPRESENTANTI_TOTALI"];
                decimal enti_voti = (decimal)dtReport297_Riepilogo.Rows[0]["VOTI_TOTALI"];

                int enti_pr = (int)dtReport297_Riepilogo.Rows[0]["ENTI_PRESENTI"];
                int enti_pr_rapps = (int)dtReport297_Riepilogo.Rows[0]["RAPPRESENTANTI_PRESENTI"];
                decimal enti_pr_voti = (decimal)dtReport297_Riepilogo.Rows[0]["VOTI_PRESENTI"];
                decimal enti_pr_voti_morosi = (decimal)dtReport297_Riepilogo.Rows[0]["VOTI_MOROSI_PRESENTI"];

                // Proxies of both kinds count together with personal presences.
                int enti_dl_prde = (int)dtReport297_Riepilogo.Rows[0]["ENTI_PRESENTI_DELEGA_VISTA"] + (int)dtReport297_Riepilogo.Rows[0]["ENTI_PRESENTI_DELEGA_FORMALE"];
                int enti_dl_prde_rapps = (int)dtReport297_Riepilogo.Rows[0]["RAPPRESENTANTI_PRESENTI_DELEGA_VISTA"] + (int)dtReport297_Riepilogo.Rows[0]["RAPPRESENTANTI_PRESENTI_DELEGA_FORMALE"];
                decimal enti_dl_prde_voti = (decimal)dtReport297_Riepilogo.Rows[0]["VOTI_PRESENTI_DELEGA_VISTA"] + (decimal)dtReport297_Riepilogo.Rows[0]["VOTI_PRESENTI_DELEGA_FORMALE"];
                decimal enti_dl_prde_voti_morosi = (decimal)dtReport297_Riepilogo.Rows[0]["VOTI_MOROSI_PRESENTI_DELEGA_VISTA"] + (decimal)dtReport297_Riepilogo.Rows[0]["VOTI_MOROSI_PRESENTI_DELEGA_FORMALE"];

                // Example: 12 present in person, plus 3 present with one kind of proxy and 2 with
                // the other, give 17 present.
                int enti_pr_ge_dl = enti_pr + enti_dl_prde;
                int enti_pr_rapps_ge_dl = enti_pr_rapps + enti_dl_prde_rapps;
                decimal enti_pr_voti_ge_dl = enti_pr_voti + enti_dl_prde_voti;
                decimal enti_pr_voti_morosi_ge_dl = enti_pr_voti_morosi + enti_dl_prde_voti_morosi;

                // Shares are percentages. Example: 30 present out of 40 gives 30 / 40 * 100 =
                // 75.00%. A total of zero makes the decimal division throw.
                decimal enti_prpt_quota = (decimal)enti_pr_ge_dl / (decimal)enti * 100;
                decimal enti_rappprpt_quota = (decimal)enti_pr_rapps_ge_dl / (decimal)enti_rapps * 100;
                // Vote shares divide decimals directly. Example: 450 present votes out of 600 give
                // 0.75 * 100 = 75. Both vote shares use the total votes as denominator, so the
                // delinquent share is a share of all votes, not of present votes.
                decimal enti_voti_prpt_quota = (enti_pr_voti_ge_dl / enti_voti) * 100;
                decimal enti_voti_prpt_morosi_quota = (enti_pr_voti_morosi_ge_dl / enti_voti) * 100;


                // parametri del report
                List<ReportParameter> parameters = new List<ReportParameter>(12);
                // Parameter names must match those declared in the ORG_PRESENZE definition. Counts
                // are formatted with group separators, and votes and percentages with two
                // decimals. Example: 1234.5 votes print as 1,234.50 under an English culture.
                parameters.Add(new ReportParameter("ENTE", ente));                                                              // nome ente da mostrare come intestazione
                parameters.Add(new ReportParameter("TITOLO", titolo));                                                          // Nome Commissione ecc.
                parameters.Add(new ReportParameter("DATAGENERAZIONE", dataGenerazione));                                        // data generazione
                parameters.Add(new ReportParameter("CODICEREPORT", report297));                                                 // report
                // Without a logo the layout changes, so the report definition is edited below.
                parameters.Add(new ReportParameter("MOSTRALOGO", theLogo != null ? "True" : "False"));                          // se false, la pagina diventa orizzontale
                parameters.Add(new ReportParameter("PRESENTI_RAPPRESENTANTI", enti_pr_rapps_ge_dl.ToString("#,##0")));          //   presenti     
                parameters.Add(new ReportParameter("PRESENTI_RAPPRESENTANTI_DELEGA", enti_dl_prde_rapps.ToString("#,##0")));    //   presenti in delega
                parameters.Add(new ReportParameter("PRESENTI_ENTI", enti_pr_ge_dl.ToString("#,##0")));                          //   presenti     
                parameters.Add(new ReportParameter("PRESENTI_VOTI", (enti_pr_voti_ge_dl).ToString("#,##0.00")));                //   presenti     
                parameters.Add(new ReportParameter("PRESENTI_RAPPRESENTANTI_TOT", enti_rapps.ToString("#,##0")));               //   totali
                parameters.Add(new ReportParameter("PRESENTI_ENTI_TOT", enti.ToString("#,##0")));                               //   totali
                parameters.Add(new ReportParameter("PRESENTI_VOTI_TOT", enti_voti.ToString("#,##0.00")));
                parameters.Add(new ReportParameter("PRESENTI_MOROSI_VOTI", (enti_pr_voti_morosi_ge_dl).ToString("#,##0.00"))); //   morosi
                parameters.Add(new ReportParameter("PRESENTI_RAPPRESENTANTI_QUOTA", enti_rappprpt_quota.ToString("#,##0.00") + "%")); //  quote
                parameters.Add(new ReportParameter("PRESENTI_ENTI_QUOTA", enti_prpt_quota.ToString("#,##0.00") + "%"));
                parameters.Add(new ReportParameter("PRESENTI_VOTI_QUOTA", (enti_voti_prpt_quota).ToString("#,##0.00") + "%"));
                parameters.Add(new ReportParameter("PRESENTI_MOROSI_QUOTA", (enti_voti_prpt_morosi_quota).ToString("#,##0.00") + "%"));

                // dataset del report
                List<ReportDataSource> datasets = new List<ReportDataSource>(2);
                // The logo table feeds PRESENZE_RAPPORTO and the detail rows feed
                // PRESENZE_CONVOCATI. These names must match the datasets in the report
                // definition.
                datasets.Add(new ReportDataSource("PRESENZE_RAPPORTO", dtReportLogo));
                datasets.Add(new ReportDataSource("PRESENZE_CONVOCATI", dtReport297));

                Stream reportStream = null;
                // The definition is fetched by its code ORG_PRESENZE, the same code passed as
                // CODICEREPORT.
                if (!ReportsManager.GetReportStream(report297, out reportStream, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // With no logo, the header and Rectangle2 heights are rewritten in the report
                // definition, so the blank logo area does not take space.
                if (theLogo == null)
                {
                    System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
                    xDoc.Load(reportStream);

                    var nsMgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
                    // The XPath queries need the definition to use this namespace. If a node is
                    // missing, SelectSingleNode returns null and setting InnerText throws, which
                    // fails the call.
                    nsMgr.AddNamespace("RP", "http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition");

                    xDoc.SelectSingleNode("//RP:Page/RP:PageHeader/RP:Height", nsMgr).InnerText = "1.7cm";        // Per la stampa senza logo
                    xDoc.SelectSingleNode("//RP:Rectangle[@Name='Rectangle2']/RP:Height", nsMgr).InnerText = "9.85cm";

                    // The edited definition is saved into a new stream.
                    reportStream = new System.IO.MemoryStream();
                    xDoc.Save(reportStream);
                }

                ReportViewer viewer = null;
                // The definition stream, the parameters and the datasets go into one viewer, which
                // is then rendered.
                if (!ReportsManager.PrepareReportViewer(reportStream, parameters, datasets, ref viewer, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                byte[] bytes = null;
                // The viewer is rendered to PDF bytes, which become the content of the new FILE.
                if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.PDF, viewer, out bytes, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The FILE timestamp uses the local clock, unlike the generation stamp printed in
                // the report, which comes from the server.
                FILE nFILE = new FILE();
                // The PDF is stored as a file. The link below then points the meeting at it, in
                // the field named.
                if (!nFILE.Create(bytes, "RAPPORTO_PRESENZE.PDF", DateTime.Now, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                FPTR fptr = null;
                if (!FPTR.Prepare(null, this, "IDRAPPPR_UID", nFILE.ID_RGD, out fptr, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The link is saved with a plain Update, and any earlier report link in this field
                // is replaced.
                IDRAPPPR_UID = fptr.ID_RGD;
                if (Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (NotAuthorizedException exnt)
            {
                // An authorization failure is passed on as an exception instead of becoming an
                // error message.
                throw exnt;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }

        }

        /// <summary>
        /// Generazione del documento contenente l'elenco dei voti, del presidente, del segretario
        /// </summary>
        public bool TELNEREXGeneraVerbaleCommissione(out ErrorMessage theErrorMessage)
        {
            // Renders ORG_COMMISSIONEVOTI to PDF and links it through IDVERBCO_UID. It follows the
            // same steps as the presence report: header from the stored meeting, COMM and
            // appointment, optional logo, layout change without a logo, FILE plus FPTR, then
            // Update. It adds lists from the COMPONENTI, SCRUTATORI, PRESIDENTI and SEGRETARI
            // procedures, and it reuses the summary procedure of the presence report.
            try
            {
                #region definizione dati iniziali
                // dati riunione
                RIUN riun = new RIUN();
                riun.ID_RGD = ID_RGD;
                // The stored row supplies the COMM id, as in the presence report.
                if (!riun.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                COMM comm = new COMM();
                comm.ID_RGD = riun.IDCOMM_UID;
                if (!comm.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (IDRCVZ_UID == null)
                    throw new ErrorMessageException(new ErrorMessage("Convocazione non selezionata", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                RCVZ rkvz = new RCVZ();
                rkvz.ID_RGD = IDRCVZ_UID;
                if (!rkvz.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                APPU appu = new APPU();
                appu.ID_RGD = rkvz.IDAPPU_UID;
                if (!appu.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                string titolo = comm.NOME_TXG + Environment.NewLine;
                if (appu.CITTA_CIT != null)
                    titolo = titolo + appu.CITTA_CIT + ", ";
                titolo = titolo + ((DateTime)appu.DATAINIZ_DTC).ToString("dd MMMM yyyy") + Environment.NewLine;
                titolo = titolo + rkvz.NUMERO_ING.ToString() + "^ convocazione delle ore " + ((DateTime)appu.DATAINIZ_DTC).ToString("HH:mm");
                #endregion

                // prendo il logo
                byte[] theLogo = null;

                if (comm.IDLOGOSR_UID != null)
                {
                    FPTR logo = new FPTR();
                    logo.ID_RGD = comm.IDLOGOSR_UID;
                    if (!logo.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    FILE logoFile = new FILE();
                    logoFile.ID_RGD = logo.IDFILE_UID;
                    if (!logoFile.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    if (!logoFile.Open(out theLogo, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                DataTable dtReportLogo = new DataTable();
                List<SqlParameter> pReportLogo = new List<SqlParameter>();
                pReportLogo.Add(SqlServerDriver.GetTypedParameter("@LOGO", theLogo != null ? theLogo : (object)DBNull.Value));

                if (!SqlServerDriver.ReadCustomTable("SELECT CONVERT(varbinary(MAX), @LOGO) AS LOGO", pReportLogo, out dtReportLogo, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                // ======= Report 331 ORG_COMMISSIONEVOTI OK
                // prendo dati di componenti la commissione
                DataTable dtReport331_Componenti = new DataTable();
                List<SqlParameter> pReport331_Componenti = new List<SqlParameter>();
                pReport331_Componenti.Add(SqlServerDriver.GetTypedParameter("@IDRIUN", ID_RGD));

                if (!SqlServerDriver.ReadCustomTable("ORG_REPORT_COMMISSIONEVOTI_COMPONENTI", pReport331_Componenti, out dtReport331_Componenti, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // prendo dati di scrutatori
                DataTable dtReport331_Scrutatori = new DataTable();
                List<SqlParameter> pReport331_Scrutatori = new List<SqlParameter>();
                pReport331_Scrutatori.Add(SqlServerDriver.GetTypedParameter("@IDRIUN", ID_RGD));

                if (!SqlServerDriver.ReadCustomTable("ORG_REPORT_COMMISSIONEVOTI_SCRUTATORI", pReport331_Scrutatori, out dtReport331_Scrutatori, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // prendo dati presidente
                DataTable dtReport331_Presidenti = new DataTable();
                List<SqlParameter> pReport331_Presidenti = new List<SqlParameter>();
                pReport331_Presidenti.Add(SqlServerDriver.GetTypedParameter("@IDRIUN", ID_RGD));

                if (!SqlServerDriver.ReadCustomTable("ORG_REPORT_COMMISSIONEVOTI_PRESIDENTI", pReport331_Presidenti, out dtReport331_Presidenti, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // prendo dati segretario
                DataTable dtReport331_Segretari = new DataTable();
                List<SqlParameter> pReport331_Segretari = new List<SqlParameter>();
                pReport331_Segretari.Add(SqlServerDriver.GetTypedParameter("@IDRIUN", ID_RGD));

                if (!SqlServerDriver.ReadCustomTable("ORG_REPORT_COMMISSIONEVOTI_SEGRETARI", pReport331_Segretari, out dtReport331_Segretari, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // prendo dati di riepilogo
                DataTable dtReport331_Riepilogo = new DataTable();
                List<SqlParameter> pReport331_Riepilogo = new List<SqlParameter>();
                pReport331_Riepilogo.Add(SqlServerDriver.GetTypedParameter("@IDRIUN", ID_RGD));

                // Same summary procedure as the presence report. Only the entity counts, present
                // votes and vote share reach this report.
                if (!SqlServerDriver.ReadCustomTable("ORG_REPORT_CONVOCATIRIEPILOGO", pReport331_Riepilogo, out dtReport331_Riepilogo, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // ==================================================


                //=== copio su variabili decimali per rendere meno macchinosa l'assegnazione
                int enti = (int)dtReport331_Riepilogo.Rows[0]["ENTI_TOTALI"];
                int enti_rapps = (int)dtReport331_Riepilogo.Rows[0]["RAPPRESENTANTI_TOTALI"];
                decimal enti_voti = (decimal)dtReport331_Riepilogo.Rows[0]["VOTI_TOTALI"];

                int enti_pr = (int)dtReport331_Riepilogo.Rows[0]["ENTI_PRESENTI"];
                int enti_pr_rapps = (int)dtReport331_Riepilogo.Rows[0]["RAPPRESENTANTI_PRESENTI"];
                decimal enti_pr_voti = (decimal)dtReport331_Riepilogo.Rows[0]["VOTI_PRESENTI"];
                decimal enti_pr_voti_morosi = (decimal)dtReport331_Riepilogo.Rows[0]["VOTI_MOROSI_PRESENTI"];

                int enti_dl_prde = (int)dtReport331_Riepilogo.Rows[0]["ENTI_PRESENTI_DELEGA_VISTA"] + (int)dtReport331_Riepilogo.Rows[0]["ENTI_PRESENTI_DELEGA_FORMALE"];
                int enti_dl_prde_rapps = (int)dtReport331_Riepilogo.Rows[0]["RAPPRESENTANTI_PRESENTI_DELEGA_VISTA"] + (int)dtReport331_Riepilogo.Rows[0]["RAPPRESENTANTI_PRESENTI_DELEGA_FORMALE"];
                decimal enti_dl_prde_voti = (decimal)dtReport331_Riepilogo.Rows[0]["VOTI_PRESENTI_DELEGA_VISTA"] + (decimal)dtReport331_Riepilogo.Rows[0]["VOTI_PRESENTI_DELEGA_FORMALE"];
                decimal enti_dl_prde_voti_morosi = (decimal)dtReport331_Riepilogo.Rows[0]["VOTI_MOROSI_PRESENTI_DELEGA_VISTA"] + (decimal)dtReport331_Riepilogo.Rows[0]["VOTI_MOROSI_PRESENTI_DELEGA_FORMALE"];

                int enti_pr_ge_dl = enti_pr + enti_dl_prde;
                int enti_pr_rapps_ge_dl = enti_pr_rapps + enti_dl_prde_rapps;
                decimal enti_pr_voti_ge_dl = enti_pr_voti + enti_dl_prde_voti;
                decimal enti_pr_voti_morosi_ge_dl = enti_pr_voti_morosi + enti_dl_prde_voti_morosi;

                // Shares are computed as in the presence report. A zero total in the summary row
                // makes the decimal division throw DivideByZeroException.
                decimal enti_prpt_quota = (decimal)enti_pr_ge_dl / (decimal)enti * 100;
                decimal enti_rappprpt_quota = (decimal)enti_pr_rapps_ge_dl / (decimal)enti_rapps * 100;
                decimal enti_voti_prpt_quota = (enti_pr_voti_ge_dl / enti_voti) * 100;
                decimal enti_voti_prpt_morosi_quota = (enti_pr_voti_morosi_ge_dl / enti_voti) * 100;
                // ==========

                //=== estratte informazioni sui presenti
                string presidente = null;

                // The report needs exactly one chairman and one secretary. None or more than one
                // stops generation.
                if (dtReport331_Presidenti.Rows.Count == 0)
                    throw new ErrorMessageException(new ErrorMessage("Presidente non indicato", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                if (dtReport331_Presidenti.Rows.Count > 1)
                    throw new ErrorMessageException(new ErrorMessage("E' stato indicato più di un presidente", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                // Rows[0][0] takes the first column of the single row through ToString, so a NULL
                // value prints as an empty string.
                presidente = dtReport331_Presidenti.Rows[0][0].ToString();


                string segretario = null;

                if (dtReport331_Segretari.Rows.Count == 0)
                    throw new ErrorMessageException(new ErrorMessage("Segretario non indicato", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                if (dtReport331_Segretari.Rows.Count > 1)
                    throw new ErrorMessageException(new ErrorMessage("E' stato indicato più di un segretario", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                segretario = dtReport331_Segretari.Rows[0][0].ToString();
                //==========

                //===== prendo dati per l'intestazione
                string ente = null;
                if (!PARM.StaticGetValore("DMS_ENTE", out ente, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                DateTime? dtSrv = null;
                if (!SqlServerDriver.GetServerDate(out dtSrv, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                string dataGenerazione = "Elaborato il " + ((DateTime)dtSrv).ToString("dd/MM/yyyy HH:mm:ss");
                // The printed time is the time of generation, taken from the server.
                string orario = ((DateTime)dtSrv).ToString("HH:mm");
                //=========

                //===== prepara parametri
                string report331 = "ORG_COMMISSIONEVOTI";

                // parametri del report
                List<ReportParameter> parameters = new List<ReportParameter>(12);
                parameters.Add(new ReportParameter("ENTE", ente));                                                              // nome ente da mostrare come intestazione
                parameters.Add(new ReportParameter("TITOLO", titolo));                                                          // Nome Commissione ecc.
                parameters.Add(new ReportParameter("DATAGENERAZIONE", dataGenerazione));                                        // data generazione
                parameters.Add(new ReportParameter("CODICEREPORT", report331));                                                 // report
                parameters.Add(new ReportParameter("MOSTRALOGO", theLogo != null ? "True" : "False"));                          // se false, la pagina diventa orizzontale
                parameters.Add(new ReportParameter("PRESENTI_ENTI", enti_pr_ge_dl.ToString("#,##0")));                          //   presenti     
                parameters.Add(new ReportParameter("PRESENTI_VOTI", (enti_pr_voti_ge_dl).ToString("#,##0.00")));                //   presenti     
                parameters.Add(new ReportParameter("PRESENTI_ENTI_TOT", enti.ToString("#,##0")));                               //   totali
                parameters.Add(new ReportParameter("PRESENTI_VOTI_QUOTA", (enti_voti_prpt_quota).ToString("#,##0.00") + "%"));
                parameters.Add(new ReportParameter("PRESIDENTE", presidente));
                parameters.Add(new ReportParameter("SEGRETARIO", segretario));
                parameters.Add(new ReportParameter("ORARIO", orario));

                // dataset del report
                List<ReportDataSource> datasets = new List<ReportDataSource>();
                datasets.Add(new ReportDataSource("COMMISSIONEVOTI_VERBALE", dtReportLogo));
                datasets.Add(new ReportDataSource("COMMISSIONEVOTI_COMPONENTI", dtReport331_Componenti));
                datasets.Add(new ReportDataSource("COMMISSIONEVOTI_SCRUTATORI", dtReport331_Scrutatori));


                Stream reportStream = null;
                if (!ReportsManager.GetReportStream(report331, out reportStream, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (theLogo == null)
                {
                    System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
                    xDoc.Load(reportStream);

                    var nsMgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
                    nsMgr.AddNamespace("RP", "http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition");

                    xDoc.SelectSingleNode("//RP:Page/RP:PageHeader/RP:Height", nsMgr).InnerText = "1.7cm";        // Per la stampa senza logo
                    xDoc.SelectSingleNode("//RP:Rectangle[@Name='Rectangle2']/RP:Height", nsMgr).InnerText = "9.85cm";

                    reportStream = new System.IO.MemoryStream();
                    xDoc.Save(reportStream);
                }

                ReportViewer viewer = null;
                if (!ReportsManager.PrepareReportViewer(reportStream, parameters, datasets, ref viewer, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                byte[] bytes = null;
                if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.PDF, viewer, out bytes, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                FILE nFILE = new FILE();
                // Named VERBALE_COMMISSIONE_VOTI.PDF and timestamped with the local clock.
                if (!nFILE.Create(bytes, "VERBALE_COMMISSIONE_VOTI.PDF", DateTime.Now, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                FPTR fptr = null;
                if (!FPTR.Prepare(null, this, "IDVERBCO_UID", nFILE.ID_RGD, out fptr, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                IDVERBCO_UID = fptr.ID_RGD;
                if (Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (NotAuthorizedException exnt)
            {
                throw exnt;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }

        }

        /// <summary>
        /// Invia convocazioni per posta elettronica con gli allegati alle risorse del modello standard
        /// </summary>
        public bool TELNEREXInviaConvocazioni(List<string> theRCONs, string[] theDestinatarioTest, out ErrorMessage theErrorMessage)
        {
            // Sends the convocation message for each RCON id in theRCONs. It uses the COMM's MODL
            // as template, the model's resource files, extra attachments from
            // ORG_GETALLEGATICONVOCAZIONE, and the appointments of the two lowest-numbered RCVZ
            // rows. The checks for no selection, no model, no sender and no RCVZ all run before
            // any message is sent. A failure inside the loop stops sending, and messages already
            // sent are not undone.
            try
            {
                int totale = theRCONs.Count;
                if (totale == 0)
                    throw new ErrorMessageException(new ErrorMessage("Prima di proseguire occorre selezionare dei partecipanti.", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                // myErrorMessage takes the errors of calls that throw at once on failure.
                // theErrorMessage is set at the end: null on success, or the wrapped exception on
                // failure.
                ErrorMessage myErrorMessage = null;
                COMM myCommissione = new COMM();
                myCommissione.ID_RGD = IDCOMM_UID;
                if (!myCommissione.Read(out myErrorMessage))
                    throw new ErrorMessageException(myErrorMessage);

                if (myCommissione.IDMODCON_UID == null)
                    throw new ErrorMessageException(new ErrorMessage("Non risulta configurato un modello per la spedizione della convocazione.", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                // MODL supplies the sender, which must be set, and the resource files attached to
                // every message.
                MODL myModello = new MODL();
                myModello.ID_RGD = myCommissione.IDMODCON_UID;
                if (!myModello.Read(out myErrorMessage))
                    throw new ErrorMessageException(myErrorMessage);
                if (myModello.MITTENTE_TXG == null)
                    throw new ErrorMessageException(new ErrorMessage("Prima di proseguire occorre indicare una Email per il Mittente nel Modello per la convocazione.", ErrorMessage.ErrorMessageTypes.LogicalViolation));


                // ricavo allegati aggiuntivi alle convocazioni
                List<FPTR> myResourceForConvocazione = new List<FPTR>();
                DataTable dtAllegatiConvocazione = new DataTable();
                List<SqlParameter> pAllegatiConvocazione = new List<SqlParameter>();
                pAllegatiConvocazione.Add(SqlServerDriver.GetTypedParameter("@IDRIUN", ID_RGD));
                // Each attachment row is loaded into an FPTR, and the same list is passed to every
                // send.
                if (!SqlServerDriver.ReadCustomTable("ORG_GETALLEGATICONVOCAZIONE", pAllegatiConvocazione, out dtAllegatiConvocazione, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                foreach (DataRow drAllegati in dtAllegatiConvocazione.Rows)
                {
                    FPTR fptrAllegato = new FPTR();
                    fptrAllegato.LoadFromDataRow(drAllegati);
                    myResourceForConvocazione.Add(fptrAllegato);
                }

                List<FPTR> myResourceList = null;
                if (!myModello.GetFilesRisorse(out myResourceList, out myErrorMessage))
                    throw new ErrorMessageException(myErrorMessage);

                // ricavo appuntamenti per documenti da allegare
                RCVZ regola = new RCVZ();
                DataTable dtRegola = new DataTable();
                // The RCVZ rows of this meeting supply the appointments cited in the message, and
                // at least one row is required.
                if (!regola.Read(new BoundEntity.ParentReference(this, "IDRIUN___UID"), dtRegola, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (dtRegola.Rows.Count == 0)
                    throw new ErrorMessageException(new ErrorMessage("Non risulta configurata nemmeno una convocazione", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                // ricavo la convocazione n. 1
                regola = new RCVZ();
                // Rules are sorted by number, so index 0 is the lowest-numbered convocation and
                // index 1, when present, the next.
                regola.LoadFromDataRow(dtRegola.Select("", "NUMERO___ING")[0]);
                APPU riferimento1 = new APPU();
                riferimento1.ID_RGD = regola.IDAPPU_UID;
                if (!riferimento1.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // opzionale, ricavo la convocazione 2
                APPU riferimento2 = null;
                // A second convocation is optional. It is passed as null when only one rule
                // exists.
                if (dtRegola.Rows.Count >= 2)
                {
                    regola = new RCVZ();
                    regola.LoadFromDataRow(dtRegola.Select("", "NUMERO___ING")[1]);
                    riferimento2 = new APPU();
                    riferimento2.ID_RGD = regola.IDAPPU_UID;
                    if (!riferimento2.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                // Progress counts one step per selected id.
                if (ProgressManager != null)
                    ProgressManager.StartProgress("Invio convocazioni", totale);
                try
                {
                    foreach (string idRcon in theRCONs)
                    {
                        RCON rkon = new RCON();
                        // Each id is read as an RCON. An id that fails to read throws and stops
                        // the loop, after the ids before it have already been sent.
                        rkon.ID_RGD = idRcon;
                        if (!rkon.Read(out myErrorMessage))
                            throw new ErrorMessageException(myErrorMessage);

                        // calcolo destinatari per l'invio delle comunicazioni
                        List<string[]> destinatari = null;

                        // A test recipient replaces every real recipient, so each summoned
                        // person's message goes to the test address.
                        if (theDestinatarioTest != null)
                        {
                            // theDestinatarioTest is one recipient entry in the string[] form that
                            // the recipient list uses.
                            destinatari = new List<string[]>() { theDestinatarioTest };
                        }
                        else if (!rkon.TELNEREXGetDestinatariConvocazione(out destinatari, out myErrorMessage))
                            throw new ErrorMessageException(myErrorMessage);

                        // invio le comunicazioni
                        if (!rkon.TELNEREXInviaConvocazione(myResourceForConvocazione, myModello, myResourceList, destinatari, riferimento1, riferimento2, out myErrorMessage))
                            throw new ErrorMessageException(myErrorMessage);

                        // Stopping the progress ends sending. Messages already sent stay sent.
                        if (ProgressManager != null)
                            if (!ProgressManager.ProgressAndContinue())
                                break;
                    }
                }
                catch (Exception theException)
                {
                    throw theException;
                }
                finally
                {
                    if (ProgressManager != null)
                        ProgressManager.EndProgress();
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }

        }

        /// <summary>
        /// Invia convocazioni tramite WhatsApp partendo dall'ID convocazione
        /// </summary>
        /// <param name="theRCONs">Elenco in array di Stringhe degli ID convocazione</param>
        /// <param name="theDestinatarioTest">Destinatario di test per gli utenti Testing</param>
        /// <param name="theErrorMessage">Restituisce eventuali errori</param>
        public bool TELNEREXInviaConvocazioniWhatsApp(List<string> theRCONs, string theDestinatarioTest, out ErrorMessage theErrorMessage)
        {
            // Sends the WhatsApp convocation for each RCON id, either to the recipient strings
            // from TELNEREXGetDestinatariConvocazioneWhatsApp or to theDestinatarioTest. Only the
            // appointment of the lowest-numbered RCVZ is passed to each send. Unlike the e-mail
            // path, no model or sender is required here. A failure inside the loop stops sending,
            // and messages already sent stay sent.
            try
            {
                int totalePartecipanti = theRCONs.Count;
                if (totalePartecipanti == 0)
                    throw new ErrorMessageException(new ErrorMessage("Prima di proseguire occorre selezionare dei partecipanti.", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                // Riguarda la gestione degli appuntamenti
                ErrorMessage myErrorMessage = null;
                COMM myCommissione = new COMM();
                myCommissione.ID_RGD = IDCOMM_UID;
                if (!myCommissione.Read(out myErrorMessage))
                    throw new ErrorMessageException(myErrorMessage);

                RCVZ regola = new RCVZ();
                DataTable dtRegola = new DataTable();
                if (!regola.Read(new BoundEntity.ParentReference(this, "IDRIUN___UID"), dtRegola, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (dtRegola.Rows.Count == 0)
                    throw new ErrorMessageException(new ErrorMessage("Non risulta configurata nemmeno una convocazione", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                // ricavo la convocazione n. 1
                regola = new RCVZ();
                regola.LoadFromDataRow(dtRegola.Select("", "NUMERO___ING")[0]);
                APPU riferimento1 = new APPU();
                riferimento1.ID_RGD = regola.IDAPPU_UID;
                if (!riferimento1.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // opzionale, ricavo la convocazione 2
                if (dtRegola.Rows.Count >= 2)
                {
                    regola = new RCVZ();
                    regola.LoadFromDataRow(dtRegola.Select("", "NUMERO___ING")[1]);
                    APPU riferimento2 = new APPU();
                    riferimento2.ID_RGD = regola.IDAPPU_UID;
                    if (!riferimento2.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                // Fino a qui la gestione degli appuntamenti

                if (ProgressManager != null)
                    ProgressManager.StartProgress("Invio convocazioni", totalePartecipanti);

                try
                {
                    foreach (string idRcon in theRCONs)
                    {
                        RCON rkon = new RCON();
                        rkon.ID_RGD = idRcon;
                        if (!rkon.Read(out myErrorMessage))
                            throw new ErrorMessageException(myErrorMessage);

                        // calcolo destinatari per l'invio delle comunicazioni
                        List<string> destinatari = null;

                        // Here a test recipient is a single string rather than an array, and it
                        // replaces every real recipient.
                        if (theDestinatarioTest != null)
                        {
                            destinatari = new List<string>();
                            destinatari.Add(theDestinatarioTest);
                        }
                        else if (!rkon.TELNEREXGetDestinatariConvocazioneWhatsApp(out destinatari, out myErrorMessage))
                            throw new ErrorMessageException(myErrorMessage);

                        // invio le comunicazioni
                        if (!rkon.TELNEREXInviaConvocazioneWhatsApp(destinatari, riferimento1, out myErrorMessage))
                            throw new ErrorMessageException(myErrorMessage);

                        if (ProgressManager != null)
                            if (!ProgressManager.ProgressAndContinue())
                                break;
                    }
                }
                catch (Exception theException)
                {
                    throw theException;
                }
                finally
                {
                    if (ProgressManager != null)
                        ProgressManager.EndProgress();
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Invia memorandum tramite WhatsApp partendo dall'ID convocazione
        /// </summary>
        /// <param name="theRCONs">Elenco in array di Stringhe degli ID convocazione</param>
        /// <param name="theDestinatarioTest">Destinatario di test per gli utenti Testing</param>
        /// <param name="theErrorMessage">Restituisce eventuali errori</param>
        public bool TELNEREXInviaMemoWhatsApp(List<string> theRCONs, string theDestinatarioTest, out ErrorMessage theErrorMessage)
        {
            // Same steps as the WhatsApp convocation, but each RCON calls
            // TELNEREXInviaMemoWhatsApp. Recipients come from the same convocation lookup, so the
            // memo reaches the same recipients.
            try
            {
                int totalePartecipanti = theRCONs.Count;
                if (totalePartecipanti == 0)
                    throw new ErrorMessageException(new ErrorMessage("Prima di proseguire occorre selezionare dei partecipanti.", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                // Riguarda la gestione degli appuntamenti
                ErrorMessage myErrorMessage = null;
                COMM myCommissione = new COMM();
                myCommissione.ID_RGD = IDCOMM_UID;
                if (!myCommissione.Read(out myErrorMessage))
                    throw new ErrorMessageException(myErrorMessage);

                RCVZ regola = new RCVZ();
                DataTable dtRegola = new DataTable();
                if (!regola.Read(new BoundEntity.ParentReference(this, "IDRIUN___UID"), dtRegola, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (dtRegola.Rows.Count == 0)
                    throw new ErrorMessageException(new ErrorMessage("Non risulta configurata nemmeno una convocazione", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                // ricavo la convocazione n. 1
                regola = new RCVZ();
                regola.LoadFromDataRow(dtRegola.Select("", "NUMERO___ING")[0]);
                APPU riferimento1 = new APPU();
                riferimento1.ID_RGD = regola.IDAPPU_UID;
                if (!riferimento1.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // opzionale, ricavo la convocazione 2
                if (dtRegola.Rows.Count >= 2)
                {
                    regola = new RCVZ();
                    regola.LoadFromDataRow(dtRegola.Select("", "NUMERO___ING")[1]);
                    APPU riferimento2 = new APPU();
                    riferimento2.ID_RGD = regola.IDAPPU_UID;
                    if (!riferimento2.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                // Fino a qui la gestione degli appuntamenti

                if (ProgressManager != null)
                    ProgressManager.StartProgress("Invio Memo", totalePartecipanti);

                try
                {
                    foreach (string idRcon in theRCONs)
                    {
                        RCON rkon = new RCON();
                        rkon.ID_RGD = idRcon;
                        if (!rkon.Read(out myErrorMessage))
                            throw new ErrorMessageException(myErrorMessage);

                        // calcolo destinatari per l'invio delle comunicazioni
                        List<string> destinatari = null;

                        if (theDestinatarioTest != null)
                        {
                            destinatari = new List<string>();
                            destinatari.Add(theDestinatarioTest);
                        }
                        else if (!rkon.TELNEREXGetDestinatariConvocazioneWhatsApp(out destinatari, out myErrorMessage))
                            throw new ErrorMessageException(myErrorMessage);

                        // invio le comunicazioni
                        if (!rkon.TELNEREXInviaMemoWhatsApp(destinatari, riferimento1, out myErrorMessage))
                            throw new ErrorMessageException(myErrorMessage);

                        if (ProgressManager != null)
                            if (!ProgressManager.ProgressAndContinue())
                                break;
                    }
                }
                catch (Exception theException)
                {
                    throw theException;
                }
                finally
                {
                    if (ProgressManager != null)
                        ProgressManager.EndProgress();
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }


        // ******************************************// 
        //Metodi per esportazione schede partecipanti//
        // ******************************************// 

        /// <summary>
        /// Esporta schede Rappresentante per ogni partecipante di CONV
        /// </summary>
        public bool TELNEREXEsportaConvocazioni(List<string> theRCONs, string theTargetFolder, out ErrorMessage theErrorMessage)
        {
            // Writes one PDF per RCON id into theTargetFolder, each generated by
            // TELNEREXGeneraSchedaRappresentante. Files are named by the id's position in
            // theRCONs, not by any RCON field, so two exports of the same list in a different
            // order give different names to the same person. theTargetFolder must exist, or
            // FileStream throws and the call returns false.
            try
            {


                var totale = theRCONs.Count;
                if (totale == 0)
                    throw new ErrorMessageException(new ErrorMessage("Prima di proseguire occorre selezionare dei partecipanti.", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                if (ProgressManager != null)
                    ProgressManager.StartProgress("Esportazione convocazioni", totale);

                ErrorMessage myErrorMessage = null;
                try
                {
                    int index = 0;
                    foreach (string idRcon in theRCONs)
                    {
                        // index rises before the read, so file names follow the list positions 1,
                        // 2, 3 and so on.
                        index++;
                        RCON myRcon = new RCON() { ID_RGD = idRcon };
                        if (!myRcon.Read(out myErrorMessage))
                            throw new ErrorMessageException(myErrorMessage);

                        byte[] filebytes = null;
                        if (!myRcon.TELNEREXGeneraSchedaRappresentante(out filebytes, out myErrorMessage))
                            throw new ErrorMessageException(myErrorMessage);

                        // Files are named by position in the list, starting at 001.pdf. An
                        // existing file with that name is replaced.
                        string filepath = System.IO.Path.Combine(theTargetFolder, index.ToString("000") + ".pdf");
                        if (System.IO.File.Exists(filepath))
                            System.IO.File.Delete(filepath);

                        // FileShare.None keeps other processes from opening the file until the
                        // using blocks close it.
                        using (var fs = new System.IO.FileStream(filepath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                        using (var bw = new System.IO.BinaryWriter(fs))
                        {
                            // BinaryWriter.Write throws on a null array, so a generator that
                            // returns no bytes fails the call.
                            bw.Write(filebytes);
                        }

                        // Stopping the progress keeps the files already written and ends the
                        // export with true.
                        if (ProgressManager != null)
                            if (!ProgressManager.ProgressAndContinue())
                                break;
                    }
                }
                catch (Exception theException)
                {
                    throw theException;
                }
                finally
                {
                    if (ProgressManager != null)
                        ProgressManager.EndProgress();
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }

        }


    }
}
