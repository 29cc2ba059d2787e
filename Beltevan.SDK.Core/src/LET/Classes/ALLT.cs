/*
 * Maps this entity by attributes to the ERP_LET_ALLT table; each of its four public fields carries
 * a column binding, a validation rule and a part number, and two of them also name a parent type.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.LET.Classes
{
    /// <summary>
    /// Attachment of a letter: links one LETT row to a file pointer, with an optional description
    /// and a web-publication flag.
    /// </summary>
    [TableBinding("ERP_LET_ALLT", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-LET-ALLT")]
    public class ALLT : BoundEntity
    {
        /// <summary>
        /// Bound to the parent LETT; its two FieldBinding flags are false, while the other three
        /// fields pass true for both.
        /// </summary>
        [FieldBinding("IDLETT___UID", null, false, false, "Id Lettera")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(LETT))]
        [PartNumber("RN4396FD")]
        public string IDLETT_UID;
        [FieldBinding("IDFPTR___UID", null, true, true, "Id FPTR")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(DMS.Classes.FPTR))]
        [PartNumber("RN5396FD")]
        public string IDFPTR_UID;
        [FieldBinding("DESCRIZ__TXC", null, true, true, "Descrizione")]
        [FieldRuleString(0, 1000, null, true)]
        [PartNumber("RN6396FD")]
        public string DESCRIZ_TXC;
        /// <summary>
        /// Initialized to true, so a new instance starts published unless it is assigned false.
        /// </summary>
        [FieldBinding("PUBBLWEB_SNG", null, true, true, "Pubblica su web")]
        [FieldRuleBoolean("SNG", true)]
        [PartNumber("RN7396FD")]
        public bool PUBBLWEB_SNG = true;

    }
}
