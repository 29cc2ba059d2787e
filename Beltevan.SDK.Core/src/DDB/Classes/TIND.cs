using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DDB.Queries;

namespace Beltevan.SDK.Core.Modules.DDB.Classes
{
    /// <summary>
    /// Tipi di indirizzo
    /// </summary>
    [TableBinding("MDL_DDB_TIND", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-DDB-TIND")]
    public class TIND : BoundEntity
    {
        /// <summary>
        /// Identificativo del Ruolo di Indirizzo
        /// </summary>
        [FieldBinding("IDRIND___UID", (string)null, true, true, "Id Ruolo Indirizzo")]
        [FieldRuleString("UID", true, (string)null)]
        [PartNumber("ON6376FD")]
        [ParentBinding(typeof(RIND))]
        public string IDRIND_UID;

        /// <summary>
        /// Codice del Tipo di Indirizzo
        /// </summary>
        [FieldBinding("CODICE___TXC", (string)null, true, true, "Codice")]
        [FieldRuleString(6, 6, (string)null, true, (string)null)]
        [PartNumber("NN2376FD")]
        public string CODICE_TXC;

        /// <summary>
        /// Numero massimo di occorrenze per il ruolo di Indirizzo
        /// </summary>
        [FieldBinding("MAXOCCUR_ING", (string)null, true, true, "Massimo delle Occorrenze")]
        [FieldRuleNumeric("ING", 0.0)]
        [PartNumber("NN4376FD")]
        public long MAXOCCUR_ING;

        /// <summary>
        /// Ordinale per la visualizzazione dei Tipi di Indirizzo nell'informativa
        /// </summary>
        [FieldBinding("ORDINALE_ING", (string)null, true, true, "Ordinale")]
        [FieldRuleNumeric("ING", 0.0)]
        [PartNumber("NN5376FD")]
        public long ORDINALE_ING;

        /// <summary>
        /// Nome del Tipo di Indirizzo
        /// </summary>
        [FieldBinding("NOME_____TXG", (string)null, true, true, "Nome")]
        [FieldRuleString("TXG", true, (string)null)]
        [PartNumber("NN1376FD")]
        public string NOME_TXG;

        /// <summary>
        /// Attributo di attività
        /// </summary>
        [FieldBinding("ATTIVO___SNG", (string)null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("LN8396CD")]
        public bool ATTIVO_SNG;

        /// <summary>
        /// Se è settata a true il campo MAXOCCUR_ING non è editabile.
        /// </summary>
        public bool ourHandlingUpdateRIND = false;

        /// <summary>
        /// Identifica i campi dei Tipi di Indirizzo che non è possibile modificare
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theCanUpdate"></param>
        /// <param name="theCannotUpdateMessage"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public override bool EvaluateSystemRecordUpdate(SqlTransaction theSqlTransaction, out bool theCanUpdate, out string theCannotUpdateMessage, out ErrorMessage theErrorMessage)
        {
            // Same rules as TCON.EvaluateSystemRecordUpdate, but without a Mezzo field: only
            // Codice, Nome and MAXOCCUR_ING are guarded.
            try
            {
                theCannotUpdateMessage = null;
                theCanUpdate = true;

                // Reloads the stored record by ID_RGD for comparison; a failed read ends in the
                // catch with theCanUpdate false.
                TIND lb = new TIND();
                lb.ID_RGD = ID_RGD;
                if (!lb.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (CODICE_TXC != lb.CODICE_TXC || NOME_TXG != lb.NOME_TXG || MAXOCCUR_ING != lb.MAXOCCUR_ING)
                {
                    // Tipi di indirizzi di sistema
                    if (CODICE_TXC != lb.CODICE_TXC || NOME_TXG != lb.NOME_TXG)
                    {
                        // Codice and Nome are checked first, so when they change together with
                        // MAXOCCUR_ING the message names only them.
                        theCanUpdate = false;
                        theCannotUpdateMessage = "Non è possibile modificare i campi 'Nome' o 'Codice'";
                    }
                    // Tipi di indirizzi regolati dal gestionale
                    else if (MAXOCCUR_ING != lb.MAXOCCUR_ING)
                    {
                        // Only these codes have a fixed occurrence limit; for other address types
                        // MAXOCCUR_ING may be changed on its own. The match is exact and
                        // case-sensitive.
                        if (CODICE_TXC == "AZINDP" ||
                            CODICE_TXC == "AZINDS" ||
                            CODICE_TXC == "PRINDP" ||
                            CODICE_TXC == "PRINDS"
                            )
                        {
                            theCanUpdate = false;
                            theCannotUpdateMessage = "Non è possibile modificare il numero massimo di oocorrenze per il Tipo di indirizzo selezionato.";
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theCanUpdate = false;
                theCannotUpdateMessage = null;
                return false;
            }
        }

        /// <summary>
        /// Prima dell'aggiornamento evita che si possa inseriruì un tipo di indirizzo attivo se il ruolo ad esso collegato è disattivato.
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Setting ourHandlingUpdateRIND skips the parent Role check, so an active type can
                // be saved while its Role is inactive.
                if (!ourHandlingUpdateRIND)
                {
                    // Verifico se la tipologia di indirizzo è abilitata (attiva) e che la tipologia genitore lo sia. Se non lo è non posso abilitare la sottoclasse
                    RIND lbRIND = new RIND();
                    lbRIND.ID_RGD = IDRIND_UID;
                    if (!lbRIND.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Only activating a type under an inactive Role is refused; deactivation
                    // always passes this check.
                    if (ATTIVO_SNG && !lbRIND.ATTIVO_SNG)
                    {
                        theErrorMessage = new ErrorMessage("Non è possibile attivate il Tipo Indirizzo perché il Ruolo è disattivato.");
                        return false;
                    }
                }

                // Runs only after the Role check has passed or been skipped.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }


        /// <summary>
        /// Restituisce l'identificativo univoco della tabella MDL_DDB_TIND in base all'accoppiata dei codici del tipo e del ruolo di indirizzo
        /// </summary>
        /// <param name="theSqlTransaction"></param>
        /// <param name="theCodiceTipo"></param>
        /// <param name="theCodiceRuolo"></param>
        /// <param name="theIdTipoIndirizzo"></param>
        /// <param name="theErrorMessage"></param>
        /// <returns></returns>
        public static bool GetTipoIndirizzoByCodici(SqlTransaction theSqlTransaction, string theCodiceTipo, string theCodiceRuolo, out string theIdTipoIndirizzo, out ErrorMessage theErrorMessage)
        {
            // The lookup needs both the type code and the Role code, since the same type code
            // alone does not select the row here.
            try
            {
                theErrorMessage = null;
                theIdTipoIndirizzo = null;
                DataTable dt = null;

                GETTIPOINDIRIZZOBYCODICI lq = new GETTIPOINDIRIZZOBYCODICI();
                lq.INPUT_TIPO_CODICE.Value = theCodiceTipo;
                lq.INPUT_RUOLO_CODICE.Value = theCodiceRuolo;

                if (!SqlServerDriver.ReadCustomTable(lq, theSqlTransaction, out dt, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Zero or several matching rows return true with theIdTipoIndirizzo null.
                if (dt.Rows.Count == 1)
                {
                    theIdTipoIndirizzo = dt.Rows[0]["ID_______RGD"].ToString();
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theIdTipoIndirizzo = null;
                return false;
            }
        }

    }
}
