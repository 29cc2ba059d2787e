/*
 * Stores one RDEL record: under a RIUN, one RCON delegates to another RCON, with an optional
 * DMS.Classes.FPTR document, a vote count and a withdrawal date (DTRITIRO_DTC). Validate and the
 * before-create and before-update hooks check business rules by reading related RIUN, RCON, RCPR
 * and stored RDEL rows inside the caller's SqlTransaction. They return false with a
 * LogicalViolation message when a rule fails. After a create, update or delete, the parent RIUN is
 * re-read and AggiornaAventiDirittoVoti is called on it. RitiraDelega marks the delegation as
 * withdrawn by stamping DTRITIRO_DTC with the database server date. It opens its own transaction
 * when the caller passes none.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using DMS = Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{

    /// <summary>
    /// Classe implementante l'entry: <b>RDEL</b>
    /// </summary>
    [TableBinding("MDL_ORG_RDEL", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ORG-RDEL")]

    public class RDEL : BoundEntity
    {

        // ||----------------------------------------------------------------||
        // ||                         Member Variables                       ||
        // ||----------------------------------------------------------------||

        [FieldBinding("IDRIUN___UID", null, false, false, "Id Riunione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RIUN))]
        [PartNumber("XN0386ZD")]
        public string IDRIUN_UID;

        [FieldBinding("IDDOCUM__UID", null, true, true, "Id FPTR Documento della Delega")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(DMS.Classes.FPTR))]
        [PartNumber("XN3386ZD")]
        public string IDDOCUM_UID;

        /// <summary>
        /// The delegator and the delegate both point at RCON rows. Validate and OnBeforeCreate
        /// compare these ids case-insensitively through ToLower, so ids differing only in letter
        /// case count as the same person.
        /// </summary>
        [FieldBinding("IDRCONDN_UID", null, false, true, "Id Convocato della Riunione Delegante")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RCON))]
        [PartNumber("XN6386ZD")]
        public string IDRCONDN_UID;

        [FieldBinding("IDRCONDT_UID", null, false, true, "Id Convocato della Riunione Delegato")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RCON))]
        [PartNumber("XN7386ZD")]
        public string IDRCONDT_UID;

        /// <summary>
        /// Starts at zero. None of this class's hooks read it: Validate checks the delegator RCON's
        /// own VOTI_NMC instead.
        /// </summary>
        [FieldBinding("VOTI_____NMC", null, true, true, "Numero di Voti")]
        [FieldRuleNumeric(0, 999999999999, 3, 0)]
        [PartNumber("YN1386ZD")]
        public decimal VOTI_NMC = 0.000000M;

        /// <summary>
        /// Null means the delegation is still open. OnBeforeCreate compares only against RDEL rows
        /// where this is null, and RitiraDelega is the method here that sets it.
        /// </summary>
        [FieldBinding("DTRITIRO_DTC", null, true, false, "Data Ritiro Delega")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [PartNumber("XN5386ZD")]
        public DateTime? DTRITIRO_DTC;

        // ||----------------------------------------------------------------||
        // ||                        Public Methods                          ||
        // ||----------------------------------------------------------------||

        /// <summary>
        /// Restituisce vero se i dati dei campi sono validi.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL</param>
        /// <param name="theErrorMessage">Messaggio di errore relativo all'anomalia</param>
        /// <returns>True se i dati sono validi</returns>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Every exception in this block, including a NullReferenceException from ToLower on a
            // null id, is caught below and turned into a false result with an ErrorMessage built
            // from the exception.
            try
            {
                // Example: delegator "AB12" and delegate "ab12" are treated as the same RCON and
                // rejected before any database read.
                if (IDRCONDN_UID.ToLower() == IDRCONDT_UID.ToLower())
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile indicare il Delegante ed il Delegato con la stessa persona.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // Loads the delegator RCON by id. A failed Read is thrown as
                // ErrorMessageException, so the catch replaces the read's message with new
                // ErrorMessage(e).
                RCON RCONDN = new RCON();
                RCONDN.ID_RGD = IDRCONDN_UID;
                if (!RCONDN.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Only an exact zero is rejected. A delegator holding 0.5 votes passes, because
                // VOTI_NMC is a decimal and the test is equality.
                if (RCONDN.VOTI_NMC == 0.0M)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile indicare questo Delegante perché non è in possesso di voti per la Delega.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // Base field validation runs only after both delegation-specific checks pass.
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Runs two checks before insert: no chains with open delegations in the same RIUN, and no
        /// open RCPR row for the delegator. It does not call a base implementation; returning true
        /// lets the create proceed.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Check delle Deleghe verso questa Riunione. 
                RIUN RIUN = new RIUN();
                // The RIUN is read so that it can serve as the parent in the ParentReference query
                // below.
                RIUN.ID_RGD = IDRIUN_UID;
                if (!RIUN.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                RDEL RDEL = new RDEL();
                DataTable dtRDEL = new DataTable();
                // Fills dtRDEL with every RDEL row whose IDRIUN___UID column matches this RIUN,
                // withdrawn rows included. They are filtered in the loop.
                if (!RDEL.Read(new ParentReference(RIUN, "IDRIUN___UID"), dtRDEL, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Example: an open row has delegator A and delegate B. A new B→C is rejected at
                // the first test, because new delegator B is already a delegate. A new C→A is
                // rejected at the second test, because new delegate A is already a delegator. Once
                // that row has a DTRITIRO_DTC, neither test applies to it.
                foreach (DataRow rowRDEL in dtRDEL.Rows)
                {
                    // The local RDEL is reused: each row is loaded into a fresh instance, so no
                    // field carries over from the previous row.
                    RDEL = new RDEL();
                    RDEL.LoadFromDataRow(rowRDEL);
                    if (RDEL.DTRITIRO_DTC == null)
                    {
                        if (IDRCONDN_UID.ToLower() == RDEL.IDRCONDT_UID.ToLower())
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Esiste già una Delega in cui il Delegante è già stato indicato come Delegato.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }

                        if (IDRCONDT_UID.ToLower() == RDEL.IDRCONDN_UID.ToLower())
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Esiste già una Delega in cui il Delegato è già stato indicato come Delegante.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                }

                // Consente di creare delle Deleghe solo se il Delegante non ha una presenza attiva nella Riunione.
                RCON RCON = new RCON();
                // Reads the delegator RCON again, this time as the parent for the RCPR query on
                // the IDRCON___UID column.
                RCON.ID_RGD = IDRCONDN_UID;
                if (!RCON.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                RCPR RCPR = new RCPR();
                DataTable dtRCPR = new DataTable();
                if (!RCPR.Read(new ParentReference(RCON, "IDRCON___UID"), dtRCPR, theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow rowRCPR in dtRCPR.Rows)
                {
                    RCPR = new RCPR();
                    RCPR.LoadFromDataRow(rowRCPR);
                    // Any RCPR row with a null DATAUSCI_DTC blocks the create. If the delegator
                    // has no RCPR rows, or every row has DATAUSCI_DTC set, the create is allowed.
                    if (RCPR.DATAUSCI_DTC == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile creare la Delega perché il Delegante ha una presenza registrata attiva nella Riunione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                // Reached only when no open delegation conflicts and the delegator has no open
                // RCPR row.
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// theNeedReload is left unchanged. The only work is the vote-entitlement refresh on the
        /// parent RIUN.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The hooks keep no reference to the RIUN, so it is read again by IDRIUN_UID each
                // time.
                RIUN RIUN = new RIUN();
                RIUN.ID_RGD = IDRIUN_UID;
                if (!RIUN.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Quando vengono create delle deleghe bisogna ricalcolare la lista degli aventi diritto di voto di ogni punto all'OdG.
                if (!RIUN.AggiornaAventiDirittoVoti(theSqlTransaction, out theErrorMessage))
                {
                    // A failure in AggiornaAventiDirittoVoti becomes a false return through the
                    // catch, inside the same transaction as the insert.
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Reads the stored copy of this record by its own ID_RGD, so the stored values can be
        /// compared with the incoming ones before the write.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                RDEL RDEL = new RDEL();
                RDEL.ID_RGD = ID_RGD;
                if (!RDEL.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Consente di modificare la Delega se non è stata precedentemente ritirata.
                if (RDEL.DTRITIRO_DTC != null && DTRITIRO_DTC == null)
                {
                    // Rejects only when the stored row has a withdrawal date and the incoming one
                    // is null. A stored date with an incoming date still passes to the meeting
                    // check, and so does a stored null with an incoming date.
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile modificare la Delega perché è stata precedentemente ritirata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // Consente di modificare delle Deleghe solo se la Riunione non è iniziata.
                RIUN RIUN = new RIUN();
                RIUN.ID_RGD = IDRIUN_UID;
                if (!RIUN.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Any non-null DATAINIZ_DTC on the RIUN blocks every update of this record,
                // whatever field changes.
                if (RIUN.DATAINIZ_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile modificare la Delega perché la Riumione è gia iniziata.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Same RIUN refresh as after a create, so the RIUN's voter lists follow the new delegator,
        /// delegate or withdrawal state.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                RIUN RIUN = new RIUN();
                RIUN.ID_RGD = IDRIUN_UID;
                if (!RIUN.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Quando vengono modificate delle deleghe bisogna ricalcolare la lista degli aventi diritto di voto di ogni punto all'OdG.
                if (!RIUN.AggiornaAventiDirittoVoti(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Scatena l'evento dopo l'Eliminazione.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL</param>
        /// <param name="theErrorMessage">Messaggio di errore relativo all'anomalia</param>
        /// <returns>Vero se l'operazione è andata a buon fine</returns>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // After deletion, this instance's in-memory IDRIUN_UID is still used to find the
                // RIUN whose entitlements must be recomputed.
                RIUN RIUN = new RIUN();
                RIUN.ID_RGD = IDRIUN_UID;
                if (!RIUN.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Quando vengono cancellate delle deleghe bisogna ricalcolare la lista degli aventi diritto di voto di ogni punto all'OdG.
                if (!RIUN.AggiornaAventiDirittoVoti(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Ritirata la Delega
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL</param>
        /// <param name="theErrorMessage">Messaggio di errore relativo all'anomalia</param>
        /// <returns>Vero se l'operazione è andata a buon fine</returns>
        public bool RitiraDelega(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // With no caller transaction, the method opens one and owns it: it commits on
                // success and rolls back on failure. A transaction passed in is never committed or
                // rolled back here.
                SqlTransaction iTheSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                    iTheSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    DateTime? dataServer = null;
                    // Takes the date from the database server through SqlServerDriver, not from
                    // the local clock.
                    if (!SqlServerDriver.GetServerDate(out dataServer, iTheSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // DTRITIRO_DTC is set on this instance before the write and is not reset if
                    // UpdateRaw fails.
                    DTRITIRO_DTC = dataServer;

                    // The write goes through UpdateRaw. Any result other than UpdateResult.Success
                    // is turned into an exception so that the rollback path runs.
                    if (UpdateRaw(iTheSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(iTheSqlTransaction);
                }
                catch (Exception)
                {
                    // Only an owned transaction is rolled back. The rethrow reaches the outer
                    // catch, which returns false with an ErrorMessage built from the exception.
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(iTheSqlTransaction);

                    throw;
                }

                // Returns true only after the server date was read, the update reported Success
                // and, when owned, the transaction was committed.
                return true;

            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
    }
}
