/*
 * Maps one row of MDL_RIL_CVAL, bound through ParentBinding to both a CELL (IDCELLA_UID) and a
 * RILE (IDRILEV_UID). The class holds no logic of its own: each value kind, string, long, decimal
 * and nullable date, has a base field and a second field whose column ends in OV, beside two
 * boolean flags, and all checks are declared through the rule attributes.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Taldaro.Logger;
namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
    [TableBinding("MDL_RIL_CVAL")]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-CVAL")]
    public class CVAL : BoundEntity
    {
        /// <summary>
        /// Both parent keys carry FieldRuleString("UID", true), the same rule used by the parent
        /// keys of the other entities here.
        /// </summary>
        [FieldBinding("IDCELLA__UID", null, false, false, "Id Cella del Gruppo")]
        [FieldRuleString("UID", true)]
        [PartNumber("QN7376CD")]
        [ParentBinding(typeof(CELL))]
        public string IDCELLA_UID;
        [FieldBinding("IDRILEV__UID", null, false, false, "Id Rilevazione del Questionario")]
        [FieldRuleString("UID", true)]
        [PartNumber("QN8376CD")]
        [ParentBinding(typeof(RILE))]
        public string IDRILEV_UID;
        /// <summary>
        /// VALDEC_NMC and VALDECOV_NMC share one numeric rule with bounds -999999999 to 999999999,
        /// so a value accepted for one also fits the other.
        /// </summary>
        [FieldBinding("VALDEC___NMC", null, false, false, "Valore Decimale")]
        [FieldRuleNumeric(-999999999, 999999999, 3)]
        [PartNumber("RN3376CD")]
        public decimal VALDEC_NMC;
        [FieldBinding("CMCORRET_SNG", null, true, true, "Campo Corretto")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("RN0376CD")]
        public bool CMCORRET_SNG;
        [FieldBinding("VALSTROV_TXG", null, true, true, "Valore Stringa Sovrascritto")]
        [FieldRuleString("TXG", false)]
        [PartNumber("RN8376CD")]
        public string VALSTROV_TXG;
        [FieldBinding("CMCOMPIL_SNG", null, true, false, "Campo Compilato")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("QN9376CD")]
        public bool CMCOMPIL_SNG;
        [FieldBinding("VALDECOV_NMC", null, true, true, "Valore Decimale Sovrascritto")]
        [FieldRuleNumeric(-999999999, 999999999, 3)]
        [PartNumber("RN4376CD")]
        public decimal VALDECOV_NMC;
        [FieldBinding("VALSTR___TXG", null, false, false, "Valore Stringa")]
        [FieldRuleString("TXG", false)]
        [PartNumber("RN7376CD")]
        public string VALSTR_TXG;
        /// <summary>
        /// The date fields are nullable, so an absent date stays null instead of DateTime.MinValue;
        /// both use the same FieldRuleDate arguments.
        /// </summary>
        [FieldBinding("VALDATOV_DTC", null, true, true, "Valore Data Sovrascritto")]
        [FieldRuleDate(0, 3155378112000000000, true)]
        [PartNumber("RN2376CD")]
        public DateTime? VALDATOV_DTC;
        [FieldBinding("VALNUMOV_ING", null, true, true, "Valore Numerico Sovrascritto")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("RN6376CD")]
        public long VALNUMOV_ING;
        [FieldBinding("VALNUM___ING", null, false, false, "Valore Numerico")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("RN5376CD")]
        public long VALNUM_ING;
        [FieldBinding("VALDAT___DTC", null, false, false, "Valore Data")]
        [FieldRuleDate(0, 3155378112000000000, true)]
        [PartNumber("RN1376CD")]
        public DateTime? VALDAT_DTC;
        
        public CVAL() : base() { }
    }
}
