/*
 * Turns PLCY records into queue items and later executes one of them. Enque reads policy rows for
 * a priority range through GETPOLICYFORENQUEUE and maps each row to a QueueItem. Execute receives
 * one of those Subjects back, reloads the PLCY by that id, and checks that it exists and is active
 * before calling Esegui. The two methods share no fields. The Subject string is the only link
 * between an enqueued item and its execution.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform.Schedule;

using Beltevan.SDK.Core.Modules.ARC.Queries;
using Beltevan.SDK.Core.Modules.ARC.Classes;

namespace Beltevan.SDK.Core.Modules.ARC.Queues
{
    public class ARCH : QueueManagerBase
    {
        #region Public Method


        /// <summary>
        /// On success theItems holds one item per returned row, and is empty when no rows match. On
        /// any failure it returns false with theItems set to null and an ErrorMessage built from
        /// the exception.
        /// </summary>
        public override bool Enque(Int64 thePriorityStart,Int64 thePriorityEnd,out List<QueueItem> theItems,out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theItems = new List<QueueItem>();

                DataTable dtItems = null;

                GETPOLICYFORENQUEUE oGETPOLICYFORENQUEUE = new GETPOLICYFORENQUEUE();

                oGETPOLICYFORENQUEUE.INPUT_PRIORITA_START.Value = thePriorityStart;
                oGETPOLICYFORENQUEUE.INPUT_PRIORITA_END.Value = thePriorityEnd;

                // A failed read is rethrown as ErrorMessageException, so the catch below is the
                // single place that produces the false result.
                if (!SqlServerDriver.ReadCustomTable(oGETPOLICYFORENQUEUE, out dtItems, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (dtItems.Rows.Count > 0)
                {
                    foreach (DataRow drItem in dtItems.Rows)
                    {
                        PLCY oPLCY = new PLCY();
                        oPLCY.LoadFromDataRow(drItem);

                        QueueItem oQueueItem = new QueueItem();
                        // The id is upper-cased here. Execute assigns its subject to ID_RGD as
                        // received, so the lookup there gets this upper-cased form.
                        oQueueItem.Subject = oPLCY.ID_RGD.ToUpper();
                        oQueueItem.Description = oPLCY.NOME_TXG;
                        oQueueItem.Priority = oPLCY.PRIORITA_ING;
                        theItems.Add(oQueueItem);
                    }
                }

                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theItems = null;
                return false;
            }
        }

        /// <summary>
        /// Returns false with a LogicalViolation message when the policy cannot be read or is
        /// inactive. Returns false with an exception-based message when Esegui fails or anything
        /// throws.
        /// </summary>
        public override bool Execute(string theSubject,string theTempFolder,out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                PLCY thePLCY = new PLCY();
                thePLCY.ID_RGD = theSubject;
                // The message returned by Read is discarded and replaced by a LogicalViolation
                // text that quotes NOME_TXG.
                if (!thePLCY.Read(out theErrorMessage))
                {
                    theErrorMessage = new ErrorMessage("La Policy (" + thePLCY.NOME_TXG + ") trovata per eseguire l'Archiviazione non è presente nel Database.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // An inactive policy is reported as a logical violation and is never executed.
                if (!thePLCY.ATTIVA_SNG)
                {
                    theErrorMessage = new ErrorMessage("La Policy (" + thePLCY.NOME_TXG + ") trovata per eseguire l'Archiviazione non è attiva.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // Esegui gets null as its first argument. Its failure is thrown so that the catch
                // builds the returned ErrorMessage.
                if (!thePLCY.Esegui(null, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        #endregion
    }
}
