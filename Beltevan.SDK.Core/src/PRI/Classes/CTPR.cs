/*
 * Maps a row of MDL_PRI_CTPR onto a BoundEntity with a parent id declared against TMRR, a code, a
 * name and an active flag, and turns them into a one-line summary. GetSummary reads only these
 * in-memory fields and never uses the transaction it is given. It reports a failure through its
 * out ErrorMessage and a false return instead of throwing.
 */
using Taldaro.Logger.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_CTPR", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-CTPR")]
    public class CTPR : BoundEntity
    {
        [FieldBinding("IDTMRR___UID", null, false, false, "Id Profilo Trattamenti Responsabile")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TMRR))]
        [PartNumber("HN1376OD")]
        public string IDTMRR_UID;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("GN9376OD")]
        public string CODICE_TXC;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("HN0376OD")]
        public string NOME_TXG;

        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("HN2376OD")]
        public bool ATTIVO_SNG;

        /// <summary>
        /// Appends the active state in parentheses to the name, and adds the code only when it is
        /// non-null. For example, active with code A1 gives "Name (Attiva - Codice: A1)", and
        /// inactive with no code gives "Name (Non Attiva)".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = NOME_TXG;
                string s = "";
                if (ATTIVO_SNG)
                {
                    s += " (Attiva";
                    if (CODICE_TXC != null)
                        s += " - Codice: " + CODICE_TXC + ")"; else s += ")";
                }
                else
                {
                    s += " (Non Attiva";
                    if (CODICE_TXC != null)
                        s += " - Codice: " + CODICE_TXC + ")"; else s += ")";
                }
                // A null NOME_TXG still yields text, because concatenating null with a string
                // gives only the suffix, for example " (Attiva)".
                theSummaryText += s;
                theErrorMessage = null;

                return true;
            }
            catch (System.Exception e)
            {
                // On failure both out values are reset, so callers get null text together with the
                // error.
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                return false;
            }
        }
    }
}
