using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Beltevan.SDK.Core.Platform;
using Beltevan.SRV.Core;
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
        private const string SITES =
            "<EndpointConfiguration HostHeader=\"Site1\" ConnectionString=\"Data Source=127.0.0.1,1;Connect Timeout=2;User ID=u;Password=p\" BeltevanUsername=\"admin\" BeltevanPassword=\"pw\" StartDicomServer=\"false\" ClientTracingBufferSize=\"50\" />" +
            "<EndpointConfiguration HostHeader=\"Site2\" Server=\"http://127.0.0.1:1/site2\" />";

        /// <summary>Runs inside the host domain and reports what Endpoints did there.</summary>
        public class Runner : MarshalByRefObject
        {
            public string ReadSites()
            {
                EndpointConfiguration aSite1 = Endpoints.GetEndpointConfiguration("SITE1");
                EndpointConfiguration aSite2 = Endpoints.GetEndpointConfiguration("site2");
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

        private static Runner CreateHost(out string theFolder, out AppDomain theDomain)
        {
            theFolder = Path.Combine(Path.GetTempPath(), "srv007-" + Guid.NewGuid().ToString("N"));
            string aBin = Path.Combine(theFolder, "bin");
            Directory.CreateDirectory(aBin);
            foreach (string aFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                File.Copy(aFile, Path.Combine(aBin, Path.GetFileName(aFile)));
            }
            string aConfig = Path.Combine(theFolder, "web.config");
            File.WriteAllText(aConfig, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><configSections>" +
                "<section name=\"EndpointConfigurationsSection\" type=\"Beltevan.SRV.Core.EndpointConfigurationsSection, Beltevan.SRV.Core\" />" +
                "</configSections><EndpointConfigurationsSection><EndpointConfigurations>" + SITES +
                "</EndpointConfigurations></EndpointConfigurationsSection></configuration>");

            AppDomainSetup aSetup = new AppDomainSetup();
            aSetup.ApplicationBase = theFolder;
            aSetup.PrivateBinPath = "bin";
            aSetup.ConfigurationFile = aConfig;
            theDomain = AppDomain.CreateDomain("srv007-host", null, aSetup);
            return (Runner)theDomain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
        }

        [Fact]
        public void SitesAreReadFromTheConfigurationSectionWithTheirDefaults()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            string aFolder;
            AppDomain aDomain;
            Runner aRunner = CreateHost(out aFolder, out aDomain);

            string aSites = aRunner.ReadSites();
            AppDomain.Unload(aDomain);
            Directory.Delete(aFolder, true);

            Assert.Equal("Site1,Site2|2|admin|False|True|50|http://127.0.0.1:1/site2|1000|True", aSites);
        }

        [Fact]
        public void StartWithoutADatabaseFailsAtTheSiteLoginAfterWritingTheSiteSettings()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            string aFolder;
            AppDomain aDomain;
            Runner aRunner = CreateHost(out aFolder, out aDomain);

            string[] aResult = aRunner.Start().Split(new[] { '|' }, 2);
            string aSiteSettings = File.ReadAllText(Path.Combine(aFolder, "Site1.web.config"));
            AppDomain.Unload(aDomain);
            Directory.Delete(aFolder, true);

            Assert.Equal("False", aResult[0]);
            Assert.NotEqual("", aResult[1]);
            Assert.Contains("<add key=\"ConnectionString\" value=\"Data Source=127.0.0.1,1;Connect Timeout=2;User ID=u;Password=p\" />", aSiteSettings);
            Assert.Contains("<add key=\"StartDicomServer\" value=\"False\" />", aSiteSettings);
            Assert.Contains("<add key=\"ClientTracingBufferSize\" value=\"50\" />", aSiteSettings);
            Assert.DoesNotContain("StartFileServer", aSiteSettings);
        }
    }
}
