/*
 * Maps an offer record of table MDL_COM_OFFR, owned through COMMESID_UID by a COMM record, whose
 * lifecycle is driven by status-bound date fields. Before insert, OnBeforeCreate checks that the
 * owning COMM has status ATTIV and takes the offer number from the GETLASTOFFERTANUMBER query
 * through GetUltimoNumeroOfferta. After insert, OnAfterCreate creates a first OFRV row with the
 * server's date and an expiry 30 days later. Every step runs in the caller's SqlTransaction, so a
 * failure inside either hook surfaces as false plus an ErrorMessage.
 */
using Beltevan.SDK.Core.Modules.COM.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    [TableBinding("MDL_COM_OFFR", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-OFFR")]
    public class OFFR : BoundEntity
    {
        [FieldBinding("COMMESID_UID", null, false, false, "Id Commessa")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(COMM))]
        [PartNumber("IN4366CD")]
        public string COMMESID_UID = null;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("IN2366CD")]
        public string CODICE_TXC = null;

        [FieldBinding("OGGETTO__TXG", null, true, true, "Oggetto")]
        [FieldRuleString("TXG", true)]
        [PartNumber("IN3366CD")]
        public string OGGETTO_TXG = null;

        /// <summary>
        /// The database fills this field with GETDATE(). The status attributes bind it to code
        /// BOZZA and give it a transition from null, so it marks the initial draft state.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data di creazione in bozza")]
        [FieldRuleDate("DTR", true)]
        [FieldStatusBinding("In bozza", "BOZZA")]
        [FieldStatusTransition(null, 10, "Creazione in bozza")]
        [PartNumber("IN1366CD")]
        public Nullable<DateTime> REGDATA_DTR = null;

        [FieldBinding("NUMERO___ING", null, false, false, "Numero Offerta")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("UN1366QD")]
        public long NUMERO_ING = 0;

        /// <summary>
        /// Status TRATT is bound to this date. Its transitions list five source statuses, BOZZA
        /// plus the four end states ACCET, CHRIF, CHSCA and ANNUL, so an offer in any of them can
        /// be returned to TRATT.
        /// </summary>
        [FieldBinding("DTTRATTA_DTC", null, true, true, "Data di messa in trattativa")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [FieldStatusBinding("In trattativa", "TRATT")]
        [FieldStatusTransition("BOZZA", 10, "In trattativa")]
        [FieldStatusTransition("ACCET", 20, "Rimetti in trattativa")]
        [FieldStatusTransition("CHRIF", 30, "Rimetti in trattativa")]
        [FieldStatusTransition("CHSCA", 40, "Rimetti in trattativa")]
        [FieldStatusTransition("ANNUL", 50, "Rimetti in trattativa")]
        [PartNumber("MN3396HD")]
        public Nullable<DateTime> DTTRATTA_DTC = null;

        /// <summary>
        /// The remaining four status dates, ACCET, CHRIF, CHSCA and ANNUL, each list TRATT as their
        /// only source status.
        /// </summary>
        [FieldBinding("DTACCETT_DTC", null, true, true, "Data di accettazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [FieldStatusBinding("Accettata", "ACCET")]
        [FieldStatusTransition("TRATT", 10, "Accetta")]
        [PartNumber("MN4396HD")]
        public Nullable<DateTime> DTACCETT_DTC = null;

        [FieldBinding("DTCHIRIF_DTC", null, true, true, "Data di chiusura per rifiuto")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [FieldStatusBinding("Chiusa per rifiuto", "CHRIF")]
        [FieldStatusTransition("TRATT", 10, "Chiudi per rifiuto")]
        [PartNumber("MN5396HD")]
        public Nullable<DateTime> DTCHIRIF_DTC = null;

        [FieldBinding("DTCHISCA_DTC", null, true, true, "Data di chiusura per scadenza")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [FieldStatusBinding("Chiusa per scadenza", "CHSCA")]
        [FieldStatusTransition("TRATT", 10, "Chiudi per scadenza")]
        [PartNumber("MN6396HD")]
        public Nullable<DateTime> DTCHISCA_DTC = null;

        [FieldBinding("DTANNULL_DTC", null, true, true, "Data di annullamento")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [FieldStatusBinding("Annullata", "ANNUL")]
        [FieldStatusTransition("TRATT", 10, "Annulla")]
        [PartNumber("MN7396HD")]
        public Nullable<DateTime> DTANNULL_DTC = null;

        /// <summary>
        /// Runs before the insert. It returns false without creating when the parent COMM cannot be
        /// read, when the COMM is not active, or when the number query fails.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                COMM oCOMM = new COMM();
                oCOMM.ID_RGD = COMMESID_UID;
                if (!oCOMM.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // A status other than ATTIV is a business refusal, not an exception. It returns a
                // LogicalViolation message directly and skips the numbering and base steps.
                if (oCOMM.GetNativeStatusCode() != "ATTIV")
                {
                    theErrorMessage = new ErrorMessage("Attenzione! E' possibile creare un'Offerta solo se la Commessa è 'Attiva'.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // ricerco il numero offerta più alto esistente per quella commessa
                long lastOFFR_ING = 0;
                if (!GetUltimoNumeroOfferta(theSqlTransaction, out lastOFFR_ING, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The value returned by GetUltimoNumeroOfferta is stored unchanged in NUMERO_ING
                // before the base create hook runs.
                this.NUMERO_ING = lastOFFR_ING;

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs after the insert, when ID_RGD identifies the new offer. The server date is used
        /// instead of the local clock, so DATA_DTC and DATASCAD_DTC follow the database host.
        /// theNeedReload is left as the caller passed it.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                DateTime? theServerProcessingDate;
                if (!SqlServerDriver.GetServerDate(out theServerProcessingDate, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The first OFRV gets DATA_DTC set to the server date and DATASCAD_DTC set 30 days
                // later. AddDays carries across month and year boundaries, so 20 December becomes
                // 19 January.
                OFRV oOFRV = new OFRV()
                {
                    OFFERTID_UID = ID_RGD,
                    DATA_DTC = theServerProcessingDate,
                    DATASCAD_DTC = theServerProcessingDate.Value.AddDays(30)
                };
                // Any result other than CreateResult.Success is turned into an exception, so the
                // hook returns false with the OFRV's error.
                if (oOFRV.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs the GETLASTOFFERTANUMBER query with this offer's COMMESID_UID as input, so the
        /// result is scoped to the owning COMM.
        /// </summary>
        private bool GetUltimoNumeroOfferta(SqlTransaction theSqlTransaction, out long theUltimoNumeroOfferta, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theResultTable = null;
                if (!SqlServerDriver.ReadCustomTable(new GETLASTOFFERTANUMBER() { INPUT_ID_COMMESSA = { Value = COMMESID_UID } }, theSqlTransaction, out theResultTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Takes the first column of the first row and casts it to long. An empty table or
                // a DBNull cell throws, and the catch then returns false with the number set to 0.
                theUltimoNumeroOfferta = (long)theResultTable.Rows[0][0];

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theUltimoNumeroOfferta = 0;
                return false;
            }
        }
    }
}
