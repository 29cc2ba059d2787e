#region ********** NAMESPACEs

using System;
using System.Net.Sockets;
using D360V4.Core;
using Taldaro.Logger.Core;

#endregion

namespace D360V4.Service.TCPIP
{  
  /// <summary>
  /// A snapshot of one association's identity and counters; values do not change once built.
  /// </summary>
  public class  TCPIPAssociationInfo 
  {    
    // ----------
    #region ********** ATTRIBUTEs
    
    private int                  ourId;
    private PresentationAddress  ourRemoteAddress;     
    private AssociationRoles     ourRole;
    private DateTime             ourCreationDate;
    /// <summary>
    /// Updated on each send or receive; holds the constructor value until the first one.
    /// </summary>
    private DateTime             ourLastActivityDate;
    /// <summary>
    /// Counters are long so long-lived associations do not overflow.
    /// </summary>
    private long                 ourBytesReceived;
    private long                 ourBytesSent;
    
    #endregion
    // ----------
    #region ********** PROPERTIEs
    
    /// <summary>
    /// Id of the Association
    /// </summary>    
    public  int Id
    {
      get{return ourId;}
    }

    /// <summary>
    /// Date when the Association was created
    /// </summary>    
    public  DateTime CreationDate
    {
      get{return ourCreationDate;}
    }

    /// <summary>
    /// Date when the Association last time uses IO
    /// </summary>    
    public  DateTime LastActivityDate
    {
      get{return ourLastActivityDate;}
    }

    /// <summary>
    /// Total number of bytes sent:
    /// </summary>    
    public  long BytesSent
    {
      get{return ourBytesSent;}
    }
    
    /// <summary>
    /// Total number of bytes received
    /// </summary>    
    public  long BytesReceived
    {
      get{return ourBytesReceived;}
    }

    /// <summary>
    /// Presentation address of the connected remote AE if any, null otherwise.
    /// </summary>    
    public  PresentationAddress RemoteAddress
    {
      get{return ourRemoteAddress;}
    }

    /// <summary>
    /// Role of this association.
    /// </summary>    
    public  AssociationRoles Role
    {
      get{return ourRole;}
    }
    
    #endregion
    // ----------
    #region ********** INTERFACE METHODs
    
    internal TCPIPAssociationInfo(int                 theId,
                                  PresentationAddress theRemoteAddress,
                                  AssociationRoles    theRole,
                                  DateTime            theCreationDate,
                                  DateTime            theLastActivityDate,
                                  long                theBytesReceived,
                                  long                theBytesSent)
                                  
    {
      ourId                    = theId;
      ourRemoteAddress         = theRemoteAddress;
      ourRole                  = theRole;
      ourCreationDate          = theCreationDate;
      ourLastActivityDate      = theLastActivityDate;
      ourBytesReceived         = theBytesReceived;
      ourBytesSent             = theBytesSent;     
    }
    
    #endregion.
  }
}
