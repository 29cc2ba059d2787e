/*
 * Binds table MDL_RIL_RREP to an entity linked by UID to a RILE parent and a REPO parent, with
 * HTML text, a compilation date, error text and first and last download dates. Its create hook
 * refuses a second row for the same RILE and REPO pair by running the RIL_GETREPORTRILEVAZIONE
 * query inside the caller's transaction. Its delete hook removes dependent RRCO rows and then RRIN
 * rows before handing off to the base delete. AggiornaDateDownload stamps the download dates from
 * the database server clock and saves the entity at once.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
    [TableBinding("MDL_RIL_RREP")]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-RREP")]
    public class RREP : BoundEntity
    {

        [FieldBinding("IDRILE___UID", null, false, false, "Rilevazione del Questionario"),
        FieldRuleString("UID", true),
        ParentBinding(typeof(RILE)),
        PartNumber("FN9376ID")]
        public string IDRILE_UID;

        [FieldBinding("IDREPO___UID", null, false, true, "Report del Questionario"),
        FieldRuleString("UID", true),
        ParentBinding(typeof(REPO)),
        PartNumber("GN0376ID")]
        public string IDREPO_UID;

        [FieldBinding("TXTHTML__TXX", null, true, true, "Testo HTML"),
        FieldRuleString("TXX"),
        PartNumber("GN3376ID")]
        public string TXTHTML_TXX;

        [FieldBinding("DATACOMP_DTC", null, true, false, "Data di Compilazione"),
        FieldRuleDate(0L, 3155378112000000000L, true, false, 0L),
        PartNumber("VN7376JD")]
        public DateTime? DATACOMP_DTC;

        [FieldBinding("TXTERROR_TXX", null, true, false, "Testo Errori di Compilazione"),
        FieldRuleString("TXX"),
        PartNumber("VN8376JD")]
        public string TXTERROR_TXX;

        [FieldBinding("DTPRDOWN_DTC", null, true, false, "Data Primo Download"),
        FieldRuleDate(0L, 3155378112000000000L, true, false, 0L),
        PartNumber("ON6376KD")]
        public DateTime? DTPRDOWN_DTC;

        [FieldBinding("DTULDOWN_DTC", null, true, false, "Data Ultimo Download"),
        FieldRuleDate(0L, 3155378112000000000L, true, false, 0L),
        PartNumber("ON7376KD")]
        public DateTime? DTULDOWN_DTC;

        /// <summary>
        /// Returns false with a message when the query finds any row for this IDRILE_UID and
        /// IDREPO_UID pair, so a second RREP for the same pair finds the first one and is refused.
        /// A failed query is thrown as ErrorMessageException, and the catch turns it into false
        /// with a new ErrorMessage.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Pur essendo un legame Padre-Figlio, è obbligatorio, perchè su un questionario non possono esistere lo stesso report più volte
                DataTable rCheckTable = new DataTable();
                List<SqlParameter> rParams = new List<SqlParameter>();
                rParams.Add(new SqlParameter("@ID_RILEVAZIONE", this.IDRILE_UID));
                rParams.Add(new SqlParameter("@ID_REPORT", this.IDREPO_UID));
                if (SqlServerDriver.ReadCustomTable("RIL_GETREPORTRILEVAZIONE", rParams, theSqlTransaction, out rCheckTable, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
                if (rCheckTable.Rows.Count > 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non può esistere più di uno stesso Report per la Rilevazione");
                    return false;
                }
                else
                { return true; }

            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Deletes children in a fixed order, RRCO rows first and RRIN rows second, each filtered
        /// to this entity through the IDRREP___UID column and run in the same transaction. The base
        /// hook runs only when both deletes succeed, and the first failure returns false with that
        /// delete's message without trying the later steps.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                RRCO rModelApp = new RRCO();
                if (!rModelApp.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDRREP___UID"), out theErrorMessage))
                { return false; }
                RRIN rIndCalc = new RRIN();
                if (!rIndCalc.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDRREP___UID"), out theErrorMessage))
                { return false; }
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception rEx)
            {
                theErrorMessage = new ErrorMessage(rEx);
                return false;
            }
        }
        /// <summary>
        /// Imposta le date di download del Report leggendo la data ed ora corrente del Server.
        /// Salva subito il documento per evitare discordanze nell'utilizzo.
        /// </summary>
        public bool AggiornaDateDownload(out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                DateTime? rServerDate = null;
                // If the server date cannot be read, this returns false before any field changes,
                // so nothing is saved.
                if (SqlServerDriver.GetServerDate(out rServerDate, out theErrorMessage) == false) { return false; }
                // Set le date di download del documento
                if (!this.DTPRDOWN_DTC.HasValue)
                {
                    this.DTPRDOWN_DTC = rServerDate;
                    this.DTULDOWN_DTC = rServerDate;
                }
                else
                {
                    this.DTULDOWN_DTC = rServerDate;
                }
                // Update runs without a caller's transaction, and any result other than
                // UpdateResult.Success is reported as false while the date fields stay changed in
                // memory.
                return this.Update(out theErrorMessage) == UpdateResult.Success; // Forza il salvataggio; 
            }
            catch (Exception rEx)
            {
                theErrorMessage = new ErrorMessage(rEx);
                return false;
            }
        }

    }
}
