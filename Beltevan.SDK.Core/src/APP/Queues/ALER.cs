/*
 * Runs a queue of PRAL records in two steps. Enque loads the rows returned by
 * GETPROFILIALERTFORENQUEUE into PRAL objects and turns each one into a QueueItem whose Subject is
 * the record's uppercased ID_RGD. Execute takes a subject string as a PRAL id, reads that record,
 * rejects it when ATTIVO_SNG is false, and then calls TELNEREXCreaNotifiche on it. Both methods
 * return a bool plus an ErrorMessage: failures are thrown as ErrorMessageException and converted
 * in a single catch.
 */
using Beltevan.SDK.Core.Platform.Schedule;
using System;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.APP.Classes;
using System.Net.Mail;

namespace Beltevan.SDK.Core.Modules.APP.Queues
{
    public class ALER : QueueManagerBase
    {

        public override bool Enque(long thePriorityStart, long thePriorityEnd, out List<QueueItem> theItems, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theItems = new List<QueueItem>();

                DataTable lDataTable = null;

                if (!SqlServerDriver.ReadCustomTable(new Queries.GETPROFILIALERTFORENQUEUE(), out lDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (lDataTable.Rows.Count > 0)
                {
                    foreach (DataRow lRow in lDataTable.Rows)
                    {
                        PRAL lPRAL = new PRAL();
                        lPRAL.LoadFromDataRow(lRow);

                        QueueItem lItem = new QueueItem();
                        // ToUpper throws on a null id; that exception lands in the catch, so one
                        // bad row fails the whole call.
                        lItem.Subject = lPRAL.ID_RGD.ToUpper();
                        lItem.Description = lPRAL.NOME_TXG;
                        lItem.Priority = lPRAL.PRIORITA_ING;

                        theItems.Add(lItem);
                    }
                }

                return true;
            }
            catch (Exception lException)
            {
                // On any failure theItems is set to null, which discards items already built for
                // earlier rows, so callers must check the return value before reading the list.
                theErrorMessage = new ErrorMessage(lException);
                theItems = null;
                return false;
            }
        }

        public override bool Execute(string theSubject, string theTempFolder, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                PRAL lPRAL = new PRAL();
                lPRAL.ID_RGD = theSubject;

                if (!lPRAL.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // An inactive record is refused with a LogicalViolation message that names it, and
                // TELNEREXCreaNotifiche is not called.
                if (!lPRAL.ATTIVO_SNG)
                {
                    throw new ErrorMessageException(new ErrorMessage("Il profilo " + lPRAL.NOME_TXG + " non è attivo.", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                }

                if (!lPRAL.TELNEREXCreaNotifiche(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }


                return true;
            }
            catch (Exception lException)
            {
                theErrorMessage = new ErrorMessage(lException);
                return false;
            }
        }
    }
}
