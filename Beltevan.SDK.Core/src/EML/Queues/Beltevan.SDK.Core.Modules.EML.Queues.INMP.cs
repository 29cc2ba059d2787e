/*
 * Feeds a scheduled queue and runs its items. Enque reads the profiles whose priority lies in a
 * given range and turns each one into a QueueItem whose subject is the profile id. Execute later
 * receives that id as its subject, reloads the profile, checks that it is active and asks the
 * linked session to create a mass send. The two methods share no state, and the id string is the
 * only link between them. Both methods report failure by returning false with an ErrorMessage
 * instead of letting an exception escape.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Beltevan.SDK.Core.Modules.EML.Classes;
using Beltevan.SDK.Core.Modules.EML.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform.Schedule;

namespace Beltevan.SDK.Core.Modules.EML.Queues
{
    public class INMP : QueueManagerBase
    {
        /// <summary>
        /// thePriorityStart and thePriorityEnd go straight into the query's range parameters, and
        /// one item is built for each row returned.
        /// </summary>
        public override bool Enque(long thePriorityStart, long thePriorityEnd, out List<QueueItem> theItems, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theItems = new List<QueueItem>();

                DataTable _Result = null;

                // A failed read is turned into an exception, so the catch below turns it into a
                // false return that keeps the driver's message.
                if (!SqlServerDriver.ReadCustomTable(
                    new GETPROFILIINVIOMASSFORENQUEUE() { INPUT_PRIORITA_START = { Value = thePriorityStart }, INPUT_PRIORITA_END = { Value = thePriorityEnd } }, out _Result, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // If no rows come back, theItems stays an empty list and the method still returns
                // true.
                if (_Result.Rows.Count > 0)
                {
                    foreach (DataRow _CurrentRow in _Result.Rows)
                    {
                        PSES _PSES = new PSES();

                        _PSES.LoadFromDataRow(_CurrentRow);

                        QueueItem _QueueItem = new QueueItem();

                        // The subject is the id in upper case, so Execute receives an id such as
                        // "ab12" as "AB12".
                        _QueueItem.Subject = _PSES.ID_RGD.ToUpper();
                        _QueueItem.Description = _PSES.NOME_TXG;
                        _QueueItem.Priority = _PSES.PRIORITA_ING;

                        theItems.Add(_QueueItem);
                    }
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);

                // On failure theItems is null rather than empty, so callers must check the return
                // value before they use it.
                theItems = null;

                return false;
            }
        }

        /// <summary>
        /// Expects theSubject to be a profile id as produced by Enque. theTempFolder is not read
        /// here.
        /// </summary>
        public override bool Execute(string theSubject, string theTempFolder, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                PSES _PSES = new PSES();

                _PSES.ID_RGD = theSubject;

                // A failed read replaces the driver's message with one that names the profile,
                // using whatever NOME_TXG holds after that failed read.
                if (!_PSES.Read(out theErrorMessage))
                {
                    theErrorMessage = new ErrorMessage("Il Profilo (" + _PSES.NOME_TXG + ") trovato per eseguire l'invio massivo periodico non è presente nel Database.", ErrorMessage.ErrorMessageTypes.LogicalViolation);

                    return false;
                }

                // An inactive profile counts as a logical failure. The method returns without
                // throwing and without reading the session.
                if (!_PSES.ATTIVO_SNG)
                {
                    theErrorMessage = new ErrorMessage("Il Profilo (" + _PSES.NOME_TXG + ") trovato per eseguire l'invio massivo periodico non è attivo.", ErrorMessage.ErrorMessageTypes.LogicalViolation);

                    return false;
                }

                // The session to send is the one the profile points to through IDSESS_UID.
                SESS _SESS = new SESS() { ID_RGD = _PSES.IDSESS_UID };

                if (!_SESS.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Starts the mass send with null and true as its first two arguments. Any failure
                // is rethrown, so it ends up as a false return with a message built from the
                // exception.
                if (!_SESS.CreaInvioMassivo(null, true, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);

                return false;
            }
        }

        public INMP() { }
    }
}
