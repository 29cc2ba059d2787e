/*
 * Specializes BoundApplication so menu management handles the Web menu type, returning false with
 * ManageMenu's error when it fails.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Web.Platform
{
    [ERPData("", "", "Web", true)]
    public class WebBoundApplication : BoundApplication
    {
        protected override bool OnManageMenus(out ErrorMessage theErrorMessage)
        {
            if (!ManageMenu(MenuTypes.Web, out theErrorMessage))
                return false;

            return true;
        }
    }
}
