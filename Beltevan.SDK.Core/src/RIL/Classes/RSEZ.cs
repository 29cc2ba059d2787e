/*
 * Maps one row of MDL_RIL_RSEZ, a child of REPO through IDREPO_UID, whose summary is simply its
 * TITOLO_TXG. Both save hooks manage POSIZION_ING among the rows sharing the same report: a zero
 * position is replaced by the value the RIL_GETLASTPOSITIONSEZIONE procedure returns, while a
 * nonzero one is compared with every sibling read through the parent REPO. Control goes to the
 * base hooks only once that step passes, and every read runs in the caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Taldaro.Logger;
namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
    [TableBinding("MDL_RIL_RSEZ")]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-RSEZ")]
    public class RSEZ : BoundEntity
    {
                
        /// <summary>
        /// Returns TITOLO_TXG as it is, so an unset title gives a null summary together with true.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = TITOLO_TXG;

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
        [FieldBinding("IDREPO___UID", null, false, false, "Id Report del Questionario")]
        [FieldRuleString("UID", true)]
        [PartNumber("CN1376ID")]
        [ParentBinding(typeof(REPO))]
        public string IDREPO_UID;
        [FieldBinding("TITOLO___TXG", null, true, true, "Titolo")]
        [FieldRuleString("TXG", true)]
        [PartNumber("BN9376ID")]
        public string TITOLO_TXG;
        [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("CN0376ID")]
        public long POSIZION_ING;
        [FieldBinding("INNPREF__TXX", null, true, true, "Prefisso Inner")]
        [FieldRuleString("TXX", false)]
        [PartNumber("VN3376JD")]
        public string INNPREF_TXX;
        [FieldBinding("INNSUFF__TXX", null, true, true, "Suffisso Inner")]
        [FieldRuleString("TXX", false)]
        [PartNumber("VN4376JD")]
        public string INNSUFF_TXX;
        [FieldBinding("OUTPREF__TXX", null, true, true, "Prefisso Outer")]
        [FieldRuleString("TXX", false)]
        [PartNumber("VN5376JD")]
        public string OUTPREF_TXX;
        [FieldBinding("OUTSUFF__TXX", null, true, true, "Suffisso Outer")]
        [FieldRuleString("TXX", false)]
        [PartNumber("VN6376JD")]
        public string OUTSUFF_TXX;
        [FieldBinding("CDZAND___SNG", null, true, true, "Verifica delle Condizioni con Operatore AND")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("XN6376JD")]
        public bool CDZAND_SNG;
        
        
        public RSEZ() : base() { }

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region Logica per la gestione della Posizione

                // Zero means no position was chosen: the position is fetched instead of checked,
                // so the fetched value is not compared with the siblings here.
                if (this.POSIZION_ING == 0)
                {
                    long posizione = 0;

                    if (!this.GetLastPositionNumber(theSqlTransaction, out posizione, out theErrorMessage))
                    {
                        return false;
                    }
                    else
                    {
                        // The stored position is exactly the first cell of the procedure's result,
                        // with nothing added to it.
                        this.POSIZION_ING = posizione;
                    }
                }
                else
                {
                    #region Leggo il report

                    // The parent REPO is read by id so that it can serve as the ParentReference
                    // below; a failed read stops the save with its error.
                    REPO repo = new REPO();

                    repo.ID_RGD = this.IDREPO_UID;

                    if (!repo.Read(theSqlTransaction, out theErrorMessage))
                    {
                        return false;
                    }

                    #endregion
                    #region Leggo le sezioni del report

                    RSEZ rsez = new RSEZ();

                    DataTable tableRsez = new DataTable();

                    // The column name has to be the padded IDREPO___UID from the FieldBinding, not
                    // the field name IDREPO_UID.
                    if (!rsez.Read(new ParentReference(repo, "IDREPO___UID"), tableRsez, theSqlTransaction, out theErrorMessage))
                    {
                        return false;
                    }

                    #endregion
                    #region Controllo se esiste già la posizione

                    // Example: siblings hold positions 1, 2 and 3; a new section with position 2
                    // is rejected and one with 4 passes. The new section has no stored row yet, so
                    // no self-exclusion is needed here.
                    foreach (DataRow currentRow in tableRsez.Rows)
                    {
                        rsez = new RSEZ();

                        rsez.LoadFromDataRow(currentRow);

                        if (rsez.POSIZION_ING == this.POSIZION_ING)
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Posizione della Sezione non assegnabile in quanto già presente.");

                            return false;
                        }
                    }

                    #endregion
                }

                #endregion

                // Reached only when the position is filled or found free; the base hook then runs
                // its own checks.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);

                return false;
            }
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region Logica per la gestione della Posizione

                // A zero position on update is also refilled from the procedure, without comparing
                // it to the siblings.
                if (this.POSIZION_ING == 0)
                {
                    long posizione = 0;

                    if (!this.GetLastPositionNumber(theSqlTransaction, out posizione, out theErrorMessage))
                    {
                        return false;
                    }
                    else
                    {
                        this.POSIZION_ING = posizione;
                    }
                }
                else
                {
                    #region Leggo il report

                    REPO repo = new REPO();

                    repo.ID_RGD = this.IDREPO_UID;

                    if (!repo.Read(theSqlTransaction, out theErrorMessage))
                    {
                        return false;
                    }

                    #endregion
                    #region Leggo le sezioni del report

                    RSEZ rsez = new RSEZ();

                    DataTable tableRsez = new DataTable();

                    if (!rsez.Read(new ParentReference(repo, "IDREPO___UID"), tableRsez, theSqlTransaction, out theErrorMessage))
                    {
                        return false;
                    }

                    #endregion
                    #region Controllo se esiste già la posizione

                    foreach (DataRow currentRow in tableRsez.Rows)
                    {
                        rsez = new RSEZ();

                        rsez.LoadFromDataRow(currentRow);

                        // Unlike on create, the row being updated is itself among the siblings, so
                        // it is skipped by comparing ids case-insensitively; without this, saving
                        // an unchanged position would always clash with itself. Example: section X
                        // at 2 saved again at 2 passes, but moving it to 3 while section Y holds 3
                        // fails.
                        if (rsez.ID_RGD.ToLower() != this.ID_RGD.ToLower() && rsez.POSIZION_ING == this.POSIZION_ING)
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Posizione della Sezione non assegnabile in quanto già presente.");

                            return false;
                        }
                    }

                    #endregion
                }

                #endregion

                // Control reaches the base update hook only after the position step succeeds.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);

                return false;
            }
        }

        #region GetLastPositionNumber

        /// <summary>
        /// Asks the procedure for a position for this section's report, keyed by IDREPO_UID;
        /// theLastPositionNumber is 0 on every failure path.
        /// </summary>
        private bool GetLastPositionNumber(SqlTransaction theSqlTransaction, out long theLastPositionNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                #region Read

                DataTable customTable = null;

                List<SqlParameter> sqlParameters = new List<SqlParameter>();

                sqlParameters.Add(new SqlParameter("@ID_REPORT", this.IDREPO_UID));

                if (!SqlServerDriver.ReadCustomTable("RIL_GETLASTPOSITIONSEZIONE", sqlParameters, theSqlTransaction, out customTable, out theErrorMessage))
                {
                    theLastPositionNumber = 0;

                    return false;
                }

                #endregion        

                // The cast needs the cell to hold a boxed long (SQL bigint); an int, a NULL or an
                // empty result throws, and the catch turns that into false with position 0.
                theLastPositionNumber = (long)customTable.Rows[0][0];

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);

                theLastPositionNumber = 0;

                return false;
            }
        }

        #endregion
    }
}
