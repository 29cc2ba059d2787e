/*
 * Defines the availability entity bound to table ERP_WKS_DISP, whose reason code in CAUSALE_TXC
 * decides which other fields are required. Validate enforces the note and task rules before
 * delegating to the base validation. OnBeforeCreate first closes the user's current availability
 * record by stamping it with the server date, then checks the task-assignment flag.
 * UIGetListaCausali supplies the fixed set of reason codes with their labels. Every override turns
 * exceptions into an ErrorMessage and returns false instead of throwing.
 */
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.WKS.Classes
{
    /// <summary>
    /// Entità Disponibilità
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-WKS-DISP")]
    [TableBinding("ERP_WKS_DISP", false, true, false)]
    public class DISP : BoundEntity
    {
        /// <summary>
        /// Id Sessione connessione
        /// </summary>
        [PartNumber("KN3396CD")]
        [FieldBinding("IDSESS___UID", null, false, false, "Id Sessione Utente")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(SESS))]
        public string IDSESS_UID;

        /// <summary>
        /// Id Task
        /// </summary>
        [PartNumber("KN4396CD")]
        [FieldBinding("IDTASK___UID", null, true, true, "Id Task")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(TASK))]
        public string IDTASK_UID;

        /// <summary>
        /// Tipo di Disponibilità
        /// </summary>
        [PartNumber("KN5396CD")]
        [FieldBinding("TIPOSINO_SNG", null, false, true, "Tipo di Disponibilità")]
        [FieldRuleBoolean("SNG", false)]
        public bool TIPOSINO_SNG;

        /// <summary>
        /// Causale
        /// </summary>
        [PartNumber("KN6396CD")]
        [FieldBinding("CAUSALE__TXC", null, false, false, "Causale")]
        [FieldRuleString(5, 5)]
        public string CAUSALE_TXC;

        /// <summary>
        /// Nota
        /// </summary>
        [PartNumber("KN7396CD")]
        [FieldBinding("NOTA_____TXX", null, true, true, "Nota")]
        [FieldRuleString("TXX", false)]
        public string NOTA_TXX;

        /// <summary>
        /// Data di Termine della Disponibilità
        /// </summary>
        [PartNumber("YN2396CD")]
        [FieldBinding("DTTERMIN_DTC", null, true, false, "Data di Termine della Disponibilità")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        public Nullable<DateTime> DTTERMIN_DTC;

        /// <summary>
        /// Disponibilità per assegnazione Task
        /// </summary>
        [PartNumber("FN4396DD")]
        [FieldBinding("DISASSTK_SNG", null, false, true, "Disponibilità per assegnazione Task")]
        [FieldRuleBoolean("SNG", false)]
        public bool DISASSTK_SNG;

        /// <summary>
        /// Runs the reason-specific checks first and reaches the base rules only if both pass.
        /// </summary>
        public override Boolean Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (CAUSALE_TXC == "AUTON")
                {
                    // Trim makes a note of only spaces count as missing, so "AUTON" with note "  "
                    // is rejected.
                    if (NOTA_TXX == null || NOTA_TXX.Trim() == "")
                    {
                        theErrorMessage = new ErrorMessage("Se la Causale è 'Altre attività' occorre inserire una Nota esplicativa.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }
                if (CAUSALE_TXC == "TASKS" || CAUSALE_TXC == "TASKC")
                {
                    // Only null is tested, so an empty string as task id passes this check.
                    if (IDTASK_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Se la Causale riguarda un Task occorre specifificare di quale si tratta.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                // Base validation also sets theErrorMessage, which covers the out parameter on the
                // success path.
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Works inside the caller's transaction, so the update of the previous record and the new
        /// insert share one commit or rollback.
        /// </summary>
        protected override Boolean OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                DISP disp = null;
                // A null disp with a true result means the active session has no open
                // availability, and the closing step is skipped.
                if (!SESS.ActiveSession.GetDisponibilitaUtente(theSqlTransaction, out disp, out theErrorMessage))
                {
                    // Failures are thrown as ErrorMessageException so the catch below converts
                    // them into the returned error.
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (disp != null)
                {
                    Nullable<DateTime> theServerDateTime = null;
                    // The end date comes from the database server clock rather than the local
                    // machine, so it matches other server-side timestamps.
                    if (!SqlServerDriver.GetServerDate(out theServerDateTime, theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    disp.DTTERMIN_DTC = theServerDateTime;
                    // Any result other than Success aborts creation, even if the update itself did
                    // not throw.
                    if (disp.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                // Only "AUTON" may carry DISASSTK_SNG set. For example, "PAUSA" with the flag true
                // is rejected. This check runs after the previous record was already updated in
                // the same transaction.
                if (CAUSALE_TXC != "AUTON" && DISASSTK_SNG)
                {
                    theErrorMessage = new ErrorMessage("Se la Causale è diversa da 'Altre attività' disabilitare l'opzione 'Disponibile per assegnazione Task'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Ignores theCustomData and theParentKeys and always leaves theDefaultValue null.
        /// </summary>
        public Boolean UIGetListaCausali
            (object theCustomData,
            SortedList theParentKeys,
            out List<KeyValuePair<object, String>> theListaCausali,
            out object theDefaultValue,
            out ErrorMessage theErrorMessage)
        {

            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                // Each key is a five-character code, matching the 5-to-5 length rule on
                // CAUSALE_TXC. Validate and OnBeforeCreate compare against "TASKS", "TASKC" and
                // "AUTON" from this list.
                theListaCausali = new List<KeyValuePair<object, string>>();
                theListaCausali.Add(new KeyValuePair<object, string>("TASKS", "Task in sospeso"));
                theListaCausali.Add(new KeyValuePair<object, string>("TASKC", "Task in collaborazione"));
                theListaCausali.Add(new KeyValuePair<object, string>("AUTON", "Altre attività"));
                theListaCausali.Add(new KeyValuePair<object, string>("PAUSA", "Pausa"));
                theListaCausali.Add(new KeyValuePair<object, string>("RIUNI", "Riunione"));
                theListaCausali.Add(new KeyValuePair<object, string>("FINEL", "Fine lavoro"));

                return true;
            }
            catch (Exception theException)
            {
                // All out parameters are reset so callers never see a partially built list after a
                // failure.
                theErrorMessage = new ErrorMessage(theException);
                theListaCausali = null;
                theDefaultValue = null;
                return false;
            }
        }

    }
}
