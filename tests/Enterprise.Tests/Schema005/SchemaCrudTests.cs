/*
 * Loads the schema scripts once for the tests of the Database collection, then runs a create,
 * read, update and delete round trip on a workstation record. SchemaDatabase is the collection
 * fixture: xUnit builds it once and shares it with every test class that joins the collection. The
 * tests depend on the tables it leaves in the database.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Enterprise.Tests.Support;
using Xunit;

namespace Enterprise.Tests.Schema005
{
    /// <summary>005's schema (Beltevan.SDK.Core/Schema/*.sql) on the SQL Server stand-in; tables already there stay.</summary>
    public sealed class SchemaDatabase
    {
        public static readonly string ConnectionString = Enterprise.Tests.Sql.SqlDatabase.ConnectionString;

        public SchemaDatabase()
        {
            SqlServerDriver.SetBaseConnectionString(ConnectionString);
            foreach (var aFile in Directory.GetFiles(Path.Combine(Db.Root, "Beltevan.SDK.Core", "Schema"), "*.sql"))
            {
                // Each GO line ends a batch, and blank batches are dropped. A batch that creates a
                // table gets an existence check in front of it, so "CREATE TABLE T1 (...)" becomes
                // "IF OBJECT_ID('T1') IS NULL" followed by the statement, and it is skipped when
                // the table already exists.
                var myStatements = Regex.Split(File.ReadAllText(aFile), "^\\s*GO\\s*$", RegexOptions.Multiline)
                    .Where(s => s.Trim() != "")
                    .Select(s => (Regex.IsMatch(s, "CREATE TABLE") ? "IF OBJECT_ID('" + Regex.Match(s, "CREATE TABLE (\\w+)").Groups[1].Value + "') IS NULL\n" : "") + s.Trim());
                ErrorMessage anError;
                // The batches are joined again with GO for ExecuteScript. A failing file fails the
                // fixture, reporting its path and the driver's message.
                Assert.True(SqlServerDriver.ExecuteScript(string.Join("\nGO\n", myStatements), ConnectionString, out anError), aFile + ": " + anError?.Message);
            }
        }
    }

    /// <summary>The tests that share the database and the platform's static state: run one at a time, the schema loaded once.</summary>
    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<SchemaDatabase>
    {
    }

    [Collection("Database")]
    public class SchemaCrudTests
    {
        public SchemaCrudTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        [Fact]
        public void Workstation_IsCreatedReadUpdatedAndDeleted()
        {
            ErrorMessage anError;
            // A random eight-character suffix keeps each run's host name distinct.
            var aWorkstation = new WKST { HOSTNAME_TXC = "host-" + Guid.NewGuid().ToString("N").Substring(0, 8), IPADDRES_TXC = "10.0.0.1", LASTACCE_DTG = new DateTime(2024, 2, 29) };
            Assert.Equal(BoundEntity.CreateResult.Success, aWorkstation.Create(out anError));

            // A new object holding only the key, so the asserts see what the database returned
            // rather than values left in memory.
            var aRead = new WKST { ID_RGD = aWorkstation.ID_RGD };
            Assert.True(aRead.Read(out anError), anError?.Message);
            Assert.Equal(aWorkstation.HOSTNAME_TXC, aRead.HOSTNAME_TXC);
            Assert.Equal(new DateTime(2024, 2, 29), aRead.LASTACCE_DTG);

            aRead.IPADDRES_TXC = "10.0.0.2";
            // Update must report Success, and the change is then confirmed through a second, fresh
            // read.
            Assert.Equal(BoundEntity.UpdateResult.Success, aRead.Update(out anError));
            var anUpdated = new WKST { ID_RGD = aWorkstation.ID_RGD };
            Assert.True(anUpdated.Read(out anError), anError?.Message);
            Assert.Equal("10.0.0.2", anUpdated.IPADDRES_TXC);

            Assert.True(anUpdated.Delete(null, out anError), anError?.Message);
            // After the delete, a read by the same key must fail with the not-found error type
            // specifically, not just any error.
            Assert.False(new WKST { ID_RGD = aWorkstation.ID_RGD }.Read(out anError));
            Assert.IsType<RecordNotFoundErrorMessage>(anError);
        }
    }
}
