/*
 * Entity bound through attributes to table MDL_PDM_MODL, exposing a model number, a record
 * creation date and a name as public fields, each described by binding, part-number and rule
 * attributes.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PDM.Classes {

    [TableBinding("MDL_PDM_MODL")]
    [ModelNumber("MSTMDL-PRJ-ERP-PDM-MODL")]
    public class MODL : BoundEntity {

        [FieldBinding("MODLNUMB_TXC", null, false, false, "Model Number")]
        [PartNumber("AN2366BD")]
        [FieldRuleString(0, 50, null, true, null)]
        public string MODLNUMB_TXC;

        /// <summary>
        /// DTR registro data di creazione Record.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [PartNumber("AN3366BD")]
        [FieldRuleDate("DTR", true, 0)]
        public DateTime? REGDATA_DTR;


        /// <summary>
        /// Bound column names are padded with underscores, as in NOME_____TXG here and REGDATA__DTR
        /// above, so they differ from the field names.
        /// </summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome del Model Number")]
        [PartNumber("AN4366BD")]
        [FieldRuleString(TypeManager.TYPE_TXG, true, null)]
        public string NOME_TXG;
    }
}
