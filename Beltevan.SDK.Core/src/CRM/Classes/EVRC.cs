/*
 * Stores one EVRC row bound to table MDL_CRM_EVRC and keeps its amounts in step with its parents
 * through the BoundEntity hooks. Before an insert it refuses the row if the REND parent has
 * DATACHIU_DTC set. It then fills the CON fields from the EVEN parent's single tariff row and
 * copies them into the REN fields. Before an update it only recomputes IMPRENDI_IMP. After insert,
 * update and delete it refreshes the REND parent. Every step uses the caller's SqlTransaction and
 * reports failure as false plus an ErrorMessage.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    // Associa questa entità alla tabella MDL_CRM_EVRC
    [TableBinding("MDL_CRM_EVRC", false, true, false)]

	// Associa questa entità ad un Part Number
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-EVRC")]
    public partial class EVRC : BoundEntity
    {
        /// <summary>
        /// Key of the EVEN parent; AggiornaImportoContrattuale reads that EVEN for the event
        /// minutes and its applicable tariffs.
        /// </summary>
        [FieldRuleString("UID", true)]
        [FieldBinding("IDEVENTO_UID", null, false, true, "Id Evento")]
        [ParentBinding(typeof(EVEN))]
        [PartNumber("MN0366FD")]
		// Valorizzare con un nome di campo della tabella a cui è associato
        public String IDEVENTO_UID;

        /// <summary>
        /// Key of the REND parent, read both to block inserts when DATACHIU_DTC is set and to
        /// refresh the parent after each change.
        /// </summary>
        [FieldRuleString("UID", true)]
        [FieldBinding("IDRENDIC_UID", null, false, false, "Id Rendicontazione")]
        [ParentBinding(typeof(REND))]
        [PartNumber("LN9366FD")]
		// Valorizzare con un nome di campo della tabella a cui è associato
        public String IDRENDIC_UID;

        /// <summary>
        /// Filled from the CVAT tariff code on creation only.
        /// </summary>
        [FieldRuleString(0, 50)]
        [FieldBinding("CODTARCV_TXC", null, false, false, "Codice della Tariffa del Costo Variabile")]
        [PartNumber("VN4376AD")]
		// Valorizzare con un nome di campo della tabella a cui è associato
        public String CODTARCV_TXC;

        [FieldRuleDate("DTR", true)]
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [PartNumber("LN8366FD")]
		// Valorizzare con un nome di campo della tabella a cui è associato
        public DateTime? REGDATA_DTR;

        /// <summary>
        /// The REND check runs first so no tariff lookup is made for a row that will be refused,
        /// and base.OnBeforeCreate runs last so it sees the computed amounts.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Verifica se il rendiconto è stato chiuso
                REND _REND = new REND() { ID_RGD = IDRENDIC_UID };
                if (!_REND.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // Any value in DATACHIU_DTC refuses the insert, and the base hook is not reached.
                if (_REND.DATACHIU_DTC.HasValue)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! L'evento non può essere Rendicontato perché il Rendiconto è stato 'Chiuso'.");
                    return false;
                }

                // Aggiorna l'importo contrattuale con gli importi calcolati dalla Tariffa in funzione della durata dell'evento
                if (!this.AggiornaImportoContrattuale(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exc) { theErrorMessage = new ErrorMessage(exc); return false; }
        }

        /// <summary>
        /// Runs after the insert in the same transaction; theNeedReload is left as passed and
        /// base.OnAfterCreate is not called.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Aggiorna lo Stato del Rendiconto
                if (!this.AggiornaRendiconto(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception exc) { theErrorMessage = new ErrorMessage(exc); return false; }
        }

        /// <summary>
        /// Only the REN fields drive the total here; the CON fields and tariff code set at creation
        /// are not recalculated on update.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Aggiorna l'importo totale sulla base dei dati di rendicontazione inseriti
                if (!this.AggiornaImportoDaRendiconto(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exc) { theErrorMessage = new ErrorMessage(exc); return false; }
        }

        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Aggiorna lo Stato del Rendiconto
                if (!this.AggiornaRendiconto(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception exc) { theErrorMessage = new ErrorMessage(exc); return false; }
        }

        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Aggiorna lo Stato del Rendiconto
                if (!this.AggiornaRendiconto(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                
                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exc) { theErrorMessage = new ErrorMessage(exc); return false; }
        }
 
        /// <summary>
        /// Reads the REND parent by IDRENDIC_UID and returns the result and error of its
        /// AggiornaStatoRendicontoDaEventiRendicontati.
        /// </summary>
        private bool AggiornaRendiconto(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                REND _REND = new REND() { ID_RGD = IDRENDIC_UID };
                if (!_REND.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return _REND.AggiornaStatoRendicontoDaEventiRendicontati(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exc) { theErrorMessage = new ErrorMessage(exc); return false; }
        }

        /// <summary>
        /// Derives the contractual quantity and amount from the event minutes and the single
        /// applicable CVAT tariff row, then copies them to the REN fields so IMPRENDI_IMP starts
        /// equal to IMPCONTR_IMP.
        /// </summary>
        private bool AggiornaImportoContrattuale(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                EVEN _EVEN = new EVEN(); _EVEN.ID_RGD = IDEVENTO_UID;
                if (!_EVEN.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                System.Data.DataTable dtTariffa;
                if (!_EVEN.GetTariffeApplicabili(theSqlTransaction, out dtTariffa, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // Exactly one tariff row is required; zero or several rows end in the else branch
                // with a distinct message and false.
                if (dtTariffa.Rows.Count == 1)
                {
                    COM.Classes.CVAT _CVAT = new Modules.COM.Classes.CVAT();
                    _CVAT.LoadFromDataRow(dtTariffa.Rows[0]);
                    CODTARCV_TXC = _CVAT.CODICE_TXC;
                    CONIMPBS_IMP = _CVAT.IMPBASE_IMP;
                    CONIMPUN_IMP = _CVAT.IMPORARI_IMP;

                    Int64 nDurataMinuti = 0;
                    // The billed duration is the larger of QTAMINIM_ING and INSMINUT_ING; a
                    // minimum of 30 and an event of 20 minutes bills 30.
                    if (_CVAT.QTAMINIM_ING > _EVEN.INSMINUT_ING)
                        nDurataMinuti = _CVAT.QTAMINIM_ING;
                    else
                        nDurataMinuti = _EVEN.INSMINUT_ING;

                    Int32 nDurataScatti = (Int32)nDurataMinuti;
                    // Steps are the duration divided by QTASCATT_ING rounded up, or hours rounded
                    // up when it is 0: 50 minutes with QTASCATT_ING 15 gives 3 plus one for the
                    // remainder 5, so 4; with 0 it gives 0 plus one, so 1.
                    if (_CVAT.QTASCATT_ING != 0)
                        nDurataScatti = (Int32)(nDurataMinuti / _CVAT.QTASCATT_ING);
                    else
                        nDurataScatti = (Int32)(nDurataMinuti / 60) + (nDurataMinuti % 60 > 0 ? 1 : 0);
                    // Rounds up the QTASCATT_ING division; the hourly branch already rounded up in
                    // its own expression.
                    if (_CVAT.QTASCATT_ING != 0 && nDurataMinuti % _CVAT.QTASCATT_ING > 0) nDurataScatti++;

                    // Each step is worth QTASCATT_ING/60 hours, or one hour when it is 0, so
                    // CONQTA_NMC is in hours: 4 steps of 15 minutes give 4 × 0.25 = 1.00.
                    decimal nStaturaScattoInOre = decimal.One;
                    if (_CVAT.QTASCATT_ING != 0)
                        nStaturaScattoInOre = (decimal)_CVAT.QTASCATT_ING / (decimal)60;

                    CONQTA_NMC = nDurataScatti * nStaturaScattoInOre;

                    // Base plus unit price times quantity: base 10.00 and unit 40.00 with quantity
                    // 1.00 give 50.00.
                    IMPCONTR_IMP = CONIMPBS_IMP + CONIMPUN_IMP * CONQTA_NMC;
                    RENIMPBS_IMP = CONIMPBS_IMP;
                    RENIMPUN_IMP = CONIMPUN_IMP;
                    RENQTA_NMC = CONQTA_NMC;
                    IMPRENDI_IMP = IMPCONTR_IMP;
                }
                else
                {
                    if (dtTariffa.Rows.Count == 0)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile determinare la Tariffa da applicare in quanto non ne è stata individuata nemmeno una. Modificare la configurazione del Piano Tariffario del Ticket.");
                        return false;
                    }
                    else if (dtTariffa.Rows.Count > 1)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile determinare la Tariffa da applicare in quanto ne è stata individuata più di una. Modificare la configurazione del Piano Tariffario del Ticket.");
                        return false;
                    }
                }

                return true;
            }
            catch (Exception exc) { theErrorMessage = new ErrorMessage(exc); return false; }
        }

        /// <summary>
        /// Recomputes IMPRENDI_IMP in memory only, without using the transaction: base 10.00, unit
        /// 40.00 and quantity 1.50 give 70.00.
        /// </summary>
        private bool AggiornaImportoDaRendiconto(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                IMPRENDI_IMP = RENIMPBS_IMP + RENIMPUN_IMP * RENQTA_NMC;
                return true;
            }
            catch (Exception exc) { theErrorMessage = new ErrorMessage(exc); return false; }
        }

    }


}
