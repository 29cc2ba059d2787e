/*
 * Binds VSET to table ERP_ARC_VSET. Its Detach method deletes one VOLU record, given by id,
 * together with the RECO rows whose IDVOLU___UID references it. Detach refuses a VOLU whose
 * CHIUSO_SNG is false and deletes the RECO rows before the VOLU row. It either joins a caller's
 * transaction or opens and finishes its own, and it reports failure through a bool and an
 * ErrorMessage rather than an exception.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using System.Data.SqlClient;


namespace Beltevan.SDK.Core.Modules.ARC.Classes
{
    [TableBinding("ERP_ARC_VSET")]
    [ModelNumber("TELNEREX-PRJ-ERP-ARC-VSET")]
    public class VSET : BoundEntity
    {

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true )]
        [PartNumber("WN3396AD")]
        public string NOME_TXG;

        public bool Detach(SqlTransaction theSqlTransaction, string theIdVolume, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // When theSqlTransaction is null, this method opens lSqlTransaction and must
                // commit or roll it back itself. Otherwise it only uses the caller's transaction
                // and leaves the commit or rollback to the caller.
                SqlTransaction lSqlTransaction = theSqlTransaction;

                if (theSqlTransaction == null)
                {
                    lSqlTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    VOLU lVOLUToDelete = new VOLU();

                    lVOLUToDelete.ID_RGD = theIdVolume;
                    if (!lVOLUToDelete.Read(lSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // A VOLU that is not closed stops the detach without an exception: the message
                    // names its PERCORSO_TXG, an owned transaction is rolled back here, and false
                    // is returned directly.
                    if (!lVOLUToDelete.CHIUSO_SNG)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! La procedura di Detach è stata arrestata perché il Volume non risulta Chiuso (" + lVOLUToDelete.PERCORSO_TXG + ")");
                        if (theSqlTransaction == null)
                        {
                            SqlServerDriver.RollbackTransaction(lSqlTransaction);
                        }
                        return false;
                    }

                    SEC.Classes.RECO lRECOSetItems = new SEC.Classes.RECO();

                    if (!lRECOSetItems.Delete(lSqlTransaction, new ParentReference(lVOLUToDelete, "IDVOLU___UID"), out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (!lVOLUToDelete.Delete(lSqlTransaction, null, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(lSqlTransaction);
                    }
                }
                catch (Exception)
                {
                    // For example, with no caller transaction, if the VOLU delete fails after the
                    // RECO delete succeeded, this rollback undoes both deletes; the rethrow then
                    // reaches the outer catch, which returns false.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(lSqlTransaction);
                    }

                    throw;
                }

                return true;
            }
            catch (Exception lException)
            {
                theErrorMessage = new ErrorMessage(lException);
                return false;
            }
        }
    }
}
