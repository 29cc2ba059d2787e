/*
 * Models one presentation data value item, holding a context id and a command or data value. It
 * keeps two sizes: Length covers the id byte plus the value's OuterLength, and OuterLength adds
 * the 4-byte length field to that. One constructor takes Length as given and the other derives it
 * from the value. Both then derive OuterLength.
 */
#region ********** NAMESPACEs

using System;
using System.Net.Sockets;
using System.Collections.Generic;

#endregion

namespace D360V4.Service.UpperLayer.PDU.Items
{
  public class PresentationDataValueItem
  {
    // ----------
    #region ********** PROPERTIEs

    private UInt32 _Length ;
    public  UInt32 Length
    {
      get{return _Length ;}
    }

    private UInt32 _OuterLength ;
    public  UInt32 OuterLength
    {
      get{return _OuterLength ;}
    }

    private byte _PresentationContextId ;
    public  byte PresentationContextId
    {
      get{return _PresentationContextId ;}
    }

    private IPresentationDataValue _PresentationDataValue ;
    public  IPresentationDataValue PresentationDataValue
    {
      get{return _PresentationDataValue ;}
    }
    
    #endregion
    // ----------
    #region ********** METHODs

    public PresentationDataValueItem (UInt32 theLength,byte thePresentationContextId,IPresentationDataValue thePresentationDataValue)
    {
      // Initialize Attributes with Parameters
      _PresentationContextId   = thePresentationContextId ;
      // theLength is stored without checking it against the value; only OuterLength is derived
      // from it.
      _PresentationDataValue   = thePresentationDataValue ;
      _Length                  = theLength ;
      
      // Compute OuterLength
      _OuterLength             = ComputeOuterLength() ;
    }

    public PresentationDataValueItem (byte thePresentationContextId,IPresentationDataValue thePresentationDataValue)
    {
      // Initialize Attributes with Parameters
      _PresentationContextId   = thePresentationContextId ;
      // The value must be set before ComputeLength, which reads it through the property, and
      // _Length must be set before ComputeOuterLength.
      _PresentationDataValue   = thePresentationDataValue ;
      
      // Compute Length
      _Length                  = ComputeLength() ;
      
      // Compute OuterLength
      _OuterLength             = ComputeOuterLength() ;
    }

    private UInt32 ComputeLength ()
    {
      // Starts at 1 for the context id byte. Example: a value whose OuterLength is 10 gives Length
      // 11 and OuterLength 15.
      UInt32 myLength = 1 ;
      if (PresentationDataValue.PresentationDataValueType == PresentationDataValueTypes.Command)
      {
        myLength += ((IMessageCommand)PresentationDataValue).OuterLength ;
      }
      else
      {
        // Any value not typed as Command is cast to MessageData, so any other implementation of
        // IPresentationDataValue makes this cast throw.
        myLength += ((MessageData)PresentationDataValue).OuterLength ;
      }
      return myLength ;
    }

    private UInt32 ComputeOuterLength ()
    {
      return 4 + _Length ;
    }

    public List<string> Dump ()
    {
      return new List<string>() {
        "SubItem",
        "  Item-length                     : " + _Length.ToString(),
        "  Presentation-context-ID         : " + _PresentationContextId.ToString(),
        "  Presentation-data-value-is-last : " + _PresentationDataValue.IsLast.ToString(),
        "  Presentation-data-value-type    : " + _PresentationDataValue.PresentationDataValueType.ToString()} ;
    }
    #endregion
  }
}
