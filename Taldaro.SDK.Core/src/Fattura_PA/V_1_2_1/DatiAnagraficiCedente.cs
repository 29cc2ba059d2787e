/*
 * Extends DatiAnagrafici with the Albo fields and a RegimeFiscale. DataIscrizioneAlbo and
 * RegimeFiscale are nullable, so unset values stay null rather than taking defaults.
 */
using System;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class DatiAnagraficiCedente : DatiAnagrafici
    {
        #region Properties
        public string AlboProfessionale { get; set; }
        public string ProvinciaAlbo { get; set; }
        public string NumeroIscrizioneAlbo { get; set; }
        public DateTime? DataIscrizioneAlbo { get; set; }
        public Documento.RegimiFiscali? RegimeFiscale { get; set; }
        #endregion
    }
}
