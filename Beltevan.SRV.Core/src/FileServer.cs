using System;
using System.ServiceModel;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SRV.Core
{
    /// <summary>
    /// The file service of the application server (ServiceHosts opens it per site): after the session's check, each
    /// operation runs FILE in the site's domain, where no FileClient is connected, so the site's FileStore keeps the
    /// content and the SYS_DMS_FILE row. A failure is thrown as a fault carrying its text (the client reads only
    /// thrown failures, and only text crosses the wire; ServiceHosts' FaultTextBehavior sends it on Mono too).
    /// </summary>
    public class FileServer : IFileServer
    {
        /// <summary>
        /// The FILE of the id, made in the site's domain for the checked session.
        /// </summary>
        private static FILE GetFILE(string theSessionId, string theFileId)
        {
            ProvisioningServer.VerifySession(theSessionId);
            FILE aFILE = (FILE)Endpoints.GetBoundEntity(Endpoints.GetCurrentHostHeader(), typeof(FILE), null, theSessionId);
            aFILE.ID_RGD = theFileId;
            return aFILE;
        }

        /// <summary>
        /// Runs an operation: true, or a fault with the text of what went wrong.
        /// </summary>
        private static bool Run(Func<ErrorMessage> theOperation, out ErrorMessage theErrorMessage)
        {
            ErrorMessage anErrorMessage;
            try
            {
                anErrorMessage = theOperation();
            }
            catch (Exception anException)
            {
                anErrorMessage = new ErrorMessage(anException);
            }
            if (anErrorMessage != null)
            {
                throw new FaultException(anErrorMessage.Message);
            }
            theErrorMessage = null;
            return true;
        }

        public bool Download(string theSessionId, string theFileId, out byte[] theData, out ErrorMessage theErrorMessage)
        {
            byte[] aData = null;
            bool aResult = Run(() => { ErrorMessage anError; GetFILE(theSessionId, theFileId).Open(false, out aData, out anError); return anError; }, out theErrorMessage);
            theData = aData;
            return aResult;
        }

        public bool DownloadFromProvider(string theSessionId, string theFileId, out byte[] theData, out ErrorMessage theErrorMessage)
        {
            byte[] aData = null;
            bool aResult = Run(() => { ErrorMessage anError; GetFILE(theSessionId, theFileId).Open(true, out aData, out anError); return anError; }, out theErrorMessage);
            theData = aData;
            return aResult;
        }

        /// <summary>
        /// Stores the content under the id the client made and creates its row (committed before the reply).
        /// </summary>
        public bool Upload(string theSessionId, string theFileId, string theFileName, DateTime theFileDate, byte[] theData, int thePDFEncryptingLevel, out ErrorMessage theErrorMessage)
        {
            return Run(() => { ErrorMessage anError; GetFILE(theSessionId, theFileId).Create(theData, theFileName, theFileDate, out anError); return anError; }, out theErrorMessage);
        }

        public bool Ping()
        {
            return true;
        }

        public bool Clone(string theSessionId, string theFileId, out string theNewFileId, out ErrorMessage theErrorMessage)
        {
            string aNewFileId = null;
            bool aResult = Run(() => { ErrorMessage anError; GetFILE(theSessionId, theFileId).Clone(out aNewFileId, out anError); return anError; }, out theErrorMessage);
            theNewFileId = aNewFileId;
            return aResult;
        }

        public bool CommitPublishing(string theSessionId, string theFileId, string theCanaleId, string theEndpointFileId, out ErrorMessage theErrorMessage)
        {
            return Run(() => { ErrorMessage anError; GetFILE(theSessionId, theFileId).CommitPublishing(theCanaleId, theEndpointFileId, out anError); return anError; }, out theErrorMessage);
        }
    }
}
