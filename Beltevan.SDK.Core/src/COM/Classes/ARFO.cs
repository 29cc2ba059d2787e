/*
 * Maps table MDL_COM_ARFO, pairing a FORN from the CNT module with an ARTC and storing a price and
 * an optional date for that pair. No hooks are overridden, so saving uses BoundEntity behaviour
 * unchanged.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    [TableBinding("MDL_COM_ARFO", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-ARFO")]
    public class ARFO : BoundEntity
    {

        [FieldBinding("IDFORN___UID", null, false, true, "Id Fornitore")]
        [ParentBinding(typeof(Modules.CNT.Classes.FORN))]
        [FieldRuleString("UID", true, null)]
        [PartNumber("EN5376MD")]
        public string IDFORN_UID;

        [FieldBinding("IDARTC___UID", null, false, true, "Id Articolo")]
        [ParentBinding(typeof(ARTC))]
        [FieldRuleString("UID", true, null)]
        [PartNumber("EN6376MD")]
        public string IDARTC_UID;

        /// <summary>
        /// Nullable, so the date can stay unset.
        /// </summary>
        [FieldBinding("DATA_____DTC", null, true, true, "Data")]
        [FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        [PartNumber("EN4376MD")]
        public DateTime? DATA_DTC;

        /// <summary>
        /// Starts at 0.000000M, so a new instance holds zero with a scale of six decimal places.
        /// </summary>
        [FieldBinding("PREZZO___IMP", null, true, true, "Prezzo")]
        [FieldRuleNumeric("IMP", 0d)]
        [PartNumber("EN3376MD")]
        public decimal PREZZO_IMP = 0.000000M;

    }
}
