using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.CNT.Queries;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
  /// <summary>
  /// Classe che rappresenta una entità aggregata del MODELLO DEI DATI: Ricavo
  /// </summary>
  [TableBinding("MDL_CNT_RMVC", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CNT-RMVC")]
	public class RMVC : BoundEntity
  {
    #region PROPERTIES

    /// <summary>Proprietà: Id Gruppo di Ricavo</summary>
		[FieldBinding("IDRGRU___UID", null, false, false, "Id Gruppo di Ricavo")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RGRU))]
		[PartNumber("VN8386XD")]
		public string IDRGRU_UID;

    /// <summary>Proprietà: Attivo</summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("VN9386XD")]
		public bool ATTIVO_SNG;

    /// <summary>Proprietà: Codice</summary>
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("WN0386XD")]
		public string CODICE_TXC;

    /// <summary>Proprietà: Nome</summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("WN1386XD")]
		public string NOME_TXG;

    #endregion

    #region METHODS

    /// <summary>
    /// Metodo che calcola il sommario relativo all'entità.
    /// </summary>
    /// <param name="theSqlTransaction">Transazione Sql di scrittura</param>
    /// <param name="theSummaryText">Testo sommario restituito</param>
    /// <param name="theErrorMessage">Un errore in caso di problemi</param>
    /// <returns>Valore restituito: true, se il calcolo è completato con successo</returns>
    public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
    {
      // Summary format is "Name [Code] (Gruppo: GroupName [GroupCode])". Each bracketed code is
      // left out when it is null. For example, "Vendite [V1] (Gruppo: Servizi)" when only the
      // revenue item has a code.
      try
      {
        theSummaryText = this.NOME_TXG;

        RGRU lGruppo = new RGRU();
        lGruppo.ID_RGD = this.IDRGRU_UID;
        // The group is read in the caller's transaction. A failed read ends in the catch with a
        // null summary.
        if(!lGruppo.Read(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        // Ricavo ha un Codice e il Gruppo ha un Codice
        if((this.CODICE_TXC != null) && (lGruppo.CODICE_TXC != null))
        {
          theSummaryText = theSummaryText + " [" + this.CODICE_TXC + "]";
          theSummaryText = theSummaryText + " (Gruppo: " + lGruppo.NOME_TXG + " [" + lGruppo.CODICE_TXC + "])";
        }
        // Ricavo ha un Codice e il Gruppo non ha un Codice
        if((this.CODICE_TXC != null) && (lGruppo.CODICE_TXC == null))
        {
          theSummaryText = theSummaryText + " [" + this.CODICE_TXC + "]";
          theSummaryText = theSummaryText + " (Gruppo: " + lGruppo.NOME_TXG + ")";
        }
        // Ricavo non ha un Codice e il Gruppo ha un Codice
        if((this.CODICE_TXC == null) && (lGruppo.CODICE_TXC != null))
        {
          theSummaryText = theSummaryText + " (Gruppo: " + lGruppo.NOME_TXG + " [" + lGruppo.CODICE_TXC + "])";
        }
        // Ricavo non ha un Codice e il Gruppo non ha un Codice
        if((this.CODICE_TXC == null) && (lGruppo.CODICE_TXC == null))
        {
          theSummaryText = theSummaryText + " (Gruppo: " + lGruppo.NOME_TXG + ")";
        }

        // The error message is cleared explicitly because the successful group read already
        // assigned it.
        theErrorMessage = null;
        return true;
      }
      catch(Exception exc)
      {
        // Any failure sets the summary to null, so callers must check the return value.
        theErrorMessage = new ErrorMessage(exc);
        theSummaryText = null;
        return false;
      }
    }

    #endregion
  }
}
