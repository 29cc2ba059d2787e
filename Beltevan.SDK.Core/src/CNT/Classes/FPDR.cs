/*
 * Keeps one VAT summary row of an FPAS record and keeps the parent's totals in step with it.
 * Validate first checks that a set NATURA_TXC is among the natures defined by the standard for the
 * invoice date, then runs base validation. OnBeforeCreate and OnBeforeUpdate reject inconsistent
 * combinations of nature, VAT rate, chargeability and legal reference with Italian messages. After
 * each create, update or delete, CalcolaTotaliFattura reloads the parent FPAS and calls its
 * AggiornaImportiDerivati.
 */
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Taldaro.SDK.Core.Fattura_PA;
using DatiRiepilogo = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRiepilogo;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Classe FPDR - Dettaglio Riepilogo Aliquota IVA Fattura Passiva
    /// </summary>
    [TableBinding("MDL_CNT_FPDR", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-FPDR")]
    public class FPDR : BoundEntity
    {
        /// <summary>
        /// Every hook below reaches the parent through this key: both the nature check and the
        /// totals recalculation read the FPAS by it.
        /// </summary>
        [FieldBinding("IDFPAS___UID", null, false, false, "Id Fattura Passiva")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(FPAS))]
        [PartNumber("DN2376HD")]
        public string IDFPAS_UID = null;
        [FieldBinding("IMPOSTA__IMP", null, true, true, "Importo dell'Imposta")]
        [FieldRuleNumeric("IMP", 0.000000)]
        [PartNumber("DN7376HD")]
        public decimal IMPOSTA_IMP = 0.000000M;
        /// <summary>
        /// Must be 0 whenever NATURA_TXC is set; both before-hooks reject any other value.
        /// </summary>
        [FieldBinding("IVA______ALI", null, true, false, "Aliquota IVA")]
        [FieldRuleNumeric("ALI", 0.000000)]
        [PartNumber("DN3376HD")]
        public decimal IVA_ALI = 0.000000M;
        [FieldBinding("ARROTOND_IMP", null, true, true, "Arrotondamento")]
        [FieldRuleNumeric("IMP", 0.000000)]
        [PartNumber("DN5376HD")]
        public decimal ARROTOND_IMP = 0.000000M;
        [FieldBinding("IMPONIB__IMP", null, true, true, "Importo Imponibile")]
        [FieldRuleNumeric("IMP", 0.000000)]
        [PartNumber("DN6376HD")]
        public decimal IMPONIB_IMP = 0.000000M;
        [FieldBinding("RIFNORMA_TXC", null, true, true, "Riferimento Normativo relativo alla Natura")]
        [FieldRuleString(0, 100)]
        [PartNumber("DN9376HD")]
        public string RIFNORMA_TXC = null;
        /// <summary>
        /// This field and NATURA_TXC exclude each other: OnBeforeUpdate refuses a row where both
        /// are set.
        /// </summary>
        [FieldBinding("ESIGIVA__TXC", null, true, true, "Esigibilità IVA")]
        [FieldRuleString(1, 1)]
        [PartNumber("DN8376HD")]
        public string ESIGIVA_TXC = null;
        [FieldBinding("NATURA___TXC", null, true, false, "Natura dell'operazione Non Imponibile")]
        [FieldRuleString(2, 4)]
        [PartNumber("DN4376HD")]
        public string NATURA_TXC = null;
        [FieldBinding("SPESEACC_IMP", null, true, true, "Spese Accessorie")]
        [FieldRuleNumeric("IMP", 0.000000)]
        [PartNumber("IN1396AD")]
        public decimal SPESEACC_IMP = 0.000000M;
        /// <summary>
        /// The nature check runs first. If it fails, base validation is never reached and the
        /// nature error is returned.
        /// </summary>
        public override bool Validate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!VerificaNatureImplementate(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// On create only the nature-versus-rate rule is checked. With a nature set, IVA_ALI 22 is
        /// refused and IVA_ALI 0 passes. The chargeability and legal-reference rules are checked
        /// only on update.
        /// </summary>
        protected override bool OnBeforeCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // An empty string counts as a set nature here, since only null is tested.
                if (NATURA_TXC != null && IVA_ALI != 0)
                {
                    string error_message = "Valorizzare in modo coerente il campo 'Natura' ed il campo 'Aliquota IVA'." + System.Environment.NewLine;
                    error_message += "Si ricorda che se il campo 'Natura' viene valorizzato il campo 'Aliquota IVA' non può contenere un valore diverso da zero (caso di non applicabilità dell’imposta).";
                    theErrorMessage = new ErrorMessage(error_message);
                    return false;
                }
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Checks three rules in this order and returns the first one broken: nature and
        /// chargeability are not both set, a nature requires a zero rate, and a nature requires a
        /// legal reference.
        /// </summary>
        protected override bool OnBeforeUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // A row with both fields null passes; this test does not require either one to be
                // set.
                if (ESIGIVA_TXC != null && NATURA_TXC != null)
                {
                    string error_message = "Valorizzare in modo coerente il campo 'Natura' ed il campo 'Esigibilità IVA'." + System.Environment.NewLine;
                    error_message += "Si ricorda che se il campo 'Natura' viene valorizzato il campo 'Esigibilità IVA' non può anch'esso essere valorizzato e viceversa (i due campi sono obbligatoriamente alternativi).";
                    theErrorMessage = new ErrorMessage(error_message);
                    return false;
                }
                if (NATURA_TXC != null && IVA_ALI != 0)
                {
                    string error_message = "Valorizzare in modo coerente il campo 'Natura' ed il campo 'Aliquota IVA'." + System.Environment.NewLine;
                    error_message += "Si ricorda che se il campo 'Natura' viene valorizzato il campo 'Aliquota IVA' non può contenere un valore diverso da zero (caso di non applicabilità dell’imposta).";
                    theErrorMessage = new ErrorMessage(error_message);
                    return false;
                }
                // Only a null reference is refused; an empty string passes.
                if (NATURA_TXC != null && RIFNORMA_TXC == null)
                {
                    string error_message = "Valorizzare in modo coerente il campo 'Natura' ed il campo 'Riferimento Normativo'." + System.Environment.NewLine;
                    error_message += "Si ricorda che se il campo 'Natura' viene valorizzato il campo 'Riferimento Normativo' deve indicare la ragione normativa che esclude tale operazione dall’applicazione dell’imposta (art. 21, comma 6 del DPR 633/1972).";
                    theErrorMessage = new ErrorMessage(error_message);
                    return false;
                }
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// The parent's totals are recomputed after the row is saved, using the same transaction.
        /// theNeedReload is left unchanged.
        /// </summary>
        protected override bool OnAfterCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!CalcolaTotaliFattura(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        protected override bool OnAfterUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!CalcolaTotaliFattura(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Deleting a row also triggers the recomputation, so the parent recalculates without this
        /// row.
        /// </summary>
        protected override bool OnAfterDelete(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!CalcolaTotaliFattura(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Reads the FPAS by IDFPAS_UID inside the caller's transaction and lets it recompute.
        /// AggiornaImportiDerivati's result becomes this method's result, so its failure reaches
        /// the after-hooks, which turn it into an exception and return false.
        /// </summary>
        private bool CalcolaTotaliFattura(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                FPAS fpas = new FPAS()
                {
                    ID_RGD = IDFPAS_UID
                };
                if (!fpas.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return fpas.AggiornaImportiDerivati(theSqlTransaction, out theErrorMessage);
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Returns a fixed three-entry list. The keys "I", "D" and "S" are paired with the
        /// DatiRiepilogo labels for immediate chargeability, deferred chargeability and split
        /// payment. No default is chosen.
        /// </summary>
        public bool UIGetListaEsigibilitaIVA(
            object theCustomData,
            System.Collections.SortedList theParentKeys,
            out List<KeyValuePair<object, string>> theListaEsigibilitaIVA,
            out object theDefaultValue,
            out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaEsigibilitaIVA = new List<KeyValuePair<object, string>>();
                theListaEsigibilitaIVA.Add(new KeyValuePair<object, string>(
                    "I",
                    DatiRiepilogo.InfoEsigibilitaIVA(DatiRiepilogo.EsigibilitaIVA.IVAaEsigibilitaImmediata)));
                theListaEsigibilitaIVA.Add(new KeyValuePair<object, string>("D",
                    DatiRiepilogo.InfoEsigibilitaIVA(DatiRiepilogo.EsigibilitaIVA.IVAaEsigibilitaDifferita)));
                theListaEsigibilitaIVA.Add(new KeyValuePair<object, string>("S",
                    DatiRiepilogo.InfoEsigibilitaIVA(DatiRiepilogo.EsigibilitaIVA.ScissionePagamenti)));
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaEsigibilitaIVA = null;
                theDefaultValue = null;
                return false;
            }
        }
        private List<Documento.Nature> GetNatureImplementate(System.DateTime? theDataFattura)
        {
            return Documento.GetNatureDocumento(Documento.GetStandard(theDataFattura, null));
        }
        private bool VerificaNatureImplementate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // A row without a nature needs no check and skips the FPAS read.
                if (NATURA_TXC == null)
                {
                    return true;
                }
                FPAS fpas = new FPAS();
                fpas.ID_RGD = IDFPAS_UID;
                if (!fpas.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // The allowed natures depend on the invoice date, so the same code can pass for
                // one date and fail for another.
                List<Documento.Nature> nature = GetNatureImplementate(fpas.DATA_DTC);
                bool verifica = false;
                foreach (Documento.Nature natura in nature)
                {
                    string natura_conversione = Documento.ConvertiNatura(natura);
                    // Each converted code is compared by exact, case-sensitive string equality;
                    // the loop stops at the first match.
                    if (NATURA_TXC == natura_conversione)
                    {
                        verifica = true;
                        break;
                    }
                }
                if (!verifica)
                {
                    // Reported with type LogicalViolation and returned directly rather than
                    // thrown.
                    theErrorMessage = new ErrorMessage("La 'Natura' indicata non è compatibile con il periodo di emissione della fattura.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }
}
