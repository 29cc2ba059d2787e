/*
 * Models one test of a PNTS test plan in MDL_PSW_TEST, with a position within the plan and a
 * numeric range split by an attention threshold and a critical threshold. OnAfterValidate checks
 * the thresholds against the range, which may run upward or downward. Before a create or update
 * the parent plan is read. A zero position is then filled from a stored query, a nonzero one is
 * checked for uniqueness among the plan's tests, and the reference text is rebuilt from the
 * thresholds. Before a delete, APPL and TSDP child rows are deleted and RILE rows are detached,
 * all within the caller's transaction.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_TEST", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-TEST")]

    public class TEST : BoundEntity
    {
        /// <summary>
        /// Parent test plan. The create and update hooks read the plan by this id, and their
        /// sibling position checks are keyed on it.
        /// </summary>
        [FieldBinding("IDPNTS___UID", null, false, false, "Id Piano di Test")]
        [FieldRuleString("UID", true)]
        [PartNumber("PN3376JD")]
        [ParentBinding(typeof(PNTS))]
        public string IDPNTS_UID;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, true)] 
        [PartNumber("ON5376JD")]
        public string CODICE_TXC;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)] 
        [PartNumber("ON7376JD")]
        public string NOME_TXG; 

        /// <summary>
        /// Boundary where values turn from normal to attention. When it equals SOGLCRIT_ING there
        /// is no attention band at all.
        /// </summary>
        [FieldBinding("SOGLATTE_ING", null, true, true, "Soglia di Attenzione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ON8376JD")]
        public long SOGLATTE_ING; 

        [FieldBinding("SOGLCRIT_ING", null, true, true, "Soglia Critica")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ON9376JD")]
        public long SOGLCRIT_ING;


        /// <summary>
        /// VALORMAX_ING may be below VALORMIN_ING, and the validation and the reference text then
        /// treat the range as running downward.
        /// </summary>
        [FieldBinding("VALORMAX_ING", null, true, true, "Valore Massimo")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("PN0376JD")]
        public long VALORMAX_ING;


        [FieldBinding("VALORMIN_ING", null, true, true, "Valore Minimo")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("PN1376JD")]
        public long VALORMIN_ING;


        /// <summary>
        /// Filled by CalcolaValoriRiferimento before each create and update, so any value a caller
        /// sets is overwritten.
        /// </summary>
        [FieldBinding("VALRIFER_TXG", null, true, false, "Valori di Riferimento")] 
        [FieldRuleString("TXG")] 
        [PartNumber("PN2376JD")]
        public string VALRIFER_TXG;

        /// <summary>
        /// Zero means unassigned: the before-create and before-update hooks then replace it with
        /// the value returned by GetLastPositionNumber.
        /// </summary>
        [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
        [FieldRuleNumeric("ING", 0)] 
        [PartNumber("TN1376JD")]
        public long POSIZION_ING; 
  
        [FieldBinding("ISTRUZOP_TXX", null, true, true, "Istruzione Operativa")]
        [FieldRuleString("TXX")] 
        [PartNumber("MN6376LD")]
        public string ISTRUZOP_TXX;

        /// <summary>
        /// Builds "code - name", e.g. "T01 - Pressure". String concatenation turns a null field
        /// into an empty piece.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = this.CODICE_TXC + " - " + this.NOME_TXG;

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
        /// Applies the threshold rules and hands over to the base hook only when all of them pass.
        /// Example with min 0 and max 100: critical must lie in 0..100 and must not be 0.
        /// Attention, unless it equals critical, must lie in 0..critical and must not be 0, so
        /// attention 60 with critical 80 passes and attention 90 with critical 80 fails.
        /// </summary>
        protected override bool OnAfterValidate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Equal bounds leave the range with no direction, so they are rejected before
                // either branch runs.
                if (this.VALORMAX_ING == this.VALORMIN_ING)
                {
                    theErrorMessage = new ErrorMessage("Valore Massimo e Valore Minimo non possono essere uguali.");
                    return false;
                }

                else if (this.VALORMAX_ING > this.VALORMIN_ING)
                {

                    // Critical equal to the minimum is refused explicitly, because the range check
                    // just below would accept it.
                    if (this.SOGLCRIT_ING == this.VALORMIN_ING)
                    {
                        theErrorMessage = new ErrorMessage("La Soglia di Critica non può essere uguale al Valore Minimo.");
                        return false;

                    }

                    if (this.SOGLCRIT_ING < this.VALORMIN_ING || this.SOGLCRIT_ING > this.VALORMAX_ING)
                    {
                        theErrorMessage = new ErrorMessage("Soglia Critica non compresa tra Valore Minimo e Valore Massimo.");
                        return false;
                    }

                    // Attention equal to critical is accepted without further checks and means the
                    // range has only normal and critical bands.
                    if (this.SOGLATTE_ING != this.SOGLCRIT_ING)
                    {

                        if (this.SOGLATTE_ING < this.VALORMIN_ING || this.SOGLATTE_ING > this.SOGLCRIT_ING)
                        {
                            theErrorMessage = new ErrorMessage("Soglia di Attenzione non compresa tra Valore Minimo e Soglia Critica.");
                            return false;
                        }

                        if (this.SOGLATTE_ING == this.VALORMIN_ING)
                        {
                            theErrorMessage = new ErrorMessage("La Soglia di Attenzione non può essere uguale al Valore Minimo.");
                            return false;

                        }
                    }
                }
                else
                {

                    // Downward range, e.g. min 100 and max 0: critical must lie in 0..100 and
                    // differ from 100. Attention, unless it equals critical, must lie in
                    // critical..100 and must not be 100, so attention 40 with critical 20 passes.
                    if (this.SOGLCRIT_ING == this.VALORMIN_ING)
                    {
                        theErrorMessage = new ErrorMessage("La Soglia di Critica non può essere uguale al Valore Massimo.");
                        return false;

                    }

                    if (this.SOGLCRIT_ING < this.VALORMAX_ING || this.SOGLCRIT_ING > this.VALORMIN_ING)
                    {
                        theErrorMessage = new ErrorMessage("Soglia Critica non compresa tra Valore Massimo e Valore Minimo.");
                        return false;
                    }

                    if (this.SOGLATTE_ING != this.SOGLCRIT_ING)
                    {
                        if (this.SOGLATTE_ING > this.VALORMIN_ING || this.SOGLATTE_ING < this.SOGLCRIT_ING)
                        {
                            theErrorMessage = new ErrorMessage("Soglia di Attenzione non compresa tra Soglia Critica e Valore Minimo.");
                            return false;
                        }

                        if (this.SOGLATTE_ING == this.VALORMIN_ING)
                        {
                            theErrorMessage = new ErrorMessage("La Soglia di Attenzione non può essere uguale al Valore Minimo.");
                            return false;

                        }
                    }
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
        /// Reads the parent plan first so that its reference can scope the sibling query. A failed
        /// read throws, and the catch turns it into a false result. The position is settled and the
        /// reference text rebuilt before the base hook runs.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                PNTS Piano_Di_Test = new PNTS();
                Piano_Di_Test.ID_RGD = this.IDPNTS_UID;

                if (!Piano_Di_Test.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage); 
                }
                
              
                // With no position given, the value from GetLastPositionNumber is used as is. If
                // that query fails, the hook returns false with its error.
                if (this.POSIZION_ING == 0)
                {
                    //Proponi il numero della posizione.
                    Int64 lastTestPositionNumber;
                    if (!this.GetLastPositionNumber(theSqlTransaction, out lastTestPositionNumber, out theErrorMessage))
                    {
                        return false;
                    }
                    this.POSIZION_ING = lastTestPositionNumber;
                }
                else
                {
                    //Prevenire l'inserimento di Posizioni duplicate. 
                    TEST new_test = new TEST();
                    DataTable available_tests = new DataTable(); 
                    if(new_test.Read(new ParentReference(Piano_Di_Test, "IDPNTS___UID"), available_tests, theSqlTransaction, out theErrorMessage) == false)
                    {
                        return false; 
                    }

                    // Any test of the same plan that already holds the requested position blocks
                    // the create. Unlike the update hook, no row is excluded by id here.
                    foreach (DataRow row in available_tests.Rows)
                    {
                        new_test = new TEST(); 
                        new_test.LoadFromDataRow(row);
                        if (new_test.POSIZION_ING == this.POSIZION_ING)
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Posizione del Test non assegnabile in quanto già presente.");
                            return false;
                        }
                        
                    }
                }

                // Rebuilds VALRIFER_TXG from the current range and thresholds.
                this.CalcolaValoriRiferimento();

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);

                return false;
            }
        }

        /// <summary>
        /// Follows the same steps as the create hook, except that the position check skips this
        /// row's own record, so keeping an unchanged position does not count as a duplicate.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                PNTS Piano_Di_Test = new PNTS();
                Piano_Di_Test.ID_RGD = this.IDPNTS_UID;

                if (!Piano_Di_Test.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }


                if (this.POSIZION_ING == 0)
                {
                    //Proponi il numero della posizione.
                    Int64 lastTestPositionNumber;
                    if (!this.GetLastPositionNumber(theSqlTransaction, out lastTestPositionNumber, out theErrorMessage))
                    {
                        return false;
                    }
                    this.POSIZION_ING = lastTestPositionNumber;
                }
                else
                {
                    //Prevenire l'inserimento di Posizioni duplicate. 
                    TEST new_test = new TEST();
                    DataTable available_tests = new DataTable();
                    if (new_test.Read(new ParentReference(Piano_Di_Test, "IDPNTS___UID"), available_tests, theSqlTransaction, out theErrorMessage) == false)
                    {
                        return false;
                    }

                    foreach (DataRow row in available_tests.Rows)
                    {
                        new_test = new TEST();
                        new_test.LoadFromDataRow(row);
                        // Ids are compared lower-cased, so the same id in a different letter case
                        // still counts as this row.
                        if (new_test.POSIZION_ING == this.POSIZION_ING && new_test.ID_RGD.ToLower() != this.ID_RGD.ToLower())
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Posizione del Test non assegnabile in quanto già presente.");
                            return false;
                        }

                    }
                }


                this.CalcolaValoriRiferimento();
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);

                return false;
            }
        }


        /// <summary>
        /// Clears the dependents of this test before the base delete hook runs. APPL rows and TSDP
        /// rows whose IDTEST___UID points here are deleted one by one, and RILE rows are kept but
        /// have their IDTEST_UID set to null. The first failing read, delete or update returns
        /// false at once.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Prima di cancellare il record corrente, cancella gli applicativi associati. 

                APPL get_Test_Applicativi = new APPL();
                DataTable test_Applicativi = new DataTable();

                if (!get_Test_Applicativi.Read(new ParentReference(this, "IDTEST___UID"), test_Applicativi, theSqlTransaction, out theErrorMessage))
                {
                    return false;
                }

                foreach (DataRow row in test_Applicativi.Rows)
                {
                    get_Test_Applicativi = new APPL();
                    get_Test_Applicativi.LoadFromDataRow(row);

                    // Each child is reloaded through Read in the same transaction before Delete,
                    // rather than deleted straight from the list row.
                    if (!get_Test_Applicativi.Read(theSqlTransaction, out theErrorMessage))
                    {
                        return false;
                    }
                    if (!get_Test_Applicativi.Delete(theSqlTransaction, null, out theErrorMessage))
                    {
                        return false;
                    }
                }

                TSDP tsdp = new TSDP();
                DataTable alltsdp = new DataTable();

                // TSDP rows are found by their IDTEST___UID only. Rows that name this test in
                // IDTESTDP_UID are not touched here.
                if (!tsdp.Read(new ParentReference(this, "IDTEST___UID"), alltsdp, theSqlTransaction, out theErrorMessage))
                {
                    return false;
                }

                foreach (DataRow row in alltsdp.Rows)
                {
                    tsdp = new TSDP();
                    tsdp.LoadFromDataRow(row);

                    if (!tsdp.Read(theSqlTransaction, out theErrorMessage))
                    {
                        return false;
                    }
                    if (!tsdp.Delete(theSqlTransaction, null, out theErrorMessage))
                    {
                        return false;
                    }
                }




                RILE Get_OSSERVAZIONI = new RILE();
                DataTable OSSERVAZIONI = new DataTable();

                if (!Get_OSSERVAZIONI.Read(new ParentReference(this, "IDTEST___UID"), OSSERVAZIONI, theSqlTransaction, out theErrorMessage))
                {
                    return false;
                }

                foreach (DataRow row in OSSERVAZIONI.Rows)
                {
                    Get_OSSERVAZIONI = new RILE();
                    Get_OSSERVAZIONI.LoadFromDataRow(row);
                    // Only rows that are still linked are updated. Update must report Success, and
                    // any other UpdateResult counts as failure.
                    if (Get_OSSERVAZIONI.IDTEST_UID != null)
                    {
                         Get_OSSERVAZIONI.IDTEST_UID = null;

                        if (Get_OSSERVAZIONI.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        {
                            return false;
                        }
                    }
                }

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Builds the reference text from the range and thresholds. Upward, min 0, max 100,
        /// attention 60 and critical 80 give "Normale: 0-59; Attenzione: 60-79; Critico: 80-100".
        /// With attention equal to critical at 80, the middle band is dropped: "Normale: 0-79;
        /// Critico: 80-100". Equal bounds give an empty string.
        /// </summary>
        private void CalcolaValoriRiferimento()
        {
            if (VALORMIN_ING < VALORMAX_ING) 
            {

                if (SOGLATTE_ING != SOGLCRIT_ING)
                {
                    this.VALRIFER_TXG = "Normale: " + Convert.ToString(this.VALORMIN_ING) + "-" + Convert.ToString(this.SOGLATTE_ING - 1) + "; ";
                    this.VALRIFER_TXG = this.VALRIFER_TXG + "Attenzione: " + Convert.ToString(this.SOGLATTE_ING) + "-" + Convert.ToString(this.SOGLCRIT_ING - 1) + "; ";
                    this.VALRIFER_TXG = this.VALRIFER_TXG + "Critico: " + Convert.ToString(this.SOGLCRIT_ING) + "-" + Convert.ToString(this.VALORMAX_ING);
                }
                else
                {
                    this.VALRIFER_TXG = "Normale: " + Convert.ToString(this.VALORMIN_ING) + "-" + Convert.ToString(this.SOGLCRIT_ING - 1) + "; ";
                    this.VALRIFER_TXG = this.VALRIFER_TXG + "Critico: " + Convert.ToString(this.SOGLCRIT_ING) + "-" + Convert.ToString(this.VALORMAX_ING); 
                }
            }
            else if (VALORMIN_ING > VALORMAX_ING)
            {
                // Downward ranges step band ends by +1 instead of -1: min 100, max 0, attention 40
                // and critical 20 give "Normale: 100-41; Attenzione: 40-21; Critico: 20-0".
                if (SOGLATTE_ING != SOGLCRIT_ING)
                {
                    this.VALRIFER_TXG = "Normale: " + Convert.ToString(this.VALORMIN_ING) + "-" + Convert.ToString(this.SOGLATTE_ING + 1) + "; ";
                    this.VALRIFER_TXG = this.VALRIFER_TXG + "Attenzione: " + Convert.ToString(this.SOGLATTE_ING) + "-" + Convert.ToString(this.SOGLCRIT_ING + 1) + "; ";
                    this.VALRIFER_TXG = this.VALRIFER_TXG + "Critico: " + Convert.ToString(this.SOGLCRIT_ING) + "-" + Convert.ToString(this.VALORMAX_ING);
                }
                else
                {
                    this.VALRIFER_TXG = "Normale: " + Convert.ToString(this.VALORMIN_ING) + "-" + Convert.ToString(this.SOGLCRIT_ING + 1) + "; ";
                    this.VALRIFER_TXG = this.VALRIFER_TXG + "Critico: " + Convert.ToString(this.SOGLCRIT_ING) + "-" + Convert.ToString(this.VALORMAX_ING);
                }
            }
            else
                this.VALRIFER_TXG = "";

        }

        private Boolean GetLastPositionNumber(SqlTransaction theSqlTransaction, out Int64 theLastPositionNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable customTable = null;

                List<SqlParameter> customSPParameters = new List<SqlParameter>();
                customSPParameters.Add(new SqlParameter("@ID_PIANO_TEST", IDPNTS_UID));


                if (SqlServerDriver.ReadCustomTable("PSW_GETLASTTESTPOSITIONNUMBER", customSPParameters,
                                                                        theSqlTransaction, out customTable,
                                                                        out theErrorMessage) == false)
                {

                    theLastPositionNumber = 0;

                    return false;
                }
                // The cell must hold a boxed Int64. An empty result or a value of another type
                // throws here and is caught below.
                theLastPositionNumber = (Int64)customTable.Rows[0][0];

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theLastPositionNumber = 0;
                return false;
            }
        }


    }
}
