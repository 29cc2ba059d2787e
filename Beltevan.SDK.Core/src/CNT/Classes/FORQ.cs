/*
 * Maps table MDL_CNT_FORQ to an entity holding one supplier's answer to one QCQS question. The
 * answer can be a text value, a decimal value, or a "not applicable" flag. Validate loads the
 * linked QCQS to learn the question's type (TIPO_ING) and whether "not applicable" is allowed
 * (NAADMIT_SNG). It then rejects answers that mix the two value kinds or that do not match the
 * question type, before deferring to BoundEntity's own validation. Exceptions are converted into
 * an ErrorMessage with a false return.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

// ReSharper disable InconsistentNaming
// ReSharper disable UDN4001
namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [TableBinding(@"MDL_CNT_FORQ", false, true, false), ModelNumber(@"MSTMDL-PRJ-ERP-CNT-FORQ")]
    public class FORQ : BoundEntity
    {
        [ParentBinding(typeof(FORN)), PartNumber(@"MN7396BD"), FieldBinding(@"IDFORN___UID", null, false, false, @"Id Fornitore"), FieldRuleString(@"UID", true)]
        public string IDFORN_UID;

        [ParentBinding(typeof(QCQS)), PartNumber(@"MN8396BD"), FieldBinding(@"IDQCQS___UID", null, false, true, @"Id Quesito del Capitolo Questionario Albo Fornitori"), FieldRuleString(@"UID", true)]
        public string IDQCQS_UID;

        [PartNumber(@"MN9396BD"), FieldBinding(@"VALTESTO_TXX", null, true, true, @"Valore in formato Testo"), FieldRuleString(@"TXX", false)]
        public string VALTESTO_TXX;

        /// <summary>
        /// Zero means "no numeric answer" throughout Validate, so a genuine numeric answer of 0
        /// cannot be told apart from an empty one.
        /// </summary>
        [PartNumber(@"NN0396BD"), FieldBinding(@"VALDECIM_NMC", null, true, true, @"Valore i formato Decimale"), FieldRuleNumeric(-999999999999, 999999999999, 2, 0d)]
        public decimal VALDECIM_NMC = 0.000000M;

        [PartNumber(@"NN1396BD"), FieldBinding(@"NONAPPL__SNG", null, true, true, @"Valore Non Applicabile"), FieldRuleBoolean(@"SNG", false)]
        public bool NONAPPL_SNG;

        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // This uses the Read overload without the transaction argument, unlike FODO, which
                // reads inside the caller's transaction.
                var lQCQS = new QCQS {ID_RGD = IDQCQS_UID};
                if(!lQCQS.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // Any non-null text counts as a text answer, even an empty string, so "" together
                // with a nonzero decimal is rejected here.
                if(VALTESTO_TXX != null && VALDECIM_NMC != decimal.Zero)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non è possibile selezionare entrambi i valori di Tipo Testo e Tipo Numerico.");
                    return false;
                }
                // Type 1 is handled as a text question and types 2 to 4 as numeric ones. Any other
                // TIPO_ING value skips these type checks and goes straight to base validation.
                switch (lQCQS.TIPO_ING)
                {
                    case 1:
                    if(VALDECIM_NMC != decimal.Zero)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Il Quesito è di Tipo Testo ma il valore inserito è di Tipo Numerico.");
                        return false;
                    }
                    // The conflict with the "not applicable" flag is checked only when the
                    // question admits it. When NAADMIT_SNG is false, a text answer with
                    // NONAPPL_SNG set passes this check.
                    if(lQCQS.NAADMIT_SNG && VALTESTO_TXX != null && NONAPPL_SNG)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! La Risposta al Quesito non può essere testuale e nello stesso tempo Non Applicabile.");
                        return false;
                    }
                    break;
                    // Example: for a question of type 3, VALTESTO_TXX set to "x" fails here, while
                    // VALDECIM_NMC set to 12.5 with null text moves on to the flag check.
                    case 2:
                    case 3:
                    case 4:
                    if (VALTESTO_TXX != null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Il Quesito è di Tipo Numerico ma il valore inserito è di Tipo Testo.");
                        return false;
                    }
                    if (lQCQS.NAADMIT_SNG && VALDECIM_NMC != decimal.Zero && NONAPPL_SNG)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! La Risposta al Quesito non può essere valorizzata e nello stesso tempo Non Applicabile.");
                        return false;
                    }
                    break;
                }
                // This is reached only when no answer-shape rule fails, so base field rules run
                // last.
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
// ReSharper restore InconsistentNaming
// ReSharper restore UDN4001
