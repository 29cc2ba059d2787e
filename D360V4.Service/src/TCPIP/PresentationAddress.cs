#region ********** NAMESPACEs

using System;
using System.Net;
using System.Net.Sockets;
using D360V4.Core;
using Taldaro.Logger.Core;

#endregion

namespace D360V4.Service.TCPIP
{
  /// <summary>
  /// Presentation Address provides an address in the network.
  /// </summary>
  public class PresentationAddress
  {
    // ----------
    #region ********** ATTRIBUTEs
    
    private  String  ourIPAddress;
    private  int     ourPort;
    
    #endregion
    // ----------
    #region ********** CONSTRUCTOR METHOD
      
    /// <summary>
    /// Constructor of the class.
    /// </summary>
    /// <param name="theIPAddress">IP Address in the standard form "xxx.xxx.xxx.xxx"</param>
    /// <param name="thePort">Port Number</param>
    public PresentationAddress(String theIPAddress,int thePort)
    {
      ourIPAddress = theIPAddress;
      ourPort      = thePort;
    }

    #endregion
    // ----------
    #region ********** PROPERTIEs

    /// <summary>
    /// IP Address in the standard form "xxx.xxx.xxx.xxx"
    /// </summary>
    public String IPAddress
    {
      get{return ourIPAddress;}
    }

    /// <summary>
    /// Port number
    /// </summary>
    public int Port
    {
      get{return ourPort;}
    }
    
    #endregion
  }
}
