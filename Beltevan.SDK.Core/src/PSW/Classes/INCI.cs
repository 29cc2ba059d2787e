/*
 * Incident records stored through the binding layer, whose lifecycle hooks fill in derived data
 * and enforce workflow rules. On create, OnBeforeCreate takes the server date, copies project,
 * version and distribution ids from whichever owner entity the incident hangs under, and assigns
 * the number read by GetLastIncidentNumber. Status changes pass through OnBeforeSetNativeStatus,
 * which requires the text for the step being recorded. Deletion first detaches each linked task
 * inside the same transaction. GetSummary renders a one-line label from the number, incident date
 * and title.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_INCI", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-INCI")]
    public class INCI : BoundEntity
    {
        /// <summary>
        /// Filled by OnBeforeCreate only when the owner entity is a VDIS; otherwise it stays as the
        /// caller set it.
        /// </summary>
        [FieldBinding("IDDISTRI_UID", null, false, false, "Id Distribuzione")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(VDIS))]
        [PartNumber("XN8366GD")]
        public string IDDISTRI_UID;

        [FieldBinding("IDTINC___UID", null, true, true, "Id Tipo Incidente")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TINC))]
        [PartNumber("CN4376HD")]
        public string IDTINC_UID;

        [FieldBinding("IDTICKET_UID", null, true, true, "Id Ticket")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(TICK))]
        [PartNumber("VN2376DD")]
        public string IDTICKET_UID;

        /// <summary>
        /// Set by OnBeforeCreate from a VERS owner directly, or from a VDIS owner's version id.
        /// </summary>
        [FieldBinding("IDVERS___UID", null, false, false, "Id Versione")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(VERS))]
        [PartNumber("TN3366WD")]
        public string IDVERS_UID;

        /// <summary>
        /// Set by OnBeforeCreate for each owner type handled there: the PROJ id, the VERS's project
        /// id, or, for VDIS, the id of the project read through its version.
        /// </summary>
        [FieldBinding("IDPROGET_UID", null, false, false, "Id Progetto")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(PROJ))]
        [PartNumber("TN2366WD")]
        public string IDPROGET_UID;

        /// <summary>
        /// If null or empty when moving from AZCOR to RIESA, OnBeforeSetNativeStatus fills it with
        /// the active user's full name.
        /// </summary>
        [FieldBinding("RIESRESP_TXG", null, true, true, "Responsabile del Riesame Incidente")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("BN8366HD")]
        public string RIESRESP_TXG;

        [FieldBinding("TITOLO___TXG", null, true, true, "Titolo")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("XN9366GD")]
        public string TITOLO_TXG;

        [FieldBinding("DESCRIZI_TXX", null, true, true, "Descrizione")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("XN5366GD")]
        public string DESCRIZI_TXX;

        [FieldBinding("AZCORRET_TXX", null, true, true, "Azione Correttiva")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("YN0366GD")]
        public string AZCORRET_TXX;

        /// <summary>
        /// Overwritten in OnBeforeCreate with the value from GetLastIncidentNumber, so any value
        /// set before creation is replaced.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, false, false, "Numero")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("XN4366GD")]
        public long NUMERO_ING;

        [FieldBinding("RIESOBIE_TXX", null, true, true, "Obiettivi del Riesame Incidente")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("BN7366HD")]
        public string RIESOBIE_TXX;

        /// <summary>
        /// Each status-bound date carries the status code it marks and, in its transition, the code
        /// preceding it: BOZZA on creation, then REGIS, AZCOR and RIESA. OnBeforeCreate also fills
        /// this date with the server date when corrective text is given without a date.
        /// </summary>
        [FieldBinding("AZCODATA_DTC", null, true, true, "Data registrazione Azione Correttiva")]
        [FieldRuleDate(0, (long) 3155378112000000000, true, false, 0)]
        [PartNumber("CN0366HD")]
        [FieldStatusBinding("Azione correttiva stabilita", "AZCOR")]
        [FieldStatusTransition("REGIS", 10, "Registra azione")]
        public DateTime? AZCODATA_DTC;

        [FieldBinding("RIESDATA_DTC", null, true, true, "Data registrazione Riesame")]
        [FieldRuleDate(0, (long) 3155378112000000000, true, false, 0)]
        [PartNumber("BN5366HD")]
        [FieldStatusBinding("Riesame effettuato", "RIESA")]
        [FieldStatusTransition("AZCOR", 10, "Registra riesame")]
        public DateTime? RIESDATA_DTC;

        [FieldBinding("DATAINCI_DTC", null, true, true, "Data registrazione Incidente")]
        [FieldRuleDate(0, (long) 3155378112000000000, true, false, 0)]
        [PartNumber("YN8366GD")]
        [FieldStatusBinding("Evento registrato", "REGIS")]
        [FieldStatusTransition("BOZZA", 10, "Registra evento")]
        public DateTime? DATAINCI_DTC;

        /// <summary>
        /// Defaults to GETDATE() in the database; the null preceding code in its transition makes
        /// BOZZA the status on creation.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data di Creazione")]
        [FieldRuleDate("DTR", true, 0)]
        [PartNumber("XN3366GD")]
        [FieldStatusBinding("Bozza", "BOZZA")]
        [FieldStatusTransition(null, 0, "Creato in bozza")]
        public DateTime? REGDATA_DTR;

        [FieldBinding("DOCFILID_FLG", null, true, true, "Id File Documento")]
        [FieldRuleString("FLG", false, null)]
        [PartNumber("YN1366GD")]
        public string DOCFILID_FLG;

        [FieldBinding("RIESTEST_TXX", null, true, true, "Testo del Riesame Incidente")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("BN6366HD")]
        public string RIESTEST_TXX;

        [FieldBinding("RIFERIME_TXG", null, true, true, "Riferimento")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("KN2366SD")]
        public string RIFERIME_TXG;

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // For number 7 this gives "N.: 0007 del <short date> - Titolo: <title>"; the
                // "0000" format pads to four digits but does not truncate, so 12345 stays "12345".
                // A null DATAINCI_DTC makes .Value throw, which is caught and reported as false
                // with a null summary.
                theSummaryText = "N.: " + NUMERO_ING.ToString("0000") + " del " + DATAINCI_DTC.Value.ToShortDateString() + " - Titolo: " + TITOLO_TXG;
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

        protected override bool OnBeforeSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string theTargetNativeStatusCode, string theWorkflowTransitionNote, object theCustomData, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // The key joins both codes uppercased with a hyphen, so the casing of incoming
                // codes does not matter; a null code throws and is reported as failure.
                // Transitions not listed pass unchecked.
                switch (theCurrentNativeStatusCode.ToUpper() + "-" + theTargetNativeStatusCode.ToUpper())
                {
                    case "REGIS-AZCOR":
                        // Only null blocks here; an empty string passes, unlike the null-or-empty
                        // check on RIESRESP_TXG below.
                        if (AZCORRET_TXX == null)
                        {
                            theErrorMessage = new ErrorMessage("Non è possibile registrare l'azione correttiva senza compilare il relativo campo di testo", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                        break;
                    case "AZCOR-RIESA":
                        if (RIESTEST_TXX == null)
                        {
                            theErrorMessage = new ErrorMessage("Non è possibile registrare il riesame senza compilare il relativo campo di testo", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                        if (RIESRESP_TXG == null || RIESRESP_TXG == "")
                        {
                            // The reviewer defaults to the session user: the USER record is read
                            // by SESS.ActiveSession.IDUSER_UID in the same transaction, and a
                            // failed read aborts the transition.
                            var activeUser = new USER();
                            activeUser.ID_RGD = SESS.ActiveSession.IDUSER_UID;
                            if (!activeUser.Read(theSqlTransaction, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                            RIESRESP_TXG = activeUser.FULLNAME_TXG;
                        }
                        break;
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                DateTime? serverDate;
                serverDate = default;
                // The server date is fetched first, so the corrective-action date uses database
                // time rather than the local clock; a failure aborts creation.
                if (!SqlServerDriver.GetServerDate(out serverDate, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // The owner checks are independent ifs; an owner of none of these types leaves all
                // three parent ids untouched.
                if (OwnerEntity is PROJ)
                    IDPROGET_UID = ((PROJ) OwnerEntity).ID_RGD;
                if (OwnerEntity is VERS)
                {
                    IDVERS_UID = ((VERS) OwnerEntity).ID_RGD;
                    IDPROGET_UID = ((VERS) OwnerEntity).IDPROGET_UID;
                }
                if (OwnerEntity is VDIS)
                {
                    // For a distribution owner, the version is read to reach its project, and the
                    // project is read too, so a failed read of either aborts creation.
                    var ownerVersion = new VERS();
                    ownerVersion.ID_RGD = ((VDIS) OwnerEntity).IDVERS_UID;
                    if (!ownerVersion.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    var ownerProject = new PROJ();
                    ownerProject.ID_RGD = ownerVersion.IDPROGET_UID;
                    if (!ownerProject.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    IDDISTRI_UID = ((VDIS) OwnerEntity).ID_RGD;
                    IDVERS_UID = ((VDIS) OwnerEntity).IDVERS_UID;
                    IDPROGET_UID = ownerProject.ID_RGD;
                }
                var theLastIncidentNumber = 0L;
                if (!GetLastIncidentNumber(theSqlTransaction, out theLastIncidentNumber, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // The value read is stored unchanged.
                NUMERO_ING = theLastIncidentNumber;
                if (AZCORRET_TXX != null && !AZCODATA_DTC.HasValue)
                    AZCODATA_DTC = serverDate;
                // Base logic runs last, after every derived field is in place.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                var taskReader = new TASK();
                var theResultTable = new System.Data.DataTable();
                // Finds tasks whose IDINCI___UID column refers to this incident, loading the
                // matching rows into a DataTable first.
                if (!taskReader.Read(new ParentReference(this, "IDINCI___UID"), theResultTable, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                foreach (System.Data.DataRow theDataRowToLoad in theResultTable.Rows)
                {
                    var linkedTask = new TASK();
                    linkedTask.LoadFromDataRow(theDataRowToLoad);
                    // Each row only seeds the task; the full task is re-read before its incident
                    // link is cleared and written back.
                    if (!linkedTask.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    linkedTask.IDINCI_UID = null;
                    if (linkedTask.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }
                // Base delete runs only after every linked task is detached; any failed read or
                // update throws and blocks the delete.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        private bool GetLastIncidentNumber(SqlTransaction theSqlTransaction, out long theLastIncidentNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                var customTableResult = null as System.Data.DataTable;
                // The custom table PSW_GETLASTINCIDENTNUMBER is read with an empty parameter list.
                if (!SqlServerDriver.ReadCustomTable("PSW_GETLASTINCIDENTNUMBER", new List<SqlParameter>(), theSqlTransaction, out customTableResult, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // Takes the first cell of the first row. An empty result throws on Rows[0], and
                // the unboxing cast needs an Int64 value, so an int or DBNull cell throws as well;
                // both cases are caught, returning false with 0.
                theLastIncidentNumber = (long) customTableResult.Rows[0][0];
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theLastIncidentNumber = 0;
                return false;
            }
        }
    }
}
