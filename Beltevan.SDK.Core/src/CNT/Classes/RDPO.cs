using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.CNT.Queries;
using Beltevan.SDK.Core.Modules.TAX.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
  /// <summary>
  /// Classe che rappresenta una entità aggregata del MODELLO DEI DATI: Ripartizione
  /// </summary>
  [TableBinding("MDL_CNT_RDPO", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CNT-RDPO")]
	public class RDPO : BoundEntity
  {
    #region PROPERTIES

    /// <summary>Proprietà: Id Rapporto Altri Oneri</summary>
		[FieldBinding("IDDPON___UID", null, false, false, "Id Rapporto Altri Oneri")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(DPON))]
		[PartNumber("IN5376LD")]
		public string IDDPON_UID;

    /// <summary>Proprietà: Importo</summary>
		[FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
		[FieldRuleNumeric("IMP", 0)]
		[PartNumber("NN6376LD")]
		public decimal IMPORTO_IMP = 000000000.000000M;

    /// <summary>Proprietà: Percentuale</summary>
		[FieldBinding("PERCENT__ALI", null, true, true, "Percentuale")]
		[FieldRuleNumeric("ALI", 0)]
		[PartNumber("NN7376LD")]
		public decimal PERCENT_ALI = 000000000.000000M;

    /// <summary>Proprietà: Id Conto di Addebito</summary>
		[FieldBinding("IDNCNTDE_UID", null, true, true, "Id Conto di Addebito")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(NCNT))]
		[PartNumber("ON7376LD")]
		public string IDNCNTDE_UID;

    /// <summary>Proprietà: Id Tipo di Imposta di Addebito</summary>
		[FieldBinding("IDTIPODE_UID", null, true, true, "Id Tipo di Imposta di Addebito")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(TIPO))]
		[PartNumber("ON8376LD")]
		public string IDTIPODE_UID;

    /// <summary>Proprietà: Id Contatto di Addebito</summary>
		[FieldBinding("IDCONTDE_UID", null, true, true, "Id Contatto di Addebito")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(CONT))]
		[PartNumber("ON9376LD")]
		public string IDCONTDE_UID;

    /// <summary>Proprietà: Id Contatto di Accredito</summary>
		[FieldBinding("IDCONTCR_UID", null, true, true, "Id Contatto di Accredito")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(CONT))]
		[PartNumber("PN0376LD")]
		public string IDCONTCR_UID;

    /// <summary>Proprietà: Id Conto di Accredito</summary>
		[FieldBinding("IDNCNTCR_UID", null, true, true, "Id Conto di Accredito")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(NCNT))]
		[PartNumber("PN1376LD")]
		public string IDNCNTCR_UID;

    /// <summary>Proprietà: Id Tipo di Imposta di Accredito</summary>
		[FieldBinding("IDTIPOCR_UID", null, true, true, "Id Tipo di Imposta di Accredito")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(TIPO))]
		[PartNumber("PN2376LD")]
		public string IDTIPOCR_UID;

    /// <summary>Proprietà: Ripartizione Derivata per Maggiorazione Importo Onere</summary>
		[FieldBinding("DERIVATA_SNG", null, true, true, "Ripartizione Derivata per Maggiorazione Importo Onere")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("ON2376LD")]
		public bool DERIVATA_SNG;

    /// <summary>Proprietà: Posticipata</summary>
		[FieldBinding("POSTICIP_SNG", null, true, true, "Posticipata")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("ON3376LD")]
		public bool POSTICIP_SNG;

    /// <summary>Proprietà: Giorni di Anticipo o Posticipo</summary>
		[FieldBinding("GGANTPOS_ING", null, true, true, "Giorni di Anticipo o Posticipo")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("ON4376LD")]
		public long GGANTPOS_ING;

    /// <summary>Proprietà: Nome</summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("RN6376LD")]
		public string NOME_TXG;

    /// <summary>Proprietà: Codice</summary>
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("SN4376LD")]
		public string CODICE_TXC;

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
      // Runs before insertion. On each side exactly one of account, tax type or contact may be
      // set.
      try
      {
        // Verifica che, solo un riferimento di Addebito sia presente
        int lNumeroRiferimentiAddebito = 0;
        if(this.IDNCNTDE_UID != null)
          lNumeroRiferimentiAddebito++;
        // Tax type counts as a third possible debit target. Setting it together with an account or
        // a contact gives a count of 2 or more and fails.
        if(this.IDTIPODE_UID != null)
          lNumeroRiferimentiAddebito++;
        if(this.IDCONTDE_UID != null)
          lNumeroRiferimentiAddebito++;
        // For example, account + tax type + contact gives 3 and is rejected. Only a count of
        // exactly 1 passes.
        if(lNumeroRiferimentiAddebito != 1)
        {
          // The debit side is checked first, so when both sides are invalid only the debit message
          // is returned.
          theErrorMessage = new ErrorMessage("Errore! La Ripartizione deve contenere un unico riferimento per l'Addebito.");
          return false;
        }

        // Verifica che, solo un riferimento di Accredito sia presente
        int lNumeroRiferimentiAccredito = 0;
        if(this.IDNCNTCR_UID != null)
          lNumeroRiferimentiAccredito++;
        // The credit side accepts the same three kinds of reference as the debit side.
        if(this.IDTIPOCR_UID != null)
          lNumeroRiferimentiAccredito++;
        if(this.IDCONTCR_UID != null)
          lNumeroRiferimentiAccredito++;
        // A null value is the only value treated as absent, so empty strings count as set.
        if(lNumeroRiferimentiAccredito != 1)
        {
          theErrorMessage = new ErrorMessage("Errore! La Ripartizione deve contenere un unico riferimento per l'Accredito.");
          return false;
        }

        // Base validation runs only after both sides hold exactly one reference.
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
      // Same rule as on insert, repeated so that updates keep exactly one reference per side. Any
      // change to the rule must be made in both methods.
      try
      {
        // Verifica che, solo un riferimento di Addebito sia presente
        int lNumeroRiferimentiAddebito = 0;
        if(this.IDNCNTDE_UID != null)
          lNumeroRiferimentiAddebito++;
        if(this.IDTIPODE_UID != null)
          lNumeroRiferimentiAddebito++;
        if(this.IDCONTDE_UID != null)
          lNumeroRiferimentiAddebito++;
        // Rejects 0, 2 or 3 debit references on update.
        if(lNumeroRiferimentiAddebito != 1)
        {
          theErrorMessage = new ErrorMessage("Errore! La Ripartizione deve contenere un unico riferimento per l'Addebito.");
          return false;
        }

        // Verifica che, solo un riferimento di Accredito sia presente
        int lNumeroRiferimentiAccredito = 0;
        if(this.IDNCNTCR_UID != null)
          lNumeroRiferimentiAccredito++;
        if(this.IDTIPOCR_UID != null)
          lNumeroRiferimentiAccredito++;
        if(this.IDCONTCR_UID != null)
          lNumeroRiferimentiAccredito++;
        // Rejects 0, 2 or 3 credit references on update.
        if(lNumeroRiferimentiAccredito != 1)
        {
          theErrorMessage = new ErrorMessage("Errore! La Ripartizione deve contenere un unico riferimento per l'Accredito.");
          return false;
        }

        // Base update logic is reached only when both sides are valid.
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
