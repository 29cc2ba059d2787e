/*
 * Holds a stored record that links two FPRG rows, one labelled in its bindings as an invoice line
 * and one as a credit-note line, with taxable, VAT and non-taxable amounts. The four save hooks do
 * no work and report success. Each UI lookup reads an FPRG line by id, then reads its FPAS header
 * through the line's FPASID_UID. It copies the line totals as the original amounts and asks the
 * line for the amounts already reversed against it. Any failed step becomes an exception caught in
 * the same method, which zeroes every output and returns false.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.ServiceModel;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Rows map to table MDL_CNT_FPST, and each public field below is bound to a column there by
    /// its FieldBinding attribute.
    /// </summary>
    [TableBinding("MDL_CNT_FPST", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-FPST")]
    public class FPST : BoundEntity
    {
        //-------------------------------------------------------------------------------------
        // Attributi
        //-------------------------------------------------------------------------------------
        [FieldBinding("IDFPRG___UID", null, false, true, "Id Riga Fattura Ciclo Passivo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(FPRG))]
        [PartNumber("GN2376ND")]
        public string IDFPRG_UID;
        /// <summary>
        /// Second reference to an FPRG row, bound as a parent just like IDFPRG_UID; its column
        /// description labels it as the credit-note line.
        /// </summary>
        [FieldBinding("IDFPRGRF_UID", null, false, true, "Id Riga Nota di Credito Ciclo Passivo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(FPRG))]
        [PartNumber("GN3376ND")]
        public string IDFPRGRF_UID;
        /// <summary>
        /// The numeric rule allows values from -999,999,999,999 to 999,999,999,999 with up to 2
        /// decimals; the initializer starts new records at zero.
        /// </summary>
        [FieldBinding("IMPONIB__IMP", null, true, true, "Importo Imponibile")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2)]
        [PartNumber("FN9376ND")]
        public decimal IMPONIB_IMP = 0.000000M;
        /// <summary>
        /// Same range as the other amounts but with up to 5 decimals instead of 2, so a VAT value
        /// such as 22.12345 fits the rule while the taxable amount allows at most two places.
        /// </summary>
        [FieldBinding("IVA______IMP", null, true, true, "Importo IVA")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 5)]
        [PartNumber("GN0376ND")]
        public decimal IVA_IMP = 0.000000M;
        /// <summary>
        /// Same range and 2-decimal rule as IMPONIB_IMP, with a zero default.
        /// </summary>
        [FieldBinding("NONIMPON_IMP", null, true, true, "Importo Non Imponibile")]
        [FieldRuleNumeric(-999999999999L, 999999999999L, 2)]
        [PartNumber("GN1376ND")]
        public decimal NONIMPON_IMP = 0.000000M;

        //*************************************************************************************
        // Events
        //*************************************************************************************
        //======================================================================================
        protected override bool OnBeforeCreate (SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // No validation runs before insert: the try body only clears the error and returns
            // true, so creation always proceeds.
            try
            {
                theErrorMessage = null;

                return
                    true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);

                return
                    false;
            }
        }
        //======================================================================================
        protected override bool OnBeforeUpdate (SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // The update pre-hook likewise adds no checks and returns success with a null error.
            try
            {
                theErrorMessage = null;

                return
                    true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);

                return
                    false;
            }
        }

        //======================================================================================
        protected override bool OnAfterCreate (SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            // Nothing runs after insert, and theNeedReload is left as the caller passed it, so
            // this hook never asks for a reload.
            try
            {
                theErrorMessage = null;

                return
                    true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);

                return
                    false;
            }
        }

        //======================================================================================
        protected override bool OnAfterUpdate (SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            // The post-update hook mirrors the post-create one: no work, reload flag untouched,
            // success returned.
            try
            {
                theErrorMessage = null;

                return
                    true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);

                return
                    false;
            }
        }

        //*************************************************************************************
        // UI
        //*************************************************************************************
        //======================================================================================
        public bool UIGetImportiRigaFatturaPassiva (string theIdRiga, out decimal theImportoNonImponibileOriginario, out decimal theImportoImponibileOriginario, out decimal theImportoIvaOriginario, out decimal theImportoNonImponibileTotaleStornato, out decimal theImportoImponibileTotaleStornato, out decimal theImportoIvaTotaleStornato, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Out parameters must be set before any return; zeroing them first also means a
                // null id returns true with all six amounts at zero.
                theImportoNonImponibileOriginario = 0.000000M;
                theImportoImponibileOriginario = 0.000000M;
                theImportoIvaOriginario = 0.000000M;
                theImportoNonImponibileTotaleStornato = 0.000000M;
                theImportoImponibileTotaleStornato = 0.000000M;
                theImportoIvaTotaleStornato = 0.000000M;

                // Only null skips the lookup; an empty string still goes on to the Read call and
                // succeeds or fails there.
                if (theIdRiga != null)
                {
                    //Legge riga fattura
                    FPRG theRigaFattura = new FPRG();
                    theRigaFattura.ID_RGD = theIdRiga;

                    if (!theRigaFattura.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //Legge fattura
                    FPAS theFattura = new FPAS();
                    // The header is located through the line's FPASID_UID; if its Read fails, the
                    // error is wrapped in an exception and handled by the catch below.
                    theFattura.ID_RGD = theRigaFattura.FPASID_UID;

                    if (!theFattura.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //Imposta i valori originali
                    theImportoNonImponibileOriginario = theRigaFattura.NONIMTOT_IMP;
                    // The originals come from the line totals NONIMTOT, IMPONTOT and IVATOTAL. The
                    // reversed totals that follow are filled by GetImportiStornoRigaFattura,
                    // called with null as its first argument. A false result is rethrown with that
                    // call's error.
                    theImportoImponibileOriginario = theRigaFattura.IMPONTOT_IMP;
                    theImportoIvaOriginario = theRigaFattura.IVATOTAL_IMP;

                    //Se la riga è stornabile (quindi una fatturas) cerca eventuali stroni collegati a tale riga
                    if (!theRigaFattura.GetImportiStornoRigaFattura(null, out theImportoNonImponibileTotaleStornato, out theImportoImponibileTotaleStornato, out theImportoIvaTotaleStornato, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                
                // Success: the six outputs hold the line's originals and reversed totals, or all
                // zeros when no id was given.
                return
                    true;
            }
            catch (Exception ex)
            {
                // The outputs are cleared again because a failure after the copy from the line, or
                // inside the reversal call, could leave partly filled amounts; on false the caller
                // sees only zeros and the error.
                theErrorMessage = new ErrorMessage(ex);

                theImportoNonImponibileOriginario = 0.000000M;
                theImportoImponibileOriginario = 0.000000M;
                theImportoIvaOriginario = 0.000000M;
                theImportoNonImponibileTotaleStornato = 0.000000M;
                theImportoImponibileTotaleStornato = 0.000000M;
                theImportoIvaTotaleStornato = 0.000000M;

                return
                    false;
            }
        }
        //======================================================================================
        public bool UIGetImportiRigaNotaCreditoPassiva (string theIdRiga, out decimal theImportoNonImponibileOriginario, out decimal theImportoImponibileOriginario, out decimal theImportoIvaOriginario, out decimal theImportoNonImponibileTotaleStornato, out decimal theImportoImponibileTotaleStornato, out decimal theImportoIvaTotaleStornato, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Follows the invoice variant step by step; the only difference is that the
                // reversed totals come from GetImportiStornoRigaNotaCredito.
                theErrorMessage = null;

                theImportoNonImponibileOriginario = 0.000000M;
                theImportoImponibileOriginario = 0.000000M;
                theImportoIvaOriginario = 0.000000M;
                theImportoNonImponibileTotaleStornato = 0.000000M;
                theImportoImponibileTotaleStornato = 0.000000M;
                theImportoIvaTotaleStornato = 0.000000M;

                // A null id again short-circuits to success with all six outputs at zero.
                if (theIdRiga != null)
                {
                    //Legge riga
                    FPRG theRigaFattura = new FPRG();
                    theRigaFattura.ID_RGD = theIdRiga;

                    if (!theRigaFattura.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //Legge fattura
                    FPAS theFattura = new FPAS();
                    // The header Read works as in the invoice variant: the id comes from the
                    // line's FPASID_UID, and a failed read throws into the local catch.
                    theFattura.ID_RGD = theRigaFattura.FPASID_UID;

                    if (!theFattura.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //Imposta i valori originali
                    theImportoNonImponibileOriginario = theRigaFattura.NONIMTOT_IMP;
                    // Originals are taken from the same FPRG totals; the next call fills the three
                    // reversed totals through the credit-note method, again passing null as its
                    // first argument.
                    theImportoImponibileOriginario = theRigaFattura.IMPONTOT_IMP;
                    theImportoIvaOriginario = theRigaFattura.IVATOTAL_IMP;

                    //Se la riga è stornabile (quindi una fatturas) cerca eventuali stroni collegati a tale riga
                    if (!theRigaFattura.GetImportiStornoRigaNotaCredito(null, out theImportoNonImponibileTotaleStornato, out theImportoImponibileTotaleStornato, out theImportoIvaTotaleStornato, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }

                return
                    true;
            }
            catch (Exception ex)
            {
                // The same reset as the invoice variant: the error is built from the exception and
                // every amount is zeroed, so partial values never escape with a false result.
                theErrorMessage = new ErrorMessage(ex);

                theImportoNonImponibileOriginario = 0.000000M;
                theImportoImponibileOriginario = 0.000000M;
                theImportoIvaOriginario = 0.000000M;
                theImportoNonImponibileTotaleStornato = 0.000000M;
                theImportoImponibileTotaleStornato = 0.000000M;
                theImportoIvaTotaleStornato = 0.000000M;

                return
                    false;
            }
        }
        //======================================================================================
    }
}
