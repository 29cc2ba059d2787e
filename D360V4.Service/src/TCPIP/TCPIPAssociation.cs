/*
 * Wraps a TcpClient as an association. The constructor builds a TCPIPNetworkStream over the client
 * and subscribes two handlers to its send and receive events. Each event adds to a byte total,
 * stamps the last activity time, writes a hex dump at debug level, and reports the count to a
 * performance channel. OnTerminate closes the stream and the client and then detaches the
 * handlers. GetAssociationInfo copies these values into a TCPIPAssociationInfo snapshot.
 */
#region ********** NAMESPACEs

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using D360V4.Core;
using Taldaro.Logger.Core;

#endregion

namespace D360V4.Service.TCPIP
{
  internal class TCPIPAssociation : AssociationBase
  {   
    // ----------
    #region ********** ATTRIBUTEs

    private TcpClient              ourTcpClient;
    private TCPIPNetworkStream     ourTCPIPNetworkStream;
    private long                   ourBytesReceived;
    private long                   ourBytesSent;
    /// <summary>
    /// Stays at DateTime.MinValue, the default, until the first send or receive event sets it to
    /// local time; both handlers write this same field.
    /// </summary>
    private DateTime               ourLastActivityDate;
    
    #endregion
    // ----------
    #region ********** PROPERTIEs

    internal TcpClient TcpClient
    {
      get{return ourTcpClient;}
    }
    
    internal TCPIPNetworkStream Stream
    {
      get{return ourTCPIPNetworkStream;}
    }
    
    /// <summary>
    /// The Address of the Remote AE is known only if the Association was initiated by the Remote AE.
    /// </summary>
    internal PresentationAddress RemoteAddress
    {
      // A new PresentationAddress is built from the socket's remote end point on every read, so
      // each caller gets its own object; the result is null only when no TcpClient was given.
      get
      {
        if (ourTcpClient != null)
        {
          IPEndPoint myIPEndPoint = (System.Net.IPEndPoint)ourTcpClient.Client.RemoteEndPoint;
          return new PresentationAddress(myIPEndPoint.Address.ToString(),myIPEndPoint.Port);
        }
        else
        {
          return null;
        }
      }
    }
    
    #endregion
    // ----------
    #region ********** INTERFACE METHODs
    internal TCPIPAssociation(AssociationRoles theRole,TcpClient theTcpClient):base(theRole,LogModules.ASSOC_TCPIP)
    {
      // Failures here are logged and swallowed, so construction always completes.
      // InitializeTCPIPNetworkStream also catches its own errors, so Stream can be null
      // afterwards.
      try
      {
        // Log
        Logger.LogEvent(LogLevels.logINFORM,"{E7424EB5-6433-4cb4-9F9C-4F4608A70E80}",LogCodes.METHOD_DESCRIPTION,LogModules.ASSOC_TCPIP,"Initializing TCPIPAssociation",new string[]{"theRole=" + theRole.ToString()});
        
        // Initialize Attributes
        ourTcpClient = theTcpClient;
        
        // Initialize Streams
        InitializeTCPIPNetworkStream();
      }

      // Managed TCPIPiguration/Protocol Exceptions
      catch (Exception myException)
      {
        Logger.LogEvent(LogLevels.logERROR,"{429460D8-75B1-4d4f-BC66-750B6D1360BF}",LogCodes.UNEXPECTED_METHOD_EXCEPTION,LogModules.ASSOC_TCPIP,myException.Message,null);
      }
    }
      
    #endregion
    // ----------
    #region ********** PRIVATE INTERFACE METHODs
    
    private void InitializeTCPIPNetworkStream()
    {
      try
      {
        // Log
        Logger.LogEvent(LogLevels.logINFORM,"{82245A6A-E1DA-4e4b-9D0A-4395710B96F9}",LogCodes.METHOD_DESCRIPTION,LogModules.ASSOC_TCPIP,"Initializing TCPIPNetworkStream",null);
        
        // Initialize Attributes
        ourTCPIPNetworkStream = new TCPIPNetworkStream(ourTcpClient);
        // Handlers must be attached before any IO on the stream, or those bytes never reach the
        // totals or the performance counters.
        ourTCPIPNetworkStream.BytesReceived += new TCPIPNetworkStream.IOEventHandler(ourTCPIPNetworkStream_BytesReceived);
        ourTCPIPNetworkStream.BytesSent += new TCPIPNetworkStream.IOEventHandler(ourTCPIPNetworkStream_BytesSent);
      }

      // Managed Configuration/Protocol Exceptions
      catch (Exception myException)
      {
        Logger.LogEvent(LogLevels.logERROR,"{CD1A6C48-7977-4d38-945E-18F5E1C78E6B}",LogCodes.UNEXPECTED_METHOD_EXCEPTION,LogModules.ASSOC_TCPIP,myException.Message,null);
      }
    }

    /// <summary>
    /// Removing a freshly created delegate works because delegate removal matches on target and
    /// method, not on instance, so this detaches the two handlers added at initialization.
    /// </summary>
    private void FinalizeTCPIPNetworkStream()
    {
      try
      {
        // Log
        Logger.LogEvent(LogLevels.logINFORM,"{47881189-7483-42e5-8A50-AF32A40E7FF2}",LogCodes.METHOD_DESCRIPTION,LogModules.ASSOC_TCPIP,"Finalizing TCPIPNetworkStream",new string[]{"theAssociationId=" + AssociationId});
        
        // Release Stream Events
        ourTCPIPNetworkStream.BytesReceived -= new TCPIPNetworkStream.IOEventHandler(ourTCPIPNetworkStream_BytesReceived);
        ourTCPIPNetworkStream.BytesSent -= new TCPIPNetworkStream.IOEventHandler(ourTCPIPNetworkStream_BytesSent);
      }

      // Managed Configuration/Protocol Exceptions
      catch (Exception myException)
      {
        Logger.LogEvent(LogLevels.logERROR,"{496C24B7-1742-4eeb-9C52-6CD5A87C401E}",LogCodes.UNEXPECTED_METHOD_EXCEPTION,LogModules.ASSOC_TCPIP,myException.Message,new string[]{"theAssociationId=" + AssociationId});
      }
    }

    private void ourTCPIPNetworkStream_BytesSent(int theByteCount,byte[] theAbstract)
    {
      ourBytesSent += theByteCount;
      ourLastActivityDate = DateTime.Now;
      // The dump string is built only at debug level or above, since it is concatenated byte by
      // byte; the counters and the performance report are updated at every level.
      if ((int)Logger.LogLevel >= (int)LogLevels.logDEBUG)
      {
        // Example: a theByteCount of 12 gives "Sent    12 bytes", with the number right-aligned in
        // five characters.
        string myDump = "Sent " + theByteCount.ToString("###0").PadLeft(5) + " bytes";
        for (int i=0;i<theAbstract.Length;++i)
        {
          // Each byte becomes two lowercase hex digits: 0x0A formats as "a" and is padded to "0a",
          // so the bytes 0A FF append " 0a ff".
          myDump += " " + theAbstract[i].ToString("x").PadLeft(2,'0');
        }
        // An empty abstract with a nonzero count gets " [...]", so the line shows that bytes moved
        // without listing them; a zero count adds nothing.
        if (theAbstract.Length == 0 && theByteCount > 0)
        {
          myDump += " [...]";
        }
        Logger.LogEvent(LogLevels.logDEBUG,"{22C5D545-AE4D-4b4e-8CEA-E235B073B295}",LogCodes.METHOD_DESCRIPTION,LogModules.ASSOC_TCPIP,myDump,new string[]{"theAssociationId=" + AssociationId});
      }
      Logger.LogPerformance(PerformanceChannels.BPS_TX,theByteCount);
    }

    private void ourTCPIPNetworkStream_BytesReceived(int theByteCount,byte[] theAbstract)
    {
      ourBytesReceived += theByteCount;
      ourLastActivityDate = DateTime.Now;
      if ((int)Logger.LogLevel >= (int)LogLevels.logDEBUG)
      {
        string myDump = "Received " + theByteCount.ToString("###0").PadLeft(5) + " bytes";
        for (int i=0;i<theAbstract.Length;++i)
        {
          myDump += " " + theAbstract[i].ToString("x").PadLeft(2,'0');
        }
        if (theAbstract.Length == 0 && theByteCount > 0)
        {
          myDump += " [...]";
        }
        Logger.LogEvent(LogLevels.logDEBUG,"{3A2D8E0B-7E63-4a46-9A58-8B33D4FD121E}",LogCodes.METHOD_DESCRIPTION,LogModules.ASSOC_TCPIP,myDump,new string[]{"theAssociationId=" + AssociationId});
      }
      Logger.LogPerformance(PerformanceChannels.BPS_RX,theByteCount);
    }

    #endregion.
    // ----------
    #region ********** OVERRIDE INTERFACE METHODs

    internal override void OnTerminate()
    {
      // Handlers are detached only after both closes. If either Close throws, the catch logs it,
      // FinalizeTCPIPNetworkStream is skipped and the handlers stay attached.
      try
      {
        // Log
        Logger.LogEvent(LogLevels.logINFORM,"{90D27383-9CA7-48a6-A67D-84A618A59FF6}",LogCodes.METHOD_DESCRIPTION,LogModules.ASSOC_TCPIP,"Terminating TCPIPAssociation",new string[]{"theAssociationId=" + AssociationId});
        
        // Close IO streams
        ourTCPIPNetworkStream.Close();
        
        // Close Client
        ourTcpClient.Close();
        
        // Release Stream
        FinalizeTCPIPNetworkStream();
      }

      // Managed TCPIPiguration/Protocol Exceptions
      catch (Exception myException)
      {
        Logger.LogEvent(LogLevels.logERROR,"{464012B0-E353-4d18-AB70-489CB487AF18}",LogCodes.UNEXPECTED_METHOD_EXCEPTION,LogModules.ASSOC_TCPIP,myException.Message,new string[]{"theAssociationId=" + AssociationId});
      }
    }

    #endregion
    // ----------
    #region ********** INTERNAL INTERFACE METHODS

    internal TCPIPAssociationInfo GetAssociationInfo()
    {
      try
      {
        // Log
        Logger.LogEvent(LogLevels.logINFORM,"{345B24EF-5D97-4c62-9DBE-0AE2643FB826}",LogCodes.METHOD_DESCRIPTION,LogModules.ASSOC_TCPIP,"Retrieving TCPIPAssociationInfo",new string[]{"theAssociationId=" + AssociationId});
        
        // RemoteAddress is read twice, each read building its own object. With no TcpClient it is
        // null and this throws. Counters and dates are copied as they stand now, so later IO does
        // not change the returned info.
        return new TCPIPAssociationInfo(AssociationId,
                                        new PresentationAddress(RemoteAddress.IPAddress,RemoteAddress.Port),
                                        this.Role,
                                        this.CreationDate,
                                        ourLastActivityDate,
                                        ourBytesReceived,
                                        ourBytesSent);
      }
      // Manage any Exception
      catch (Exception myException)
      {
        Logger.LogEvent(LogLevels.logERROR,"{727679F8-3B28-438b-BF59-31987A431FD2}",LogCodes.UNEXPECTED_METHOD_EXCEPTION,LogModules.ASSOC_TCPIP,myException.Message,new string[]{"theAssociationId=" + AssociationId});
        // Unlike the other methods here, the failure is rethrown after logging, so callers never
        // receive a partial info object.
        throw(myException);
      }
    }
    #endregion
  }
}
