/*
 * Holds one allocation of an amount to a cost centre (CNCO) under a parent FPIM record. After each
 * create, update or delete, the BUCO records returned by GETBUDGETCOSTOBYFPIC for this record are
 * reread and told to recompute their charges, inside the caller's transaction. On delete,
 * OnBeforeDelete captures those BUCO rows into a field while the record still exists, and
 * OnAfterDelete uses them, so both hooks must run in that order on the same instance.
 * ImportoAttribuibile separately reports how much of the parent's total is still unallocated.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    using System;
    using System.Data;
    using System.Data.SqlClient;

    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;
    using Beltevan.SDK.Core.Modules.GES.Classes;
    using Beltevan.SDK.Core.Modules.CNT.Queries;

    [TableBinding("MDL_CNT_FPIC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-FPIC")]
    public class FPIC : BoundEntity
    {
        /// <summary>
        /// Parent FPIM key; ImportoAttribuibile reads that parent and every FPIC sharing this
        /// value.
        /// </summary>
        [FieldBinding("IDFPIM___UID", null, false, false, "Id Imputazione Riga Fattura Passiva")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(FPIM))]
        [PartNumber("HN6376LD")]
        public string IDFPIM_UID;

        [FieldBinding("IDCNCO___UID", null, true, true, "Id Centro di Costo")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(CNCO))]
        [PartNumber("HN7376LD")]
        public string IDCNCO_UID;

        /// <summary>
        /// Allocated amount; ImportoAttribuibile subtracts the stored value of each sibling from
        /// the parent's total.
        /// </summary>
        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [FieldRuleNumeric("IMP")]
        [PartNumber("HN5376LD")]
        public decimal IMPORTO_IMP = 0.000000m;

        /// <summary>
        /// BUCO rows captured by OnBeforeDelete; null tells AggiornaImportoOneriMaturatiBudgetCosto
        /// to query them fresh. Create and update reset it, so rows left from an earlier delete on
        /// this instance are never reused.
        /// </summary>
        private System.Data.DataTable ourDataTable_BUCO;

        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                this.ourDataTable_BUCO = null;

                // Any failure becomes an exception, so the catch reports it as a false result
                // carrying its message.
                if (!this.AggiornaImportoOneriMaturatiBudgetCosto(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }

            catch (Exception The_Exception)
            {
                theErrorMessage = new ErrorMessage(The_Exception);
                return false;
            }
        }

        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                this.ourDataTable_BUCO = null;

                if (!this.AggiornaImportoOneriMaturatiBudgetCosto(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }

            catch (Exception The_Exception)
            {
                theErrorMessage = new ErrorMessage(The_Exception);
                return false;
            }
        }

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Queried before deletion, while the record still exists under its ID_RGD, so
                // OnAfterDelete can still reach the budget cost records tied to it.
                this.ourDataTable_BUCO = new DataTable();

                if (!SqlServerDriver.ReadCustomTable(new GETBUDGETCOSTOBYFPIC() { INPUT_ID_FPIC = { Value = this.ID_RGD } }, theSqlTransaction, out this.ourDataTable_BUCO, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }

            catch (Exception The_Exception)
            {
                theErrorMessage = new ErrorMessage(The_Exception);
                return false;
            }
        }

        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Uses the rows captured in OnBeforeDelete; if that hook did not fill the field on
                // this instance, the helper queries again.
                if (!this.AggiornaImportoOneriMaturatiBudgetCosto(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The captured rows are not needed past this delete, so the field is released.
                if (this.ourDataTable_BUCO != null)
                {
                    this.ourDataTable_BUCO = null;
                }

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }

            catch (Exception The_Exception)
            {
                theErrorMessage = new ErrorMessage(The_Exception);
                return false;
            }
        }

        /// <summary>
        /// Recomputes charges on each BUCO linked to this record, using the captured table when
        /// present and otherwise running GETBUDGETCOSTOBYFPIC with this ID_RGD. Each BUCO is loaded
        /// by the row's ID_______RGD value and updated in turn within the transaction; the first
        /// failure stops the loop and returns false, while earlier updates stay in the transaction.
        /// An empty result updates nothing and returns true.
        /// </summary>
        private bool AggiornaImportoOneriMaturatiBudgetCosto(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            System.Data.DataTable The_DataTable;

            BUCO The_BUCO;
            string The_Import_ID_BUCO;

            try
            {
                theErrorMessage = null;

                The_DataTable = null;

                if (this.ourDataTable_BUCO == null)
                {
                    if (!SqlServerDriver.ReadCustomTable(new GETBUDGETCOSTOBYFPIC() { INPUT_ID_FPIC = { Value = this.ID_RGD } }, theSqlTransaction, out The_DataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    The_DataTable = this.ourDataTable_BUCO;
                }

                foreach (DataRow The_DataRow in The_DataTable.Rows)
                {
                    The_Import_ID_BUCO = The_DataRow["ID_______RGD"].ToString();

                    The_BUCO = new BUCO() { ID_RGD = The_Import_ID_BUCO };

                    if (!The_BUCO.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (!The_BUCO.AggiornaImportoOneri(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                return true;
            }

            catch (Exception The_Exception)
            {
                theErrorMessage = new ErrorMessage(The_Exception);
                return false;
            }
        }

        /// <summary>
        /// Calcola l'importo attribuibile all'insieme dei record child collegati alla stessa riga figlia.E visualizzabile l'attribuile (def. FPRG-FPIM).
        /// </summary>
        /// <param name="theImportoAttribuibile">Importo attribuibile.</param>
        /// <param name="theErrorMessage">Messaggio di errore.</param>
        public bool ImportoAttribuibile(out decimal theImportoAttribuibile, out ErrorMessage theErrorMessage)
        {
            System.Data.DataTable The_DataTable;

            FPIM The_FPIM;
            FPIC The_FPIC;

            try
            {
                theImportoAttribuibile = 0.000000m;

                The_FPIM = new FPIM();
                The_FPIM.ID_RGD = this.IDFPIM_UID;

                // Read without a SqlTransaction, unlike the hooks above.
                if (!The_FPIM.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                decimal The_ImportoTotale = The_FPIM.IMPTOTAL_IMP;

                The_DataTable = new DataTable();

                The_FPIC = new FPIC();

                // Loads every FPIC whose IDFPIM___UID matches the parent, including this record if
                // it is already stored; its stored amount counts, not an unsaved in-memory
                // IMPORTO_IMP.
                if (!The_FPIC.Read(new BoundEntity.ParentReference(The_FPIM, "IDFPIM___UID"), The_DataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow The_DataRow in The_DataTable.Rows)
                {
                    The_FPIC = new FPIC();

                    The_FPIC.LoadFromDataRow(The_DataRow);

                    // Example: a total of 1000 with siblings of 300 and 200 leaves 500;
                    // allocations above the total give a negative result, which is not clamped.
                    The_ImportoTotale = The_ImportoTotale - The_FPIC.IMPORTO_IMP;
                }

                theImportoAttribuibile = The_ImportoTotale;

                return true;
            }

            catch (Exception The_Exception)
            {
                theErrorMessage = new ErrorMessage(The_Exception);

                // On failure the out value is 0.
                theImportoAttribuibile = default;

                return false;
            }
        }
    }
}
