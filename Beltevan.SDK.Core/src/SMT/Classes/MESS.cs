/*
 * Keeps message rows in SYS_SMT_MESS: sender, recipient and reply-to addresses, subject, body
 * text, HTML flag, priority, and a state that the JOBS hooks write back into it. Deleting a
 * message first deletes every JOBS row whose IDMESSAG_UID points at it, within the caller's
 * transaction. The summary takes its date from the RECO row with the same ID_RGD, and opens its
 * own transaction when the caller passes none. The remaining methods run custom queries: two keyed
 * by this message's ID_RGD and one with no parameters.
 */
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SMT.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SMT.Classes
{

   //-------------------------------------------------------------------------------------------    

   [TableBinding("SYS_SMT_MESS", false, false, false)]
   [ModelNumber("MSTSYS-PRJ-ERP-SMT-MESS")]
   public class MESS : Platform.Data.BoundEntity
   {
      #region FIELDs

      [FieldBinding("MAILDEST_EML", null, false, true, "Email del Destinatario")]
      [FieldRuleString("EML", true, null)]
      [PartNumber("AN9366SD")]
      public string MAILDEST_EML;


      [FieldBinding("IDENTITY_UID", null, false, false, "Id Entità collegata")]
      [FieldRuleString("UID", false, null)]
      [PartNumber("UN8366XD")]
      public string IDENTITY_UID;


      /// <summary>
      /// Written by the JOBS hooks after a job create or update and after a job delete, so it
      /// carries a job's state.
      /// </summary>
      [FieldBinding("STATO____TXC", null, true, false, "Stato")]
      [FieldRuleString(0, 10, null, false, null)]
      [PartNumber("TN7366SD")]
      public string STATO_TXC;


      [FieldBinding("HTML_____SNG", null, false, true, "HTML")]
      [FieldRuleBoolean("SNG", false)]
      [PartNumber("BN1366SD")]
      public bool HTML_SNG;


      [FieldBinding("OGGETTO__TXG", null, false, true, "Oggetto")]
      [FieldRuleString("TXG", true, null)]
      [PartNumber("AN7366SD")]
      public string OGGETTO_TXG;


      [FieldBinding("MAILREPL_EML", null, false, true, "Email di ReplayTo")]
      [FieldRuleString("EML", false, null)]
      [PartNumber("BN2366SD")]
      public string MAILREPL_EML;


      [FieldBinding("PRIORITA_NMC", null, false, true, "Priorità")]
      [FieldRuleNumeric(1, 5, 0, 1)]
      [PartNumber("BN3366SD")]
      public decimal PRIORITA_NMC = 1;
      #region enum ListaPriorita

      //-------------------------------------------------------------------------------------------    

      public bool UIGetListaPriorita(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaPriorita, out object theDefaultValue, out ErrorMessage theErrorMessage)
      {
         try
         {
            theErrorMessage = null;
            theDefaultValue = null;
            theListaPriorita = new List<KeyValuePair<object, string>>();

            theListaPriorita.Add(new KeyValuePair<object, string>(1m, "Minima"));
            theListaPriorita.Add(new KeyValuePair<object, string>(2m, "Bassa"));
            theListaPriorita.Add(new KeyValuePair<object, string>(3m, "Media"));
            theListaPriorita.Add(new KeyValuePair<object, string>(4m, "Alta"));
            theListaPriorita.Add(new KeyValuePair<object, string>(5m, "Massima"));

            return true;
         }
         catch (Exception Excp)
         {
            theErrorMessage = new ErrorMessage(Excp);
            theListaPriorita = null;
            theDefaultValue = null;
            return false;
         }
      }
      #endregion


      [FieldBinding("MAILMITT_EML", null, false, true, "Email del Mittente")]
      [FieldRuleString("EML", true, null)]
      [PartNumber("BN0366SD")]
      public string MAILMITT_EML;


      [FieldBinding("TESTO____TXX", null, false, true, "Testo")]
      [FieldRuleString("TXX", false, null)]
      [PartNumber("AN8366SD")]
      public string TESTO_TXX;



      #endregion



      #region METHODs

      /// <summary>
      /// Produces "Destinatario: &lt;recipient&gt; - Data: &lt;record date&gt; - Stato:
      /// &lt;state&gt;", taking the date from the RECO row that shares this message's ID_RGD.
      /// </summary>
      public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
      {
         try
         {
            theErrorMessage = null;
            theSummaryText = "";

            SqlTransaction sqlTrans = theSqlTransaction;
            // With no caller transaction, the method opens its own and ends it itself, committing
            // on success and rolling back on any failure. A transaction supplied by the caller is
            // left for the caller to finish.
            if (theSqlTransaction == null)
               sqlTrans = SqlServerDriver.GetTransaction();
            try
            {
               // Leggo i dati del Record di questo messaggio.
               RECO Record = new RECO();
               Record.ID_RGD = this.ID_RGD;
               if (Record.Read(sqlTrans, out theErrorMessage) == false)
                  throw new ErrorMessageException(theErrorMessage);

               // REGDATA_DTR.Value throws on a null date; that takes the rollback path and ends in
               // a false return.
               theSummaryText += "Destinatario: " + this.MAILDEST_EML + " - Data: " + Record.REGDATA_DTR.Value.ToString() + " - Stato: " + this.STATO_TXC;

               if (theSqlTransaction == null)
                  SqlServerDriver.CommitTransaction(sqlTrans);
            }
            catch (Exception)
            {
               if (theSqlTransaction == null)
                  SqlServerDriver.RollbackTransaction(sqlTrans);
               // Rethrows the failure as it came; the outer catch turns it into the returned error.
               throw;
            }


            return true;
         }
         catch (Exception Excp)
         {
            theErrorMessage = new ErrorMessage(Excp);
            theSummaryText = "";
            return false;
         }
      }

      protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
      {
         try
         {
            // Delete dei JOB collegati.
            JOBS MessaggiChild = new JOBS();
            DataTable Jobs = new DataTable();
            // Reads every job linked through IDMESSAG_UID, so each one is deleted before the base
            // hook for the message runs.
            if (MessaggiChild.Read(new ParentReference(this, "IDMESSAG_UID"), Jobs, theSqlTransaction, out theErrorMessage) == false)
               throw new ErrorMessageException(theErrorMessage);
            foreach (DataRow Rw in Jobs.Rows)
            {
               // A fresh JOBS instance per row is loaded from the row and re-read by key. This
               // fills the fields the JOBS delete overrides use, such as NUMERO_ING and
               // IDMESSAG_UID, before Delete is called.
               JOBS JOB = new JOBS();
               JOB.LoadFromDataRow(Rw);
               if (JOB.Read(theSqlTransaction, out theErrorMessage) == false)
                  throw new ErrorMessageException(theErrorMessage);
               if (JOB.Delete(theSqlTransaction, null, out theErrorMessage) == false)
                  throw new ErrorMessageException(theErrorMessage);
            }

            // Reached only after all linked jobs are deleted; any failure returns false earlier.
            return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
         }
         catch (Exception Excp)
         {
            theErrorMessage = new ErrorMessage(Excp);
            return false;
         }
      }


      /// <summary>
      /// Passes this message's ID_RGD as INPUT_ID to GETFILEALLEGATOMESSAGGI, so ID_RGD must be
      /// set. The query runs without a caller transaction.
      /// </summary>
      public bool GetAllegatiMessaggi(out DataTable theDataTable, out ErrorMessage theErrorMessage)
      {
         try
         {
            theDataTable = null;

            GETFILEALLEGATOMESSAGGI Query = new GETFILEALLEGATOMESSAGGI();
            Query.INPUT_ID.Value = this.ID_RGD;

            if (SqlServerDriver.ReadCustomTable(Query, out theDataTable, out theErrorMessage) == false)
               throw new ErrorMessageException(theErrorMessage);

            return true;
         }
         catch (Exception Excp)
         {
            theErrorMessage = new ErrorMessage(Excp);
            theDataTable = null;
            return false;
         }
      }

      /// <summary>
      /// Same pattern as GetAllegatiMessaggi, using the GETFILERISORSAMESSAGGI query with this
      /// message's ID_RGD.
      /// </summary>
      public bool GetFileRisorsaMessaggi(out DataTable theDataTable, out ErrorMessage theErrorMessage)
      {
         try
         {
            theDataTable = null;

            GETFILERISORSAMESSAGGI Query = new GETFILERISORSAMESSAGGI();
            Query.INPUT_ID.Value = this.ID_RGD;

            if (SqlServerDriver.ReadCustomTable(Query, out theDataTable, out theErrorMessage) == false)
               throw new ErrorMessageException(theErrorMessage);

            return true;
         }
         catch (Exception Excp)
         {
            theErrorMessage = new ErrorMessage(Excp);
            theDataTable = null;
            return false;
         }
      }

      /// <summary>
      /// Runs GETMESSAGGILAVORABILI with no parameters and resets theErrorMessage to null after a
      /// successful read.
      /// </summary>
      public bool GetMessaggiLavorabili(out DataTable theDataTable, out ErrorMessage theErrorMessage)
      {
         try
         {
            theDataTable = null;

            GETMESSAGGILAVORABILI Query = new GETMESSAGGILAVORABILI();

            if (SqlServerDriver.ReadCustomTable(Query, out theDataTable, out theErrorMessage) == false)
               throw new ErrorMessageException(theErrorMessage);
            theErrorMessage = null;
            return true;
         }
         catch (Exception Excp)
         {
            theErrorMessage = new ErrorMessage(Excp);
            theDataTable = null;
            return false;
         }
      }
      #endregion
   }
}
