/*
 * Exercises the security, part, serial and tax statements through the SDK methods that call them.
 * Every test seeds rows with fresh ids from Db.NewIds through Db.Run, then calls the methods,
 * several of them inside Db.InSession for a chosen user. Ids read back are upper-cased before they
 * are compared with the seeded ids. The last test also checks that every statement or view name
 * the module callers pass has an embedded SQL resource. It then runs a few of those statements
 * directly through SqlServerDriver.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.PDM.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.TAX.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.SecStatements
{
    /// <summary>The SEC, PDM and TAX named statements and the SEC data-list text through their callers, on the stand-in with
    /// 005's schema and a few rows seeded by each test (fresh ids, so runs on the same database do not meet).</summary>
    [Collection("Database")]
    public class SecStatementsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this constructor sets the culture before
        /// every test in the class.
        /// </summary>
        public SecStatementsTests()
        {
            // Every test runs the code under the Italian culture, with a comma as decimal
            // separator and Italian date formats. The messages asserted further down are also in
            // Italian.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        /// <summary>
        /// Puts lists in a common order before Assert.Equal, so the order rows come back in does
        /// not matter while duplicates still count. OrderBy uses the current (it-IT) comparer on
        /// both sides, so the two lists always sort alike.
        /// </summary>
        private static List<string> Sorted(IEnumerable<string> theIds) => theIds.OrderBy(s => s).ToList();

        /// <summary>
        /// Class privileges, not bare privileges, are what a group is granted on an object. So READ
        /// works only through class privilege 5 and LIST has no grant at all.
        /// </summary>
        [Fact]
        public void Rights_FollowTheGroupGrantsOfTheObjectClass_AndSecureTheObjectsEntity()
        {
            // user 0 in group 1; class 2 defines READ (3) and LIST (4) as class privileges 5 and 6; object 7 of class 2, READ granted
            var i = Db.NewIds(8);
            // The object code is unique per run, taken from the object's fresh id. It also gives
            // the secured-entity list an entry no other test touches.
            string aCode = "MSTMDL-TST-SEC-" + i[7].Substring(0, 8);
            // Parameters @0..@7 are i[0]..i[7] and @8 is the object code. The last INSERT grants
            // group 1 class privilege 5 (READ) on object 7.
            Db.Run("INSERT INTO SYS_SEC_USER (ID_______RGD, USERNAME_TXG) VALUES (@0, @0);" +
                "INSERT INTO SYS_SEC_GRUP (ID_______RGD, NOME_____TXG) VALUES (@1, @1);" +
                "INSERT INTO SYS_SEC_USGR (IDGRUPPO_UID, IDUSER___UID) VALUES (@1, @0);" +
                "INSERT INTO SYS_SEC_OBCL (ID_______RGD, NOME_____TXG) VALUES (@2, 'Entità');" +
                "INSERT INTO SYS_SEC_PRIV (ID_______RGD, CODICE___TXG) VALUES (@3, 'READ');" +
                "INSERT INTO SYS_SEC_PRIV (ID_______RGD, CODICE___TXG) VALUES (@4, 'LIST');" +
                "INSERT INTO SYS_SEC_CLPR (ID_______RGD, IDCLASOB_UID, IDPRIVI__UID) VALUES (@5, @2, @3);" +
                "INSERT INTO SYS_SEC_CLPR (ID_______RGD, IDCLASOB_UID, IDPRIVI__UID) VALUES (@6, @2, @4);" +
                "INSERT INTO SYS_SEC_OBJC (ID_______RGD, CODICE___TXG, IDCLASSE_UID) VALUES (@7, @8, @2);" +
                "INSERT INTO SYS_SEC_OBGR (IDOBJC___UID, IDGRUP___UID, IDPRIV___UID) VALUES (@7, @1, @5)", i[0], i[1], i[2], i[3], i[4], i[5], i[6], i[7], aCode);
            // the list of secured entities is kept for five minutes: read it again
            typeof(SESS).GetField("ourSecureEntitiesAge", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.MinValue);

            // Runs as user 0. That user reaches the grant only through membership of group 1.
            Db.InSession(i[0], false, () =>
            {
                // READ is granted through the group, so the check passes.
                Assert.True(SESS.TryValidate(aCode, "READ"));
                // LIST is a privilege the class defines but nobody was granted, so the check
                // fails.
                Assert.False(SESS.TryValidate(aCode, "LIST"));
                // a right the class does not define restricts nothing, but only optimistically
                Assert.True(SESS.TryValidate(aCode, "SHOW"));
                // With the third argument true, a right the class does not define counts as
                // refused instead of allowed.
                Assert.False(SESS.TryValidate(aCode, "SHOW", true));
                // The object code is in the freshly read secured list, so validation cannot be
                // bypassed.
                Assert.False(SESS.CanBypassValidate(null, aCode));
                // A code with no security object is not secured, so the bypass is allowed.
                Assert.True(SESS.CanBypassValidate(null, aCode + "-ALTRO"));
            });
        }

        /// <summary>
        /// Each query is run for users and for their contacts. It must give the same people, mapped
        /// through SYS_SEC_USER.IDCONTAT_UID.
        /// </summary>
        [Fact]
        public void Offices_GiveTheSameOfficeDependentAndChiefUsersAndContacts()
        {
            // offices A (0), B (1) depending on A, C (2) depending on B, D (3); users 4..10, their contacts 11..17
            var i = Db.NewIds(18);
            // Users are ids 4..10 and their contacts are 11..17. Position k in one array pairs
            // with position k in the other.
            string[] aUsers = i.Skip(4).Take(7).ToArray(), aContacts = i.Skip(11).Take(7).ToArray();
            // anOldA is a component of A whose membership ended yesterday. aD heads D, whose
            // dependency on C has already ended.
            string aChiefA = aUsers[0], anA = aUsers[1], aChiefB = aUsers[2], aB = aUsers[3], aC = aUsers[4], anOldA = aUsers[5], aD = aUsers[6];
            // Office code for A, later used to look the office up by its code.
            string aCode = "U" + i[0].Substring(0, 8);
            // B depends on A and C depends on B, both with validity spanning today. D's link to C
            // ends yesterday, so D drops out of the chain.
            Db.Run("INSERT INTO SYS_SEC_UFFC (ID_______RGD, SIGLA____TXC, NOME_____TXG) VALUES (@0, @4, 'A');" +
                "INSERT INTO SYS_SEC_UFFC (ID_______RGD, NOME_____TXG) VALUES (@1, 'B');" +
                "INSERT INTO SYS_SEC_UFFC (ID_______RGD, NOME_____TXG) VALUES (@2, 'C');" +
                "INSERT INTO SYS_SEC_UFFC (ID_______RGD, NOME_____TXG) VALUES (@3, 'D');" +
                "INSERT INTO SYS_SEC_UVER (IDUFFC___UID, IDUFFCDP_UID, DATAINIZ_DTC, DATAFINE_DTC) VALUES (@1, @0, DATEADD(day, -10, GETDATE()), '50001231');" +
                "INSERT INTO SYS_SEC_UVER (IDUFFC___UID, IDUFFCDP_UID, DATAINIZ_DTC) VALUES (@2, @1, DATEADD(day, -10, GETDATE()));" +
                "INSERT INTO SYS_SEC_UVER (IDUFFC___UID, IDUFFCDP_UID, DATAFINE_DTC) VALUES (@3, @2, DATEADD(day, -1, GETDATE()))", i[0], i[1], i[2], i[3], aCode);
            // Per user k: office and role. DIR and PRT are the roles the expectations treat as
            // chief roles (chief A is DIR, chief B is PRT). COM is a plain component.
            string[] anOffices = { i[0], i[0], i[1], i[1], i[2], i[0], i[3] }, aRoles = { "DIR", "COM", "PRT", "COM", "COM", "COM", "DIR" };
            // Each user gets a contact and an office membership starting five days ago. Only k ==
            // 5 (anOldA) ends yesterday.
            for (int k = 0; k < 7; k++)
            {
                Db.Run("INSERT INTO SYS_SEC_USER (ID_______RGD, USERNAME_TXG, IDCONTAT_UID) VALUES (@0, @0, @1);" +
                    "INSERT INTO SYS_SEC_UCOM (IDUFFC___UID, IDUSER___UID, RUOLO____TXC, DATAINIZ_DTC, DATAFINE_DTC) VALUES (@2, @0, @3, DATEADD(day, -5, GETDATE()), " +
                    (k == 5 ? "DATEADD(day, -1, GETDATE()))" : "'50001231')"), aUsers[k], aContacts[k], anOffices[k], aRoles[k]);
            }
            // Maps a user id to its contact by shared index. For example, aC at index 4 maps to
            // aContacts[4].
            Func<string, string> Contact = u => aContacts[Array.IndexOf(aUsers, u)];

            // Shared out-targets for every lambda below. Each tuple reads aList right after the
            // call that fills it, because tuple elements are evaluated left to right.
            List<string> aList;
            ErrorMessage anError;
            // Users variant of each case, keyed by the same names as myExpected.
            var myUserCalls = new Dictionary<string, Func<(bool, List<string>)>>
            {
                ["same office of A"] = () => (USER.GetUsersSameOffice(null, anA, out aList, out anError), aList),
                ["dependent offices of A"] = () => (USER.GetUsersInDependentOffice(null, anA, out aList, out anError), aList),
                ["dependent offices of A's chief"] = () => (USER.GetUsersInDependentOfficeOfChief(null, aChiefA, out aList, out anError), aList),
                ["dependent offices A heads"] = () => (USER.GetUsersInDependentOfficeOfChief(null, anA, out aList, out anError), aList),
                ["office B"] = () => (USER.GetUsersInOffice(null, i[1], out aList, out anError), aList),
                ["chiefs of B"] = () => (USER.GetChiefUsers(null, aB, out aList, out anError), aList),
                ["chief chain of C"] = () => (USER.GetChiefChainUsers(null, aC, out aList, out anError), aList),
            };
            // Contacts variant, called with the same arguments as the users variant.
            var myContactCalls = new Dictionary<string, Func<(bool, List<string>)>>
            {
                ["same office of A"] = () => (USER.GetContactsSameOffice(null, anA, out aList, out anError), aList),
                ["dependent offices of A"] = () => (USER.GetContactsInDependentOffice(null, anA, out aList, out anError), aList),
                ["dependent offices of A's chief"] = () => (USER.GetContactsInDependentOfficeOfChief(null, aChiefA, out aList, out anError), aList),
                ["dependent offices A heads"] = () => (USER.GetContactsInDependentOfficeOfChief(null, anA, out aList, out anError), aList),
                ["office B"] = () => (USER.GetContactsInOffice(null, i[1], out aList, out anError), aList),
                ["chiefs of B"] = () => (USER.GetChiefContacts(null, aB, out aList, out anError), aList),
                ["chief chain of C"] = () => (USER.GetChiefChainContacts(null, aC, out aList, out anError), aList),
            };
            // Dependent offices are followed through every level: A reaches B and then C, but not
            // D, whose link has ended. anOldA is absent from A's office because the membership is
            // past. For "A heads", anA is only COM in A, so it heads nothing and gets an empty
            // list. C has no chief of its own, so C's chain climbs to chiefB (PRT in B) and then
            // chiefA (DIR in A).
            var myExpected = new Dictionary<string, string[]>
            {
                ["same office of A"] = new[] { aChiefA, anA },
                ["dependent offices of A"] = new[] { aChiefB, aB, aC },
                ["dependent offices of A's chief"] = new[] { aChiefB, aB, aC },
                ["dependent offices A heads"] = new string[0],
                ["office B"] = new[] { aChiefB, aB },
                ["chiefs of B"] = new[] { aChiefB },
                ["chief chain of C"] = new[] { aChiefA, aChiefB },
            };
            // Each case must both succeed and return the expected set, first for users and then
            // for contacts.
            foreach (var aCase in myExpected)
            {
                var (isUsersRead, aUsersFound) = myUserCalls[aCase.Key]();
                // The case name is the assertion message, so a failure names the query.
                Assert.True(isUsersRead, aCase.Key);
                Assert.Equal(Sorted(aCase.Value), Sorted(aUsersFound));
                var (isContactsRead, aContactsFound) = myContactCalls[aCase.Key]();
                Assert.True(isContactsRead, aCase.Key);
                // The expected contacts are derived from the expected users through Contact.
                Assert.Equal(Sorted(aCase.Value.Select(Contact)), Sorted(aContactsFound));
            }

            // the data-list filter of a user who may list only what the users of the offices he heads own (group 0, class 1, privilege 2)
            var g = Db.NewIds(4);
            // Unique code for the list object, so the grant below reaches only this test's object.
            string aListCode = "MSTMDL-TST-LST-" + g[3].Substring(0, 8);
            // g[2] serves as both the privilege id and the object id. Class privilege g[3] ties
            // privilege g[2] to class g[1], and group g[0], which now holds chief A, is granted it
            // on the object.
            Db.Run("INSERT INTO SYS_SEC_USGR (IDGRUPPO_UID, IDUSER___UID) VALUES (@0, @4);" +
                "INSERT INTO SYS_SEC_PRIV (ID_______RGD, CODICE___TXG) VALUES (@2, 'LIST_CHIEF_DEPENDENTS');" +
                "INSERT INTO SYS_SEC_CLPR (ID_______RGD, IDCLASOB_UID, IDPRIVI__UID) VALUES (@3, @1, @2);" +
                "INSERT INTO SYS_SEC_OBJC (ID_______RGD, CODICE___TXG, IDCLASSE_UID) VALUES (@2, @5, @1);" +
                "INSERT INTO SYS_SEC_OBGR (IDOBJC___UID, IDGRUP___UID, IDPRIV___UID) VALUES (@2, @0, @3)", g[0], g[1], g[2], g[3], aChiefA, aListCode);
            // The right asked is LIST and the privilege granted is LIST_CHIEF_DEPENDENTS. The
            // expected users are those of B and C, the offices chief A heads through the
            // dependency chain.
            Db.InSession(aChiefA, false, () => Assert.Equal(Sorted(new[] { aChiefB, aB, aC }), Sorted(SESS.GetRelatedUserByRightOnObject(null, "LIST", aListCode))));

            UFFC anOffice;
            // Finds office A by the code stored in SIGLA____TXC.
            Assert.True(new UFFC().GetUfficioByCodice(aCode, out anOffice, out anError), anError?.Message);
            Assert.Equal(i[0], anOffice.ID_RGD.ToUpper());
            List<UCOM> aComponents;
            Assert.True(anOffice.GetOfficeComponents(null, out aComponents, out anError), anError?.Message);
            // The component list includes anOldA, whose membership ended yesterday. Unlike
            // GetUsersSameOffice, it is not limited to current memberships.
            Assert.Equal(Sorted(new[] { aChiefA, anA, anOldA }), Sorted(aComponents.Select(c => c.IDUSER_UID.ToUpper())));
        }

        /// <summary>
        /// Also covers PIN checks, the other open sessions of a user, and a user look-up view that
        /// leaves out locked users.
        /// </summary>
        [Fact]
        public void Users_AreFoundByNameGroupEmailAndContact_AndTheirPinSessionsAndLookUpAnswer()
        {
            // users 0 (contact 4, PIN 123456), 1 (locked, PIN), 2 (no PIN); group 3; sessions 5 (current), 6 (open), 7 (closed) of user 0
            var i = Db.NewIds(8);
            // Both the user name and the e-mail come from user 0's id, so no other run's rows
            // match them.
            string aName = "user-" + i[0].Substring(0, 8), anEmail = i[0].Substring(0, 8) + "@example.it";
            // Parameters: @0..@2 users, @3 name, @4 e-mail, @5 contact i[4], @6 PIN stored through
            // USER.CreatePIN, @7 group i[3], @8..@10 sessions i[5]..i[7]. Session i[7] has an end
            // date and so is closed.
            Db.Run("INSERT INTO SYS_SEC_USER (ID_______RGD, USERNAME_TXG, FULLNAME_TXG, EMAIL____EML, IDCONTAT_UID, PIN______TXG) VALUES (@0, @3, @3, @4, @5, @6);" +
                "INSERT INTO SYS_SEC_USER (ID_______RGD, USERNAME_TXG, FULLNAME_TXG, ISLOCKED_SNG, PIN______TXG) VALUES (@1, @1, @3, 1, @6);" +
                "INSERT INTO SYS_SEC_USER (ID_______RGD, USERNAME_TXG) VALUES (@2, @2);" +
                "INSERT INTO SYS_SEC_GRUP (ID_______RGD, NOME_____TXG) VALUES (@7, @3);" +
                "INSERT INTO SYS_SEC_SESS (ID_______RGD, IDUSER___UID, DATACREA_DTR) VALUES (@8, @0, GETDATE());" +
                "INSERT INTO SYS_SEC_SESS (ID_______RGD, IDUSER___UID, DATACREA_DTR) VALUES (@9, @0, GETDATE());" +
                "INSERT INTO SYS_SEC_SESS (ID_______RGD, IDUSER___UID, DATACREA_DTR, DATAFINE_DTC) VALUES (@10, @0, GETDATE(), GETDATE())",
                i[0], i[1], i[2], aName, anEmail, i[4], USER.CreatePIN("123456"), i[3], i[5], i[6], i[7]);

            ErrorMessage anError;
            string anId;
            // The user name and the group name are the same text. Each lookup must search only its
            // own table.
            Assert.True(USER.FindByUserName(null, aName, out anId, out anError), anError?.Message);
            Assert.Equal(i[0], anId.ToUpper());
            Assert.True(GRUP.FindByGroupName(null, aName, out anId, out anError), anError?.Message);
            Assert.Equal(i[3], anId.ToUpper());
            List<USER> aUsers;
            // The address is passed upper-cased, so the lookup is expected to match regardless of
            // case.
            Assert.True(USER.GetUsersByEmail(null, anEmail.ToUpper(), out aUsers, out anError), anError?.Message);
            Assert.Equal(i[0], aUsers.Single().ID_RGD.ToUpper());
            Assert.True(new USER().GetUserByContact(i[4], out anId, out anError), anError?.Message);
            Assert.Equal(i[0], anId.ToUpper());
            // a second user on the same contact is refused
            var aSecond = new USER { ID_RGD = i[2] };
            // Reads user 2 first so Validate works on a complete entity, with only the contact
            // changed.
            Assert.True(aSecond.Read(out anError), anError?.Message);
            aSecond.IDCONTAT_UID = i[4];
            // Contact i[4] already belongs to user 0, so validation refuses it.
            Assert.False(aSecond.Validate(null, out anError));
            Assert.Contains("stesso Contatto", anError.Message);

            Db.InSession(i[0], false, () =>
            {
                // The PIN is checked against the value stored through USER.CreatePIN for the
                // session user.
                Assert.Equal(SESS.PINValidationResultTypes.Validated, SESS.ValidateUserPIN("123456", out anError));
                Assert.Equal(SESS.PINValidationResultTypes.InvalidPIN, SESS.ValidateUserPIN("654321", out anError));
            });
            // The PIN is correct, but the locked flag comes first in the result.
            Db.InSession(i[1], false, () => Assert.Equal(SESS.PINValidationResultTypes.UserLocked, SESS.ValidateUserPIN("123456", out anError)));
            // User 2 has no PIN stored, so any PIN gives InactivePIN.
            Db.InSession(i[2], false, () => Assert.Equal(SESS.PINValidationResultTypes.InactivePIN, SESS.ValidateUserPIN("123456", out anError)));

            DataTable aSessions;
            // The session passed is i[5], the current one. The result leaves it out, and also the
            // closed i[7], so only i[6] remains.
            Assert.True(new SESS { ID_RGD = i[5], IDUSER_UID = i[0] }.GetOtherLastOpenSession(out aSessions, out anError), anError?.Message);
            Assert.Equal(new[] { i[6] }, aSessions.Rows.Cast<DataRow>().Select(r => r["ID_______RGD"].ToString().ToUpper()));

            // the look-up of users to put in charge (WKF_SRECController): the locked user is left out
            var anEngine = new SqlDataViewEngine("SEC_USER_QRY4_LIST", new SortedList { { "@A", i[0] }, { "@B", i[1] } }, "Id IN (@A, @B)", null, null, null);
            // The view is started with no text-filter handler before any page is read.
            anEngine.Start((TELNEREXGetTextFilterHandler)null, null, null, null, null, null, null);
            int aCount = 0;
            DataTable aPage = null;
            // Runs as user 2, a third user, so the result depends on the view, not on who asks.
            Db.InSession(i[2], false, () => aPage = anEngine.GetDataPage(0, 10, false, out aCount));
            // Of users 0 and 1 allowed by the filter, the locked user 1 is dropped, leaving a
            // count of 1.
            Assert.Equal(1, aCount);
            Assert.Equal(i[0], aPage.Rows[0][0].ToString().ToUpper());
            // User 0's full name was seeded as aName, and that is what the named column carries.
            Assert.Equal(aName, aPage.Rows[0]["Nome|0|6|1|0"]);
        }

        /// <summary>
        /// Ids 8..11 are reused later as signature and garbage record ids, and i[12] as a garbage
        /// record, once their earlier use is over.
        /// </summary>
        [Fact]
        public void Records_AnswerOwnershipChargeAclGrantsSignaturesPoliciesAndGarbage()
        {
            // record 0 (model 12) owned by user 1, co-owned by group 2 of user 3; office 4 headed (DIR) by user 5; status 6 (current), 7;
            // object 13 of class 14, whose privilege 15 is 16
            var i = Db.NewIds(17);
            // Model code unique per run. It is also the code of security object i[13] and the key
            // for policies, garbage and profiles below.
            string aModel = "MSTMDL-TST-REC-" + i[12].Substring(0, 8);
            // Parameters: @0..@7 are i[0]..i[7], @8 the model, @9..@12 are i[13]..i[16]. The
            // record's current status is i[6]. The charge on status i[7] goes to user 3, and the
            // charge on the current status goes to office 4's DIR role.
            Db.Run("INSERT INTO SYS_SEC_RECO (ID_______RGD, OWNER____OWN, SCHDNOME_TXG, SCHDMODN_TXG, IDSTTOUL_UID, ISACL____SNG) VALUES (@0, @1, @8, @8, @6, 0);" +
                "INSERT INTO SYS_SEC_RCOW (IDRECORD_UID, GRUPID___UID) VALUES (@0, @2);" +
                "INSERT INTO SYS_SEC_USGR (IDGRUPPO_UID, IDUSER___UID) VALUES (@2, @3);" +
                "INSERT INTO SYS_SEC_UCOM (IDUFFC___UID, IDUSER___UID, RUOLO____TXC) VALUES (@4, @5, 'DIR');" +
                "INSERT INTO SYS_SEC_UCOM (IDUFFC___UID, IDUSER___UID, RUOLO____TXC) VALUES (@4, @3, 'COM');" +
                "INSERT INTO SYS_WKF_SREC (IDRECO___UID, IDSTTO___UID, IDUSEINC_UID) VALUES (@0, @7, @3);" +
                "INSERT INTO SYS_WKF_SREC (IDRECO___UID, IDSTTO___UID, IDUFFINC_UID, INCRUOLO_TXC) VALUES (@0, @6, @4, 'DIR');" +
                "INSERT INTO SYS_SEC_GRUP (ID_______RGD, NOME_____TXG) VALUES (@2, 'Gruppo');" +
                "INSERT INTO SYS_SEC_OBJC (ID_______RGD, CODICE___TXG, IDCLASSE_UID) VALUES (@9, @8, @10);" +
                "INSERT INTO SYS_SEC_CLPR (ID_______RGD, IDCLASOB_UID, IDPRIVI__UID) VALUES (@11, @10, @12);" +
                "INSERT INTO SYS_SEC_PRIV (ID_______RGD, CODICE___TXG) VALUES (@12, 'READ')",
                i[0], i[1], i[2], i[3], i[4], i[5], i[6], i[7], aModel, i[13], i[14], i[15], i[16]);
            // Read through the current session inside the helpers below.
            var aRecord = new RECO { ID_RGD = i[0] };
            ErrorMessage anError = null;
            // Runs the ownership check as user u and returns the flag. The call itself must
            // succeed, or the assertion fails inside the session.
            Func<string, bool> IsOwner = u => { bool b = false; Db.InSession(u, false, () => Assert.True(aRecord.CurrentUserIsOwner(null, out b, out anError), anError?.Message)); return b; };
            Func<string, bool> IsInCharge = u => { bool b = false; Db.InSession(u, false, () => Assert.True(aRecord.CurrentUserIsInCharge(null, out b, out anError), anError?.Message)); return b; };
            // User 1 is the owner and user 3 co-owns through group 2. User 5 only heads an office
            // and owns nothing.
            Assert.Equal(new[] { true, true, false }, new[] { IsOwner(i[1]), IsOwner(i[3]), IsOwner(i[5]) });
            // User 3 is in charge only on status i[7], which is not current. User 5 is DIR of
            // office 4, which holds the charge on the current status i[6].
            Assert.Equal(new[] { false, true }, new[] { IsInCharge(i[3]), IsInCharge(i[5]) });

            // Runs as the owner, user 1.
            Db.InSession(i[1], true, () =>
            {
                // access control on creates the record's security object, off finds it and deletes it
                Func<int> Objects = () => { DataTable t; Assert.True(SqlServerDriver.ReadCustomTable("SELECT ID_______RGD FROM SYS_SEC_OBJC WHERE CODICE___TXG = @C",
                    new List<SqlParameter> { new SqlParameter("@C", "RECORD_" + i[0]) }, out t, out anError), anError?.Message); return t.Rows.Count; };
                // true is applied before false, so each pass checks the object count after an
                // update and the test leaves no security object behind.
                foreach (bool isAcl in new[] { true, false })
                {
                    var anAcl = new RECO { ID_RGD = i[0] };
                    // The record is read again each pass, so the update starts from the stored
                    // row.
                    Assert.True(anAcl.Read(out anError), anError?.Message);
                    anAcl.ISACL_SNG = isAcl;
                    var aResult = anAcl.Update(out anError);
                    Assert.True(aResult == BoundEntity.UpdateResult.Success, aResult + ": " + anError?.Message);
                    // The security object's code is "RECORD_" plus the record id: one object while
                    // the ACL is on, none after it is switched off.
                    Assert.Equal(isAcl ? 1 : 0, Objects());
                }

                // a group gets a class privilege on an object once
                var aGrant = new Func<BoundEntity.CreateResult>(() => new OBGR { IDOBJC_UID = i[13], IDGRUP_UID = i[2], IDPRIV_UID = i[15] }.Create(out anError));
                // Object i[13] has class i[14], whose class privilege is i[15], and group 2 is
                // granted it.
                Assert.Equal(BoundEntity.CreateResult.Success, aGrant());
                // Repeating the same object, group and class privilege is refused, and the message
                // below must say so.
                Assert.NotEqual(BoundEntity.CreateResult.Success, aGrant());
                Assert.Contains("Esiste già un Oggetto identico", anError.Message);
            });

            // signature requests by the native status of their master record
            string[] aStatuses = { "ATTES", "ATTES", "FIRMA", "INPRE", "BOZZA" };
            // Each signature shares its id with a master record carrying the native status. k == 0
            // belongs to user 1 and expired yesterday; the others belong to user 3 and expire
            // tomorrow.
            for (int k = 0; k < 5; k++)
                Db.Run("INSERT INTO SYS_SEC_FIRM (ID_______RGD, IDUSER___UID, DATASCAD_DTC) VALUES (@0, @1, DATEADD(day, @2, GETDATE()));" +
                    "INSERT INTO SYS_SEC_RECO (ID_______RGD, STNATIVO_TXC, OWNER____OWN) VALUES (@0, @3, @1)", i[k + 6], k == 0 ? i[1] : i[3], k == 0 ? -1 : 1, aStatuses[k]);
            // One list per search, keyed by a short name used by Mine.
            var myFound = new Dictionary<string, List<FIRM>>();
            List<FIRM> aFirms;
            var aFirm = new FIRM();
            Assert.True(aFirm.TELNEREXFindFirmeScadute(out aFirms, out anError), anError?.Message); myFound["scadute"] = aFirms;
            Assert.True(aFirm.TELNEREXFindFirmePronte(out aFirms, out anError), anError?.Message); myFound["pronte"] = aFirms;
            Assert.True(aFirm.TELNEREXFindFirmeInPreparazione(out aFirms, out anError), anError?.Message); myFound["inpreparazione"] = aFirms;
            Assert.True(aFirm.TELNEREXFindFirmeInAttesa(out aFirms, out anError), anError?.Message); myFound["inattesa"] = aFirms;
            Assert.True(aFirm.TELNEREXFindFirmeInAttesaUtente(i[3], out aFirms, out anError), anError?.Message); myFound["inattesautente"] = aFirms;
            // Keeps only this test's signature ids, i[6]..i[10], since other rows in the database
            // can meet the same conditions.
            Func<string, string[]> Mine = k => Sorted(myFound[k].Select(f => f.ID_RGD.ToUpper()).Where(f => i.Skip(6).Contains(f))).ToArray();
            // i[6] is ATTES with a date in the past, so it is expired.
            Assert.Equal(new[] { i[6] }, Mine("scadute"));
            // i[8] is the only FIRMA row, so it is ready.
            Assert.Equal(new[] { i[8] }, Mine("pronte"));
            // i[9] is the only INPRE row.
            Assert.Equal(new[] { i[9] }, Mine("inpreparazione"));
            // Both ATTES rows are waiting, expired or not. The BOZZA row i[10] appears in no
            // search.
            Assert.Equal(Sorted(new[] { i[6], i[7] }), Mine("inattesa"));
            // Of the waiting rows, only i[7] belongs to user 3.
            Assert.Equal(new[] { i[7] }, Mine("inattesautente"));

            // archiving policies of the model by priority; records of the model marked as garbage over a day ago
            Db.Run("INSERT INTO ERP_ARC_PLCY (NOME_____TXG, MODELNUM_TXG, ATTIVA___SNG, PRIORITA_ING) VALUES ('Seconda', @0, 1, 2);" +
                "INSERT INTO ERP_ARC_PLCY (NOME_____TXG, MODELNUM_TXG, ATTIVA___SNG, PRIORITA_ING) VALUES ('Prima', @0, 1, 1);" +
                "INSERT INTO ERP_ARC_PLCY (NOME_____TXG, MODELNUM_TXG, ATTIVA___SNG, PRIORITA_ING) VALUES ('Spenta', @0, 0, 0);" +
                "INSERT INTO SYS_SEC_RECO (ID_______RGD, SCHDMODN_TXG, DTGARBAG_DTC) VALUES (@1, @0, DATEADD(hour, -30, GETDATE()));" +
                "INSERT INTO SYS_SEC_RECO (ID_______RGD, SCHDMODN_TXG, DTGARBAG_DTC) VALUES (@2, @0, GETDATE())", aModel, i[11], i[12]);
            // Each policy comes as a key and its name.
            List<KeyValuePair<object, string>> aPolicies;
            object aDefault;
            Assert.True(new RECO { SCHDMODN_TXG = aModel }.UIGetListaPolicyArchiviazione(null, null, out aPolicies, out aDefault, out anError), anError?.Message);
            // Inactive 'Spenta' is left out despite priority 0, and the active ones come in
            // ascending priority.
            Assert.Equal(new[] { "Prima", "Seconda" }, aPolicies.Select(p => p.Value));
            DataTable aGarbage;
            // A rule of one day over the model.
            Assert.True(new RECO().GetRecordGarbageRuleBased(new GRUL { MODNUMB_TXC = aModel, GIORNI_ING = 1 }, out aGarbage, out anError), anError?.Message);
            // i[11] was marked 30 hours ago and is picked. i[12], marked now, is not yet a day
            // old.
            Assert.Equal(new[] { i[11] }, aGarbage.Rows.Cast<DataRow>().Select(r => r["ID_______RGD"].ToString().ToUpper()));

            // signature profiles for the model's files of field CAMPO1: by field, and for any file
            Db.Run("INSERT INTO SYS_SEC_PRFI (NOME_____TXG, MODELMUN_TXC, ATTIVO___SNG, CMPOAPPL_TXC) VALUES ('Per campo', @0, 1, 'CAMPO1');" +
                "INSERT INTO SYS_SEC_PRFI (NOME_____TXG, MODELMUN_TXC, ATTIVO___SNG, RUOLAPPL_TXC) VALUES ('Per ruolo', @0, 1, 'RUOL');" +
                "INSERT INTO SYS_SEC_PRFI (NOME_____TXG, MODELMUN_TXC, ATTIVO___SNG) VALUES ('Per tutti', @0, 1);" +
                "INSERT INTO SYS_SEC_PRFI (NOME_____TXG, MODELMUN_TXC, ATTIVO___SNG) VALUES ('Spento', @0, 0)", aModel);
            List<KeyValuePair<string, string>> aProfiles;
            // Field CAMPO1 with a null role.
            Assert.True(new PRFI().TELNEREXGetProfiliApplicabili(aModel, "CAMPO1", null, out aProfiles, out anError), anError?.Message);
            // 'Per ruolo' needs role RUOL, which was not given, and 'Spento' is inactive. That
            // leaves the field match and the profile with no condition.
            Assert.Equal(new[] { "Per campo", "Per tutti" }, aProfiles.Select(p => p.Value));
        }

        /// <summary>
        /// Part and serial numbers continue from existing rows, and instalment numbers go up per
        /// tax.
        /// </summary>
        [Fact]
        public void PartsSerialsAndTaxes_TakeTheirNumbersAndAmounts()
        {
            // model 0, part 1, serial 2; tax 3 with instalments 4, 5 and another tax 6
            var i = Db.NewIds(7);
            // The model already has part C4900000, which has serial A00000000. Tax 3 has
            // instalments 1 and 2, with receipts of 150.25 and 49.75.
            Db.Run("INSERT INTO MDL_PDM_MODL (ID_______RGD, MODLNUMB_TXC) VALUES (@0, 'MSTMDL-TST');" +
                "INSERT INTO MDL_PDM_PART (ID_______RGD, IDMODNUM_UID, PARTNUMB_TXC) VALUES (@1, @0, 'C4900000');" +
                "INSERT INTO MDL_PDM_SERL (ID_______RGD, IDPARTNM_UID, SERLNUMB_TXC) VALUES (@2, @1, 'A00000000');" +
                "INSERT INTO MDL_TAX_IMPO (ID_______RGD, IMPORTO__IMP) VALUES (@3, 1000);" +
                "INSERT INTO MDL_TAX_IMPO (ID_______RGD, IMPORTO__IMP) VALUES (@6, 500);" +
                "INSERT INTO MDL_TAX_RATA (ID_______RGD, IDIMPO___UID, NUMERO___ING, IMPORTO__IMP) VALUES (@4, @3, 1, 600);" +
                "INSERT INTO MDL_TAX_RATA (ID_______RGD, IDIMPO___UID, NUMERO___ING, IMPORTO__IMP) VALUES (@5, @3, 2, 400);" +
                "INSERT INTO MDL_CNT_INCA (IDRATATX_UID, IMPORTO__IMP) VALUES (@4, 150.25);" +
                "INSERT INTO MDL_CNT_INCA (IDRATATX_UID, IMPORTO__IMP) VALUES (@5, 49.75);" +
                "INSERT INTO MDL_TAX_STOR (IDIMPNEW_UID, IDIMPOLD_UID, IMPORTO__IMP) VALUES (@6, @3, 200);" +
                "INSERT INTO MDL_TAX_COMP (IDIMPNTE_UID, IDIMPATA_UID, IMPORTO__IMP) VALUES (@3, @6, 70);" +
                "INSERT INTO MDL_TAX_COMP (IDIMPNTE_UID, IDIMPATA_UID, IMPORTO__IMP) VALUES (@6, @3, 30)", i[0], i[1], i[2], i[3], i[4], i[5], i[6]);
            ErrorMessage anError;
            // Creates run inside a session for i[0].
            Db.InSession(i[0], true, () =>
            {
                var aPart = new PART { IDMODNUM_UID = i[0], MODLNMID_TXC = "MSTMDL-TST", NOME_TXG = "Parte" };
                var aResult = aPart.Create(out anError);
                Assert.True(aResult == BoundEntity.CreateResult.Success, aResult + ": " + anError?.Message);
                // The new part's number is computed from the model's existing part C4900000 and is
                // expected to be D4000000.
                Assert.Equal("D4000000", aPart.PARTNUMB_TXC);
                var aSerial = new SERL { IDPARTNM_UID = i[1] };
                aResult = aSerial.Create(out anError);
                Assert.True(aResult == BoundEntity.CreateResult.Success, aResult + ": " + anError?.Message);
                // The serial number is computed from part 1's existing serial A00000000.
                Assert.Equal("A01000000", aSerial.SERLNUMB_TXC);
                // Tax 3 already has instalments 1 and 2, so the new one is 3. Tax 6 has none, so
                // its first is 1.
                foreach (var aTax in new[] { (Id: i[3], Number: 3L), (Id: i[6], Number: 1L) })
                {
                    var anInstalment = new RATA { IDIMPO_UID = aTax.Id, DATA_DTC = new DateTime(2024, 6, 30), IMPORTO_IMP = 10m };
                    aResult = anInstalment.Create(out anError);
                    Assert.True(aResult == BoundEntity.CreateResult.Success, aResult + ": " + anError?.Message);
                    Assert.Equal(aTax.Number, anInstalment.NUMERO_ING);
                }
            });

            // Read after the session ends. Instalments created above carry no receipts, so they do
            // not change the paid amount.
            var aTaxRead = new IMPO { ID_RGD = i[3] };
            Assert.True(aTaxRead.Read(out anError), anError?.Message);
            decimal aPaid, aDue, anOffsetting, anOffset;
            Assert.True(aTaxRead.GetImportoEseguito(out aPaid, out anError), anError?.Message);
            Assert.True(aTaxRead.GetImportoDovuto(out aDue, out anError), anError?.Message);
            Assert.True(aTaxRead.GetImportoCompensante(out anOffsetting, out anError), anError?.Message);
            Assert.True(aTaxRead.GetImportoCompensato(out anOffset, out anError), anError?.Message);
            // Paid is 150.25 + 49.75 = 200. Offsetting is the 70 where tax 3 is IDIMPNTE_UID, and
            // offset is the 30 where it is IDIMPATA_UID. Due is expected to be 800 of the 1000.
            Assert.Equal(new[] { 200m, 800m, 70m, 30m }, new[] { aPaid, aDue, anOffsetting, anOffset });
        }

        /// <summary>
        /// Covers the statement-name check plus a few statements whose callers are not run here.
        /// </summary>
        [Fact]
        public void EveryNameTheModulesSend_HasItsText_AndTheTextsNoCallerHereReachesRun()
        {
            // the names that SEC, PDM and TAX callers send (005-008), against the texts embedded in Beltevan.SDK.Core
            var aCall = new System.Text.RegularExpressions.Regex("(ReadCustomTable\\w*|ExecuteCustomStatement)\\(\\s*@?\"((SEC|PDM|TAX)_\\w+)\"|MSTDBViewName = \"((SEC|PDM|TAX)_\\w+)\"");
            // Embedded resources of the assembly holding SESS, where the statement texts are
            // looked up.
            var myResources = new HashSet<string>(typeof(SESS).Assembly.GetManifestResourceNames());
            var myMissing = new List<string>();
            int aCount = 0;
            // Group 2 holds a name passed to a driver call and group 4 holds a view name assigned
            // to MSTDBViewName.
            foreach (System.Text.RegularExpressions.Match aMatch in Db.SourceMatches(aCall))
            {
                bool isView = aMatch.Groups[4].Success;
                string aName = isView ? aMatch.Groups[4].Value : aMatch.Groups[2].Value;
                aCount++;
                // The first three characters give the module, and the text after the underscore
                // gives the file. For example, SEC_GETUSERBYID maps to
                // Modules.SEC.Queries.GETUSERBYID.sql under the assembly's namespace, and views go
                // under .Views.
                if (!myResources.Contains("Beltevan.SDK.Core.Modules." + aName.Substring(0, 3) + (isView ? ".Views." : ".Queries.") + aName.Substring(4) + ".sql")) myMissing.Add(aName);
            }
            // Without this floor, a scan that found nothing would pass the empty check below.
            Assert.True(aCount > 50, aCount.ToString());
            Assert.Empty(myMissing);

            // Windows sign-in, the owner check of an import, the signers of a profile, the budgets an office assignment charges
            var i = Db.NewIds(6);
            // Parameters: @0 user i[0] with the trusted name DOMINIO\ plus its id, @1 that name,
            // @2 group, @3 used both as profile id and budget id, @4 office membership, @5 both
            // office and area.
            Db.Run("INSERT INTO SYS_SEC_USER (ID_______RGD, USERNAME_TXG, FULLNAME_TXG, TRUSTED__TXG, ISADMIN__SNG) VALUES (@0, @0, 'Rossi', @1, 1);" +
                "INSERT INTO SYS_SEC_USGR (IDGRUPPO_UID, IDUSER___UID) VALUES (@2, @0);" +
                "INSERT INTO SYS_SEC_PRFG (IDGRUP___UID, IDPRFI___UID) VALUES (@2, @3);" +
                "INSERT INTO SYS_SEC_UCOM (ID_______RGD, IDUFFC___UID, IDUSER___UID, RUOLO____TXC) VALUES (@4, @5, @0, 'COM');" +
                "INSERT INTO MDL_GES_ARUF (IDUFFC___UID, IDAREA___UID) VALUES (@5, @5);" +
                "INSERT INTO MDL_GES_BUAR (ID_______RGD, IDAREA___UID) VALUES (@3, @5)", i[0], "DOMINIO\\" + i[0], i[2], i[3], i[4], i[5]);
            ErrorMessage anError;
            // SESS.LoginWindowsUser asks for it on a Windows-authenticated connection, which Mono does not open
            DataTable aLogin;
            // SEC_GETWINDOWSUSER returns the login of the current connection, here the SQL user
            // from the test connection string.
            Assert.True(SqlServerDriver.ReadCustomTable("SEC_GETWINDOWSUSER", new List<SqlParameter>(), out aLogin, out anError), anError?.Message);
            Assert.Equal(new SqlConnectionStringBuilder(Enterprise.Tests.Sql.SqlDatabase.ConnectionString).UserID, aLogin.Rows[0][0]);
            // The trusted name is passed lower-cased, so the login must match it regardless of
            // case.
            var myParameters = new List<SqlParameter> { new SqlParameter("@TRUSTED__TXG", "dominio\\" + i[0].ToLower()),
                new SqlParameter("@RESULT", SqlDbType.Int) { Direction = ParameterDirection.Output }, new SqlParameter("@USERID", SqlDbType.UniqueIdentifier) { Direction = ParameterDirection.Output },
                new SqlParameter("@ISADMIN", SqlDbType.Bit) { Direction = ParameterDirection.Output } };
            Assert.True(SqlServerDriver.ExecuteCustomStatement("SEC_WINDOWSLOGIN", myParameters, out anError), anError?.Message);
            // The outputs follow @TRUSTED__TXG: a result of 0, the user's id as a Guid, and the
            // admin flag true.
            Assert.Equal(new object[] { 0, new Guid(i[0]), true }, myParameters.Skip(1).Select(p => p.Value));
            // Each tuple holds the statement, its parameter, the value, the column read and the
            // expected value. The budget is found from membership i[4] through office i[5], area
            // i[5] and budget i[3].
            foreach (var aRead in new[] { ("SEC_GETUSERBYID", "@ID_USER", i[0], "ID_______RGD", i[0]), ("SEC_FINDUSERSBYPRFI", "@IDPRFI", i[3], "FULLNAME_TXG", "Rossi"),
                ("SEC_GETBUDGETAREADIRETTOBYUCOM", "@ID_UCOM", i[4], "ID_______RGD", i[3]) })
            {
                DataTable aTable;
                Assert.True(SqlServerDriver.ReadCustomTable(aRead.Item1, new List<SqlParameter> { new SqlParameter(aRead.Item2, aRead.Item3) }, out aTable, out anError), aRead.Item1 + ": " + anError?.Message);
                // Each read must return exactly one row, compared upper-cased.
                Assert.Equal(aRead.Item5.ToUpper(), aTable.Rows.Cast<DataRow>().Single()[aRead.Item4].ToString().ToUpper());
            }
        }
    }
}
