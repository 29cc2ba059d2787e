// STAND-IN for the maker's licence library Taldaro.Licence.Core, which is absent.
// It holds only the members that the suite calls. No licence is ever found and every
// verification refuses with a LicenceException: no key, setting or date passes it.
using System;
using System.Collections.Generic;

namespace Taldaro.Licence.Core
{
    /// <summary>A licence as the callers read it (stand-in: none is ever issued).</summary>
    public class Licence
    {
        public bool IsActivated { get; private set; }
        public bool IsExpired { get; private set; }
        public DateTime IssueDate { get; private set; }
        public Product Product { get; private set; }
        public Module[] Modules { get; private set; }
    }

    /// <summary>The product a licence is for.</summary>
    public class Product
    {
        public string ModelNumber { get; private set; }
    }

    /// <summary>A licensed module.</summary>
    public class Module
    {
        public string PartNumber { get; private set; }
    }

    /// <summary>Raised when a licence check refuses.</summary>
    public class LicenceException : Exception
    {
        public LicenceException(string theMessage) : base(theMessage) { }
    }

    /// <summary>The licences found on this machine, as a list or as an array (callers take both shapes).</summary>
    public class LicenceList : List<Licence>
    {
        public static implicit operator Licence[](LicenceList theList) { return theList.ToArray(); }
    }

    /// <summary>Licence look-ups and verification (stand-in: always refuses).</summary>
    public static class Utility
    {
        /// <summary>No licence is installed here: the list is always empty.</summary>
        public static LicenceList GetAllLicences()
        {
            return new LicenceList();
        }

        /// <summary>Verifies that the modules of a product are licensed for a quantity; always refuses.</summary>
        public static void VerifyLicence(string theModelNumber, string[] thePartNumbers, int theQuantity)
        {
            throw new LicenceException("No valid licence found for " + theModelNumber + " (" + string.Join(",", thePartNumbers ?? new string[0]) + ")");
        }
    }

    /// <summary>RSA helpers used to issue licences (stand-in: issuing is a licence operation and is refused).</summary>
    public static class RSAUtility
    {
        public static System.Security.Cryptography.RSAParameters FigureParams(byte[] theStrongNameKey)
        {
            throw new LicenceException("Licence keys cannot be handled by this installation");
        }
    }
}
