/*
 * Defines a bound entity for the MDL_PSW_RILE table whose create and update hooks check and
 * normalise a row before the base class persists it. Both hooks read the parent SSTS record by
 * IDSSTS_UID within the caller's SQL transaction and take the SQL Server date as the default
 * measurement date. Once that record's DATACHSS_DTC is set, creation is refused and updates may
 * not change the measured values. For rows flagged as executed, RilevaEsito then classifies
 * VALORE_ING against the four threshold fields and writes ESITO_TXC. EvaluateResult is a separate
 * static classifier that works on plain numbers, handles descending as well as ascending scales,
 * and is not called by the hooks.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_RILE")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-RILE")]
    public class RILE : BoundEntity
    {
        /// <summary>
        /// Optional link to a TEST record; when set at creation, OnBeforeCreate copies that
        /// record's name, reference values and instructions into TESTNOME_TXG, TESTVALR_TXG and
        /// TESTISTR_TXX.
        /// </summary>
        [FieldBinding("IDTEST___UID", null, true, false, "Id Test")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(TEST))]
        [PartNumber("RN5376JD")]
        public string IDTEST_UID;

        /// <summary>
        /// Parent session id; both hooks read the SSTS record with this id, so a row whose id does
        /// not resolve fails to save.
        /// </summary>
        [FieldBinding("IDSSTS___UID", null, false, false, "Id Sessione di Test della Versione")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(SSTS))]
        [PartNumber("RN6376JD")]
        public string IDSSTS_UID;

        /// <summary>
        /// Kept null while ESEGUITO_SNG is false; when it is true and no date was given, the hooks
        /// fill it with the SQL Server date.
        /// </summary>
        [FieldBinding("DATARILE_DTC", null, true, true, "Data della Rilevazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("RN1376JD")]
        public DateTime? DATARILE_DTC;

        /// <summary>
        /// Drives normalisation: false forces VALORE_ING to 0 and clears DATARILE_DTC, true
        /// triggers RilevaEsito.
        /// </summary>
        [FieldBinding("ESEGUITO_SNG", null, true, true, "Eseguito")]
        [FieldRuleBoolean("SNG")]
        [PartNumber("RN2376JD")]
        public bool ESEGUITO_SNG;

        [FieldBinding("NOTE_____TXC", null, true, true, "Note")]
        [FieldRuleString(0, 900, null, false, null)]
        [PartNumber("RN3376JD")]
        public string NOTE_TXC;

        /// <summary>
        /// Measured value compared by RilevaEsito against the threshold fields below; zeroed
        /// whenever ESEGUITO_SNG is false.
        /// </summary>
        [FieldBinding("VALORE___ING", null, true, true, "Valore")]
        [FieldRuleNumeric("ING")]
        [PartNumber("RN4376JD")]
        public Int64 VALORE_ING;

        [FieldBinding("SOGGNOME_TXG", null, false, true, "Nome del Soggetto del Test")]
        [FieldRuleString("TXG", true)]
        [PartNumber("RN7376JD")]
        public string SOGGNOME_TXG;

        [FieldBinding("SOGGID___UID", null, false, false, "Id del Soggetto del Test")]
        [FieldRuleString("UID", false)]
        [PartNumber("RN8376JD")]
        public string SOGGID_UID;

        [FieldBinding("TESTNOME_TXG", null, false, false, "Nome del Test")]
        [FieldRuleString("TXG", false)]
        [PartNumber("RN9376JD")]
        public string TESTNOME_TXG;

        [FieldBinding("TESTVALR_TXG", null, false, false, "Valori di riferimento del Test")]
        [FieldRuleString("TXG", false)]
        [PartNumber("SN0376JD")]
        public string TESTVALR_TXG;

        [FieldBinding("TESTISTR_TXX", null, false, false, "Istruzione operativa del Test")]
        [FieldRuleString("TXX", false)]
        [PartNumber("SN1376JD")]
        public string TESTISTR_TXX;

        /// <summary>
        /// Must not repeat among rows of the same session when a row is created; OnBeforeUpdate
        /// does not re-check it.
        /// </summary>
        [FieldBinding("POSIZION_ING", null, false, false, "Posizione")]
        [FieldRuleNumeric("ING")]
        [PartNumber("TN2376JD")]
        public Int64 POSIZION_ING;

        [FieldBinding("TIPO_____TXC", null, false, false, "Tipo")]
        [FieldRuleString(4, 4, null, false, null)]
        [PartNumber("TN3376JD")]
        public string TIPO_TXC;

        /// <summary>
        /// Warning threshold; when equal to SOGLCRIT_ING, RilevaEsito uses only the critical and
        /// positive bands.
        /// </summary>
        [FieldBinding("SOGLATTE_ING", null, true, true, "Soglia di Attenzione")]
        [FieldRuleNumeric("ING")]
        [PartNumber("VN0376KD")]
        public Int64 SOGLATTE_ING;

        [FieldBinding("SOGLCRIT_ING", null, true, true, "Soglia Critica")]
        [FieldRuleNumeric("ING")]
        [PartNumber("VN1376KD")]
        public Int64 SOGLCRIT_ING;

        [FieldBinding("VALORMAX_ING", null, true, true, "Valore Massimo")]
        [FieldRuleNumeric("ING")]
        [PartNumber("VN2376KD")]
        public Int64 VALORMAX_ING;

        [FieldBinding("VALORMIN_ING", null, true, true, "Valore Minimo")]
        [FieldRuleNumeric("ING")]
        [PartNumber("VN3376KD")]
        public Int64 VALORMIN_ING;

        /// <summary>
        /// Written only by RilevaEsito; it keeps its previous value when ESEGUITO_SNG is false or
        /// VALORE_ING lies outside every band.
        /// </summary>
        [FieldBinding("ESITO____TXC", null, true, false, "Esito della Rilevazione")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("VN4376KD")]
        public string ESITO_TXC;

        /// <summary>
        /// Runs before insertion inside the caller's transaction; returns false with
        /// theErrorMessage set to block the insert, and only hands over to the base hook after
        /// every check has passed and the fields have been normalised.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                SSTS theSSTS = new SSTS
                {
                    ID_RGD = IDSSTS_UID
                };
                // A failed session read is thrown rather than returned, so it reaches the caller
                // through the catch block, which builds a new ErrorMessage from the exception.
                if (!theSSTS.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                RILE theRILE = new RILE();
                DataTable theRILEs = new DataTable();
                // Loads every row bound to the same session through the IDSSTS___UID column into a
                // DataTable, so the position check can compare against them.
                if (!theRILE.Read(new ParentReference(theSSTS, "IDSSTS___UID"), theRILEs, theSqlTransaction, out theErrorMessage))
                {
                    return (false);
                }
                // Rejects a duplicate POSIZION_ING: with existing positions 1 and 2, a new row at
                // position 2 fails while position 3 passes; because POSIZION_ING is a non-nullable
                // Int64, an unset value is 0 and collides with any existing row at 0.
                foreach (DataRow theRow in theRILEs.Rows)
                {
                    RILE theExistingRILE = new RILE();
                    theExistingRILE.LoadFromDataRow(theRow);
                    if (theExistingRILE.POSIZION_ING == POSIZION_ING)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Posizione della Rilevazione non assegnabile in quanto già presente.");
                        return (false);
                    }
                }

                DateTime? theDateTime = null;
                // The server date is fetched before the closed-session check but is only used
                // later, as the default DATARILE_DTC.
                if (!SqlServerDriver.GetServerDate(out theDateTime, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // A non-null closing date on the session blocks any new row; the message includes
                // that date.
                if (theSSTS.DATACHSS_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile salvare la Rilevazione perché la sessione è stata chiusa in data: " + theSSTS.DATACHSS_DTC);
                    return (false);
                }

                if (IDTEST_UID != null)
                {
                    // A failing TEST read aborts the insert, so an IDTEST_UID that does not
                    // resolve cannot be saved.
                    TEST theTEST = new TEST();
                    theTEST.ID_RGD = IDTEST_UID;
                    if (!theTEST.Read(theSqlTransaction, out theErrorMessage))
                    {
                        return (false);
                    }

                    // Copies taken once at creation; OnBeforeUpdate does not refresh them if the
                    // TEST record changes later.
                    TESTISTR_TXX = theTEST.ISTRUZOP_TXX;
                    TESTNOME_TXG = theTEST.NOME_TXG;
                    TESTVALR_TXG = theTEST.VALRIFER_TXG;
                }
                // Not-executed rows are stored with value 0 and no date, whatever the caller
                // supplied.
                if (ESEGUITO_SNG == false)
                {
                    VALORE_ING = 0;
                    if (DATARILE_DTC != null)
                    {
                        DATARILE_DTC = null;
                    }
                }
                else
                {
                    if (DATARILE_DTC == null)
                    {
                        // A caller-supplied date is kept; only a missing one is replaced by the
                        // server date.
                        DATARILE_DTC = theDateTime;
                    }
                    // Classification happens only for executed rows and uses the thresholds and
                    // value on this instance as they stand, without reloading them from the TEST
                    // record.
                    RilevaEsito();
                }
                return (base.OnBeforeCreate(theSqlTransaction, out theErrorMessage));
            }
            catch (Exception theException)
            {
                // Any exception, including the ErrorMessageException thrown above, becomes a false
                // return with the exception wrapped in theErrorMessage.
                theErrorMessage = new ErrorMessage(theException);
                return (false);
            }
        }

        /// <summary>
        /// Update counterpart of OnBeforeCreate: it applies the same normalisation, but the
        /// closed-session rule only guards the executed flag, value and date, and neither the
        /// position nor the TEST copies are checked again.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                DateTime? theLastDateTime = null;

                if (!(SqlServerDriver.GetServerDate(out theLastDateTime, out theErrorMessage)))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                SSTS theSSTS = new SSTS
                {
                    ID_RGD = IDSSTS_UID
                };
                // Unlike creation, a failed session read here is returned directly instead of
                // thrown.
                if (!(theSSTS.Read(theSqlTransaction, out theErrorMessage)))
                {
                    return (false);
                }
                if (theSSTS.DATACHSS_DTC != null)
                {
                    // For a closed session the stored row is re-read by ID_RGD so the incoming
                    // values can be compared with it.
                    RILE theOldRILE = new RILE();
                    theOldRILE.ID_RGD = this.ID_RGD;
                    if (!theOldRILE.Read(theSqlTransaction, out theErrorMessage))
                    {
                        return (false);
                    }
                    // Comparison uses the values as submitted, before the normalisation below; a
                    // change to ESEGUITO_SNG, VALORE_ING or DATARILE_DTC is refused, while edits
                    // to other fields such as NOTE_TXC still go through.
                    if (theOldRILE.ESEGUITO_SNG != this.ESEGUITO_SNG || theOldRILE.VALORE_ING != VALORE_ING || theOldRILE.DATARILE_DTC != this.DATARILE_DTC)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Non è possibile aggiornare la Rilevazione perché la sessione è stata chiusa in data: " + theSSTS.DATACHSS_DTC);
                        return (false);
                    }
                }

                // Same normalisation as on creation, so an update that clears ESEGUITO_SNG also
                // zeroes the value and drops the date.
                if (ESEGUITO_SNG == false)
                {
                    VALORE_ING = 0;
                    if (DATARILE_DTC != null)
                    {
                        DATARILE_DTC = null;
                    }
                }
                else
                {
                    if (DATARILE_DTC == null)
                    {
                        DATARILE_DTC = theLastDateTime;
                    }
                    RilevaEsito();
                }
                return (base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage));
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return (false);
            }
        }

        /// <summary>
        /// Sets ESITO_TXC from VALORE_ING and the four threshold fields, testing bands from most to
        /// least severe so a value on a shared boundary takes the more severe label; with minimum
        /// 0, warning 10, critical 20 and maximum 30, a value of 15 gives Attenzione, 20 gives
        /// Critico and 10 gives Attenzione.
        /// </summary>
        private void RilevaEsito()
        {
            // Equal warning and critical thresholds leave no warning band, so only Critico and
            // Positivo are possible.
            if (SOGLATTE_ING == SOGLCRIT_ING)
            {
                if (VALORE_ING >= SOGLCRIT_ING && VALORE_ING <= VALORMAX_ING)
                {
                    ESITO_TXC = "Critico";
                    return;
                }
                if (VALORE_ING >= VALORMIN_ING && VALORE_ING <= SOGLCRIT_ING)
                {
                    ESITO_TXC = "Positivo";
                    return;
                }
                // Values outside both bands leave ESITO_TXC as it was.
                return;
            }

            if (VALORE_ING >= SOGLCRIT_ING && VALORE_ING <= VALORMAX_ING)
            {
                ESITO_TXC = "Critico";
                return;
            }
            if (VALORE_ING >= SOGLATTE_ING && VALORE_ING <= SOGLCRIT_ING)
            {
                ESITO_TXC = "Attenzione";
                return;
            }
            // Reached only below the warning threshold; a value under VALORMIN_ING or above
            // VALORMAX_ING matches no band and leaves ESITO_TXC unchanged.
            if (VALORE_ING >= VALORMIN_ING && VALORE_ING <= SOGLATTE_ING)
            {
                ESITO_TXC = "Positivo";
            }
        }

        /// <summary>
        /// Classifies a value on a scale whose direction comes from the order of the bounds: with
        /// theMinValue below theMaxValue severity rises with the value, otherwise it falls. Bands
        /// are closed at their lower end and open at the next threshold, so with min 0, warning 60,
        /// critical 80 and max 100, a value of 60 is Warning, 79 is Warning and 80 is Critical.
        /// </summary>
        public static TestResult EvaluateResult(long theValue, long theMinValue, long theMaxValue, long theWarningLevel, long theCriticalLevel)
        {
            if (theMinValue < theMaxValue)
            {
                // Equal warning and critical levels drop the Warning band, leaving Normal below
                // the critical level and Critical from it up to the maximum.
                if (theWarningLevel != theCriticalLevel)
                {
                    if (theValue >= theMinValue && theValue < theWarningLevel)
                    {
                        return (TestResult.Normal);
                    }
                    else if (theValue >= theWarningLevel && theValue < theCriticalLevel)
                    {
                        return (TestResult.Warning);
                    }
                    else if (theValue >= theCriticalLevel && theValue <= theMaxValue)
                    {
                        return (TestResult.Critical);
                    }
                }
                else
                {
                    if (theValue >= theMinValue && theValue < theCriticalLevel)
                    {
                        return (TestResult.Normal);
                    }
                    else if (theValue >= theCriticalLevel && theValue <= theMaxValue)
                    {
                        return (TestResult.Critical);
                    }
                }
            }
            else if (theMinValue > theMaxValue)
            {
                // Descending scale: with min 100, warning 40, critical 20 and max 0, a value of 50
                // is Normal, 40 is Warning and 20 is Critical.
                if (theWarningLevel != theCriticalLevel)
                {
                    if (theValue <= theMinValue && theValue > theWarningLevel)
                    {
                        return (TestResult.Normal);
                    }
                    else if (theValue <= theWarningLevel && theValue > theCriticalLevel)
                    {
                        return (TestResult.Warning);
                    }
                    else if (theValue <= theCriticalLevel && theValue >= theMaxValue)
                    {
                        return (TestResult.Critical);
                    }
                }
                else
                {
                    if (theValue <= theMinValue && theValue > theCriticalLevel)
                    {
                        return (TestResult.Normal);
                    }
                    else if (theValue <= theCriticalLevel && theValue >= theMaxValue)
                    {
                        return (TestResult.Critical);
                    }
                }
            }
            // Reached when theMinValue equals theMaxValue or the value lies outside every band,
            // such as 150 on the 0 to 100 scale, so callers get NotSupportedException rather than
            // a default result.
            throw (new NotSupportedException());
        }

        /// <summary>
        /// Severity levels returned by EvaluateResult, ordered from Normal at 0 to Critical at 2.
        /// </summary>
        public enum TestResult
        {
            Normal = 0,
            Warning = 1,
            Critical = 2
        }
    }
}
