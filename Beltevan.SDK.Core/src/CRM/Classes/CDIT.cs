/*
 * Declares a database-bound entity mapped to table MDL_CRM_CDIT. Each row belongs to a customer
 * (CUST) and carries a code, a description, a closed flag and a creation timestamp. It adds no
 * behaviour of its own, so reading and saving are left to the BoundEntity base class and its
 * attribute metadata.
 */
using System;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.COM.Queries;
using Beltevan.SDK.Core.Modules.CNT.Classes;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-CDIT")]
    [TableBinding("MDL_CRM_CDIT")]
    public class CDIT : BoundEntity
    {
        /// <summary>
        /// Parent link to CUST: the customer's id is stored here, and the base class can use this
        /// binding to read all rows of one customer.
        /// </summary>
        [FieldBinding("IDCLICNT_UID", null, false, false, "Id Cliente CNT"), FieldRuleString("UID", true)]
        [ParentBinding(typeof(CUST))]
        [PartNumber("FN2376CD")]
        public string IDCLICNT_UID;

        [FieldBinding("CODICE___TXG", null, true, true, "Codice"), FieldRuleString("TXG", true)]
        [PartNumber("CN2366ID")]
        public string CODICE_TXG;

        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione"), FieldRuleString("TXG", false)]
        [PartNumber("CN3366ID")]
        public string DESCRIZ_TXG;

        [FieldBinding("CHIUSA___SNG", null, true, true, "Chiusa"), FieldRuleBoolean("SNG", false)]
        [PartNumber("VN0366JD")]
        public bool CHIUSA_SNG;

        /// <summary>
        /// GETDATE() is passed as the default expression, so the creation date can come from the
        /// SQL Server clock when the field is left null.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record"), FieldRuleDate("DTR", true, 0L)]
        [PartNumber("CN1366ID")]
        public DateTime? REGDATA_DTR;

    }
}
