/*
 * Declares two bound entities for the field-rule tests. TestPersona carries string rules and a
 * unique constraint over two fields, and TestPratica carries a status workflow whose creation
 * state follows its Loaded flag.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;

namespace Enterprise.Tests.Platform005
{
    /// <summary>An entity with string rules and a unique constraint over two fields.</summary>
    [TableBinding("TST_PERSONA")]
    [UniqueConstraint("UC000001", "Codice unico per anno")]
    public class TestPersona : BoundEntity
    {
        /// <summary>
        /// The tests expect this rule to reject null and any length outside 2 to 5 characters.
        /// </summary>
        [FieldBinding("NOME_____TXC", null, true, true, "Nome")]
        [FieldRuleString(2, 5, null, true)]
        [FieldUniqueConstraint("UC000001")]
        public string NOME_TXC;

        [FieldBinding("EMAIL____EML", null, true, true, "Email")]
        [FieldRuleString("EML", false)]
        public string EMAIL_EML;

        [FieldBinding("ANNO_____ING", null, true, true, "Anno")]
        [FieldRuleNumeric("ING")]
        [FieldUniqueConstraint("UC000001")]
        public long ANNO_ING;
    }

    /// <summary>An entity with a native status workflow: BOZZA on create, then COMPL or ANNUL.</summary>
    [TableBinding("TST_PRATICA")]
    public class TestPratica : BoundEntity
    {
        /// <summary>
        /// When false, RequireCreate reports the entity as unsaved, which the tests read as the
        /// initial BOZZA status.
        /// </summary>
        public bool Loaded;

        /// <summary>
        /// A transition with a null source marks the status reached on creation.
        /// </summary>
        [FieldBinding("DTBOZZA__DTR", "GETDATE()", false, false, "Data bozza")]
        [FieldRuleDate("DTR", true, 0)]
        [FieldStatusBinding("In bozza", "BOZZA")]
        [FieldStatusTransition(null, 10, "Crea")]
        public DateTime? DTBOZZA_DTR;

        /// <summary>
        /// Both transitions leave BOZZA; the tests expect COMPL (10) to be listed before ANNUL
        /// (20), the reverse of declaration order.
        /// </summary>
        [FieldBinding("DTANNUL__DTC", null, true, true, "Data annullamento")]
        [FieldRuleDate(0, 3155378112000000000, true, false)]
        [FieldStatusBinding("Annullata", "ANNUL")]
        [FieldStatusTransition("BOZZA", 20, "Annulla")]
        public DateTime? DTANNUL_DTC;

        [FieldBinding("DTCOMPL__DTC", null, true, false, "Data completamento")]
        [FieldRuleDate(0, 3155378112000000000, true, false)]
        [FieldStatusBinding("Completata", "COMPL")]
        [FieldStatusTransition("BOZZA", 10, "Completa")]
        public DateTime? DTCOMPL_DTC;

        public override bool RequireCreate()
        {
            return !Loaded;
        }
    }
}
