/*
 * Holds a pension-fund summary row of an FPAS record, with rates, amounts, a nature code and a
 * fund-type code. It also supplies two pick lists for the coded fields. UIGetListaTipiCassa lists
 * each type returned by DatiCassaPrevidenziale.GetTipiCassa. UIGetListaNatura first reads the
 * parent FPAS for its date and lists only the natures defined by the Documento standard chosen for
 * that date. Both return their list through an out parameter, with a bool success flag and a null
 * default value.
 */
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Taldaro.SDK.Core.Fattura_PA;
using DatiCassaPrevidenziale = Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiCassaPrevidenziale;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Classe FPCP - Riepilogo Cassa Previdenziale Fattura Passiva
    /// </summary>
    [TableBinding("MDL_CNT_FPCP", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-FPCP")]
    public class FPCP : BoundEntity
    {
        /// <summary>
        /// UIGetListaNatura reads the FPAS through this key, so it must be set before that list is
        /// requested.
        /// </summary>
        [FieldBinding("IDFPAS___UID", null, false, false, "Id Fattura Passiva")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(FPAS))]
        [PartNumber("HN7396BD")]
        public string IDFPAS_UID = null;
        [FieldBinding("ALCASSA__NMC", null, false, true, "Valore Aliquota contributiva prevista per la cassa di previdenza")]
        [FieldRuleNumeric(-999999999999, 999999999999, 4, 0.000000)]
        [PartNumber("HN8396BD")]
        public decimal ALCASSA_NMC = 0.000000M;
        [FieldBinding("ALIQIVA__NMC", null, false, true, "Aliquota IVA applicata all'Importo contributivo")]
        [FieldRuleNumeric(-999999999999, 999999999999, 4, 0.000000)]
        [PartNumber("HN9396BD")]
        public decimal ALIQIVA_NMC = 0.000000M;
        [FieldBinding("IMPCONTR_NMC", null, false, true, "Importo Contributo Cassa")]
        [FieldRuleNumeric(-999999999999, 999999999999, 5, 0.000000)]
        [PartNumber("IN0396BD")]
        public decimal IMPCONTR_NMC = 0.000000M;
        [FieldBinding("IMPONCAS_NMC", null, false, true, "Importo imponibile base su cui viene applicata l’aliquota contributiva")]
        [FieldRuleNumeric(-999999999999, 999999999999, 5, 0.000000)]
        [PartNumber("IN1396BD")]
        public decimal IMPONCAS_NMC = 0.000000M;
        [FieldBinding("NATURABN_TXC", null, false, true, "Natura operazione per la quale non è prevista applicazione IVA")]
        [FieldRuleString(2, 4)]
        [PartNumber("IN2396BD")]
        public string NATURABN_TXC = null;
        [FieldBinding("RIFAMMIN_TXC", null, false, true, "Riferimento Amministrazione")]
        [FieldRuleString(0, 20)]
        [PartNumber("IN3396BD")]
        public string RIFAMMIN_TXC = null;
        [FieldBinding("TIPO_____TXC", null, false, true, "Tipo Cassa Previdenziale")]
        [FieldRuleString(4, 4, null, true, null)]
        [PartNumber("IN4396BD")]
        public string TIPO_TXC = null;
        [FieldBinding("RITENUTA_SNG", null, false, true, "Contributo previdenziale soggetto a Ritenuta")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("IN5396BD")]
        public bool RITENUTA_SNG = false;
        /// <summary>
        /// Builds a new list on each call. Keys are the ToString text of each fund-type enum value
        /// and labels come from InfoTipoCassa; no default is selected. On any exception the list is
        /// set to null and the error is returned with false.
        /// </summary>
        public bool UIGetListaTipiCassa(
            object theCustomData,
            System.Collections.SortedList theParentKeys,
            out List<KeyValuePair<object, string>> theListaTipiCassa,
            out object theDefaultValue,
            out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaTipiCassa = new List<KeyValuePair<object, string>>();
                // List order follows the order in which GetTipiCassa returns the types.
                foreach (DatiCassaPrevidenziale.Tipo tipo_cassa in DatiCassaPrevidenziale.GetTipiCassa())
                {
                    theListaTipiCassa.Add(new KeyValuePair<object, string>(tipo_cassa.ToString(), DatiCassaPrevidenziale.InfoTipoCassa(tipo_cassa)));
                }
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaTipiCassa = null;
                theDefaultValue = null;
                return false;
            }
        }
        /// <summary>
        /// Unlike the fund-type list, this one depends on the row's data: it reads the parent FPAS,
        /// without a transaction, and filters the natures by that record's DATA_DTC.
        /// </summary>
        public bool UIGetListaNatura(
            object theCustomData,
            System.Collections.SortedList theParentKeys,
            out List<KeyValuePair<object, string>> theListaNatura,
            out object theDefaultValue,
            out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaNatura = new List<KeyValuePair<object, string>>();
                FPAS fpas = new FPAS();
                fpas.ID_RGD = IDFPAS_UID;
                // If the read fails, the exception is caught below and the method returns false
                // with a null list.
                if (!fpas.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                foreach (Documento.Nature natura in GetNatureImplementate(fpas.DATA_DTC))
                {
                    // Keys are the codes produced by ConvertiNatura, the same form FPDR compares
                    // NATURA_TXC against when it validates.
                    theListaNatura.Add(new KeyValuePair<object, string>(Documento.ConvertiNatura(natura), Documento.InfoNatura(natura)));
                }
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaNatura = null;
                theDefaultValue = null;
                return false;
            }
        }
        /// <summary>
        /// GetStandard picks a standard from the date, with null as its second argument. The
        /// natures that standard defines are returned.
        /// </summary>
        private List<Documento.Nature> GetNatureImplementate(System.DateTime? theDataFattura)
        {
           return Documento.GetNatureDocumento(Documento.GetStandard(theDataFattura, null));
        }
    }
}
