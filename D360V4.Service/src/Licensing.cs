using System;

using Taldaro.Licence.Core;

namespace D360V4.Service
{
    /// <summary>
    /// Licence checks of the DICOM library: each module is verified through the licence library
    /// before a licensed operation runs.
    /// </summary>
    public static class Licensing
    {
        /// <summary>Model number of the D360 licence (the one D360V4.Core reads for its UID licence).</summary>
        private const string D360_MN = "D360V3-LIC";

        /// <summary>
        /// The licensed modules of the library, as the operations name them.
        /// </summary>
        public enum Modules
        {
            AEService,
            Serlib,
            FileMetaInformation,
            Storage,
            QueryRetrieve,
            QUERY_RETRIEVE,
            QueryRetrieveRole,
            ModalityWorklistRole
        }

        /// <summary>
        /// Verifies the licence of a module; throws a <see cref="LicenceException"/> when it is refused.
        /// </summary>
        /// <param name="theModule">The module to verify</param>
        public static void Grant(Modules theModule)
        {
            Utility.VerifyLicence(D360_MN, new string[] { theModule.ToString() }, 1);
        }

        /// <summary>
        /// Verifies the licence of a module.
        /// </summary>
        /// <param name="theModule">The module to verify</param>
        /// <returns>true when the module is licensed, false when the licence is refused</returns>
        public static bool TryGrant(Modules theModule)
        {
            try
            {
                Grant(theModule);
                return true;
            }
            catch (LicenceException)
            {
                return false;
            }
        }
    }
}
