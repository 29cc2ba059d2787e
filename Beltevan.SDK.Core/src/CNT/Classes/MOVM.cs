/*
 * Models one account movement row and adds business rules on top of the BoundEntity create, update
 * and delete hooks. On create it numbers the movement within its account and derives the running
 * balance from the movement numbered one lower. On create and update it keeps an optional partner
 * link symmetric between two movements on different accounts, using a static table of ids so that
 * the nested partner updates skip link maintenance. On delete it first removes the linked INCA
 * rows; AggiornaRiferimento rebuilds the reference text from those rows, and TELNEREX_Annota
 * checks the movement and writes SCGI ledger entries for it in a transaction of its own. Every
 * method catches exceptions and reports them as false plus an ErrorMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beltevan.SDK.Core.Modules.GES.Classes;
using Beltevan.SDK.Core.Modules.RAG.Classes;
using Beltevan.SDK.Core.Modules.RAG.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CNT.Queries;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Each public field is mapped to a column of MDL_CNT_MOVM through its FieldBinding attribute.
    /// The overrides below hook into BoundEntity's create, update and delete steps. Each of them
    /// returns false with theErrorMessage filled in instead of throwing, so callers must check the
    /// returned flag.
    /// </summary>
    [TableBinding("MDL_CNT_MOVM")]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-MOVM")]
    public class MOVM : BoundEntity
    {
        /// <summary>
        /// Optional. GetSummary reads the referenced TMOV only when this is set, and only then
        /// appends its name as the Tipo part of the summary.
        /// </summary>
        [FieldBinding("TMOVID___UID", null, true, true, "Id Tipo Movimento")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(TMOV))]
        [PartNumber("PN3356WD")]
        public string TMOVID_UID;                       //Id Tipo Movimento

        /// <summary>
        /// Points at another MOVM row, the partner of a giroconto. OnBeforeCreate and
        /// OnBeforeUpdate reject a partner on the same NCNTID_UID. OnAfterCreate and OnAfterUpdate
        /// write this movement's id back into the partner. OnBeforeUpdate clears the old partner
        /// when the link is changed or removed. A null value makes TELNEREX_Annota treat the
        /// movement as a normal one.
        /// </summary>
        [FieldBinding("IDMVGIRO_UID", null, true, false, "Id Movimento per Giroconto")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(MOVM))]
        [PartNumber("ZN9366RD")]
        public string IDMVGIRO_UID;                     //Id Movimento per Giroconto

        /// <summary>
        /// GetUltimoProgressivo and GetMovimentoByProgressivo both filter by this value, so
        /// numbering and balances run separately for each account. TELNEREX_Annota reads the NCNT
        /// it names to get the IDCOGI_UID that its ledger entries are posted on.
        /// </summary>
        [FieldBinding("NCNTID___UID", null, false, true, "Id Conto")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(NCNT))]
        [PartNumber("ON8356WD")]
        public string NCNTID_UID;                       //Id Conto

        [FieldBinding("NUMTRANS_TXG", null, true, true, "Numero Transazione")]
        [FieldRuleString("TXG", false)]
        [PartNumber("ON9356WD")]
        public string NUMTRANS_TXG;                     //Numero Transazione

        /// <summary>
        /// Assigned in OnBeforeCreate from the GETULTIMOPROGRESSIVO result for this account, so any
        /// value the caller sets before creation is replaced.
        /// </summary>
        [FieldBinding("PROGRESS_ING", null, true, false, "Numero Progressivo")]
        [FieldRuleNumeric("ING", 0.0D)]
        [PartNumber("ZN7376FD")]
        public long PROGRESS_ING;                       //Numero Progressivo

        /// <summary>
        /// TELNEREX_Annota compares this against absolute amounts: the linked figures must cover
        /// |IMPORTO_IMP| minus this value. When it is positive, it also gets its own SPESE
        /// MOVIMENTO ledger entry.
        /// </summary>
        [FieldBinding("SPESE____IMP", null, true, true, "Spese")]
        [FieldRuleNumeric("IMP", 0.0D)]
        [PartNumber("QN6366RD")]
        public decimal SPESE_IMP;                       //Spese

        /// <summary>
        /// Signed amount. TELNEREX_Annota posts a positive value as DARE and a negative one as
        /// AVERE on the account's own entry, and OnBeforeCreate adds it, sign included, to the
        /// previous balance.
        /// </summary>
        [FieldBinding("IMPORTO__IMP", null, true, false, "Importo")]
        [FieldRuleNumeric("IMP", 0.0D)]
        [PartNumber("ON5356WD")]
        public decimal IMPORTO_IMP;                     //Importo

        /// <summary>
        /// Running balance of the account after this movement. In this class it is computed only in
        /// OnBeforeCreate.
        /// </summary>
        [FieldBinding("SALDO____IMP", null, true, false, "Saldo")]
        [FieldRuleNumeric("IMP", 0.0D)]
        [PartNumber("ZN8376FD")]
        public decimal SALDO_IMP;                       //Saldo

        /// <summary>
        /// Rebuilt by AggiornaRiferimento from the linked INCA rows. That method cuts the text to
        /// 900 characters, and 0x384 in the rule here also equals 900.
        /// </summary>
        [FieldBinding("RIFERIM__TXC", null, true, false, "Riferimento")]
        [FieldRuleString(0, 0x384, null, false)]
        [PartNumber("RN6366SD")]
        public string RIFERIM_TXC;                      //Riferimento

        [FieldBinding("CAUSALE__TXC", null, true, true, "Causale")]
        [FieldRuleString(0, 0x384, null, false)]
        [PartNumber("ON6356WD")]
        public string CAUSALE_TXC;                      //Causale

        /// <summary>
        /// GetSummary and TELNEREX_Annota read .Value on this field, so a null date makes them
        /// throw. Their catch blocks turn that into a false result with an ErrorMessage.
        /// </summary>
        [FieldBinding("DATAMOVM_DTC", null, true, true, "Data Movimento")]
        [FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        [PartNumber("ON4356WD")]
        public DateTime? DATAMOVM_DTC;                  //Data Movimento

        [FieldBinding("DOCFILID_FLG", null, true, true, "Id File Documento Disposizione")]
        [FieldRuleString("FLG", false)]
        [PartNumber("AN1366QD")]
        public string DOCFILID_FLG;                     //Id File Documento Disposizione

        [FieldBinding("QUIFILID_FLG", null, true, true, "Id File Documento Quietanza")]
        [FieldRuleString("FLG", false)]
        [PartNumber("ZN4366RD")]
        public string QUIFILID_FLG;                     //Id File Documento Quietanza

        /// <summary>
        /// Builds a one-line description from the date, the amount, the NCNT account name and, when
        /// TMOVID_UID is set, the TMOV name, reading both in the caller's transaction. For example,
        /// an amount of 150.50 on an account named Cassa with no type gives "Data: &lt;short
        /// date&gt; - Importo: 150.50 Euro - Conto: Cassa". Date and decimal formats follow the
        /// current culture. On failure the text is null and false is returned.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                // The account is always read, although only its NOME_TXG is used in the text.
                NCNT aConto = new NCNT();
                aConto.ID_RGD = NCNTID_UID;
                // A failed read is turned into an exception so that the single catch block below
                // produces the false result. The same pattern is used throughout this file.
                if (!aConto.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                TMOV aTipoMovimento = null;
                // Because the type is optional, aTipoMovimento stays null when no type is set, and
                // the conditional in the text below then leaves out the Tipo part.
                if (TMOVID_UID != null)
                {
                    aTipoMovimento = new TMOV();
                    aTipoMovimento.ID_RGD = TMOVID_UID;
                    if (!aTipoMovimento.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                theSummaryText = "Data: " + DATAMOVM_DTC.Value.ToShortDateString() + " - Importo: " + IMPORTO_IMP.ToString() + " Euro - Conto: " + aConto.NOME_TXG + (aTipoMovimento != null ? " - Tipo: " + aTipoMovimento.NOME_TXG : "");
                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                return false;
            }
        }

        /// <summary>
        /// Runs before the insert and fills the derived fields. It first refuses a partner movement
        /// on the same account. It then takes the per-account number from GetUltimoProgressivo and
        /// computes SALDO_IMP from the movement numbered one lower. Only when all of that succeeds
        /// does it call the base hook, whose result it returns.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // A partner link must name an existing movement on a different account. The
                // partner is read in the same transaction and its NCNTID_UID is compared by plain
                // string equality.
                if (IDMVGIRO_UID != null)
                {
                    MOVM aMovimentoDestinatarioGiroconto = new MOVM();
                    aMovimentoDestinatarioGiroconto.ID_RGD = IDMVGIRO_UID;
                    if (!aMovimentoDestinatarioGiroconto.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    if (NCNTID_UID == aMovimentoDestinatarioGiroconto.NCNTID_UID)
                    {
                        // Returning false here instead of throwing keeps this exact message in
                        // theErrorMessage rather than one wrapped from an exception, and the base
                        // hook is never reached.
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile creare o collegare un Movimento ad un altro sullo stesso Conto."); 
                        return false;
                    }
                }

                //Progressivo
                long aUltimoProgressivo = 0;
                // The query runs inside theSqlTransaction, like GetMovimentoByProgressivo, so rows
                // written earlier in the same transaction are visible to it.
                if (!GetUltimoProgressivo(theSqlTransaction, out aUltimoProgressivo, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // The number the query returns becomes this movement's own number, and the
                // movement numbered one less is taken as its predecessor below.
                PROGRESS_ING = aUltimoProgressivo;

                //Saldo
                if (aUltimoProgressivo > 1)
                {
                    MOVM aMovimentoPrecedente = null;
                    // Example: with PROGRESS_ING 5, movement 4 of the same account is looked up.
                    // If its SALDO_IMP is 1000.00 and IMPORTO_IMP is -250.00, SALDO_IMP becomes
                    // 750.00.
                    if (!GetMovimentoByProgressivo(theSqlTransaction, aUltimoProgressivo - 1, out aMovimentoPrecedente, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // When the account has no movement with the lower number,
                    // GetMovimentoByProgressivo returns null with success, and SALDO_IMP keeps
                    // whatever value it already had.
                    if (aMovimentoPrecedente != null)
                    {
                        SALDO_IMP = aMovimentoPrecedente.SALDO_IMP + IMPORTO_IMP;
                    }
                }
                else
                {
                    // A number of 1 or less is treated as the first movement of the account, so
                    // the balance starts from the amount itself.
                    SALDO_IMP = IMPORTO_IMP;
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Once the row exists, completes a giroconto link. It writes this movement's id into the
        /// partner's IDMVGIRO_UID and updates the partner in the same transaction, so both rows
        /// point at each other. Nothing happens when no partner is set.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (IDMVGIRO_UID != null)
                {
                    MOVM aMovimentoDestinatarioGiroconto = new MOVM();
                    aMovimentoDestinatarioGiroconto.ID_RGD = IDMVGIRO_UID;
                    if (!aMovimentoDestinatarioGiroconto.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    // Setting the partner's link before its Update is what makes the pair
                    // symmetric. Any Update result other than Success is raised and reported as
                    // false.
                    aMovimentoDestinatarioGiroconto.IDMVGIRO_UID = ID_RGD;
                    if (aMovimentoDestinatarioGiroconto.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        //Giroconto tabella esterna per evitare una ricorsione infinita nella Update
        private static Hashtable ourGiroContoUpdateDestinators = new Hashtable();
        /// <summary>
        /// Remembers the id that OnBeforeUpdate added to the shared table, so it can be removed
        /// once the nested update of the old partner has finished, whether or not it succeeded.
        /// </summary>
        private string ourGiroContoDestinator1 = null;

        /// <summary>
        /// Runs before an update is written. It rereads the stored row to compare the old and new
        /// partner links, and it validates a new link: the partner must be on a different account
        /// and no INCA rows may exist under this movement. When the old partner is dropped or
        /// replaced, it clears that partner's link with a nested Update. The static
        /// ourGiroContoUpdateDestinators table is shared by every MOVM instance; it holds the id of
        /// a movement being changed by such a nested update, so that movement's own hooks skip link
        /// maintenance.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The copy read from the database holds the link as stored before this update,
                // while the fields of this instance may already carry the new value.
                MOVM aMovimentoOriginale = new MOVM();
                aMovimentoOriginale.ID_RGD = ID_RGD;
                if (!aMovimentoOriginale.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // These checks run whenever a link is present, even when this update leaves the
                // link unchanged.
                if (IDMVGIRO_UID != null)
                {
                    MOVM aMovimentoDestinatarioGiroconto = new MOVM();
                    aMovimentoDestinatarioGiroconto.ID_RGD = IDMVGIRO_UID;
                    if (!aMovimentoDestinatarioGiroconto.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    if (NCNTID_UID == aMovimentoDestinatarioGiroconto.NCNTID_UID)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile creare o collegare un Movimento ad un altro sullo stesso Conto.");
                        return false;
                    }

                    //Verificare che non ci siano Incassi e/o Pagamenti inseriti
                    DataTable aTabellaRecordInca = new DataTable();
                    // INCA rows are found by their IDMOVIME_UID column pointing at this movement.
                    // Any row found blocks setting up or keeping the giroconto.
                    INCA aRecordInca = new INCA();
                    if (!aRecordInca.Read(new BoundEntity.ParentReference(this, "IDMOVIME_UID"), aTabellaRecordInca, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (aTabellaRecordInca.Rows.Count > 0)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Non è possibile procedere al Giroconto perché sono stati inseriti Incassi e/o Pagamenti.");
                        return false;
                    }
                }

                //Lo faccio solo se non sto inserendo io il riferimento di giroconto (altrimenti mi ricorro)
                if (!ourGiroContoUpdateDestinators.Contains(ID_RGD))
                {
                    //Se ora tolgo il riferimento di giroconto, oppure se ne cambio uno aggiornare anche l'altro movimento
                    if (((aMovimentoOriginale.IDMVGIRO_UID != null && IDMVGIRO_UID != null) && aMovimentoOriginale.IDMVGIRO_UID != IDMVGIRO_UID) ||
                        (aMovimentoOriginale.IDMVGIRO_UID != null && IDMVGIRO_UID == null))
                    {
                        // Stored link A with new link B clears A, and stored A with new null
                        // clears A. Stored null with new B does nothing here, because
                        // OnAfterUpdate links B. Stored A with new A does nothing. The old
                        // partner's id is registered before its nested Update, so the partner's
                        // own hooks find it in the table and skip link maintenance instead of
                        // reaching back to this movement.
                        ourGiroContoDestinator1 = aMovimentoOriginale.IDMVGIRO_UID;
                        // Hashtable.Add sits before the inner try. If it throws ArgumentException
                        // for an id that is already registered, the outer catch reports the error
                        // and the existing entry stays in the table.
                        ourGiroContoUpdateDestinators.Add(ourGiroContoDestinator1, null);
                        try
                        {
                            MOVM aMovimentoDestinatarioGiroconto = new MOVM();
                            aMovimentoDestinatarioGiroconto.ID_RGD = aMovimentoOriginale.IDMVGIRO_UID;
                            if (!aMovimentoDestinatarioGiroconto.Read(theSqlTransaction, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                            // Clearing the partner's link breaks the pair from the partner side.
                            // This movement's own link is left as the caller set it.
                            aMovimentoDestinatarioGiroconto.IDMVGIRO_UID = null;
                            if (aMovimentoDestinatarioGiroconto.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);
                        }
                        catch (Exception e)
                        {
                            // On failure the id is removed here and the field is nulled, so the
                            // finally block finds nothing left to remove. The exception then
                            // reaches the outer catch and becomes a false result.
                            ourGiroContoUpdateDestinators.Remove(ourGiroContoDestinator1);
                            ourGiroContoDestinator1 = null;
                            throw e;
                        }
                        finally
                        {
                            // On success the id is removed here, so the table holds it only while
                            // the nested update of the old partner is running.
                            if (ourGiroContoDestinator1 != null) ourGiroContoUpdateDestinators.Remove(ourGiroContoDestinator1);
                            ourGiroContoDestinator1 = null;
                        }
                    }
                }

                // The base hook is called only after the link checks and any partner clean-up have
                // passed, and its result is returned unchanged.
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Runs after the update is written. Unless a nested partner update is changing this
        /// movement, it makes the new partner point back at this movement. The partner's id sits in
        /// the shared table while its Update runs, so the partner's hooks skip link maintenance and
        /// the two movements do not keep updating each other.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Lo faccio solo se non sto cambiando io il riferimento di giroconto
                if (!ourGiroContoUpdateDestinators.Contains(ID_RGD))
                {
                    //Inserisco invertito il riferimento di Giroconto nel movimento aggiornato
                    if (IDMVGIRO_UID != null)
                    {
                        MOVM aMovimentoDestinatarioGiroconto = new MOVM();
                        aMovimentoDestinatarioGiroconto.ID_RGD = IDMVGIRO_UID;
                        if (!aMovimentoDestinatarioGiroconto.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        // When the partner's link differs from this movement's link value, the
                        // partner is set to point at this movement's id.
                        if (IDMVGIRO_UID != aMovimentoDestinatarioGiroconto.IDMVGIRO_UID)
                        {
                            aMovimentoDestinatarioGiroconto.IDMVGIRO_UID = ID_RGD;
                            // Hashtable.Add throws ArgumentException if the id is already present.
                            ourGiroContoUpdateDestinators.Add(IDMVGIRO_UID, null);
                            try
                            {
                                // The nested Update runs with the partner's id registered. The
                                // finally block below removes the id whether the update succeeds
                                // or throws.
                                if (aMovimentoDestinatarioGiroconto.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                    throw new ErrorMessageException(theErrorMessage);
                            }
                            catch (Exception e)
                            {
                                throw e;
                            }
                            finally
                            {
                                // Removing by IDMVGIRO_UID matches the Add above, because this
                                // field is not changed between the two calls.
                                ourGiroContoUpdateDestinators.Remove(IDMVGIRO_UID);
                            }
                        }
                    }
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
            finally
            {
                // Whatever the outcome, any id still recorded in this instance's
                // ourGiroContoDestinator1 is removed from the shared table and the field is reset.
                // This keeps the table from holding ids beyond the update that added them.
                if (ourGiroContoDestinator1 != null && ourGiroContoUpdateDestinators.Contains(ourGiroContoDestinator1)) ourGiroContoUpdateDestinators.Remove(ourGiroContoDestinator1);
                ourGiroContoDestinator1 = null;
            }
        }

        /// <summary>
        /// Before the movement row is deleted, every INCA row whose IDMOVIME_UID refers to it is
        /// deleted in the same transaction, so the child rows go first. If that delete fails, the
        /// base hook is not called and false is returned.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Cancello righe di Incassi/Pagamenti collegate
                INCA aRecordInca = new INCA();
                if (!aRecordInca.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDMOVIME_UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Returns the value computed by the GETIMPORTOINCASSIMOVIMENTO query for this movement's
        /// id, taken from the first cell of the first row. When RequireCreate() returns true, the
        /// query is skipped and the result stays 0 with success. A null transaction selects the
        /// ReadCustomTable overload without one. Otherwise the query runs inside the caller's
        /// transaction, which TELNEREX_Annota relies on.
        /// </summary>
        public bool GetImportoIncassi(SqlTransaction theSqlTransaction, out decimal theImportoIncassi, out ErrorMessage theErrorMessage)
        {
            theErrorMessage = null;
            theImportoIncassi = 0;
            try
            {
                if (!RequireCreate())
                {
                    DataTable mDataTable = null;

                    GETIMPORTOINCASSIMOVIMENTO mQuery = new GETIMPORTOINCASSIMOVIMENTO();
                    mQuery.INPUT_IDMOVIME_UID.Value = ID_RGD;

                    if (theSqlTransaction == null)
                    {
                        if (!SqlServerDriver.ReadCustomTable(mQuery, out mDataTable, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }
                    else
                    {
                        if (!SqlServerDriver.ReadCustomTable(mQuery, theSqlTransaction, out mDataTable, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }
                    // The cell is cast straight to decimal, so a value of another type, or a table
                    // with no rows, throws and is reported as false.
                    theImportoIncassi = (decimal)mDataTable.Rows[0][0];
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds RIFERIM_TXC from the INCA rows linked to this movement and saves it with
        /// UpdateRaw. Each row is described from the first reference it carries, checked in this
        /// order: IDRATAFA_UID, IDRATAFP_UID, IDRONE_UID, IDRPRO_UID, IDRATATX_UID, IDSTOMOV_UID.
        /// Each chain of records is followed to collect numbers, names, dates and amounts. With one
        /// row the text is a short phrase. With several rows each one adds a Quanto a Euro part
        /// with its own amount, and the parts end up joined by commas and closed by a full stop.
        /// </summary>
        public bool AggiornaRiferimento(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Cerco id eventuali Incassi e Pagamenti
                DataTable aDataTable = new DataTable();
                INCA aRecordInca = new INCA();
                // This read and every Read call below get the caller's transaction.
                if (!aRecordInca.Read(new BoundEntity.ParentReference(this, "IDMOVIME_UID"), aDataTable, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Creazione testo
                string aTesto = "";

                //Incassi fatture
                foreach (DataRow aDataRow in aDataTable.Rows)
                {
                    aRecordInca = new INCA();
                    aRecordInca.LoadFromDataRow(aDataRow);
                    // For an invoice instalment, the chain runs from the INCA row to the FART
                    // instalment to the FATT invoice. The invoice number is padded to four digits,
                    // so 12 becomes 0012.
                    if (aRecordInca.IDRATAFA_UID != null)
                    {
                        FART aRataFattura = new FART();
                        FATT aFattura = new FATT();
                        aRataFattura.ID_RGD = aRecordInca.IDRATAFA_UID;
                        if (!aRataFattura.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        aFattura.ID_RGD = aRataFattura.FATTIVID_UID;
                        if (!aFattura.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        long aNumeroFattura = aFattura.NUMERO_ING;
                        DateTime? aDataFattura = aFattura.DATA_DTC;

                        // The row count decides the style. With exactly one row the text is
                        // replaced by a short phrase, for example "Incasso Fattura n. 0012 del
                        // <date>". With more rows a Quanto a Euro part that also quotes the
                        // invoice total is appended for each row.
                        if (aDataTable.Rows.Count == 1)
                        {
                            aTesto = "Incasso Fattura n. " + aNumeroFattura.ToString("0000") + " del " + aDataFattura.Value.ToShortDateString();
                        }
                        else
                        {
                            aTesto += "Quanto a Euro " + aRecordInca.IMPORTO_IMP.ToString() + " Incasso Fattura n. " + aNumeroFattura.ToString("0000") + " del " + aDataFattura.Value.ToShortDateString() + " di importo " + aFattura.IMPTOTAL_IMP.ToString() + " Euro";
                        }

                    }
                    else if (aRecordInca.IDRATAFP_UID != null)
                    {
                        // For a supplier invoice, the chain runs from FPRT to FPAS and gives the
                        // supplier name, the text invoice number and the date.
                        string aIdFatturaPassiva = aRecordInca.IDRATAFP_UID;
                        FPRT aRataFatturaPassiva = new FPRT();
                        FPAS aFatturaPassiva = new FPAS();

                        aRataFatturaPassiva.ID_RGD = aIdFatturaPassiva;
                        if (!aRataFatturaPassiva.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        aFatturaPassiva.ID_RGD = aRataFatturaPassiva.FPASID_UID;
                        if (!aFatturaPassiva.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        string aIntestazioneFornitore = aFatturaPassiva.FORNNOME_TXG;
                        DateTime? aDataFatturaPassiva = aFatturaPassiva.DATA_DTC;

                        if (aDataTable.Rows.Count == 1)
                        {
                            aTesto = "Pagamento Fattura " + aIntestazioneFornitore + " n. " + aFatturaPassiva.NUMERO_TXG + " del " + aDataFatturaPassiva.Value.ToShortDateString();
                        }
                        else
                        {
                            aTesto += "Quanto a Euro " + aRecordInca.IMPORTO_IMP.ToString() + " Pagamento Fattura " + aIntestazioneFornitore + " n. " + aFatturaPassiva.NUMERO_TXG + " del " + aDataFatturaPassiva.Value.ToShortDateString() + " di importo " + aFatturaPassiva.IMPTOTAL_IMP.ToString();
                        }
                    }
                    else if (aRecordInca.IDRONE_UID != null)
                    {
                        // The chain runs from RONE to ONER. The period comes from the EPER named
                        // by the ONER when there is one. Otherwise it comes from the ONER's own
                        // RIFPERIN_DTC and RIFPERFI_DTC, and only when both of those are set.
                        string aIdRone = aRecordInca.IDRONE_UID;
                        RONE aRone = new RONE();
                        ONER aOnere = new ONER();
                        EPER aPeriodoCompetenza = null;

                        aRone.ID_RGD = aIdRone;

                        if (!aRone.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        aOnere.ID_RGD = aRone.IDONER_UID;
                        if (!aOnere.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        if (aOnere.IDEPER_UID != null)
                        {
                            aPeriodoCompetenza = new EPER();
                            aPeriodoCompetenza.ID_RGD = aOnere.IDEPER_UID;
                            if (!aPeriodoCompetenza.Read(theSqlTransaction, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                        }

                        DateTime? aDataDal = null;
                        DateTime? aDataAl = null;
                        if (aPeriodoCompetenza != null)
                        {
                            aDataDal = aPeriodoCompetenza.DATAINIZ_DTC;
                            aDataAl = aPeriodoCompetenza.DATAFINE_DTC;
                        }
                        else if (aOnere.RIFPERIN_DTC.HasValue && aOnere.RIFPERFI_DTC.HasValue)
                        {
                            aDataDal = aOnere.RIFPERIN_DTC;
                            aDataAl = aOnere.RIFPERFI_DTC;
                        }

                        // If either period date is missing, the phrase leaves out the riferito al
                        // periodo part.
                        if (aDataTable.Rows.Count == 1)
                        {
                            if (aDataDal != null && aDataAl != null)
                            {
                                aTesto = "Pagamento Altro Onere " + aOnere.NOME_TXG + " riferito al periodo dal " + aDataDal.Value.ToShortDateString() + " al " + aDataAl.Value.ToShortDateString();
                            }
                            else
                            {
                                aTesto = "Pagamento Altro Onere " + aOnere.NOME_TXG;
                            }
                        }
                        else
                        {
                            if (aDataDal != null && aDataAl != null)
                            {
                                aTesto += "Quanto a Euro " + aRecordInca.IMPORTO_IMP.ToString() + " Pagamento Altro Onere " + aOnere.NOME_TXG + " riferito al periodo dal " + aDataDal.Value.ToShortDateString() + " al " + aDataAl.Value.ToShortDateString() + " di importo " + aOnere.IMPORTO_IMP.ToString();
                            }
                            else
                            {
                                aTesto += "Quanto a Euro " + aRecordInca.IMPORTO_IMP.ToString() + " Pagamento Altro Onere " + aOnere.NOME_TXG + " di importo " + aOnere.IMPORTO_IMP.ToString();
                            }
                        }
                    }
                    else if (aRecordInca.IDRPRO_UID != null)
                    {
                        // Same pattern as the ONER case, using the chain from RPRO to PROV and the
                        // PROV's own EPER or reference dates.
                        string aIdRpro = aRecordInca.IDRPRO_UID;
                        RPRO aRpro = new RPRO();
                        PROV aProvento = new PROV();
                        EPER aPeriodoCompetenza = null;

                        aRpro.ID_RGD = aIdRpro;

                        if (!aRpro.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        aProvento.ID_RGD = aRpro.IDPROV_UID;
                        if (!aProvento.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        if (aProvento.IDEPER_UID != null)
                        {
                            aPeriodoCompetenza = new EPER();
                            aPeriodoCompetenza.ID_RGD = aProvento.IDEPER_UID;
                            if (!aPeriodoCompetenza.Read(theSqlTransaction, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                        }

                        DateTime? aDataDal = null;
                        DateTime? aDataAl = null;
                        if (aPeriodoCompetenza != null)
                        {
                            aDataDal = aPeriodoCompetenza.DATAINIZ_DTC;
                            aDataAl = aPeriodoCompetenza.DATAFINE_DTC;
                        }
                        else if (aProvento.RIFPERIN_DTC.HasValue && aProvento.RIFPERFI_DTC.HasValue)
                        {
                            aDataDal = aProvento.RIFPERIN_DTC;
                            aDataAl = aProvento.RIFPERFI_DTC;
                        }

                        if (aDataTable.Rows.Count == 1)
                        {
                            if (aDataDal != null && aDataAl != null)
                            {
                                aTesto = "Pagamento Altro Provento " + aProvento.NOME_TXG + " riferito al periodo dal " + aDataDal.Value.ToShortDateString() + " al " + aDataAl.Value.ToShortDateString();
                            }
                            else
                            {
                                aTesto = "Pagamento Altro Provento " + aProvento.NOME_TXG;
                            }
                        }
                        else
                        {
                            if (aDataDal != null && aDataAl != null)
                            {
                                aTesto += "Quanto a Euro " + aRecordInca.IMPORTO_IMP.ToString() + " Pagamento Altro Provento " + aProvento.NOME_TXG + " riferito al periodo dal " + aDataDal.Value.ToShortDateString() + " al " + aDataAl.Value.ToShortDateString() + " di importo " + aProvento.IMPORTO_IMP.ToString();
                            }
                            else
                            {
                                aTesto += "Quanto a Euro " + aRecordInca.IMPORTO_IMP.ToString() + " Pagamento Altro Provento " + aProvento.NOME_TXG + " di importo " + aProvento.IMPORTO_IMP.ToString();
                            }
                        }
                    }
                    else if (aRecordInca.IDRATATX_UID != null)
                    {
                        // The chain runs from RATA to IMPO to TIPO to ENTE in the TAX classes. The
                        // ENTE name and the TIPO code name the payment, and IMPO supplies both the
                        // period, through GetPeriodoCompetenza, and the full amount.
                        string aIdRataTax = aRecordInca.IDRATATX_UID;
                        TAX.Classes.RATA aRataTax = new TAX.Classes.RATA();
                        TAX.Classes.IMPO aImpostaTax = new TAX.Classes.IMPO();
                        TAX.Classes.TIPO aTributoTax = new TAX.Classes.TIPO();
                        TAX.Classes.ENTE aEnteTax = new TAX.Classes.ENTE();

                        aRataTax.ID_RGD = aIdRataTax;

                        if (!aRataTax.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        aImpostaTax.ID_RGD = aRataTax.IDIMPO_UID;
                        if (!aImpostaTax.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        aTributoTax.ID_RGD = aImpostaTax.IDTIPO_UID;
                        if (!aTributoTax.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        aEnteTax.ID_RGD = aTributoTax.IDENTE_UID;
                        if (!aEnteTax.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        DateTime? aDataDal = null;
                        DateTime? aDataAl = null;
                        // GetPeriodoCompetenza takes no transaction argument and may leave either
                        // date null. The period is shown only when both dates are set.
                        if (!aImpostaTax.GetPeriodoCompetenza(out aDataDal, out aDataAl, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        if (aDataTable.Rows.Count == 1)
                        {
                            if (aDataDal != null && aDataAl != null)
                            {
                                aTesto = "Pagamento " + aEnteTax.NOME_TXG + " codice " + aTributoTax.CODICE_TXG + " riferito al periodo dal " + aDataDal.Value.ToShortDateString() + " al " + aDataAl.Value.ToShortDateString();
                            }
                            else
                            {
                                aTesto = "Pagamento " + aEnteTax.NOME_TXG + " codice " + aTributoTax.CODICE_TXG;
                            }
                        }
                        else
                        {
                            if (aDataDal != null && aDataAl != null)
                            {
                                aTesto += "Quanto a Euro " + aRecordInca.IMPORTO_IMP.ToString() + " Pagamento " + aEnteTax.NOME_TXG + " codice " + aTributoTax.CODICE_TXG + " riferito al periodo dal " + aDataDal.Value.ToShortDateString() + " al " + aDataAl.Value.ToShortDateString() + " di importo " + aImpostaTax.IMPORTO_IMP.ToString();
                            }
                            else
                            {
                                aTesto += "Quanto a Euro " + aRecordInca.IMPORTO_IMP.ToString() + " Pagamento " + aEnteTax.NOME_TXG + " codice " + aTributoTax.CODICE_TXG + " di importo " + aImpostaTax.IMPORTO_IMP.ToString();
                            }
                        }
                    }
                    else if (aRecordInca.IDSTOMOV_UID != null)
                    {
                        // A reversal row points at another MOVM, and that movement's date and
                        // amount are quoted in the text.
                        string aIdSttomov = aRecordInca.IDSTOMOV_UID;
                        MOVM aMovimentoStornato = new MOVM();
                        aMovimentoStornato.ID_RGD = aIdSttomov;
                        if (!aMovimentoStornato.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        DateTime? aDataMovimentoStornato = aMovimentoStornato.DATAMOVM_DTC;

                        if (aDataTable.Rows.Count == 1)
                        {
                            aTesto = "Movimento stornato del " + aDataMovimentoStornato.Value.ToShortDateString() + " di importo: " + aMovimentoStornato.IMPORTO_IMP.ToString();
                        }
                        else
                        {
                            aTesto += "Quanto a Euro " + aRecordInca.IMPORTO_IMP.ToString() + " Movimento stornato del " + aDataMovimentoStornato.Value.ToShortDateString() + " di importo: " + aMovimentoStornato.IMPORTO_IMP.ToString();
                        }
                    }

                    // A separator is appended after every row, including the last one and any row
                    // that matches none of the cases above. The closing step below strips the
                    // final separator.
                    aTesto += ", ";
                }

                //Si può aggiornare
                if (aTesto != "")
                {
                    // Example with two rows: the text ends with ", " after the second part.
                    // TrimEnd drops the space, Remove drops the comma and a full stop is appended,
                    // so "A, B, " becomes "A, B.".
                    aTesto = aTesto.TrimEnd();
                    aTesto = aTesto.Remove(aTesto.Length - 1);
                    aTesto += ".";
                    // The cut to 900 characters happens after the full stop is added, so a text
                    // that gets cut loses its closing full stop.
                    if (aTesto.Length > 900)
                        aTesto = aTesto.Substring(0, 900);
                    RIFERIM_TXC = aTesto;
                }
                else
                {
                    // With no INCA rows, the reference is set to null rather than left with its
                    // previous text.
                    RIFERIM_TXC = null;
                }
                // The new reference is saved with UpdateRaw. Any result other than Success is
                // raised and reported as false.
                if (UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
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
        /// Runs GETULTIMOPROGRESSIVO for NCNTID_UID inside the given transaction and returns the
        /// first cell of the first row as a long, which OnBeforeCreate stores as PROGRESS_ING. On
        /// any failure the number is 0 and false is returned. This includes a cell that is not a
        /// boxed long and an empty table.
        /// </summary>
        private bool GetUltimoProgressivo(SqlTransaction theSqlTransaction, out long theUltimoProgressivo, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable aDataTable = null;

                GETULTIMOPROGRESSIVO mQuery = new GETULTIMOPROGRESSIVO()
                {
                    INPUT_ID_CONTO = { Value = NCNTID_UID },
                };

                if (!SqlServerDriver.ReadCustomTable(mQuery, theSqlTransaction, out aDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                theUltimoProgressivo = (long)aDataTable.Rows[0][0];
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theUltimoProgressivo = 0;
                return false;
            }
        }

        /// <summary>
        /// Looks up the movement on the same account that has the given number. An empty result is
        /// not an error: the out value is null and true is returned. If several rows come back,
        /// only the first one is loaded.
        /// </summary>
        private bool GetMovimentoByProgressivo(SqlTransaction theSqlTransaction, long theProgressivo, out MOVM theMovimentoPrecedente, out ErrorMessage theErrorMessage)
        {
            try
            {
                theMovimentoPrecedente = null;

                DataTable aDataTable = null;

                GETMOVIMENTOBYPROGRESSIVO mQuery = new GETMOVIMENTOBYPROGRESSIVO()
                {
                    INPUT_ID_CONTO = { Value = NCNTID_UID },
                    INPUT_PROGRESSIVO = { Value = theProgressivo },
                };

                if (!SqlServerDriver.ReadCustomTable(mQuery, theSqlTransaction, out aDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (aDataTable.Rows.Count > 0)
                {
                    theMovimentoPrecedente = new MOVM();
                    theMovimentoPrecedente.LoadFromDataRow(aDataTable.Rows[0]);
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theMovimentoPrecedente = null;
                return false;
            }
        }

        /// <summary>
        /// Builds key and name pairs of accounts from LISTCONTI, keyed by the ID_______RGD column
        /// and labelled by NomeConto. When an account is already set, every row is listed. When
        /// there is no account but there is a partner link, every account except the partner's is
        /// listed, so the partner's own account cannot be chosen. With neither, the list is empty.
        /// theDefaultValue is null on every return.
        /// </summary>
        public bool UIGetListaConti(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaConti, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaConti = new List<KeyValuePair<object, string>>();

                DataTable aDataTable = null;

                LISTCONTI mQuery = new LISTCONTI();

                // This query and both Read calls below use the overloads without a transaction.
                if (!SqlServerDriver.ReadCustomTable(mQuery, out aDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                NCNT aConto = null;

                // When an account is set, its NCNT is read only to decide the branch below. A
                // failed read is reported as false.
                if (NCNTID_UID != null)
                {
                    aConto = new NCNT();
                    aConto.ID_RGD = NCNTID_UID;
                    if (!aConto.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                if (aConto != null)
                {
                    foreach (DataRow aDataRow in aDataTable.Rows)
                    {
                        string aIdConto = aDataRow["ID_______RGD"].ToString();
                        string aNomeConto = aDataRow["NomeConto"].ToString();

                        theListaConti.Add(new KeyValuePair<object, string>(aIdConto, aNomeConto));
                    }
                }
                else
                {
                    if (IDMVGIRO_UID != null)
                    {
                        // The partner movement is read to learn which account to leave out of the
                        // list.
                        MOVM aMovimento = new MOVM();
                        aMovimento.ID_RGD = IDMVGIRO_UID;
                        if (!aMovimento.Read(out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        bool mOkAdd = true;
                        foreach (DataRow aDataRow in aDataTable.Rows)
                        {
                            string aIdConto = aDataRow["ID_______RGD"].ToString();
                            string aNomeConto = aDataRow["NomeConto"].ToString();

                            // Account ids are compared case-insensitively through ToLower. For
                            // example, rows X, Y and Z with the partner on y give X and Z. mOkAdd
                            // is reset after each row, so only the matching row is skipped. A
                            // partner with a null NCNTID_UID makes ToLower throw, which is
                            // reported as false.
                            if (aIdConto.ToLower() == aMovimento.NCNTID_UID.ToLower()) mOkAdd = false;
                            if (mOkAdd) theListaConti.Add(new KeyValuePair<object, string>(aIdConto, aNomeConto));
                            mOkAdd = true;
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theListaConti = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Posts the movement to the ledger as SCGI entries inside a transaction it opens itself.
        /// It commits only when every check and every entry succeeds, and rolls back on any
        /// exception, which the outer catch turns into false. It refuses the movement when earlier
        /// movements on the account are still not annotated, or when this one already is. For a
        /// non-giroconto movement it also refuses when the INCA amounts do not cover the amount net
        /// of fees. Entries are written only when a configuration is active for the movement date.
        /// </summary>
        public bool TELNEREX_Annota(out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage aErrorMessage = null;

                // The method takes no transaction parameter, so every step below, including the
                // nested GetImportoIncassi call and the configuration lookups, runs in the
                // transaction obtained here.
                SqlTransaction mTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    NCNT aConto = new NCNT();
                    aConto.ID_RGD = NCNTID_UID;
                    if (!aConto.Read(mTransaction, out aErrorMessage))
                        throw new ErrorMessageException(aErrorMessage);

                    DataTable aDataTable = null;

                    MOVIMPRECNONANNOTATI aQueryMovimentiNonAnnotati = new MOVIMPRECNONANNOTATI();
                    // MOVIMPRECNONANNOTATI and MOVIMANNOTATO each take only this movement's id and
                    // are read as a single bool cell. A true value stops the call before anything
                    // is written.
                    aQueryMovimentiNonAnnotati.INPUT_IDMOVM.Value = ID_RGD;
                    if (!SqlServerDriver.ReadCustomTable(aQueryMovimentiNonAnnotati, mTransaction, out aDataTable, out aErrorMessage))
                        throw new ErrorMessageException(aErrorMessage);
                    if ((bool)aDataTable.Rows[0][0])
                        throw new ErrorMessageException(new ErrorMessage("Sono presenti movimenti sul conto " + aConto.NOME_TXG + " precedenti al " + DATAMOVM_DTC.Value.ToString("dd/MM/yyyy") + " ancora da annotare", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    aDataTable = null;

                    MOVIMANNOTATO aQueryMovimentoAnnotato = new MOVIMANNOTATO();
                    aQueryMovimentoAnnotato.INPUT_IDMOVM.Value = ID_RGD;
                    if (!SqlServerDriver.ReadCustomTable(aQueryMovimentoAnnotato, mTransaction, out aDataTable, out aErrorMessage))
                        throw new ErrorMessageException(aErrorMessage);
                    if ((bool)aDataTable.Rows[0][0])
                        throw new ErrorMessageException(new ErrorMessage("Il movimento risulta già annotato", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    //Se è un movimento non di giroconto deve esistere la differenza tra Importo (con segno) e Spese, perché devono esserci il o i movimenti di incasso e/o pagamento
                    if (IDMVGIRO_UID == null)
                    {
                        decimal mImportoIncassi = 0;
                        if (!GetImportoIncassi(mTransaction, out mImportoIncassi, out aErrorMessage))
                            throw new ErrorMessageException(aErrorMessage);
                        // Only absolute values are compared. For example, IMPORTO_IMP -1010.00
                        // with SPESE_IMP 10.00 requires the incassi total to be 1000.00 or
                        // -1000.00.
                        if (Math.Abs(mImportoIncassi) != Math.Abs(IMPORTO_IMP) - SPESE_IMP)
                            throw new ErrorMessageException(new ErrorMessage("Prima di annotare il movimento sul conto " + aConto.NOME_TXG + " del " + DATAMOVM_DTC.Value.ToString("dd/MM/yyyy") + " imputare l'intero importo tramite incassi e/o pagamenti", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }

                    //Prendo la configurazione contabile valida
                    CFGI aConfigurazione = new CFGI();
                    // The configuration is chosen for DATAMOVM_DTC. When none is returned, no
                    // entries are written, yet the transaction is committed and true is returned.
                    if (!aConfigurazione.TELNEREX_GetConfigurazioneAttiva(mTransaction, DATAMOVM_DTC, out aConfigurazione, out aErrorMessage))
                        throw new ErrorMessageException(aErrorMessage);
                    if (aConfigurazione != null)
                    {
                        // Both branches need the account's IDCOGI_UID, because it is the ledger
                        // account of every entry written for this side.
                        if (aConto.IDCOGI_UID == null)
                            throw new ErrorMessageException(new ErrorMessage("Il conto gestionale per il movimento sul conto " + aConto.NOME_TXG + " del " + DATAMOVM_DTC.Value.ToString("dd/MM/yyyy") + " non è stato configurato", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                        // Giroconto branch: one entry for each side on that side's own ledger
                        // account, plus a fees entry for each side whose fees are positive.
                        if (IDMVGIRO_UID != null)
                        {
                            //Giroconto
                            MOVM aDestinazioneMovimentoGiroconto = new MOVM();
                            aDestinazioneMovimentoGiroconto.ID_RGD = IDMVGIRO_UID;
                            if (!aDestinazioneMovimentoGiroconto.Read(mTransaction, out aErrorMessage))
                                throw new ErrorMessageException(aErrorMessage);

                            // The partner's account must also have a ledger account, because the
                            // partner's entry is written on it.
                            NCNT aContoDestinazione = new NCNT();
                            aContoDestinazione.ID_RGD = aDestinazioneMovimentoGiroconto.NCNTID_UID;
                            if (!aContoDestinazione.Read(mTransaction, out aErrorMessage))
                                throw new ErrorMessageException(aErrorMessage);

                            if (aContoDestinazione.IDCOGI_UID == null)
                                throw new ErrorMessageException(new ErrorMessage("Il conto gestionale per il movimento di destinazione del giroconto sul conto " + aConto.NOME_TXG + " del " + DATAMOVM_DTC.Value.ToString("dd/MM/yyyy") + " non è stato configurato", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                            SCGI aScrittura = new SCGI();
                            aScrittura.DATA_DTG = DATAMOVM_DTC;
                            // Sign rule used for both sides: a positive amount goes to DARE, a
                            // negative one goes to AVERE as its absolute value, and zero leaves
                            // both at 0. For example, -500.00 gives AVERE 500.00 and DARE 0.
                            aScrittura.AVERE_IMP = (IMPORTO_IMP < 0 ? Math.Abs(IMPORTO_IMP) : 0);
                            aScrittura.DARE_IMP = (IMPORTO_IMP > 0 ? IMPORTO_IMP : 0);
                            aScrittura.DESCRIZ_TXG = "GIROCONTO";
                            aScrittura.IDCOGI_UID = aConto.IDCOGI_UID;
                            // The counterpart is filled only when the amount is zero or positive;
                            // a negative side gets a null IDCOGICP_UID. IDMOVM_UID and
                            // IDMOVMGC_UID tie the entry to this movement and its partner.
                            aScrittura.IDCOGICP_UID = (IMPORTO_IMP < 0 ? null : aContoDestinazione.IDCOGI_UID);
                            aScrittura.IDMOVM_UID = ID_RGD;
                            aScrittura.IDMOVMGC_UID = IDMVGIRO_UID;
                            if (aScrittura.Create(mTransaction, out aErrorMessage) != BoundEntity.CreateResult.Success)
                                throw new ErrorMessageException(aErrorMessage);

                            // The partner side mirrors the first entry with the roles swapped: the
                            // partner's date, amount and ledger account, this account as
                            // counterpart, and the two movement ids exchanged.
                            aScrittura = new SCGI();
                            aScrittura.DATA_DTG = aDestinazioneMovimentoGiroconto.DATAMOVM_DTC;
                            aScrittura.AVERE_IMP = (aDestinazioneMovimentoGiroconto.IMPORTO_IMP < 0 ? Math.Abs(aDestinazioneMovimentoGiroconto.IMPORTO_IMP) : 0);
                            aScrittura.DARE_IMP = (aDestinazioneMovimentoGiroconto.IMPORTO_IMP > 0 ? aDestinazioneMovimentoGiroconto.IMPORTO_IMP : 0);
                            aScrittura.DESCRIZ_TXG = "GIROCONTO";
                            aScrittura.IDCOGI_UID = aContoDestinazione.IDCOGI_UID;
                            aScrittura.IDCOGICP_UID = (aDestinazioneMovimentoGiroconto.IMPORTO_IMP < 0 ? null : aConto.IDCOGI_UID);
                            aScrittura.IDMOVM_UID = IDMVGIRO_UID;
                            aScrittura.IDMOVMGC_UID = ID_RGD;
                            if (aScrittura.Create(mTransaction, out aErrorMessage) != BoundEntity.CreateResult.Success)
                                throw new ErrorMessageException(aErrorMessage);

                            // Fees are always a DARE on the configuration's IDCOGIOB_UID, with the
                            // side's own ledger account as counterpart.
                            if (SPESE_IMP > 0)
                            {
                                aScrittura = new SCGI();
                                aScrittura.DATA_DTG = DATAMOVM_DTC;
                                aScrittura.DARE_IMP = SPESE_IMP;
                                aScrittura.DESCRIZ_TXG = "SPESE MOVIMENTO";
                                aScrittura.IDCOGI_UID = aConfigurazione.IDCOGIOB_UID;
                                aScrittura.IDCOGICP_UID = aConto.IDCOGI_UID;
                                aScrittura.IDMOVM_UID = ID_RGD;
                                aScrittura.IDMOVMGC_UID = IDMVGIRO_UID;
                                if (aScrittura.Create(mTransaction, out aErrorMessage) != BoundEntity.CreateResult.Success)
                                    throw new ErrorMessageException(aErrorMessage);
                            }
                            // The partner's fees are also posted here. The entry is dated with
                            // this movement's DATAMOVM_DTC and tied to the partner through
                            // IDMOVM_UID.
                            if (aDestinazioneMovimentoGiroconto.SPESE_IMP > 0)
                            {
                                aScrittura = new SCGI();
                                aScrittura.DATA_DTG = DATAMOVM_DTC;
                                aScrittura.DARE_IMP = aDestinazioneMovimentoGiroconto.SPESE_IMP;
                                aScrittura.DESCRIZ_TXG = "SPESE MOVIMENTO";
                                aScrittura.IDCOGI_UID = aConfigurazione.IDCOGIOB_UID;
                                aScrittura.IDCOGICP_UID = aContoDestinazione.IDCOGI_UID;
                                aScrittura.IDMOVM_UID = IDMVGIRO_UID;
                                aScrittura.IDMOVMGC_UID = ID_RGD;
                                if (aScrittura.Create(mTransaction, out aErrorMessage) != BoundEntity.CreateResult.Success)
                                    throw new ErrorMessageException(aErrorMessage);
                            }
                        }
                        else
                        {
                            //Movimento normale

                            //Un accredito o addebito senza imputazione sarà sempre cliente/fornitore o appoggio
                            SCGI aScrittura = new SCGI();
                            // The account's own entry comes first, for the full signed amount and
                            // with no counterpart. Its description is ACCREDITO for a positive
                            // amount and ADDEBITO otherwise, zero included. The INCA-linked
                            // figures below are then posted one entry each, with this account as
                            // counterpart, and summed with their signs into mTotaleCalcolato for
                            // the final check.
                            aScrittura.DARE_IMP = (IMPORTO_IMP > 0 ? IMPORTO_IMP : 0);
                            aScrittura.AVERE_IMP = (IMPORTO_IMP < 0 ? Math.Abs(IMPORTO_IMP) : 0);
                            aScrittura.DATA_DTG = DATAMOVM_DTC;
                            aScrittura.IDCOGI_UID = aConto.IDCOGI_UID;
                            aScrittura.DESCRIZ_TXG = (IMPORTO_IMP > 0 ? "ACCREDITO" : "ADDEBITO");
                            aScrittura.IDMOVM_UID = ID_RGD;
                            if (aScrittura.Create(mTransaction, out aErrorMessage) != BoundEntity.CreateResult.Success)
                                throw new ErrorMessageException(aErrorMessage);

                            decimal mTotaleCalcolato = 0;

                            aDataTable = null;
                            // Supplier invoice payments: one entry per row on the supplier's
                            // ledger account, found by TELNEREX_GetContoFornitore. An invoice goes
                            // to DARE and a credit note (FATTURA_NC) goes to AVERE, both as
                            // absolute values.
                            if (!SqlServerDriver.ReadCustomTable(new FIGUREMOVIMFATTPASS() { INPUT_IDMOVM = { Value = ID_RGD } }, mTransaction, out aDataTable, out aErrorMessage))
                                throw new ErrorMessageException(aErrorMessage);
                            foreach (DataRow aDataRow in aDataTable.Rows)
                            {
                                long aFatt_Num_Prot = (long)aDataRow["FATTURA_PROTOCOLLO_NUMERO"];
                                string aFatt_Sez_Prot = aDataRow["FATTURA_PROTOCOLLO_SEZIONALE"].ToString();
                                DateTime aFatt_Data = (DateTime)aDataRow["FATTURA_DATA"];
                                string aFornitoreID = aDataRow["FORNITORE_ID"].ToString();
                                string aFattura_ID = aDataRow["FATTURA_ID"].ToString();

                                bool aIsNotaCredito = (bool)aDataRow["FATTURA_NC"];

                                decimal aImporto = (decimal)aDataRow["IMPORTO"];
                                mTotaleCalcolato += aImporto;

                                FORN aFornitore = new FORN();
                                aFornitore.ID_RGD = aFornitoreID;
                                if (!aFornitore.Read(mTransaction, out aErrorMessage))
                                    throw new ErrorMessageException(aErrorMessage);

                                COGI aContoGestionale = new COGI();
                                if (!aContoGestionale.TELNEREX_GetContoFornitore(mTransaction, aConfigurazione, aFornitore, out aContoGestionale, out aErrorMessage))
                                    throw new ErrorMessageException(aErrorMessage);

                                // The document number is protocol/year, plus /sezionale when that
                                // column has text. DBNull.ToString() returns an empty string, so a
                                // null column adds nothing. For example, protocol 42 with
                                // sezionale B gives 42/<year>/B.
                                string aNumeroDocumento = aFatt_Num_Prot + "/" + aFatt_Data.Year;
                                if (aFatt_Sez_Prot != null && aFatt_Sez_Prot != "") aNumeroDocumento += "/" + aFatt_Sez_Prot;

                                aScrittura = new SCGI();
                                aScrittura.DARE_IMP = (!aIsNotaCredito ? Math.Abs(aImporto) : 0);
                                aScrittura.AVERE_IMP = (aIsNotaCredito ? Math.Abs(aImporto) : 0);
                                aScrittura.DATA_DTG = DATAMOVM_DTC;
                                aScrittura.IDCOGI_UID = aContoGestionale.ID_RGD;
                                aScrittura.DESCRIZ_TXG = "PAGAMENTO FATTURA";
                                aScrittura.IDCOGICP_UID = aConto.IDCOGI_UID;
                                aScrittura.NUMDOC_TXG = aNumeroDocumento;
                                aScrittura.DATADOC_DTG = aFatt_Data;
                                aScrittura.IDFPAS_UID = aFattura_ID;
                                aScrittura.IDMOVM_UID = ID_RGD;
                                if (aScrittura.Create(mTransaction, out aErrorMessage) != BoundEntity.CreateResult.Success)
                                    throw new ErrorMessageException(aErrorMessage);
                            }

                            aDataTable = null;
                            // Customer invoice collections mirror the supplier case, using the
                            // customer's ledger account from TELNEREX_GetContoCliente. An invoice
                            // goes to AVERE and a credit note goes to DARE.
                            if (!SqlServerDriver.ReadCustomTable(new FIGUREMOVIMFATTATTIVA() { INPUT_IDMOVM = { Value = ID_RGD } }, mTransaction, out aDataTable, out aErrorMessage))
                                throw new ErrorMessageException(aErrorMessage);
                            foreach (DataRow aDataRow in aDataTable.Rows)
                            {
                                long aFatt_Num_Prot = (long)aDataRow["FATTURA_NUMERO"];
                                string aFatt_Sez_Prot = aDataRow["FATTURA_SEZIONALE"].ToString();
                                DateTime aFatt_Data = (DateTime)aDataRow["FATTURA_DATA"];
                                string aFornitoreID = aDataRow["CLIENTE_ID"].ToString();
                                string aFattura_ID = aDataRow["FATTURA_ID"].ToString();

                                bool aIsNotaCredito = (bool)aDataRow["FATTURA_NC"];

                                decimal aImporto = (decimal)aDataRow["IMPORTO"];
                                mTotaleCalcolato += aImporto;

                                CUST aCliente = new CUST();
                                aCliente.ID_RGD = aFornitoreID;
                                if (!aCliente.Read(mTransaction, out aErrorMessage))
                                    throw new ErrorMessageException(aErrorMessage);

                                COGI aContoGestionale = new COGI();
                                if (!aContoGestionale.TELNEREX_GetContoCliente(mTransaction, aConfigurazione, aCliente, out aContoGestionale, out aErrorMessage))
                                    throw new ErrorMessageException(aErrorMessage);

                                string aNumeroDocumento = aFatt_Num_Prot + "/" + aFatt_Data.Year;
                                if (aFatt_Sez_Prot != null && aFatt_Sez_Prot != "") aNumeroDocumento += "/" + aFatt_Sez_Prot;

                                aScrittura = new SCGI();
                                aScrittura.DARE_IMP = (aIsNotaCredito ? Math.Abs(aImporto) : 0);
                                aScrittura.AVERE_IMP = (!aIsNotaCredito ? Math.Abs(aImporto) : 0);
                                aScrittura.DATA_DTG = DATAMOVM_DTC;
                                aScrittura.IDCOGI_UID = aContoGestionale.ID_RGD;
                                aScrittura.DESCRIZ_TXG = "INCASSO FATTURA";
                                aScrittura.IDCOGICP_UID = aConto.IDCOGI_UID;
                                aScrittura.NUMDOC_TXG = aNumeroDocumento;
                                aScrittura.DATADOC_DTG = aFatt_Data;
                                aScrittura.IDFATT_UID = aFattura_ID;
                                aScrittura.IDMOVM_UID = ID_RGD;
                                if (aScrittura.Create(mTransaction, out aErrorMessage) != BoundEntity.CreateResult.Success)
                                    throw new ErrorMessageException(aErrorMessage);
                            }

                            aDataTable = null;
                            // Oneri rows: the ledger account comes from the CONTO column through
                            // TELNEREX_GetContoGestionale, and a null result is reported as an
                            // unavailable ledger account. A positive amount is a DARE and a
                            // negative one is an AVERE.
                            if (!SqlServerDriver.ReadCustomTable(new FIGUREMOVIMONERE() { INPUT_IDMOVM = { Value = ID_RGD } }, mTransaction, out aDataTable, out aErrorMessage))
                                throw new ErrorMessageException(aErrorMessage);
                            foreach (DataRow aDataRow in aDataTable.Rows)
                            {
                                string aConto_Id = aDataRow["CONTO"].ToString();

                                string aOnere_Nome = aDataRow["ONERE_NOME"].ToString();
                                string aOnere_Id = aDataRow["ONERE_ID"].ToString();

                                decimal aImporto = (decimal)aDataRow["IMPORTO"];
                                mTotaleCalcolato += aImporto;

                                COGI aContoGestionale = new COGI();
                                if (!aContoGestionale.TELNEREX_GetContoGestionale(mTransaction, aConfigurazione, aConto_Id, out aContoGestionale, out aErrorMessage))
                                    throw new ErrorMessageException(aErrorMessage);
                                if (aContoGestionale == null)
                                    throw new ErrorMessageException(new ErrorMessage("Il conto gestionale \"" + aConto_Id + "\" non è disponibile per il movimento sul conto " + aConto.NOME_TXG + " del " + DATAMOVM_DTC.Value.ToString("dd/MM/yyyy"), ErrorMessage.ErrorMessageTypes.LogicalViolation));

                                aScrittura = new SCGI();
                                aScrittura.DARE_IMP = (aImporto > 0 ? aImporto : 0);
                                aScrittura.AVERE_IMP = (aImporto < 0 ? Math.Abs(aImporto) : 0);
                                aScrittura.DATA_DTG = DATAMOVM_DTC;
                                aScrittura.IDCOGI_UID = aContoGestionale.ID_RGD;
                                aScrittura.DESCRIZ_TXG = aOnere_Nome.ToUpper();
                                aScrittura.IDCOGICP_UID = aConto.IDCOGI_UID;
                                aScrittura.IDONER_UID = aOnere_Id;
                                aScrittura.IDMOVM_UID = ID_RGD;
                                if (aScrittura.Create(mTransaction, out aErrorMessage) != BoundEntity.CreateResult.Success)
                                    throw new ErrorMessageException(aErrorMessage);
                            }

                            aDataTable = null;
                            // Proventi rows use the same lookup as the oneri with the sides
                            // reversed, so a positive amount is an AVERE and a negative one is a
                            // DARE.
                            if (!SqlServerDriver.ReadCustomTable(new FIGUREMOVIMPROVENTO() { INPUT_IDMOVM = { Value = ID_RGD } }, mTransaction, out aDataTable, out aErrorMessage))
                                throw new ErrorMessageException(aErrorMessage);
                            foreach (DataRow aDataRow in aDataTable.Rows)
                            {
                                string aConto_Id = aDataRow["CONTO"].ToString();

                                string aProvento_Nome = aDataRow["PROVENTO_NOME"].ToString();
                                string aProvento_Id = aDataRow["PROVENTO_ID"].ToString();

                                decimal aImporto = (decimal)aDataRow["IMPORTO"];
                                mTotaleCalcolato += aImporto;

                                COGI aContoGestionale = new COGI();
                                if (!aContoGestionale.TELNEREX_GetContoGestionale(mTransaction, aConfigurazione, aConto_Id, out aContoGestionale, out aErrorMessage))
                                    throw new ErrorMessageException(aErrorMessage);
                                if (aContoGestionale == null)
                                    throw new ErrorMessageException(new ErrorMessage("Il conto gestionale \"" + aConto_Id + "\" non è disponibile per il movimento sul conto " + aConto.NOME_TXG + " del " + DATAMOVM_DTC.Value.ToString("dd/MM/yyyy"), ErrorMessage.ErrorMessageTypes.LogicalViolation));

                                aScrittura = new SCGI();
                                aScrittura.DARE_IMP = (aImporto < 0 ? Math.Abs(aImporto) : 0);
                                aScrittura.AVERE_IMP = (aImporto > 0 ? aImporto : 0);
                                aScrittura.DATA_DTG = DATAMOVM_DTC;
                                aScrittura.IDCOGI_UID = aContoGestionale.ID_RGD;
                                aScrittura.DESCRIZ_TXG = aProvento_Nome.ToUpper();
                                aScrittura.IDCOGICP_UID = aConto.IDCOGI_UID;
                                aScrittura.IDPROV_UID = aProvento_Id;
                                aScrittura.IDMOVM_UID = ID_RGD;
                                if (aScrittura.Create(mTransaction, out aErrorMessage) != BoundEntity.CreateResult.Success)
                                    throw new ErrorMessageException(aErrorMessage);
                            }

                            aDataTable = null;
                            // Tax rows: a zero amount is rejected. The ledger account is read
                            // directly from CONTO_ID when that column has text; otherwise it is
                            // found from VOCE_COSTO.
                            if (!SqlServerDriver.ReadCustomTable(new FIGUREMOVIMIMPOSTA() { INPUT_IDMOVM = { Value = ID_RGD } }, mTransaction, out aDataTable, out aErrorMessage))
                                throw new ErrorMessageException(aErrorMessage);
                            foreach (DataRow aDataRow in aDataTable.Rows)
                            {
                                string aConto_Id = aDataRow["CONTO_ID"].ToString();
                                string aVoceCosto = aDataRow["VOCE_COSTO"].ToString();

                                string aImposta_Periodo = aDataRow["IMPOSTA_PERIODO"].ToString();
                                string aImposta_Nome = aDataRow["IMPOSTA_TIPO"].ToString();
                                long aImposta_Rata = (long)aDataRow["IMPOSTA_RATA"];
                                string aImposta_Id = aDataRow["IMPOSTA_ID"].ToString();

                                decimal aImporto = (decimal)aDataRow["IMPORTO"];
                                if (aImporto == 0)
                                    throw new ErrorMessageException(new ErrorMessage("Imputazione con importo pari zero per il movimento sul conto " + aConto.NOME_TXG + " del " + DATAMOVM_DTC.Value.ToString("dd/MM/yyyy") + " di importo " + IMPORTO_IMP.ToString("#,##0.00"), ErrorMessage.ErrorMessageTypes.LogicalViolation));

                                mTotaleCalcolato += aImporto;

                                COGI aContoGestionale = new COGI();
                                if (aConto_Id != null && aConto_Id != "")
                                {
                                    aContoGestionale.ID_RGD = aConto_Id;
                                    if (!aContoGestionale.Read(mTransaction, out aErrorMessage))
                                        throw new ErrorMessageException(aErrorMessage);
                                }
                                else
                                {
                                    // Without CONTO_ID or VOCE_COSTO, the tax row cannot be
                                    // matched to a ledger account and the whole annotation is
                                    // rolled back.
                                    if (aVoceCosto == null || aVoceCosto == "") throw new ErrorMessageException(new ErrorMessage("L'imposta \"" + aImposta_Nome + "\" relativa all'importo " + aImporto.ToString("#,##0.00") + " per il movimento sul conto " + aConto.NOME_TXG + " del " + DATAMOVM_DTC.Value.ToString("dd/MM/yyyy") + " non è riconducibile ad un conto gestionale", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                                    if (!aContoGestionale.TELNEREX_GetContoGestionale(mTransaction, aConfigurazione, aVoceCosto, out aContoGestionale, out aErrorMessage))
                                        throw new ErrorMessageException(aErrorMessage);
                                    if (aContoGestionale == null)
                                        throw new ErrorMessageException(new ErrorMessage("Il conto gestionale \"" + aVoceCosto + "\" non è disponibile necessario per il movimento sul conto " + aConto.NOME_TXG + " del " + DATAMOVM_DTC.Value.ToString("dd/MM/yyyy"), ErrorMessage.ErrorMessageTypes.LogicalViolation));
                                }

                                // For example, type Tassa with period primo semestre and rata 2
                                // gives TASSA PRIMO SEMESTRE RATA 2. A rata of 1 or an empty
                                // period adds nothing.
                                string aDescrizione = aImposta_Nome.ToUpper();
                                if (aImposta_Periodo != null && aImposta_Periodo != "") aDescrizione += " " + aImposta_Periodo.ToUpper();
                                if (aImposta_Rata > 1) aDescrizione += " RATA " + aImposta_Rata.ToString();

                                aScrittura = new SCGI();
                                // The amount goes into DARE with its sign, and AVERE is not set.
                                aScrittura.DARE_IMP = aImporto;
                                aScrittura.DATA_DTG = DATAMOVM_DTC;
                                aScrittura.IDCOGI_UID = aContoGestionale.ID_RGD;
                                aScrittura.DESCRIZ_TXG = aDescrizione;
                                aScrittura.IDCOGICP_UID = aConto.IDCOGI_UID;
                                aScrittura.IDIMPO_UID = aImposta_Id;
                                aScrittura.IDMOVM_UID = ID_RGD;
                                if (aScrittura.Create(mTransaction, out aErrorMessage) != BoundEntity.CreateResult.Success)
                                    throw new ErrorMessageException(aErrorMessage);
                            }

                            // This balance check runs after all the figure entries are written.
                            // The absolute sum of the linked figures plus fees must equal the
                            // absolute amount. For example, IMPORTO_IMP -1010.00 with figures
                            // -600.00 and -400.00 and SPESE_IMP 10.00 gives 1000.00 + 10.00 =
                            // 1010.00. A mismatch throws, and the rollback below discards the
                            // entries already created.
                            if (Math.Abs(mTotaleCalcolato) + SPESE_IMP != Math.Abs(IMPORTO_IMP))
                                throw new ErrorMessageException(new ErrorMessage("Dati non completi o inesatti per l'annotazione del movimento sul conto " + aConto.NOME_TXG + " del " + DATAMOVM_DTC.Value.ToString("dd/MM/yyyy") + " di importo " + IMPORTO_IMP.ToString("#,##0.00"), ErrorMessage.ErrorMessageTypes.LogicalViolation));

                            // The fees entry works as in the giroconto case: a DARE on
                            // IDCOGIOB_UID with this account as counterpart. Its IDMOVMGC_UID
                            // takes IDMVGIRO_UID, which is null in this branch.
                            if (SPESE_IMP > 0)
                            {
                                aScrittura = new SCGI();
                                aScrittura.DATA_DTG = DATAMOVM_DTC;
                                aScrittura.DARE_IMP = SPESE_IMP;
                                aScrittura.DESCRIZ_TXG = "SPESE MOVIMENTO";
                                aScrittura.IDCOGI_UID = aConfigurazione.IDCOGIOB_UID;
                                aScrittura.IDCOGICP_UID = aConto.IDCOGI_UID;
                                aScrittura.IDMOVM_UID = ID_RGD;
                                aScrittura.IDMOVMGC_UID = IDMVGIRO_UID;
                                if (aScrittura.Create(mTransaction, out aErrorMessage) != BoundEntity.CreateResult.Success)
                                    throw new ErrorMessageException(aErrorMessage);
                            }
                        }
                    }

                    // The commit is reached only after every check and entry above has passed, and
                    // also when no configuration is active.
                    SqlServerDriver.CommitTransaction(mTransaction);
                }
                catch (Exception e)
                {
                    // Any failure inside, whether a wrapped ErrorMessage or a LogicalViolation
                    // check, rolls back all SCGI entries of this call before the exception reaches
                    // the outer catch.
                    SqlServerDriver.RollbackTransaction(mTransaction);
                    throw e;
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }
    }
}
