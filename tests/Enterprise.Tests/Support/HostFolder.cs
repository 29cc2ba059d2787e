using System;
using System.IO;
using System.Linq;

namespace Enterprise.Tests.Support
{
    /// <summary>
    /// A host laid out as under a web host, in a new temporary folder: this run's assemblies and programs in its bin folder,
    /// a configuration file per domain. Dispose deletes the folder.
    /// </summary>
    public class HostFolder : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N"));

        public HostFolder()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "bin"));
            foreach (string aFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe")))
            {
                File.Copy(aFile, Path.Combine(Folder, "bin", Path.GetFileName(aFile)));
            }
        }

        /// <summary>A configuration holding the sites given (EndpointConfiguration elements), the sections declared and the
        /// elements given after them.</summary>
        public static string Config(string theSites, string theSections = "", string theMore = "") =>
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><configSections>" +
            "<section name=\"EndpointConfigurationsSection\" type=\"Beltevan.SRV.Core.EndpointConfigurationsSection, Beltevan.SRV.Core\" />" + theSections +
            "</configSections><EndpointConfigurationsSection><EndpointConfigurations>" + theSites + "</EndpointConfigurations></EndpointConfigurationsSection>" +
            theMore + "</configuration>";

        /// <summary>A new domain whose configuration is the folder's file theName (written first when theConfig is given), its
        /// base the folder unless theBase is given.</summary>
        public AppDomain Domain(string theName, string theConfig = null, string theBase = null)
        {
            if (theConfig != null) File.WriteAllText(Path.Combine(Folder, theName), theConfig);
            return AppDomain.CreateDomain(theName, null, new AppDomainSetup { ApplicationBase = theBase ?? Folder, PrivateBinPath = "bin", ConfigurationFile = Path.Combine(Folder, theName) });
        }

        /// <summary>A new T in theDomain.</summary>
        public static T Create<T>(AppDomain theDomain) => (T)theDomain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);

        public virtual void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
