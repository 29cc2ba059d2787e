using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

#region Info Modello

/*
 * Generatore di codice automatico per i binding di Beltevan SDK v. 7.7.0.0 build 0
 * Data: 25/09/2015 10.33.50
 * Modello: MDL_TAX_DPRE
 * 
 * ATTENZIONE! questo codice viene rigenerato ogni volta che si effettua il refresh del modello:
 * tutte le personalizzazioni apportate verranno perse, per questo motivo 
 * è caldamente sconsigliato modificare queste classi.
 */

#endregion

namespace Beltevan.SDK.Core.Modules.TAX.Classes
{
    /// <summary>
    /// Record bound to table MDL_TAX_DPRE, a dated entry of a TPRE type whose state is set by which
    /// of its dates is filled. Each date field's FieldStatusTransition lists the states it may be
    /// entered from, with an order number and an action label.
    /// </summary>
    [TableBinding("MDL_TAX_DPRE")]
    [ModelNumber("MSTMDL-PRJ-ERP-TAX-DPRE")] // Sigla identificativa del modello
    public class DPRE : BoundEntity
    {
        //MAXDET DECLARE END

        #region Binding

        /// <summary>
        /// Etichetta: Tipo
        /// </summary>
        [FieldBinding("IDTIPO___UID", "Tipo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPRE))]
        [PartNumber("JN9356WD")] // Sigla empirica del campo
        public String IDTIPO_UID;

        /// <summary>
        /// Etichetta: Data
        /// </summary>
        [FieldBinding("DATA_____DTC", "Data")]
        [FieldRuleDate(0, 3155378112000000000, false, true, 0)]
        [PartNumber("KN1356WD")] // Sigla empirica del campo
        public DateTime? DATA_DTC;

        /// <summary>
        /// Etichetta: Nome
        /// </summary>
        [FieldBinding("NOME_____TXG", "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("KN0356WD")] // Sigla empirica del campo
        public String NOME_TXG;

        /// <summary>
        /// Etichetta: Documento
        /// </summary>
        [FieldBinding("IDDOCUME_FLG", "Documento")]
        [FieldRuleString("FLG", false)]
        [PartNumber("KN3356WD")] // Sigla empirica del campo
        public String IDDOCUME_FLG;

        /// <summary>
        /// Etichetta: Data sospensione
        /// </summary>
        [FieldBinding("DATASOSP_DTC", "Data sospensione")]
        [FieldRuleDate(0, 3155378112000000000, false, false, 0)]
        [FieldStatusBinding("Sospeso", "SOSPE")]
        [FieldStatusTransition("ATTIV", 10, "Sospendi")]
        [PartNumber("QN6396PD")] // Sigla empirica del campo
        public DateTime? DATASOSP_DTC;

        /// <summary>
        /// Etichetta: Data attivazione
        /// </summary>
        [FieldBinding("DATAATTI_DTC", "GETDATE()", true, true, "Data attivazione")]
        [FieldRuleDate(0, 3155378112000000000, false, false, 0)]
        [FieldStatusBinding("Attivo", "ATTIV")]
        [FieldStatusTransition("CONCL", 10, "Riattiva")]
        [FieldStatusTransition("STORN", 20, "Riattiva")]
        [FieldStatusTransition("SOSPE", 30, "Riattiva")]
        [FieldStatusTransition("PRESC", 40, "Riattiva")]
        [PartNumber("QN7396PD")] // Sigla empirica del campo
        public DateTime? DATAATTI_DTC;

        /// <summary>
        /// Etichetta: Data prescrizione
        /// </summary>
        [FieldBinding("DATAPRES_DTC", "Data prescrizione")]
        [FieldRuleDate(0, 3155378112000000000, false, false, 0)]
        [FieldStatusBinding("Prescritto", "PRESC")]
        [FieldStatusTransition("ATTIV", 10, "Prescrivi")]
        [PartNumber("QN8396PD")] // Sigla empirica del campo
        public DateTime? DATAPRES_DTC;

        /// <summary>
        /// Etichetta: Data conclusione
        /// </summary>
        [FieldBinding("DATACONC_DTC", "Data conclusione")]
        [FieldRuleDate(0, 3155378112000000000, false, false, 0)]
        [FieldStatusBinding("Concluso", "CONCL")]
        [FieldStatusTransition("ATTIV", 10, "Concludi")]
        [PartNumber("QN9396PD")] // Sigla empirica del campo
        public DateTime? DATACONC_DTC;

        /// <summary>
        /// Etichetta: Data storno
        /// </summary>
        [FieldBinding("DATASTOR_DTC", "Data storno")]
        [FieldRuleDate(0, 3155378112000000000, false, false, 0)]
        [FieldStatusBinding("Stornato", "STORN")]
        [FieldStatusTransition("SOSPE", 10, "Storna")]
        [FieldStatusTransition("ATTIV", 20, "Storna")]
        [PartNumber("RN0396PD")] // Sigla empirica del campo
        public DateTime? DATASTOR_DTC;

        #endregion
        #region Riepilogo

        /// <summary>
        /// Builds "Nome (Tipo: type name del date)" and reads the TPRE parent inside the caller's
        /// transaction. It returns false with the error and a null text instead of throwing.
        /// </summary>
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {

                // Both out parameters get a value before any read, so a failure further on never
                // leaves them unassigned.
                theErrorMessage = new ErrorMessage("");

                theSummaryText = "";

                // 1) leggo dati da questa entità
                theSummaryText += this.NOME_TXG;

                // 2) compongo dati da entità figlie

                TPRE tmpTPRE = new TPRE();
                // IDTIPO_UID is the key of the TPRE parent. Read then loads that parent's fields
                // into tmpTPRE.
                tmpTPRE.ID_RGD = this.IDTIPO_UID;
                // A failed parent read is thrown as ErrorMessageException, so the catch below
                // hands back the error that Read produced.
                if (!tmpTPRE.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // DATA_DTC.Value throws when the date is null, and the catch then turns that into
                // a false result. The mandatory date rule is what keeps it filled.
                // ToShortDateString follows the current culture, so the summary text depends on
                // the machine's locale.
                theSummaryText += " (Tipo: " + tmpTPRE.NOME_TXG + " del " + this.DATA_DTC.Value.ToShortDateString() + ")";

                // 3) compongo dati da slice

                // 4) compongo dati da campi di slice

                // 5) compongo dati da relazioni uno-a-molti

                // 6) compongo dati da relazioni molti-a-uno

                // 7) compongo dati da lookup di gruppi

                // 8) compongo dati da lookup entita'

                // 9) compongo dati da lookup di gruppi di relazione 1:n

                // 10) compongo dati da lookup di gruppi di relazione n:m

                // 11) impresto riepilogo finale

                return true;

            }
            catch (Exception e)
            {
                // Any exception, including a failed parent read or a missing date, leaves the
                // summary null rather than partly built.
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                return false;
            }
        }

        #endregion
        //MAXDET BEGIN

        //MAXDET END
    }
}
