/*
 * Binds one row of MDL_ACQ_TPSP holding a code, a name and two amounts labelled Massimale Generale
 * and Massimale Pro Capite.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
    [TableBinding("MDL_ACQ_TPSP")]
    [ModelNumber("MSTMDL-PRJ-ERP-ACQ-TPSP")]
    public class TPSP : BoundEntity
    {
        /// <summary>
        /// This string rule takes explicit bounds of 0 and 50, where NOME_TXG names the TXG rule
        /// instead.
        /// </summary>
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("ON6396BD")]
        public string CODICE_TXC;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("ON9396BD")]
        public string NOME_TXG;

        /// <summary>
        /// Both amounts start at zero, and the numeric rule bounds them from -999999999999 to
        /// 999999999999.
        /// </summary>
        [FieldBinding("MAXGENER_IMP", null, true, true, "Massimale Generale")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [PartNumber("ON7396BD")]
        public Decimal MAXGENER_IMP = 0.000000M;

        [FieldBinding("MAXPROCP_IMP", null, true, true, "Massimale Pro Capite")]
        [FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [PartNumber("ON8396BD")]
        public Decimal MAXPROCP_IMP = 0.000000M;
    }
}
