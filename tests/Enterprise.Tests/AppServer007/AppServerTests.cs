using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform.Tracing;
using Beltevan.SDK.Web.Platform;
using Beltevan.SRV.Core;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.AppServer007
{
    /// <summary>
    /// The application server past its licence check (which refuses here): the site of the test database on the local
    /// path and the three services on 127.0.0.1:6228, opened by Endpoints and ServiceHosts in a domain laid out as the
    /// host's; the real 005 clients in another domain, both with Text encoding (Mono). A user is seeded with a
    /// password and a PIN; the site signs in with it.
    /// </summary>
    public sealed class AppServerFixture : HostFolder
    {
        public const string USER_ID = "28280000-0000-0000-0000-000000000001";
        public const string USERNAME = "appserver28";
        public const string PASSWORD = "App-Server-28";
        public const string PIN = "280428";
        public const string SERVER = "http://127.0.0.1:6228/localhost";

        private readonly AppDomain ourServerDomain;
        private readonly Host ourHost;
        public readonly AppDomain ClientDomain;

        /// <summary>Opens the sites and the services inside the host's domain.</summary>
        public class Host : MarshalByRefObject
        {
            public string Start()
            {
                // Threads started later in this domain, including the services' own, take Italian
                // culture, so the server's refusals come back in Italian, as the tests expect.
                CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("it-IT");
                ErrorMessage anError;
                // ServiceHosts starts only if Endpoints did; anError holds the error from
                // whichever call failed.
                if (!Endpoints.Start(null, out anError) || !ServiceHosts.Start(new[]
                    {
                        new ServiceHosts.ServerDefinition { ServerType = typeof(ProvisioningServer), ServerContract = typeof(IProvisioningServer) },
                        new ServiceHosts.ServerDefinition { ServerType = typeof(FileServer), ServerContract = typeof(IFileServer) },
                        new ServiceHosts.ServerDefinition { ServerType = typeof(ProfilingServer), ServerContract = typeof(IProfilingServer) }
                    }, out anError))
                {
                    return anError.Message;
                }
                return "";
            }

            public void Stop()
            {
                // Stopped in the reverse of the start order.
                ServiceHosts.Stop();
                Endpoints.Stop();
            }
        }

        public AppServerFixture()
        {
            string aConnectionString = Enterprise.Tests.Sql.SqlDatabase.ConnectionString;
            ErrorMessage anError;
            // Deleting the fixed ID first lets the fixture run again over a row left from an
            // earlier run. GO splits the script into two batches. The password and PIN are stored
            // as USER.CreatePassword and USER.CreatePIN produce them, never as plain text.
            Assert.True(SqlServerDriver.ExecuteScript("DELETE FROM SYS_SEC_USER WHERE ID_______RGD = '" + USER_ID + "'\nGO\n" +
                "INSERT INTO SYS_SEC_USER (ID_______RGD, USERNAME_TXG, PASSWORD_TXG, PIN______TXG, FULLNAME_TXG, ISADMIN__SNG, ISLOCKED_SNG, CHANGEPW_SNG) VALUES ('" +
                USER_ID + "', '" + USERNAME + "', '" + USER.CreatePassword(PASSWORD) + "', '" + USER.CreatePIN(PIN) + "', 'Application Server', 1, 0, 0)", aConnectionString, out anError), anError?.Message);

            WriteConfig("server.config", 6228, aConnectionString);
            WriteConfig("client.config", 0, null);
            ourServerDomain = Domain("server.config");
            ourHost = Create<Host>(ourServerDomain);
            // Start returns "" on success, so any failure shows its message in the assertion.
            Assert.Equal("", ourHost.Start());
            ClientDomain = Domain("client.config");
        }

        /// <summary>
        /// A host's configuration: the site of the database on the local path and the services on the port; or
        /// (no database) a web client's, whose site 127.0.0.1 is served by the application server.
        /// </summary>
        public void WriteConfig(string theName, int thePort, string theConnectionString)
        {
            // A null connection string selects the web client's layout, which reaches SERVER
            // instead of a database.
            string aSite = theConnectionString == null
                ? "<EndpointConfiguration HostHeader=\"127.0.0.1\" Server=\"" + SERVER + "\" />"
                : "<EndpointConfiguration HostHeader=\"localhost\" ConnectionString=\"" + theConnectionString + "\" BeltevanUsername=\"" + USERNAME + "\" BeltevanPassword=\"" + PASSWORD +
                  "\" ActivateClientTracing=\"false\" ClientTracingBufferSize=\"77\" />";
            // Each configuration logs to its own folder under log, named after the file; the
            // licence test reads log/host.config.
            File.WriteAllText(Path.Combine(Folder, theName), Config(aSite,
                "<section name=\"ServiceHostConfigurationSection\" type=\"Beltevan.SRV.Core.ServiceHostConfigurationSection, Beltevan.SRV.Core\" />",
                "<ServiceHostConfigurationSection><HttpConfiguration Uri=\"http://127.0.0.1:" + thePort + "/\" /><HttpsConfiguration Uri=\"\" CertificateThumbprint=\"\" /></ServiceHostConfigurationSection>" +
                "<appSettings><add key=\"MessageEncoding\" value=\"Text\" /><add key=\"LogPath\" value=\"" + Path.Combine(Folder, "log", theName) + "\" />" +
                "<add key=\"TracingPath\" value=\"" + Path.Combine(Folder, "tracing") + "\" /><add key=\"FilesPath\" value=\"" + Path.Combine(Folder, "files") + "\" /></appSettings>"));
        }

        public override void Dispose()
        {
            // The host is stopped through its proxy before either domain is unloaded; after the
            // unload the proxy has nothing to call.
            ourHost.Stop();
            AppDomain.Unload(ClientDomain);
            AppDomain.Unload(ourServerDomain);
            base.Dispose();
        }
    }

    /// <summary>What the real clients do, run in the clients' domain; each call reports in one string.</summary>
    public class Client : MarshalByRefObject
    {
        /// <summary>Connects, takes the connection data and signs in as BoundApplication does: the active session's user, else the error.</summary>
        public string SignIn(ClientBase.AuthenticationModes theMode, string theUser, string theSecret)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            BoundApplication anApplication = new BoundApplication();
            anApplication.Start("localhost");
            string anError;
            string aWarning;
            if (anApplication.ConnectToProvisioningServer(theUser, theSecret, AppServerFixture.SERVER, theMode, out anError)
                && anApplication.GetDBConnectionData(theUser, theSecret, theMode, out anError)
                && anApplication.Login(theUser, theSecret, theMode, out aWarning, out anError))
            {
                // Upper-cased because USER_ID is written in upper case and the tests compare the
                // two strings exactly.
                return SESS.ActiveSession.IDUSER_UID.ToUpper();
            }
            return anError;
        }

        public string Provisioning()
        {
            XmlDocument aMenu;
            string anError;
            string aName;
            int aMajor, aMinor, aBuild;
            decimal anUpload, aDownload;
            return (ProvisioningClient.GetMenu(SESS.ActiveSession.ID_RGD, MenuTypes.CRM, out aMenu, out anError) ? aMenu.DocumentElement.Name + "/" + aMenu.SelectNodes("//Link").Count.ToString() : anError) + "|" +
                ProvisioningClient.GetCustomAssemblyInfo(SESS.ActiveSession.ID_RGD, CustomAssemblyTypes.CRM, out aName, out aMajor, out aMinor, out aBuild, out anError) + (aName ?? "<none>") + "|" +
                ProvisioningClient.ProbeServer(out anUpload, out aDownload, out anError) + "|" +
                ProvisioningClient.GetMenu(Guid.NewGuid().ToString(), MenuTypes.CRM, out aMenu, out anError) + anError;
        }

        public string Files()
        {
            string anError;
            ErrorMessage aMessage;
            // Five bytes, so the size read back is 5. Their Base64 is "AQIDKDI=", which the test
            // expects for both the original and the clone.
            byte[] aContent = new byte[] { 1, 2, 3, 40, 50 };
            FILE aFILE = new FILE();
            string aResult = (BoundApplication.Current.ConnectToFileServer(AppServerFixture.USERNAME, AppServerFixture.PASSWORD, AppServerFixture.SERVER, ClientBase.AuthenticationModes.Beltevan, out anError)
                && aFILE.Create(aContent, "a.bin", new DateTime(2024, 2, 29), out aMessage)) + "|";
            // A new instance holding only the ID, so the name, size and hash come from the stored
            // row rather than from the object that created it.
            FILE aRow = new FILE { ID_RGD = aFILE.ID_RGD };
            aResult += (aRow.Read(out aMessage) ? aRow.NOME_TXG + " " + aRow.DIMENS_ING + " " + (aRow.HASH_TXG == Utility.GetFileHashSHA256(aContent)) : aMessage.Message) + "|";
            byte[] aRead;
            string aCloneId;
            byte[] aCloneRead;
            aResult += (aFILE.Open(out aRead, out aMessage) && aFILE.Clone(out aCloneId, out aMessage) && new FILE { ID_RGD = aCloneId }.Open(out aCloneRead, out aMessage)
                ? Convert.ToBase64String(aRead) + " " + Convert.ToBase64String(aCloneRead) + " " + (aCloneId != aFILE.ID_RGD) : aMessage.Message) + "|";

            FPCP aChannel = new FPCP { NOME_TXG = "Conservazione", TIPO_TXC = "CONS" };
            FPTR aPointer = new FPTR { IDFILE_UID = aFILE.ID_RGD, RUOLO_TXC = "ALLE" };
            Assert.Equal(BoundEntity.CreateResult.Success, aChannel.CreateRaw(out aMessage));
            Assert.Equal(BoundEntity.CreateResult.Success, aPointer.CreateRaw(out aMessage));
            // Both IDs are upper-cased because the stored GUID and the created one may differ only
            // in case.
            aResult += (aFILE.CommitPublishing(aChannel.ID_RGD, "channel-file-1", out aMessage) && aPointer.Read(out aMessage) ? (aPointer.IDFPCP_UID.ToUpper() == aChannel.ID_RGD.ToUpper()) + " " + aPointer.IDFILECP_TXG : aMessage.Message) + "|";
            // A GUID no file has, so Open fails; the result is "False" followed by the server's
            // text.
            return aResult + new FILE { ID_RGD = Guid.NewGuid().ToString() }.Open(out aRead, out aMessage) + aMessage.Message;
        }

        public string Profiling()
        {
            string anError;
            ErrorMessage aMessage;
            // The expected result is "True 77|True". 77 is the ClientTracingBufferSize written
            // into server.config. The bytes 65, 66, 10 are "AB\n", which the trace test reads back
            // from tracing/localhost/2024/03/15/CR_1_2_20240315.btrc.
            return BoundApplication.Current.ConnectToProfilingServer(AppServerFixture.USERNAME, AppServerFixture.PASSWORD, AppServerFixture.SERVER, ClientBase.AuthenticationModes.Beltevan, out anError) + " " +
                TraceManager.TELNEREXClientTracingBufferSize + "|" +
                ProfilingClient.TELNEREXCollectClientTrace(SESS.ActiveSession.ID_RGD, new byte[] { 65, 66, 10 }, "CR_1_2_2024031514.btrc", out aMessage);
        }

        /// <summary>The web client's sign-in as SEC_SMARTPIN makes it: the Client session's user name, else the error.</summary>
        public string SmartPinSignIn(string thePIN)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            TestSession aSession = new TestSession();
            string anError;
            // The token is the seeded user's ID in lower case; the test expects "True appserver28"
            // on success.
            return Multiplexer.ConnectSmartSession(new TestRequest { TheUrl = new Uri("http://127.0.0.1/SEC_SMARTPIN/Login") }, aSession, AppServerFixture.USER_ID.ToLower(), thePIN, out anError)
                ? Multiplexer.SessionIsConnected(aSession) + " " + Beltevan.SDK.Web.Platform.Client.SessionManager.GetUserName(aSession) : anError;
        }
    }

    /// <summary>
    /// Tests in the "Database" collection never run in parallel with each other, so they do not
    /// race on the shared database.
    /// </summary>
    [Collection("Database")]
    public class AppServerTests : IClassFixture<AppServerFixture>
    {
        private readonly AppServerFixture ourServer;
        private readonly Client ourClient;

        public AppServerTests(AppServerFixture theServer)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            ourServer = theServer;
            // Created in the client domain, so every call through this proxy runs there under
            // client.config.
            ourClient = (Client)theServer.ClientDomain.CreateInstanceAndUnwrap(typeof(Client).Assembly.FullName, typeof(Client).FullName);
        }

        [Fact]
        public void SignIns_ByPasswordAndByPin_OpenASessionOfTheSeededUser_WrongOnesAreRefused()
        {
            Assert.Equal(AppServerFixture.USER_ID, ourClient.SignIn(ClientBase.AuthenticationModes.PIN, AppServerFixture.USER_ID, AppServerFixture.PIN));
            Assert.Equal("Nome utente o password errati!", ourClient.SignIn(ClientBase.AuthenticationModes.PIN, AppServerFixture.USER_ID, "111111"));
            Assert.Equal("Nome utente o password errati!", ourClient.SignIn(ClientBase.AuthenticationModes.Beltevan, AppServerFixture.USERNAME, "wrong"));
            Assert.Equal(AppServerFixture.USER_ID, ourClient.SignIn(ClientBase.AuthenticationModes.Beltevan, AppServerFixture.USERNAME, AppServerFixture.PASSWORD));
        }

        [Fact]
        public void SignedInClient_GetsTheMenuNoCustomAssemblyAndProbes_AnUnknownSessionIsRefused()
        {
            Assert.Equal(AppServerFixture.USER_ID, ourClient.SignIn(ClientBase.AuthenticationModes.Beltevan, AppServerFixture.USERNAME, AppServerFixture.PASSWORD));
            Assert.Equal("Menu/" + LinksOfTheShippedMenu(MenuTypes.CRM) + "|True<none>|True|FalseSessione non valida (SessionNotFound)", ourClient.Provisioning());
        }

        [Fact]
        public void AFile_IsUploadedDownloadedClonedAndCommitted_AMissingOneFailsWithTheServersText()
        {
            Assert.Equal(AppServerFixture.USER_ID, ourClient.SignIn(ClientBase.AuthenticationModes.Beltevan, AppServerFixture.USERNAME, AppServerFixture.PASSWORD));
            string[] aResult = ourClient.Files().Split('|');
            Assert.Equal(new[] { "True", "a.bin 5 True", "AQIDKDI= AQIDKDI= True", "True channel-file-1" }, new[] { aResult[0], aResult[1], aResult[2], aResult[3] });
            Assert.StartsWith("FalseIl contenuto del file ", aResult[4]);
        }

        [Fact]
        public void AClientTrace_IsCollectedIntoTheSitesTracingFolder()
        {
            Assert.Equal(AppServerFixture.USER_ID, ourClient.SignIn(ClientBase.AuthenticationModes.Beltevan, AppServerFixture.USERNAME, AppServerFixture.PASSWORD));
            Assert.Equal("True 77|True", ourClient.Profiling());
            Assert.Equal("AB\n", File.ReadAllText(Path.Combine(ourServer.Folder, "tracing", "localhost", "2024", "03", "15", "CR_1_2_20240315.btrc")));
        }

        [Fact]
        public void WebClient_SignsInWithTokenAndPin_AsSecSmartPinDoes()
        {
            Assert.Equal("Nome utente o password errati!", ourClient.SmartPinSignIn("000000"));
            Assert.Equal("True " + AppServerFixture.USERNAME, ourClient.SmartPinSignIn(AppServerFixture.PIN));
        }

        [Fact]
        public void HostProgram_LogsTheLicenceRefusalAndExits_WithoutListening()
        {
            // Port 6229, not the fixture's 6228, so a successful connection could only come from
            // this host.
            ourServer.WriteConfig("host.config", 6229, Enterprise.Tests.Sql.SqlDatabase.ConnectionString);
            AppDomain aDomain = ourServer.Domain("host.config", null, Path.Combine(ourServer.Folder, "bin"));
            int anExitCode = aDomain.ExecuteAssembly(Path.Combine(ourServer.Folder, "bin", "Beltevan.SRV.Service.exe"));
            AppDomain.Unload(aDomain);

            Assert.Equal(2, anExitCode);
            Assert.Contains("Licenza rifiutata, il server non si avvia: No valid licence found for TELNEREX-LIC", string.Join("", Array.ConvertAll(Directory.GetFiles(Path.Combine(ourServer.Folder, "log", "host.config")), File.ReadAllText)));
            // Connecting throws SocketException only if nothing is listening on 6229.
            Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", 6229));
        }

        private static int LinksOfTheShippedMenu(MenuTypes theMenuType)
        {
            XmlDocument aMenu;
            ErrorMessage anError;
            // The expected link count comes from the shipped menu itself, so changing that menu
            // does not break the test.
            Assert.True(MenuSource.GetMenu(theMenuType, out aMenu, out anError));
            return aMenu.SelectNodes("//Link").Count;
        }
    }
}
