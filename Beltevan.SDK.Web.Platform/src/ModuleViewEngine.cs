/*
 * A Razor view engine that resolves its view files through the given ModuleVirtualPathProvider.
 */
using System.Web.Mvc;
using System.Web.Hosting;

namespace Beltevan.SDK.Web.Platform
{
    public class ModuleViewEngine : RazorViewEngine
    {
        public ModuleViewEngine(ModuleVirtualPathProvider theModuleVirtualPathProvider) {
            VirtualPathProvider = theModuleVirtualPathProvider;
        }
    }
}
