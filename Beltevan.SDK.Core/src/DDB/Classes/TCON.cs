/*
 * Maps a contact-type row to a bound entity and adds the rules and lookups around it.
 * EvaluateSystemRecordUpdate reloads the stored row by ID_RGD and compares it with the in-memory
 * values to decide which edits are allowed. OnBeforeUpdate reads the parent RCON row and refuses
 * to activate a type whose parent is inactive, unless ourHandlingUpdateRCON is set. The other
 * methods build a fixed list of contact means for the UI and run DDB queries to find a type, its
 * id, or a CNTT contact by code, each reporting failure as false plus an error message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DDB.Queries;

namespace Beltevan.SDK.Core.Modules.DDB.Classes
{
    /// <summary>
    /// Tipi di Contatto
    /// </summary>
    [TableBinding("MDL_DDB_TCON", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-DDB-TCON")]
    public class TCON : BoundEntity
    {
        /// <summary>
        /// Identificativo del Ruolo di Contatto
        /// </summary>
        [FieldBinding("IDRCON___UID", (string)null, true, true, "Id Ruolo Contatto")]
        [FieldRuleString("UID", true, (string)null)]
        [PartNumber("DN6396CD")]
        [ParentBinding(typeof(RCON))]
        public string IDRCON_UID;

        /// <summary>
        /// Codice del Tipo di Contatto
        /// </summary>
        [FieldBinding("CODICE___TXC", (string)null, true, true, "Codice")]
        [FieldRuleString(6, 6, (string)null, true, (string)null)]
        [PartNumber("DN0396CD")]
        public string CODICE_TXC;

        /// <summary>
        /// Numero massimo di occorrenze per il ruolo di Contatto
        /// </summary>
        [FieldBinding("MAXOCCUR_ING", (string)null, true, true, "Massimo delle Occorrenze")]
        [FieldRuleNumeric("ING", 0.0)]
        [PartNumber("DN1396CD")]
        public long MAXOCCUR_ING;

        /// <summary>
        /// Nome del Tipo di Contatto
        /// </summary>
        [FieldBinding("NOME_____TXG", (string)null, true, true, "Nome")]
        [FieldRuleString("TXG", true, (string)null)]
        [PartNumber("DN2396CD")]
        public string NOME_TXG;

        /// <summary>
        /// Ordinale per la visualizzazione dei Tipi di Contatto nell'informativa
        /// </summary>
        [FieldBinding("ORDINALE_ING", (string)null, true, true, "Ordinale")]
        [FieldRuleNumeric("ING", 0.0)]
        [PartNumber("DN3396CD")]
        public long ORDINALE_ING;

        /// <summary>
        /// Attributo di attività
        /// </summary>
        [FieldBinding("ATTIVO___SNG", (string)null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("MN1396CD")]
        public bool ATTIVO_SNG;

        /// <summary>
        /// Mezzo di contatto Email, Fax, Telefono, Ecc.
        /// </summary>
        [FieldBinding("MEZZO____TXC", (string)null, true, true, "Mezzo")]
        [FieldRuleString(3, 3, (string)null, true, (string)null)]
        [PartNumber("DN5396CD")]
        public string MEZZO_TXC;

        /// <summary>
        /// Se è settata a true il campo MAXOCCUR_ING non è editabile.
        /// </summary>
        public bool ourHandlingUpdateRCON = false;

        /// <summary>
        /// Builds the display text as the name followed by the code in parentheses. For example,
        /// name "Sede" and code "ABC123" give "Sede (ABC123)". String concatenation turns a null
        /// field into an empty string, so a null name gives " (ABC123)" rather than an error.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = NOME_TXG + " (" + CODICE_TXC + ")";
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
        /// Identifica i campi dei Tipi di Contatto che non è possibile modificare
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theCanUpdate"></param>
        /// <param name="theCannotUpdateMessage"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public override bool EvaluateSystemRecordUpdate(SqlTransaction theSqlTransaction, out bool theCanUpdate, out string theCannotUpdateMessage, out ErrorMessage theErrorMessage)
        {
            // Compares the pending edits with the row as currently saved, not with a cached copy.
            // This instance must therefore carry a valid ID_RGD together with its new field values
            // before the call.
            try
            {
                theCannotUpdateMessage = null;
                theCanUpdate = true;

                // A second instance is read by the same ID_RGD to obtain the saved values. A
                // failed read is rethrown and reaches the catch below, which turns it into a false
                // result.
                TCON lb = new TCON();
                lb.ID_RGD = ID_RGD;
                if (!lb.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Only changes to code, name, mezzo or max occurrences are examined. ORDINALE_ING,
                // ATTIVO_SNG and IDRCON_UID can change without affecting theCanUpdate here.
                if (CODICE_TXC != lb.CODICE_TXC || NOME_TXG != lb.NOME_TXG || MEZZO_TXC != lb.MEZZO_TXC || MAXOCCUR_ING != lb.MAXOCCUR_ING)
                {
                    // Tipi di contatti di sistema
                    if (CODICE_TXC != lb.CODICE_TXC || NOME_TXG != lb.NOME_TXG || MEZZO_TXC != lb.MEZZO_TXC)
                    {
                        // Code, name and mezzo are locked for every record. Changing any of them
                        // refuses the update, even when max occurrences changed as well, and only
                        // this message is reported.
                        theCanUpdate = false;
                        theCannotUpdateMessage = "Non è possibile modificare i campi 'Nome', 'Codice' e 'Mezzo'";
                    }
                    // Tipi di contatti regolati dal gestionale
                    else if (MAXOCCUR_ING != lb.MAXOCCUR_ING)
                    {
                        // Max occurrences alone may change, except for the thirteen codes listed
                        // here. For example, changing MAXOCCUR_ING from 1 to 2 on APTEL1 is
                        // refused, while the same change on a code not in the list leaves
                        // theCanUpdate true. CODICE_TXC equals the saved code at this point,
                        // because a changed code was already handled above.
                        if (CODICE_TXC == "APCEL1" ||
                            CODICE_TXC == "APCEL2" ||
                            CODICE_TXC == "APEML1" ||
                            CODICE_TXC == "APEML2" ||
                            CODICE_TXC == "APEML3" ||
                            CODICE_TXC == "APMPEC" ||
                            CODICE_TXC == "APFAX1" ||
                            CODICE_TXC == "APFAX2" ||
                            CODICE_TXC == "APTEL1" ||
                            CODICE_TXC == "APTEL2" ||
                            CODICE_TXC == "APTEL3" ||
                            CODICE_TXC == "APWEB1" ||
                            CODICE_TXC == "APWEB2"
                            )
                        {
                            theCanUpdate = false;
                            theCannotUpdateMessage = "Non è possibile modificare il numero massimo di oocorrenze per il Tipo di contatto selezionato.";
                        }
                    }
                }

                // A true result only means the evaluation ran. Whether the edit is allowed is
                // carried by theCanUpdate and theCannotUpdateMessage.
                return true;
            }
            catch (Exception ex)
            {
                // On any error the update is treated as not allowed, and no refusal message is
                // given.
                theErrorMessage = new ErrorMessage(ex);
                theCanUpdate = false;
                theCannotUpdateMessage = null;
                return false;
            }
        }

        /// <summary>
        /// Prima dell'aggiornamento evita che si possa inseriruì un tipo di contatto attivo se il ruolo ad esso collegato è disattivato.
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // When ourHandlingUpdateRCON is set, the parent check is skipped entirely and the
                // update goes straight to the base class hook.
                if (!ourHandlingUpdateRCON)
                {
                    // Verifico se la tipologia di contatto è abilitata (attiva) e che la tipologia genitore lo sia. Se non lo è non posso abilitare la sottoclasse
                    RCON lbRCON = new RCON();
                    // IDRCON_UID holds the parent row's ID_RGD, so it is used as the key to read
                    // the RCON record. A failed read becomes a false result through the catch.
                    lbRCON.ID_RGD = IDRCON_UID;
                    if (!lbRCON.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Only activating a type under an inactive parent is refused. An inactive
                    // type, or any type under an active parent, passes on to the base class.
                    if (ATTIVO_SNG && !lbRCON.ATTIVO_SNG)
                    {
                        theErrorMessage = new ErrorMessage("Non è possibile attivate il Tipo Contatto perché il Ruolo è disattivato.");
                        return false;
                    }
                }

                // The base class hook still runs after the parent check passes, and its result and
                // message are returned unchanged.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Supplies the choices for the mezzo field as code/label pairs, six entries in display
        /// order, with no default value. The custom data and parent keys are not read, so the list
        /// is the same on every call.
        /// </summary>
        public bool UIGetListaMezzi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaMezzi, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaMezzi = new List<KeyValuePair<object, string>>();
                theListaMezzi.Add(new KeyValuePair<object, string>("EML", "Email"));
                theListaMezzi.Add(new KeyValuePair<object, string>("PEC", "Email tipo PEC"));
                theListaMezzi.Add(new KeyValuePair<object, string>("FAX", "Fax"));
                theListaMezzi.Add(new KeyValuePair<object, string>("TEL", "Telefono fisso"));
                theListaMezzi.Add(new KeyValuePair<object, string>("CEL", "Cellulare"));
                theListaMezzi.Add(new KeyValuePair<object, string>("WEB", "Web"));

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaMezzi = null;
                theDefaultValue = null;
                return false;
            }
        }


        /// <summary>
        /// Restituisce l'identificativo univoco della tabella MDL_DDB_TCON in base al codice del tipo di contatto
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theCodice"></param>
        /// <param name="theIdTipoContatto"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public static bool GetTipoContattoByCodice(SqlTransaction theSqlTransaction, string theCodice, out string theIdTipoContatto, out ErrorMessage theErrorMessage)
        {
            // Static lookup: runs GETTIPOCONTATTOBYCODICE with the given code on the caller's
            // transaction and copies the ID_______RGD column of the result as a string.
            try
            {
                theErrorMessage = null;
                theIdTipoContatto = null;
                DataTable dt = null;

                GETTIPOCONTATTOBYCODICE lq = new GETTIPOCONTATTOBYCODICE();
                lq.INPUT_CODICE.Value = theCodice;

                if (!SqlServerDriver.ReadCustomTable(lq, theSqlTransaction, out dt, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The id is set only when exactly one row comes back. Zero rows or several rows
                // both leave theIdTipoContatto null while the method still returns true, so
                // callers must test the id and not just the result.
                if (dt.Rows.Count == 1)
                {
                    theIdTipoContatto = dt.Rows[0]["ID_______RGD"].ToString();
                }

                return true;
            }
            catch (Exception ex)
            {
                // Query failures surface as false, with the id cleared.
                theErrorMessage = new ErrorMessage(ex);
                theIdTipoContatto = null;
                return false;
            }
        }

        /// <summary>
        /// Beltevan2 SDK
        /// Ricavo l'entità di classe TCON tramite il suo codice
        /// </summary>
        /// <param name="theCodice">codice della classe che identifica il tipo di contatto</param>
        /// <param name="theTCON">parametro oupt dove viene messo il TCON identificato dal codice</param>
        /// <returns></returns>
        public bool TELNEREX_GetContactTypeByCode(SqlTransaction theSqlTransaction, string theCodice, out TCON theTCON, out ErrorMessage theErrorMessage)
        {
            // Reads and writes no fields of this instance; the result is a new TCON, so any
            // instance can be used to make the call.
            try
            {
                SqlTransaction thisSqlTransaction = theSqlTransaction;
                // When no transaction is passed, one is opened here and this method owns it: it is
                // committed on success and rolled back on failure. A transaction passed in by the
                // caller is never committed or rolled back here.
                if (theSqlTransaction == null)
                {
                    thisSqlTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    DataTable dt = null;
                    GETCONTACTTYPEBYCODE lqTipoContatto = new GETCONTACTTYPEBYCODE();
                    lqTipoContatto.INPUT_ID_CODICETIPOCONT.Value = theCodice;

                    if (!SqlServerDriver.ReadCustomTable(lqTipoContatto, theSqlTransaction, out dt, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // A single matching row is loaded into a new TCON through LoadFromDataRow. No
                    // match, or more than one match, gives a null theTCON with a true result.
                    if (dt.Rows.Count == 1)
                    {
                        theTCON = new TCON();
                        theTCON.LoadFromDataRow(dt.Rows[0]);
                    }
                    else
                    {
                        theTCON = null;
                    }

                    // Commits only the transaction opened above, so the work stays inside the
                    // caller's transaction when one was given.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(thisSqlTransaction);
                    }
                }
                catch (Exception ex)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(thisSqlTransaction);
                    }
                    // After any locally opened transaction is rolled back, the exception is
                    // rethrown so the outer catch turns it into a false result and an error
                    // message.
                    throw ex;
                }

                // Reached only after the lookup finished. A null theTCON here means "not found",
                // not an error.
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theTCON = null;
                return false;
            }
        }

        /// <summary>
        /// Beltevan2 SDK
        /// Load the contact type by a full Entity ID
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theEntityId"></param>
        /// <param name="theCodiceTipoContatto"></param>
        /// <param name="theCNTT"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public bool TELNEREX_GetEntityContanctByTypeCode(SqlTransaction theSqlTransaction, string theEntityId, string theCodiceTipoContatto, out CNTT theCNTT, out ErrorMessage theErrorMessage)
        {
            // Same transaction ownership as TELNEREX_GetContactTypeByCode: a locally opened transaction
            // is closed here, a caller's is left open.
            try
            {
                SqlTransaction thisSqlTransaction = theSqlTransaction;
                if (theSqlTransaction == null)
                {
                    thisSqlTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    DataTable dt = null;
                    // GETCONTACTBYENTITY receives both the contact-type code and the entity id.
                    // The contact is looked up for that pairing, not by code alone.
                    GETCONTACTBYENTITY lqContatto = new GETCONTACTBYENTITY();
                    lqContatto.INPUT_ID_CODICETIPOCONT.Value = theCodiceTipoContatto;
                    lqContatto.INPUT_ID_ENTITY.Value = theEntityId;

                    if (!SqlServerDriver.ReadCustomTable(lqContatto, theSqlTransaction, out dt, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // As with the type lookup, only a single matching row yields a CNTT loaded
                    // from the row. Zero or several rows give null with a true result.
                    if (dt.Rows.Count == 1)
                    {
                        theCNTT = new CNTT();
                        theCNTT.LoadFromDataRow(dt.Rows[0]);
                    }
                    else
                    {
                        theCNTT = null;
                    }

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(thisSqlTransaction);
                    }
                }
                catch (Exception ex)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(thisSqlTransaction);
                    }
                    // Rethrown after the rollback so the outer catch reports false with theCNTT
                    // cleared.
                    throw ex;
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // Every failure path ends here, whether from the query or from commit or rollback,
                // with the error wrapped and the output set to null.
                theErrorMessage = new ErrorMessage(ex);
                theCNTT = null;
                return false;
            }
        }

    }
}
