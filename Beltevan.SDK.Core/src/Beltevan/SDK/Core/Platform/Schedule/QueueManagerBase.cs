/*
 * Defines the base a schedule runs on. Enque returns the queued items for a priority range,
 * Execute runs one subject, and the three Manage methods handle success, retry and failure. In
 * this base, Enque and Execute report failure with a "not implemented" error. The Manage methods
 * succeed with no error, so a working manager has to override at least Enque and Execute. Deriving
 * from MarshalByRefObject lets callers use an instance by reference across application domains.
 */
using System;
using System.Collections.Generic;

namespace Beltevan.SDK.Core.Platform.Schedule
{

    /// <summary>
    /// Elemento accodato dal manager per l'esecuzione da parte della schedula
    /// </summary>
    [Serializable]
    public class QueueItem
    {
        public string Subject { get; set; }
        public string Description { get; set; }
        public long Priority { get; set; }
    }

    /// <summary>
    /// Classe base delle schedule
    /// </summary>
    public class QueueManagerBase : MarshalByRefObject, IQueueManager
    {

        /// <summary>
        /// theItems is null on the failure path, so a caller must check the returned bool before
        /// reading the list.
        /// </summary>
        public virtual bool Enque(long thePriorityStart, long thePriorityEnd, out List<QueueItem> theItems, out ErrorMessage theErrorMessage)
        {
            theItems = null;
            theErrorMessage = new ErrorMessage("Metodo Enque non implementato");
            return false;

        }

        public virtual bool Execute(string theSubject, string theTempPath, out ErrorMessage theErrorMessage)
        {
            theErrorMessage = new ErrorMessage("Metodo Execute non implementato");
            return false;
        }

        public virtual bool ManageSuccess(string theSubject, out ErrorMessage theErrorMessage)
        {
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// This default ignores the fail message, the scheduled date and the retry number, and
        /// reports success.
        /// </summary>
        public virtual bool ManageRetry(string theSubject, string theFailMessage, DateTime theScheduledDate, int theScheduledRetryNumber, out ErrorMessage theErrorMessage)
        {
            theErrorMessage = null;
            return true;
        }

        public virtual bool ManageFail(string theSubject, string theFailMessage, out ErrorMessage theErrorMessage)
        {
            theErrorMessage = null;
            return true;
        }

    }
}
