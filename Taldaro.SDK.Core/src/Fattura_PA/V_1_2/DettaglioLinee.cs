using System;
using System.Collections.Generic;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2
{
    /// <summary>
    /// One detail line of the goods and services section: line number, item codes, description,
    /// quantity and unit, period, prices, discounts or surcharges, VAT rate or nature, and
    /// management data.
    /// </summary>
    public class DettaglioLinee
    {
        #region Properties
        public int NumeroLinea { get; set; }
        public List<CodiceArticolo> ListaCodiciArticolo { get; set; }
        public string Descrizione { get; set; }
        /// <summary>
        /// Zero means no quantity: GetXml then writes neither Quantita nor UnitaMisura.
        /// </summary>
        public decimal Quantita { get; set; }
        public string UnitaMisura { get; set; }
        public DateTime? DataInizioPeriodo { get; set; }
        public DateTime? DataFinePeriodo { get; set; }
        public decimal PrezzoUnitario { get; set; }
        public List<ScontoMaggiorazione> ListaScontiMaggiorazioni { get; set; }
        public decimal PrezzoTotale { get; set; }
        public decimal AliquotaIVA { get; set; }
        /// <summary>
        /// "SI" when the line is subject to withholding, otherwise null.
        /// </summary>
        public string Ritenuta { get; set; }
        public Documento.Nature? Natura { get; set; }
        public string RiferimentoAmministrazione { get; set; }
        public List<AltriDatiGestionali> ListaAltriDatiGestionali { get; set; }
        #endregion
    }
}
