/*
 * Supplies the Razor source for a module view path. A _viewstart request gets a generated snippet
 * that sets the shared layout, and any other path gets a .cshtml resource embedded in this
 * assembly.
 */
using System;
using System.IO;
using System.Text;
using System.Web.Hosting;
using System.Web.Caching;
using System.Reflection;

namespace Beltevan.SDK.Web.Platform
{
    public class ModuleViewVirtualFile : VirtualFile
    {
        public ModuleViewVirtualFile(string theVirtualPath)
            : base(theVirtualPath)
        {
        }

        public override Stream Open()
        {
            // Index 5 is the file name, since paths routed here have the six parts checked by the
            // provider; a shorter path would throw here.
            if (this.VirtualPath.Split('/')[5].ToLower().Contains("_viewstart."))
            {
                MemoryStream theContext = new MemoryStream();
                string theText = "@{ Layout = \"~/Views/Shared/_Layout.cshtml\"; }";
                // The snippet is plain ASCII, so ASCII encoding keeps it byte for byte. The
                // position is reset so Razor reads the stream from the start.
                byte[] theContextData = Encoding.ASCII.GetBytes(theText);
                theContext.Write(theContextData, 0, theContextData.Length);
                theContext.Position = 0;
                return theContext;
            }

            // The resource name is built from the area and the fourth path part, upper-cased; e.g.
            // /Areas/abc/Views/Home/Index.cshtml maps to
            // Beltevan.SDK.Web.Modules.ABC.Views.HOME.cshtml. A missing resource gives a null
            // stream.
            string theAreaName = this.VirtualPath.Split('/')[2].ToUpper();
            string theViewName = this.VirtualPath.Split('/')[4].ToUpper();
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("Beltevan.SDK.Web.Modules." + theAreaName + ".Views." + theViewName + ".cshtml");
        }
    }
}
