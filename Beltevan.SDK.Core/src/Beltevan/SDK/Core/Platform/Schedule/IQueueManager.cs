/*
 * Contract for a queue: Enque returns items for a priority range, Execute runs a subject with a
 * temp folder, and the Manage methods record success, a retry with its date and count, or a
 * failure.
 */
using System;
using System.Collections.Generic;

namespace Beltevan.SDK.Core.Platform.Schedule
{
    public interface IQueueManager
    {
        bool Enque(long thePriorityStart, long thePriorityEnd, out List<QueueItem> theItems, out ErrorMessage theErrorMessage);
        bool Execute(string theSubject, string theTempFolder, out ErrorMessage theErrorMessage);
        bool ManageSuccess(string theSubject, out ErrorMessage theErrorMessage);
        bool ManageRetry(string theSubject, string theFailMessage, DateTime theScheduledDate, int theScheduledRetryNumber, out ErrorMessage theErrorMessage);
        bool ManageFail(string theSubject, string theFailMessage, out ErrorMessage theErrorMessage);
    }
}
