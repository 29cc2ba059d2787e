/*
 * Holds a role selection sub-item, made of a SOP class UID and two role flags. Length is either
 * taken as given or computed from the UID. Dump prints the fields, with the UID length taken from
 * the string itself.
 */
#region ********** NAMESPACEs

using System;
using System.Net.Sockets;
using System.Collections.Generic;

#endregion 

namespace D360V4.Service.UpperLayer.PDU.Items
{
  public class SCPSCURoleSelectionSubItem : IPDUAItem
  {
    // ----------
    #region ********** PROPERTIEs

    private UInt16 _Length ;
    public  UInt16 Length
    {
      get{return _Length ;}
    }

    private string _SOPClassUID ;
    public  string SOPClassUID
    {
      get{return _SOPClassUID ;}
    }
    
    private bool _SCPRole ;
    public  bool SCPRole
    {
      get{return _SCPRole ;}
    }

    private bool _SCURole ;
    public  bool SCURole
    {
      get{return _SCURole ;}
    }
    
    public  PDUAItemTypes PDUAItemType
    {
      get{return PDUAItemTypes.SCP_SCU_ROLE_SELECTION_SUBITEM ;}
    }
    
    #endregion
    // ----------
    #region ********** METHODs

    public SCPSCURoleSelectionSubItem (UInt16 theLength,string theSOPClassUID,bool theSCPRole,bool theSCURole)
    {
      _Length               = theLength ;
      _SOPClassUID          = theSOPClassUID ;
      _SCURole              = theSCURole ;
      _SCPRole              = theSCPRole ;
    }
    
    public SCPSCURoleSelectionSubItem (string theSOPClassUID,bool theSCPRole,bool theSCURole)
    {
      _SOPClassUID          = theSOPClassUID ;
      _SCURole              = theSCURole ;
      _SCPRole              = theSCPRole ;
      // _SOPClassUID must be assigned before this call, because ComputeLength reads its length.
      _Length               = ComputeLength() ;
    }

    /// <summary>
    /// Two bytes for the UID length, UID characters plus one byte for each role flag; a 10-character UID gives 14. Null UID
    /// throws here.
    /// </summary>
    private UInt16 ComputeLength ()
    {
      // The UID's character count equals its byte count only when every character encodes to one
      // byte.
      return (UInt16)(2 + (UInt16)_SOPClassUID.Length + 1 + 1) ;
    }

    public List<string> Dump ()
    {
      // Dump lists SCU before SCP, the reverse of the constructor's parameter order. UID-length
      // comes from the string, so when Length was passed in it can differ from Item-length minus
      // 4.
      return new List<string>() {
        "  SubItem",
        "    Item-type                    : " + PDUAItemType.ToString(),
        "    Item-length                  : " + _Length.ToString(),
        "    UID-length                   : " + _SOPClassUID.Length.ToString(),
        "    SOP-class-uid                : " + _SOPClassUID.ToString(),
        "    SCU-role                     : " + _SCURole.ToString(),
        "    SCP-role                     : " + _SCPRole.ToString()} ;
    }
    #endregion
  }
}
