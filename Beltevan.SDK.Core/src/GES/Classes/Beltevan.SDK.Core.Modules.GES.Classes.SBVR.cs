/*
 * Maps a row of MDL_GES_SBVR, a child of SBGR tied to an RVOC item, that holds an amount and a
 * derived revenue total. AggiornaImportoRicavi reads the total from GETIMPUTAZIONICDRBYSBVR for
 * this row's id and always writes it back. It runs either inside the caller's transaction or
 * inside one it opens itself. SBGR calls it for each child after saving its own total.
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
    [TableBinding("MDL_GES_SBVR", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-GES-SBVR")]
    public class SBVR : BoundEntity
    {
        [FieldBinding("IDSBGR___UID", null, false, false, "Id Sub Budget per Gruppo di Ricavo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(SBGR))]
        [PartNumber("EN7376LD")]
        public string IDSBGR_UID;

        [FieldBinding("IDRVOC___UID", null, false, true, "Id Voce di Ricavo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RVOC))]
        [PartNumber("EN8376LD")]
        public string IDRVOC_UID;

        /// <summary>
        /// With a null transaction the method owns one: it commits on success and rolls back on
        /// failure. With a supplied transaction it only writes inside it, as SBGR does during its
        /// cascade.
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

                    // The query runs in the working transaction, so it sees uncommitted writes
                    // made there.
                    if (!SqlServerDriver.ReadCustomTable(
                        new GETIMPUTAZIONICDRBYSBVR() { INPUT_ID_SUBBUDGET_VCRICAV = { Value = this.ID_RGD } }, _SqlTransaction, out _Result, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Reads the first row's TOTALE_RICAVI. No rows or a DBNull value throws and
                    // lands in the rollback path.
                    decimal _RICAVI_IMP = Convert.ToDecimal(_Result.Rows[0]["TOTALE_RICAVI"]);

                    this.RICAVI_IMP = _RICAVI_IMP;

                    // Any result other than Success aborts the recomputation and rolls back a
                    // transaction this method owns.
                    if (this.UpdateRaw(_SqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Commits only a transaction this method opened.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(_SqlTransaction);
                    }
                }

                catch
                {
                    // Rolls back only an owned transaction. The exception thrown next is built
                    // from the last theErrorMessage set, not from the original exception.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(_SqlTransaction);
                    }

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

        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("EN6376LD")]
        public decimal IMPORTO_IMP = 0.000000M;

        /// <summary>
        /// Overwritten by AggiornaImportoRicavi on every call, even when the value is unchanged.
        /// </summary>
        [FieldBinding("RICAVI___IMP", null, true, false, "Ricavi")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("LN3376LD")]
        public decimal RICAVI_IMP = 0.000000M;
    }
}
