/*
 * Defines a bound entity whose fields map to table columns through attributes, with a summary
 * text, a range check on the expiry days, and create/update hooks that clear USNAFREE_SNG when no
 * IDTCON_UID is set. The invitation methods build on each other. CreaInvitoByContatto creates one
 * INVI for a contact unless a valid one already exists for this record. TELNEREX_CreaInviti calls
 * it for each contact of a group and counts only newly created invitations. TELNEREX_InviaInviti
 * then moves this record's INVI rows in status BOZZA to INVIA. Every public method reports failure
 * by returning false with an ErrorMessage rather than letting exceptions escape.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CMS.Queries;
using Beltevan.SDK.Core.Modules.DDB.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
    [ModelNumber("MSTMDL-PRJ-ERP-CMS-INPR")]
    [TableBinding("MDL_CMS_INPR", false, true, false)]
    public class INPR : BoundEntity
    {
        /// <summary>
        /// Key of the parent INFO record, as declared by ParentBinding.
        /// </summary>
        [FieldBinding("IDINFO___UID", null, true, true, "Id Informativa Privacy")]
        [FieldRuleString("UID", false, null)]
        [PartNumber("DN5396DD")]
        [ParentBinding(typeof(INFO))]
        public string IDINFO_UID;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("DN6396DD")]
        public string CODICE_TXC;

        [FieldBinding("URL______TXG", null, true, true, "URL Web")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("DN7396DD")]
        public string URL_TXG;

        /// <summary>
        /// Validate accepts only 1 through 90, so a value left at the long default of 0 is
        /// rejected.
        /// </summary>
        [FieldBinding("SCADGIOR_ING", null, true, true, "Scadenza in Giorni")]
        [FieldRuleNumeric("ING", 0d)]
        [PartNumber("DN8396DD")]
        public long SCADGIOR_ING;

        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("DN9396DD")]
        public bool ATTIVO_SNG;

        [FieldBinding("QRYRUOLI_SQL", null, true, true, "Query individuazione Ruoli CMS")]
        [FieldRuleString("SQL", false, null)]
        [PartNumber("FN3396DD")]
        public string QRYRUOLI_SQL;

        /// <summary>
        /// The create and update hooks force this to false whenever IDTCON_UID is null, so it can
        /// only be stored as true together with a contact type.
        /// </summary>
        [FieldBinding("USNAFREE_SNG", null, true, true, "Scelta Username libera")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("JN3396ED")]
        public bool USNAFREE_SNG;

        [FieldBinding("IDTCON___UID", null, true, true, "Tipo contatto mail da utilizzare per scelta Username")]
        [FieldRuleString("UID", false, null)]
        [PartNumber("JN4396ED")]
        [ParentBinding(typeof(TCON))]
        public string IDTCON_UID;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("JN7396ED")]
        public string NOME_TXG;

        /// <summary>
        /// Builds the summary from the name, the active flag and the optional code. For example,
        /// NOME_TXG "Base", active, code "A1" gives "Base (Attivo - Codice: A1)", and inactive with
        /// no code gives "Base (Non Attivo)".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = this.NOME_TXG;
                if (this.ATTIVO_SNG)
                {
                    theSummaryText += " (Attivo";
                }
                else
                {
                    theSummaryText += " (Non Attivo";
                }

                // Only null is tested, so an empty code still appends " - Codice: " with nothing
                // after it.
                if(this.CODICE_TXC != null)
                {
                    theSummaryText += " - Codice: " + this.CODICE_TXC;
                }

                theSummaryText += ")";
                theErrorMessage = null;
                return true;
            }
            catch(Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Adjusts the flag before delegating to the base hook, so the base logic sees the
        /// corrected value; OnBeforeUpdate applies the same rule.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            if(this.IDTCON_UID == null)
            {
                this.USNAFREE_SNG = false;
            }
            return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
        }

        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            if (this.IDTCON_UID == null)
            {
                this.USNAFREE_SNG = false;
            }
            return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
        }

        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Both bounds are inclusive: 1 and 90 pass, while 0 and 91 fail. When it fails,
                // the base validation is not run at all.
                if (this.SCADGIOR_ING < 1 || this.SCADGIOR_ING > 90)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! I giorni di scadenza del Profilo relativi alla validità dell'Invito devono essere compresi in un range tra 1 e 90");
                    return false;
                }
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #region Invito Offline
        /// <summary>
        /// Creates at most one invitation for the given contact and this record. It returns true
        /// with theInvito null when a valid invitation already exists, and returns false with
        /// theInvito null on any error.
        /// </summary>
        public bool CreaInvitoByContatto(SqlTransaction theSqlTransaction, string theIdContatto, string theMessaggioOpzionale
            , out INVI theInvito, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theInvito = null;
                // When the caller passes null, the method opens and owns its own transaction and
                // commits or rolls it back itself. A caller-supplied transaction is only used,
                // never committed or rolled back here.
                SqlTransaction mSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    mSqlTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    DataTable tempDataRead = null;
                    // verifico se ci sono già Inviti attivi per quel contatto e profilo
                    GETINVITIINVIATIVALIDI sqlReadQuery = new GETINVITIINVIATIVALIDI();

                    sqlReadQuery.INPUT_ID_CONTATTO.Value = theIdContatto;
                    // This record's own ID_RGD identifies the profile, so an invitation existing
                    // for the same contact under a different record does not count.
                    sqlReadQuery.INPUT_ID_PROFILO.Value = this.ID_RGD;

                    // The existence check and the insert run in the same transaction.
                    if (!SqlServerDriver.ReadCustomTable(sqlReadQuery, mSqlTransaction, out tempDataRead, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // An existing valid invitation for this contact and profile counts as success,
                    // but theInvito stays null. TELNEREX_CreaInviti relies on that null to leave the
                    // contact out of its created count.
                    if (tempDataRead.Rows.Count > 0)
                    {
                        if (theSqlTransaction == null)
                        {
                            SqlServerDriver.CommitTransaction(mSqlTransaction);
                        }
                        return true;
                    }

                    // The new invitation starts with no id, no dates and no account; only the
                    // message and the links to the contact and to this record are filled in.
                    theInvito = new INVI();
                    theInvito.ID_RGD = null;
                    theInvito.DTBOZZA_DTR = null;
                    theInvito.DTINVIO_DTC = null;
                    theInvito.DTREGIST_DTC = null;
                    theInvito.DATASCAD_DTC = null;
                    theInvito.MSGOPZ_TXX = theMessaggioOpzionale;

                    theInvito.IDACCN_UID = null;
                    theInvito.IDCONT_UID = theIdContatto;
                    theInvito.IDINPR_UID = this.ID_RGD;

                    // Any result other than Success is turned into an exception, so the catch
                    // below rolls back an owned transaction.
                    if (theInvito.Create(mSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(mSqlTransaction);
                    }
                }
                catch (Exception)
                {
                    // The rethrow reaches the outer catch, which wraps the exception in an
                    // ErrorMessage and resets theInvito to null.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(mSqlTransaction);
                    }

                    throw;
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theInvito = null;
                return false;
            }
        }
        #endregion

        #region Inviti Massivi
        /// <summary>
        /// Reads the contacts of the given group and creates an invitation for each one, reporting
        /// progress per contact. On success, theInvitiCreati holds the number of new invitations;
        /// on failure it is -1.
        /// </summary>
        public bool TELNEREX_CreaInviti(IProgressManager theProgressManager, string theIdGruppo, string theMessage
            , out int theInvitiCreati, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable tempDataRead = null;
                // The group read is not tied to any transaction.
                if (!SqlServerDriver.ReadCustomTable(new GETCONTATTIPERINVITI()
                {
                    INPUT_IDGRUPPO = { Value = theIdGruppo }
                }, out tempDataRead, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Assigned only after the read succeeds; if the read fails, the outer catch sets
                // the count to -1 instead.
                theInvitiCreati = 0;

                theProgressManager.StartProgress("Preparazione inviti", tempDataRead.Rows.Count);
                try
                {
                    foreach (DataRow tempRow in tempDataRead.Rows)
                    {
                        INVI tempInvito = null;
                        // The first column of each row is taken as the contact id. Passing null
                        // makes each contact commit in its own transaction, so when a later
                        // contact fails, the invitations already committed stay in place even
                        // though the method reports -1.
                        if(!this.CreaInvitoByContatto(null, tempRow[0].ToString(), theMessage, out tempInvito, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // A null invitation means one already existed, so it is left out of the
                        // count.
                        if(tempInvito != null)
                        {
                            theInvitiCreati += 1;
                        }

                        // Cancelling stops the loop early but still returns true with the partial
                        // count.
                        if (!theProgressManager.ProgressAndContinue())
                        {
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Runs on success, on cancel and on error alike, so the progress display is
                    // always closed.
                    theProgressManager.EndProgress();
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theInvitiCreati = -1;
                return false;
            }
        }

        /// <summary>
        /// Sends every draft invitation that belongs to this record, in the order the rows are
        /// read.
        /// </summary>
        public bool TELNEREX_InviaInviti(IProgressManager theProgressManager, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable tempDataRead = new DataTable();
                INVI tempInvito = new INVI();
                // The parent reference on column IDINPR___UID limits the read to INVI rows linked
                // to this record.
                if (!tempInvito.Read(new ParentReference(this, "IDINPR___UID"), tempDataRead, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                List<INVI> bozzeInvito = new List<INVI>();
                // All drafts are collected before any status change, so the progress total equals
                // the number of drafts found up front.
                foreach (DataRow tempRow in tempDataRead.Rows)
                {
                    tempInvito = new INVI();
                    tempInvito.LoadFromDataRow(tempRow);
                    if (tempInvito.GetNativeStatusCode() == "BOZZA")
                    {
                        bozzeInvito.Add(tempInvito);
                    }
                }

                theProgressManager.StartProgress("Invio inviti", bozzeInvito.Count);
                try
                {
                    foreach (INVI currentInvito in bozzeInvito)
                    {
                        // Each draft is moved to INVIA one at a time, and this method supplies no
                        // transaction. A failure throws out of the loop, so the drafts not yet
                        // reached keep their status and the method returns false.
                        if (currentInvito.SetNativeStatus("INVIA", null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // Cancelling leaves the remaining drafts untouched and still returns true.
                        if (!theProgressManager.ProgressAndContinue())
                        {
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    theProgressManager.EndProgress();
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        #endregion
    }
}
