/*
 * Keeps job rows in SYS_SMT_JOBS, each tied to a MESS row through IDMESSAG_UID, and keeps that
 * message's STATO_TXC in step with its jobs. On create, the job is numbered from a custom query
 * before the base create runs. After a create or update, the job's state is copied onto the
 * message. On delete, the INVI rows pointing at the job are removed first; once the job is gone,
 * the message state goes back to that of the nearest lower-numbered job. The hooks pass the
 * caller's SqlTransaction to every read and write, and each method reports failure by returning
 * false with an ErrorMessage rather than throwing.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.SMT.Queries;


namespace Beltevan.SDK.Core.Modules.SMT.Classes
{

   //-------------------------------------------------------------------------------------------    

   [TableBinding("SYS_SMT_JOBS",false,false,false)]
   [ModelNumber("MSTSYS-PRJ-ERP-SMT-JOBS")]
   public class JOBS : Platform.Data.BoundEntity
   {
      #region TABLE Fields

      /// <summary>
      /// Key of the parent MESS row. The create, update and delete hooks all load that message by
      /// this value, so it must be set before any of them run.
      /// </summary>
      [FieldBinding("IDMESSAG_UID", null, false, false, "Id Messaggio")]
      [FieldRuleString("UID", true, null)]
      [ParentBinding(typeof(MESS))]
      [PartNumber("CN7366SD")]
      public string IDMESSAG_UID;


      [FieldBinding("DATASCHD_DTC", null, true, false, "Data di Schedulazione")]
      [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
      [PartNumber("CN4366SD")]
      public DateTime? DATASCHD_DTC;


      [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione del Record")]
      [FieldRuleDate("DTR", true, 0)]
      [PartNumber("CN3366SD")]
      public DateTime? REGDATA_DTR;


      [FieldBinding("IDSMTPMS_UID", null, false, false, "Id SMTP Server Master")]
      [FieldRuleString("UID", true, null)]
      [PartNumber("HN6366SD")]
      public string IDSMTPMS_UID;


      /// <summary>
      /// Overwritten in OnBeforeCreate with the value from GetLastJobNumber, so a value set by the
      /// caller does not survive creation. OnAfterDelete compares it with sibling jobs to find the
      /// previous one.
      /// </summary>
      [FieldBinding("NUMERO___ING", null, false, false, "Numero")]
      [FieldRuleNumeric("ING", 0)]
      [PartNumber("CN2366SD")]
      public long NUMERO_ING;


      [FieldBinding("RETRY____ING", null, true, false, "Retry")]
      [FieldRuleNumeric("ING", 0)]
      [PartNumber("CN5366SD")]
      public long RETRY_ING;


      [FieldBinding("ERRORE___TXX", null, true, false, "Errore")]
      [FieldRuleString("TXX", false, null)]
      [PartNumber("HN2366SD")]
      public string ERRORE_TXX;


      /// <summary>
      /// Copied verbatim onto the parent message's STATO_TXC after each create and update of the
      /// job.
      /// </summary>
      [FieldBinding("STATO____TXC", null, true, false, "Stato del JOB")]
      [FieldRuleString(0, 50, null, true, null)]
      [PartNumber("CN6366SD")]
      public string STATO_TXC;


      #endregion

      #region METHODs

      /// <summary>
      /// Builds "Job N. &lt;number&gt; del &lt;registration date&gt; - Stato: &lt;state&gt;".
      /// REGDATA_DTR.Value throws when the date is null; the catch then returns false with an empty
      /// summary.
      /// </summary>
      public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
      {
         try
         {
            theSummaryText = "";

            theSummaryText += "Job N. " + this.NUMERO_ING.ToString() + " del " + this.REGDATA_DTR.Value.ToString() + " - Stato: " + this.STATO_TXC;

            theErrorMessage = null;
            return true;
         }
         catch (Exception Excp)
         {
            theErrorMessage = new ErrorMessage(Excp);
            theSummaryText = "";
            return false;
         }
      }

      protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
      {
         try
         {
            long LastJobNumber;

            // Fetched in the caller's transaction, so the query sees rows this transaction has
            // already written.
            if (this.GetLastJobNumber(theSqlTransaction, out LastJobNumber, out theErrorMessage) == false)
               throw new ErrorMessageException(theErrorMessage);

            this.NUMERO_ING = LastJobNumber;

            // The base hook runs only after NUMERO_ING has been assigned.
            return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
         }
         catch (Exception Excp)
         {
            theErrorMessage = new ErrorMessage(Excp);
            return false;
         }
      }

      protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
      {
         try
         {
            // Delete dei messaggi collegati.
            INVI InviChild = new INVI();
            DataTable Messaggi = new DataTable();
            // Finds every INVI row whose IDJOB____UID column points at this job. The rows are
            // collected into a DataTable first, and the loop then walks that table.
            if (InviChild.Read(new ParentReference(this, "IDJOB____UID"), Messaggi, theSqlTransaction, out theErrorMessage) == false)
               throw new ErrorMessageException(theErrorMessage);
            foreach (DataRow Rw in Messaggi.Rows)
            {
               // One INVI instance is reused: LoadFromDataRow fills it from the row, Read
               // refreshes it from the database and Delete removes it. A failure at any step
               // throws, which skips the base hook and returns false.
               InviChild.LoadFromDataRow(Rw);
               if (InviChild.Read(theSqlTransaction, out theErrorMessage) == false)
                  throw new ErrorMessageException(theErrorMessage);
               if (InviChild.Delete(theSqlTransaction, null, out theErrorMessage) == false)
                  throw new ErrorMessageException(theErrorMessage);
            }

            // Reached only when every linked INVI row was deleted.
            return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
         }
         catch (Exception Excp)
         {
            theErrorMessage = new ErrorMessage(Excp);
            return false;
         }
      }

      protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
      {
         try
         {
            MESS Messaggio = new MESS();
            // Read loads the stored message by this key, so when Update runs, only STATO_TXC
            // differs from what is stored.
            Messaggio.ID_RGD = this.IDMESSAG_UID;

            // Leggo il messaggio collegato al Job.
            if (Messaggio.Read(theSqlTransaction, out theErrorMessage) == false)
               throw new ErrorMessageException(theErrorMessage);

            // Imposto lo stato nella tabella Messaggi come quello del Job.
            Messaggio.STATO_TXC = this.STATO_TXC;

            // Effettuo il Post sulla tabella Messaggi.
            if (Messaggio.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
               throw new ErrorMessageException(theErrorMessage);

            return true;
         }
         catch (Exception Excp)
         {
            theErrorMessage = new ErrorMessage(Excp);
            return false;
         }
      }

      protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
      {
         try
         {
            // Same steps as OnAfterCreate: updating a job also overwrites the message state with
            // the job's current STATO_TXC.
            MESS Messaggio = new MESS();
            Messaggio.ID_RGD = this.IDMESSAG_UID;

            // Leggo il messaggio collegato al Job.
            if (Messaggio.Read(theSqlTransaction, out theErrorMessage) == false)
               throw new ErrorMessageException(theErrorMessage);

            // Imposto lo stato nella tabella Messaggi come quello del Job.
            Messaggio.STATO_TXC = this.STATO_TXC;

            // Effettuo il Post sulla tabella Messaggi.
            if (Messaggio.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
               throw new ErrorMessageException(theErrorMessage);

            return true;
         }
         catch (Exception Excp)
         {
            theErrorMessage = new ErrorMessage(Excp);
            return false;
         }
      }

      protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
      {
         MESS Messaggio;
         DataTable Jobs;
         try
         {
            // Leggo il Messaggio di questo Job.
            Messaggio = new MESS();
            Messaggio.ID_RGD = this.IDMESSAG_UID;
            if (Messaggio.Read(theSqlTransaction, out theErrorMessage) == false)
               throw new ErrorMessageException(theErrorMessage);

            // Per coerenza di status tra Job e Messaggio, cerco i Job precedenti all'ultimo Job cancellato, per aggiornare il messaggio. 

            // Leggo i Job del Messaggio.
            Jobs = new DataTable();
            JOBS ChildJobs = new JOBS();
            // The filter below keeps only numbers strictly lower than this job's, so this job's
            // own row never takes part.
            if (ChildJobs.Read(new ParentReference(Messaggio, "IDMESSAG_UID"), Jobs, theSqlTransaction, out theErrorMessage) == false)
               return false;

            // Seleziono i job minori di quello che ho cancellato.
            DataRow[] RowsJobs = Jobs.Select("NUMERO___ING < " + this.NUMERO_ING.ToString(), "NUMERO___ING DESC");
            // Rows come sorted by NUMERO___ING descending and the loop leaves after its first
            // pass, so only the nearest lower job counts. With jobs 3, 5 and 8, deleting 8 sets
            // the message to job 5's state. When no lower job exists, the message keeps its
            // current state.
            foreach (DataRow Rw in RowsJobs)
            {
               // Aggiorno lo stato del messaggio con quello del job che ho trovato.
               Messaggio.STATO_TXC = Rw["STATO____TXC"].ToString();
               if (Messaggio.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                  throw new ErrorMessageException(theErrorMessage);

               // Stops after the first, highest-numbered row.
               break;
            }

            return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
         }
         catch (Exception Excp)
         {
            theErrorMessage = new ErrorMessage(Excp);
            return false;
         }
      }

      /// <summary>
      /// Runs the GETLASTJOBNUMBER query and reads the first column of the first row. An empty
      /// result throws on Rows[0], and unboxing to long throws unless the cell holds an Int64. Both
      /// cases end in the catch, which sets theLastJobNumber to 0 and returns false.
      /// </summary>
      private bool GetLastJobNumber(SqlTransaction theSqlTransaction, out long theLastJobNumber, out ErrorMessage theErrorMessage)
      {
         try
         {
            DataTable DTResult = null;
            GETLASTJOBNUMBER Query = new GETLASTJOBNUMBER();

            if (SqlServerDriver.ReadCustomTable(Query, theSqlTransaction, out DTResult, out theErrorMessage) == false)
               throw new ErrorMessageException(theErrorMessage);

            theLastJobNumber = (long)DTResult.Rows[0][0];

            return true;
         }
         catch (Exception Excp)
         {
            theErrorMessage = new ErrorMessage(Excp);
            theLastJobNumber = 0;
            return false;
         }
      }

      /// <summary>
      /// Runs GETJOBSLAVORABILI with no parameters and with no caller transaction, handing back the
      /// driver's DataTable as it is. On failure the table is null.
      /// </summary>
      public bool GetJobsLavorabili(out DataTable theDataTable, out ErrorMessage theErrorMessage)
      {
         try
         {
            theDataTable = null;

            GETJOBSLAVORABILI Query = new GETJOBSLAVORABILI();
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

      #endregion
   }
}
