/*
 * Intercepts Razor view paths shaped like /Areas/abc/Views/Home/Index.cshtml and serves them as
 * module views; every other path is passed to the Previous provider. VerifyVirtualPath is the
 * single test behind all four overrides. GetFile alone also rejects paths whose first part is "~",
 * so such a path can be reported as existing yet still be opened through the Previous provider.
 */
using System;
using System.Security.Permissions;
using System.Web;
using System.Web.Hosting;
using System.Web.Caching;
using System.Collections;

namespace Beltevan.SDK.Web.Platform
{
    /// <summary>
    /// Provides a simplified framework to mimic in-memory files
    /// as virtual files
    /// </summary>
    [AspNetHostingPermission(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Medium),
    AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.High)]
    public class ModuleVirtualPathProvider : VirtualPathProvider
    {
        /// <summary>
        /// For example, "/Areas/abc/Views/Home/Index.cshtml" returns a ModuleViewVirtualFile, while
        /// "~/Areas/abc/Views/Home/Index.cshtml" goes to Previous.GetFile.
        /// </summary>
        public override VirtualFile GetFile(string theVirtualPath)
        {
            if (VerifyVirtualPath(theVirtualPath, true))
            {
                return new ModuleViewVirtualFile(theVirtualPath);
            }
            return Previous.GetFile(theVirtualPath);
        }

        public override bool FileExists(string theVirtualPath)
        {
            if (VerifyVirtualPath(theVirtualPath, false))
            {
                return true;
            }
            return Previous.FileExists(theVirtualPath);
        }

        public override CacheDependency GetCacheDependency(string theVirtualPath, IEnumerable virtualPathDependencies, DateTime utcStart)
        {
            if (VerifyVirtualPath(theVirtualPath, false))
            {
                // A null dependency means module views carry no file-change dependency.
                return null;
            }
            return Previous.GetCacheDependency(theVirtualPath, virtualPathDependencies, utcStart);
        }

        public override bool DirectoryExists(string theVirtualPath)
        {
            if (VerifyVirtualPath(theVirtualPath, false))
            {
                return true;
            }
            return Previous.DirectoryExists(theVirtualPath);
        }

        /// <summary>
        /// Determines if a file is within virtual module file scope
        /// </summary>
        private bool VerifyVirtualPath(string theVirtualPath, bool theOnlyAbsolutePath)
        {
            // Splitting "/Areas/abc/Views/Home/Index.cshtml" gives "", "Areas", "abc", "Views",
            // "Home" and "Index.cshtml", which is six parts. Part 3 is never checked.
            string[] thePathParts = theVirtualPath.Split('/');
            if (thePathParts.Length != 6)
            {
                return false;
            }
            if (theOnlyAbsolutePath && thePathParts[0] == "~")
            {
                return false;
            }
            if (thePathParts[1].ToLower() != "areas")
            {
                return false;
            }
            // The area name must be exactly three characters long, in any case.
            if (thePathParts[2].Length != 3)
            {
                return false;
            }
            if (!thePathParts[5].ToLower().EndsWith(".cshtml"))
            {
                return false;
            }
            // Mobile variants such as "Index.Mobile.cshtml" are left to the Previous provider.
            if (thePathParts[5].ToLower().Contains(".mobile."))
            {
                return false;
            }
            return true;
        }
    }
}
