using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Mvc;
using System.Xml.Linq;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SRV.Core;
using Beltevan.WEB.CRM.Controllers;
using Enterprise.Tests.Schema005;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.WebHost008
{
    /// <summary>
    /// One-time passwords on the CRM site as the program runs it (the web root's Web.config and built ZXingPath setting, its
    /// site started by Endpoints on the stand-in with 005's seed), the web configuration's OTP turned on: an invited person
    /// registers with the account they have, which makes the account's OTP and queues the join message; its link opens the Join page with a QR code;
    /// the account signs in with a code computed from the QR code's secret, not with a wrong one; the link then answers
    /// as used.
    /// </summary>
    [Collection("Database")]
    public class OtpSignInTests
    {
        private const string WBCF = "5EED0000-0000-0000-0000-000000000004";

        /// <summary>Runs in the host domain (its configuration holds the site) and reports what the site answered.</summary>
        public class Runner : MarshalByRefObject
        {
            private static T On<T>(T theController, string thePath, NameValueCollection theForm = null) where T : System.Web.Mvc.ControllerBase
            {
                var aContext = new TestContext { TheRequest = { TheUrl = new Uri("http://localhost" + thePath) } };
                if (theForm != null) aContext.TheRequest.TheForm.Add(theForm);
                return aContext.With(theController);
            }

            private static string SignInWith(string theUsername, string theCode)
            {
                var aController = On(new LoginController(), "/Login/Login",
                    new NameValueCollection { { "txtUsername", theUsername }, { "txtPassword", "Mario-Rossi-1" }, { "txtOTP", theCode } });
                ActionResult aResult = aController.Login((Guid?)null);
                return aResult is RedirectResult aRedirect ? aRedirect.Url + " " + Beltevan.SDK.Web.Platform.Portal.SessionManager.VerifySession(aController.Session)
                    : "warning " + aController.ViewBag.WarningMessage + " error " + aController.ViewBag.ErrorMessage;
            }

            /// <summary>The join page of theToken: its QR code image (Base64) or its messages.</summary>
            public string Join(Guid theToken)
            {
                var aController = On(new SEC_OTPAController(), "/SEC_OTPA/Join/" + theToken);
                aController.Join(theToken);
                return aController.ViewBag.OTPQR != "" ? aController.ViewBag.OTPQR : "warning " + aController.ViewBag.WarningMessage + " error " + aController.ViewBag.ErrorMessage;
            }

            public string Start()
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
                ErrorMessage anError;
                return Endpoints.Start(typeof(Beltevan.SDK.Web.Platform.Portal.CRM.BoundApplication), out anError) ? "" : "start: " + anError?.Message;
            }

            public string Register(string theInvite, string theUsername)
            {
                var aController = On(new AccountController(), "/Account/Registration", new NameValueCollection
                {
                    { "txtInvitoId", theInvite }, { "optUseExistingAccount", "SI" }, { "txtExistingUsername", theUsername }, { "txtExistingPassword", "Mario-Rossi-1" }
                });
                aController.Registration();
                return aController.ViewBag.ErrorMessage + aController.ViewBag.SuccessMessage;
            }

            /// <summary>Signs in with a wrong code, then with a code of theSecret.</summary>
            public string SignIn(string theUsername, string theSecret)
            {
                string aWrong = ((int.Parse(Code(theSecret)) + 500000) % 1000000).ToString("D6");
                return SignInWith(theUsername, aWrong) + "|" + SignInWith(theUsername, Code(theSecret));
            }

            public void Stop() => Endpoints.Stop();
        }

        public OtpSignInTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        /// <summary>The 6-digit TOTP code (RFC 6238: HMAC-SHA1, 30 s) of a Base32 secret, away from a period's end.</summary>
        public static string Code(string theSecret)
        {
            while (DateTimeOffset.UtcNow.ToUnixTimeSeconds() % 30 > 25) Thread.Sleep(500);
            var myBits = string.Concat(theSecret.TrimEnd('=').Select(c => Convert.ToString("ABCDEFGHIJKLMNOPQRSTUVWXYZ234567".IndexOf(c), 2).PadLeft(5, '0')));
            byte[] aKey = Enumerable.Range(0, myBits.Length / 8).Select(i => Convert.ToByte(myBits.Substring(i * 8, 8), 2)).ToArray();
            byte[] aCounter = BitConverter.GetBytes(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30);
            Array.Reverse(aCounter);
            byte[] aHash = new HMACSHA1(aKey).ComputeHash(aCounter);
            int anOffset = aHash[19] & 0xf;
            int aValue = ((aHash[anOffset] & 0x7f) << 24) | (aHash[anOffset + 1] << 16) | (aHash[anOffset + 2] << 8) | aHash[anOffset + 3];
            return (aValue % 1000000).ToString("D6");
        }

        [Fact]
        public void AnInvitedPersonRegistersOpensTheJoinLinksQrCodeAndSignsInWithItsCodeNotWithAWrongOne()
        {
            ErrorMessage anError;
            Assert.True(SqlServerDriver.ExecuteScript(File.ReadAllText(Path.Combine(Db.Root, "Beltevan.SDK.Core", "Seed", "FirstSite.sql")),
                SchemaDatabase.ConnectionString, out anError), anError?.Message);
            string aUsername = "mrossi" + Db.NewId().Substring(0, 8).ToLower();
            Guid aContact = Db.Row("MDL_SEG_CONT", new { TIPO_____TXC = "P", PERSNOME_NOM = "Mario", PERSCOGN_COG = "Rossi" });
            Guid anAccount = Db.Row("MDL_CMS_ACCN", new
            {
                USERNAME_TXG = aUsername, PASSWORD_TXG = ACCN.CreatePassword("Mario-Rossi-1"), NOME_____TXG = "Mario", COGNOME__TXG = "Rossi", EMAIL____EML = "mario.rossi@example.com",
                IDCONTAT_UID = aContact, IDCONTUT_UID = aContact, IDCULTUR_UID = new Guid("5EED0000-0000-0000-0000-000000000005"), DATAIDEN_DTC = DateTime.Now, DATAPASS_DTC = DateTime.Now, FAILSNUM_ING = 0L
            });
            Db.MasterRecord(anAccount, "MDL_CMS_ACCN");
            Guid aProfile = Db.Row("MDL_CMS_INPR", new { NOME_____TXG = "Clienti", SCADGIOR_ING = 30L, ATTIVO___SNG = true, USNAFREE_SNG = true });
            Guid anInvite = Db.Entity("MDL_CMS_INVI", "INVIA", new { IDCONT___UID = aContact, IDINPR___UID = aProfile, DTINVIO__DTC = DateTime.Now, DATASCAD_DTC = DateTime.Now.AddDays(30) });

            // The web root's configuration and its built ZXingPath setting, the site on the test database, laid out as under the web host.
            string aWebRoot = Db.WebRoot;
            XDocument aConfig = XDocument.Load(Path.Combine(aWebRoot, "Web.config"));
            aConfig.Descendants("EndpointConfiguration").Single().SetAttributeValue("ConnectionString", SchemaDatabase.ConnectionString);
            object anOtpWeb = Db.Read("SELECT OTPWEB___SNG FROM MDL_CRM_WBCF WHERE ID_______RGD = @ID", "@ID", WBCF).Rows[0][0];
            Db.Run("UPDATE MDL_CRM_WBCF SET OTPWEB___SNG = 1 WHERE ID_______RGD = @0", WBCF);
            try
            {
                using (var aHost = new HostFolder())
                {
                    aConfig.Save(Path.Combine(aHost.Folder, "web.config"));
                    File.Copy(Path.Combine(aWebRoot, "bin", "ZXingPath.config"), Path.Combine(aHost.Folder, "bin", "ZXingPath.config"));
                    AppDomain aDomain = aHost.Domain("web.config");
                    var aRunner = HostFolder.Create<Runner>(aDomain);
                    try
                    {
                        Assert.Equal("", aRunner.Start());
                        Assert.StartsWith("Il tuo account è stato attivato con successo. Riceverai a breve un'e-mail per attivare Google Authenticator", aRunner.Register(anInvite.ToString(), aUsername));

                        // The join message queued for the new account's OTP, and the link it carries.
                        var anOtp = Db.Read("SELECT ID_______RGD, JOINTOKN_UID FROM SYS_SEC_OTPA WHERE IDRECO___UID = @ID", "@ID", anAccount).Rows.Cast<System.Data.DataRow>().Single();
                        var aMessage = Db.Read("SELECT STATO____TXC, MAILMITT_EML, TESTO____TXX FROM SYS_SMT_MESS WHERE IDENTITY_UID = @ID", "@ID", anOtp[0]).Rows.Cast<System.Data.DataRow>().Single();
                        Assert.Equal("READY|crm@example.com", aMessage[0] + "|" + aMessage[1]);
                        string aLink = Regex.Match((string)aMessage[2], "href=\"(http://127\\.0\\.0\\.1:8080/SEC_OTPA/Join/[^\"]+)\"").Groups[1].Value;
                        Assert.Equal("http://127.0.0.1:8080/SEC_OTPA/Join/" + anOtp[1].ToString().ToLower(), aLink);
                        Guid aToken = new Guid(aLink.Substring(aLink.LastIndexOf('/') + 1));

                        // The QR code holds the authenticator's key URI; its secret gives the codes.
                        string aQr = aRunner.Join(aToken);
                        Assert.False(aQr.StartsWith("warning "), aQr);
                        ZXing.Result aRead;
                        using (var anImage = new Bitmap(new MemoryStream(Convert.FromBase64String(aQr)))) aRead = new ZXing.BarcodeReader().Decode(anImage);
                        Match aUri = Regex.Match(aRead.Text, "^otpauth://totp/CRM\\?secret=([A-Z2-7]+)&algorithm=SHA1&digits=6&period=30$");
                        Assert.True(aUri.Success, aRead.Text);
                        string aSecret = aUri.Groups[1].Value;

                        Assert.Equal("warning Password temporanea non corretta error |/Session/SelectCompany True", aRunner.SignIn(aUsername, aSecret));
                        Assert.Equal("warning Questo link è già stato utilizzato. Per attivare un nuovo dispositivo richiedi un nuovo link al fornitore del servizio error ",
                            aRunner.Join(aToken));
                    }
                    finally
                    {
                        aRunner.Stop();
                        AppDomain.Unload(aDomain);
                    }
                }
            }
            finally
            {
                Db.Run("UPDATE MDL_CRM_WBCF SET OTPWEB___SNG = @1 WHERE ID_______RGD = @0", WBCF, anOtpWeb);
            }
        }
    }
}
