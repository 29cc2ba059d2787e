/*
 * Holds one numbered convocation row stored in table MDL_ORG_RCVZ, tied to a parent RIUN through
 * IDRIUN_UID and optionally to an APPU appointment. Validate enforces numbering rules and a matrix
 * of percentage thresholds with their operators. The create, update and delete hooks each read the
 * parent RIUN in the caller's transaction, and block the change once that parent has a
 * DATAINIZ_DTC. OnBeforeCreate assigns NUMERO_ING through a stored procedure, unless
 * ourExternalCreate is set. For the UI, the class supplies the operator code lists and works out
 * which of the days or hours fields applies. VerificaValiditaConvocazione tests measured
 * percentages against the stored thresholds.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
    /// <summary>
    /// Bound entity with two optional percentage thresholds, one on entitled parties and one on
    /// votes, each with an operator code, plus a code that combines them when both are present.
    /// </summary>
    [TableBinding("MDL_ORG_RCVZ", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ORG-RCVZ")]
    public class RCVZ : BoundEntity
    {
        #region public members
        [FieldBinding("IDRIUN___UID", null, false, false, "Id Riunione")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RIUN))]
        [PartNumber("RN4386ZD")]
        public string IDRIUN_UID;
        /// <summary>
        /// Optional appointment. VerificaCampi reads this field on the previous convocation to get
        /// its start date, and when it is null the hours warning is never computed.
        /// </summary>
        [FieldBinding("IDAPPU___UID", null, true, true, "Id Appuntamento")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(AGE.Classes.APPU))]
        [PartNumber("RN5386ZD")]
        public string IDAPPU_UID;
        /// <summary>
        /// Days of notice: Validate and OnBeforeCreate accept a nonzero value only when NUMERO_ING
        /// is 1.
        /// </summary>
        [FieldBinding("GGPREAVV_ING", null, true, true, "Giorni di Preavviso")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("RN6386ZD")]
        public long GGPREAVV_ING;
        /// <summary>
        /// Position of this convocation within its parent. Unless ourExternalCreate is set,
        /// OnBeforeCreate overwrites it with the stored procedure result, and the value 1 switches
        /// the days/hours rules.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, false, false, "Numero")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("RN7386ZD")]
        public long NUMERO_ING;
        /// <summary>
        /// Hours after the previous convocation: must stay 0 when NUMERO_ING is 1.
        /// </summary>
        [FieldBinding("OREDACPR_ING", null, true, true, "Ore di distanza dalla Convocazione precedente")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("RN8386ZD")]
        public long OREDACPR_ING;
        /// <summary>
        /// Combining code, "A" for both thresholds or "O" for either, as listed by
        /// UIGetListaOperatoriTraSoglie. Validate requires it when both percentages are nonzero and
        /// forbids it otherwise.
        /// </summary>
        [FieldBinding("SGLANDOR_TXC", null, true, true, "Soglie alternative o obbligatorie")]
        [FieldRuleString(1, 1)]
        [PartNumber("RN9386ZD")]
        public string SGLANDOR_TXC;
        /// <summary>
        /// Operator for the entitled-party threshold: "A" tests with &gt;= and "M" tests with &gt;,
        /// as applied in VerificaValiditaConvocazione.
        /// </summary>
        [FieldBinding("SGLAVDAM_TXC", null, true, true, "Soglia degli Aventi Diritto Almeno o Maggiore")]
        [FieldRuleString(1, 1)]
        [PartNumber("SN0386ZD")]
        public string SGLAVDAM_TXC;
        /// <summary>
        /// Entitled-party percentage. Every check treats 0 as "no threshold", so 0 cannot serve as
        /// a real threshold.
        /// </summary>
        [FieldBinding("SGLAVDR__ALI", null, true, true, "Soglia percentuale degli Aventi Diritto")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("SN1386ZD")]
        public decimal SGLAVDR_ALI = 0.000000M;
        /// <summary>
        /// Operator for the vote threshold, with the same "A"/"M" codes and meaning as
        /// SGLAVDAM_TXC.
        /// </summary>
        [FieldBinding("SGLVOTAM_TXC", null, true, true, "Soglia dei Voti Almeno o Maggiore")]
        [FieldRuleString(1, 1)]
        [PartNumber("SN2386ZD")]
        public string SGLVOTAM_TXC;
        /// <summary>
        /// Vote percentage. As with SGLAVDR_ALI, 0 means the threshold is absent.
        /// </summary>
        [FieldBinding("SGLVOTI__ALI", null, true, true, "Soglia percentuale dei Voti")]
        [FieldRuleNumeric("ALI", 0)]
        [PartNumber("SN3386ZD")]
        public decimal SGLVOTI_ALI = 0.000000M;
        #endregion

        /// <summary>
        /// When true, OnBeforeCreate returns at once. It skips the parent-started check and the
        /// numbering, so NUMERO_ING keeps whatever the caller put there.
        /// </summary>
        public bool ourExternalCreate = false;

        /// <summary>
        /// The checks run in a fixed order and the first failure returns false with a
        /// LogicalViolation message. base.Validate runs only when every rule here passes.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Only number 1 may carry days of notice, and only later numbers may carry hours
                // from the previous convocation. Example: NUMERO_ING 2 with GGPREAVV_ING 3 fails.
                if (NUMERO_ING == 1)
                {
                    if (OREDACPR_ING != 0)
                    {
                        theErrorMessage = new ErrorMessage("Per la Prima Convocazione non è possibile stabilire un numero di ore di distanza.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }
                else
                {
                    if (GGPREAVV_ING != 0)
                    {
                        theErrorMessage = new ErrorMessage("Solo per la Prima Convocazione è possibile stabilire un numero di giorni di preavviso.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                // Threshold matrix: a nonzero percentage needs its operator, and a zero percentage
                // must have none. The combining code is needed exactly when both percentages are
                // set, and at least one percentage is mandatory.
                if (SGLVOTI_ALI != 0)
                {
                    if (SGLVOTAM_TXC == null)
                    {
                        theErrorMessage = new ErrorMessage("Se si esprime una Soglia % di Voti è obbligatorio definire anche il relativo Operatore.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                    // Both percentages are set here, so the entitled operator and the combining
                    // code are both required.
                    if (SGLAVDR_ALI != 0)
                    {
                        if (SGLAVDAM_TXC == null)
                        {
                            theErrorMessage = new ErrorMessage("Se si esprime una Soglia % di Aventi Diritto è obbligatorio definire anche il relativo Operatore.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                        if (SGLANDOR_TXC == null)
                        {
                            theErrorMessage = new ErrorMessage("Se si esprimono entrambe le Soglie è obbligatorio definire il relativo Operatore tra le stesse.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                    else
                    {
                        // Only the vote threshold is set. Example: SGLVOTI_ALI 60 with "A" and
                        // SGLAVDR_ALI 0 still carrying "M" fails here.
                        if (SGLAVDAM_TXC != null)
                        {
                            theErrorMessage = new ErrorMessage("Se non si esprime una Soglia % di Aventi Diritto non è possibile definire il relativo Operatore.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                        if (SGLANDOR_TXC != null)
                        {
                            theErrorMessage = new ErrorMessage("Se si esprime solo una Soglia non è possibile definire il relativo Operatore tra le stesse.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                }
                else
                {
                    // No vote threshold, so a leftover vote operator is rejected before the
                    // entitled threshold is examined.
                    if (SGLVOTAM_TXC != null)
                    {
                        theErrorMessage = new ErrorMessage("In assenza di una Soglia % di Voti non è possibile definire il relativo Operatore.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }

                    if (SGLAVDR_ALI != 0)
                    {
                        if (SGLAVDAM_TXC == null)
                        {
                            theErrorMessage = new ErrorMessage("Se si esprime una Soglia % di Aventi Diritto è obbligatorio definire anche il relativo Operatore.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                        if (SGLANDOR_TXC != null)
                        {
                            theErrorMessage = new ErrorMessage("Se si esprime solo una Soglia non è possibile definire il relativo Operatore tra le stesse.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                    else
                    {
                        // Both percentages are 0, so no valid threshold exists at all.
                        theErrorMessage = new ErrorMessage("E' obbligatorio esprimere almeno una Soglia ed il relativo Operatore.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // Any exception, including one raised by base.Validate, becomes a false result
                // with an ErrorMessage built from it.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs before insertion. The order matters: read the parent, refuse if it has started,
        /// take the number, then apply the number-dependent rules to the freshly assigned
        /// NUMERO_ING.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (ourExternalCreate)
                {
                    return true;
                }

                //Legge la Riunione di Appartenenza
                RIUN lRIUN = new RIUN();

                lRIUN.ID_RGD = IDRIUN_UID;
                // A failed read is rethrown so that the catch below converts it into a false
                // result. The same pattern is used after each call in this file.
                if (!lRIUN.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                //Verifica che la Riunione non sia già iniziata
                if (lRIUN.DATAINIZ_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile aggiungere la Convocazione perché la Riumione è gia iniziata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                //Restituisce l'ultimo numero progressivo fra le Convocazioni associate alla Riunione data
                long lNumero;

                // The procedure's value is stored unchanged as this row's number, with no
                // arithmetic applied here.
                if (!GetLastNumber(theSqlTransaction, out lNumero, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                //Aggiunge il Numero
                NUMERO_ING = lNumero;

                // Repeats the Validate numbering rule, because NUMERO_ING may have changed on the
                // line above. Example: a row created with OREDACPR_ING 12 that receives number 1
                // is refused.
                if (NUMERO_ING == 1)
                {
                    if (OREDACPR_ING != 0)
                    {
                        theErrorMessage = new ErrorMessage("Per la Prima Convocazione non è possibile stabilire un numero di ore di distanza.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }
                else
                {
                    if (GGPREAVV_ING != 0)
                    {
                        theErrorMessage = new ErrorMessage("Solo per la Prima Convocazione è possibile stabilire un numero di giorni di preavviso.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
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
        /// Same parent-started guard as on create. No numbering or threshold rule is rechecked
        /// here.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Legge la Riunione di Appartenenza
                RIUN lRIUN = new RIUN();
                lRIUN.ID_RGD = IDRIUN_UID;
                if (!lRIUN.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                //Verifica che la Riunione non sia già iniziata
                if (lRIUN.DATAINIZ_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Impossibile aggiornare la Convocazione perché la Riunione è iniziata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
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
        /// Deleting is allowed even after the parent has started. The only side effect is clearing
        /// the parent's reference to this row, written in the same transaction.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Legge la Riunione di Appartenenza
                RIUN lRIUN = new RIUN();

                lRIUN.ID_RGD = IDRIUN_UID;
                if (!lRIUN.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                //Se la Convocazione è specificata nella tabella della Riunione deve svuotarne l'attributo.
                //L'assegnazione dell'ID della convocazione successiva verrà lasciata al codice user.

                if (lRIUN.IDRCVZ_UID != null && lRIUN.IDRCVZ_UID.ToLower() == ID_RGD.ToLower())
                {
                    // Both ids are lowercased before comparing, so ids that differ only in letter
                    // case still match. UpdateRaw writes the parent, and anything other than
                    // Success aborts the delete with false.
                    lRIUN.IDRCVZ_UID = null;
                    if (lRIUN.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                //Esito Positivo
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Supplies the choices for the two per-threshold operator fields. The codes "A" and "M"
        /// must match the literals that Validate's partners and VerificaValiditaConvocazione
        /// compare against. No default value is proposed.
        /// </summary>
        public bool UIGetListaOperatoriSoglia(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaOperatoriSoglia, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaOperatoriSoglia = new List<KeyValuePair<object, string>>();

                // "A" pairs with a >= comparison and "M" with a strict > comparison.
                theListaOperatoriSoglia.Add(new KeyValuePair<object, string>("A", "Almeno"));
                theListaOperatoriSoglia.Add(new KeyValuePair<object, string>("M", "Maggiore"));

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaOperatoriSoglia = null;
                theDefaultValue = null;

                return false;
            }
        }

        /// <summary>
        /// Supplies the choices for SGLANDOR_TXC, the code that combines the two thresholds, with
        /// no default.
        /// </summary>
        public bool UIGetListaOperatoriTraSoglie(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaOperatoriTraSoglie, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                theListaOperatoriTraSoglie = new List<KeyValuePair<object, string>>();

                // "A" requires both thresholds to pass and "O" requires either one.
                theListaOperatoriTraSoglie.Add(new KeyValuePair<object, string>("A", "Entrambe le Soglie"));
                theListaOperatoriTraSoglie.Add(new KeyValuePair<object, string>("O", "Soglie alternative"));

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaOperatoriTraSoglie = null;
                theDefaultValue = null;

                return false;
            }
        }

        /// <summary>
        /// Calls stored procedure ORG_GETULTIMONUMERORCVZ inside the caller's transaction, so the
        /// number is read under the same transaction as the insert that follows.
        /// </summary>
        private bool GetLastNumber(SqlTransaction theSqlTransaction, out long theLastNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable lTable = null;

                List<SqlParameter> lParams = new List<SqlParameter>();
                lParams.Add(new SqlParameter("@ID_RIUNIONE", this.IDRIUN_UID));

                if (!SqlServerDriver.ReadCustomTable("ORG_GETULTIMONUMERORCVZ", lParams, theSqlTransaction, out lTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Reads the first cell of the first row as a boxed long. An empty result or a
                // column of another type throws, and the catch returns false with theLastNumber 0.
                theLastNumber = (long)lTable.Rows[0][0];

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theLastNumber = 0;
                return false;
            }
        }

        /// <summary>
        /// Tells the UI which field applies, days of notice (theCampoGiorni) or hours from the
        /// previous convocation (theCampoOre). It also raises theWarningCampoOre when the requested
        /// hours exceed the real gap between this appointment and the previous convocation's
        /// appointment.
        /// </summary>
        public bool VerificaCampi(string theIdAppuntamento,
                                     long theOreDaConvPrec,
                                     out bool theCampoGiorni,
                                     out bool theCampoOre,
                                     out bool theWarningCampoOre,
                                     out ErrorMessage theErrorMessage)
        {
            try
            {
                // Outputs start false, so an early return or the catch never leaves them unset.
                theCampoGiorni = false;
                theCampoOre = false;
                theWarningCampoOre = false;

                //Legge la Riunione di Appartenenza
                RIUN lRIUN = new RIUN();

                lRIUN.ID_RGD = IDRIUN_UID;
                // Unlike the lifecycle hooks, these reads and the procedure call below run without
                // a transaction.
                if (!lRIUN.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                //Legge le Convocazioni dell'Appartenenza
                RCVZ lRCVZ = new RCVZ();
                DataTable lDataTable = new DataTable();

                // Loads every convocation that references the same RIUN. Its row count drives both
                // the field choice and the previous-number lookup.
                if (!lRCVZ.Read(new BoundEntity.ParentReference(lRIUN, "IDRIUN___UID"), lDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // When RequireCreate() is false, the stored NUMERO_ING decides the field.
                // Otherwise an empty sibling list means this would be the first convocation, so
                // days apply. Example: two stored siblings select hours.
                if (!RequireCreate())
                {
                    if (NUMERO_ING == 1)
                    {
                        theCampoGiorni = true;
                    }
                    else
                    {
                        theCampoOre = true;
                    }
                }
                else
                {
                    bool lCampo = true;
                    if (lDataTable.Rows.Count > 0)
                    {
                        lCampo = false;
                    }

                    if (lCampo)
                    {
                        theCampoGiorni = true;
                    }
                    else
                    {
                        theCampoOre = true;
                    }
                }

                //Prima verifica il VISIBLE della Casella delle Ore
                if (theIdAppuntamento != null)
                {
                    //Legge Data Appuntamento corrente
                    AGE.Classes.APPU lAPPU = new AGE.Classes.APPU();

                    lAPPU.ID_RGD = theIdAppuntamento;
                    if (!lAPPU.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // A null start date on either appointment makes .Value throw at the
                    // subtraction below. The catch then returns false with all three flags
                    // cleared.
                    DateTime? lDataInizAPPU = lAPPU.DATAINIZ_DTC;

                    long lNumeroConvocazione;
                    // Picks the number of the preceding convocation. When RequireCreate() is true
                    // it uses the sibling count, so 2 stored rows asks for number 2. Otherwise it
                    // uses NUMERO_ING - 1, so number 3 asks for number 2.
                    if (RequireCreate())
                    {
                        lNumeroConvocazione = lDataTable.Rows.Count;
                    }
                    else
                    {
                        lNumeroConvocazione = NUMERO_ING - 1;
                    }

                    DataTable lConvPrecTable = null;

                    List<SqlParameter> lParams = new List<SqlParameter>();
                    lParams.Add(new SqlParameter("@ID_RIUNIONE", this.IDRIUN_UID));
                    lParams.Add(new SqlParameter("@NUMERO", lNumeroConvocazione));

                    // Procedure ORG_GETCONVOCAZIONERIUNIONEBYNUMERO returns the row with that
                    // number. For a first convocation, number 0 is requested.
                    if (!SqlServerDriver.ReadCustomTable("ORG_GETCONVOCAZIONERIUNIONEBYNUMERO", lParams, out lConvPrecTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    //Legge l'Appuntamento della Convocazione Precedente
                    if (lConvPrecTable.Rows.Count == 1)
                    {
                        // The previous row is used only when exactly one row comes back. Zero or
                        // several rows leave the warning false.
                        RCVZ lConvPrec = new RCVZ();
                        lConvPrec.LoadFromDataRow(lConvPrecTable.Rows[0]);

                        if (lConvPrec.IDAPPU_UID != null)
                        {
                            //Legge Data Appuntamento della Convocazione Precedente
                            AGE.Classes.APPU lAPPUConvPrec = new AGE.Classes.APPU();

                            lAPPUConvPrec.ID_RGD = lConvPrec.IDAPPU_UID;
                            if (!lAPPUConvPrec.Read(out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            DateTime? lDataInizAPPUConPrec = lAPPUConvPrec.DATAINIZ_DTC;

                            // Elapsed hours from the previous appointment's start to this one's.
                            // Example: day 1 at 10:00 to day 3 at 10:00 gives 48.0.
                            double lDifferenzaOre = (lDataInizAPPU.Value.Subtract(lDataInizAPPUConPrec.Value)).TotalHours;

                            //Se il valore atteso è maggiore di quello di distanza dalla convocazione precedente, viene visualizzato l'AttentionCue
                            if (theOreDaConvPrec > lDifferenzaOre)
                            {
                                // Example: theOreDaConvPrec 72 against a gap of 48 sets the
                                // warning, while 48 or less does not.
                                theWarningCampoOre = true;
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a rethrown ErrorMessageException, clears the three flags
                // and returns false.
                theErrorMessage = new ErrorMessage(ex);

                theCampoGiorni = false;
                theCampoOre = false;
                theWarningCampoOre = false;


                return false;
            }
        }

        /// <summary>
        /// Decides whether the given percentages meet this row's thresholds. It has no exception
        /// handling and no ErrorMessage, and theRisultato stays false unless some branch explicitly
        /// succeeds.
        /// </summary>
        public void VerificaValiditaConvocazione(decimal thePercentualeAventiDiritto, decimal thePercentualeVoti, out bool theRisultato)
        {
            theRisultato = false;

            // Without a combining code only one threshold is tested. The entitled threshold takes
            // precedence, and the vote threshold is consulted only when the entitled percentage or
            // its operator is missing, not when the entitled test fails.
            if (SGLANDOR_TXC == null)
            {
                if (SGLAVDR_ALI != 0 && SGLAVDAM_TXC != null)
                {
                    // Example: SGLAVDR_ALI 50 with "A" accepts 50, while with "M" it needs more
                    // than 50.
                    if (SGLAVDAM_TXC.Equals("A") && thePercentualeAventiDiritto >= SGLAVDR_ALI) { theRisultato = true; return; }
                    if (SGLAVDAM_TXC.Equals("M") && thePercentualeAventiDiritto > SGLAVDR_ALI) { theRisultato = true; return; }
                }
                else if (SGLVOTI_ALI != 0 && SGLVOTAM_TXC != null)
                {
                    if (SGLVOTAM_TXC.Equals("A") && thePercentualeVoti >= SGLVOTI_ALI) { theRisultato = true; return; }
                    if (SGLVOTAM_TXC.Equals("M") && thePercentualeVoti > SGLVOTI_ALI) { theRisultato = true; return; }
                }
            }
            else
            {
                // Aventi Diritto ALMENO ed Voti ALMENO
                if (SGLAVDR_ALI != 0 && SGLAVDAM_TXC != null && SGLAVDAM_TXC.Equals("A") && SGLVOTI_ALI != 0 && SGLVOTAM_TXC != null && SGLVOTAM_TXC.Equals("A"))
                {
                    // Each of the four blocks below handles one pairing of "A"/"M" operators.
                    // Their conditions are mutually exclusive, so at most one block can apply. If
                    // either threshold is incomplete or an operator code is unrecognised, the
                    // result stays false.
                    if (SGLANDOR_TXC.Equals("A"))
                    {
                        if (thePercentualeAventiDiritto >= SGLAVDR_ALI && thePercentualeVoti >= SGLVOTI_ALI) { theRisultato = true; return; }
                    }
                    else if (SGLANDOR_TXC.Equals("O"))
                    {
                        if (thePercentualeAventiDiritto >= SGLAVDR_ALI || thePercentualeVoti >= SGLVOTI_ALI) { theRisultato = true; return; }
                    }
                }

                // Aventi Diritto MAGGIORE di ed Voti ALMENO
                if (SGLAVDR_ALI != 0 && SGLAVDAM_TXC != null && SGLAVDAM_TXC.Equals("M") && SGLVOTI_ALI != 0 && SGLVOTAM_TXC != null && SGLVOTAM_TXC.Equals("A"))
                {
                    if (SGLANDOR_TXC.Equals("A"))
                    {
                        // Example: entitled "M" 50 and votes "A" 60 combined with "A": 51 and 60
                        // pass, while 50 and 60 fail on the strict entitled test.
                        if (thePercentualeAventiDiritto > SGLAVDR_ALI && thePercentualeVoti >= SGLVOTI_ALI) { theRisultato = true; return; }
                    }
                    else if (SGLANDOR_TXC.Equals("O"))
                    {
                        if (thePercentualeAventiDiritto > SGLAVDR_ALI || thePercentualeVoti >= SGLVOTI_ALI) { theRisultato = true; return; }
                    }
                }

                // Aventi Diritto ALMENO ed Voti MAGGIORE di
                if (SGLAVDR_ALI != 0 && SGLAVDAM_TXC != null && SGLAVDAM_TXC.Equals("A") && SGLVOTI_ALI != 0 && SGLVOTAM_TXC != null && SGLVOTAM_TXC.Equals("M"))
                {
                    if (SGLANDOR_TXC.Equals("A"))
                    {
                        if (thePercentualeAventiDiritto >= SGLAVDR_ALI && thePercentualeVoti > SGLVOTI_ALI) { theRisultato = true; return; }
                    }
                    else if (SGLANDOR_TXC.Equals("O"))
                    {
                        if (thePercentualeAventiDiritto >= SGLAVDR_ALI || thePercentualeVoti > SGLVOTI_ALI) { theRisultato = true; return; }
                    }
                }

                // Aventi Diritto MAGGIORE di ed Voti MAGGIORE di
                if (SGLAVDR_ALI != 0 && SGLAVDAM_TXC != null && SGLAVDAM_TXC.Equals("M") && SGLVOTI_ALI != 0 && SGLVOTAM_TXC != null && SGLVOTAM_TXC.Equals("M"))
                {
                    if (SGLANDOR_TXC.Equals("A"))
                    {
                        if (thePercentualeAventiDiritto > SGLAVDR_ALI && thePercentualeVoti > SGLVOTI_ALI) { theRisultato = true; return; }
                    }
                    else if (SGLANDOR_TXC.Equals("O"))
                    {
                        // This last block has no return, but it is the end of the method, so the
                        // outcome is the same as in the other blocks.
                        if (thePercentualeAventiDiritto > SGLAVDR_ALI || thePercentualeVoti > SGLVOTI_ALI) { theRisultato = true; }
                    }
                }
            }
        }
    }
}
