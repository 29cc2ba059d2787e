// Stand-in for SQL Server (not the real server): loads 005's schema (Schema/*.sql, a table already there is
// kept) and the first site's seed (Seed/*.sql, which inserts only missing rows) through the listener, one batch
// per GO, as a SQL Server client would. Run by start.sh with Mono's C# shell (Debian mono-complete):
//   STANDIN_SQL="<connection string>" csharp -r:System.Data load-schema.csx
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;

var aConnection = new SqlConnection(Environment.GetEnvironmentVariable("STANDIN_SQL"));
aConnection.Open();
foreach (var aFolder in new[] { "Schema", "Seed" })
{
    foreach (var aFile in Directory.GetFiles(Path.Combine("..", "..", "Beltevan.SDK.Core", aFolder), "*.sql").OrderBy(f => f))
    {
        foreach (var aBatch in Regex.Split(File.ReadAllText(aFile), "^\\s*GO\\s*$", RegexOptions.Multiline).Where(b => b.Trim() != ""))
        {
            var aTable = Regex.Match(aBatch, "CREATE TABLE (\\w+)");
            new SqlCommand((aTable.Success ? "IF OBJECT_ID('" + aTable.Groups[1].Value + "') IS NULL\n" : "") + aBatch.Trim(), aConnection).ExecuteNonQuery();
        }
    }
}
aConnection.Close();
