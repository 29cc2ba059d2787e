/*
 * An ErrorMessage for a missing record, whose text names the model number and record identifier.
 */
using System;

namespace Beltevan.SDK.Core.Platform
{
    [Serializable]
    public class RecordNotFoundErrorMessage : ErrorMessage
    {
        // Private Data
        private String ourModelNumber;
        private String ourRecordId;

        // Constructors
        public RecordNotFoundErrorMessage(String theModelNumber, String theRecordId)
            : base("Record not found (M/N: " + theModelNumber + " - GUID: " + theRecordId + ")")
        {
            // The base constructor fixes Message: ("A1", "42") gives "Record not found (M/N: A1 -
            // GUID: 42)"; setting ModelNumber or RecordId later leaves it unchanged.
            ourRecordId = theRecordId;
            ourModelNumber = theModelNumber;
        }

        //Public Properties
        public String ModelNumber
        {
            get
            {
                return ourModelNumber;
            }
            set
            {
                ourModelNumber = value;
            }
        }

        public String RecordId
        {
            get
            {
                return ourRecordId;
            }
            set
            {
                ourRecordId = value;
            }
        }
    }
}
