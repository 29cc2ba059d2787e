/*
 * Exposes file storage operations as static methods over a WCF channel to IFileServer. OnConnect
 * creates the channel and records this instance in static fields, so the last connected instance
 * serves every static call until OnDisconnect clears them. Each operation reads the FileServer
 * property, which first runs Ping to check the channel and to reconnect through Current when
 * needed. Operations report success as a bool and pass failures back through an out ErrorMessage,
 * turning thrown exceptions into one instead of letting them escape.
 */
using System;
using System.IO;
using System.Web;
using System.ServiceModel;
namespace Beltevan.SDK.Core.Platform
	{
	public class FileClient : ClientBase
		{
		private static IFileServer ourFileServer;
    private static FileClient ourCurrent;
		public static FileClient Current
			{
			get
				{
        return ourCurrent;
				}
			}
    /// <summary>
    /// The getter pings before returning, so each service call costs an extra round trip. The field
    /// is read after Ping, so if Ping replaced the channel, the new one is returned.
    /// </summary>
    private static IFileServer FileServer
      {
      get
        {
        Ping();
        return ourFileServer;
        }
      set
        {
        ourFileServer = value;
        }
      }
    /// <summary>
    /// Runs two checks in order. First, a channel in any state other than Created or Opened, such
    /// as Faulted or Closed, triggers Current.Reconnect. Then the service's own Ping is called, and
    /// a false or thrown result triggers one more reconnect attempt. A failed reconnect throws.
    /// With no connection, ourFileServer or Current is null, and the resulting exception reaches
    /// the calling method's catch.
    /// </summary>
    private static void Ping()
      {
      switch ( ( ( ICommunicationObject )ourFileServer ).State )
        {
        case CommunicationState.Created:
        case CommunicationState.Opened:
          break;
        default:
          ConnectionResultTypes aConnectionResultsType = ConnectionResultTypes.NotConnected;
          string aConnectionResultsInfo = null;
          if ( !Current.Reconnect(out aConnectionResultsType, out aConnectionResultsInfo) )
            {
            throw new Exception("La connessione con il FileServer è stata interrotta e non è stato possibile ripristinarla" +
              ( aConnectionResultsInfo != null ? ":" + Environment.NewLine + aConnectionResultsInfo : "" ));
            }
          // Reconnect can return true with a result type other than Success, which is also treated
          // as a failure.
          if ( aConnectionResultsType != ConnectionResultTypes.Success )
            {
            throw new Exception("La connessione con il FileServer è stata interrotta e non è stato possibile ripristinarla: " +
              Environment.NewLine + "ConnectionResultType=" + aConnectionResultsType.ToString());
            }
          break;
        }
      try
        {
        if ( !ourFileServer.Ping() )
          {
          throw new Exception("Il FileServer non risponde correttamente al test di connessione");
          }
        }
      catch ( Exception e )
        {
        // After a successful reconnect, the service Ping is not retried. Any exception in this
        // block, including the two thrown just below, is replaced by one carrying only the
        // original ping failure's message, so the reconnect details are dropped.
        try
          {
          ConnectionResultTypes aConnectionResultsType = ConnectionResultTypes.NotConnected;
          string aConnectionResultsInfo = null;
          if ( !Current.Reconnect(out aConnectionResultsType, out aConnectionResultsInfo) )
            {
            throw new Exception("Il tentativo di riconnessione con il FileServer non è andato a buon fine" +
              ( aConnectionResultsInfo != null ? ":" + Environment.NewLine + aConnectionResultsInfo : "" ));
            }
          if ( aConnectionResultsType != ConnectionResultTypes.Success )
            {
            throw new Exception("Il tentativo di riconnessione con il FileServer non è andato a buon fine: " +
              Environment.NewLine + "ConnectionResultType=" + aConnectionResultsType.ToString());
            }
          }
        catch ( Exception )
          {
          throw new Exception("Errore durante il tentativo di riconnessione al FileServer: " + e.Message);
          }
        }
      }
    protected override Type GetContract()
      {
      return typeof( IFileServer );
      }
    protected override void OnConnect()
      {
      // The cast succeeds only when the base ChannelFactory was built for IFileServer.
      FileServer = ( ( ChannelFactory<IFileServer> )ChannelFactory ).CreateChannel();
      ourCurrent = this;
      }
    protected override void OnDisconnect()
      {
      FileServer = null;
      ourCurrent = null;
      }
    /// <summary>
    /// The id is a new GUID made on the client before upload, and the hash is computed from the
    /// file before the whole file is read into memory. When the server returns false, theId and
    /// theHash keep their generated values and theErrorMessage comes from the server; they become
    /// null only when an exception is caught.
    /// </summary>
    public static bool Create( string theSessionId, string theSourceFile, int thePDFEncryptionLevel, out string theId,
      out string theHash, out ErrorMessage theErrorMessage )
      {
      try
        {
        theId = Guid.NewGuid().ToString();
        theHash = Utility.GetFileHashSHA256(theSourceFile);
        FileInfo aFileInfo = new FileInfo(theSourceFile);
        byte[] aBuffer = null;
        using ( FileStream aFileStream = new FileStream(theSourceFile, FileMode.Open, FileAccess.Read,
          FileShare.Read) )
          {
          using ( BinaryReader aReader = new BinaryReader(aFileStream) )
            {
            // The long length is cast to int, so for a file longer than Int32.MaxValue bytes the
            // cast does not give the real length, and the read either throws or takes a wrong
            // count.
            aBuffer = aReader.ReadBytes(( int )aFileStream.Length);
            }
          }
        bool anUploadResult = false;
        try
          {
          anUploadResult = FileServer.Upload(theSessionId, theId, Path.GetFileName(theSourceFile), aFileInfo.CreationTime, aBuffer, thePDFEncryptionLevel, out theErrorMessage);
          }
        catch(Exception e)
          {
          throw e;
          }
        if ( !anUploadResult )
          {
          return false;
          }
        theErrorMessage = null;
        return true;
        }
      catch ( Exception e )
        {
        theErrorMessage = new ErrorMessage(e);
        theId = null;
        theHash = null;
        return false;
        }
      }
    
    /// <summary>
    /// Same contract as the path overload, with the caller supplying bytes, file name and date; the
    /// hash is taken from the byte array.
    /// </summary>
    public static bool Create( string theSessionId, byte[] theSourceFile, string theFileName, int thePDFEncryptionLevel,
      DateTime theFileDate, out string theId, out string theHash, out ErrorMessage theErrorMessage )
      {
      try
        {
        theId = Guid.NewGuid().ToString();
        theHash = Utility.GetFileHashSHA256(theSourceFile);
        bool anUploadResult = false;
        try
          {
          anUploadResult = FileServer.Upload(theSessionId, theId, theFileName, theFileDate, theSourceFile, thePDFEncryptionLevel, out theErrorMessage);
          }
        catch ( Exception e )
          {
          throw e;
          }
        if ( !anUploadResult )
          {
          return false;
          }
        theErrorMessage = null;
        return true;
        }
      catch ( Exception e )
        {
        theErrorMessage = new ErrorMessage(e);
        theId = null;
        theHash = null;
        return false;
        }
      }

		public static bool Create(string theSessionId, Stream theSourceFile, string theFileName, int thePDFEncryptionLevel,
			DateTime theFileDate, out string theId, out string theHash, out ErrorMessage theErrorMessage)
			{
			try
				{
				theId = Guid.NewGuid().ToString();
				theHash = Utility.GetFileHashSHA256(theSourceFile);
				byte[] aByteArray = new byte[theSourceFile.Length];
				// Position is reset to 0 before copying so the whole stream is uploaded wherever
				// hashing left it; the stream must support Length and Position.
				theSourceFile.Position = 0;
				theSourceFile.Read(aByteArray, 0, ( int )theSourceFile.Length);
				bool anUploadResult = false;
				try
					{
					anUploadResult = FileServer.Upload(theSessionId, theId, theFileName, theFileDate, aByteArray, thePDFEncryptionLevel, out theErrorMessage);
					}
				catch (Exception e)
					{
					throw e;
					}
				if ( !anUploadResult )
					{
					return false;
					}
				aByteArray = new byte[0];
				theErrorMessage = null;
				return true;
				}
			catch (Exception e)
				{
				theErrorMessage = new ErrorMessage(e);
				theId = null;
				theHash = null;
				return false;
				}
			}

			public static bool Open( string theSessionId, string theId, Stream theTargetStream, out ErrorMessage theErrorMessage )
      {
      try
        {
        try
          {
          byte[] aTargetStream = null;
          if ( !FileServer.Download(theSessionId, theId, out aTargetStream, out theErrorMessage) ) return false;
          // Bytes are written at the target's current position, and the writer is not disposed, so
          // the caller's stream stays open and remains the caller's to close.
          BinaryWriter aBW = new BinaryWriter(theTargetStream);
          aBW.Write(aTargetStream);
          theErrorMessage = null;
          return true;
          }
        catch ( Exception e )
          {
          throw e;
          }
        }
      catch ( Exception e )
        {
        theErrorMessage = new ErrorMessage(e);
        return false;
        }
      }

    public static bool Open( string theSessionId, string theId, string theName, long theSize, string theContentType,
      HttpResponse theTargetResponse, bool thePerformDownload, out ErrorMessage theErrorMessage )
      {
      try
        {
        try
          {
          byte[] anOutput = null;
          if ( !FileServer.Download(theSessionId, theId, out anOutput, out theErrorMessage) ) return false;
          // Headers come from the arguments, not from the downloaded data: Content-Length is
          // theSize, and thePerformDownload picks the disposition, so true with 'a.pdf' gives
          // 'attachment; filename=a.pdf'.
          theTargetResponse.AddHeader("Content-Type", theContentType);
          theTargetResponse.AddHeader("Content-Length", theSize.ToString());
          theTargetResponse.AddHeader("Content-Disposition", ( thePerformDownload ? "attachment;" : "inline;" ) + " filename=" + theName);
          theTargetResponse.BinaryWrite(anOutput);
          theTargetResponse.Flush();
          theErrorMessage = null;
          return true;
          }
        catch ( Exception e )
          {
          throw e;
          }
        }
      catch ( Exception e )
        {
        theErrorMessage = new ErrorMessage(e);
        return false;
        }
      }

    public static bool Open( string theSessionId, string theId, string theTargetPath, out ErrorMessage theErrorMessage )
      {
      try
        {
        try
          {
          byte[] aBytes = null;
          if ( !FileServer.Download(theSessionId, theId, out aBytes, out theErrorMessage) ) return false;
          // CreateNew never overwrites: if the target already exists, the constructor throws, and
          // the failure is reported through theErrorMessage.
          using ( FileStream aFileStream = new FileStream(theTargetPath, FileMode.CreateNew, FileAccess.ReadWrite,
            FileShare.None) )
            {
            using ( BinaryWriter aWriter = new BinaryWriter(aFileStream) )
              {
              aWriter.Write(aBytes);
              }
            }
          theErrorMessage = null;
          return true;
          }
        catch ( Exception e )
          {
          throw e;
          }
        }
      catch ( Exception e )
        {
        theErrorMessage = new ErrorMessage(e);
        return false;
        }
      }

    public static bool Open( string theSessionId, string theId, bool theForceOpenFromProvider, out byte[] theBytes, out ErrorMessage theErrorMessage )
      {
      try
        {
        try
          {
          // theForceOpenFromProvider switches the server call to DownloadFromProvider; both calls
          // fill theBytes directly.
          if ( theForceOpenFromProvider )
            {
            if ( !FileServer.DownloadFromProvider(theSessionId, theId, out theBytes, out theErrorMessage) ) return false;
            }
          else
            {
            if ( !FileServer.Download(theSessionId, theId, out theBytes, out theErrorMessage) ) return false;
            }
          // A false result from the server is returned with its own error message.
          theErrorMessage = null;
          return true;
          }
        catch ( Exception e )
          {
          throw e;
          }
        }
      catch ( Exception e )
        {
        theErrorMessage = new ErrorMessage(e);
        theBytes = null;
        return false;
        }
      }

    public static bool Clone( string theSessionId, string theId, out string theNewId, out ErrorMessage theErrorMessage )
      {
      try
        {
        // Unlike Create, the new id is produced by the server.
        if ( !FileServer.Clone(theSessionId, theId, out theNewId, out theErrorMessage) ) return false;
        theErrorMessage = null;
        return true;
        }
      catch ( Exception e )
        {
        theErrorMessage = new ErrorMessage(e);
        theNewId = null;
        return false;
        }
      }

    public static bool CommitPublishing( string theSessionId, string theFileId, string theCanaleId,
      string theEndpointFileId, out ErrorMessage theErrorMessage )
      {
      try
        {
        // Forwards the arguments to the server unchanged; only exceptions are converted here.
        if ( !FileServer.CommitPublishing(theSessionId, theFileId, theCanaleId, theEndpointFileId, out theErrorMessage) ) return false;
        theErrorMessage = null;
        return true;
        }
      catch ( Exception e )
        {
        theErrorMessage = new ErrorMessage(e);
        return false;
        }
      }
    }
  }
