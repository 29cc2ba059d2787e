/*
 * Holds one archiving policy row from ERP_ARC_PLCY, mapped through field attributes, and runs it.
 * GetSummary reports the policy by its name alone. Esegui runs the stored QUERY_SQL with no
 * parameters, turns each result row into a RECO, checks that the row's SCHDMODN_TXG matches this
 * policy's MODELNUM_TXG, and asks that RECO to copy itself using this policy. Progress reporting
 * is optional, and every failure comes back as false plus an ErrorMessage rather than an
 * exception.
 */
using Beltevan.SDK.Core.Modules.ARC.Queries;
using Beltevan.SDK.Core.Modules.ARC.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.ARC.Classes
{
  /// <summary>
  ///  Archiving policy definition.
  /// </summary>
  [TableBinding("ERP_ARC_PLCY", false, true, false)]
  [ModelNumber("TELNEREX-PRJ-ERP-ARC-PLCY")]
  public class PLCY : Platform.Data.BoundEntity
  {
    /// <Numero_Parte>PN3396AD</Numero_Parte>
    [PartNumber("PN3396AD")]
    [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
    [FieldRuleString("TXG", true)]
    public string NOME_TXG;

    /// <Numero_Parte>PN4396AD</Numero_Parte>
    [PartNumber("PN4396AD")]
    [FieldBinding("MODELNUM_TXG", null, false, true, "Model Number")]
    [FieldRuleString("TXG", true)]
    public string MODELNUM_TXG;

    /// <Numero_Parte>PN5396AD</Numero_Parte>
    [PartNumber("PN5396AD")]
    [FieldBinding("MAPPAXML_TXX", null, true, true, "Mappa XML")]
    [FieldRuleString("TXX", true)]
    public string MAPPAXML_TXX;

    /// <Numero_Parte>PN6396AD</Numero_Parte>
    [PartNumber("PN6396AD")]
    [FieldBinding("QUERY____SQL", null, true, true, "Query SQL")]
    [FieldRuleString("SQL", true)]
    public string QUERY_SQL;

    /// <Numero_Parte>PN7396AD</Numero_Parte>
    [PartNumber("PN7396AD")]
    [FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
    [FieldRuleBoolean("SNG", false)]
    public bool ATTIVA_SNG;

    /// <Numero_Parte>PN9396AD</Numero_Parte>
    [PartNumber("PN9396AD")]
    [FieldBinding("SECURITY_SNG", null, true, true, "Security")]
    [FieldRuleBoolean("SNG", false)]
    public bool SECURITY_SNG;

    /// <Numero_Parte>QN0396AD</Numero_Parte>
    [PartNumber("QN0396AD")]
    [FieldBinding("WORKFLOW_SNG", null, true, true, "Workflow")]
    [FieldRuleBoolean("SNG", false)]
    public bool WORKFLOW_SNG;

    /// <Numero_Parte>QN1396AD</Numero_Parte>
    [PartNumber("QN1396AD")]
    [FieldBinding("LOG______SNG", null, true, true, "Log")]
    [FieldRuleBoolean("SNG", false)]
    public bool LOG_SNG;

    /// <Numero_Parte>QN8396AD</Numero_Parte>
    [PartNumber("QN8396AD")]
    [FieldBinding("USETRANS_SNG", null, true, true, "Utilizza Transazione nel processo di Archiviazione")]
    [FieldRuleBoolean("SNG", false)]
    public bool USETRANS_SNG;

    /// <Numero_Parte>BN5396BD</Numero_Parte>
    [PartNumber("BN5396BD")]
    [FieldBinding("PRIORITA_ING", null, true, true, "Priorità")]
    [FieldRuleNumeric("ING", 0)]
    public long PRIORITA_ING;

    /// <inheritdoc />
    /// <summary>
    ///  Ottenere un testo di descrizione sintetica del modello.
    /// </summary>
    /// <param name="theSqlTransaction"></param>
    /// <param name="theSummaryText"></param>
    /// <param name="theErrorMessage"></param>
    /// <returns></returns>
    public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
    {
      // The summary is NOME_TXG exactly as stored, so an unset name gives true with a null text.
      try
      {
        theSummaryText = NOME_TXG;
        theErrorMessage = null;
        return true;
      }
      catch (Exception tException)
      {
        theErrorMessage = new ErrorMessage(tException);
        theSummaryText = null;
        return false;
      }
    }

    /// --------------------------------------------------------------------------------------------------
    /// <summary>
    ///   Eseguo la ricerca associato alla policy caricata.
    /// </summary>
    // ---------------------------------------------------------------------------------------------------
    public bool Esegui(IProgressManager theProgressManager, out ErrorMessage theErrorMessage)
    {
      try
      {
        theErrorMessage = null;
        // ReadCustomTable's out argument always replaces this instance, so the rows iterated are
        // the ones the driver returns.
        DataTable tDataTableRes = new DataTable();
        //
        //  CHIAMO LA "QUERY_SQL" PER CREARE LA TABELLA CHE MI CONTIENE I SOGGETTI DA ARCHIVIARE
        //
        if (!SqlServerDriver.ReadCustomTable(QUERY_SQL, new System.Collections.Generic.List<SqlParameter>(), out tDataTableRes, out theErrorMessage))
          throw new ErrorMessageException(theErrorMessage);

        // The progress total is the result row count; with a null manager every progress call is
        // skipped.
        if (theProgressManager != null)
          theProgressManager.StartProgress("Archiviazione Record", tDataTableRes.Rows.Count);

        try
        {
          //
          //  CICLO TUTTI I RECORD DA ARCHIVIARE
          //
          foreach (DataRow tDataRowTemp in tDataTableRes.Rows)
          {
            RECO tRECO = new RECO();
            // Each row fills a fresh RECO, so the columns returned by QUERY_SQL are what the
            // record works from.
            tRECO.LoadFromDataRow(tDataRowTemp);

            // Both sides are upper-cased, making the match case-insensitive: "arc-x" against
            // "ARC-X" passes. A null on either side throws, which the outer catch turns into
            // false.
            if (tRECO.SCHDMODN_TXG.ToUpper() != this.MODELNUM_TXG.ToUpper())
            {
              theErrorMessage = new ErrorMessage("Model Nunber dichiarato non corrispondente (" + tRECO.SCHDMODN_TXG.ToUpper() + " - " + this.MODELNUM_TXG.ToUpper() + ")");
              // The first mismatch stops the run; rows already copied stay copied, and the finally
              // block still ends progress.
              return false;
            }

            // The failure is rethrown as an exception, so the caller receives a new ErrorMessage
            // built by the outer catch from that exception.
            if (!tRECO.CopyToFolder(this, out theErrorMessage))
              throw new ErrorMessageException(theErrorMessage);

            // When the manager asks to stop, the loop breaks but the method still returns true, so
            // a cancelled run reads as success.
            if (theProgressManager != null && !theProgressManager.ProgressAndContinue())
              break;
          }
        }
        catch (Exception tException)
        {
          // Any failure inside the loop reaches the outer catch, which reports it as false.
          throw tException;
        }
        finally
        {
          // This pairs with StartProgress on every exit path after it. A failed query never
          // reaches this try, so StartProgress was never called there and no EndProgress is
          // needed.
          if (theProgressManager != null)
            theProgressManager.EndProgress();
        }
        return true;
      }
      catch (Exception tException)
      {
        theErrorMessage = new ErrorMessage(tException);
        return false;
      }
    }
  }
}
