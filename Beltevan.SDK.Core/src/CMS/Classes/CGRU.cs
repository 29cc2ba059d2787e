/*
 * Defines a record stored in table MDL_CMS_CGRU and attached to a CDMS document through
 * IDCONDOC_UID, carrying an HTML class, id, text and a position. It adds no hooks or methods of
 * its own, so reading and writing rely entirely on BoundEntity and the binding attributes.
 */
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Configuration.Provider;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
    [TableBinding("MDL_CMS_CGRU", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CMS-CGRU")]
    public class CGRU : BoundEntity
    {
        /// <summary>
        /// Parent key with the same CDMS binding that CFIL uses, so its rows can be selected by a
        /// ParentReference to a CDMS.
        /// </summary>
        [FieldBinding("IDCONDOC_UID", null, false, false, "Id Contenuto Documentale DMS")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CDMS))]
        [PartNumber("SN5376AD")]
        public string IDCONDOC_UID;

        [FieldBinding("CLASHTML_TXG", null, true, true, "Classe HTML")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("SN6376AD")]
        public string CLASHTML_TXG;

        [FieldBinding("IDHTML___TXG", null, true, true, "Id HTML")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("SN7376AD")]
        public string IDHTML_TXG;

        [FieldBinding("TEXTHTML_TXX", null, true, true, "Testo HTML")]
        [FieldRuleString("TXX", true, null)]
        [PartNumber("SN9376AD")]
        public string TEXTHTML_TXX;

        /// <summary>
        /// Position number, defaulting to 0 when not set.
        /// </summary>
        [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("SN8376AD")]
        public long POSIZION_ING;

    }
}
