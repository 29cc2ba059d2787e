/*
 * Holds a transfer syntax sub-item, its name and a Length that is either passed in or set to the
 * name's character count; Dump prints both.
 */
#region ********** NAMESPACEs

using System;
using System.Net.Sockets;
using System.Collections.Generic;

#endregion

namespace D360V4.Service.UpperLayer.PDU.Items
{
  public class TransferSyntaxSubItem : IPDUAItem
  {
    // ----------   
    #region ********** PROPERTIEs

    private UInt16 _Length ;
    public  UInt16 Length
    {
      get{return _Length ;}
    }

    private string _TransferSyntaxName ;
    public  string TransferSyntaxName
    {
      get{return _TransferSyntaxName ;}
    }
    
    public  PDUAItemTypes PDUAItemType
    {
      get{return PDUAItemTypes.TRANSFER_SYNTAX_SUBITEM ;}
    }
    #endregion
    // ----------
    #region ********** METHODs
    
    public TransferSyntaxSubItem (UInt16 theLength,string theTransferSyntaxName)
    {
      _Length                      = theLength ;
      _TransferSyntaxName          = theTransferSyntaxName ;
    }
    
    public TransferSyntaxSubItem (string theTransferSyntaxName)
    {
      _TransferSyntaxName          = theTransferSyntaxName ;
      _Length                      = ComputeLength() ;
    }

    private UInt16 ComputeLength ()
    {      
      // Counts only the name's characters, with no header bytes: an 8-character name gives 8. The
      // parent items add the 4-byte header themselves. A null name throws here.
      return (UInt16)_TransferSyntaxName.Length ;
    }
    
    public List<string> Dump ()
    {
      return new List<string>() {
        "  SubItem",
        "    Item-type                    : " + PDUAItemType.ToString(),
        "    Item-length                  : " + _Length.ToString(),
        "    Transfer-syntax name         : " + _TransferSyntaxName} ;
    }
    #endregion
  }
}
