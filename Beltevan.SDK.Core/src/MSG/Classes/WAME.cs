using System;
using System.Data;

using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.MSG;
using Beltevan.SDK.Core.Modules.MSG.Queries;
using Beltevan.SDK.Core.Modules.MSG.Classes;
using Beltevan.SDK.Core.Modules.DMS;
using Beltevan.SDK.Core.Modules.DMS.Queries;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SEC;
using Beltevan.SDK.Core.Modules.SEC.Queries;
using Beltevan.SDK.Core.Modules.SEC.Classes;


namespace Beltevan.SDK.Core.Modules.MSG.Classes
{

  // TABELLA ERP_MSG_WAME - Messaggi WhatsApp
  [TableBinding("ERP_MSG_WAME", false, true, false)]
  [ModelNumber("TELNEREX-PRJ-ERP-MSG-WAME")]
  public class WAME : BoundEntity
  {
    // NOME INTERNO ERP_MSG_WAME.IDWAEP.UID (NAME COLUMN IDWAEP_UID)
    [FieldBinding("IDWAEP___UID", null, false, true, "Id Endpoint WhatsApp")]
    [FieldRuleString("UID", true, null)]
    [ParentBinding(typeof(WAEP))]
    [PartNumber("HN4396QD")]
    public string IDWAEP_UID;

    // NOME INTERNO ERP_MSG_WAME.IDFPTRHE.UID (NAME COLUMN IDFPTRHE_UID)
    [FieldBinding("IDFPTRHE_UID", null, true, true, "Id Puntatore File Intestazione")]
    [FieldRuleString("UID", false, null)]
    [ParentBinding(typeof(FPTR))]
    [PartNumber("HN5396QD")]
    public string IDFPTRHE_UID;

    // NOME INTERNO ERP_MSG_WAME.IDRECO.UID (NAME COLUMN IDRECO_UID)
    [FieldBinding("IDRECO___UID", null, false, false, "Id entitità collegata")]
    [FieldRuleString("UID", false, null)]
    [ParentBinding(typeof(RECO))]
    [PartNumber("HN6396QD")]
    public string IDRECO_UID;

    // NOME INTERNO ERP_MSG_WAME.BODY.TXX (NAME COLUMN BODY_TXX)
    [FieldBinding("BODY_____TXX", null, true, true, "Corpo del messaggio")]
    [FieldRuleString("TXX", false, null)]
    [PartNumber("GN6396QD")]
    public string BODY_TXX;

    // NOME INTERNO ERP_MSG_WAME.DESTNUMB.TXG (NAME COLUMN DESTNUMB_TXG)
    [FieldBinding("DESTNUMB_TXG", null, false, true, "Numero di destinazione")]
    [FieldRuleString("TXG", true, null)]
    [PartNumber("GN8396QD")]
    public string DESTNUMB_TXG;

    // NOME INTERNO ERP_MSG_WAME.DTSENT.DTC (NAME COLUMN DTSENT_DTC)
    [FieldBinding("DTSENT___DTC", null, true, false, "Data spedizione")]
    [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
    [PartNumber("GN9396QD")]
    [FieldStatusBinding("Inviato", "SPEDI")]
    [FieldStatusTransition("COMPL", 10, "Invia")]
    public Nullable<DateTime> DTSENT_DTC;

    // NOME INTERNO ERP_MSG_WAME.DTDELIV.DTC (NAME COLUMN DTDELIV_DTC)
    [FieldBinding("DTDELIV__DTC", null, true, false, "Data consegna")]
    [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
    [PartNumber("HN0396QD")]
    [FieldStatusBinding("Consegnato", "CONSE")]
    [FieldStatusTransition("SPEDI", 10, "Imposta come consegnato")]
    public Nullable<DateTime> DTDELIV_DTC;

    // NOME INTERNO ERP_MSG_WAME.DTREAD.DTC (NAME COLUMN DTREAD_DTC)
    [FieldBinding("DTREAD___DTC", null, true, false, "Data Lettura")]
    [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
    [PartNumber("HN1396QD")]
    [FieldStatusBinding("Letto", "LETTO")]
    [FieldStatusTransition("SPEDI", 20, "Imposta come letto")]
    [FieldStatusTransition("CONSE", 10, "Imposta come letto")]
    public Nullable<DateTime> DTREAD_DTC;

    // NOME INTERNO ERP_MSG_WAME.DTERROR.DTC (NAME COLUMN DTERROR_DTC)
    [FieldBinding("DTERROR__DTC", null, true, false, "Data di errore")]
    [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
    [PartNumber("HN2396QD")]
    [FieldStatusBinding("Errore", "ERROR")]
    [FieldStatusTransition("SPEDI", 30, "Imposta come fallito")]
    [FieldStatusTransition("CONSE", 20, "Imposta come fallito")]
    public Nullable<DateTime> DTERROR_DTC;

    // NOME INTERNO ERP_MSG_WAME.ERRORE.TXX (NAME COLUMN ERRORE_TXX)
    [FieldBinding("ERRORE___TXX", null, true, false, "Errore")]
    [FieldRuleString("TXX", false, null)]
    [PartNumber("HN3396QD")]
    public string ERRORE_TXX;

    // NOME INTERNO ERP_MSG_WAME.IDMESS.TXC (NAME COLUMN IDMESS_TXC)
    [FieldBinding("IDMESS___TXC", null, true, false, "Identificativo messaggio")]
    [FieldRuleString(0, 255, null, false, null)]
    [PartNumber("HN7396QD")]
    public string IDMESS_TXC;

    // NOME INTERNO ERP_MSG_WAME.DTCREAZ.DTR (NAME COLUMN DTCREAZ_DTR)
    [FieldBinding("DTCREAZ__DTR", "GETDATE()", false, false, "Data creazione in bozza")]
    [FieldRuleDate("DTR", true, 0L)]
    [PartNumber("HN9396QD")]
    [FieldStatusBinding("In bozza", "BOZZA")]
    [FieldStatusTransition(null, 10, "Crea in bozza")]
    public Nullable<DateTime> DTCREAZ_DTR;

    // NOME INTERNO ERP_MSG_WAME.DTCOMPL.DTC (NAME COLUMN DTCOMPL_DTC)
    [FieldBinding("DTCOMPL__DTC", null, true, true, "Data di completamento")]
    [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
    [PartNumber("IN0396QD")]
    [FieldStatusBinding("Completato", "COMPL")]
    [FieldStatusTransition("BOZZA", 10, "Completa")]
    public Nullable<DateTime> DTCOMPL_DTC;

    // NOME INTERNO ERP_MSG_WAME.TEMPLATE.TXG (NAME COLUMN TEMPLATE_TXG)
    [FieldBinding("TEMPLATE_TXG", null, true, true, "Nome del template")]
    [FieldRuleString("TXG", false, null)]
    [PartNumber("IN3396QD")]
    public string TEMPLATE_TXG;

    // NOME INTERNO ERP_MSG_WAME.HEADPARM.TXX (NAME COLUMN HEADPARM_TXX)
    [FieldBinding("HEADPARM_TXX", null, true, true, "Parametri intestazione")]
    [FieldRuleString("TXX", false, null)]
    [PartNumber("IN4396QD")]
    public string HEADPARM_TXX;

    // NOME INTERNO ERP_MSG_WAME.BODYPARM.TXX (NAME COLUMN BODYPARM_TXX)
    [FieldBinding("BODYPARM_TXX", null, true, true, "Parametri corpo")]
    [FieldRuleString("TXX", false, null)]
    [PartNumber("IN5396QD")]
    public string BODYPARM_TXX;

    /// <summary>
    /// Builds a one-line label of the form "&lt;template or body start&gt; &gt; &lt;destination
    /// number&gt;". The template name wins whenever it is non-null, even if empty; only a null
    /// template falls back to the first 50 characters of the body. For example, a template-less
    /// message with a 200-character body to number N summarises as the body's first 50 characters,
    /// then " &gt; ", then N.
    /// </summary>
    public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
    {
      try
      {
        // If BODY_TXX and TEMPLATE_TXG are both null, the left part depends on how
        // TELNEREX_StringLeft treats null. String concatenation turns a null DESTNUMB_TXG into an
        // empty string rather than throwing.
        theSummaryText = (this.TEMPLATE_TXG != null ? this.TEMPLATE_TXG : Beltevan.SDK.Core.Platform.Utility.TELNEREX_StringLeft(BODY_TXX, 50)) + " > " + this.DESTNUMB_TXG;
        theErrorMessage = null;
        return true;
      }
      catch (Exception ex)
      {
        // Any exception is reported through theErrorMessage rather than thrown, so callers must
        // check the return value. theSummaryText is always assigned on both paths to satisfy the
        // out contract.
        theErrorMessage = new ErrorMessage(ex);
        theSummaryText = null;
        return false;
      }
    }

    /// <summary>
    /// Ricerca di un messaggio tramite il WhatsApp Id
    /// </summary>
    public bool TELNEREX_FindMessaggioByWAId(SqlTransaction theSqlTransaction, string theWAMessageId, out WAME theWAME, out ErrorMessage theErrorMessage)
    {
      // Returns true with theWAME null when no row matches, so "not found" is not an error. Only a
      // read or driver failure returns false.
      try
      {
        theErrorMessage = null;
        ///////////////////////////////////////////////////
        // Transazionale
        SqlTransaction iSqlTransaction = theSqlTransaction;
        // A transaction is opened only when the caller passed none. Commit and rollback below are
        // guarded by the same null test, so a caller's transaction is never committed or rolled
        // back here.
        if (theSqlTransaction == null) { iSqlTransaction = SqlServerDriver.GetTransaction(); }
        //
        DataTable iDataTable = null;
        try
        {
          ////////////////////////////////////////
          // Lettura
          FINDMSGBYID qWAME = new FINDMSGBYID();
          // The WhatsApp id is passed to the query unchanged; a null or empty id is sent as is.
          qWAME.INPUT_IDMESS.Value = theWAMessageId;
          //
          if (!SqlServerDriver.ReadCustomTable(qWAME, iSqlTransaction, out iDataTable, out theErrorMessage))
          {
            // Raising here routes the failure through the inner catch, so a locally opened
            // transaction is rolled back before the error propagates.
            throw new ErrorMessageException(theErrorMessage);
          }
          //
          /////////////////////
          // Commit
          if (theSqlTransaction == null) { SqlServerDriver.CommitTransaction(iSqlTransaction); }
        }
        catch (Exception)
        {
          // Only a transaction opened here is rolled back; the failure is rethrown as it came.
          if (theSqlTransaction == null) { SqlServerDriver.RollbackTransaction(iSqlTransaction); }
          throw;
        }
        ////////////////////////////////////////////
        // Processo 
        //
        if (iDataTable.Rows.Count == 1)
        {
          // A row is loaded only when exactly one matches. Zero rows, or duplicate rows for the
          // same WhatsApp id, both yield null rather than an error.
          theWAME = new WAME();
          theWAME.LoadFromDataRow(iDataTable.Rows[0]);          
        }
        else
        {
          theWAME = null;
        }
        return true;
      }
      catch (Exception ex)
      {
        // The outer catch turns every failure, including the rethrow from the inner catch, into a
        // false return with theWAME null.
        theErrorMessage = new ErrorMessage(ex);
        theWAME = null;
        return false;
      }
    }


  }


}
