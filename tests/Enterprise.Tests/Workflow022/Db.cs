using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Xunit;

namespace Enterprise.Tests.Workflow022
{
    /// <summary>Seeds rows with parameters and runs code under an active session, as the workflow tests need.</summary>
    internal static class Db
    {
        /// <summary>Runs a seeding batch; @0, @1, ... take the values in order.</summary>
        public static void Run(string theSql, params object[] theValues)
        {
            var myParameters = new List<SqlParameter>();
            for (int i = 0; i < theValues.Length; i++) myParameters.Add(new SqlParameter("@" + i, theValues[i] ?? DBNull.Value));
            ErrorMessage anError;
            Assert.True(SqlServerDriver.ExecuteCustomStatement(theSql, myParameters, out anError), anError?.Message);
        }

        /// <summary>A new id, as the platform writes them.</summary>
        public static string NewId() => Guid.NewGuid().ToString().ToUpper();

        /// <summary>A new user (SYS_SEC_USER) of type theType; returns its id.</summary>
        public static string User(string theType = null)
        {
            string anId = NewId();
            Run("INSERT INTO SYS_SEC_USER (ID_______RGD, USERNAME_TXG, FULLNAME_TXG, TIPO_____TXC) VALUES (@0, @1, @1, @2)", anId, "u" + anId.Substring(0, 8), theType);
            return anId;
        }

        /// <summary>Runs theAction with an active session of user theUserId (a stored SYS_SEC_SESS row), then none. The session
        /// is an administrator's, which skips the rights checks (their SEC statements are not these tests' subject).</summary>
        public static void AsUser(string theUserId, Action theAction)
        {
            var anActiveSession = typeof(SESS).GetField("ourActiveSession", BindingFlags.NonPublic | BindingFlags.Static);
            var aSession = new SESS { ID_RGD = NewId(), IDUSER_UID = theUserId, ISADMIN_SNG = true };
            Run("INSERT INTO SYS_SEC_SESS (ID_______RGD, IDUSER___UID, ISADMIN__SNG, DATACREA_DTR) VALUES (@0, @1, 1, GETDATE())", aSession.ID_RGD, theUserId);
            try
            {
                // SetActiveSession (internal) reads the session's USER, which already needs a session.
                anActiveSession.SetValue(null, aSession);
                typeof(SESS).GetMethod("SetActiveSession", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { aSession });
                theAction();
            }
            finally
            {
                anActiveSession.SetValue(null, null);
            }
        }
    }
}
