using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    public partial class EVRC
    {
		// Associa la proprietà di classe ad un nome di campo della tabella a cui è associato
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [FieldBinding("IMPRENDI_IMP", null, true, false, "Importo Totale da Rendicontazione")]
        [PartNumber("MN8366FD")]
        public decimal IMPRENDI_IMP = 0.000000M;

        // Associa la proprietà di classe ad un nome di campo della tabella a cui è associato
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [FieldBinding("RENIMPUN_IMP", null, true, true, "Importo Unitario Rendiconto")]
        [PartNumber("VN8376AD")]
        public decimal RENIMPUN_IMP = 0.000000M;

        // Associa la proprietà di classe ad un nome di campo della tabella a cui è associato
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [FieldBinding("CONIMPBS_IMP", null, false, false, "Importo Base Contrattuale")]
        [PartNumber("VN5376AD")]
        public decimal CONIMPBS_IMP = 0.000000M;

		// Associa la proprietà di classe ad un nome di campo della tabella a cui è associato
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [FieldBinding("IMPCONTR_IMP", null, true, false, "Importo Totale Contrattuale")]
        [PartNumber("MN7366FD")]
        public decimal IMPCONTR_IMP = 0.000000M;

		// Associa la proprietà di classe ad un nome di campo della tabella a cui è associato
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [FieldBinding("RENQTA___NMC", null, true, true, "Quantità Rendiconto")]
        [PartNumber("WN2376AD")]
        public decimal RENQTA_NMC = 0.000000M;

		// Associa la proprietà di classe ad un nome di campo della tabella a cui è associato
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [FieldBinding("CONQTA___NMC", null, false, false, "Quantità Contrattuale")]
        [PartNumber("WN1376AD")]
        public decimal CONQTA_NMC = 0.000000M;

		// Associa la proprietà di classe ad un nome di campo della tabella a cui è associato
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [FieldBinding("RENIMPBS_IMP", null, true, true, "Importo Base Rendiconto")]
        [PartNumber("VN6376AD")]
        public decimal RENIMPBS_IMP = 0.000000M;

		// Associa la proprietà di classe ad un nome di campo della tabella a cui è associato
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [FieldBinding("CONIMPUN_IMP", null, false, false, "Importo Unitario Contrattuale")]
        [PartNumber("VN7376AD")]
        public decimal CONIMPUN_IMP = 0.000000M;

    }
}
