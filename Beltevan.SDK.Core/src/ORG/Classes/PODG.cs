using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
    /// <summary>
    /// Agenda item (Punto dell'Ordine del Giorno) of a meeting (RIUN). Its votes (VTZN) and the
    /// choices offered for them (PSCL) hang from it; the minutes text of the item is built from the
    /// body's templates (COMM.VERODGVT_TXX with a valid vote, COMM.VERODGNV_TXX without one).
    /// </summary>
    [TableBinding("MDL_ORG_PODG", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ORG-PODG")]
    public class PODG : BoundEntity
    {
        #region [---------- BINDINGS ----------]

        /// <summary>
        /// Meeting the item belongs to.
        /// </summary>
        [FieldBinding("IDRIUN___UID", null, false, false, "Id Riunione"), FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RIUN))]
        public string IDRIUN_UID;

        /// <summary>
        /// Number of the item in the agenda.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, true, true, "Numero"), FieldRuleNumeric("ING", 0d)]
        public long NUMERO_ING;

        /// <summary>
        /// Subject of the item.
        /// </summary>
        [FieldBinding("OGGETTO__TXC", null, true, true, "Oggetto"), FieldRuleString(0, 1000, null, true, null)]
        public string OGGETTO_TXC;

        /// <summary>
        /// Date the voting on the item was opened (null: not opened).
        /// </summary>
        [FieldBinding("DTINIVOT_DTC", null, true, true, "Data Inizio Votazioni"), FieldRuleDate("DTC", false, 0L)]
        public DateTime? DTINIVOT_DTC;

        /// <summary>
        /// Date the discussion of the item was closed (null: still open).
        /// </summary>
        [FieldBinding("DTFINDIS_DTC", null, true, true, "Data Fine Discussione"), FieldRuleDate("DTC", false, 0L)]
        public DateTime? DTFINDIS_DTC;

        #endregion

        #region [---------- METHODS ----------]

        /// <summary>
        /// "OdG n. &lt;number&gt; - &lt;subject&gt;".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            theSummaryText = "OdG n. " + NUMERO_ING.ToString() + " - " + OGGETTO_TXC;
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Tells through theVotazioneValida whether a vote of this item was declared valid.
        /// </summary>
        public bool VerificaPOdGVotazioneValida(SqlTransaction theSqlTransaction, out bool theVotazioneValida, out ErrorMessage theErrorMessage)
        {
            try
            {
                VTZN aVotazioneValida;
                if (!GetVotazioneValida(theSqlTransaction, out aVotazioneValida, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                theVotazioneValida = aVotazioneValida != null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theVotazioneValida = false;
                return false;
            }
        }

        /// <summary>
        /// Minutes text of the item with its valid vote, from the body's template VERODGVT_TXX:
        /// [PODG_NUMERO], [PODG_OGGETTO], [VTZN_SCELTA] (name of the winning choice), [VTZN_PRESENTI],
        /// [VTZN_VOTANTI], [VTZN_VOTI], [VTZN_ASTENUTI] and [VTZN_MOTIVAZIONE] are replaced. No template:
        /// empty text.
        /// </summary>
        public bool CompilaVerbalePOdGConVotazione(SqlTransaction theSqlTransaction, out string theTesto, out ErrorMessage theErrorMessage)
        {
            try
            {
                COMM aCommissione;
                if (!GetCommissione(theSqlTransaction, out aCommissione, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                VTZN aVotazione;
                if (!GetVotazioneValida(theSqlTransaction, out aVotazione, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (aCommissione.VERODGVT_TXX == null || aVotazione == null)
                {
                    theTesto = "";
                    return true;
                }

                string aScelta = "";
                if (aVotazione.IDPSCL_UID != null)
                {
                    PSCL aPSCL = new PSCL { ID_RGD = aVotazione.IDPSCL_UID };
                    if (!aPSCL.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    aScelta = aPSCL.NOME_TXC;
                }

                theTesto = SostituisciPOdG(aCommissione.VERODGVT_TXX)
                    .Replace("[VTZN_SCELTA]", aScelta)
                    .Replace("[VTZN_PRESENTI]", decimal.Truncate(aVotazione.NPRESENT_NMC).ToString())
                    .Replace("[VTZN_VOTANTI]", decimal.Truncate(aVotazione.NVOTANTI_NMC).ToString())
                    .Replace("[VTZN_VOTI]", decimal.Truncate(aVotazione.NVOTI_NMC).ToString())
                    .Replace("[VTZN_ASTENUTI]", decimal.Truncate(aVotazione.NASTENUT_NMC).ToString())
                    .Replace("[VTZN_MOTIVAZIONE]", aVotazione.SIMOTIV_TXX ?? "");
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theTesto = null;
                return false;
            }
        }

        /// <summary>
        /// Minutes text of the item without a valid vote, from the body's template VERODGNV_TXX:
        /// [PODG_NUMERO] and [PODG_OGGETTO] are replaced. No template: empty text.
        /// </summary>
        public bool CompilaVerbalePOdGSenzaVotazione(SqlTransaction theSqlTransaction, out string theTesto, out ErrorMessage theErrorMessage)
        {
            try
            {
                COMM aCommissione;
                if (!GetCommissione(theSqlTransaction, out aCommissione, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                theTesto = aCommissione.VERODGNV_TXX == null ? "" : SostituisciPOdG(aCommissione.VERODGNV_TXX);
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theTesto = null;
                return false;
            }
        }

        /// <summary>
        /// Creates a new vote (VTZN) on this item, in the given transaction. The new vote is valid until
        /// it is declared otherwise (VTZN.Validate asks a reason of an invalid vote), and not yet opened.
        /// </summary>
        public bool CreaVotazione(SqlTransaction theSqlTransaction, out VTZN theVotazione, out ErrorMessage theErrorMessage)
        {
            try
            {
                VTZN aVotazione = new VTZN { IDPODG_UID = ID_RGD, VALIDA_SNG = true };
                if (aVotazione.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                theVotazione = aVotazione;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theVotazione = null;
                return false;
            }
        }

        private string SostituisciPOdG(string theModello)
        {
            return theModello.Replace("[PODG_NUMERO]", NUMERO_ING.ToString()).Replace("[PODG_OGGETTO]", OGGETTO_TXC ?? "");
        }

        private bool GetCommissione(SqlTransaction theSqlTransaction, out COMM theCommissione, out ErrorMessage theErrorMessage)
        {
            theCommissione = null;
            RIUN aRiunione = new RIUN { ID_RGD = IDRIUN_UID };
            if (!aRiunione.Read(theSqlTransaction, out theErrorMessage))
                return false;

            COMM aCommissione = new COMM { ID_RGD = aRiunione.IDCOMM_UID };
            if (!aCommissione.Read(theSqlTransaction, out theErrorMessage))
                return false;

            theCommissione = aCommissione;
            return true;
        }

        /// <summary>
        /// The vote of this item declared valid, or null.
        /// </summary>
        private bool GetVotazioneValida(SqlTransaction theSqlTransaction, out VTZN theVotazione, out ErrorMessage theErrorMessage)
        {
            theVotazione = null;
            VTZN aVotazione = new VTZN();
            DataTable aVotazioni = new DataTable();
            if (!aVotazione.Read(new ParentReference(this, "IDPODG___UID"), aVotazioni, theSqlTransaction, out theErrorMessage))
                return false;

            foreach (DataRow aRow in aVotazioni.Rows)
            {
                aVotazione = new VTZN();
                aVotazione.LoadFromDataRow(aRow);
                if (aVotazione.VALIDA_SNG)
                {
                    theVotazione = aVotazione;
                    break;
                }
            }
            return true;
        }

        #endregion
    }
}
