/*
 * Queue manager for batch jobs. Enque selects JBAT rows within a priority range through
 * SHD_GETJOBBATCHFORENQUEUE, applies each job's optional SQL condition, and turns the jobs that
 * pass into QueueItems. Execute later receives an item's Subject, which is the upper-cased JBAT
 * id, reloads that record, checks it is active and calls JBAT.Esegui. The two calls are linked
 * only by that subject string. Both report errors through a bool result plus an ErrorMessage.
 */
namespace Beltevan.SDK.Core.Modules.SHD.Queues
{
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Modules.SHD.Classes;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;
    using Beltevan.SDK.Core.Platform.Schedule;

    public class JOBB : QueueManagerBase
    {
        public override bool Enque(long thePriorityStart, long thePriorityEnd, out List<QueueItem> theItems, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theItems = new List<QueueItem>();

                DataTable myDataTable = null;
                var parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@PRIORITA_START", thePriorityStart));
                parameters.Add(new SqlParameter("@PRIORITA_END", thePriorityEnd));

                if (!SqlServerDriver.ReadCustomTable("SHD_GETJOBBATCHFORENQUEUE", parameters, out myDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                // An empty result returns true with an empty list.
                if (myDataTable.Rows.Count > 0)
                {
                    foreach (DataRow myDataRow in myDataTable.Rows)
                    {
                        var jbatEntity = new JBAT();
                        jbatEntity.LoadFromDataRow(myDataRow);

                        var queueItem = new QueueItem();
                        // The upper-cased id becomes the Subject that Execute later uses to read
                        // the job back.
                        queueItem.Subject = jbatEntity.ID_RGD.ToUpper();
                        queueItem.Description = jbatEntity.NOME_TXG;
                        queueItem.Priority = jbatEntity.PRIORITA_ING;

                        if (jbatEntity.CONDSQL_SQL == null) 
                        {
                            theItems.Add(queueItem);
                        }
                        else
                        {
                            DataTable condDataTable = null;
                            var condParameters = new List<SqlParameter>();

                            if (jbatEntity.PARAMSQL_SQL != null)
                            {
                                // A value such as "@CLI=42;@TIPO=A" becomes two parameters,
                                // @CLI="42" and @TIPO="A". Every value is passed as a string, and
                                // a pair without '=' makes tokens[1] throw, which fails the whole
                                // Enque.
                                string[] paramsSql = jbatEntity.PARAMSQL_SQL.Split(new char[] { ';' });
                                foreach (string paramSql in paramsSql)
                                {
                                    string[] tokens = paramSql.Split(new char[] { '=' });
                                    condParameters.Add(new SqlParameter(tokens[0], tokens[1]));
                                }
                            }

                            // The job is queued only when the condition returns one or more rows;
                            // zero rows silently skips it.
                            if (!SqlServerDriver.ReadCustomTable(jbatEntity.CONDSQL_SQL, condParameters, out condDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                            if (condDataTable.Rows.Count > 0)
                            {
                                theItems.Add(queueItem);
                            }
                        }
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                // Items already collected are discarded, so a failure on any single job yields no
                // items at all.
                theItems = null;
                return false;
            }
        }

        /// <summary>
        /// The subject is used as the JBAT id.
        /// </summary>
        public override bool Execute(string theSubject, string theTempFolder, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                var jbatEntity = new Beltevan.SDK.Core.Modules.SHD.Classes.JBAT();
                jbatEntity.ID_RGD = theSubject;

                // Any read failure is reported as the record being absent from the database, and
                // the driver's own message is replaced.
                if (!jbatEntity.Read(out theErrorMessage))
                {
                    theErrorMessage = new ErrorMessage("Il Job Batch (" + jbatEntity.NOME_TXG + ") trovato per l'esecuzione non è presente nel Database.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                if (!jbatEntity.ATTIVO_SNG)
                {
                    theErrorMessage = new ErrorMessage("Il Job Batch (" + jbatEntity.NOME_TXG + ") trovato per l'esecuzione non è attivo.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // theTempFolder goes straight to Esegui as the folder for the temporary batch
                // file.
                if (!jbatEntity.Esegui(theTempFolder, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
    }	// Class definition
}		// Namespace declaration
