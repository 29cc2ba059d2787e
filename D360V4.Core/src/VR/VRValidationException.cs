using System;

namespace D360V4.Core.Data.VR
{
    /// <summary>Raised when a value breaks the rules of its value representation.</summary>
    public class VRValidationException : Exception
    {
        /// <summary>Creates the exception with the rule that was broken.</summary>
        public VRValidationException(string theMessage)
            : base(theMessage)
        {
        }
    }
}
