using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.ACQ.Queries;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.COM.Classes;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
    /// <summary>
    /// Ordini di Acquisto: the purchase order header. Its lines (ORRG), payments (OPAG),
    /// milestones (OSAL) and contracts (ORCT) point at it through IDORDN___UID.
    /// </summary>
    [TableBinding("MDL_ACQ_ORDN", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ACQ-ORDN")]
    public class ORDN : BoundEntity
    {
        #region Strutture dati

        /// <summary>
        /// Id del Fornitore.
        /// </summary>
        [FieldBinding("IDFORN___UID", null, true, true, "Id Fornitore")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(FORN))]
        [PartNumber("QN0416AD")]
        public string IDFORN_UID;

        /// <summary>
        /// Id della Commessa.
        /// </summary>
        [FieldBinding("IDCOMM___UID", null, true, true, "Id Commessa")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(COMM))]
        [PartNumber("QN1416AD")]
        public string IDCOMM_UID;

        /// <summary>
        /// Id del Contratto di tipo Contratto-Condizioni economiche del Fornitore.
        /// </summary>
        [FieldBinding("IDCNTRCN_UID", null, true, true, "Id Contratto del Fornitore")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(CNTR))]
        [PartNumber("QN2416AD")]
        public string IDCNTRCN_UID;

        /// <summary>
        /// Numero dell'ordine, assegnato alla creazione.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, false, false, "Numero")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("QN3416AD")]
        public Int64 NUMERO_ING;

        /// <summary>
        /// Numero dell'ordine nella Procedura D'Acquisto.
        /// </summary>
        [FieldBinding("NUMINPDA_TXC", null, true, false, "Numero in Procedura D’Acquisto")]
        [FieldRuleString(0, 50, null, false)]
        [PartNumber("QN4416AD")]
        public string NUMINPDA_TXC;

        /// <summary>
        /// Data di emissione: reference date of the payments billed on order ("O").
        /// </summary>
        [FieldBinding("DATAEMIS_DTC", null, true, true, "Data di Emissione")]
        [FieldRuleDate(0, 3155378112000000000L, false, false)]
        [PartNumber("QN5416AD")]
        public DateTime? DATAEMIS_DTC;

        /// <summary>
        /// Data di decorrenza: reference date of the payments billed on contract ("C").
        /// </summary>
        [FieldBinding("DATADECO_DTC", null, true, true, "Data di Decorrenza")]
        [FieldRuleDate(0, 3155378112000000000L, false, false)]
        [PartNumber("QN6416AD")]
        public DateTime? DATADECO_DTC;

        /// <summary>
        /// Riferimento.
        /// </summary>
        [FieldBinding("RIFERIM__TXC", null, true, true, "Riferimento")]
        [FieldRuleString(0, 50, null, false)]
        [PartNumber("QN7416AD")]
        public string RIFERIM_TXC;

        /// <summary>
        /// Oggetto dell'ordine.
        /// </summary>
        [FieldBinding("OGGETTO__TXG", null, true, true, "Oggetto")]
        [FieldRuleString("TXG", true)]
        [PartNumber("QN8416AD")]
        public string OGGETTO_TXG;

        /// <summary>
        /// Importo totale dell'ordine, somma di IMPNETTO_IMP, IMPIVA_IMP e DIFFIVA_IMP.
        /// </summary>
        [FieldBinding("IMPORTO__IMP", null, true, false, "Importo Totale")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("QN9416AD")]
        public decimal IMPORTO_IMP = 0.000000M;

        /// <summary>
        /// Importo netto dell'ordine.
        /// </summary>
        [FieldBinding("IMPNETTO_IMP", null, true, false, "Importo Netto")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("QN0426AD")]
        public decimal IMPNETTO_IMP = 0.000000M;

        /// <summary>
        /// Importo dell'IVA dell'ordine.
        /// </summary>
        [FieldBinding("IMPIVA___IMP", null, true, false, "Importo IVA")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("QN1426AD")]
        public decimal IMPIVA_IMP = 0.000000M;

        /// <summary>
        /// Importo differenziale dell'IVA (IVA dei pagamenti meno IVA delle righe).
        /// </summary>
        [FieldBinding("DIFFIVA__IMP", null, true, false, "Importo Differenziale IVA")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("QN2426AD")]
        public decimal DIFFIVA_IMP = 0.000000M;

        #endregion

        #region Eventi

        /// <summary>
        /// Assigns the next order number before the row is stored.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable aResult = null;
                if (!SqlServerDriver.ReadCustomTable(new GETLASTORDINEACQUISTONUMBER(), theSqlTransaction, out aResult, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                NUMERO_ING = (Int64)aResult.Rows[0][0];
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Aggiorna gli importi dell'ordine dalle sue righe (ORRG) e dai suoi pagamenti (OPAG).
        /// </summary>
        public bool AggiornaImportiOrdine(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Righe dell'ordine
                DataTable aRighe = new DataTable();
                ORRG aORRG = new ORRG();
                if (!aORRG.Read(new BoundEntity.ParentReference(this, "IDORDN___UID"), aRighe, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                decimal aNettoRighe = 0;
                decimal aIvaRighe = 0;
                foreach (DataRow aDataRow in aRighe.Rows)
                {
                    aORRG = new ORRG();
                    aORRG.LoadFromDataRow(aDataRow);
                    aNettoRighe += aORRG.IMPUNIT_IMP * aORRG.QUANTITA_NMC;
                    aIvaRighe += aORRG.IVATOTAL_IMP;
                }

                //Pagamenti dell'ordine
                DataTable aPagamenti = new DataTable();
                OPAG aOPAG = new OPAG();
                if (!aOPAG.Read(new BoundEntity.ParentReference(this, "IDORDN___UID"), aPagamenti, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                decimal aIvaPagamenti = 0;
                foreach (DataRow aDataRow in aPagamenti.Rows)
                {
                    aOPAG = new OPAG();
                    aOPAG.LoadFromDataRow(aDataRow);
                    aIvaPagamenti += aOPAG.IVATOTAL_IMP;
                }

                this.IMPNETTO_IMP = aNettoRighe;
                this.IMPIVA_IMP = aIvaRighe;
                this.DIFFIVA_IMP = 0;
                // As on the quote (PREV): the VAT difference counts only when the order has both
                // lines and payments.
                if ((aRighe.Rows.Count > 0) && (aPagamenti.Rows.Count > 0))
                    this.DIFFIVA_IMP = aIvaPagamenti - aIvaRighe;
                this.IMPORTO_IMP = this.IMPNETTO_IMP + this.IMPIVA_IMP + this.DIFFIVA_IMP;

                if (this.UpdateRaw(theSqlTransaction, out theErrorMessage) != UpdateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Cerca l'ordine dal numero nella Procedura D'Acquisto. theORDN is null when no order
        /// or more than one order has that number.
        /// </summary>
        public bool TELNEREX_GetByPDA(SqlTransaction theSqlTransaction, string theNumeroPDA, out ORDN theORDN, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable aDataTable = null;
                if (!SqlServerDriver.ReadCustomTable(new GETORDINEBYPDA() { INPUT_NUMPDA = { Value = theNumeroPDA } }, theSqlTransaction, out aDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                if (aDataTable.Rows.Count == 1)
                {
                    theORDN = new ORDN();
                    theORDN.LoadFromDataRow(aDataTable.Rows[0]);
                }
                else
                {
                    theORDN = null;
                }
                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theORDN = null;
                return false;
            }
        }

        #endregion
    }
}
