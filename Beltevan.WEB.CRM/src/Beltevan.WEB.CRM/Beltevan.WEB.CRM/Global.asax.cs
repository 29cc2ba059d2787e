using System.Configuration;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Routing;

using Taldaro.Logger.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Web.Platform;
using Beltevan.SRV.Core;

namespace Beltevan.WEB.CRM
{
	/// <summary>
	/// The CRM web application: starts one AppDomain per configured site (Endpoints, local path of
	/// Web.config's EndpointConfigurationsSection), registers the module views and the routes, and
	/// stops the sites when the application ends.
	/// </summary>
	public class MvcApplication : HttpApplication
	{
		/// <summary>
		/// Drops the handler paths (*.axd), then maps {controller}/{action}/{id} with the Default
		/// controller and action.
		/// </summary>
		public static void RegisterRoutes(RouteCollection theRoutes)
		{
			theRoutes.IgnoreRoute("{resource}.axd/{*pathInfo}");

			theRoutes.MapRoute(
				"Default",
				"{controller}/{action}/{id}",
				new { controller = "Default", action = "Default", id = UrlParameter.Optional });
		}

		/// <summary>
		/// Starts the log (folder from the LogPath setting, else the console), the sites as
		/// Portal CRM bound applications, the module view provider and engine, and the routes. A
		/// failed site start is logged; the application goes on without that site.
		/// </summary>
		protected void Application_Start()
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

			ErrorMessage aErrorMessage;

			if (!Endpoints.StartSafe(typeof(Beltevan.SDK.Web.Platform.Portal.CRM.BoundApplication), out aErrorMessage))
			{
				Logger.LogEvent(LogLevels.Error, "{6C1F7B52-3E0A-4D8B-9A41-2B7E5D9C0F13}", 0, "WEB_CRM", aErrorMessage.Message);
			}

			ModuleVirtualPathProvider aModuleVirtualPathProvider = new ModuleVirtualPathProvider();

			HostingEnvironment.RegisterVirtualPathProvider(aModuleVirtualPathProvider);

			ViewEngines.Engines.Add(new ModuleViewEngine(aModuleVirtualPathProvider));

			RegisterRoutes(RouteTable.Routes);
		}

		/// <summary>
		/// Stops every started site, then the log.
		/// </summary>
		protected void Application_End()
		{
			Endpoints.Stop();

			Logger.Stop();
		}
	}
}
