/*
 * Binds the API application to the core data platform. Its custom-assembly hook runs the Web
 * assembly step and then the API step, and returns false with that step's error message as soon as
 * one fails.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Portal;

namespace Beltevan.SDK.Web.Platform.Portal.API
{
    [ERPData("", "", "API", true)]
    public class BoundApplication : Beltevan.SDK.Core.Platform.Data.BoundApplication
    {
        protected override bool OnManageCustomAssemblies(out Core.Platform.ErrorMessage theErrorMessage)
        {
            // The BeltevanApi step runs only if the Portal step succeeds.
            if (ManageCustomAssembly(CustomAssemblyTypes.Web, out theErrorMessage) == false)
            {
                return false;
            }

            if (ManageCustomAssembly(CustomAssemblyTypes.API, out theErrorMessage) == false)
            {
                return false;
            }

            // Reached only when both steps succeed.
            return true;
        }
    }
}
