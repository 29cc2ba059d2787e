/*
 * Maps table MDL_PSW_KCOR, which binds a single code string, and uses that code as the row's
 * summary text.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Management;
using System.ServiceModel;
using System.Security.Cryptography;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_KCOR")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-KCOR")]
    public class KCOR : BoundEntity
    {
        #region FIELDS BINDINGS

        [FieldBinding("CODICE___TXC", null, false, true, "Codice")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("QN6376BD")]
        public string CODICE_TXC;

        #endregion

        #region TOSTRING
        
        /// <summary>
        /// Returns CODICE_TXC unchanged, including null, and sets the error message to null on
        /// success. The assignments cannot throw, so the catch path is not reached in practice.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = this.CODICE_TXC;

                theErrorMessage = null;
                return true;
            }
            catch (Exception Ex)
            {
                theErrorMessage = new ErrorMessage(Ex);
                theSummaryText = "";
                return false;
            }
        }

        #endregion
    }

}
