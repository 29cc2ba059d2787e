/*
 * Maps a record of MDL_CNT_CGRU with an active flag, a name and a code, and overrides only the
 * summary text shown for it.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [TableBinding("MDL_CNT_CGRU", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-CGRU")]
    public class CGRU : BoundEntity
    {
        #region Fields

        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo"), FieldRuleBoolean("SNG"), PartNumber("ZN3376BD")]
        public bool ATTIVO_SNG;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG", false), PartNumber("JN6356XD")]
        public string NOME_TXG;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice"), FieldRuleString(0, 50, null, false), PartNumber("SN1376LD")]
        public string CODICE_TXC;

        #endregion

        #region BoundEntity rule implementations
        /// <summary>
        /// Builds the name followed by the code in brackets when a code is present: "Magazzino"
        /// with "M01" gives "Magazzino [M01]". A null name with a code gives " [M01]", because C#
        /// concatenation treats null as empty.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = this.NOME_TXG;

                if (this.CODICE_TXC != null)
                    theSummaryText += " [" + this.CODICE_TXC + "]";

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }
        #endregion
    }
}
