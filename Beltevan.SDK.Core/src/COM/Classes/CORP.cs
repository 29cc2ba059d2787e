using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT.Classes;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    /// <summary>
    /// Rappresenta il piano di pagamento di un determinato ordine.
    /// </summary>
    [TableBinding("MDL_COM_CORP", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-CORP")]
    public class CORP : Beltevan.SDK.Core.Platform.Data.BoundEntity
    {
        /// <summary>
        /// Id Ordine.
        /// </summary>
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.COM.Classes.CORD))]
        [PartNumber("EN5386ZD")]
        [FieldBinding("IDCORD___UID", "Id Ordine della Commessa")]
        [FieldRuleString("UID", true)]
        public string IDCORD_UID;

        /// <summary>
        /// Id Forma di Pagamento.
        /// </summary>
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.CNT.Classes.TPAG))]
        [PartNumber("EN6386ZD")]
        [FieldBinding("IDTPAG___UID", null, true, true, "Id Tipologia di Pagamento")]
        [FieldRuleString("UID", true)]
        public string IDTPAG_UID;

        /// <summary>
        /// Modalità di fatturazione automatica.
        /// </summary>
        [PartNumber("EN8386ZD")]
        [FieldBinding("MODFATT__TXC", null, true, true, "Modalità di Fatturazione")]
        [FieldRuleString(1, 1, null, true)]
        public string MODFATT_TXC;

        /// <summary>
        /// Periodo in Mesi.
        /// </summary>
        [PartNumber("EN9386ZD")]
        [FieldBinding("PERMESI__ING", null, true, true, "Periodo in Mesi")]
        [FieldRuleNumeric("ING", 0)]
        public long PERMESI_ING;

        /// <summary>
        /// Fatturazione posticipata.
        /// </summary>
        [PartNumber("FN0386ZD")]
        [FieldBinding("POSTICIP_SNG", null, true, true, "Fatturazione Posticipata")]
        [FieldRuleBoolean("SNG", false)]
        public bool POSTICIP_SNG;

        /// <summary>
        /// Descrizione SAL.
        /// </summary>
        [PartNumber("FN1386ZD")]
        [FieldBinding("SALDESCR_TXG", null, true, true, "Descrizione SAL")]
        [FieldRuleString("TXG", false)]
        public string SALDESCR_TXG;

        #region Gestione combobox
        /// <summary>
        /// Implementa il campo lista per l'attributo IDTPAG_UID.
        /// </summary>
        public bool UIGetListaTipiPagamento(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiPagamento, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            // Builds the payment-type choices for the payment type field; on failure the list is
            // null and the method returns false.
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                // crea la lista
                theListaTipiPagamento = new List<KeyValuePair<object, string>>();
                DataTable aDataTable = new DataTable();

                // legge i tipi di pagamento
                TPAG aQuery = new TPAG();
                // Reads every payment type with an empty parent reference, so the list is not
                // filtered by order.
                if (!aQuery.Read(new BoundEntity.ParentReference(null, ""), aDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // determina se nel datatable abbiamo il valore attuale.
                bool aValoreAttualeTrovato = false;
                // inserisce nella lista i tipi di pagamento
                foreach (DataRow aDataRow in aDataTable.Rows)
                {
                    // carica
                    TPAG aRow = new TPAG();
                    aRow.LoadFromDataRow(aDataRow);

                    // inserisce nella lista
                    theListaTipiPagamento.Add(new KeyValuePair<object, string>(aRow.ID_RGD, aRow.NOME_TXG));

                    // se la riga è corrente
                    if (this.IDTPAG_UID != null && this.IDTPAG_UID.ToLower() == aRow.ID_RGD.ToLower())
                        aValoreAttualeTrovato = true;
                }

                // se il valore attuale non è stato trovato lo inserisce forzatamente nella lista
                if (this.IDTPAG_UID != null && !aValoreAttualeTrovato)
                {
                    // legge il tipo di pagamento attuale
                    TPAG aRow = new TPAG();
                    // A direct read by id fetches the single payment type for the current value; a
                    // failed read aborts the whole list.
                    aRow.ID_RGD = this.IDTPAG_UID;
                    if (!aRow.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // inserisce
                    theListaTipiPagamento.Add(new KeyValuePair<object, string>(aRow.ID_RGD, aRow.NOME_TXG));
                }

                //return
                return true;
            }
            // ERRORE
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theListaTipiPagamento = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Implementa il campo lista per l'attributo MODFATT_TXC.
        /// </summary>
        public bool UIGetListaModalitaFatturazione(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaModalitaFatturazione, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            // Supplies the fixed billing-mode choices; each key is one character, matching the
            // one-character length rule on the billing-mode field.
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;

                //crea la lista
                theListaModalitaFatturazione = new List<KeyValuePair<object, string>>();
                
                // inserisce nella lista le modalità di fatturazione
                theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("C", "Alla Consegna"));
                // "O" is the key for billing at order time.
                theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("O", "All'Ordine"));
                // "S" is the progress-stage billing mode; the SAL description field goes with this
                // choice.
                theListaModalitaFatturazione.Add(new KeyValuePair<object, string>("S", "SAL (Stato avanzamento lavori)"));

                //return
                return true;
            }
            // ERRORE
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theListaModalitaFatturazione = null;
                theDefaultValue = null;
                return false;
            }
        }
        #endregion

        #region Gestione Campi

        /// <summary>
        /// Importo.
        /// </summary>
        [PartNumber("EN7386ZD")]
        [FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
        [FieldRuleNumeric("IMP", 0.000000)]
        public decimal IMPORTO_IMP = 0.000000M;
        #endregion
    }
}
