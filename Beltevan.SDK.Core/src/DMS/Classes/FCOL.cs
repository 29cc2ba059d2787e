/*
 * Binds SYS_DMS_FCOL, a BoundEntity that ties one FARC row and one FASC row together through two
 * parent keys and adds a required, nullable date and optional notes. It has no logic of its own,
 * so reads, writes and checks come entirely from the base class and the field attributes.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_FCOL", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-FCOL")]
    public class FCOL : BoundEntity
    {
        [FieldBinding("IDFARC___UID", null, false, true, "Id Archivio Fisico")]
        [PartNumber("DN5366PD")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(FARC))]
        public string IDFARC_UID;
        [FieldBinding("IDFASCIC_UID", null, false, false, "Id Fascicolo")]
        [PartNumber("DN4366PD")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(FASC))]
        public string IDFASCIC_UID;
        [FieldBinding("DATA_____DTG", null, false, true, "Data")]
        [PartNumber("DN2366PD")]
        [FieldRuleDate("DTG", true, 0)]
        public System.DateTime? DATA_DTG;
        [FieldBinding("NOTE_____TXX", null, true, true, "Note")]
        [PartNumber("DN3366PD")]
        [FieldRuleString("TXX", false)]
        public string NOTE_TXX;
    }
}
