using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Xunit;

namespace Enterprise.Tests.Org005
{
    /// <summary>Seed rows for the ORG/LET/AGE/HIS tests, and the admin session the platform's create/delete need.</summary>
    internal static class OrgData
    {
        /// <summary>Inserts one row (column, value pairs; a later pair for the same column wins) and returns its id, new
        /// unless given as ID_______RGD.</summary>
        public static string Insert(string theTable, params object[] theColumnsAndValues)
        {
            var myColumns = new List<string>();
            var myParameters = new List<SqlParameter>();
            string anId = Guid.NewGuid().ToString();
            for (int i = 0; i < theColumnsAndValues.Length; i += 2)
            {
                if ((string)theColumnsAndValues[i] == "ID_______RGD") { anId = (string)theColumnsAndValues[i + 1]; continue; }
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

        public static DataTable Read(string theSql, params object[] theNamesAndValues)
        {
            var myParameters = new List<SqlParameter>();
            for (int i = 0; i < theNamesAndValues.Length; i += 2)
                myParameters.Add(new SqlParameter((string)theNamesAndValues[i], theNamesAndValues[i + 1] ?? DBNull.Value));
            DataTable aTable;
            ErrorMessage anError;
            Assert.True(SqlServerDriver.ReadCustomTable(theSql, myParameters, out aTable, out anError), anError?.Message);
            return aTable;
        }

        /// <summary>A person contact (and its professional relationship with a company, when given).</summary>
        public static string Person(string theSurname, string theName, string theCompany = null)
        {
            string anId = Insert("MDL_SEG_CONT", "TIPO_____TXC", "P", "PERSCOGN_COG", theSurname, "PERSNOME_NOM", theName);
            if (theCompany != null) Insert("MDL_SEG_RAPP", "IDPRIVAT_UID", anId, "IDAZIEND_UID", theCompany);
            return anId;
        }

        public static string Relationship(string thePerson, string theCompany) =>
            Read("SELECT ID_______RGD FROM MDL_SEG_RAPP WHERE IDPRIVAT_UID = @P AND IDAZIEND_UID = @A", "@P", thePerson, "@A", theCompany).Rows[0][0].ToString();

        /// <summary>Runs the action as an administrator, the session the platform's create, update and delete ask for.</summary>
        public static void AsAdmin(Action theAction)
        {
            string aUserId = Insert("SYS_SEC_USER", "USERNAME_TXG", "admin" + Guid.NewGuid().ToString("N").Substring(0, 6), "FULLNAME_TXG", "Admin", "ISADMIN__SNG", true);
            var anActiveSession = typeof(SESS).GetField("ourActiveSession", BindingFlags.NonPublic | BindingFlags.Static);
            var anAdminSession = new SESS { IDUSER_UID = aUserId, ISADMIN_SNG = true };
            try
            {
                anActiveSession.SetValue(null, anAdminSession);
                typeof(SESS).GetMethod("SetActiveSession", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { anAdminSession });
                theAction();
            }
            finally
            {
                anActiveSession.SetValue(null, null);
            }
        }
    }
}
