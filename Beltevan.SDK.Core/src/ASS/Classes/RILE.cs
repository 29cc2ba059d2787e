/*
 * RILE maps a row of table MDL_ASS_RILE and wraps its save in rules. OnAfterValidate requires a
 * device and exactly one of component or system. OnBeforeCreate and OnBeforeUpdate both read the
 * server date and the parent SSTS named by IDSSTEST_UID. A value in that parent's DATACHSS_DTC
 * blocks a create outright, and on update blocks any change to the executed flag, value or date.
 * Create also rejects a duplicate test for the same device and component or system in that SSTS,
 * copies TEST fields into the TS fields, and normalises flag, value and date. EvaluateResult is a
 * separate static classifier of a value against a test's bands.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    /// <summary>
    /// Each public field carries a FieldBinding to a column and a rule attribute, and the fields
    /// with ParentBinding are linked to the entity type named there.
    /// </summary>
    [TableBinding("MDL_ASS_RILE")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-RILE")]
    public class RILE : BoundEntity
    {
        /// <summary>
        /// Both save hooks clear this when ESEGUITO_SNG is false. When ESEGUITO_SNG is true and
        /// this is still null, they set it to the server date; a date supplied by the caller is
        /// kept.
        /// </summary>
        [FieldBinding("DATARILE_DTC", null, true, true, "Data della Rilevazione")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [PartNumber("IN9366FD")]
        public System.DateTime? DATARILE_DTC;

        [FieldBinding("TSCODICE_TXC", null, true, false, "Codice Test")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("ON8366WD")]
        public string TSCODICE_TXC;

        /// <summary>
        /// Both save hooks force this to 0 when ESEGUITO_SNG is false, so an unexecuted reading
        /// never keeps a value.
        /// </summary>
        [FieldBinding("VALORE___ING", null, true, true, "Valore")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("UN4366ED")]
        public long VALORE_ING;

        [FieldBinding("ESEGUITO_SNG", null, true, true, "Eseguito")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("UN5366ED")]
        public bool ESEGUITO_SNG;

        [FieldBinding("NOTE_____TXC", null, true, true, "Note")]
        [FieldRuleString(0, 900, null, false, null)]
        [PartNumber("UN6366ED")]
        public string NOTE_TXC;

        /// <summary>
        /// Both save hooks read the SSTS row with this id, and OnBeforeCreate also uses it to load
        /// the sibling RILE rows checked for duplicates.
        /// </summary>
        [FieldBinding("IDSSTEST_UID", null, false, false, "Id Sistema di Test")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(SSTS))]
        [PartNumber("UN7366ED")]
        public string IDSSTEST_UID;

        [FieldBinding("IDDISPOS_UID", null, false, true, "Id Dispositivo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(DISP))]
        [PartNumber("UN8366ED")]
        public string IDDISPOS_UID;

        /// <summary>
        /// OnBeforeCreate copies this and the other TS-prefixed fields from the TEST row when
        /// IDTEST_UID is set; OnBeforeUpdate in this class does not copy them again.
        /// </summary>
        [FieldBinding("TSVALRIF_TXG", null, true, false, "Valori Riferimento Test")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("UN9366ED")]
        public string TSVALRIF_TXG;

        [FieldBinding("TSNOME___TXG", null, true, false, "Nome Test")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("VN0366ED")]
        public string TSNOME_TXG;

        [FieldBinding("TSISTRUZ_TXC", null, true, false, "Istruzione Test")]
        [FieldRuleString(0, 900, null, false, null)]
        [PartNumber("VN1366ED")]
        public string TSISTRUZ_TXC;

        [FieldBinding("TSPERIOD_ING", null, true, false, "Periodicità Test")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("VN2366ED")]
        public long TSPERIOD_ING;

        [FieldBinding("TSVALMIN_ING", null, true, false, "Valore Minimo Test")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("VN3366ED")]
        public long TSVALMIN_ING;

        [FieldBinding("TSVALMAX_ING", null, true, false, "Valore Massimo Test")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("VN4366ED")]
        public long TSVALMAX_ING;

        [FieldBinding("TSSOGCRI_ING", null, true, false, "Soglia Critica Test")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("VN5366ED")]
        public long TSSOGCRI_ING;

        [FieldBinding("TSSOGATT_ING", null, true, false, "Soglia Attenzione Test")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("VN6366ED")]
        public long TSSOGATT_ING;

        /// <summary>
        /// OnAfterValidate rejects the record if both this and IDTIPSIS_UID are set, or if both are
        /// null.
        /// </summary>
        [FieldBinding("IDTIPCOM_UID", null, false, true, "Id Tipo Componente")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(COMP))]
        [PartNumber("WN0366ED")]
        public string IDTIPCOM_UID;

        [FieldBinding("IDTIPSIS_UID", null, false, true, "Id Tipo Sistema")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(SIST))]
        [PartNumber("WN1366ED")]
        public string IDTIPSIS_UID;

        /// <summary>
        /// Part of the duplicate key in OnBeforeCreate, together with IDDISPOS_UID and the
        /// component or system id, and the source row for the TS fields.
        /// </summary>
        [FieldBinding("IDTEST___UID", null, true, true, "Id Test")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(TEST))]
        [PartNumber("WN2366ED")]
        public string IDTEST_UID;

        /// <summary>
        /// base.OnAfterValidate is reached only when IDDISPOS_UID is set and exactly one of
        /// IDTIPCOM_UID and IDTIPSIS_UID is set. Any exception is turned into an ErrorMessage and
        /// false.
        /// </summary>
        protected override bool OnAfterValidate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // The record may refer to a component or to a system, not both.
                if (this.IDTIPCOM_UID != null && this.IDTIPSIS_UID != null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile selezionare entrambi i valori di Componente e Sistema. Si prega di selezionarne solo uno dei due.");

                    return false;
                }

                // Past the first check at most one of the two ids is set, so the second condition
                // holds only when neither is set.
                if (this.IDDISPOS_UID == null 
                    || (this.IDTIPCOM_UID == null && this.IDTIPSIS_UID == null))
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile salvare l'entità Rilevazione perché non sono stati selezionati tutti i campi obbligatori (Dispositivo, Componente oppure Sistema, Test).");

                    return false;
                }

                return base.OnAfterValidate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// The steps run in a fixed order: closed-session check, duplicate scan, test copy,
        /// normalisation, then base.OnBeforeCreate, and the first failing step returns false.
        /// Failed reads throw ErrorMessageException, which the catch turns back into an
        /// ErrorMessage and false.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                DateTime? aDataOra = null;
                // The server date is read up front because the executed branch below may need it
                // as the default reading date.
                if (!SqlServerDriver.GetServerDate(out aDataOra, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                SSTS aSessSstGrandParent = new SSTS();
                aSessSstGrandParent.ID_RGD = this.IDSSTEST_UID;
                if (!aSessSstGrandParent.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                // A non-null DATACHSS_DTC marks the session as closed, and no new reading may be
                // added to it.
                if (aSessSstGrandParent.DATACHSS_DTC.HasValue)
                {
                    theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile salvare la Rilevazione perché la sessione è stata chiusa in data: " + aSessSstGrandParent.DATACHSS_DTC.ToString());

                    return false;
                }

                RILE aRile = new RILE();
                System.Data.DataTable aArrRile = new System.Data.DataTable();

                // Loads into aArrRile the RILE rows that Read returns for a ParentReference to
                // this SSTS through IDSSTEST_UID.
                if (!aRile.Read(new BoundEntity.ParentReference(aSessSstGrandParent, "IDSSTEST_UID"), aArrRile, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                foreach (System.Data.DataRow aRow in aArrRile.Rows)
                {
                    // The same aRile instance is reloaded for each row.
                    aRile.LoadFromDataRow(aRow);

                    // The null checks on the stored ids mean two readings that both lack a
                    // component never match here. For example, a stored D, C, T against a new D,
                    // C, T is rejected, while a stored D, null, T falls through to the system
                    // check.
                    if (aRile.IDDISPOS_UID == this.IDDISPOS_UID &&
                        aRile.IDTIPCOM_UID != null && aRile.IDTIPCOM_UID == this.IDTIPCOM_UID &&
                        aRile.IDTEST_UID == this.IDTEST_UID)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile salvare la Rilevazione perché è stata trovata una Rilevazione che prevede già lo stesso Test per questo Dispositivo e questo Componente.");

                        return false;
                    }

                    if (aRile.IDDISPOS_UID == this.IDDISPOS_UID &&
                        aRile.IDTIPSIS_UID != null && aRile.IDTIPSIS_UID == this.IDTIPSIS_UID &&
                        aRile.IDTEST_UID == this.IDTEST_UID)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile salvare la Rilevazione perché è stata trovata una Rilevazione che prevede già lo stesso Test per questo Dispositivo e questo Sistema.");

                        return false;
                    }
                }

                if (this.IDTEST_UID != null)
                {
                    // Reads the TEST row in the same transaction and copies nine of its fields
                    // into the matching TS fields of this record.
                    TEST aTestParent = new TEST();
                    aTestParent.ID_RGD = this.IDTEST_UID;
                    if (!aTestParent.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    this.TSCODICE_TXC = aTestParent.CODICE_TXC;
                    this.TSISTRUZ_TXC = aTestParent.ISTRUZIO_TXC;
                    this.TSNOME_TXG = aTestParent.NOME_TXG;
                    this.TSPERIOD_ING = aTestParent.PERIODIC_ING;
                    this.TSSOGATT_ING = aTestParent.SOGLATTE_ING;
                    this.TSSOGCRI_ING = aTestParent.SOGLCRIT_ING;
                    this.TSVALMAX_ING = aTestParent.VALORMAX_ING;
                    this.TSVALMIN_ING = aTestParent.VALORMIN_ING;
                    this.TSVALRIF_TXG = aTestParent.VALRIFER_TXG;
                }

                // Unexecuted readings get value 0 and no date, and executed ones keep a supplied
                // date or take the server date read above. For example, ESEGUITO_SNG true with
                // DATARILE_DTC null gives DATARILE_DTC = aDataOra.
                if (!this.ESEGUITO_SNG)
                {
                    this.VALORE_ING = 0;

                    if (this.DATARILE_DTC.HasValue) this.DATARILE_DTC = null;
                }
                else
                {
                    if (!this.DATARILE_DTC.HasValue) this.DATARILE_DTC = aDataOra;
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
        /// Unlike create, there is no duplicate scan and no copy of TEST fields; a closed session
        /// only freezes the executed flag, value and date.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                DateTime? aDataOra = null;
                // As in OnBeforeCreate, the server date is fetched before any check, since the
                // executed branch may use it.
                if (!SqlServerDriver.GetServerDate(out aDataOra, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                SSTS aSessSstGrandParent = new SSTS();
                aSessSstGrandParent.ID_RGD = this.IDSSTEST_UID;
                if (!aSessSstGrandParent.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                // On a closed session the stored row is read and compared with this instance on
                // ESEGUITO_SNG, VALORE_ING and DATARILE_DTC, and other fields may still change.
                // The comparison uses the values as supplied, before the normalisation below, and
                // two null dates compare equal.
                if (aSessSstGrandParent.DATACHSS_DTC.HasValue)
                {
                    RILE aDbRILE = new RILE();
                    aDbRILE.ID_RGD = this.ID_RGD;
                    if (!aDbRILE.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    if (!(aDbRILE.ESEGUITO_SNG == this.ESEGUITO_SNG && aDbRILE.VALORE_ING == this.VALORE_ING &&
                        aDbRILE.DATARILE_DTC == this.DATARILE_DTC))
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile aggiornare la Rilevazione perché la sessione è stata chiusa in data: " + aSessSstGrandParent.DATACHSS_DTC.ToString());

                        return false;
                    }
                }

                // Same normalisation as OnBeforeCreate, so an update that sets ESEGUITO_SNG to
                // false also zeroes the value and clears the date.
                if (!this.ESEGUITO_SNG)
                {
                    this.VALORE_ING = 0;

                    if (this.DATARILE_DTC.HasValue) this.DATARILE_DTC = null;
                }
                else
                {
                    if (!this.DATARILE_DTC.HasValue) this.DATARILE_DTC = aDataOra;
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
        /// Bands returned by EvaluateResult.
        /// </summary>
        public enum TestResult
        {
            Normal,
            Warning,
            Critical
        }

        /// <summary>
        /// Classifies theValue on a scale from theMinValue to theMaxValue, which may run upward or
        /// downward. Equal min and max, or a value outside the range, throw NotSupportedException.
        /// When the warning and critical levels are equal, the Warning band disappears.
        /// </summary>
        public static TestResult EvaluateResult(long theValue, long theMinValue, long theMaxValue, long theWarningLevel, long theCriticalLevel)
        {
            if (theMinValue == theMaxValue) throw new NotSupportedException();

            if (theMinValue < theMaxValue)
            {
                // Ascending scale: each band includes its lower bound and excludes its upper one,
                // except theMaxValue, which counts as Critical. With min 0, max 100, warning 60,
                // critical 80: 30 is Normal, 70 Warning, 85 Critical, and 120 throws.
                if (theWarningLevel != theCriticalLevel)
                {
                    if (theValue >= theMinValue && theValue < theWarningLevel)
                        return TestResult.Normal;
                    else if (theValue >= theWarningLevel && theValue < theCriticalLevel)
                        return TestResult.Warning;
                    else if (theValue >= theCriticalLevel && theValue <= theMaxValue)
                        return TestResult.Critical;
                    else throw new NotSupportedException();
                }
                else
                {
                    // Only two bands remain here. With min 0, max 100 and both levels at 80, 79 is
                    // Normal and 80 Critical.
                    if (theValue >= theMinValue && theValue < theCriticalLevel)
                        return TestResult.Normal;
                    else if (theValue >= theCriticalLevel && theValue <= theMaxValue)
                        return TestResult.Critical;
                    else throw new NotSupportedException();
                }
            }
            else if (theMinValue > theMaxValue)
            {
                // Descending scale: the bands are mirrored, and each one excludes its lower bound.
                // With min 100, max 0, warning 40, critical 20: 50 is Normal, 40 Warning, 20
                // Critical, and -5 throws.
                if (theWarningLevel != theCriticalLevel)
                {
                    if (theValue <= theMinValue && theValue > theWarningLevel)
                        return TestResult.Normal;
                    else if (theValue <= theWarningLevel && theValue > theCriticalLevel)
                        return TestResult.Warning;
                    else if (theValue <= theCriticalLevel && theValue >= theMaxValue)
                        return TestResult.Critical;
                    else throw new NotSupportedException();
                }
                else
                {
                    if (theValue <= theMinValue && theValue > theCriticalLevel)
                        return TestResult.Normal;
                    else if (theValue <= theCriticalLevel && theValue >= theMaxValue)
                        return TestResult.Critical;
                    else throw new NotSupportedException();
                }
            }

            throw new NotSupportedException();
        }

    }
}
