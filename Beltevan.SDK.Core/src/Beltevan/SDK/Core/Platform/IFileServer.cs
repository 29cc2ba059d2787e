/*
 * Declares a WCF service contract for files addressed by session and file id: download directly or
 * from a provider, upload with a name, a date and a PDF encryption level, clone to a new id, and
 * commit publishing to an endpoint. Each call except Ping reports failure as false together with
 * an ErrorMessage.
 */
using System;
using System.ServiceModel;

namespace Beltevan.SDK.Core.Platform
{
    [ServiceContract]
    public interface IFileServer
    {
        [OperationContract]
        bool Download(string theSessionId, string theFileId, out byte[] theData, out ErrorMessage theErrorMessage);

        [OperationContract]
        bool DownloadFromProvider(string theSessionId, string theFileId, out byte[] theData, out ErrorMessage theErrorMessage);

        [OperationContract]
        bool Upload(string theSessionId, string theFileId, string theFileName, DateTime theFileDate, byte[] theData, int thePDFEncryptingLevel, out ErrorMessage theErrorMessage);

        [OperationContract]
        bool Ping();

        [OperationContract]
        bool Clone(string theSessionId, string theFileId, out string theNewFileId, out ErrorMessage theErrorMessage);

        [OperationContract]
        bool CommitPublishing(string theSessionId, string theFileId, string theCanaleId, string theEndpointFileId, out ErrorMessage theErrorMessage);
    }
}
