/*
 * Aggregates a DatiGeneraliDocumento, two DatiDocumentiCorrelati lists that share one shape
 * (ListaDatiOrdineAcquisto and ListaDatiFattureCollegate) and a FatturaPrincipale. The lists start
 * null.
 */
using System.Collections.Generic;


namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class DatiGenerali
    {
        public DatiGeneraliDocumento DatiGeneraliDocumento { get; set; }
        public List<DatiDocumentiCorrelati> ListaDatiOrdineAcquisto { get; set; }
        public List<DatiDocumentiCorrelati> ListaDatiFattureCollegate { get; set; }
        public FatturaPrincipale FatturaPrincipale { get; set; }
    }
}
