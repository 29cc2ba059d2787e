/*
 * Tests SqlServerDriver against a table of its own. SqlDatabase, as the class fixture, points the
 * driver at the test database and drops and recreates TST_SQL_ENTI before the class's tests run.
 * SqlTestEntity maps that table's columns through binding attributes. The tests cover entity
 * statements (create, read, read of a missing record) and custom statements, paged reads, rollback
 * and error reporting. Custom-statement tests name their rows with a fresh Guid and count or sum
 * only those, so rows left by other tests in the shared table don't affect them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Xunit;

namespace Enterprise.Tests.Sql
{
    /// <summary>An entity of the test table, bound as the modules bind theirs.</summary>
    [TableBinding("TST_SQL_ENTI"), ModelNumber("MSTSYS-PRJ-TST-SQL-ENTI")]
    public class SqlTestEntity : BoundEntity
    {
        /// <summary>
        /// Each bound name matches a column that SqlDatabase creates; the numeric and boolean
        /// fields are value types, while the columns allow NULL.
        /// </summary>
        [FieldBinding("NOME_TXC", null, true, true, "Nome"), FieldRuleString(0, 100, null, false, null)]
        public string NOME_TXC;

        [FieldBinding("IMPORTO_IMP", null, true, true, "Importo"), FieldRuleNumeric("IMP", 0.0)]
        public decimal IMPORTO_IMP;

        [FieldBinding("ATTIVO_SNG", null, true, true, "Attivo"), FieldRuleBoolean()]
        public bool ATTIVO_SNG;

        /// <summary>
        /// Nullable, like its datetime2(7) column, so a read can return a time with its seconds
        /// unchanged.
        /// </summary>
        [FieldBinding("DATA_DTR", null, true, true, "Data"), FieldRuleDate("DTR", true)]
        public DateTime? DATA_DTR;
    }

    /// <summary>The test table on the tests' own database that .ci/run starts (stubs/sqlserver/start.sh makes enterprise_tests beside the
    /// site's enterprise); ENTERPRISE_TEST_SQL names another.</summary>
    public sealed class SqlDatabase
    {
        /// <summary>
        /// ENTERPRISE_TEST_SQL, when set, replaces the default connection to the local test
        /// database.
        /// </summary>
        public static readonly string ConnectionString = Environment.GetEnvironmentVariable("ENTERPRISE_TEST_SQL")
            ?? "Server=127.0.0.1,14330;Database=enterprise_tests;User Id=sa;Password=StandIn-2024;Encrypt=false";

        public SqlDatabase()
        {
            // Set before the script and before any test, since the tests' driver calls carry no
            // connection string.
            SqlServerDriver.SetBaseConnectionString(ConnectionString);
            ErrorMessage anError;
            // Drops any earlier table and creates it again, so each class run starts empty.
            // ID_______IDE is an identity column, which is why a created entity's ID_IDE is
            // expected to be above zero.
            Assert.True(SqlServerDriver.ExecuteScript(
                "IF OBJECT_ID('TST_SQL_ENTI') IS NOT NULL DROP TABLE TST_SQL_ENTI\nGO\n" +
                "CREATE TABLE TST_SQL_ENTI (ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY, ID_______IDE bigint IDENTITY(1,1) NOT NULL, " +
                "NOME_TXC varchar(100) NULL, IMPORTO_IMP decimal(18,6) NULL, ATTIVO_SNG bit NULL, DATA_DTR datetime2(7) NULL)",
                ConnectionString, out anError), anError?.Message);
        }
    }

    [Collection("Database")]
    public class SqlServerDriverTests : IClassFixture<SqlDatabase>
    {
        public SqlServerDriverTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        /// <summary>
        /// Every entity statement goes through here; only the operation, entity and transaction
        /// vary, and the remaining arguments are null.
        /// </summary>
        private static bool Run(Operations theOperation, BoundEntity theEntity, SqlTransaction theTransaction, out ErrorMessage theErrorMessage) =>
            SqlServerDriver.ExecuteStatement(theOperation, theEntity, theTransaction, null, null, null, null, null, null, out theErrorMessage);

        /// <summary>
        /// Counts rows by name. Each caller passes a fresh Guid as the name, so only its own rows
        /// are counted.
        /// </summary>
        private static int Count(string theName)
        {
            DataTable aTable;
            ErrorMessage anError;
            Assert.True(SqlServerDriver.ReadCustomTable("SELECT COUNT(1) AS N FROM TST_SQL_ENTI WHERE NOME_TXC = @NOME",
                new List<SqlParameter> { new SqlParameter("@NOME", theName) }, out aTable, out anError), anError?.Message);
            // SQL Server's COUNT returns int, so the boxed value unboxes with a direct cast.
            return (int)aTable.Rows[0]["N"];
        }

        [Fact]
        public void Statement_CreatedEntity_IsReadBack()
        {
            var aTransaction = SqlServerDriver.GetTransaction();
            var anEntity = new SqlTestEntity { NOME_TXC = "Mario Rossi", IMPORTO_IMP = 1234.5m, ATTIVO_SNG = true, DATA_DTR = new DateTime(2024, 2, 29, 10, 30, 15) };
            ErrorMessage anError;
            // Create must fill ID_RGD with a Guid and ID_IDE from the identity column; both are
            // checked after the commit.
            Assert.True(Run(Operations.Create, anEntity, aTransaction, out anError), anError?.Message);
            SqlServerDriver.CommitTransaction(aTransaction);
            Assert.True(Guid.TryParse(anEntity.ID_RGD, out _));
            Assert.True(anEntity.ID_IDE > 0);

            // A new entity carrying only the id, so every value asserted below must have been read
            // from the table.
            var aRead = new SqlTestEntity { ID_RGD = anEntity.ID_RGD };
            Assert.True(Run(Operations.Read, aRead, null, out anError), anError?.Message);
            Assert.Equal(anEntity.ID_IDE, aRead.ID_IDE);
            Assert.Equal("Mario Rossi", aRead.NOME_TXC);
            Assert.Equal(1234.5m, aRead.IMPORTO_IMP);
            Assert.True(aRead.ATTIVO_SNG);
            // The timestamp round-trips through datetime2(7) with its seconds intact.
            Assert.Equal(new DateTime(2024, 2, 29, 10, 30, 15), aRead.DATA_DTR);
        }

        [Fact]
        public void Statement_ReadOfMissingRecord_FailsAsRecordNotFound()
        {
            ErrorMessage anError;
            // A fresh Guid matches no row, so the read fails with the specific
            // RecordNotFoundErrorMessage type.
            Assert.False(Run(Operations.Read, new SqlTestEntity { ID_RGD = Guid.NewGuid().ToString() }, null, out anError));
            Assert.IsType<RecordNotFoundErrorMessage>(anError);
        }

        [Fact]
        public void CustomStatement_RolledBackTransaction_LeavesNoRow()
        {
            string aName = Guid.NewGuid().ToString();
            var aTransaction = SqlServerDriver.GetTransaction(false, true);
            ErrorMessage anError;
            Assert.True(SqlServerDriver.ExecuteCustomStatement("INSERT INTO TST_SQL_ENTI (ID_______RGD, NOME_TXC) VALUES (NEWID(), @NOME)",
                new List<SqlParameter> { new SqlParameter("@NOME", aName) }, aTransaction, out anError), anError?.Message);
            // The rollback undoes the insert, so Count finds 0 rows for the fresh name.
            SqlServerDriver.RollbackTransaction(aTransaction);
            Assert.Equal(0, Count(aName));
        }

        [Fact]
        public void CustomStatement_OutputParameter_IsReturned()
        {
            string aName = Guid.NewGuid().ToString();
            ErrorMessage anError;
            Assert.True(SqlServerDriver.ExecuteCustomStatement("INSERT INTO TST_SQL_ENTI (ID_______RGD, NOME_TXC, IMPORTO_IMP) VALUES (NEWID(), @NOME, 2.5), (NEWID(), @NOME, 4)",
                new List<SqlParameter> { new SqlParameter("@NOME", aName) }, out anError), anError?.Message);
            // Precision 18 and scale 6 match the column's decimal(18,6). The Output direction lets
            // the driver write the SELECT's result back into this parameter.
            var aTotal = new SqlParameter("@TOTALE", SqlDbType.Decimal) { Precision = 18, Scale = 6, Direction = ParameterDirection.Output };
            Assert.True(SqlServerDriver.ExecuteCustomStatement("SELECT @TOTALE = SUM(IMPORTO_IMP) FROM TST_SQL_ENTI WHERE NOME_TXC = @NOME",
                new List<SqlParameter> { aTotal, new SqlParameter("@NOME", aName) }, out anError), anError?.Message);
            // The two rows inserted above hold 2.5 and 4, so their sum is 6.5.
            Assert.Equal(6.5m, aTotal.Value);
        }

        [Fact]
        public void CustomTableWithPaging_ReturnsThePageAndTheRowCount()
        {
            string aName = Guid.NewGuid().ToString();
            ErrorMessage anError;
            Assert.True(SqlServerDriver.ExecuteCustomStatement("INSERT INTO TST_SQL_ENTI (ID_______RGD, NOME_TXC, IMPORTO_IMP) VALUES (NEWID(), @NOME, 3), (NEWID(), @NOME, 1), (NEWID(), @NOME, 2)",
                new List<SqlParameter> { new SqlParameter("@NOME", aName) }, out anError), anError?.Message);
            int aRowCount;
            DataTable aPage;
            // Three rows with amounts 3, 1 and 2, ordered by amount as 1, 2, 3.
            Assert.True(SqlServerDriver.ReadCustomTableWithPaging("SELECT NOME_TXC, IMPORTO_IMP FROM TST_SQL_ENTI WHERE NOME_TXC = @NOME ORDER BY IMPORTO_IMP",
                new List<SqlParameter> { new SqlParameter("@NOME", aName) }, 2, 2, out aRowCount, out aPage, out anError), anError?.Message);
            Assert.Equal(3, aRowCount);
            // The page holds the second and third rows (2 and 3), while aRowCount still counts all
            // three matching rows.
            Assert.Equal(new[] { 2m, 3m }, new[] { (decimal)aPage.Rows[0]["IMPORTO_IMP"], (decimal)aPage.Rows[1]["IMPORTO_IMP"] });
        }

        [Fact]
        public void CustomStatement_SqlError_IsReportedWithItsNumber()
        {
            ErrorMessage anError;
            Assert.False(SqlServerDriver.ExecuteCustomStatement("UPDATE TST_SQL_MISSING SET NOME_TXC = @NOME",
                new List<SqlParameter> { new SqlParameter("@NOME", "x") }, out anError));
            // 208 is SQL Server's error for an invalid object name; the driver returns false and
            // keeps the SqlException inside the ErrorMessage instead of throwing.
            Assert.Equal(208, Assert.IsType<SqlException>(anError.Exception).Number);
        }
    }
}
