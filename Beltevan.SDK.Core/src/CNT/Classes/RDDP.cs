using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.CNT.Queries;
using Beltevan.SDK.Core.Modules.SEG.Classes;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
  /// <summary>
  /// Classe che rappresenta una entità aggregata del MODELLO DEI DATI: Ripartizione Derivata
  /// </summary>
  [TableBinding("MDL_CNT_RDDP", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CNT-RDDP")]
	public class RDDP : BoundEntity
  {
    #region PROPERTIES

    /// <summary>Proprietà: Id Rapporto Altri Proventi</summary>
		[FieldBinding("IDDDPR___UID", null, false, false, "Id Rapporto Altri Proventi")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(DDPR))]
		[PartNumber("JN6376LD")]
		public string IDDDPR_UID;

    /// <summary>Proprietà: Importo</summary>
		[FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
		[FieldRuleNumeric("IMP", 0)]
		[PartNumber("ON0376LD")]
		public decimal IMPORTO_IMP = 000000000.000000M;

    /// <summary>Proprietà: Percentuale</summary>
		[FieldBinding("PERCENT__ALI", null, true, true, "Percentuale")]
		[FieldRuleNumeric("ALI", 0)]
		[PartNumber("ON1376LD")]
		public decimal PERCENT_ALI = 000000000.000000M;

    /// <summary>Proprietà: Id Contatto di Accredito</summary>
		[FieldBinding("IDCONTCR_UID", null, true, true, "Id Contatto di Accredito")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(CONT))]
		[PartNumber("UN9376LD")]
		public string IDCONTCR_UID;

    /// <summary>Proprietà: Id Contatto di Addebito</summary>
		[FieldBinding("IDCONTDE_UID", null, true, true, "Id Contatto di Addebito")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(CONT))]
		[PartNumber("VN0376LD")]
		public string IDCONTDE_UID;

    /// <summary>Proprietà: Id Conto di Accredito</summary>
		[FieldBinding("IDNCNTCR_UID", null, true, true, "Id Conto di Accredito")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(NCNT))]
		[PartNumber("VN1376LD")]
		public string IDNCNTCR_UID;

    /// <summary>Proprietà: Id Conto di Addebito</summary>
		[FieldBinding("IDNCNTDE_UID", null, true, true, "Id Conto di Addebito")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(NCNT))]
		[PartNumber("VN2376LD")]
		public string IDNCNTDE_UID;

    /// <summary>Proprietà: Codice</summary>
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("UN4376LD")]
		public string CODICE_TXC;

    /// <summary>Proprietà: Ripartizione Derivata per Maggiorazione Importo Provento</summary>
		[FieldBinding("DERIVATA_SNG", null, true, true, "Ripartizione Derivata per Maggiorazione Importo Provento")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("UN5376LD")]
		public bool DERIVATA_SNG;

    /// <summary>Proprietà: Giorni di Anticipo o Posticipo</summary>
		[FieldBinding("GGANTPOS_ING", null, true, true, "Giorni di Anticipo o Posticipo")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("UN6376LD")]
		public long GGANTPOS_ING;

    /// <summary>Proprietà: Nome</summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("UN7376LD")]
		public string NOME_TXG;

    /// <summary>Proprietà: Posticipata</summary>
		[FieldBinding("POSTICIP_SNG", null, true, true, "Posticipata")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("UN8376LD")]
		public bool POSTICIP_SNG;

    #endregion

    #region METHODS

    /// <summary>
    /// Metodo locale di verifica consistenza prima dell'inserimento
    /// </summary>
    /// <param name="theSqlTransaction">Transazione Sql di scrittura</param>
    /// <param name="theErrorMessage">Messaggio di errore in ouput nel caso di fallimento</param>
    /// <returns>Esito del metodo</returns>
    protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      // Runs before insertion. Exactly one debit target (account or contact) and exactly one
      // credit target must be set. Zero or two on either side rejects the record.
      try
      {
        // Verifica che, solo un riferimento di Addebito sia presente
        int lNumeroRiferimentiAddebito = 0;
        // Only null counts as absent. An empty string still counts as a reference.
        if(this.IDNCNTDE_UID != null)
          lNumeroRiferimentiAddebito++;
        if(this.IDCONTDE_UID != null)
          lNumeroRiferimentiAddebito++;

        // For example, account set and contact set gives a count of 2 and fails. Neither set gives
        // 0 and also fails.
        if(lNumeroRiferimentiAddebito != 1)
        {
          // The debit side is checked first, so when both sides are wrong only the debit message
          // is reported.
          theErrorMessage = new ErrorMessage("Errore! La Ripartizione deve contenere un unico riferimento per l'Addebito.");
          return false;
        }

        // Verifica che, solo un riferimento di Accredito sia presente
        int lNumeroRiferimentiAccredito = 0;
        // The credit side counts the same two reference kinds as the debit side.
        if(this.IDNCNTCR_UID != null)
          lNumeroRiferimentiAccredito++;
        if(this.IDCONTCR_UID != null)
          lNumeroRiferimentiAccredito++;

        if(lNumeroRiferimentiAccredito != 1)
        {
          theErrorMessage = new ErrorMessage("Errore! La Ripartizione deve contenere un unico riferimento per l'Accredito.");
          return false;
        }

        // Base validation is reached only when both sides hold exactly one reference.
        return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
      }
      catch(Exception exc)
      {
        theErrorMessage = new ErrorMessage(exc);
        return false;
      }
    }

    /// <summary>
    /// Metodo locale di verifica consistenza prima dell'aggiornamento
    /// </summary>
    /// <param name="theSqlTransaction">Transazione Sql di scrittura</param>
    /// <param name="theErrorMessage">Messaggio di errore in ouput nel caso di fallimento</param>
    /// <returns>Esito del metodo</returns>
    protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      // Same rule as OnBeforeCreate, repeated for updates, so a later edit cannot clear or double
      // a reference. Any change to the rule must be made in both methods.
      try
      {
        // Verifica che, solo un riferimento di Addebito sia presente
        int lNumeroRiferimentiAddebito = 0;
        // Counts the references set on the entity at update time, not the values stored in the
        // database.
        if(this.IDNCNTDE_UID != null)
          lNumeroRiferimentiAddebito++;
        if(this.IDCONTDE_UID != null)
          lNumeroRiferimentiAddebito++;

        // As on insert, 0 or 2 debit references reject the update.
        if(lNumeroRiferimentiAddebito != 1)
        {
          theErrorMessage = new ErrorMessage("Errore! La Ripartizione deve contenere un unico riferimento per l'Addebito.");
          return false;
        }

        // Verifica che, solo un riferimento di Accredito sia presente
        int lNumeroRiferimentiAccredito = 0;
        if(this.IDNCNTCR_UID != null)
          lNumeroRiferimentiAccredito++;
        if(this.IDCONTCR_UID != null)
          lNumeroRiferimentiAccredito++;

        if(lNumeroRiferimentiAccredito != 1)
        {
          theErrorMessage = new ErrorMessage("Errore! La Ripartizione deve contenere un unico riferimento per l'Accredito.");
          return false;
        }

        // Base update validation runs only after both sides pass.
        return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
      }
      catch(Exception exc)
      {
        theErrorMessage = new ErrorMessage(exc);
        return false;
      }
    }

    #endregion
  }
}
