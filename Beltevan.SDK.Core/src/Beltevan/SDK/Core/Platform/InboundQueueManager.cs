/*
 * Polls one folder and keeps an in-memory list of its files, raising an event when a file appears,
 * changes or disappears. Start checks that the folder exists and starts a thread-pool timer that
 * runs UpdateList. Each pass hashes every file and compares path and hash with the list kept from
 * the previous pass. Stop suspends the timer. GetDocumentList, GetDocument and DeleteDocument read
 * the folder itself rather than the list, so Start must have set the folder path first. Every
 * public method reports failure through its bool result and an ErrorMessage out value instead of
 * throwing.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.IO;

namespace Beltevan.SDK.Core.Platform
{
    public class InboundQueueManager
    {
        public bool Start(string theFolderPath, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (!Directory.Exists(theFolderPath))
                {
                    theErrorMessage = new ErrorMessage("La cartella di input specificata non esiste.");
                    return false;
                }

                ourFolderPath = theFolderPath;
                // The first pass runs 500 ms after Start, and later passes run every 2000 ms on
                // thread-pool threads.
                ourUpdateDocumentsListTimer = new Timer(
                    new TimerCallback(UpdateList),
                    null,
                    500,
                    2000);

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        public bool Stop(out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // Timeout.Infinite for both values stops further ticks without disposing the
                // timer. If Start never ran, the timer is null, so this throws and the method
                // returns false. The tracked list is kept, so a later Start compares against it.
                ourUpdateDocumentsListTimer.Change(Timeout.Infinite, Timeout.Infinite);
                ourFolderPath = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }


        private void UpdateList(object theData)
        {
            // Every file is hashed, so a pass can last longer than the 2-second period. The lock
            // makes the next tick wait rather than run a second pass over the same list at the
            // same time.
            lock (ourDocumentsListLock)
            {
                // Any exception, for example from GetFiles after Stop cleared the path, ends the
                // pass quietly. Entries already added stay in the list, and the next tick compares
                // again.
                try
                {
                    //  1. get documents added
                    List<Document> ourDocumentsListCloned = new List<Document>();
                    foreach (string lDocumentFileName in Directory.GetFiles(ourFolderPath))
                    {
                        Document lDocument = new Document();
                        string lDocumentHash = Utility.GetFileHashSHA1(lDocumentFileName);
                        lDocument.Path = lDocumentFileName;
                        lDocument.Hash = lDocumentHash;

                        bool lNewDocument = true;
                        foreach (Document lCheckedDocument in ourDocumentsList)
                        {
                            if (lCheckedDocument.Path == lDocument.Path)
                            {
                                if (lCheckedDocument.Hash == lDocument.Hash)
                                {
                                    //  stesso documento in precedenza
                                    lNewDocument = false;
                                    break;
                                }
                                else
                                {
                                    //  stesso path ma hash diversa: documento aggiornato
                                    lNewDocument = false;
                                    // The new entry goes in now, and the old one is queued for
                                    // removal after the scan. The break right after Add is
                                    // required, because continuing a foreach over a List<T> that
                                    // has changed throws InvalidOperationException.
                                    ourDocumentsList.Add(lDocument);
                                    ourDocumentsListCloned.Add(lCheckedDocument);
                                    // The count still includes the old entry. With 3 tracked files
                                    // and one modified, the handler sees 4, and the list drops
                                    // back to 3 once the old entry is removed below.
                                    RaiseModifiedDocumentEvent(lDocument, ourDocumentsList.Count);
                                    break;
                                }
                            }
                        }

                        if (lNewDocument)
                        {
                            ourDocumentsList.Add(lDocument);
                            RaiseNewDocumentEvent(lDocument, ourDocumentsList.Count);
                        }
                    }

                    //  remove old list needed after modification
                    foreach (Document lCheckedDocument in ourDocumentsListCloned)
                        if (ourDocumentsList.Contains(lCheckedDocument))
                            ourDocumentsList.Remove(lCheckedDocument);
                    //  fine remove dopo modifica


                    //  check removed documents
                    List<Document> lDocumentsToRemove = new List<Document>();
                    // lFound stays true only when no listed file has this path, and such documents
                    // are collected as removed.
                    foreach (Document lDocument in ourDocumentsList)
                    {
                        string lPath = lDocument.Path;
                        bool lFound = true;
                        foreach (string lFileName in Directory.GetFiles(ourFolderPath))
                            if (lFileName == lPath)
                            {
                                lFound = false;
                                break;
                            }
                        if (lFound)
                            lDocumentsToRemove.Add(lDocument);
                    }
                    // Removal happens in a separate loop because the list is being enumerated
                    // above. Contains and Remove compare by reference, since Document does not
                    // override Equals.
                    foreach (Document lRemovedDocument in lDocumentsToRemove)
                        if (ourDocumentsList.Contains(lRemovedDocument))
                        {
                            ourDocumentsList.Remove(lRemovedDocument);
                            RaiseRemoveDocumentEvent(lRemovedDocument, ourDocumentsList.Count);
                        }
                    //  fine 2
                }
                catch
                {

                }
            }
        }

        public bool GetDocumentList(out List<string> theDocumentList, out ErrorMessage theErrorMessage)
        {
            // This lock is shared only by the three folder methods and is separate from the list
            // lock, so these calls can overlap a timer pass.
            lock (ourFolderLock)
            {
                try
                {
                    theErrorMessage = null;
                    theDocumentList = new List<string>();
                    // Returns paths as GetFiles gives them, joined to the folder path. Before
                    // Start the path is null, so GetFiles throws and the list comes back null.
                    foreach (string lDocument in Directory.GetFiles(ourFolderPath))
                    {
                        theDocumentList.Add(lDocument);
                    }

                    return true;
                }
                catch (Exception e)
                {
                    theErrorMessage = new ErrorMessage(e);
                    theDocumentList = null;
                    return false;
                }
            }
        }

        public bool GetDocument(string theFileName, out byte[] theDocument, out ErrorMessage theErrorMessage)
        {
            lock (ourFolderLock)
            {
                try
                {
                    // A full path from GetDocumentList also works here, because Path.Combine
                    // returns a rooted second argument unchanged.
                    string lFilePath = Path.Combine(ourFolderPath, theFileName);

                    if (File.Exists(lFilePath))
                    {
                        using (FileStream stream = new FileStream(lFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            using (BinaryReader reader = new BinaryReader(stream))
                            {
                                theDocument = reader.ReadBytes((int)stream.Length);
                                theErrorMessage = null;
                                return true;
                            }
                        }
                    }
                    else
                    {
                        theDocument = null;
                        theErrorMessage = new ErrorMessage("File non trovato");
                        return false;
                    }
                }
                catch (Exception e)
                {
                    theErrorMessage = new ErrorMessage(e);
                    theDocument = null;
                    return false;
                }
            }
        }

        public bool DeleteDocument(string theFileName, out ErrorMessage theErrorMessage)
        {
            lock (ourFolderLock)
            {
                try
                {
                    theErrorMessage = null;
                    string lFilePath = Path.Combine(ourFolderPath, theFileName);
                    if (File.Exists(lFilePath))
                    {
                        // The empty exclusive open throws if any other handle on the file is open.
                        // The delete is then skipped, and false is returned with that exception. A
                        // missing file returns true.
                        using (FileStream stream = new FileStream(lFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                        {
                        }
                        File.Delete(lFilePath);
                    }

                    return true;
                }
                catch (Exception e)
                {
                    theErrorMessage = new ErrorMessage(e);
                    return false;
                }
            }
        }

        /// <summary>
        /// All three events are raised on the timer thread inside the list lock, so a handler that
        /// blocks delays the next pass. The int argument is the tracked count at the moment of
        /// raising.
        /// </summary>
        public event NewDocumentHandler NewDocumentEvent;
        public delegate void NewDocumentHandler(Document theDocument, int theDocumentsCount);
        private void RaiseNewDocumentEvent(Document theDocument, int theDocumentsCount)
        {
            if (NewDocumentEvent != null)
                NewDocumentEvent(theDocument, theDocumentsCount);
        }

        public event RemoveDocumentHandler RemoveDocumentEvent;
        public delegate void RemoveDocumentHandler(Document theDocument, int theDocumentsCount);
        private void RaiseRemoveDocumentEvent(Document theDocument, int theDocumentsCount)
        {
            if (RemoveDocumentEvent != null)
                RemoveDocumentEvent(theDocument, theDocumentsCount);
        }

        public event ModifiedDocumentHandler ModifiedDocumentEvent;
        public delegate void ModifiedDocumentHandler(Document theDocument, int theDocumentsCount);
        private void RaiseModifiedDocumentEvent(Document theDocument, int theDocumentsCount)
        {
            if (ModifiedDocumentEvent != null)
                ModifiedDocumentEvent(theDocument, theDocumentsCount);
        }

        private object ourFolderLock = new object();
        private object ourDocumentsListLock = new object();
        /// <summary>
        /// Only UpdateList reads or changes this list, always under ourDocumentsListLock, and the
        /// list survives Stop and a later Start.
        /// </summary>
        private List<Document> ourDocumentsList = new List<Document>();
        private string ourFolderPath = null;
        private System.Threading.Timer ourUpdateDocumentsListTimer;

        /// <summary>
        /// Hash is whatever Utility.GetFileHashSHA1 returned for Path, and a change between passes
        /// marks the document as modified.
        /// </summary>
        public class Document
        {
            public string Path;
            public string Hash;
        }
    }
}
