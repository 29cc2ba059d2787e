/*
 * Stores a row with three parent keys, a signed amount and a link to an owning record. Before each
 * create or update it finds that owner through TELNEREXGetProprietaAllocante, which reads a RECO
 * row, turns it into its bound entity and fetches that entity's summary. On create the resolved id
 * is written into IDRECO_UID. On both create and update, when the owner is an FPPG, the code
 * follows the FPPG to its FPAS and makes the amount negative for two document-type codes. Failures
 * come back as a false result with an ErrorMessage rather than as thrown exceptions.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Taldaro.SDK.Core.Fattura_PA;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Classe FPCC - Conti di Costo Fattura Passiva
    /// </summary>
    [TableBinding("MDL_CNT_FPCC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-FPCC")]
    public class FPCC : BoundEntity
    {
        /// <summary>
        /// Each of the three keys below has FieldRuleString("UID", true) and a ParentBinding, so it
        /// holds the id of a row of the named parent class.
        /// </summary>
        [FieldBinding("IDEPER___UID", null, true, true, "Id Perido dell'Esercizio")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(GES.Classes.EPER))]
        [PartNumber("KN1396AD")]
        public string IDEPER_UID = null;
        [FieldBinding("IDCNCO___UID", null, true, true, "Id Centro di Costo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(GES.Classes.CNCO))]
        [PartNumber("KN2396AD")]
        public string IDCNCO_UID = null;
        [FieldBinding("IDCVOC___UID", null, true, true, "Id Voce di Costo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CVOC))]
        [PartNumber("KN3396AD")]
        public string IDCVOC_UID = null;
        /// <summary>
        /// Holds the owning record, and is filled by OnBeforeCreate from TELNEREXGetProprietaAllocante,
        /// so callers need not set it before a create.
        /// </summary>
        [FieldBinding("IDRECO___UID", null, false, false, "Id Record Entità")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(SEC.Classes.RECO))]
        [PartNumber("SN6396BD")]
        public string IDRECO_UID = null;
        /// <summary>
        /// Metodo per ottenere la proprietà allocante
        /// </summary>
        /// <param name="theSqlTransaction">Eventuale transazione</param>
        /// <param name="theId">ID della proprietà</param>
        /// <param name="theSummary">Sintesi della proprietà</param>
        /// <param name="theBoundEntity">Entità associata alla proprietà</param>
        /// <param name="theErrorMessage">Errore restituito dalla chiamata</param>
        /// <returns>Risultato operazione</returns>
        public bool TELNEREXGetProprietaAllocante(System.Data.SqlClient.SqlTransaction theSqlTransaction, out string theId, out string theSummary, out BoundEntity theBoundEntity, out ErrorMessage theErrorMessage)
        {
            // Resolves the owner in three chained reads: the RECO row, then its bound entity, then
            // that entity's summary. Any failure reaches the outer catch, which builds
            // theErrorMessage from the exception, sets every out value back to null and returns
            // false.
            try
            {
                theErrorMessage = null;
                theId = null;
                theSummary = null;
                theBoundEntity = null;
                // With no caller transaction the method opens its own and must commit or roll it
                // back itself. A transaction passed in is used as it is and left open for the
                // caller to finish.
                System.Data.SqlClient.SqlTransaction transaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    transaction = SqlServerDriver.GetTransaction();
                }
                try
                {
                    string id_rgd = null;
                    // During a create with an owner entity present, the owner's ID_RGD is the key.
                    // Otherwise the key already stored in IDRECO_UID is used, which is the path an
                    // update takes.
                    if (RequireCreate() && OwnerEntity != null)
                    {
                        id_rgd = OwnerEntity.ID_RGD;
                    }
                    else
                    {
                        id_rgd = IDRECO_UID;
                    }
                    SEC.Classes.RECO reco = new SEC.Classes.RECO();             
                    reco.ID_RGD = id_rgd;
                    if (!reco.Read(transaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (!reco.GetBoundEntityInstance(transaction, out theBoundEntity, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (!theBoundEntity.GetSummary(transaction, out theSummary, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // theId is the bound entity's own ID_RGD, not the key used to read the RECO
                    // row. OnBeforeCreate stores this value in IDRECO_UID.
                    theId = theBoundEntity.ID_RGD;
                    // Commits only a transaction this method opened itself.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(transaction);
                    }
                }
                catch (System.Exception)
                {
                    // Rolls back only the locally opened transaction, then rethrows so the outer
                    // catch builds the false result.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(transaction);
                    }
                    throw;
                }
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theId = null;
                theSummary = null;
                theBoundEntity = null;
                return false;
            }
        }
        /// <summary>
        /// Before insert, resolves the owner, stores its id and, for an FPPG owner, adjusts the
        /// sign of the amount. The base hook runs last and its result is returned.
        /// </summary>
        protected override bool OnBeforeCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // determino proprietà allocante
                string id = null;
                string summary = null;
                BoundEntity parent = null;
                if (!TELNEREXGetProprietaAllocante(theSqlTransaction, out id, out summary, out parent, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Replaces any IDRECO_UID set by the caller with the resolved id, so the FPPG read
                // below uses that id.
                IDRECO_UID = id;
                // se fattura passiva
                if (parent is FPPG)
                {
                    // The FPPG is read by the id just stored. Its IDFPAS_UID leads to the FPAS
                    // whose document-type code decides the sign.
                    FPPG fppg = new FPPG();
                    fppg.ID_RGD = IDRECO_UID;
                    if (!fppg.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    FPAS fpas = new FPAS();
                    fpas.ID_RGD = fppg.IDFPAS_UID;
                    if (!fpas.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // For these two codes only a positive amount is negated, e.g. 150.00 becomes
                    // -150.00. A value that is zero or already negative is left unchanged, so
                    // saving the same row again does not flip it back.
                    if (fpas.TIPODOCM_TXC == "TD04" || fpas.TIPODOCM_TXC == "TD08")
                    {
                        if (IMPORTO_IMP > 0)
                        {
                            IMPORTO_IMP = 0 - IMPORTO_IMP;
                        }
                    }
                }
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Applies the same owner check and sign rule as OnBeforeCreate, but IDRECO_UID is not
        /// reassigned here. The FPPG is read by the id already stored on the row.
        /// </summary>
        protected override bool OnBeforeUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // determino proprietà allocante
                string id = null;
                string summary = null;
                BoundEntity parent = null;
                // Called here only to learn the owner's type; the id and summary it returns are
                // not used.
                if (!TELNEREXGetProprietaAllocante(theSqlTransaction, out id, out summary, out parent, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // se fattura passiva
                if (parent is FPPG)
                {
                    FPPG fppg = new FPPG();
                    fppg.ID_RGD = IDRECO_UID;
                    if (!fppg.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    FPAS fpas = new FPAS();
                    fpas.ID_RGD = fppg.IDFPAS_UID;
                    if (!fpas.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (fpas.TIPODOCM_TXC == "TD04" || fpas.TIPODOCM_TXC == "TD08")
                    {
                        if (IMPORTO_IMP > 0)
                        {
                            IMPORTO_IMP = 0 - IMPORTO_IMP;
                        }
                    }
                }
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Signed amount: the create and update hooks may negate it, and the rule allows values
        /// from -999999999999 to 999999999999.
        /// </summary>
        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0.000000)]
        [PartNumber("JN9396AD")]
        public decimal IMPORTO_IMP = 0.000000M;
    }
}
