using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Xunit;

namespace Enterprise.Tests.Support
{
    /// <summary>What the database tests share: rows seeded with parameters, reads, new ids, code run under an active session,
    /// the texts embedded in Beltevan.SDK.Core and the sources of 005-008.</summary>
    internal static class Db
    {
        private static readonly FieldInfo ourActiveSession = typeof(SESS).GetField("ourActiveSession", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>Runs a seeding batch; @0, @1, ... take the values in order.</summary>
        public static void Run(string theSql, params object[] theValues) => Exec(theSql, theValues.SelectMany((v, i) => new[] { "@" + i, v }).ToArray());

        /// <summary>Runs plain SQL with name, value parameter pairs.</summary>
        public static void Exec(string theSql, params object[] theNamesAndValues)
        {
            ErrorMessage anError;
            Assert.True(SqlServerDriver.ExecuteCustomStatement(theSql, Parameters(theNamesAndValues), out anError), anError?.Message);
        }

        /// <summary>What a query or named statement reads, with name, value parameter pairs.</summary>
        public static DataTable Read(string theSql, params object[] theNamesAndValues)
        {
            DataTable aTable;
            ErrorMessage anError;
            Assert.True(SqlServerDriver.ReadCustomTable(theSql, Parameters(theNamesAndValues), out aTable, out anError), theSql + ": " + anError?.Message);
            return aTable;
        }

        private static List<SqlParameter> Parameters(object[] theNamesAndValues) => Enumerable.Range(0, theNamesAndValues.Length / 2)
            .Select(i => new SqlParameter((string)theNamesAndValues[2 * i], theNamesAndValues[2 * i + 1] ?? DBNull.Value)).ToList();

        /// <summary>The entity of that id, read.</summary>
        public static T Read<T>(string theId) where T : BoundEntity, new()
        {
            var anEntity = new T { ID_RGD = theId };
            ErrorMessage anError;
            Assert.True(anEntity.Read(out anError), anError?.Message);
            return anEntity;
        }

        /// <summary>Inserts one row (column, value pairs; a later pair for the same column wins) and returns its id, new
        /// unless given as ID_______RGD.</summary>
        public static string Insert(string theTable, params object[] theColumnsAndValues)
        {
            var myColumns = new List<string>();
            var myParameters = new List<SqlParameter>();
            string anId = Guid.NewGuid().ToString();
            for (int i = 0; i < theColumnsAndValues.Length; i += 2)
            {
                if ((string)theColumnsAndValues[i] == "ID_______RGD") { anId = theColumnsAndValues[i + 1].ToString(); continue; }
                int anIndex = myColumns.IndexOf((string)theColumnsAndValues[i]);
                if (anIndex >= 0) { myParameters[anIndex].Value = theColumnsAndValues[i + 1] ?? DBNull.Value; continue; }
                myColumns.Add((string)theColumnsAndValues[i]);
                myParameters.Add(new SqlParameter("@P" + i, theColumnsAndValues[i + 1] ?? DBNull.Value));
            }
            myParameters.Add(new SqlParameter("@ID", anId));
            ErrorMessage anError;
            Assert.True(SqlServerDriver.ExecuteCustomStatement("INSERT INTO " + theTable + " (ID_______RGD" + string.Concat(myColumns.Select(c => ", " + c))
                + ") VALUES (@ID" + string.Concat(myParameters.Take(myColumns.Count).Select(p => ", " + p.ParameterName)) + ")", myParameters, out anError), anError?.Message);
            return anId;
        }

        /// <summary>Inserts a row (the properties are the columns) and returns its id.</summary>
        public static Guid Row(string theTable, object theColumns) =>
            new Guid(Insert(theTable, theColumns.GetType().GetProperties().SelectMany(p => new[] { p.Name, p.GetValue(theColumns) }).ToArray()));

        /// <summary>Inserts an entity's row and its master record in the given native status.</summary>
        public static Guid Entity(string theTable, string theStatus, object theColumns)
        {
            Guid anId = Row(theTable, theColumns);
            Row("SYS_SEC_RECO", new { ID_______RGD = anId, SCHDNOME_TXG = theTable, STNATIVO_TXC = theStatus, DELETE___SNG = false });
            return anId;
        }

        /// <summary>A row's master record, as a record of its table (model number from the table's name: MDL_CNT_FPAS is
        /// MSTMDL-PRJ-ERP-CNT-FPAS), with no access control and not deleted.</summary>
        public static void MasterRecord(object theId, string theTable)
        {
            string[] aParts = theTable.Split('_');
            Row("SYS_SEC_RECO", new { ID_______RGD = theId, SCHDMODN_TXG = "MST" + aParts[0] + "-PRJ-ERP-" + aParts[1] + "-" + aParts[2], SCHDNOME_TXG = theTable, ISACL____SNG = false, DELETE___SNG = false });
        }

        /// <summary>A stored file and its pointer; returns the pointer's id.</summary>
        public static Guid DmsFile(string theName, Guid? theEntity = null, string theRole = null)
        {
            Guid aFile = Row("SYS_DMS_FILE", new { NOME_____TXG = theName, DATA_____DTC = new DateTime(2024, 3, 1), DIMENS___ING = 2048L });
            return Row("SYS_DMS_FPTR", new { IDFILE___UID = aFile, IDENTITY_UID = theEntity, RUOLO____TXC = theRole });
        }

        /// <summary>A new id, as the platform writes them.</summary>
        public static string NewId() => Guid.NewGuid().ToString().ToUpper();

        /// <summary>theCount new ids.</summary>
        public static string[] NewIds(int theCount) => Enumerable.Range(0, theCount).Select(i => NewId()).ToArray();

        /// <summary>A table's ids (or other column), as the platform writes them.</summary>
        public static List<string> Ids(DataTable theTable, string theColumn = "ID_______RGD") =>
            theTable.Rows.Cast<DataRow>().Select(r => r[theColumn].ToString().ToUpper()).ToList();

        /// <summary>A new user (SYS_SEC_USER) of type theType, an administrator when theIsAdmin; returns its id.</summary>
        public static string User(string theType = null, bool theIsAdmin = false)
        {
            string anId = NewId();
            Run("INSERT INTO SYS_SEC_USER (ID_______RGD, USERNAME_TXG, FULLNAME_TXG, TIPO_____TXC, ISADMIN__SNG) VALUES (@0, @1, @1, @2, @3)", anId, "u" + anId.Substring(0, 8), theType, theIsAdmin);
            return anId;
        }

        /// <summary>Makes theSession the active one (null: none); with theReadUser as SetActiveSession does, which also reads the
        /// session's USER (and already needs a session for it).</summary>
        public static void Activate(SESS theSession, bool theReadUser = false)
        {
            ourActiveSession.SetValue(null, theSession);
            if (theReadUser) typeof(SESS).GetMethod("SetActiveSession", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { theSession });
        }

        private static void With(SESS theSession, bool theReadUser, Action theAction)
        {
            try
            {
                Activate(theSession, theReadUser);
                theAction();
            }
            finally
            {
                Activate(null);
            }
        }

        /// <summary>Runs theAction with only an active session of user theUserId (its user is not read), an administrator's when
        /// theIsAdmin, then none.</summary>
        public static void InSession(string theUserId, bool theIsAdmin, Action theAction) =>
            With(new SESS { IDUSER_UID = theUserId, ISADMIN_SNG = theIsAdmin }, false, theAction);

        /// <summary>Runs theAction with an active session of user theUserId (a stored SYS_SEC_SESS row), then none. The session
        /// is an administrator's, which skips the rights checks.</summary>
        public static void AsUser(string theUserId, Action theAction)
        {
            var aSession = new SESS { ID_RGD = NewId(), IDUSER_UID = theUserId, ISADMIN_SNG = true };
            Run("INSERT INTO SYS_SEC_SESS (ID_______RGD, IDUSER___UID, ISADMIN__SNG, DATACREA_DTR) VALUES (@0, @1, 1, GETDATE())", aSession.ID_RGD, theUserId);
            With(aSession, true, theAction);
        }

        /// <summary>Runs theAction as a new administrator, the session the platform's create, update and delete ask for.</summary>
        public static void AsAdmin(Action theAction) => AsUser(User(null, true), theAction);

        /// <summary>The text of a resource embedded in Beltevan.SDK.Core (statements and data-list texts are UTF-16).</summary>
        public static string Text(string theResource)
        {
            using (var aReader = new StreamReader(typeof(SqlServerDriver).Assembly.GetManifestResourceStream(theResource), Encoding.Unicode)) return aReader.ReadToEnd();
        }

        /// <summary>The repository's root folder.</summary>
        public static string Root
        {
            get
            {
                var aFolder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!Directory.Exists(Path.Combine(aFolder.FullName, "Beltevan.SDK.Core"))) aFolder = aFolder.Parent;
                return aFolder.FullName;
            }
        }

        /// <summary>The CRM web app's web root (008).</summary>
        public static string WebRoot => Path.Combine(Root, "Beltevan.WEB.CRM", "src", "Beltevan.WEB.CRM", "Beltevan.WEB.CRM");

        /// <summary>The matches of theCall in the C# sources of 005-008.</summary>
        public static IEnumerable<Match> SourceMatches(Regex theCall) =>
            new[] { "Beltevan.SDK.Core", "Beltevan.SDK.Web.Platform", "Beltevan.SRV.Core", "Beltevan.WEB.CRM" }
                .SelectMany(p => Directory.GetFiles(Path.Combine(Root, p), "*.*", SearchOption.AllDirectories).Where(f => f.EndsWith(".cs", StringComparison.OrdinalIgnoreCase)))
                .SelectMany(f => theCall.Matches(File.ReadAllText(f)).Cast<Match>());
    }
}
