/*
 * Tests SEC session behaviour against the shared database: rights checks for two users, the OTP
 * limit on new requests, and time stamps from a file or from an HTTP time-stamping service.
 * TimeStampAuthority uses BouncyCastle to make an RSA key and a self-signed time-stamping
 * certificate, and returns a token generator built from them. The two time-stamp tests produce
 * tokens with that generator, one altered and one for a different hash. After a rejected token
 * they check that SYS_SEC_TIST holds no row for the entity. The HTTP test binds an HttpListener on
 * a free loopback port and answers its single request from a background task.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Enterprise.Tests.Support;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;
using Xunit;

namespace Enterprise.Tests.Modules005
{
    /// <summary>SEC sessions: the rights cache per user, a new OTP asked for too often and time stamps whose token is
    /// for another hash or altered, on the stand-in.</summary>
    [Collection("Database")]
    public class SecSessionsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test runs with the it-IT thread
        /// culture.
        /// </summary>
        public SecSessionsTests() { Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT"); }

        /// <summary>
        /// i[0] is checked first and gets READ through group i[1]; the check for i[6], which is in
        /// no group, then fails only if rights stored for i[0] are not used for i[6].
        /// </summary>
        [Fact]
        public void Rights_CachedForOneUser_AreNotAnotherUsers()
        {
            // user 0 in group 1, granted READ (3) on object 5 of class 2 (class privilege 4); user 6 in no group
            var i = Db.NewIds(7);
            // The object code takes the first eight characters of i[5] after a fixed prefix, so it
            // is unique per run.
            string aCode = "MSTMDL-TST-SEC-" + i[5].Substring(0, 8);
            // Parameters @0 to @6 are i[0] to i[6] and @7 is aCode; each user name equals its id.
            Db.Run("INSERT INTO SYS_SEC_USER (ID_______RGD, USERNAME_TXG) VALUES (@0, @0);" +
                "INSERT INTO SYS_SEC_USER (ID_______RGD, USERNAME_TXG) VALUES (@6, @6);" +
                "INSERT INTO SYS_SEC_GRUP (ID_______RGD, NOME_____TXG) VALUES (@1, @1);" +
                "INSERT INTO SYS_SEC_USGR (IDGRUPPO_UID, IDUSER___UID) VALUES (@1, @0);" +
                "INSERT INTO SYS_SEC_OBCL (ID_______RGD, NOME_____TXG) VALUES (@2, 'Entità');" +
                "INSERT INTO SYS_SEC_PRIV (ID_______RGD, CODICE___TXG) VALUES (@3, 'READ');" +
                "INSERT INTO SYS_SEC_CLPR (ID_______RGD, IDCLASOB_UID, IDPRIVI__UID) VALUES (@4, @2, @3);" +
                "INSERT INTO SYS_SEC_OBJC (ID_______RGD, CODICE___TXG, IDCLASSE_UID) VALUES (@5, @7, @2);" +
                "INSERT INTO SYS_SEC_OBGR (IDOBJC___UID, IDGRUP___UID, IDPRIV___UID) VALUES (@5, @1, @4)", i[0], i[1], i[2], i[3], i[4], i[5], i[6], aCode);

            // Each call gets its own session for the given user, and both use the same object code
            // and privilege.
            Db.InSession(i[0], false, () => Assert.True(SESS.TryValidate(aCode, "READ")));
            Db.InSession(i[6], false, () => Assert.False(SESS.TryValidate(aCode, "READ")));
        }

        [Fact]
        public void NewOtp_AskedTooOften_CancelsTheTransaction()
        {
            string anOwner = Db.User();
            // The OTP owner gets a SYS_SEC_RECO master row of the user model, keyed by the user's
            // id.
            Db.Run("INSERT INTO SYS_SEC_RECO (ID_______RGD, SCHDMODN_TXG, SCHDNOME_TXG, DELETE___SNG) VALUES (@0, 'MSTSYS-PRJ-ERP-SEC-USER', 'SYS_SEC_USER', 0)", anOwner);
            // The transaction starts with TRYCOUNT_ING at 5 and expires an hour ahead, so only the
            // request count can stop the new OTP.
            string aTransaction = Db.Entity("SYS_SEC_OTPT", "CREAT", new { IDRECO___UID = anOwner, CODICE___TXG = "T", NOME_____TXG = "T", CANALE___TXC = "E", TRYCOUNT_ING = 5L, DTCREAZ__DTR = DateTime.Now, DTSCAD___DTC = DateTime.Now.AddHours(1) }).ToString();

            Db.AsAdmin(() =>
            {
                OTPT.TELNEREX_RequestNewOTPResultTypes aResult;
                ErrorMessage anError;
                // Too many requests is not a failure: the call returns true and reports
                // TooMuchRequests through aResult.
                Assert.True(new OTPT().TELNEREX_RequestNewOTP(aTransaction, out aResult, out anError), anError?.Message);
                Assert.Equal(OTPT.TELNEREX_RequestNewOTPResultTypes.TooMuchRequests, aResult);
            });

            // The refusal also cancels the transaction: its master row moves to ANNUL and
            // DTANNULL_DTC gets a value.
            Assert.Equal("ANNUL", Db.Read("SELECT STNATIVO_TXC FROM SYS_SEC_RECO WHERE ID_______RGD = @ID", "@ID", aTransaction).Rows[0][0]);
            Assert.NotEqual(DBNull.Value, Db.Read("SELECT DTANNULL_DTC FROM SYS_SEC_OTPT WHERE ID_______RGD = @ID", "@ID", aTransaction).Rows[0][0]);
        }

        /// <summary>A time-stamping authority's token maker, with its own key and a time-stamping certificate that its tokens
        /// carry.</summary>
        private static TimeStampTokenGenerator TimeStampAuthority()
        {
            // The key is a fresh 2048-bit RSA pair on every call, so no two tests share a key.
            var aKeys = new RsaKeyPairGenerator();
            aKeys.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            AsymmetricCipherKeyPair aPair = aKeys.GenerateKeyPair();
            var aCertificate = new X509V3CertificateGenerator();
            // Issuer and subject are both CN=TSA and the certificate is signed with its own key,
            // so it is self-signed.
            aCertificate.SetSerialNumber(BigInteger.One);
            aCertificate.SetIssuerDN(new X509Name("CN=TSA"));
            aCertificate.SetSubjectDN(new X509Name("CN=TSA"));
            // The validity runs from a day before now to a day after, so checks made at the
            // current time find it valid.
            aCertificate.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            aCertificate.SetNotAfter(DateTime.UtcNow.AddDays(1));
            aCertificate.SetPublicKey(aPair.Public);
            // The extended key usage is marked critical and lists only time stamping, as RFC 3161
            // asks of a time-stamping certificate.
            aCertificate.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(KeyPurposeID.id_kp_timeStamping));
            X509Certificate aTsaCertificate = aCertificate.Generate(new Org.BouncyCastle.Crypto.Operators.Asn1SignatureFactory("SHA256WithRSA", aPair.Private));
            // Tokens hash with SHA-256 under the policy 1.2.3.4.
            var aTokens = new TimeStampTokenGenerator(aPair.Private, aTsaCertificate, TspAlgorithms.Sha256, "1.2.3.4");
            // The certificate store lets the tokens include the certificate when the request asks
            // for it, as SetCertReq(true) does below.
            aTokens.SetCertificates(CollectionUtilities.CreateStore(new[] { aTsaCertificate }));
            return aTokens;
        }

        [Fact]
        public void TimeStampFile_Altered_IsNotStored_Unaltered_Is()
        {
            var aRequests = new TimeStampRequestGenerator();
            aRequests.SetCertReq(true);
            // The request covers SHA-256 of the single byte 1 with nonce 100, and the token gets
            // serial 1; only the token, not a full response, is encoded.
            byte[] aToken = TimeStampAuthority().Generate(aRequests.Generate(TspAlgorithms.Sha256, SHA256.Create().ComputeHash(new byte[] { 1 }), BigInteger.ValueOf(100L)), BigInteger.One, DateTime.UtcNow).GetEncoded();
            // Two temp files hold the intact token and the altered one.
            string aFile = System.IO.Path.GetTempFileName(), anAlteredFile = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllBytes(aFile, aToken);
            // the last byte of the token is the last of its signature
            aToken[aToken.Length - 1] ^= 1;
            System.IO.File.WriteAllBytes(anAlteredFile, aToken);

            string anEntity = Db.User();
            var aProvider = new TSPR { ID_RGD = Db.NewId() };
            Db.AsAdmin(() =>
            {
                TIST aStamp;
                ErrorMessage anError;
                // The altered file runs first, so the zero-row check shows that the rejection
                // stored nothing before the intact file adds its row.
                Assert.False(aProvider.TELNEREXLoadFromFile(anAlteredFile, anEntity, anEntity, out aStamp, out anError));
                Assert.Equal(0, Db.Read("SELECT ID_______RGD FROM SYS_SEC_TIST WHERE IDRECO___UID = @ID", "@ID", anEntity).Rows.Count);
                Assert.True(aProvider.TELNEREXLoadFromFile(aFile, anEntity, anEntity, out aStamp, out anError), anError?.Message);
            });
            // Exactly one row must remain: the one from the intact token.
            Assert.Equal(1, Db.Read("SELECT ID_______RGD FROM SYS_SEC_TIST WHERE IDRECO___UID = @ID", "@ID", anEntity).Rows.Count);
        }

        /// <summary>
        /// The reply is a granted token for the hash of byte 2, while the provider asks for the
        /// hash of byte 1.
        /// </summary>
        [Fact]
        public void TimeStamp_WhoseTokenIsForAnotherHash_IsNotStored()
        {
            // a time-stamping authority on this machine that answers every request with a granted token over another hash
            TimeStampTokenGenerator aTokens = TimeStampAuthority();
            var aRequests = new TimeStampRequestGenerator();
            aRequests.SetCertReq(true);
            TimeStampRequest anOtherRequest = aRequests.Generate(TspAlgorithms.Sha256, SHA256.Create().ComputeHash(new byte[] { 2 }), BigInteger.ValueOf(100L));
            // The response generator accepts every TSP algorithm and answers anOtherRequest, so
            // its token matches the other hash.
            byte[] aReply = new TimeStampResponseGenerator(aTokens, TspAlgorithms.Allowed).Generate(anOtherRequest, BigInteger.One, DateTime.UtcNow).GetEncoded();

            // Binding port 0 makes the system pick a free port; the listener is stopped at once so
            // HttpListener can take that port.
            var aPort = new TcpListener(IPAddress.Loopback, 0);
            aPort.Start();
            string aUrl = "http://127.0.0.1:" + ((IPEndPoint)aPort.LocalEndpoint).Port + "/";
            aPort.Stop();
            using (var aTsa = new HttpListener())
            {
                aTsa.Prefixes.Add(aUrl);
                aTsa.Start();
                // The task serves one call only: it reads the request body to its end, then writes
                // the prepared reply as application/timestamp-reply.
                Task.Run(() =>
                {
                    HttpListenerContext aCall = aTsa.GetContext();
                    aCall.Request.InputStream.CopyTo(System.IO.Stream.Null);
                    aCall.Response.ContentType = "application/timestamp-reply";
                    aCall.Response.OutputStream.Write(aReply, 0, aReply.Length);
                    aCall.Response.Close();
                });

                string anEntity = Db.User();
                var aProvider = new TSPR { ID_RGD = Db.NewId(), URL_TXG = aUrl, NOME_TXG = "TSA", ATTIVO_SNG = true };
                Db.AsAdmin(() =>
                {
                    TIST aStamp;
                    ErrorMessage anError;
                    // The hash sent is base64 SHA-256 of byte 1, which differs from the hash in
                    // the reply's token, so the call must return false.
                    Assert.False(aProvider.TELNEREXApplyTimeStamp(anEntity, anEntity, Convert.ToBase64String(SHA256.Create().ComputeHash(new byte[] { 1 })), out aStamp, out anError));
                });
                // The reply was rejected, so no time-stamp row exists for the entity.
                Assert.Equal(0, Db.Read("SELECT ID_______RGD FROM SYS_SEC_TIST WHERE IDRECO___UID = @ID", "@ID", anEntity).Rows.Count);
            }
        }
    }
}
