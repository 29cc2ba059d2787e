/*
 * Maps the PATT table: activation rows that hang under a PLAN through IDPLAN_UID, each with a
 * priority band, weekday flags, a start and end time split into hour and minute, a pause, a
 * repetition count and an active flag. Besides the bound columns, the class offers one read that
 * returns a DataTable from the custom query SHD_GETATTIVAZIONIATTIVE. Like the other entities
 * here, it reports errors through a bool result plus an ErrorMessage out parameter and does not
 * throw.
 */
namespace Beltevan.SDK.Core.Modules.SHD.Classes
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;
    using Beltevan.SDK.Core.Modules.SMT.Queries;
    using Beltevan.SDK.Core.Modules.SHD.Queues;

    [TableBinding("ERP_SHD_PATT", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-SHD-PATT")]
    public class PATT : BoundEntity
    {
        /// <summary>
        /// The query runs with no parameters, so whatever filtering it applies is fixed on the
        /// database side. On success theDataTable holds its rows and theErrorMessage is null; on
        /// any failure the table is null and the method returns false.
        /// </summary>
        public bool GetAttivazioniAttive(out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;

                var parameters = new List<SqlParameter>();

                // A driver failure is rethrown as ErrorMessageException so that the single catch
                // below builds the returned message and resets the table.
                if (!SqlServerDriver.ReadCustomTable("SHD_GETATTIVAZIONIATTIVE", parameters, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                theErrorMessage = null;
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theDataTable = null;
                return false;
            }
        }

        /// <summary>
        /// Parent key to PLAN, which in turn points to QUEU through its own IDQUEU_UID. Unlike the
        /// other columns here, both boolean arguments of its FieldBinding are false.
        /// </summary>
        [FieldBinding("IDPLAN___UID", null, false, false, "Id Pianificazione accodamento")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PLAN))]
        [PartNumber("AN1396BD")]
        public string IDPLAN_UID;

        /// <summary>
        /// Together with PRIEND_ING, this bounds a band of priorities, labelled as start and end of
        /// the priority range.
        /// </summary>
        [FieldBinding("PRISTART_ING", null, true, true, "Inizio fascia di Priorità")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("YN5396AD")]
        public long PRISTART_ING;

        [FieldBinding("PRIEND___ING", null, true, true, "Termine fascia di Priorità")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("YN6396AD")]
        public long PRIEND_ING;

        /// <summary>
        /// One boolean per weekday follows, labelled Lunedì through Domenica (Monday through
        /// Sunday).
        /// </summary>
        [FieldBinding("GGLUN____SNG", null, true, true, "Giorno Lunedì")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("YN7396AD")]
        public bool GGLUN_SNG;

        [FieldBinding("GGMAR____SNG", null, true, true, "Giorno Martedì")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("YN8396AD")]
        public bool GGMAR_SNG;

        [FieldBinding("GGMER____SNG", null, true, true, "Giorno Mercoledì")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("YN9396AD")]
        public bool GGMER_SNG;

        [FieldBinding("GGGIO____SNG", null, true, true, "Giorno Giovedì")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("ZN0396AD")]
        public bool GGGIO_SNG;

        [FieldBinding("GGVEN____SNG", null, true, true, "Giorno Venerdì")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("ZN1396AD")]
        public bool GGVEN_SNG;

        [FieldBinding("GGSAB____SNG", null, true, true, "Giorno Sabato")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("ZN2396AD")]
        public bool GGSAB_SNG;

        [FieldBinding("GGDOM____SNG", null, true, true, "Giorno Domenica")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("ZN3396AD")]
        public bool GGDOM_SNG;

        /// <summary>
        /// The start time is stored as a separate hour and minute pair, and the end time likewise
        /// in ENDORA_ING and ENDMIN_ING.
        /// </summary>
        [FieldBinding("STARTORA_ING", null, true, true, "Ora Inizio Attivazione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ZN4396AD")]
        public long STARTORA_ING;

        [FieldBinding("STARTMIN_ING", null, true, true, "Minuto Inizio Attivazione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ZN5396AD")]
        public long STARTMIN_ING;

        [FieldBinding("ENDORA___ING", null, true, true, "Ora Fine Attivazione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ZN6396AD")]
        public long ENDORA_ING;

        [FieldBinding("ENDMIN___ING", null, true, true, "Minuto Fine Attivazione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ZN7396AD")]
        public long ENDMIN_ING;

        /// <summary>
        /// The pause is held as a whole number of minutes, per its label.
        /// </summary>
        [FieldBinding("PAUSAMIN_ING", null, true, true, "Pausa in minuti")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ZN8396AD")]
        public long PAUSAMIN_ING;

        [FieldBinding("RIPETIZ__ING", null, true, true, "Numero di Ripetizioni")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("ZN9396AD")]
        public long RIPETIZ_ING;

        /// <summary>
        /// Active flag for this row; it is stored alongside, and apart from, PLAN.ATTIVA_SNG on the
        /// parent.
        /// </summary>
        [FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("AN0396BD")]
        public bool ATTIVA_SNG;
    }	// Class definition
}		// Namespace declaration
