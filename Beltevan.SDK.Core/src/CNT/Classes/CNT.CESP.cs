/*
 * Holds one record of table MDL_CNT_CESP, tied to a CATE category, and fills in its derived
 * amounts before the base entity creates or updates it. Both save hooks run the same steps. They
 * assign NUMERO_ING from the GETLASTASSETNUMBER query when it is zero, recompute the amortizable
 * and residual amounts, compute the gain only when a sale date is set, and reject a sale amount
 * that has no date. AggiornaImportoAmmortatoCespite rebuilds IMPATATO_IMP from the child CAMM rows
 * and then saves through Update. The label methods only read two PARM values.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.CNT.Queries;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [TableBinding("MDL_CNT_CESP")]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-CESP")]
    public class CESP : BoundEntity
    {
        #region Fields

        /// <summary>
        /// Key of the parent CATE row; GetSummary reads that row to show the category name, so a
        /// failed read makes the summary fail too.
        /// </summary>
        [FieldBinding("IDCATEG__UID", null, true, true, "Id Categoria Cespiti"), FieldRuleString("UID", false), ParentBinding(typeof(CATE)), PartNumber("BN5366QD")]
        public string IDCATEG_UID;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG", false), PartNumber("BN6366QD")]
        public string NOME_TXG;

        /// <summary>
        /// Zero means no number yet: both save hooks then replace it with the value returned by
        /// GetLastAssetNumber, used as is.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, true, true, "Numero"), FieldRuleNumeric("ING"), PartNumber("BN7366QD")]
        public long NUMERO_ING;

        [FieldBinding("PRODUTT__TXG", null, true, true, "Produttore"), FieldRuleString("TXG"), PartNumber("BN8366QD")]
        public string PRODUTT_TXG;

        [FieldBinding("MODELLO__TXG", null, true, true, "Modello"), FieldRuleString("TXG"), PartNumber("BN9366QD")]
        public string MODELLO_TXG;

        [FieldBinding("NUMSERIE_TXG", null, true, true, "Numero di Serie"), FieldRuleString("TXG"), PartNumber("CN0366QD")]
        public string NUMSERIE_TXG;

        [FieldBinding("DATAACQ__DTC", null, true, true, "Data di Acquisto"), FieldRuleDate(), PartNumber("CN1366QD")]
        public DateTime? DATAACQ_DTC;

        /// <summary>
        /// Whether this is null decides if IMPPLUSV_IMP is computed; when it is null, a non-zero
        /// IMPVEND_IMP blocks the save.
        /// </summary>
        [FieldBinding("DATAVEN__DTC", null, true, true, "Data di Vendita"), FieldRuleDate("DTC", false, 0L), PartNumber("CN2366QD")]
        public DateTime? DATAVEN_DTC;

        [FieldBinding("IMPACQUI_IMP", null, true, true, "Importo di Acquisto"), FieldRuleNumeric("IMP"), PartNumber("CN3366QD")]
        public decimal IMPACQUI_IMP;

        /// <summary>
        /// IMPABILE_IMP and IMPAMRES_IMP are overwritten by both save hooks, so values set on them
        /// before saving are lost.
        /// </summary>
        [FieldBinding("IMPABILE_IMP", null, true, true, "Importo Ammortabile"), FieldRuleNumeric("IMP"), PartNumber("CN4366QD")]
        public decimal IMPABILE_IMP;

        [FieldBinding("IMPATATO_IMP", null, true, true, "Importo Ammortato"), FieldRuleNumeric("IMP"), PartNumber("CN5366QD")]
        public decimal IMPATATO_IMP;

        [FieldBinding("IMPAMRES_IMP", null, true, true, "Importo Ammortabile Residuo"), FieldRuleNumeric("IMP"), PartNumber("CN6366QD")]
        public decimal IMPAMRES_IMP;

        [FieldBinding("IMPVEND__IMP", null, true, true, "Importo Vendita"), FieldRuleNumeric("IMP"), PartNumber("CN7366QD")]
        public decimal IMPVEND_IMP;

        [FieldBinding("IMPPLUSV_IMP", null, true, true, "Importo Plusvalenza"), FieldRuleNumeric("IMP"), PartNumber("CN8366QD")]
        public decimal IMPPLUSV_IMP;

        /// <summary>
        /// Both coefficients are plain multipliers of the purchase amount, with no division by 100;
        /// a zero in either makes the amortizable amount zero.
        /// </summary>
        [FieldBinding("COEFFCAT_NMC", null, true, true, "Coefficiente di Ammortamento della Categoria"), FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0d), PartNumber("CN9366QD")]
        public decimal COEFFCAT_NMC;

        [FieldBinding("COEFDPEF_NMC", null, true, true, "Coefficiente di Ammortamento DPEF"), FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0d), PartNumber("DN0366QD")]
        public decimal COEFDPEF_NMC;

        #endregion

        #region BoundEntity rule implementations
        /// <summary>
        /// Reads the parent CATE inside the caller's transaction and builds text such as
        /// "Categoria: Arredi - Nome: Scrivania"; a read failure or exception returns false with a
        /// null summary.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                CATE wCATE = new CATE();
                wCATE.ID_RGD = this.IDCATEG_UID;
                if (!wCATE.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theSummaryText = "Categoria: " + wCATE.NOME_TXG + " - Nome: " + this.NOME_TXG;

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
        /// When the sale check fails, this returns false without calling the base, but NUMERO_ING
        /// and the amounts already written to the object stay changed.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (NUMERO_ING == 0)
                {
                    long wLastAssetNumber = 0;
                    if (!GetLastAssetNumber(theSqlTransaction, out wLastAssetNumber, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    this.NUMERO_ING = wLastAssetNumber;
                }

                // Example: purchase 10000 with coefficients 0.20 and 0.50 gives 10000 × 0.20 ×
                // 0.50 = 1000 amortizable; with 300 already amortized the residual is 700, and it
                // goes negative if IMPATATO_IMP exceeds the amortizable amount.
                this.IMPABILE_IMP = this.IMPACQUI_IMP * this.COEFFCAT_NMC * this.COEFDPEF_NMC;
                this.IMPAMRES_IMP = this.IMPABILE_IMP - this.IMPATATO_IMP;

                if (this.DATAVEN_DTC != null)
                {
                    // Example: sale 12000, purchase 10000 and amortized 500 give 12000 − 10000 −
                    // 500 = 1500.
                    this.IMPPLUSV_IMP = this.IMPVEND_IMP - this.IMPACQUI_IMP - this.IMPATATO_IMP;
                }
                else
                {
                    // With no sale date and a zero sale amount, IMPPLUSV_IMP keeps whatever value
                    // it already had.
                    if (this.IMPVEND_IMP != 0)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Per calcolare l'Importo della Plusvalenza è obbligatorio indicare la Data di Vendita.");
                        return false;
                    }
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
        /// Repeats the create-time steps so the number and derived amounts also hold after edits.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (NUMERO_ING == 0)
                {
                    long wLastAssetNumber = 0;
                    if (!GetLastAssetNumber(theSqlTransaction, out wLastAssetNumber, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    this.NUMERO_ING = wLastAssetNumber;
                }

                this.IMPABILE_IMP = this.IMPACQUI_IMP * this.COEFFCAT_NMC * this.COEFDPEF_NMC;
                this.IMPAMRES_IMP = this.IMPABILE_IMP - this.IMPATATO_IMP;

                if (this.DATAVEN_DTC != null)
                {
                    this.IMPPLUSV_IMP = this.IMPVEND_IMP - this.IMPACQUI_IMP - this.IMPATATO_IMP;
                }
                else
                {
                    if (this.IMPVEND_IMP != 0)
                    {
                        theErrorMessage = new ErrorMessage("ATTENZIONE! Per calcolare l'Importo della Plusvalenza è obbligatorio indicare la Data di Vendita.");
                        return false;
                    }
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Runs the GETLASTASSETNUMBER custom query in the caller's transaction and returns the
        /// first column of its first row.
        /// </summary>
        private bool GetLastAssetNumber(SqlTransaction theSqlTransaction, out long theLastAssetNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable wDataTable = null;
                if (!SqlServerDriver.ReadCustomTable(new GETLASTASSETNUMBER(), theSqlTransaction, out wDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The unboxing cast needs the cell to hold exactly a long; an empty result, DBNull
                // or another numeric type throws, and the catch turns that into false with the
                // number set to 0.
                theLastAssetNumber = (long)(wDataTable.Rows[0][0]);
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theLastAssetNumber = 0;
                return false;
            }
        }

        /// <summary>
        /// Sums IMPORTO_IMP over the CAMM rows whose IDCESPIT_UID points to this record, then saves
        /// this record; any read, load or update failure returns false.
        /// </summary>
        public bool AggiornaImportoAmmortatoCespite(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                CAMM wCAMM = new CAMM();

                DataTable wDataTable = new DataTable();
                if (!wCAMM.Read(new ParentReference(this, "IDCESPIT_UID"), wDataTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Reset before summing so the total is rebuilt, not added to the stored value;
                // with no CAMM rows it stays 0, and rows of 200 and 300 give 500.
                this.IMPATATO_IMP = 0;

                foreach (DataRow wDataRow in wDataTable.Rows)
                {
                    wCAMM = new CAMM();
                    wCAMM.LoadFromDataRow(wDataRow);
                    this.IMPATATO_IMP += wCAMM.IMPORTO_IMP;
                }

                // Only UpdateResult.Success counts; any other result becomes an exception reported
                // as false.
                if (this.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #region Stampa etichetta
        /// <summary>
        /// Unlike the other methods, this reports failure by throwing ErrorMessageException instead
        /// of returning false; the value comes from the PARM key INVENTARIO_ETICHETTA_MODELLO.
        /// </summary>
        public void GetModelloEtichettaInventario(out string theValore)
        {
            ErrorMessage wErrorMessage = null;
            if (!PARM.StaticGetValore("INVENTARIO_ETICHETTA_MODELLO", out theValore, out wErrorMessage))
            {
                throw new ErrorMessageException(wErrorMessage);
            }
        }

        /// <summary>
        /// Same pattern as the model lookup, reading the INVENTARIO_ETICHETTA_STAMPANTE key.
        /// </summary>
        public void GetStampanteEtichettaInventario(out string theValore)
        {
            ErrorMessage wErrorMessage = null;
            if (!PARM.StaticGetValore("INVENTARIO_ETICHETTA_STAMPANTE", out theValore, out wErrorMessage))
            {
                throw new ErrorMessageException(wErrorMessage);
            }
        }
        #endregion
    }
}
