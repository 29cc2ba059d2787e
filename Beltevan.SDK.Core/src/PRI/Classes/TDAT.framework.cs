/*
 * Defines the data-type record bound to table MDL_PRI_TDAT, with an active flag, a name, a numeric
 * code and a one-letter type. The platform calls the OnBefore hooks around create, update and
 * delete. On create, GetLastCodeNumber reads the highest existing code inside the caller's
 * transaction, and the new record takes the next code, never below 1000. Update and delete are
 * refused for any code under 1000. UIGetListaTipiDato supplies the fixed choices for the type
 * field.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_TDAT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-TDAT")]
    public class TDAT : BoundEntity
    {
        [PartNumber("ON1366XD")]
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        public bool ATTIVO_SNG;

        [PartNumber("ON0366XD")]
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        public string NOME_TXG;

        /// <summary>
        /// The user never enters this value; OnBeforeCreate assigns it before the base create runs.
        /// </summary>
        [PartNumber("ON2366XD")]
        [FieldBinding("CODICE___ING", null, false, false, "Codice")]
        [FieldRuleNumeric("ING", 0)]
        public long CODICE_ING;

        /// <summary>
        /// Values offered for this field are the single-letter keys returned by UIGetListaTipiDato.
        /// </summary>
        [PartNumber("TN9376ND")]
        [FieldBinding("TIPO_____TXC", null, true, true, "Tipo di Dato")]
        [FieldRuleString(1, 1, null, true, null)]
        public string TIPO_TXC;

        public TDAT() { }

        #region Implementazione

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The summary is just the name, so a record with no name yields a null summary and
                // still returns true.
                theSummaryText = this.NOME_TXG;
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

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Il primo codice disponibile è 1000,
                // per lasciare spazio ad eventuali codici di sistema a bassa numerazione.

                long theLastCodeNumber = 0;

                // A failed lookup is rethrown so the catch below turns it into a false return
                // carrying the same error, and creation stops.
                if (!this.GetLastCodeNumber(theSqlTransaction, out theLastCodeNumber, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Example: a last code of 1005 gives 1006, while a last code of 12 or 0 gives
                // 1000, so automatic codes never fall into the reserved range.
                if (theLastCodeNumber >= 1000)
                    CODICE_ING = theLastCodeNumber + 1;
                else
                    CODICE_ING = 1000;

                // The base hook runs only after the code is set, so it sees the final CODICE_ING.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Rejects the update before the base hook runs, returning false with a message, whenever
        /// the code is below 1000, for example 999.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // I record con codice inferiore a 1000
                // sono considerati "di sistema" e non possono essere variati.

                if (CODICE_ING < 1000)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Il Tipo di Dato non può essere modificato perché il suo Codice è inferiore a 1000.");
                    return false;
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Uses the same below-1000 guard as OnBeforeUpdate; the causal text reaches the base hook
        /// only when the record may be deleted.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // I record con codice inferiore a 1000
                // sono considerati "di sistema" e non possono essere eliminati.

                if (CODICE_ING < 1000)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Il Tipo di Dato non può essere eliminato perché il suo Codice è inferiore a 1000.");
                    return false;
                }

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        private bool GetLastCodeNumber(SqlTransaction theSqlTransaction, out long theLastCodeNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theCodeTable = null;

                // The read uses the caller's transaction and an empty parameter list, so it sees
                // rows written earlier in that same transaction.
                if (!SqlServerDriver.ReadCustomTable("PRI_GETLASTCODENUMBERTDAT", new List<SqlParameter>(), theSqlTransaction, out theCodeTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Only the first column of the first row is used; an empty result, or a value not
                // boxed as a long, throws here and ends in a false return with code 0.
                theLastCodeNumber = (long)theCodeTable.Rows[0][0];

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theLastCodeNumber = 0;
                return false;
            }
        }

        #region Metodi Custom

        /// <summary>
        /// Returns three fixed choices and a null default, whatever custom data or parent keys are
        /// passed.
        /// </summary>
        public bool UIGetListaTipiDato(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiDato, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipiDato = new List<KeyValuePair<object, string>>();
                // Each key is the stored value and each value is the label shown to the user.
                theListaTipiDato.Add(new KeyValuePair<object, string>("P", "Personale"));
                theListaTipiDato.Add(new KeyValuePair<object, string>("S", "Particolare (ex Sensibile)"));
                theListaTipiDato.Add(new KeyValuePair<object, string>("G", "Relativi a condanne penali o reati"));
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaTipiDato = null;
                theDefaultValue = null;
                return false;
            }
        }
        #endregion
        #endregion
    }
}
