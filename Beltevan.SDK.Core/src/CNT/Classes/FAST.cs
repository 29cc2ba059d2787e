/*
 * Keeps the three amounts of a record (labelled non-taxable, taxable and VAT in their bindings)
 * within the totals of the FARG row that owns it. Before a create or update, each amount is
 * compared with the matching total on the owning FARG. After the write, the FARG's FATT is read,
 * and its TIPODOCM_TXC code picks which of two FARG methods returns three summed amounts; each sum
 * must not exceed the same FARG total. Two UI helpers load a FARG by id and return its three
 * totals together with those sums. Every hook and helper reports failure as a false return plus an
 * ErrorMessage and never lets an exception escape.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Every hook casts OwnerEntity to FARG, so a record saved under any other owner, or under
    /// none, raises an exception inside the hook; the hook catches it and returns false with that
    /// exception as the message.
    /// </summary>
    [TableBinding("MDL_CNT_FAST", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-FAST")]
    public class FAST : Beltevan.SDK.Core.Platform.Data.BoundEntity
    {
        /// <summary>
        /// Both id fields carry ParentBinding to FARG, but the hooks below validate only against
        /// OwnerEntity and never read the rows these ids name.
        /// </summary>
        [FieldBinding("IDFARG___UID", null, false, true, "Id Riga Fattura Ciclo Attivo")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("UN0376GD")]
        [ParentBinding(typeof(FARG))]
        public string IDFARG_UID;

        [FieldBinding("IDFARGRF_UID", null, false, true, "Id Riga Nota di Credito Ciclo Attivo")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("TN9376GD")]
        [ParentBinding(typeof(FARG))]
        public string IDFARGRF_UID;

        /// <summary>
        /// The three amounts start at zero, and the hooks check them only from above. A value equal
        /// to the parent total passes, and a negative value is never compared with anything here.
        /// </summary>
        [FieldBinding("IVA______IMP", null, true, true, "Importo IVA")]
        [FieldRuleNumeric("IMP", 0d)]
        [PartNumber("UN2376GD")]
        public decimal IVA_IMP = 0.000000m;

        [FieldBinding("IMPONIB__IMP", null, true, true, "Importo Imponibile")]
        [FieldRuleNumeric("IMP", 0d)]
        [PartNumber("UN1376GD")]
        public decimal IMPONIB_IMP = 0.000000m;

        [FieldBinding("NONIMPON_IMP", null, true, true, "Importo Non Imponibile")]
        [FieldRuleNumeric("IMP", 0d)]
        [PartNumber("UN3376GD")]
        public decimal NONIMPON_IMP = 0.000000m;

        /// <summary>
        /// The checks run in a fixed order: non-taxable, then taxable, then VAT. The first amount
        /// that is strictly greater than its FARG total ends the method, and its message names only
        /// that amount. Example: with NONIMTOT_IMP at 100.00, a NONIMPON_IMP of 100.00 passes and
        /// 100.01 is rejected.
        /// </summary>
        protected override Boolean OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // If OwnerEntity is null, this cast yields null and the first comparison throws.
                // The catch below turns that into a false return with an exception-based
                // ErrorMessage.
                FARG lFARG = (FARG)this.OwnerEntity;


                if (this.NONIMPON_IMP > lFARG.NONIMTOT_IMP)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! L'Importo Non Imponibile immesso è più alto dell'Importo Non Imponibile della Riga selezionata. " +
                       "Prima di poter proseguire modificare correttamente i valori.");
                    return false;
                }

                if (this.IMPONIB_IMP > lFARG.IMPONTOT_IMP)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! L'Importo Imponibile immesso è più alto dell'Importo Imponibile della Riga selezionata. " +
                       "Prima di poter proseguire modificare correttamente i valori.");
                    return false;
                }

                if (this.IVA_IMP > lFARG.IVATOTAL_IMP)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! L'Importo IVA immesso è più alto dell'Importo IVA della Riga selezionata. " +
                       "Prima di poter proseguire modificare correttamente i valori.");
                    return false;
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
        /// These are the same three comparisons, in the same order, as in OnBeforeCreate, so an
        /// edit cannot push an amount past the parent totals either. Any change to one method
        /// should be made in the other as well.
        /// </summary>
        protected override Boolean OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                FARG lFARG = (FARG)this.OwnerEntity;

                if (this.NONIMPON_IMP > lFARG.NONIMTOT_IMP)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! L'Importo Non Imponibile immesso è più alto dell'Importo Non Imponibile della Riga selezionata. " +
                       "Prima di poter proseguire modificare correttamente i valori.");
                    return false;
                }

                if (this.IMPONIB_IMP > lFARG.IMPONTOT_IMP)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! L'Importo Imponibile immesso è più alto dell'Importo Imponibile della Riga selezionata. " +
                       "Prima di poter proseguire modificare correttamente i valori.");
                    return false;
                }

                if (this.IVA_IMP > lFARG.IVATOTAL_IMP)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! L'Importo IVA immesso è più alto dell'Importo IVA della Riga selezionata. " +
                       "Prima di poter proseguire modificare correttamente i valori.");
                    return false;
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
        /// This runs after the row is written. Unlike the pre-save checks, it bounds the sums
        /// returned by a FARG method rather than this record's own fields. theNeedReload is left as
        /// the caller passed it.
        /// </summary>
        protected override Boolean OnAfterCreate(SqlTransaction theSqlTransaction, ref Boolean theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                FARG lFARG = (FARG)this.OwnerEntity;

                FATT lFATT = new FATT();
                lFATT.ID_RGD = lFARG.FATTIVID_UID;
                // A failed FATT read becomes an exception here, so the shared catch produces the
                // false return. The ErrorMessage is then rebuilt from the exception rather than
                // the one Read returned.
                if (!lFATT.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // All three sums start at zero. If TIPODOCM_TXC matches neither pair of codes
                // below, no FARG method runs, the sums stay zero and every check passes.
                Decimal lImportoNonImponibileTotaleStornato = 0m;
                Decimal lImportoImponibileTotaleStornato_ = 0m;
                Decimal lImportoIvaTotaleStornato = 0m;

                // The document code of the parent FATT decides which FARG method fills the sums.
                // The open theSqlTransaction is handed to that method, and the failure of either
                // method is turned into an exception like the read above.
                if (lFATT.TIPODOCM_TXC == "TD01" || lFATT.TIPODOCM_TXC == "TD07")
                {
                    if (!lFARG.GetImportiStornoRigaFattura(theSqlTransaction, out lImportoNonImponibileTotaleStornato, out lImportoImponibileTotaleStornato_,
                        out lImportoIvaTotaleStornato, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                else if (lFATT.TIPODOCM_TXC == "TD04" || lFATT.TIPODOCM_TXC == "TD08")
                {
                    if (!lFARG.GetImportiStornoRigaNotaCredito(theSqlTransaction, out lImportoNonImponibileTotaleStornato, out lImportoImponibileTotaleStornato_,
                        out lImportoIvaTotaleStornato, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                // Each sum is compared strictly with the owning FARG's matching total, again in
                // the order non-taxable, taxable, VAT. Example: with a non-taxable total of 100
                // and a returned non-taxable sum of 110, the method stops here and returns false.
                if (lImportoNonImponibileTotaleStornato > lFARG.NONIMTOT_IMP)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! La somma degli importi 'Non Imponibile' stornati è più alta dell'Importo Non Imponibile della Riga stornante. " +
                       "Prima di poter proseguire modificare correttamente i valori.");
                    return false;
                }

                if (lImportoImponibileTotaleStornato_ > lFARG.IMPONTOT_IMP)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! La somma degli importi 'Imponibile' stornati è più alta dell'Importo Imponibile della Riga stornante. " +
                       "Prima di poter proseguire modificare correttamente i valori.");
                    return false;
                }

                if (lImportoIvaTotaleStornato > lFARG.IVATOTAL_IMP)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! La somma degli importi 'IVA' stornati è più alta dell'Importo IVA della Riga stornante. " +
                       "Prima di poter proseguire modificare correttamente i valori.");
                    return false;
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
        /// This follows the same steps and codes as OnAfterCreate, so after an edit the returned
        /// sums are held to the parent totals just as after a create.
        /// </summary>
        protected override Boolean OnAfterUpdate(SqlTransaction theSqlTransaction, ref Boolean theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                FARG lFARG = (FARG)this.OwnerEntity;

                FATT lFATT = new FATT();
                lFATT.ID_RGD = lFARG.FATTIVID_UID;
                if (!lFATT.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                Decimal lImportoNonImponibileTotaleStornato = 0m;
                Decimal lImportoImponibileTotaleStornato_ = 0m;
                Decimal lImportoIvaTotaleStornato = 0m;

                if (lFATT.TIPODOCM_TXC == "TD01" || lFATT.TIPODOCM_TXC == "TD07")
                {
                    if (!lFARG.GetImportiStornoRigaFattura(theSqlTransaction, out lImportoNonImponibileTotaleStornato, out lImportoImponibileTotaleStornato_,
                        out lImportoIvaTotaleStornato, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                else if (lFATT.TIPODOCM_TXC == "TD04" || lFATT.TIPODOCM_TXC == "TD08")
                {
                    if (!lFARG.GetImportiStornoRigaNotaCredito(theSqlTransaction, out lImportoNonImponibileTotaleStornato, out lImportoImponibileTotaleStornato_,
                        out lImportoIvaTotaleStornato, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                if (lImportoNonImponibileTotaleStornato > lFARG.NONIMTOT_IMP)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! La somma degli importi 'Non Imponibile' stornati è più alta dell'Importo Non Imponibile della Riga stornante. " +
                       "Prima di poter proseguire modificare correttamente i valori.");
                    return false;
                }

                if (lImportoImponibileTotaleStornato_ > lFARG.IMPONTOT_IMP)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! La somma degli importi 'Imponibile' stornati è più alta dell'Importo Imponibile della Riga stornante. " +
                       "Prima di poter proseguire modificare correttamente i valori.");
                    return false;
                }

                if (lImportoIvaTotaleStornato > lFARG.IVATOTAL_IMP)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! La somma degli importi 'IVA' stornati è più alta dell'Importo IVA della Riga stornante. " +
                       "Prima di poter proseguire modificare correttamente i valori.");
                    return false;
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
        /// When theIdRiga is null, this returns true with all six amounts at zero and a null error.
        /// Otherwise it reads the FARG by id, then its FATT, and returns the FARG's three totals
        /// plus the sums from GetImportiStornoRigaFattura, whatever TIPODOCM_TXC holds.
        /// </summary>
        public Boolean UIGetImportiRigaFatturaAttiva(String theIdRiga, out Decimal theImportoNonImponibileOriginario, out Decimal theImportoImponibileOriginario, out Decimal theImportoIvaOriginario,
            out Decimal theImportoNonImponibileTotaleStornato, out Decimal theImportoImponibileTotaleStornato, out Decimal theImportoIvaTotaleStornato, out ErrorMessage theErrorMessage)
        {
            try
            {
                // All outputs are assigned before any other work. C# requires every out parameter
                // to be set before a return, and the null-id path returns these zeros unchanged.
                theErrorMessage = null;
                theImportoNonImponibileOriginario = 0m;
                theImportoImponibileOriginario = 0m;
                theImportoIvaOriginario = 0m;
                theImportoNonImponibileTotaleStornato = 0m;
                theImportoImponibileTotaleStornato = 0m;
                theImportoIvaTotaleStornato = 0m;

                if (theIdRiga != null)
                {
                    FARG lFARG = new FARG();
                    lFARG.ID_RGD = theIdRiga;
                    if (!lFARG.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);


                    FATT lFATT = new FATT();
                    lFATT.ID_RGD = lFARG.FATTIVID_UID;
                    if (!lFATT.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);


                    theImportoNonImponibileOriginario = lFARG.NONIMTOT_IMP;
                    theImportoImponibileOriginario = lFARG.IMPONTOT_IMP;
                    theImportoIvaOriginario = lFARG.IVATOTAL_IMP;

                    // A null transaction is passed, so this sum is taken outside any caller's
                    // transaction, unlike in the after-save hooks.
                    if (!lFARG.GetImportiStornoRigaFattura(null, out theImportoNonImponibileTotaleStornato, out theImportoImponibileTotaleStornato,
                        out theImportoIvaTotaleStornato, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            }
            catch (Exception e0)
            {
                // All six outputs are reset here. A failure after the totals were copied, for
                // example in the sum call, therefore never leaves the caller holding a mix of real
                // and zero values.
                theErrorMessage = new ErrorMessage(e0);
                theImportoNonImponibileOriginario = 0m;
                theImportoImponibileOriginario = 0m;
                theImportoIvaOriginario = 0m;
                theImportoNonImponibileTotaleStornato = 0m;
                theImportoImponibileTotaleStornato = 0m;
                theImportoIvaTotaleStornato = 0m;

                return false;
            }
        }

        /// <summary>
        /// This mirrors UIGetImportiRigaFatturaAttiva step for step. The only difference is that
        /// the sums come from GetImportiStornoRigaNotaCredito, again regardless of the FATT
        /// document code.
        /// </summary>
        public Boolean UIGetImportiRigaNotaCreditoAttiva(String theIdRiga, out Decimal theImportoNonImponibileOriginario, out Decimal theImportoImponibileOriginario, out Decimal theImportoIvaOriginario,
            out Decimal theImportoNonImponibileTotaleStornato, out Decimal theImportoImponibileTotaleStornato, out Decimal theImportoIvaTotaleStornato, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theImportoNonImponibileOriginario = 0m;
                theImportoImponibileOriginario = 0m;
                theImportoIvaOriginario = 0m;
                theImportoNonImponibileTotaleStornato = 0m;
                theImportoImponibileTotaleStornato = 0m;
                theImportoIvaTotaleStornato = 0m;

                if (theIdRiga != null)
                {
                    FARG lFARG = new FARG();
                    lFARG.ID_RGD = theIdRiga;
                    if (!lFARG.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);


                    FATT lFATT = new FATT();
                    lFATT.ID_RGD = lFARG.FATTIVID_UID;
                    if (!lFATT.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);


                    theImportoNonImponibileOriginario = lFARG.NONIMTOT_IMP;
                    theImportoImponibileOriginario = lFARG.IMPONTOT_IMP;
                    theImportoIvaOriginario = lFARG.IVATOTAL_IMP;

                    // As in the other helper, no transaction is passed. The three sums are written
                    // straight into the caller's out parameters, and the catch below zeroes them
                    // if this call fails.
                    if (!lFARG.GetImportiStornoRigaNotaCredito(null, out theImportoNonImponibileTotaleStornato, out theImportoImponibileTotaleStornato,
                        out theImportoIvaTotaleStornato, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            }
            catch (Exception e0)
            {
                // The same all-zero reset as the other helper, so both UI methods give callers one
                // consistent result on failure: false, an ErrorMessage built from the exception,
                // and six zero amounts.
                theErrorMessage = new ErrorMessage(e0);
                theImportoNonImponibileOriginario = 0m;
                theImportoImponibileOriginario = 0m;
                theImportoIvaOriginario = 0m;
                theImportoNonImponibileTotaleStornato = 0m;
                theImportoImponibileTotaleStornato = 0m;
                theImportoIvaTotaleStornato = 0m;

                return false;
            }
        }
    }
}
