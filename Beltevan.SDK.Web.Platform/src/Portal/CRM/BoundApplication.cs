/*
 * Binds the CRM application to the core data platform. It overrides two setup hooks: custom
 * assemblies, where the Web step runs before the CRM step, and menus, where only the CRM menu is
 * handled. Either hook returns false with the error message of the first failing step.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Portal;

namespace Beltevan.SDK.Web.Platform.Portal.CRM
{
    [ERPData("", "", "CRM", true)]
    public class BoundApplication : Beltevan.SDK.Core.Platform.Data.BoundApplication
    {
        protected override bool OnManageCustomAssemblies(out Core.Platform.ErrorMessage theErrorMessage)
        {
            if (ManageCustomAssembly(CustomAssemblyTypes.Web, out theErrorMessage) == false)
            {
                return false;
            }

            if (ManageCustomAssembly(CustomAssemblyTypes.CRM, out theErrorMessage) == false)
            {
                return false;
            }

            return true;
        }

        protected override bool OnManageMenus(out Core.Platform.ErrorMessage theErrorMessage)
        {
            // The error message from ManageMenu is passed straight back to the caller.
            if (ManageMenu(MenuTypes.CRM, out theErrorMessage) == false)
            {
                return false;
            }

            return true;
        }
    }
}
