/*
 * SITO maps a row of table MDL_ASS_SITO with an active flag, name, notes and address, linked
 * through ParentBinding to an AREA row; it adds no behaviour to BoundEntity.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SITO")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SITO")]
    public class SITO : BoundEntity
    {
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("GN5366XD")]
        public bool ATTIVO_SNG;

        [FieldBinding("IDAREA___UID", null, false, false, "Id Area del Cliente")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(AREA))]
        [PartNumber("GN3366XD")]
        public string IDAREA_UID;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("XN5356XD")]
        public string NOME_TXG;

        [FieldBinding("NOTE_____TXC", null, true, true, "Note")]
        [FieldRuleString(0, 900, null, false, null)]
        [PartNumber("XN7356XD")]
        public string NOTE_TXC;

        [FieldBinding("INDIRIZZ_TXG", null, true, true, "Indirizzo")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("XN6356XD")]
        public string INDIRIZZ_TXG;

        /// <summary>
        /// Unlike the fields above, this one has no FieldBinding or rule attribute, so nothing here
        /// binds it to a column.
        /// </summary>
        public string ourTipoSelezionato;

    }
}
