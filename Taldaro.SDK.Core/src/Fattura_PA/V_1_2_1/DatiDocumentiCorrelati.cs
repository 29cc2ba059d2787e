/*
 * Holds a referenced document's id, nullable date, item number and three code strings, plus the
 * list of line numbers it applies to; nothing is validated.
 */
using System;
using System.Collections.Generic;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class DatiDocumentiCorrelati
    {
        #region Properties

        public List<int> ListaRiferimentoNumeroLinea { get; set; }
        public string IdDocumento { get; set; }
        public DateTime? Data { get; set; }
        public string NumItem { get; set; }
        public string CodiceCommessaConvenzione { get; set; }
        public string CodiceCUP { get; set; }
        public string CodiceCIG { get; set; }

        #endregion

    }
}
