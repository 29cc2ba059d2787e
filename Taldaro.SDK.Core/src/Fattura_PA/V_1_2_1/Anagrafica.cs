/*
 * Plain name record: Denominazione, Nome, Cognome, Titolo and CodEORI as independent strings, with
 * no checks between them.
 */
namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class Anagrafica
    {
        public string Denominazione { get; set; }
        public string Nome { get; set; }
        public string Cognome { get; set; }
        public string Titolo { get; set; }
        public string CodEORI { get; set; }
    }
}
