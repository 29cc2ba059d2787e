/*
 * NTVC is one row of table MDL_ACQ_NTVC, and each row belongs to a parent NTSP through IDNTSP_UID.
 * Before a create or an update, the row computes its euro amount and its cap from its TPSP. After
 * a create, update or delete, and after an approve or reject transition, it re-reads every sibling
 * row under the same NTSP and rewrites the parent's totals. When every sibling is approved or
 * rejected, it also moves the parent NTSP to APPRV or RIFIU. The two UI methods build the
 * key/label lists for the TPSP and VALU pickers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
    /// <summary>
    /// Each public field below maps to the column named in its FieldBinding, so a field's C# name
    /// and its column name differ in underscore padding. For example, IDNTSP_UID maps to
    /// IDNTSP___UID.
    /// </summary>
    [TableBinding("MDL_ACQ_NTVC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ACQ-NTVC")]
    public class NTVC : BoundEntity
    {
        /// <summary>
        /// Parent key. It is used to read the owning NTSP, and its column IDNTSP___UID is the one
        /// passed to ParentReference when sibling rows are loaded.
        /// </summary>
        [FieldBinding("IDNTSP___UID", null, false, false, "Id Nota Spesa")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(NTSP))]
        [PartNumber("RN7396BD")]
        public string IDNTSP_UID;

        /// <summary>
        /// The TPSP read through this id supplies MAXPROCP_IMP and MAXGENER_IMP for the cap
        /// computed in OnBeforeCreate and OnBeforeUpdate.
        /// </summary>
        [FieldBinding("IDTPSP___UID", null, true, true, "Id Tipo di Spesa")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TPSP))]
        [PartNumber("RN8396BD")]
        public string IDTPSP_UID;
        /// <summary>
        /// When the parent has a MISS, this id is compared case-insensitively with the mission's
        /// IDVALUAN_UID to decide whether the row draws down the mission advance.
        /// </summary>
        [FieldBinding("IDVALU___UID", null, true, true, "Id Valuta")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(Modules.CNT.Classes.VALU))]
        [PartNumber("RN9396BD")]
        public string IDVALU_UID;

        /// <summary>
        /// Derived, not typed in. OnBeforeCreate and OnBeforeUpdate overwrite it with IMPVALE_IMP *
        /// CAMBEURO_NMC, so any value set here before saving is replaced.
        /// </summary>
        [FieldBinding("IMPEURO__IMP", null, true, false, "Importo in Euro")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0.0)]
        [PartNumber("SN0396BD")]
        public decimal IMPEURO_IMP = 0.000000M;

        [FieldBinding("IMPVALE__IMP", null, true, true, "Importo Valuta")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0.0)]
        [PartNumber("SN1396BD")]
        public decimal IMPVALE_IMP = 0.000000M;

        /// <summary>
        /// Defaults to 1. Validate rejects values above 1 when DESCPERS_TXX is empty, and the cap
        /// computation leaves IMPMASS_IMP at 0 when this is 0 or negative.
        /// </summary>
        [FieldBinding("NUMPERS__ING", null, true, true, "Numero di Persone")]
        [FieldRuleNumeric("ING", 1.0)]
        [PartNumber("SN2396BD")]
        public long NUMPERS_ING = 1;

        [FieldBinding("NOTE_____TXX", null, true, true, "Note")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("SN3396BD")]
        public string NOTE_TXX;

        /// <summary>
        /// When greater than zero, this replaces IMPEURO_IMP as the amount counted for an approved
        /// row in AggiornaImportiNotaSpesa. Zero or negative means no adjustment.
        /// </summary>
        [FieldBinding("IMPRETT__IMP", null, true, true, "Importo di rettifica")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0.0)]
        [PartNumber("WN6396BD")]
        public decimal IMPRETT_IMP = 0.000000M;

        /// <summary>
        /// Derived as MAXPROCP_IMP times NUMPERS_ING, limited to MAXGENER_IMP. It is recomputed
        /// before every create or update.
        /// </summary>
        [FieldBinding("IMPMASS__IMP", null, true, false, "Importo massimale")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0.0)]
        [PartNumber("WN7396BD")]
        public decimal IMPMASS_IMP = 0.000000M;

        [FieldBinding("DESCPERS_TXX", null, true, true, "Descrizione relativa ai partecipanti")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("WN8396BD")]
        public string DESCPERS_TXX = null;

        /// <summary>
        /// Each status date pairs a status code with a date field. The FieldStatusTransition
        /// attributes list the codes this status can be entered from: BOZZA to RIAPP here, then
        /// RIAPP to APPRV, RIAPP or APPRV to ANNUL, and RIAPP to RIFIU below.
        /// </summary>
        [FieldBinding("DTRICH___DTC", null, true, true, "Data di richiesta approvazione")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [FieldStatusBinding("Richiesta approvazione", "RIAPP")]
        [FieldStatusTransition("BOZZA", 10, "Richiedi approvazione")]
        [PartNumber("NN7396CD")]
        public DateTime? DTRICH_DTC = null;

        [FieldBinding("DTAPPROV_DTC", null, true, true, "Data di approvazione")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [FieldStatusBinding("Approvata", "APPRV")]
        [FieldStatusTransition("RIAPP", 10, "Approva")]
        [PartNumber("NN8396CD")]
        public DateTime? DTAPPROV_DTC = null;

        [FieldBinding("DTANNULL_DTC", null, true, false, "Data di annullamento")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [FieldStatusBinding("Annullata", "ANNUL")]
        [FieldStatusTransition("RIAPP", 30, "Annulla")]
        [FieldStatusTransition("APPRV", 20, "Annulla")]
        [PartNumber("NN9396CD")]
        public DateTime? DTANNULL_DTC = null;

        [FieldBinding("DTRIFIUT_DTC", null, true, true, "Data di rifiuto")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [FieldStatusBinding("Rifiutata", "RIFIU")]
        [FieldStatusTransition("RIAPP", 20, "Rifiuta")]
        [PartNumber("ON0396CD")]
        public DateTime? DTRIFIUT_DTC = null;

        [FieldBinding("DTBOZZA__DTC", "GETDATE()", true, false, "Data di messa in bozza")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
        [FieldStatusBinding("Bozza", "BOZZA")]
        [PartNumber("ON1396CD")]
        public DateTime? DTBOZZA_DTC = null;

        /// <summary>
        /// Unlike the amount fields, the rate keeps 5 decimals, so the product IMPVALE_IMP *
        /// CAMBEURO_NMC can carry more precision than the 2-decimal rule on IMPEURO_IMP.
        /// </summary>
        [FieldBinding("CAMBEURO_NMC", null, true, true, "Cambio in Euro")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 5, 0.0)]
        [PartNumber("YN6396BD")]
        public decimal CAMBEURO_NMC = 0.000000M;
        
        /// <summary>
        /// The custom participant rule runs first, and base validation runs only if it passes. Any
        /// exception becomes a failed result carrying the exception's ErrorMessage.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Se ci sono piu di 1 persone, la descrizione è obbligatoria
                if (NUMPERS_ING>1)
                {
                    // With NUMPERS_ING = 2 and DESCPERS_TXX = "", validation fails. With
                    // NUMPERS_ING = 1, an empty description is accepted.
                    if (DESCPERS_TXX==null || DESCPERS_TXX=="")
                    {
                        theErrorMessage = new ErrorMessage("Se si indica più di un partecipante è necessario specificarne le generalità nell'apposito campo.",ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                // Reached only when the participant rule holds, so the base rules never see a row
                // that already failed here.
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Calcolo importo in Euro
                if (IDTPSP_UID != null)
                {
                    TPSP aTPSP = new TPSP();
                    aTPSP.ID_RGD = IDTPSP_UID;
                    // A failed TPSP read aborts the create before the euro amount is computed,
                    // even though the euro amount itself does not use the TPSP.
                    if (!aTPSP.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    // Example: IMPVALE_IMP 100 at CAMBEURO_NMC 1.08 gives IMPEURO_IMP 108.
                    IMPEURO_IMP = IMPVALE_IMP * CAMBEURO_NMC;

                    // Calcolo importo massimale
                    IMPMASS_IMP = 0.00M;
                    // Example: MAXPROCP_IMP 50 with 3 people gives 150. If MAXGENER_IMP is 120,
                    // the next check lowers it to 120. With 0 people the cap stays 0.
                    if (NUMPERS_ING > 0)
                    {
                        IMPMASS_IMP = aTPSP.MAXPROCP_IMP * NUMPERS_ING;
                    }
                    if (IMPMASS_IMP > aTPSP.MAXGENER_IMP)
                    {
                        IMPMASS_IMP = aTPSP.MAXGENER_IMP;
                    }
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Parent totals are recomputed after the insert, so the sibling query in
        /// AggiornaImportiNotaSpesa already includes this new row.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Aggiorna importi richiesti nella nota spesa
                if (!AggiornaImportiNotaSpesa(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Unlike OnBeforeCreate, the TPSP is read unconditionally here. The same euro and cap
        /// formulas are then applied, so both hooks must be kept in step when either changes.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Calcolo importo in Euro
                TPSP aTPSP = new TPSP();
                aTPSP.ID_RGD = IDTPSP_UID;
                if (!aTPSP.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                IMPEURO_IMP = IMPVALE_IMP * CAMBEURO_NMC;

                // Calcolo importo massimale
                IMPMASS_IMP = 0.00M;
                if (NUMPERS_ING > 0)
                {
                    IMPMASS_IMP = aTPSP.MAXPROCP_IMP * NUMPERS_ING;
                }
                if (IMPMASS_IMP > aTPSP.MAXGENER_IMP)
                {
                    IMPMASS_IMP = aTPSP.MAXGENER_IMP;
                }

                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Runs after the row is written, so the recomputed parent totals reflect the updated
        /// amounts and status of this row.
        /// </summary>
        protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Aggiorna importi richiesti nella nota spesa
                if (!AggiornaImportiNotaSpesa(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// After a delete, the sibling query no longer returns this row, so its amounts drop out of
        /// the parent totals.
        /// </summary>
        protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Aggiorna importi richiesti nella nota spesa
                if (!AggiornaImportiNotaSpesa(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Handles only the approve and reject transitions out of RIAPP. Any other transition
        /// returns success without touching the parent NTSP.
        /// </summary>
        protected override bool OnAfterSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string thePreviousNativeStatusCode, object theCustomData, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Example: previous "riapp" and current "apprv" give "RIAPP-APPRV". A null status
                // code makes ToUpper throw, and the catch turns that into a failed result.
                string aStateTransition = thePreviousNativeStatusCode.ToUpper() + "-" + theCurrentNativeStatusCode.ToUpper();
                if (aStateTransition == "RIAPP-APPRV"
                        || aStateTransition == "RIAPP-RIFIU")
                {
                    // Aggiorna importi richiesti nella nota spesa
                    if (!AggiornaImportiNotaSpesa(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    // The parent NTSP is read again here, separately from the read inside
                    // AggiornaImportiNotaSpesa, before its status is changed.
                    NTSP aNTSP = new NTSP();
                    aNTSP.ID_RGD = IDNTSP_UID;
                    if (!aNTSP.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    // Cerca le note spese
                    DataTable aDataTable = new DataTable();
                    NTVC aNTVC = new NTVC();
                    // All NTVC rows under the same NTSP are loaded, including this one in its new
                    // status.
                    if (!aNTVC.Read(new BoundEntity.ParentReference(aNTSP, "IDNTSP___UID"), aDataTable, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    int aConteggio = 0;
                    int aApprovateContatore = 0;
                    int aRifiutateContatore = 0;
                    // Cicla le note spese
                    foreach (DataRow aDataRow in aDataTable.Rows)
                    {
                        NTVC aNTVCInner = new NTVC();
                        aNTVCInner.LoadFromDataRow(aDataRow);
                        aConteggio++;
                        if (aNTVCInner.GetNativeStatusCode() == "APPRV") aApprovateContatore++;
                        if (aNTVCInner.GetNativeStatusCode() == "RIFIU") aRifiutateContatore++;
                    }

                    // The parent moves only when no sibling is in any other status. Example: 3
                    // rows with 2 APPRV and 1 RIFIU give APPRV; 2 rows both RIFIU give RIFIU; a
                    // row still in RIAPP leaves the parent unchanged. If no rows were read, 0
                    // equals 0 + 0 and the parent becomes RIFIU.
                    if (aConteggio == (aApprovateContatore + aRifiutateContatore))
                    {
                        if (aConteggio == aRifiutateContatore)
                        {
                            // Metti la richiesta di spesa in rifiutata
                            if (aNTSP.SetNativeStatus("RIFIU", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success) throw new ErrorMessageException(theErrorMessage);
                        }
                        else
                        {
                            // Metti la richiesta di spesa in approvata
                            if (aNTSP.SetNativeStatus("APPRV", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success) throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                }

                // Success path for both handled and ignored transitions. The base hook is not
                // called here.
                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Aggiorna gli importi della nota spesa
        /// </summary>
        private bool AggiornaImportiNotaSpesa(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Recomputes four parent totals from every sibling row: IMPTOTAL_IMP, IMPAPPR_IMP,
            // IMPRESAN_IMP and IMPRIMB_IMP. It then saves them with UpdateRaw inside the caller's
            // transaction.
            try
            {

                NTSP aNTSP = new NTSP();
                aNTSP.ID_RGD = IDNTSP_UID;
                if (!aNTSP.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                // Valuto se nota spese collegata ad una missione
                string aIDVALUANMissione = null;
                decimal aAnticipoMissione = 0;
                // Without a MISS, the advance stays 0 and no row can match its currency, so the
                // advance figures fall out of the formulas.
                if (aNTSP.IDMISS_UID != null)
                {
                    MISS aMISS = new MISS();
                    aMISS.ID_RGD = aNTSP.IDMISS_UID;
                    if (!aMISS.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    aIDVALUANMissione = aMISS.IDVALUAN_UID;
                    // The advance is converted to euro with the mission's own rate. Example:
                    // ANTICIPO_IMP 400 at 1.25 gives 500.
                    aAnticipoMissione = aMISS.ANTICIPO_IMP * aMISS.CAMBEURO_NMC;
                }

                // Cerca le note spese
                DataTable aDataTable = new DataTable();
                NTVC aNTVC = new NTVC();
                if (!aNTVC.Read(new BoundEntity.ParentReference(aNTSP, "IDNTSP___UID"), aDataTable, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                decimal aImportoEuro = 0;
                decimal aImportoApprovato = 0;
                decimal aImportoRientroAnticipoMissione = aAnticipoMissione;

                // Cicla le note spese
                foreach (DataRow aDataRow in aDataTable.Rows)
                {
                    aNTVC = new NTVC();
                    aNTVC.LoadFromDataRow(aDataRow);
                    // IMPTOTAL_IMP counts every row's euro amount whatever its status, including
                    // rejected or cancelled rows.
                    aImportoEuro += aNTVC.IMPEURO_IMP;

                    if (aNTVC.GetNativeStatusCode() == "APPRV")
                    {

                        decimal aImporto = 0;
                        // An approved row counts its adjustment when that is positive, and its
                        // euro amount otherwise. Example: IMPEURO 120 with IMPRETT 90 counts 90;
                        // with IMPRETT 0 it counts 120.
                        if (aNTVC.IMPRETT_IMP > 0)
                        {
                            aImporto = aNTVC.IMPRETT_IMP;
                        }
                        else
                        {
                            aImporto = aNTVC.IMPEURO_IMP;
                        }

                        // Only rows whose currency matches the mission's advance currency reduce
                        // the remaining advance. Approved rows in any other currency still add to
                        // the approved total.
                        if (aIDVALUANMissione != null && aNTVC.IDVALU_UID.ToUpper() == aIDVALUANMissione.ToUpper())
                        {
                            aImportoRientroAnticipoMissione -= aImporto;
                        }

                        aImportoApprovato += aImporto;
                    }
                    else
                    {
                        // Rows that are neither approved nor rejected still reduce the remaining
                        // advance by their full euro amount, when their currency matches. They are
                        // not added to the approved total.
                        if (aNTVC.GetNativeStatusCode() != "RIFIU")
                        {
                            if (aIDVALUANMissione != null && aNTVC.IDVALU_UID.ToUpper() == aIDVALUANMissione.ToUpper())
                            {
                                aImportoRientroAnticipoMissione -= aNTVC.IMPEURO_IMP;
                            }
                        }
                    }
                }

                // Example: an advance of 500 with 300 in matching approved rows leaves 200 to
                // return. If matching rows total 700, the remainder is -200 and is stored as 0.
                aNTSP.IMPRESAN_IMP = aImportoRientroAnticipoMissione < 0 ? 0 : aImportoRientroAnticipoMissione;
                // Refund equals approved minus the part of the advance already used. Example:
                // approved 300 with 200 left gives 300 - (500 - 200) = 0. Approved 700 with 0 left
                // gives 700 - 500 = 200. With nothing approved it is 0.
                aNTSP.IMPRIMB_IMP = aImportoApprovato>0 ?  aImportoApprovato - ( aAnticipoMissione - (aImportoRientroAnticipoMissione < 0 ? 0 : aImportoRientroAnticipoMissione)) : 0;
                aNTSP.IMPTOTAL_IMP = aImportoEuro;
                aNTSP.IMPAPPR_IMP = aImportoApprovato;

                // A result other than Success is treated as failure of the update.
                if (aNTSP.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Returns every TPSP as an id/label pair, sorted by name. The default value is always
        /// null, and on failure both outputs are null.
        /// </summary>
        public bool UIGetListaTipiSpesa(
                object theCustomData, 
                SortedList theParentKeys,
                out List<KeyValuePair<object, string>> theListaTipiSpesa, 
                out object theDefaultValue, 
                out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipiSpesa = new List<KeyValuePair<object, string>>();

                TPSP aTPSP = new TPSP();
                DataTable aTPSPDataTable = new DataTable();
                // A ParentReference with null parent and column reads TPSP rows without a parent
                // filter. No transaction is passed to this read.
                if (!aTPSP.Read(new BoundEntity.ParentReference(null,null), aTPSPDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                // DataTable.Select with an empty filter keeps all rows and only applies the
                // ascending sort on NOME_____TXG.
                foreach (DataRow aTPSPDataRow in aTPSPDataTable.Select("", "NOME_____TXG ASC"))
                {
                    aTPSP = new TPSP();
                    aTPSP.LoadFromDataRow(aTPSPDataRow);

                    string aDescrizioneTipoSpesa = null;
                    // The label is "Name (Code)" when a code exists, and only the name otherwise.
                    if (aTPSP.CODICE_TXC != null)
                    {
                        aDescrizioneTipoSpesa = aTPSP.NOME_TXG + " (" + aTPSP.CODICE_TXC + ")";
                    }
                    else
                    {
                        aDescrizioneTipoSpesa = aTPSP.NOME_TXG;
                    }
                        
                    theListaTipiSpesa.Add(new KeyValuePair<object, string>(aTPSP.ID_RGD, aDescrizioneTipoSpesa));
                }
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theListaTipiSpesa = null;
                theDefaultValue = null;
                return false;
            }
        }


        /// <summary>
        /// Lists the active VALU rows returned by GETLISTAVALUTEBYUSD. It proposes the euro entry
        /// as the default only for a mission whose NAZI code is "IT", and it appends the row's
        /// current currency if that currency is not among the active ones.
        /// </summary>
        public bool UIGetListaValute(
                object theCustomData, 
                SortedList theParentKeys,
                out List<KeyValuePair<object, string>> theListaValute,
                out object theDefaultValue, 
                out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaValute = new List<KeyValuePair<object, string>>();

                // Solo valute abilitate per la missione (se esiste)
                NTSP aNTSP = new NTSP();
                aNTSP.ID_RGD = IDNTSP_UID;
                // These reads use no transaction, unlike the save hooks. The NTSP must already
                // exist, or the method fails.
                if (!aNTSP.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                MISS aMISS = null;
                DDB.Classes.NAZI aNAZIONE = null;
                // MISS and NAZI are read only when the parent has a mission. Without one, both
                // stay null and no default is proposed.
                if (aNTSP.IDMISS_UID != null)
                {
                    aMISS = new MISS();
                    aMISS.ID_RGD = aNTSP.IDMISS_UID;
                    if (!aMISS.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                    aNAZIONE = new DDB.Classes.NAZI();
                    aNAZIONE.ID_RGD = aMISS.IDNAZION_UID;
                    if (!aNAZIONE.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                }

                DataTable aValuteByVS_UDC = new DataTable();
                if (!SqlServerDriver.ReadCustomTable(new Queries.GETLISTAVALUTEBYUSD(), out aValuteByVS_UDC, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                bool aEsisteInLista = false;
                foreach (DataRow aValutaDataRow in aValuteByVS_UDC.Rows)
                {
                    CNT.Classes.VALU aVALU = new CNT.Classes.VALU();
                    aVALU.LoadFromDataRow(aValutaDataRow);

                    string aDescrizioneValuta = null;
                    if (aVALU.CODICE_TXC != null)
                    {
                        aDescrizioneValuta = aVALU.NOME_TXG + " (" + aVALU.CODICE_TXC + ")";
                    }
                    else
                    {
                        aDescrizioneValuta = aVALU.NOME_TXG;
                    }

                    // Inactive currencies are skipped for the list, but they still take part in
                    // the euro-default check below.
                    if (aVALU.ATTIVA_SNG)
                    {
                        theListaValute.Add(new KeyValuePair<object, string>(aVALU.ID_RGD, aDescrizioneValuta));

                        // The match with the row's current currency is case-insensitive. It
                        // decides whether the fallback entry is appended after the loop.
                        if (IDVALU_UID != null && IDVALU_UID.ToLower() == aVALU.ID_RGD.ToLower())
                        {
                            aEsisteInLista = true;
                        }
                    }

                    // && binds tighter than ||, so this reads as (code not null and code "EUR") or
                    // name "Euro". Either test alone selects the row.
                    if (aVALU.CODICE_TXC != null && aVALU.CODICE_TXC == "EUR" || aVALU.NOME_TXG == "Euro")
                    {
                        if (aMISS != null)
                        {
                            // aNAZIONE is non-null whenever aMISS is, because both were read in
                            // the same branch. If several rows match, the last one wins.
                            if (aNAZIONE.CODICE_TXC == "IT")
                            {
                                theDefaultValue = aVALU.ID_RGD;
                            }
                        }
                    }
                }

                // Keeps an inactive currency that the row already uses selectable, so the saved
                // value still has a label. It is appended at the end of the list.
                if (IDVALU_UID != null && !aEsisteInLista)
                {
                    // Aggiunge valuta eventualmente in uso, ma di cui non è più attiva la modalità di acquisizione
                    CNT.Classes.VALU aVALU = new CNT.Classes.VALU();
                    aVALU.ID_RGD = IDVALU_UID;
                    if (!aVALU.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    string aDescrizioneValuta = null;
                    if (aVALU.CODICE_TXC != null)
                    {
                        // This fallback label puts the code first, "(Code) Name". That is the
                        // reverse of the labels built in the loop.
                        aDescrizioneValuta = "(" + aVALU.CODICE_TXC + ") " + aVALU.NOME_TXG;
                    }
                    else
                    {
                        aDescrizioneValuta = aVALU.NOME_TXG;
                    }

                    theListaValute.Add(new KeyValuePair<object, string>(aVALU.ID_RGD, aDescrizioneValuta));
                }

                return true;
            }
            catch (Exception theException)
            {
                // On failure both outputs are set to null, so callers must check the return value
                // before using the list.
                theErrorMessage = new ErrorMessage(theException);
                theListaValute = null;
                theDefaultValue = null;
                return false;
            }

        }
    }
}
