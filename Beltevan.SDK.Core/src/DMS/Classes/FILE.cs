using System;
using System.IO;
using System.Security.Cryptography.Pkcs;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    /// <summary>
    /// A stored file (SYS_DMS_FILE). Its content lives on the file server: Create uploads it through the
    /// FileClient under a new id (the server keeps the content and the row of that id), Open downloads it.
    /// With no FileClient connected (a site on the local path, as the application server's and the CRM web
    /// app's) the content and the row are kept by this domain's FileStore, as the file server keeps them.
    /// Pointers (FPTR) link records to it.
    /// </summary>
    [TableBinding("SYS_DMS_FILE", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-FILE")]
    public class FILE : BoundEntity
    {
        /// <summary>
        /// File name.
        /// </summary>
        [FieldBinding("NOME_____TXG", null, false, true, "Nome")]
        [FieldRuleString("TXG", true)]
        public string NOME_TXG;

        /// <summary>
        /// Title.
        /// </summary>
        [FieldBinding("TITOLO___TXG", null, true, true, "Titolo")]
        [FieldRuleString("TXG", false)]
        public string TITOLO_TXG;

        /// <summary>
        /// SHA256 of the content, as the FileClient computes it.
        /// </summary>
        [FieldBinding("HASH_____TXG", null, true, false, "Hash")]
        [FieldRuleString("TXG", false)]
        public string HASH_TXG;

        /// <summary>
        /// Size in bytes.
        /// </summary>
        [FieldBinding("DIMENS___ING", null, false, false, "Dimensione")]
        [FieldRuleNumeric("ING", 0)]
        public long DIMENS_ING;

        /// <summary>
        /// Date of the file.
        /// </summary>
        [FieldBinding("DATA_____DTC", null, false, false, "Data")]
        [FieldRuleDate("DTC", true, 0)]
        public DateTime? DATA_DTC;

        /// <summary>
        /// Text recognised in the content by post-processing.
        /// </summary>
        [FieldBinding("OCR______TXX", null, true, false, "Testo OCR")]
        [FieldRuleString("TXX", false)]
        public string OCR_TXX;

        /// <summary>
        /// Barcodes read in the content by post-processing.
        /// </summary>
        [FieldBinding("BARCODE__TXX", null, true, false, "Barcode")]
        [FieldRuleString("TXX", false)]
        public string BARCODE_TXX;

        /// <summary>
        /// Whether post-processing has run.
        /// </summary>
        [FieldBinding("POSTPROC_SNG", null, true, false, "Post-elaborato")]
        [FieldRuleBoolean("SNG", false)]
        public bool POSTPROC_SNG;

        /// <summary>
        /// Post-processing error.
        /// </summary>
        [FieldBinding("POSTPERR_TXX", null, true, false, "Errore post-elaborazione")]
        [FieldRuleString("TXX", false)]
        public string POSTPERR_TXX;

        /// <summary>
        /// Pending post-processing step.
        /// </summary>
        [FieldBinding("POSTPENP_TXC", null, true, false, "Post-elaborazione pendente")]
        [FieldRuleString("TXC", false)]
        public string POSTPENP_TXC;

        /// <summary>
        /// Pending post-processing counter.
        /// </summary>
        [FieldBinding("POSTPENC_ING", null, true, false, "Contatore post-elaborazione")]
        [FieldRuleNumeric("ING", 0)]
        public long? POSTPENC_ING;

        /// <summary>
        /// A file as the web layer passes it: id, name and size.
        /// </summary>
        [Serializable]
        public class @file
        {
            public string id { get; set; }
            public string name { get; set; }
            public long size { get; set; }
        }

        /// <summary>
        /// The watcher of the DMS input folder of this application domain, while one runs.
        /// </summary>
        private static InboundQueueManager ourDMSInputFolder;

        /// <summary>
        /// Starts the watcher of the DMS input folder of this application domain (its DMSInputFolder setting), if one is
        /// set and none runs (called by the application server on start, on an instance made in the site's domain):
        /// each file dropped there is taken in as a stored file (Create, named as the file) and then removed from the
        /// folder; a file that cannot be taken in stays there and is logged.
        /// </summary>
        public bool InstanceStartDMSInputFolder(out ErrorMessage theErrorMessage)
        {
            string aFolder = System.Configuration.ConfigurationManager.AppSettings["DMSInputFolder"];
            theErrorMessage = null;
            if (ourDMSInputFolder != null || string.IsNullOrEmpty(aFolder))
            {
                return true;
            }
            InboundQueueManager aWatcher = new InboundQueueManager();
            aWatcher.NewDocumentEvent += (theDocument, theCount) =>
            {
                ErrorMessage anErrorMessage;
                if (!new FILE().Create(theDocument.Path, out anErrorMessage) || !aWatcher.DeleteDocument(Path.GetFileName(theDocument.Path), out anErrorMessage))
                {
                    Taldaro.Logger.Core.Logger.LogEvent(Taldaro.Logger.Core.LogLevels.Error, "{5B0C6D1E-3F4A-4B8E-9C2D-7A1E6F3B8D40}", 0, "DMS_SERVER", theDocument.Path + ": " + anErrorMessage.Message);
                }
            };
            if (!aWatcher.Start(aFolder, out theErrorMessage))
            {
                return false;
            }
            ourDMSInputFolder = aWatcher;
            return true;
        }

        /// <summary>
        /// Stops the watcher of the DMS input folder of this application domain, if one runs (called by the host on
        /// shutdown, on an instance made in the site's domain).
        /// </summary>
        public void InstanceStopDMSInputFolder()
        {
            if (ourDMSInputFolder != null)
            {
                ErrorMessage anErrorMessage;
                ourDMSInputFolder.Stop(out anErrorMessage);
                ourDMSInputFolder = null;
            }
        }

        private static string ActiveSessionId
        {
            get { return SESS.ActiveSession != null ? SESS.ActiveSession.ID_RGD : null; }
        }

        /// <summary>
        /// Uploads the file at the given path; name, date and size are taken from the file.
        /// </summary>
        public bool Create(string theSourcePath, out ErrorMessage theErrorMessage)
        {
            string anId;
            string aHash;
            if (FileClient.Current == null)
            {
                byte[] aContent;
                try
                {
                    aContent = File.ReadAllBytes(theSourcePath);
                }
                catch (Exception anException)
                {
                    theErrorMessage = new ErrorMessage(anException);
                    return false;
                }
                return Create(aContent, Path.GetFileName(theSourcePath), File.GetCreationTime(theSourcePath), out theErrorMessage);
            }
            if (!FileClient.Create(ActiveSessionId, theSourcePath, 0, out anId, out aHash, out theErrorMessage))
            {
                return false;
            }

            FileInfo aFileInfo = new FileInfo(theSourcePath);
            SetUploaded(anId, aHash, aFileInfo.Name, aFileInfo.CreationTime, aFileInfo.Length);
            return true;
        }

        /// <summary>
        /// Uploads the given content under the given name and date. Kept here (no FileClient), the content takes the
        /// id already set, if any (the FileServer stores under the id its client made), else a new one.
        /// </summary>
        public bool Create(byte[] theContent, string theName, DateTime theDate, out ErrorMessage theErrorMessage)
        {
            string anId;
            string aHash;
            if (FileClient.Current == null)
            {
                anId = ID_RGD ?? Guid.NewGuid().ToString();
                if (!FileStore.Save(anId, theName, theDate, theContent, out aHash, out theErrorMessage))
                {
                    return false;
                }
            }
            else if (!FileClient.Create(ActiveSessionId, theContent, theName, 0, theDate, out anId, out aHash, out theErrorMessage))
            {
                return false;
            }

            SetUploaded(anId, aHash, theName, theDate, theContent.Length);
            return true;
        }

        private void SetUploaded(string theId, string theHash, string theName, DateTime theDate, long theSize)
        {
            ID_RGD = theId;
            HASH_TXG = theHash;
            NOME_TXG = theName;
            DATA_DTC = theDate;
            DIMENS_ING = theSize;
        }

        /// <summary>
        /// Downloads the content.
        /// </summary>
        public bool Open(out byte[] theContent, out ErrorMessage theErrorMessage)
        {
            return Open(false, out theContent, out theErrorMessage);
        }

        /// <summary>
        /// Downloads the content, from the publishing channel's provider when asked.
        /// </summary>
        public bool Open(bool theFromProvider, out byte[] theContent, out ErrorMessage theErrorMessage)
        {
            if (FileClient.Current == null)
            {
                return FileStore.Load(ID_RGD, theFromProvider, out theContent, out theErrorMessage);
            }
            return FileClient.Open(ActiveSessionId, ID_RGD, theFromProvider, out theContent, out theErrorMessage);
        }

        /// <summary>
        /// Downloads the content into a new file at the given path.
        /// </summary>
        public bool Open(string theTargetPath, out ErrorMessage theErrorMessage)
        {
            if (FileClient.Current == null)
            {
                return Open(out byte[] aContent, out theErrorMessage) && Write(aContent, theTargetPath, null, out theErrorMessage);
            }
            return FileClient.Open(ActiveSessionId, ID_RGD, theTargetPath, out theErrorMessage);
        }

        /// <summary>
        /// Downloads the content into the given stream, at its position.
        /// </summary>
        public bool Open(Stream theTargetStream, out ErrorMessage theErrorMessage)
        {
            if (FileClient.Current == null)
            {
                return Open(out byte[] aContent, out theErrorMessage) && Write(aContent, null, theTargetStream, out theErrorMessage);
            }
            return FileClient.Open(ActiveSessionId, ID_RGD, theTargetStream, out theErrorMessage);
        }

        /// <summary>
        /// Writes content kept here into a new file at the given path, or else into the caller's stream (left open).
        /// </summary>
        private static bool Write(byte[] theContent, string theTargetPath, Stream theTargetStream, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (theTargetPath != null)
                {
                    using (FileStream aStream = new FileStream(theTargetPath, FileMode.CreateNew))
                    {
                        aStream.Write(theContent, 0, theContent.Length);
                    }
                }
                else
                {
                    theTargetStream.Write(theContent, 0, theContent.Length);
                }
                theErrorMessage = null;
                return true;
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(anException);
                return false;
            }
        }

        /// <summary>
        /// Makes a copy of the stored file; gives the id of the copy.
        /// </summary>
        public bool Clone(out string theNewId, out ErrorMessage theErrorMessage)
        {
            if (FileClient.Current == null)
            {
                return FileStore.Clone(ID_RGD, out theNewId, out theErrorMessage);
            }
            return FileClient.Clone(ActiveSessionId, ID_RGD, out theNewId, out theErrorMessage);
        }

        /// <summary>
        /// Records that the file is published on the given channel under the channel's file id.
        /// </summary>
        public bool CommitPublishing(string theCanaleId, string theEndpointFileId, out ErrorMessage theErrorMessage)
        {
            if (FileClient.Current == null)
            {
                return FileStore.CommitPublishing(ID_RGD, theCanaleId, theEndpointFileId, out theErrorMessage);
            }
            return FileClient.CommitPublishing(ActiveSessionId, ID_RGD, theCanaleId, theEndpointFileId, out theErrorMessage);
        }

        /// <summary>
        /// The MIME type of this file, from its name.
        /// </summary>
        public string GetContentType()
        {
            return GetContentType(NOME_TXG);
        }

        /// <summary>
        /// The MIME type of a file name, from its extension.
        /// </summary>
        public static string GetContentType(string theFileName)
        {
            return System.Web.MimeMapping.GetMimeMapping(theFileName ?? "");
        }

        /// <summary>
        /// The content signed in a PKCS#7 (.p7m) envelope.
        /// </summary>
        public static byte[] EstraiFileDaP7M(byte[] theSignedFile)
        {
            SignedCms aSignedCms = new SignedCms();
            aSignedCms.Decode(theSignedFile);
            return aSignedCms.ContentInfo.Content;
        }
    }
}
