/*
 * Checks how Endpoints reads its sites from a host configuration section and what Start writes
 * before it fails without a database. Each test writes web.config holding the two SITES elements
 * into a HostFolder and creates a domain that uses it. It then builds a Runner inside that domain,
 * so Endpoints reads that domain's configuration and statics. Runner returns its findings as one
 * '|'-joined string, and the domain is unloaded before the folder is deleted.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Beltevan.SDK.Core.Platform;
using Beltevan.SRV.Core;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.Srv007
{
    /// <summary>
    /// Endpoints read their sites from the host's configuration file, so each test runs them in a
    /// domain of its own whose configuration holds the sites, laid out as under a web host (the
    /// assemblies in its bin folder).
    /// </summary>
    public class EndpointsTests
    {
        /// <summary>
        /// Site1 sets StartDicomServer and ClientTracingBufferSize; Site2 sets neither, so its
        /// reads show the defaults. Site1's 2-second connect timeout makes its failing login quick.
        /// </summary>
        private const string SITES =
            "<EndpointConfiguration HostHeader=\"Site1\" ConnectionString=\"Data Source=127.0.0.1,1;Connect Timeout=2;User ID=u;Password=p\" BeltevanUsername=\"admin\" BeltevanPassword=\"pw\" StartDicomServer=\"false\" ClientTracingBufferSize=\"50\" />" +
            "<EndpointConfiguration HostHeader=\"Site2\" Server=\"http://127.0.0.1:1/site2\" />";

        /// <summary>Runs inside the host domain and reports what Endpoints did there.</summary>
        public class Runner : MarshalByRefObject
        {
            public string ReadSites()
            {
                // The keys differ in case from the configured headers ("SITE1" against "Site1"),
                // and the expected result has both found, so lookup ignores case.
                EndpointConfiguration aSite1 = Endpoints.GetEndpointConfiguration("SITE1");
                EndpointConfiguration aSite2 = Endpoints.GetEndpointConfiguration("site2");
                // Traced against the expected string: headers "Site1,Site2", count 2, "admin",
                // False as configured, StartFileServer True by default, 50, Site2's server, 1000
                // as Site2's default buffer, and True because "site3" is absent.
                return string.Join(",", Endpoints.GetHostHeaders()) + "|" + Endpoints.GetEndpointsCount() + "|" +
                    aSite1.BeltevanUsername + "|" + aSite1.StartDicomServer + "|" + aSite1.StartFileServer + "|" + aSite1.ClientTracingBufferSize + "|" +
                    aSite2.Server + "|" + aSite2.ClientTracingBufferSize + "|" + (Endpoints.GetEndpointConfiguration("site3") == null);
            }

            public string Start()
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
                ErrorMessage anErrorMessage;
                bool aResult = Endpoints.Start(null, out anErrorMessage);
                return aResult + "|" + (anErrorMessage == null ? "" : anErrorMessage.Message);
            }
        }

        [Fact]
        public void SitesAreReadFromTheConfigurationSectionWithTheirDefaults()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            string aSites;
            using (var aHost = new HostFolder())
            {
                AppDomain aDomain = aHost.Domain("web.config", HostFolder.Config(SITES));
                aSites = HostFolder.Create<Runner>(aDomain).ReadSites();
                // Unloaded inside the using block, before Dispose deletes the folder the domain
                // runs from.
                AppDomain.Unload(aDomain);
            }

            Assert.Equal("Site1,Site2|2|admin|False|True|50|http://127.0.0.1:1/site2|1000|True", aSites);
        }

        [Fact]
        public void StartWithoutADatabaseFailsAtTheSiteLoginAfterWritingTheSiteSettings()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            string[] aResult;
            string aSiteSettings;
            using (var aHost = new HostFolder())
            {
                AppDomain aDomain = aHost.Domain("web.config", HostFolder.Config(SITES));
                // A count of 2 keeps any '|' in the error message inside aResult[1].
                aResult = HostFolder.Create<Runner>(aDomain).Start().Split(new[] { '|' }, 2);
                // Start writes this per-site file into the host folder, so it must be read before
                // Dispose deletes the folder.
                aSiteSettings = File.ReadAllText(Path.Combine(aHost.Folder, "Site1.web.config"));
                AppDomain.Unload(aDomain);
            }

            Assert.Equal("False", aResult[0]);
            Assert.NotEqual("", aResult[1]);
            Assert.Contains("<add key=\"ConnectionString\" value=\"Data Source=127.0.0.1,1;Connect Timeout=2;User ID=u;Password=p\" />", aSiteSettings);
            Assert.Contains("<add key=\"StartDicomServer\" value=\"False\" />", aSiteSettings);
            Assert.Contains("<add key=\"ClientTracingBufferSize\" value=\"50\" />", aSiteSettings);
            // Only the settings given on Site1's element are written, and a bool is written as
            // "False". StartFileServer was left to its default and does not appear.
            Assert.DoesNotContain("StartFileServer", aSiteSettings);
        }
    }
}
