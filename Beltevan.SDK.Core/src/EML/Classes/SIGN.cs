/*
 * Maps a signature record onto table MDL_EML_SIGN through BoundEntity field bindings, and adds
 * checks that run inside the caller's transaction before a create or an update. When PREDEFIN_SNG
 * is set, both hooks query GETFIRMAPREDEFINITA for the same OWNER_OWN and refuse the write if
 * another default is found, so they reject a second default per owner. GetFilesRisorse runs
 * GETFILESRISORSEFIRMA keyed on this record's ID_RGD and loads each row into an FPTR. All three
 * methods catch exceptions and report failure as a false return plus an ErrorMessage.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.EML.Queries;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using System.Data;

/// <summary>
/// Contiene istanze di oggetti programmabili estendibili
/// </summary>
namespace Beltevan.SDK.Core.Modules.EML.Classes
{
    /// <summary>
    /// Oggetto FIRMA
    /// </summary>
    [TableBinding("MDL_EML_SIGN")]
    [ModelNumber("MSTMDL-PRJ-ERP-EML-SIGN")]
    public class SIGN : BoundEntity
    {
        /// <summary>
        /// Data di Creazione Record
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true, 0)]
        [PartNumber("IN7366MD")]
        public DateTime? REGDATA_DTR;

        /// <summary>
        /// Nome
        /// </summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("IN8366MD")]
        public string NOME_TXG;

        /// <summary>
        /// Mittente
        /// </summary>
        [FieldBinding("MITTENTE_TXG", null, true, true, "Mittente")]
        [FieldRuleString("TXG", false)]
        [PartNumber("IN9366MD")]
        public string MITTENTE_TXG;

        /// <summary>
        /// Testo
        /// </summary>
        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", true)]
        [PartNumber("JN0366MD")]
        public string TESTO_TXX;

        /// <summary>
        /// Utente Owner
        /// </summary>
        [FieldBinding("OWNER____OWN", "NEWID()", false, false, "Utente Owner")]
        [FieldRuleString("OWN", false)]
        [PartNumber("JN1366MD")]
        public string OWNER_OWN;

        /// <summary>
        /// Pubblica
        /// </summary>
        [FieldBinding("PUBBLICA_SNG", null, true, true, "Pubblica")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("JN2366MD")]
        public bool PUBBLICA_SNG;

        /// <summary>
        /// Predefinita
        /// </summary>
        [FieldBinding("PREDEFIN_SNG", null, true, true, "Predefinita")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("JN3366MD")]
        public bool PREDEFIN_SNG;

        /// <summary>
        /// Runs before insert; records not flagged as default skip the lookup and go straight to
        /// the base hook.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (PREDEFIN_SNG)
                {
                    DataTable dataTable;

                    // The lookup uses theSqlTransaction, the same transaction later passed to the
                    // base hook. A failed read is rethrown so that the catch turns it into a false
                    // return.
                    if (!SqlServerDriver.ReadCustomTable(new GETFIRMAPREDEFINITA() { INPUT_ID_OWNER = { Value = OWNER_OWN } }, theSqlTransaction, out dataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Unlike the update check, no ID is compared here, so any row blocks the
                    // insert; for example, one existing default for the owner gives Count 1 and a
                    // false return.
                    if (dataTable.Rows.Count > 0)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Impossibile creare la Firma perché ne esiste già una predefinita creata da questo utente");
                        return false;
                    }
                }

                // Reached only when no conflicting default was found, so the base class decides
                // the final result and sets theErrorMessage.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Applies the same rule as on create, but the record being updated may already be the
        /// owner's stored default, so its own row must not count against it.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (PREDEFIN_SNG)
                {
                    DataTable dataTable;

                    if (!SqlServerDriver.ReadCustomTable(new GETFIRMAPREDEFINITA() { INPUT_ID_OWNER = { Value = OWNER_OWN } }, theSqlTransaction, out dataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Any returned row for this owner other than this signature rejects the update.
                    int otherDefaults = 0;
                    // Example: rows with IDs A and B while this record is A give otherDefaults 1
                    // and a rejection; a single row A gives 0 and the update goes on.
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        // The comparison ignores case, so the same identifier written in different
                        // letter case still counts as this record.
                        if (!string.Equals(dr["ID_______RGD"].ToString(), ID_RGD, StringComparison.OrdinalIgnoreCase))
                            otherDefaults++;
                    }

                    if (otherDefaults > 0)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Impossibile aggiornare la Firma perché ne esiste già una predefinita per questo utente");
                        return false;
                    }
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Restituisce la lista di file associati alla Risorsa
        /// </summary>
        /// <param name="theErrorMessage">Eventuale messaggio di errore</param>
        /// <returns>Restituisce TRUE se la procedura termina con successo, FALSE in caso contrario</returns>
        public bool GetFilesRisorse(out List<FPTR> theFiles, out ErrorMessage theErrorMessage)
        {
            // Runs without a transaction, keyed on ID_RGD as it currently stands.
            try
            {
                DataTable dataTable;
                if (!SqlServerDriver.ReadCustomTable(new GETFILESRISORSEFIRMA() { INPUT_ID_FIRMA = { Value = ID_RGD } }, out dataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The list is built only after a successful read; an empty result gives an empty
                // list and a true return.
                theFiles = new List<FPTR>();
                foreach (DataRow dr in dataTable.Rows)
                {
                    FPTR fptr = new FPTR();
                    // Each row yields one FPTR, in the order the rows come back.
                    fptr.LoadFromDataRow(dr);
                    theFiles.Add(fptr);
                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                // Drops any list partly filled before the exception, so theFiles is null whenever
                // the return is false.
                theFiles = null;
                return false;
            }
        }
    }
}
