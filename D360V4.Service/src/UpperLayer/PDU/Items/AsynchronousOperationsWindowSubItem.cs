/*
 * Holds an asynchronous-operations-window subitem: a type tag, a length, and the pair of invoked
 * and performed operation limits. Dump renders it as indented text. All values are set once in the
 * constructor and read back through getters, and nothing changes them after construction.
 */
using System.Collections.Generic;
using D360V4.Core.Data.IO;
using D360V4.Core.Data;

namespace D360V4.Service.UpperLayer.PDU.Items
{
    public class AsynchronousOperationsWindowSubItem:IPDUAItem
    {
        private ushort _Length;
        private ushort _MaximumNumberOperationsInvoked;
        private ushort _MaximumNumberOperationsPerformed;

        public PDUAItemTypes PDUAItemType{get{
            return PDUAItemTypes.ASYNCHRONOUS_OPERATIONS_WINDOW_SUBITEM;
        }}

        public ushort Length{ get{
            return _Length;
        }}
        public ushort MaximumNumberOperationsInvoked{ get{
            return _MaximumNumberOperationsInvoked;
        } }
        public ushort MaximumNumberOperationsPerformed{ get{
            return _MaximumNumberOperationsPerformed;
        }}

        /// <summary>
        /// Stores the length as passed. It is not checked against the two 16-bit limits that follow
        /// it.
        /// </summary>
        public AsynchronousOperationsWindowSubItem(ushort theLength ,ushort theMaximumNumberOperationsInvoked, ushort theMaximumNumberOperationsPerformed)
        {
            _Length = theLength;
            _MaximumNumberOperationsInvoked = theMaximumNumberOperationsInvoked;
            _MaximumNumberOperationsPerformed = theMaximumNumberOperationsPerformed;
    
        }

        /// <summary>
        /// Adds two bytes for each of the two limits, so the result is 4 whatever the limit values
        /// are.
        /// </summary>
        private ushort ComputeLength()
        {

         ushort theLength = 0;

         theLength += 2;

         theLength += 2;

            return theLength;
    }





        public  List<string> Dump()
        {
            // Both limits are printed as plain decimal numbers under the SubItem heading.
            var aDump = new List<string>() {"  SubItem",
                                            "    Item-type                          : " +PDUAItemType.ToString(),
                                            "    Item-length                        : " +_Length.ToString(),
                                            "    Maximum-numberoperations-invoked   : " +_MaximumNumberOperationsInvoked.ToString(),
                                            "    Maximum-numberoperations-performed : " +_MaximumNumberOperationsPerformed.ToString()};

            return aDump;
        }
    }
}
