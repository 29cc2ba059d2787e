using System;

namespace D360V4.Core.Data
{
    /// <summary>
    /// Raised when a data element is added with AddingModality.RaiseException to a dataset that
    /// already holds its tag.
    /// </summary>
    public class DuplicateDataElementException : Exception
    {
        /// <summary>Creates the exception with its standard message.</summary>
        public DuplicateDataElementException()
            : base("The dataset already contains a data element with this tag.")
        {
        }
    }
}
