using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT.Queries;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
  /// <summary>
  /// Classe che rappresenta una entità aggregata del MODELLO DEI DATI: Quesito
  /// </summary>
  [TableBinding("MDL_CNT_QCQS", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CNT-QCQS")]
	public class QCQS : BoundEntity
  {
    #region PROPERTIES

    /// <summary>Proprietà: Id Capitolo Questionario Albo Fornitori</summary>
		[FieldBinding("IDQCAP___UID", null, false, false, "Id Capitolo Questionario Albo Fornitori")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(QCAP))]
		[PartNumber("LN0396BD")]
		public string IDQCAP_UID;

    /// <summary>Proprietà: Id Quesito del Capitolo di riferimento</summary>
		[FieldBinding("IDQCQS___UID", null, true, true, "Id Quesito del Capitolo di riferimento")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(QCQS))]
		[PartNumber("LN8396BD")]
		public string IDQCQS_UID;

    /// <summary>Proprietà: Posizione</summary>
		[FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("LN1396BD")]
		public long POSIZION_ING;

    /// <summary>Proprietà: Domanda</summary>
		[FieldBinding("DOMANDA__TXX", null, true, true, "Domanda")]
		[FieldRuleString("TXX", true, null)]
		[PartNumber("LN2396BD")]
		public string DOMANDA_TXX;

    /// <summary>Proprietà: Descrizione</summary>
		[FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("LN3396BD")]
		public string DESCRIZ_TXX;

    /// <summary>Proprietà: Tipo</summary>
		[FieldBinding("TIPO_____ING", null, true, true, "Tipo")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("LN6396BD")]
		public long TIPO_ING;

    /// <summary>Proprietà: Valore Minimo</summary>
		[FieldBinding("VALMIN___NMC", null, true, true, "Valore Minimo")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
		[PartNumber("LN4396BD")]
		public decimal VALMIN_NMC = 000000000.000000M;

    /// <summary>Proprietà: Valore Massimo</summary>
		[FieldBinding("VALMAX___NMC", null, true, true, "Valore Massimo")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
		[PartNumber("LN5396BD")]
		public decimal VALMAX_NMC = 000000000.000000M;

    /// <summary>Proprietà: Elenco predefinito</summary>
		[FieldBinding("ELENPRED_TXX", null, true, true, "Elenco predefinito")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("LN7396BD")]
		public string ELENPRED_TXX;

    /// <summary>Proprietà: Non Applicabilità ammessa</summary>
		[FieldBinding("NAADMIT__SNG", null, true, true, "Non Applicabilità ammessa")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("MN1396BD")]
		public bool NAADMIT_SNG;

    /// <summary>Proprietà: Valore Minimo dipendenza</summary>
		[FieldBinding("VALMINDP_NMC", null, true, true, "Valore Minimo dipendenza")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
		[PartNumber("LN9396BD")]
		public decimal VALMINDP_NMC = 000000000.000000M;

    /// <summary>Proprietà: Valore Massimo dipendenza</summary>
		[FieldBinding("VALMAXDP_NMC", null, true, true, "Valore Massimo dipendenza")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
		[PartNumber("MN0396BD")]
		public decimal VALMAXDP_NMC = 000000000.000000M;

    #endregion

    #region METHODS

    /// <summary>
    /// Metodo che calcola l'intero sommario relativo all'entità
    /// </summary>
    /// <param name="theSqlTransaction">Transazione Sql di scrittura</param>
    /// <param name="theSummaryText">Testo sommario restituito</param>
    /// <param name="theErrorMessage">Messaggio di errore in ouput nel caso di fallimento</param>
    /// <returns>Valore restituito: sommario determinato con successo</returns>
    public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
    {
      // Summary format is "<chapter title> - <first 50 characters of the question>". A question of
      // 120 characters contributes only characters 0..49.
      try
      {
        // The parent chapter is loaded only to get its title. This read runs inside the given
        // transaction, like the other reads in this class.
        QCAP lQCAP = new QCAP();
        lQCAP.ID_RGD = this.IDQCAP_UID;
        if(!lQCAP.Read(theSqlTransaction, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        // If the chapter title is null, the string concatenation below treats it as empty, so the
        // summary starts with " - ".
        theSummaryText = lQCAP.TITOLO_TXG;

        // Di solito si utilizzano i primi 50 caratteri della Domanda
        string lDomanda = null;
        // A null question text throws here. The catch below turns that into a false result with a
        // null summary text.
        if(this.DOMANDA_TXX.Length <= 50)
          lDomanda = this.DOMANDA_TXX;
        else
          lDomanda = this.DOMANDA_TXX.Substring(0, 50);

        // Questions of 50 characters or fewer are used whole, so the summary never exceeds title
        // length plus 53 characters.
        theSummaryText += " - " + lDomanda;

        return true;
      }
      catch(Exception exc)
      {
        // Every failure, including a failed chapter read, ends here. The summary is set to null,
        // so callers must check the return value before using the text.
        theErrorMessage = new ErrorMessage(exc);
        theSummaryText = null;
        return false;
      }
    }

    /// <summary>
    /// Calcola la posizione del Quesito o verifica che quella specificata non sia già occupata
    /// </summary>
    /// <param name="theSqlTransaction">Transazione corrente</param>
    /// <param name="theErrorMessage">Messaggio di errore in ouput nel caso di fallimento</param>
    /// <returns>Esito del metodo</returns>
    protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
    {
      // Runs before insertion. A zero position means "append to the chapter". A nonzero position
      // must not be taken by any other question of the same chapter.
      try
      {
        // Se la Posizione non specificata, questo Quesito viene accodato
        if(this.POSIZION_ING == 0)
        {
          // Zero is the only value treated as "not specified". Any nonzero value, including a
          // negative one, goes through the duplicate check instead.
          long lPosizioneMassima;
          if(!this.GetLastPositionNumber(theSqlTransaction, out lPosizioneMassima, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);

          // The position is overwritten with whatever value the chapter query returns. This
          // happens before base.OnBeforeCreate runs, so later checks see the assigned value.
          this.POSIZION_ING = lPosizioneMassima;
        }
        // Se la Posizione è specificata, bisogna verificare che non sia già occupata
        else
        {
          // The chapter is read inside the same transaction. Rows written earlier in this
          // transaction are therefore visible to the duplicate scan.
          QCAP lQCAP = new QCAP();
          lQCAP.ID_RGD = this.IDQCAP_UID;
          if(!lQCAP.Read(theSqlTransaction, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);

          QCQS lQCQS = new QCQS();
          DataTable lQCQSTable = new DataTable();
          // Loads every question of the chapter through the IDQCAP___UID parent link. An empty
          // chapter gives no rows, so any explicit position is accepted.
          if(!lQCQS.Read(new BoundEntity.ParentReference(lQCAP, "IDQCAP___UID"), lQCQSTable, theSqlTransaction, out theErrorMessage))
            throw new ErrorMessageException(theErrorMessage);

          foreach(DataRow lDataRow in lQCQSTable.Rows)
          {
            QCQS lQCQSPresente = new QCQS();
            // Each row is loaded into a full entity only to compare its position.
            lQCQSPresente.LoadFromDataRow(lDataRow);

            // Only an exact match on position blocks insertion. Gaps and out-of-order positions
            // are allowed.
            if(lQCQSPresente.POSIZION_ING == this.POSIZION_ING)
            {
              theErrorMessage = new ErrorMessage("Attenzione! Posizione del Quesito non assegnabile in quanto già presente.");
              // A taken position is reported as a normal failure, not an exception. Base
              // validation is then skipped.
              return false;
            }
          }
        }

        // Base creation logic runs only after the position has been resolved or checked.
        return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
      }
      catch(Exception exc)
      {
        theErrorMessage = new ErrorMessage(exc);
        return false;
      }
    }

    #endregion

    #region UI METHODS

    /// <summary>
    /// Metodo di ausilio all'interfaccia per l'enumerazione degli elementi selezionabili per la proprietà
	  /// </summary>
    /// <param name="theCustomData">Oggetto contente dati accessori specifici</param>
    /// <param name="theParentKeys">Chiavi dell'oggetto padre in input</param>
    /// <param name="theListaTipi">Output: lista dei tipi trovti sotto forma di coppia Valore/Nome Leggibile</param>
    /// <param name="theDefaultValue">Output: valore predefinito</param>
    /// <param name="theErrorMessage">Output: messaggio di errore</param>
    /// <returns>Esito del metodo</returns>
    public bool UIGetListaTipi(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipi, out object theDefaultValue, out ErrorMessage theErrorMessage)
    {
      // The answer type codes offered to the UI are 1=Text, 2=Yes/No, 3=Numeric, 4=Currency. They
      // are boxed as long so they match the long type of TIPO_ING.
      try
      {
        theErrorMessage = null;
        // There is no default, so the UI must require an explicit choice of type.
        theDefaultValue = null;
        theListaTipi = new List<KeyValuePair<object, string>>();

        // The list order is the display order. Any stored TIPO_ING value must be one of these four
        // codes to show a readable name.
        theListaTipi.Add(new KeyValuePair<object, string>(1L, "Testo"));
        theListaTipi.Add(new KeyValuePair<object, string>(2L, "Si/No"));
        theListaTipi.Add(new KeyValuePair<object, string>(3L, "Numerico"));
        theListaTipi.Add(new KeyValuePair<object, string>(4L, "Valuta"));

        return true;
      }
      catch(Exception exc)
      {
        theErrorMessage = new ErrorMessage(exc);
        theListaTipi = null;
        theDefaultValue = null;
        return false;
      }
    }

    #endregion

    #region SERVICE METHODS

    /// <summary>
    /// Metodo che determina l'ultima posizione dei Quesiti del Capitolo
    /// </summary>
    /// <param name="theSqlTransaction">Transazione corrente</param>
    /// <param name="theLastPositionNumber">Output: ultimo numero di posizione trovato</param>
    /// <param name="theErrorMessage">Messaggio di errore in ouput nel caso di fallimento</param>
    /// <returns>Esito del metodo</returns>
		private bool GetLastPositionNumber(SqlTransaction theSqlTransaction, out long theLastPositionNumber, out ErrorMessage theErrorMessage)
		{
			try
			{
        // The query is scoped to this question's chapter, so IDQCAP_UID must be set before create.
        GETLASTPOSIZIONEQUESITONUMBER lGetLastPositionNumber = new GETLASTPOSIZIONEQUESITONUMBER();
        lGetLastPositionNumber.INPUT_ID_CAPITOLO.Value = this.IDQCAP_UID;

        DataTable lLastPositionNumberTable = null;
        if(!SqlServerDriver.ReadCustomTable(lGetLastPositionNumber, theSqlTransaction, out lLastPositionNumberTable, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        // Expects at least one row whose first column is a boxed long. An empty result or a
        // different SQL type (for example int or DBNull) throws, and the catch returns false with
        // position 0.
        theLastPositionNumber = (long) lLastPositionNumberTable.Rows[0][0];
        return true;
			}
			catch(Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
        theLastPositionNumber = 0;
				return false;
			}
    }

    #endregion
  }
}
