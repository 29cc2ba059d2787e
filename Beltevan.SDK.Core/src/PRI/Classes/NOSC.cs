/*
 * Holds one treatment row (MDL_PRI_NOSC) under a nomination (NOMC), with a code and a name. Its
 * summary joins the name and the code. Its create hook refuses new rows when the parent nomination
 * already has a treatment profile, complementing the NOMC update check.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_NOSC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-NOSC")]
	public class NOSC: BoundEntity
	{
        [FieldBinding("IDNOMC___UID", null, false, false, "Id Nomina conferita")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(NOMC))]
        [PartNumber("NN0376ID")]
        public string IDNOMC_UID;
        
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("JN8376OD")]
        public string CODICE_TXC;
        
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("JN9376OD")]
        public string NOME_TXG;

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Example: name Alpha with code 01 gives "Alpha (Codice: 01)". A null code leaves
				// just the name, and a null name with a code yields " (Codice: 01)".
				theSummaryText = this.NOME_TXG;

                if(this.CODICE_TXC != null)
                    theSummaryText += " (Codice: " + this.CODICE_TXC + ")";

				theErrorMessage = null;
				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				theSummaryText = null;
				return false;
			}
		}

        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
                // Reads the parent nomination in the same transaction; a failed read aborts the
                // create.
                NOMC aNOMC = new NOMC();
                aNOMC.ID_RGD = this.IDNOMC_UID;
                if(aNOMC.Read(theSqlTransaction, out theErrorMessage) == false)
                    throw new ErrorMessageException(theErrorMessage);

                // Any non-null IDTMRR_UID on the parent rejects the row. The message says the
                // nomination is already associated with a profile.
                if(aNOMC.IDTMRR_UID != null)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Impossibile aggiungere un Trattamento alla Nomina perché è già stata associata ad un Profilo.");
                    return false;
                }

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}
	}
}
