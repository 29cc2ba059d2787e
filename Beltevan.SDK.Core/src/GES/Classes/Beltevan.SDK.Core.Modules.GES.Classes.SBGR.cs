/*
 * Maps a row of MDL_GES_SBGR that is linked to a BURI parent and an RGRU parent and holds an
 * amount and a derived revenue total. Deleting a row first deletes its SBVR children.
 * AggiornaImportoRicavi recomputes the total from a query, saves it, and then makes every child
 * SBVR recompute its own total. All of this runs inside one transaction, which the caller either
 * supplies or leaves to this method to open and close.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.GES.Queries;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.GES.Classes
{
    [TableBinding("MDL_GES_SBGR", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-GES-SBGR")]
    public class SBGR : BoundEntity
    {
        [FieldBinding("IDBURI___UID", null, false, false, "Id Budget del Centro di Ricavo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(BURI))]
        [PartNumber("EN3376LD")]
        public string IDBURI_UID;

        [FieldBinding("IDRGRU___UID", null, false, true, "Id Gruppo di Ricavo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RGRU))]
        [PartNumber("EN4376LD")]
        public string IDRGRU_UID;

        /// <summary>
        /// Runs before this row is deleted within theSqlTransaction. Child SBVR rows whose
        /// IDSBGR___UID points here are deleted first, and the base hook runs only if that
        /// succeeds, so a failed child delete stops the parent delete.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                SBVR _SBVR = new SBVR();

                if (!_SBVR.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDSBGR___UID"), out theErrorMessage))
                {
                    return false;
                }

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);

                return false;
            }
        }

        /// <summary>
        /// Pass null to let the method open its own transaction, commit it on success and roll it
        /// back on any failure. Pass an existing transaction to keep every write in it and leave
        /// the commit or rollback to the caller.
        /// </summary>
        public bool AggiornaImportoRicavi(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                SqlTransaction _SqlTransaction = theSqlTransaction;

                if (theSqlTransaction == null)
                {
                    _SqlTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    DataTable _Result = null;

                    // The total is read inside the same transaction, so it sees changes made
                    // earlier in that transaction that are not yet committed.
                    if (!SqlServerDriver.ReadCustomTable(
                        new GETIMPUTAZIONICDRBYSBGR() { INPUT_ID_SUBBUDGET_GRRICAV = { Value = this.ID_RGD } }, _SqlTransaction, out _Result, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Takes the first row's TOTALE_RICAVI. An empty result or a DBNull value
                    // throws here, which rolls back a transaction that this method owns.
                    decimal _RICAVI_IMP = Convert.ToDecimal(_Result.Rows[0]["TOTALE_RICAVI"]);

                    // The row is written back even when the new total equals the stored one.
                    this.RICAVI_IMP = _RICAVI_IMP;

                    // The update counts as successful only when the result is Success. Any other
                    // result aborts the whole recomputation.
                    if (this.UpdateRaw(_SqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Children are recomputed only after the parent's total is saved. Each child
                    // is loaded from its row and updated in the same transaction, and the first
                    // failure stops the loop.
                    SBVR _SBVR = new SBVR();

                    DataTable _Table = new DataTable();

                    if (!_SBVR.Read(new ParentReference(this, "IDSBGR___UID"), _Table, _SqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    foreach (DataRow _CurrentRow in _Table.Rows)
                    {
                        SBVR _SBVR2 = new SBVR();

                        _SBVR2.LoadFromDataRow(_CurrentRow);

                        if (!_SBVR2.AggiornaImportoRicavi(_SqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    // Commits only a transaction this method opened, and leaves a caller's
                    // transaction open.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(_SqlTransaction);
                    }
                }

                catch
                {
                    // Rolls back only a transaction this method owns.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(_SqlTransaction);
                    }

                    // The original exception is replaced by one built from the last
                    // theErrorMessage set in the try block, and the outer catch turns that into
                    // the returned message.
                    throw new ErrorMessageException(theErrorMessage);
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
        /// Starts at zero. AggiornaImportoRicavi does not change it.
        /// </summary>
        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("EN2376LD")]
        public decimal IMPORTO_IMP = 0.000000M;

        /// <summary>
        /// Set by AggiornaImportoRicavi from the TOTALE_RICAVI column and saved together with the
        /// rest of the row.
        /// </summary>
        [FieldBinding("RICAVI___IMP", null, true, false, "Ricavi")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("LN2376LD")]
        public decimal RICAVI_IMP = 0.000000M;
    }
}
