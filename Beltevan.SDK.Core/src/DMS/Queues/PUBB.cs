using Beltevan.SDK.Core.Modules.DMS.Queries;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using System.Collections.Generic;
using System.Data;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Schedule;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.DMS.Queues
{
    /// <summary>
    /// Gestore della coda di PUBBlicazione files
    /// </summary>
    public class PUBB : QueueManagerBase
    {
        /// <summary>
        /// Inserisce gli item nella coda di PUBBlicazione file
        /// </summary>
        /// <param name="thePriorityStart">Priorità minima</param>
        /// <param name="thePriorityEnd">Priorità massima</param>
        /// <param name="theItems">Eventuali item inseriti in coda</param>
        /// <param name="theErrorMessage">Eventuale messaggio di errore</param>
        /// <returns>TRUE se la procedura termina con successo, FALSE in caso contrario</returns>
        public override bool Enque(long thePriorityStart, long thePriorityEnd, out List<QueueItem> theItems, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theItems = new List<QueueItem>();

                DataTable dataTable = null;

                if (!SqlServerDriver.ReadCustomTable(new GETCANALIPUBBLFORENQUEUE(), out dataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // With no rows the method still succeeds and returns an empty list.
                if (dataTable.Rows.Count > 0)
                {
                    // Ciclo sui Canali di pubblicazione da elaborare
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        FPCP fpcp = new FPCP();
                        fpcp.LoadFromDataRow(dr);

                        QueueItem qi = new QueueItem();
                        // The subject holds the channel ID in upper case; Execute later reads the
                        // channel back by this value.
                        qi.Subject = fpcp.ID_RGD.ToUpper();
                        qi.Description = fpcp.NOME_TXG;
                        // The queue priority comes straight from the channel record.
                        qi.Priority = fpcp.PRIOCODA_ING;

                        // Aggiungo il canale alla coda
                        theItems.Add(qi);
                    }
                }

                return true;
            }
            catch (System.Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theItems = null;
                return false;
            }
        }
        /// <summary>
        /// Esegue la PUBBlicazione file
        /// </summary>
        /// <param name="theSubject">ID del canale di pubblicazione contenuto nell'item</param>
        /// <param name="theTempFolder">Cartella di lavoro da utilizzare per l'esecuzione dell'item</param>
        /// <param name="theErrorMessage">Eventuale messaggio di errore</param>
        /// <returns>TRUE se la procedura termina con successo, FALSE in caso contrario</returns>
        public override bool Execute(string theSubject, string theTempFolder, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Leggo il record della tabelle degli FPCP
                FPCP fpcp = new FPCP();
                fpcp.ID_RGD = theSubject;
                if (!fpcp.Read(out theErrorMessage))
                {
                    // When the read fails, the message replaces the read error, and NOME_TXG may
                    // still be unset at this point.
                    theErrorMessage = new ErrorMessage($"Il Canale di Pubblicazione ({fpcp.NOME_TXG}) trovato per l'esecuzione non è presente nel Database.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // Controllo che l'FPCP sia attivo
                if (!fpcp.ATTIVO_SNG)
                {
                    theErrorMessage = new ErrorMessage($"Il Canale di Pubblicazione ({fpcp.NOME_TXG}) trovato per l'esecuzione non è attivo.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                // Esporto il documento su un provider esterno
                if (!fpcp.ExportToProvider(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Rimuovo dal provider
                if (!fpcp.RemoveFromProvider(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                return true;

            }
            catch (System.Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }
    }
}
