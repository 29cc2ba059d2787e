using System;
using System.Configuration;
using System.Threading;

using Taldaro.Logger.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SRV.Core;

namespace Beltevan.SRV.Service
{
	/// <summary>
	/// The application server: starts the log, the sites of its configuration (Endpoints), checks the licence, opens
	/// the WCF services of every site (ServiceHosts), starts the sites' background workers (Workers) and runs until
	/// stopped (Ctrl+C); then stops everything in reverse order. Exit code 0 after a stop, 1 when the sites do not start, 2 when the licence check refuses (the server then
	/// never listens), 3 when the services do not open.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Starts the log (folder from the LogPath setting, else the console), runs the server, stops the log.
		/// </summary>
		public static int Main()
		{
			string aLogPath = ConfigurationManager.AppSettings["LogPath"];

			if (aLogPath != null && aLogPath != "")
			{
				Logger.Start(new FileLogWriter(aLogPath));
			}
			else
			{
				Logger.Start(new ConsoleLogWriter());
			}

			try
			{
				return Run();
			}
			finally
			{
				Logger.Stop();
			}
		}

		private static int Run()
		{
			ErrorMessage aErrorMessage;

			if (!Endpoints.StartSafe(null, out aErrorMessage))
			{
				Logger.LogEvent(LogLevels.Error, "{FF07EF69-95B6-40EA-8729-4B6E98F82A48}", 0, "APP_SERVER", "I siti non si avviano: " + aErrorMessage.Message);
				return 1;
			}

			try
			{
				// The server must not listen unless the licence check returns.
				try
				{
					Licensing.ValidateServerLicensing();
				}
				catch (Exception aException)
				{
					Logger.LogEvent(LogLevels.Error, "{6024044E-971B-4CA6-9959-E31EFF3D1575}", 0, "APP_SERVER", "Licenza rifiutata, il server non si avvia: " + aException.Message);
					return 2;
				}

				if (!ServiceHosts.Start(new ServiceHosts.ServerDefinition[]
					{
						new ServiceHosts.ServerDefinition { ServerType = typeof(ProvisioningServer), ServerContract = typeof(IProvisioningServer) },
						new ServiceHosts.ServerDefinition { ServerType = typeof(FileServer), ServerContract = typeof(IFileServer) },
						new ServiceHosts.ServerDefinition { ServerType = typeof(ProfilingServer), ServerContract = typeof(IProfilingServer) }
					}, out aErrorMessage))
				{
					Logger.LogEvent(LogLevels.Error, "{D02258AE-B370-4B2B-B1C0-4DC99DBA30F4}", 0, "APP_SERVER", "I servizi non si aprono: " + aErrorMessage.Message);
					return 3;
				}

				try
				{
					// The background workers of the sites (Workers: scheduler, maintenance, mail, DMS input folder).
					Workers.Start();
					try
					{
						ManualResetEvent aStopped = new ManualResetEvent(false);
						Console.CancelKeyPress += (theSender, theArgs) => { theArgs.Cancel = true; aStopped.Set(); };
						Logger.LogEvent(LogLevels.Normal, "{C6DD9682-B311-4B04-8856-BAD463FDB596}", 0, "APP_SERVER", "In ascolto; Ctrl+C arresta il server");
						aStopped.WaitOne();
					}
					finally
					{
						Workers.Stop();
					}
				}
				finally
				{
					ServiceHosts.Stop();
				}

				return 0;
			}
			finally
			{
				Endpoints.Stop();
			}
		}
	}
}
