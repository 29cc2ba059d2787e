/*
 * Holds a type of processing control in MDL_PRI_TTER, with an active flag, a name and a code, and
 * supplies its name as the summary text. It has no parent references and no save hooks, so all
 * persistence comes from BoundEntity.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    /// <summary>
    /// Tipologie di Controllo del Trattamento
    /// </summary>
    [TableBinding("MDL_PRI_TTER", false, true, false)]
    [ModelNumber("NORVARIX-PRJ-ERP-PRI-TTER")]
    public class TTER : BoundEntity
    {
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("SN2376ND")]
        public Boolean ATTIVO_SNG;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("SN4376ND")]
		public String NOME_TXG;
		
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("SN5376ND")]
        public String CODICE_TXC;
		
        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The summary is NOME_TXG as stored, null included, and theErrorMessage is null on
                // success.
                theSummaryText = NOME_TXG;

                theErrorMessage = null;
                return true;
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(anException);
                theSummaryText = null;

                return false;
            }
        }
    }
}
