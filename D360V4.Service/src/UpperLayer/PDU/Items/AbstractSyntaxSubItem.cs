/*
 * Holds one abstract-syntax subitem of an association presentation context: its type tag, a length
 * and the syntax name. Dump turns it into indented text lines for logging. The first constructor
 * keeps a length supplied by the caller; the second derives the length from the name.
 */
using System.Collections.Generic;
using D360V4.Core.Data.IO;
using D360V4.Core.Data;

namespace D360V4.Service.UpperLayer.PDU.Items
{
    public class AbstractSyntaxSubItem:IPDUAItem
    {
        private ushort _Length;
        private string _AbstractSyntaxName;

        public PDUAItemTypes PDUAItemType{get{
            return PDUAItemTypes.ABSTRACT_SYNTAX_SUBITEM;
        }}

        public ushort Length{ get{
            return _Length;
        }}
        public string AbstractSyntaxName{ get{
            return _AbstractSyntaxName;
        } }

        public AbstractSyntaxSubItem(ushort theLength ,string theAbstractSyntaxName)
        {
            _Length = theLength;
            _AbstractSyntaxName = theAbstractSyntaxName;
    
        }

        public AbstractSyntaxSubItem(string theAbstractSyntaxName)
        {
            _AbstractSyntaxName = theAbstractSyntaxName;
            _Length = ComputeLength();
        }

        /// <summary>
        /// Counts one per character of the name, so a name of "1.2.3" gives 5. A null name throws
        /// NullReferenceException while the object is being constructed.
        /// </summary>
        private ushort ComputeLength()
        {

         ushort theLength = 0;

         theLength += (ushort)_AbstractSyntaxName.Length;

            return theLength;
    }





        public  List<string> Dump()
        {
            // Item-length prints the stored length as it stands, not a fresh count.
            var aDump = new List<string>() {"  SubItem",
                                            "    Item-type                    : " +PDUAItemType.ToString(),
                                            "    Item-length                  : " +_Length.ToString(),
                                            "    Abstract-syntax name         : " +_AbstractSyntaxName};

            return aDump;
        }
    }
}
