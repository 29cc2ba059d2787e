/*
 * Maps a row of the states table onto a bound entity and guards it with two hooks that run before
 * writes. The row holds a nation link, a two-character code, a name, an active flag and a system
 * flag. Before an update or a delete, the SISTEMA_SNG value held on the instance decides the
 * outcome: a system record stops the operation with an error message, and any other record passes
 * to the base class hook. An exception in either hook becomes an error message and a false result
 * instead of propagating.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DDB.Classes
{
    /// <summary>
    /// Tabella degli Stati
    /// </summary>
    [TableBinding("MDL_DDB_STAT")]
    [ModelNumber("MSTMDL-PRJ-ERP-DDB-STAT")]
    public class STAT : BoundEntity
    {
        /// <summary>
        /// Identificativo univoco della Nazione
        /// </summary>
        [FieldBinding("IDNAZION_UID", (string)null, false, false, "Id Nazione")]
        [FieldRuleString("UID", false, (string)null)]
        [PartNumber("MN3366DD")]
        [ParentBinding(typeof(NAZI))]
        public string IDNAZION_UID;

        /// <summary>
        /// Codice dello Stato
        /// </summary>
        [FieldBinding("CODICE___TXC", (string)null, true, true, "Codice")]
        [FieldRuleString(2, 2, (string)null, true, (string)null)]
        [PartNumber("MN2366DD")]
        public string CODICE_TXC;

        /// <summary>
        /// Attributo di attività
        /// </summary>
        [FieldBinding("ATTIVO___SNG", (string)null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("PN5376FD")]
        public bool ATTIVO_SNG;

        /// <summary>
        /// Nome dello Stato
        /// </summary>
        [FieldBinding("NOME_____TXG", (string)null, true, true, "Nome")]
        [FieldRuleString("TXG", true, (string)null)]
        [PartNumber("MN1366DD")]
        public string NOME_TXG;

        /// <summary>
        /// Indica se lo Stato è di sistema
        /// </summary>
        [FieldBinding("SISTEMA__SNG", (string)null, false, false, "Sistema")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("PN6376FD")]
        public bool SISTEMA_SNG;

        /// <summary>
        /// Impedisce la modifica degli Stati di sistema
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The flag is read from this instance as it stands; no database read happens here,
                // so the check reflects whatever values were loaded or set before the update.
                if (SISTEMA_SNG)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Lo Stato è di 'Sistema', pertanto non può essere modificato.");
                    // Returning false with a message set blocks the update before the base class
                    // hook runs.
                    return false;
                }

                // Non-system rows defer to the base class, whose result and error message are
                // passed back unchanged.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Impedisce l'eliminazione degli Stati di sistema
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theCausal"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Same rule as the update hook: the system flag alone decides. theCausal plays no
                // part in the check and is only forwarded to the base class.
                if (SISTEMA_SNG)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Lo Stato è di 'Sistema', pertanto non può essere eliminato.");
                    return false;
                }

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // Any exception, including one raised by the base class hook, is turned into an
                // error message and a false result, so the delete does not proceed.
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

    }
}
