/*
 * Holds a presentation context request item: a context id and its list of sub-items. Length is
 * either passed in or computed from the sub-items. Dump prints the item's header fields, followed
 * by each sub-item's own lines.
 */
#region ********** NAMESPACEs

using System;
using System.Net.Sockets;
using System.Collections.Generic;

#endregion

namespace D360V4.Service.UpperLayer.PDU.Items
{
  public class RQPresentationContextItem : IPDUAItem
  {
    // ----------
    #region ********** PROPERTIEs

    private UInt16 _Length ;
    public  UInt16 Length
    {
      get{return _Length ;}
    }

    private byte _PresentationContextId ;
    public  byte PresentationContextId
    {
      get{return _PresentationContextId ;}
    }
    
    public  PDUAItemTypes PDUAItemType
    {
      get{return PDUAItemTypes.RQ_PRESENTATION_CONTEXT ;}
    }

    public  List<IPDUAItem> Items
    {
      get{return _Items ;}
    }
    private List<IPDUAItem> _Items = new List<IPDUAItem>() ;
    
    #endregion
    // ----------
    #region ********** METHODs

    public RQPresentationContextItem (UInt16 theLength,byte thePresentationContextId,List<IPDUAItem> theItems)
    {
      _Length                      = theLength ;
      _PresentationContextId       = thePresentationContextId ;
      // The caller's list is kept by reference, so later changes to it show in Items while Length
      // stays as given or computed. A null list makes ComputeLength and Dump throw.
      _Items                       = theItems ;
    }

    public RQPresentationContextItem (byte thePresentationContextId,List<IPDUAItem> theItems)
    {
      // Initialize Attributes with Parameters
      _PresentationContextId       = thePresentationContextId ;
      _Items                       = theItems ;
      
      // Compute Length
      _Length                      = ComputeLength() ;
    }
    
    private UInt16 ComputeLength ()
    {
      // Starts with 4 fixed bytes, then adds each sub-item's 4-byte header plus its Length.
      // Example: two sub-items of Length 17 give 4 + 21 + 21 = 46, and an empty list gives 4. In
      // an unchecked context, a total past 65535 wraps.
      UInt16 myLength              = 0x0004 ;
      foreach (IPDUAItem myAPUDAItem in _Items)
      {
        myLength                 += 4 ;
        myLength                 += myAPUDAItem.Length ;
      }
      return myLength ;
    }

    public List<string> Dump ()
    {
      List<string> myDump         = new List<string>() ;
      myDump.Add ("SubItem");
      myDump.Add ("  Item-type                    : " + PDUAItemType.ToString()) ;
      myDump.Add ("  Item-length                  : " + _Length.ToString()) ;
      myDump.Add ("  Presentation-context-ID      : " + _PresentationContextId.ToString()) ;
      
      foreach (IPDUAItem myAPUDAItem in _Items)
      {
        myDump.AddRange(myAPUDAItem.Dump()) ;
      }
      return myDump ;
    }
    #endregion
  }
}
