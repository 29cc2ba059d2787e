using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    /// <summary>
    /// Keeps the content of the stored files (FILE) of the site of this application domain: one file a FILE id, in
    /// the folder of the FilesPath setting (else the common application data folder), one subfolder a site. FILE
    /// uses it when no FileClient is connected: in a site on the local path, as the application server's FileServer
    /// and the CRM web app run theirs.
    /// </summary>
    internal static class FileStore
    {
        /// <summary>
        /// Where the content of the id is kept: FilesPath/&lt;site&gt;/&lt;id&gt;. The id is read as a GUID, so
        /// nothing else names a path.
        /// </summary>
        private static string GetPath(string theId)
        {
            string aFolder = ConfigurationManager.AppSettings["FilesPath"];
            if (string.IsNullOrEmpty(aFolder))
            {
                aFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Beltevan.SRV.Service.exe", "files");
            }
            aFolder = Path.Combine(aFolder, BoundApplication.Current == null || BoundApplication.Current.EndpointName == null ? "" : BoundApplication.Current.EndpointName);
            Directory.CreateDirectory(aFolder);
            return Path.Combine(aFolder, new Guid(theId).ToString());
        }

        /// <summary>
        /// The pointers (FPTR) to the file of the id.
        /// </summary>
        private static List<BoundEntity> GetPointers(string theId)
        {
            List<BoundEntity> aPointers;
            ErrorMessage anErrorMessage;
            if (!new FPTR().Read(new BoundEntity.ParentReference(new FILE { ID_RGD = theId }, "IDFILE___UID"), null, null, out aPointers, out anErrorMessage))
            {
                throw new ErrorMessageException(anErrorMessage);
            }
            return aPointers;
        }

        /// <summary>
        /// Stores the content under the id and creates the SYS_DMS_FILE row of that id (name, date, size, SHA-256
        /// hash, post-processing pending), committed before it returns.
        /// </summary>
        internal static bool Save(string theId, string theName, DateTime theDate, byte[] theContent, out string theHash, out ErrorMessage theErrorMessage)
        {
            try
            {
                File.WriteAllBytes(GetPath(theId), theContent);
                theHash = Utility.GetFileHashSHA256(theContent);
                FILE aFILE = new FILE { ID_RGD = theId, NOME_TXG = theName, DATA_DTC = theDate, DIMENS_ING = theContent.Length, HASH_TXG = theHash, POSTPROC_SNG = false };
                if (aFILE.CreateRaw(out theErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            }
            catch (Exception anException)
            {
                theHash = null;
                theErrorMessage = new ErrorMessage(anException);
                return false;
            }
        }

        /// <summary>
        /// The content of the file of the id: the one kept here; when asked for the provider's, or when the file was
        /// moved to a publishing channel (FPCP with MODMOVE), the channel's copy (FPCP.DownloadFile of the pointer's
        /// channel file id).
        /// </summary>
        internal static bool Load(string theId, bool theFromProvider, out byte[] theContent, out ErrorMessage theErrorMessage)
        {
            try
            {
                string aPath = GetPath(theId);
                if (!theFromProvider && File.Exists(aPath))
                {
                    theContent = File.ReadAllBytes(aPath);
                    theErrorMessage = null;
                    return true;
                }
                foreach (FPTR aPointer in GetPointers(theId))
                {
                    if (aPointer.IDFPCP_UID != null)
                    {
                        FPCP aChannel = new FPCP { ID_RGD = aPointer.IDFPCP_UID };
                        if (!aChannel.Read(out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        return aChannel.DownloadFile(aPointer.IDFILECP_TXG, out theContent, out theErrorMessage);
                    }
                }
                throw new ErrorMessageException(new ErrorMessage("Il contenuto del file " + theId + " non è disponibile", ErrorMessage.ErrorMessageTypes.LogicalViolation));
            }
            catch (Exception anException)
            {
                theContent = null;
                theErrorMessage = new ErrorMessage(anException);
                return false;
            }
        }

        /// <summary>
        /// Copies the content and the row of the file of the id under a new id.
        /// </summary>
        internal static bool Clone(string theId, out string theNewId, out ErrorMessage theErrorMessage)
        {
            try
            {
                FILE aFILE = new FILE { ID_RGD = theId };
                byte[] aContent;
                if (!aFILE.Read(out theErrorMessage) || !Load(theId, false, out aContent, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                theNewId = Guid.NewGuid().ToString();
                File.WriteAllBytes(GetPath(theNewId), aContent);
                aFILE.ID_RGD = theNewId;
                if (aFILE.CreateRaw(out theErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            }
            catch (Exception anException)
            {
                theNewId = null;
                theErrorMessage = new ErrorMessage(anException);
                return false;
            }
        }

        /// <summary>
        /// Records on the pointers of the file of the id that it is published on the channel under the channel's
        /// file id; a channel that moves files (MODMOVE) gets the only copy, so the one kept here is dropped.
        /// </summary>
        internal static bool CommitPublishing(string theId, string theCanaleId, string theEndpointFileId, out ErrorMessage theErrorMessage)
        {
            try
            {
                foreach (FPTR aPointer in GetPointers(theId))
                {
                    aPointer.IDFPCP_UID = theCanaleId;
                    aPointer.IDFILECP_TXG = theEndpointFileId;
                    if (aPointer.UpdateRaw(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                FPCP aChannel = new FPCP { ID_RGD = theCanaleId };
                if (!aChannel.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (aChannel.MODMOVE_SNG)
                {
                    File.Delete(GetPath(theId));
                }
                return true;
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(anException);
                return false;
            }
        }
    }
}
