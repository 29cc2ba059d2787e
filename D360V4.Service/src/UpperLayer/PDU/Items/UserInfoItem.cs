/*
 * Holds a user information item as a list of sub-items. Length is either given or summed from the
 * sub-items. Dump prints the header and then every sub-item's lines.
 */
#region ********** NAMESPACEs

using System;
using System.Net.Sockets;
using System.Collections.Generic;

#endregion

namespace D360V4.Service.UpperLayer.PDU.Items
{
  public class UserInfoItem : IPDUAItem
  {
    // ----------
    #region ********** PROPERTIEs

    private UInt16 _Length ;
    public  UInt16 Length
    {
      get{return _Length ;}
    }

    public  PDUAItemTypes PDUAItemType
    {
      get{return PDUAItemTypes.USER_INFORMATION ;}
    }
  
    public  List<IPDUAItem> Items
    {
      get{return _Items ;}
    }
    private List<IPDUAItem> _Items = new List<IPDUAItem>() ;
    
    #endregion
    // ----------
    #region ********** METHODs
    
    public UserInfoItem (UInt16 theLength,List<IPDUAItem> theItems)
    {
      // The list is stored by reference, so later changes show in Items but not in Length. A null
      // list makes ComputeLength and Dump throw.
      _Items                       = theItems ;
      _Length                      = theLength ;
    }
    
    public UserInfoItem (List<IPDUAItem> theItems)
    {
      _Items                       = theItems ;
      _Length                      = ComputeLength() ;
    }

    private UInt16 ComputeLength ()
    {
      // Unlike the presentation context item, there are no fixed bytes. An empty list gives 0, and
      // sub-items of Length 4 and 10 give 8 + 14 = 22.
      UInt16 myLength              = 0 ;
      foreach (IPDUAItem myAPUDAItem in _Items)
      {
        myLength += 4 ;
        myLength += myAPUDAItem.Length ;
      }
      return myLength ;
    }

    public List<string> Dump ()
    {
      List<string> myDump         = new List<string>() ;
      myDump.Add ("SubItem");
      myDump.Add ("  Item-type                    : " + PDUAItemType.ToString()) ;
      myDump.Add ("  Item-length                  : " + _Length.ToString()) ;
      
      foreach (IPDUAItem myAPUDAItem in _Items)
      {
        myDump.AddRange(myAPUDAItem.Dump()) ;
      }      
      return myDump ;
    }
    #endregion
  }
}
