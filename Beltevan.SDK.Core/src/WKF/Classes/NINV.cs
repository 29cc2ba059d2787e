/*
 * Represents one notification send to a contact, stored in SYS_WKF_NINV, with outcome flags for
 * processed, failed and successful and a timestamp for each. The create and update overrides fill
 * any of those timestamps that is empty while its flag is set, using the database server's clock
 * inside the current transaction. Three read methods fetch result tables from named custom reads:
 * sends ready for processing, sends eligible for a reminder, and messages to delete for this send.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    /// <summary>
    /// Classe 'NINV': Invio di Notifica
    /// </summary>
    [TableBinding("SYS_WKF_NINV", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-NINV")]
    public class NINV : BoundEntity
    {
        /// <summary>
        /// Stamps outcome dates before the base create logic runs, so a row inserted already
        /// flagged carries its dates.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The server time is read once, so all dates stamped in this call share the same
                // value.
                DateTime? lServerDate;
                // A failure to read the server date is rethrown and ends as a false result, so the
                // record is not created.
                if (!SqlServerDriver.GetServerDate(out lServerDate, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // A date is set only when its flag is true and the date is still empty; an
                // existing date is kept, and clearing a flag does not clear its date. Example:
                // LAVORATO and SUCCESSO true with both dates null gives both the same server time,
                // while DATAFALL stays null.
                if (this.LAVORATO_SNG && !this.DATALAVZ_DTC.HasValue)
                    this.DATALAVZ_DTC = lServerDate;
                if (this.FALLITO_SNG && !this.DATAFALL_DTC.HasValue)
                    this.DATAFALL_DTC = lServerDate;
                if (this.SUCCESSO_SNG && !this.DATASUCC_DTC.HasValue)
                    this.DATASUCC_DTC = lServerDate;

                // Called only after the stamping, so base logic sees the filled dates.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Applies the same stamping on update, so a flag turned on later gets its date at that
        /// save, while dates already set keep their first value.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // One server-time read per update, shared by all three possible stamps.
                DateTime? lServerDate;
                if (!SqlServerDriver.GetServerDate(out lServerDate, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Same rule as on create: flag set and date empty gives the current server time.
                if (this.LAVORATO_SNG && !this.DATALAVZ_DTC.HasValue)
                    this.DATALAVZ_DTC = lServerDate;
                if (this.FALLITO_SNG && !this.DATAFALL_DTC.HasValue)
                    this.DATAFALL_DTC = lServerDate;
                if (this.SUCCESSO_SNG && !this.DATASUCC_DTC.HasValue)
                    this.DATASUCC_DTC = lServerDate;

                // Base update runs only after the dates are settled.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the table of sends that are ready to be processed, read with no parameters.
        /// </summary>
        public bool GetInviiLavorabili(out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Set before the read so the out parameter is assigned on every path.
                theDataTable = null;
                List<SqlParameter> lSqlParametersList = new List<SqlParameter>();

                // A failed read is rethrown and reported as a false result with a null table.
                if (!SqlServerDriver.ReadCustomTable("WKF_GETINVIINOTIFICHELAVORABILI", lSqlParametersList, out theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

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
        /// Returns the table of sends eligible for a reminder, read with no parameters.
        /// </summary>
        public bool GetInviiSollecitabili(out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                List<SqlParameter> lSqlParametersList = new List<SqlParameter>();

                // Same failure handling as the other reads: false result, null table, wrapped
                // error.
                if (!SqlServerDriver.ReadCustomTable("WKF_GETINVIINOTIFICHESOLLECITABILI", lSqlParametersList, out theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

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
        /// Unlike the other two reads, this one depends on the current record's identity.
        /// </summary>
        public bool GetMessaggiDaEliminare(out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                List<SqlParameter> lSqlParametersList = new List<SqlParameter>();
                // The only parameter is this record's ID_RGD, bound as @ID_INVIO.
                lSqlParametersList.Add(new SqlParameter("@ID_INVIO", this.ID_RGD));

                // A failed read yields false with a null table and the wrapped error.
                if (!SqlServerDriver.ReadCustomTable("WKF_GETMESSAGGIDAELIMINAREINVIINOTIFICHE", lSqlParametersList, out theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theDataTable = null;
                return false;
            }
        }

        /// <summary> Id Stato del Record</summary>
        [FieldBinding("IDSREC___UID", null, false, false, "Id Stato del Record"), FieldRuleString("UID", true, null), PartNumber("VN3376ID")]
        [ParentBinding(typeof(SREC))]
        public string IDSREC_UID;

        /// <summary> Id Contatto</summary>
        [FieldBinding("IDCONT___UID", null, false, false, "Id Contatto"), FieldRuleString("UID", true, null), PartNumber("VN4376ID")]
        [ParentBinding(typeof(CONT))]
        public string IDCONT_UID;

        /// <summary> Id Aggiornamento dello Stato del Record</summary>
        [FieldBinding("IDSRAG___UID", null, true, false, "Id Aggiornamento dello Stato del Record"), FieldRuleString("UID", false, null), PartNumber("KN6386ZD")]
        [ParentBinding(typeof(SRAG))]
        public string IDSRAG_UID;

        /// <summary> Priorità per il Messaggio</summary>
        [FieldBinding("PRIORITA_NMC", null, false, false, "Priorità per il Messaggio"), FieldRuleNumeric(1, 3, 0, 3), PartNumber("VN1376ID")]
        public decimal PRIORITA_NMC = 3;

        /// <summary> Invio Lavorato</summary>
        [FieldBinding("LAVORATO_SNG", null, true, false, "Invio Lavorato"), FieldRuleBoolean("SNG", false), PartNumber("UN7376ID")]
        public bool LAVORATO_SNG;

        /// <summary> Invio Fallito</summary>
        [FieldBinding("FALLITO__SNG", null, true, false, "Invio Fallito"), FieldRuleBoolean("SNG", false), PartNumber("UN8376ID")]
        public bool FALLITO_SNG;

        /// <summary> Invio con Successo</summary>
        [FieldBinding("SUCCESSO_SNG", null, true, false, "Invio con Successo"), FieldRuleBoolean("SNG", false), PartNumber("UN9376ID")]
        public bool SUCCESSO_SNG;

        /// <summary> Esclusione per motivi privacy</summary>
        [FieldBinding("ESCPRI___SNG", null, true, false, "Esclusione per motivi privacy"), FieldRuleBoolean("SNG", false), PartNumber("VN0376ID")]
        public bool ESCPRI_SNG;

        /// <summary> Destinatario del Messaggio</summary>
        [FieldBinding("DESTINAT_EML", null, false, false, "Destinatario del Messaggio"), FieldRuleString("EML", true, null), PartNumber("VN2376ID")]
        public string DESTINAT_EML;

        /// <summary> Id Notifica</summary>
        [FieldBinding("IDNOTIF__UID", null, false, false, "Id Notifica"), FieldRuleString("UID", true, null), PartNumber("VN5376ID")]
        public string IDNOTIF_UID;

        /// <summary> Data inizio Lavorazione</summary>
        [FieldBinding("DATALAVZ_DTC", null, true, false, "Data inizio Lavorazione"), FieldRuleDate(0L, 3155378112000000000L, true, false, 0L), PartNumber("HN4386YD")]
        public DateTime? DATALAVZ_DTC;

        /// <summary> Data Fallimento</summary>
        [FieldBinding("DATAFALL_DTC", null, true, false, "Data Fallimento"), FieldRuleDate(0L, 3155378112000000000L, true, false, 0L), PartNumber("HN5386YD")]
        public DateTime? DATAFALL_DTC;

        /// <summary> Data Successo</summary>
        [FieldBinding("DATASUCC_DTC", null, true, false, "Data Successo"), FieldRuleDate(0L, 3155378112000000000L, true, false, 0L), PartNumber("HN6386YD")]
        public DateTime? DATASUCC_DTC;

        /// <summary> Invio di tipo Sollecito</summary>
        [FieldBinding("SOLLECIT_SNG", null, true, false, "Invio di tipo Sollecito"), FieldRuleBoolean("SNG", false), PartNumber("HN7386YD")]
        public bool SOLLECIT_SNG;
    }
}
