using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

#region Info Modello

/*
 * Generatore di codice automatico per i binding di Beltevan SDK v. 7.7.0.0 build 0
 * Data: 25/09/2015 10.33.50
 * Modello: MDL_TAX_IMRO
 * 
 * ATTENZIONE! questo codice viene rigenerato ogni volta che si effettua il refresh del modello:
 * tutte le personalizzazioni apportate verranno perse, per questo motivo 
 * è caldamente sconsigliato modificare queste classi.
 */

#endregion

namespace Beltevan.SDK.Core.Modules.TAX.Classes
{
    /// <summary>
    /// Split of a tax amount, linking an IMPO parent to a RONE parent with an amount. It has no
    /// summary override, so it takes whatever BoundEntity provides.
    /// </summary>
    [TableBinding("MDL_TAX_IMRO")]
    [ModelNumber("MSTMDL-PRJ-ERP-TAX-IMRO")] // Sigla identificativa del modello
    public class IMRO : BoundEntity
    {
        //MAXDET DECLARE END

        #region Binding

        /// <summary>
        /// Etichetta: Id Imposta
        /// </summary>
        [FieldBinding("IDIMPO___UID", null, true, false, "Id Imposta")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(IMPO))]
        [PartNumber("RN1376LD")] // Sigla empirica del campo
        public String IDIMPO_UID;

        /// <summary>
        /// Etichetta: Id Ripartizione Altro Onere
        /// </summary>
        [FieldBinding("IDRONE___UID", "Id Ripartizione Altro Onere")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RONE))]
        [PartNumber("RN2376LD")] // Sigla empirica del campo
        public String IDRONE_UID;

        /// <summary>
        /// Etichetta: Importo
        /// </summary>
        [FieldBinding("IMPORTO__IMP", "Importo")]
        [FieldRuleNumeric("IMP", 0)]
        [PartNumber("RN3376LD")] // Sigla empirica del campo
        public Decimal IMPORTO_IMP = 0.000000M;

        #endregion

        //MAXDET BEGIN

        //MAXDET END
    }
}
