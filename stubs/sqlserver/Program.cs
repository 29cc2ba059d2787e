// Stand-in for SQL Server (not the real server): listens on 127.0.0.1 and serves each TDS client
// connection (System.Data.SqlClient) on its own thread, handing its T-SQL on to PostgreSQL.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

namespace SqlServerStandIn
{
    /// <summary>Settings from appsettings.json, overridden by command-line arguments such as --Port=14330.</summary>
    public sealed class Settings
    {
        public int Port { get; set; } = 14330;
        public string Postgres { get; set; } = "Host=127.0.0.1;Port=5432;Username=sqlserver;Password=sqlserver";
        public string Database { get; set; } = "enterprise";
        public string Login { get; set; } = "sa";
        public string Password { get; set; } = "";

        public static Settings Load(string[] theArguments)
        {
            string aFile = Path.Combine(AppContext.BaseDirectory, "appsettings.json");
            var aSettings = File.Exists(aFile) ? JsonSerializer.Deserialize<Settings>(File.ReadAllText(aFile), new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip }) : new Settings();
            foreach (var anArgument in theArguments)
            {
                var aPair = anArgument.TrimStart('-').Split('=', 2);
                var aProperty = typeof(Settings).GetProperty(aPair[0], System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                if (aProperty == null || aPair.Length < 2) throw new ArgumentException("Unknown argument " + anArgument + " (use --Port=, --Postgres=, --Database=, --Login=, --Password=)");
                aProperty.SetValue(aSettings, Convert.ChangeType(aPair[1], aProperty.PropertyType));
            }
            return aSettings;
        }
    }

    public static class Program
    {
        /// <summary>Environment variable SQLSERVER_STANDIN_TRACE=1 prints each PostgreSQL statement.</summary>
        public static readonly bool Trace = Environment.GetEnvironmentVariable("SQLSERVER_STANDIN_TRACE") == "1";

        public static void Main(string[] theArguments)
        {
            var aSettings = Settings.Load(theArguments);
            // Only the loopback address is listened on, so clients on other machines cannot
            // connect, whereas SQL Server can listen on any address it is set to.
            var aListener = new TcpListener(IPAddress.Loopback, aSettings.Port);
            aListener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + aSettings.Port);
            while (true)
            {
                var aClient = aListener.AcceptTcpClient();
                aClient.NoDelay = true;
                new Thread(() =>
                {
                    try { new Session(aSettings, aClient).Run(); }
                    catch (Exception ex) { Console.Error.WriteLine(ex); }
                }) { IsBackground = true }.Start();
            }
        }
    }
}
