/*
 * Maps a row of MDL_GES_SBVC, a child of SBGC tied to a CVOC item, that holds an amount and two
 * derived cost totals. AggiornaImportoOneri fills those totals from GETSITUAZIONECOSTI, which
 * needs the item, a centre id and a period id. When either id is missing, both ids are found by
 * reading the parent SBGC and then its BUCO. The row is written back only when a total changes,
 * inside the caller's transaction or one this method opens, commits and rolls back.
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
    [TableBinding("MDL_GES_SBVC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-GES-SBVC")]
    public class SBVC : BoundEntity
    {
        [FieldBinding("IDSBGC___UID", null, false, false, "Id Sub Budget per Gruppo di Costo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(SBGC))]
        [PartNumber("DN9376LD")]
        public string IDSBGC_UID;

        [FieldBinding("IDCVOC___UID", null, false, true, "Id Voce di Costo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CVOC))]
        [PartNumber("EN0376LD")]
        public string IDCVOC_UID;

        /// <summary>
        /// Passing theIdCentroDiCosto and theIdPeriodo lets a caller that updates many rows skip
        /// the parent reads, while null for either one triggers them. Errors are collected in a
        /// local variable and reach the caller only through the outer catch.
        /// </summary>
        public bool AggiornaImportoOneri(SqlTransaction theSqlTransaction, string theIdCentroDiCosto, string theIdPeriodo, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage _ErrorMessage = null;

                SqlTransaction _SqlTransaction = theSqlTransaction;

                if (theSqlTransaction == null)
                {
                    _SqlTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    string _IdPeriodo = theIdPeriodo;
                    string _IdCentroDiCosto = theIdCentroDiCosto;

                    // If either id is null, both are replaced from the BUCO, so a non-null id
                    // passed with a null partner is discarded.
                    if (_IdPeriodo == null | _IdCentroDiCosto == null)
                    {
                        // The parent SBGC and the BUCO are read in the working transaction, so
                        // uncommitted changes made earlier in it are visible.
                        SBGC _SBGC = new SBGC() { ID_RGD = this.IDSBGC_UID };

                        if (!_SBGC.Read(_SqlTransaction, out _ErrorMessage))
                        {
                            throw new ErrorMessageException(_ErrorMessage);
                        }

                        BUCO _BUCO = new BUCO() { ID_RGD = _SBGC.IDBUCO_UID };

                        if (!_BUCO.Read(_SqlTransaction, out _ErrorMessage))
                        {
                            throw new ErrorMessageException(_ErrorMessage);
                        }

                        _IdPeriodo = _BUCO.IDEPER_UID;
                        _IdCentroDiCosto = _BUCO.IDCNCO_UID;
                    }

                    DataTable _Result = null;

                    // The query runs in the same transaction as the parent reads and the update.
                    if (!SqlServerDriver.ReadCustomTable(
                        new GETSITUAZIONECOSTI() { INPUT_IDCVOC = { Value = this.IDCVOC_UID }, INPUT_IDCNCO = { Value = _IdCentroDiCosto }, INPUT_IDEPER = { Value = _IdPeriodo } }, _SqlTransaction, out _Result, out _ErrorMessage))
                    {
                        throw new ErrorMessageException(_ErrorMessage);
                    }

                    // Expects at least one row with both columns. An empty table or a DBNull value
                    // throws and rolls back a transaction this method owns.
                    decimal _ImportoImpegnato = Convert.ToDecimal(_Result.Rows[0]["IMPORTO_IMPEGNATO"]);
                    decimal _ImportoEffettivo = Convert.ToDecimal(_Result.Rows[0]["IMPORTO_EFFETTIVO"]);

                    // Example: a committed amount of 30 and an actual amount of 70 give
                    // ONERIIMP_IMP 100 and ONERI_IMP 70. If both fields already hold those values,
                    // no update is issued.
                    if (ONERIIMP_IMP != _ImportoImpegnato + _ImportoEffettivo || ONERI_IMP != _ImportoEffettivo)
                    {
                        ONERIIMP_IMP = _ImportoImpegnato + _ImportoEffettivo;
                        ONERI_IMP = _ImportoEffettivo;

                        if (UpdateRaw(_SqlTransaction, out _ErrorMessage) != BoundEntity.UpdateResult.Success)
                        {
                            throw new ErrorMessageException(_ErrorMessage);
                        }
                    }

                    // Commits only when this method opened the transaction.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(_SqlTransaction);
                    }
                }

                catch
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(_SqlTransaction);
                    }

                    // Rethrows the original exception unchanged, so the outer catch builds the
                    // returned message from it.
                    throw;
                }

                // The out parameter is cleared only after a successful run. Messages held in the
                // local variable are never returned on success.
                theErrorMessage = null;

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
        [PartNumber("DN8376LD")]
        public decimal IMPORTO_IMP = 0.000000M;

        /// <summary>
        /// Holds the actual cost amount, taken from IMPORTO_EFFETTIVO.
        /// </summary>
        [FieldBinding("ONERI____IMP", null, true, false, "Oneri")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("KN5376LD")]
        public decimal ONERI_IMP = 0.000000M;

        /// <summary>
        /// Holds the sum of the committed and actual cost columns, kept in step with them by
        /// AggiornaImportoOneri.
        /// </summary>
        [FieldBinding("ONERIIMP_IMP", null, true, false, "Oneri Impegnati")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("LN2386XD")]
        public decimal ONERIIMP_IMP = 0.000000M;
    }
}
