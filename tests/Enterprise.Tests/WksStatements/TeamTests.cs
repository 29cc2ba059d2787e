/*
 * Checks the role queries of the WKS team entities against a fixed setup: an active team with a
 * manager, an operator and a client, and an inactive team with a coordinator. Each role check runs
 * as one of these users through Db.AsUser and compares the flags returned. The client's menu
 * relevance and team list, and then the list of active teams, are checked at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.WKS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.WksStatements
{
    /// <summary>Teams and tasks through the WKS statements: who plays which role in which team, and a task from its
    /// client's request through the automatic assignment to its operator taking it on.</summary>
    [Collection("Database")]
    public class TeamTests
    {
        /// <summary>
        /// Field initializers run for each new instance, and xUnit creates one per test, so every
        /// test gets fresh team ids and users.
        /// </summary>
        private readonly string ourTeam = Db.NewId(), ourOldTeam = Db.NewId();
        private readonly string ourManager = Db.User("U"), ourOperator = Db.User("U"), ourCoordinator = Db.User("U"), ourClient = Db.User("U");

        public TeamTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            // @0 is the active team and @1 the inactive one. The manager and the operator belong
            // to the active team, the coordinator belongs only to the inactive one, and the client
            // is a client of the active team.
            Db.Run("INSERT INTO ERP_WKS_TEAM (ID_______RGD, NOME_____TXG, ATTIVO___SNG) VALUES (@0, 'Assistenza', 1), (@1, 'Dismesso', 0);" +
                "INSERT INTO ERP_WKS_TEUS (IDTEAM___UID, IDUSER___UID, RUOLO____TXC) VALUES (@0, @2, 'MNGR'), (@0, @3, 'COMP'), (@1, @4, 'COOR');" +
                "INSERT INTO ERP_WKS_TECL (IDTEAM___UID, IDUSER___UID) VALUES (@0, @5)",
                ourTeam, ourOldTeam, ourManager, ourOperator, ourCoordinator, ourClient);
        }

        [Fact]
        public void Roles_AreThoseOfTheActiveTeams()
        {
            ErrorMessage anError;
            // The flags are captured by the lambdas below and assigned again by each user's calls
            // before they are checked.
            bool isSupervisor, isManager, isOperator, isMember, isTeamSupervisor, isCoordinator, isRelevant;
            Db.AsUser(ourManager, () =>
            {
                Assert.True(new TEUS().GetUserIsSupervisor(out isSupervisor, out anError), anError?.Message);
                Assert.True(new TEUS().GetUserIsManagerActiveTeam(out isManager, out anError), anError?.Message);
                Assert.True(new TEUS().GetUserIsComponentActiveTeam(out isOperator, out anError), anError?.Message);
                Assert.True(new TEAM { ID_RGD = ourTeam }.GetUserIsTeamSupervisor(out isTeamSupervisor, out anError), anError?.Message);
                // GetUserRoleByTeam writes isManager again, so the value asserted next is the one
                // it returns, not the one from GetUserIsManagerActiveTeam.
                Assert.True(new TASK().GetUserRoleByTeam(out isManager, out isCoordinator, out anError), anError?.Message);
                // The manager is a supervisor and supervises this team, but is neither an operator
                // nor a coordinator.
                Assert.Equal(new[] { true, false, true, true, false }, new[] { isSupervisor, isOperator, isTeamSupervisor, isManager, isCoordinator });
            });
            Db.AsUser(ourOperator, () =>
            {
                Assert.True(new TEUS().GetUserIsComponentActiveTeam(out isOperator, out anError), anError?.Message);
                Assert.True(new TEAM().GetUserIsTeamsComponent(out isMember, out anError), anError?.Message);
                Assert.True(new TEAM { ID_RGD = ourTeam }.GetUserIsTeamSupervisor(out isTeamSupervisor, out anError), anError?.Message);
                // The operator is a component of an active team but does not supervise it.
                Assert.Equal(new[] { true, true, false }, new[] { isOperator, isMember, isTeamSupervisor });
            });
            // A coordinator of a team no longer active plays no role.
            Db.AsUser(ourCoordinator, () =>
            {
                Assert.True(new TEAM().GetUserIsTeamsComponent(out isMember, out anError), anError?.Message);
                Assert.True(new TASK().GetUserRoleByTeam(out isManager, out isCoordinator, out anError), anError?.Message);
                // Both flags are false because the coordinator's only team is inactive.
                Assert.Equal(new[] { false, false }, new[] { isMember, isCoordinator });
            });
            // The client sees the team in its menu and among the teams it may ask tasks of.
            Db.AsUser(ourClient, () =>
            {
                // ATTIVO_SNG is set on the entity passed in, and the CLIENT_MENU context must be
                // relevant for this team's client.
                Assert.True(new TEAM { ID_RGD = ourTeam, ATTIVO_SNG = true }.TELNEREX_CORE_EvaluateContextRelevance(null, "CLIENT_MENU", out isRelevant, out anError), anError?.Message);
                Assert.True(isRelevant);
                List<KeyValuePair<object, string>> myTeams; object aDefault;
                Assert.True(new TASK().UIGetListaTeam(null, null, out myTeams, out aDefault, out anError), anError?.Message);
                // Exactly one team is listed: the client's own active team.
                Assert.Equal(new[] { ourTeam }, myTeams.Select(t => t.Key.ToString().ToUpper()));
            });
            DataTable anActive;
            // Runs outside Db.AsUser; the result must hold the active team and not the inactive
            // one, whatever other teams the table holds.
            Assert.True(new TEAM().GetTeamAttivi(out anActive, out anError), anError?.Message);
            var myIds = anActive.Rows.Cast<DataRow>().Select(r => r["ID_______RGD"].ToString().ToUpper()).ToList();
            Assert.Contains(ourTeam, myIds);
            Assert.DoesNotContain(ourOldTeam, myIds);
        }
    }
}
