/*
 * Holds the process-wide state of a bound application: identity, update and database settings,
 * read lazily from attributes on the runtime subclass, plus login, server connections and per-type
 * custom assemblies fetched from the provisioning server. The database key and vector can also
 * come from setters or app settings. Start must run first: it registers the instance as the static
 * current one, records the core version, hooks assembly resolution and may start the file logger.
 * Custom assembly and menu handling read the active session and the current provisioning client,
 * so they belong after a provisioning connection and login. Disconnect closes the file and
 * provisioning clients.
 */
using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Reflection;
using System.Configuration;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Tracing;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Taldaro.SDK.Core;
using Taldaro.Logger.Core;

namespace Beltevan.SDK.Core.Platform.Data
{
	/// <summary>
	/// Meant to be subclassed: the attribute-backed properties scan GetType(), so the ERPData,
	/// Update and Database attributes are read from the derived class, and the On... virtuals are
	/// its extension points. Deriving from MarshalByRefObject lets the instance be used across
	/// application domains through a proxy.
	/// </summary>
	public class BoundApplication : MarshalByRefObject
	{
		#region Private Fields
		/// <summary>
		/// Shared by every instance; Start overwrites it, so the last instance started is the one
		/// returned by Current and GetCurrent and read by Menu.
		/// </summary>
		private static BoundApplication ourCurrent = null;
		private string ourERPName = null;
		private string ourERPModelNumber = null;
		private string ourERPClientType = null;
		/// <summary>
		/// Nullable so that null means not yet read, which keeps it apart from a cached false.
		/// </summary>
		private bool? ourERPIsWebClient = null; 
		private string ourUpdateProjectModelNumber = null;
		private string ourUpdateUpgradeCode = null;
		private string ourDatabasePassword = null;
		private string ourDatabaseSymmetricKey = null;
		private string ourDatabaseInitializationVector = null;
		/// <summary>
		/// Set only when Start actually starts the logger, so Stop does not stop a logger this
		/// class did not start.
		/// </summary>
		private bool ourLoggerStarted = false;
		private Assembly ourCustomCoreAssembly = null;
		private Assembly ourCustomWindowsAssembly = null;
		private Assembly ourCustomWebAssembly = null;
		private Assembly ourCustomCRMAssembly = null;
		private Assembly ourCustomCMSAssembly = null;
		private Assembly ourCustomAPIAssembly = null;
		private Assembly ourCustomServerAssembly = null;
		/// <summary>
		/// Filled by SetCustomAssembly for the Core type only; null until a custom core assembly is
		/// loaded.
		/// </summary>
		private string ourCustomCoreAssemblyVersion = null;
		/// <summary>
		/// Filled by Start from the executing assembly, so it is null before Start.
		/// </summary>
		private string ourCoreAssemblyVersion = null;
		private string ourEndpointName = null;
		/// <summary>
		/// Menu XML text stored by ManageMenu.
		/// </summary>
		private string ourMenu = null;
		#endregion
		#region Assembly
		public string CustomCoreAssemblyVersion
		{
			get
			{
				return ourCustomCoreAssemblyVersion;
			}
		}
		#endregion
		public string CoreAssemblyVersion
		{
			get
			{
				return ourCoreAssemblyVersion; 
			}
		}
		#region Security
		/// <summary>
		/// Passes the model number from the ERPData attribute and the fixed LOGIN argument to
		/// SESS.Validate; the getter throws InvalidOperationException before the call when the
		/// subclass has no model number.
		/// </summary>
		public void ValidateLogin()
		{
			SESS.Validate(ERPModelNumber, "LOGIN");
		}
		#endregion
		#region ERPData

		#region ERPName

		public string ERPName
		{
			get
			{
				// Scans the runtime type's attributes, inherited ones included, and caches the
				// Name of the first ERPData found; once the cache is non-null, later calls skip
				// the scan.
				if (ourERPName == null)
				{
					foreach (object aCustomAttribute in GetType().GetCustomAttributes(true))
					{
						if (aCustomAttribute is ERPData)
						{
							ourERPName = ((ERPData)aCustomAttribute).Name;

							break;
						}
					}
				}

				// Reached both when no ERPData attribute exists and when its Name is null; in
				// either case nothing is cached, so every call rescans and throws.
				if (ourERPName == null)
				{
					throw new InvalidOperationException("Missing ERP Name");
				}

				return ourERPName;
			}
		}

		#endregion
		#region ERPModelNumber

		public string ERPModelNumber
		{
			get
			{
				// Same lazy pattern as ERPName: the first ERPData wins and its model number is
				// cached.
				if (ourERPModelNumber == null)
				{
					foreach (object aCustomAttribute in GetType().GetCustomAttributes(true))
					{
						if (aCustomAttribute is ERPData)
						{
							ourERPModelNumber = ((ERPData)aCustomAttribute).ModelNumber;

							break;
						}
					}
				}

				if (ourERPModelNumber == null)
				{
					throw new InvalidOperationException("Missing ERP Model Number");
				}

				return ourERPModelNumber;
			}
		}

		#endregion
		#region ERPClientType

		/// <summary>
		/// Unlike the name and model number, a missing attribute or a null ClientType is not an
		/// error: the getter falls back to "Base client" and caches it.
		/// </summary>
		public string ERPClientType
		{
			get
			{
				if (ourERPClientType == null)
				{
					foreach (object aCustomAttribute in GetType().GetCustomAttributes(true))
					{
						if (aCustomAttribute is ERPData)
						{
							ourERPClientType = ((ERPData)aCustomAttribute).ClientType;

							break;
						}
					}
				}

				if (ourERPClientType == null)
				{
					ourERPClientType = "Base client";
				}

				return ourERPClientType;
			}
		}

		#endregion
		#region ERPIsWebClient

		/// <summary>
		/// Defaults to false when no ERPData attribute is present, and the result is cached in the
		/// nullable field after the first call. ManageCustomAssembly uses it to choose between the
		/// web and the versioned-folder layout.
		/// </summary>
		public bool ERPIsWebClient
		{
			get
			{
				if (ourERPIsWebClient == null)
				{
					foreach (object aCustomAttribute in GetType().GetCustomAttributes(true))
					{
						if (aCustomAttribute is ERPData)
						{
							ourERPIsWebClient = ((ERPData)aCustomAttribute).IsWebClient;
							break;
						}
					}
				}
				if (ourERPIsWebClient == null)
				{
					ourERPIsWebClient = false;
				}
				return (bool)ourERPIsWebClient;
			}
		}

		#endregion

		#endregion
		#region Update

		#region UpdateUpgradeCode

		/// <summary>
		/// Reads UpgradeCode from the first Update attribute of the runtime type and caches it;
		/// throws when the attribute is absent or the value is null.
		/// </summary>
		public string UpdateUpgradeCode
		{
			get
			{
				if (ourUpdateUpgradeCode == null)
				{
					foreach (object aCustomAttribute in GetType().GetCustomAttributes(true))
					{
						if (aCustomAttribute is Update)
						{
							ourUpdateUpgradeCode = ((Update)aCustomAttribute).UpgradeCode;

							break;
						}
					}
				}

				if (ourUpdateUpgradeCode == null)
				{
					throw new InvalidOperationException("Missing Application Upgrade Code");
				}

				return ourUpdateUpgradeCode;
			}
		}

		#endregion
		#region UpdateProjectId

		/// <summary>
		/// Same as UpdateUpgradeCode, but for the ProjectModelNumber of the Update attribute.
		/// </summary>
		public string UpdateProjectModelNumber
		{
			get
			{
				if (ourUpdateProjectModelNumber == null)
				{
					foreach (object aCustomAttribute in GetType().GetCustomAttributes(true))
					{
						if (aCustomAttribute is Update)
						{
							ourUpdateProjectModelNumber = ((Update)aCustomAttribute).ProjectModelNumber;

							break;
						}
					}
				}

				if (ourUpdateProjectModelNumber == null)
				{
					throw new InvalidOperationException("Missing Project Model Number");
				}

				return ourUpdateProjectModelNumber;
			}
		}

		#endregion

		#endregion
		#region Database
		#region DatabasePassword

		/// <summary>
		/// Read from the first Database attribute and cached; there is no setter or app-setting
		/// fallback, so a missing value throws.
		/// </summary>
		internal string DatabasePassword
		{
			get
			{
				if (ourDatabasePassword == null)
				{
					foreach (object aCustomAttribute in GetType().GetCustomAttributes(true))
					{
						if (aCustomAttribute is Database)
						{
							ourDatabasePassword = ((Database)aCustomAttribute).Password;
							break;
						}
					}
				}
				if (ourDatabasePassword == null)
				{
					throw new InvalidOperationException("Missing Application Database Password");
				}
				return ourDatabasePassword;
			}
		}
		#endregion
		#region SetDatabaseSymmetricKey
		/// <summary>
		/// Takes precedence over the attribute and app-setting sources: once a non-null value is
		/// stored, DatabaseSymmetricKey returns it without scanning. Storing null puts the getter
		/// back on its lookup path.
		/// </summary>
		public void SetDatabaseSymmetricKey(string theDatabaseSymmetricKey)
		{
			ourDatabaseSymmetricKey = theDatabaseSymmetricKey;
		}
		#endregion 
		#region DatabaseSymmetricKey
		/// <summary>
		/// Lookup order is the value stored by SetDatabaseSymmetricKey, then the first Database
		/// attribute, then the SymmetricKey app setting; only when all of them give null does it
		/// throw.
		/// </summary>
		internal string DatabaseSymmetricKey
		{
			get
			{
				if (ourDatabaseSymmetricKey == null)
				{
					foreach (object aCustomAttribute in GetType().GetCustomAttributes(true))
					{
						if (aCustomAttribute is Database)
						{
							ourDatabaseSymmetricKey = ((Database)aCustomAttribute).SymmetricKey;
							break;
						}
					}

					if (ourDatabaseSymmetricKey == null)
					{
						ourDatabaseSymmetricKey = ConfigurationManager.AppSettings["SymmetricKey"];
					}
				}

				if (ourDatabaseSymmetricKey == null)
				{
					throw new InvalidOperationException("Missing Application Database Symmetric Key");
				}

				return ourDatabaseSymmetricKey;
			}
		}
		#endregion 
		#region SetInitializationVector
		/// <summary>
		/// Plays the same overriding role for DatabaseInitializationVector that
		/// SetDatabaseSymmetricKey plays for the key.
		/// </summary>
		public void SetInitializationVector(string theDatabaseInitializationVector)
		{
			ourDatabaseInitializationVector = theDatabaseInitializationVector;
		}
		#endregion 
		#region DatabaseInitializationVector
		/// <summary>
		/// Same three-step lookup as DatabaseSymmetricKey, with the InitializationVector app
		/// setting as the last source.
		/// </summary>
		internal string DatabaseInitializationVector
		{
			get
			{
				if (ourDatabaseInitializationVector == null)
				{
					foreach (object aCustomAttribute in GetType().GetCustomAttributes(true))
					{
						if (aCustomAttribute is Database)
						{
							ourDatabaseInitializationVector = ((Database)aCustomAttribute).InitializationVector;
							break;
						}
					}

					if (ourDatabaseInitializationVector == null)
					{
						ourDatabaseInitializationVector = ConfigurationManager.AppSettings["InitializationVector"];
					}
				}

				if (ourDatabaseInitializationVector == null)
				{
					throw new InvalidOperationException("Missing Application Database Initialization Vector");
				}

				return ourDatabaseInitializationVector;
			}
		}
		#endregion 
		#endregion
		#region Custom assemblies
		#region SetCustomAssembly
		/// <summary>
		/// Stores the assembly in the field for its type. For Core it also records the version
		/// string, so a null assembly of type Core throws NullReferenceException. A type with no
		/// case here is ignored.
		/// </summary>
		public void SetCustomAssembly(CustomAssemblyTypes theCustomAssemblyType, Assembly theAssembly)
		{
			switch (theCustomAssemblyType)
			{
				case CustomAssemblyTypes.Core:
					this.ourCustomCoreAssembly = theAssembly;
					this.ourCustomCoreAssemblyVersion = theAssembly.GetName().Version.ToString();
					break;
				case CustomAssemblyTypes.Windows:
					this.ourCustomWindowsAssembly = theAssembly;
					break;
				case CustomAssemblyTypes.Web:
					this.ourCustomWebAssembly = theAssembly;
					break;
				case CustomAssemblyTypes.CRM:
					this.ourCustomCRMAssembly = theAssembly;
					break;
				case CustomAssemblyTypes.API:
					this.ourCustomAPIAssembly = theAssembly;
					break;
			}
		}

		/// <summary>
		/// Returns the file location of the stored assembly for the five handled types, or null
		/// when none is stored or the type is not handled.
		/// </summary>
		public string GetCustomAssemblyPath(CustomAssemblyTypes theCustomAssemblyType)
		{
			switch (theCustomAssemblyType)
			{
				case CustomAssemblyTypes.Core:
					if (this.ourCustomCoreAssembly != null)
											return this.ourCustomCoreAssembly.Location;
					else
						return null;

				case CustomAssemblyTypes.Windows:
					if (this.ourCustomWindowsAssembly != null)
						return this.ourCustomWindowsAssembly.Location;
					else
						return null;

				case CustomAssemblyTypes.Web:
					if (this.ourCustomWebAssembly != null)
						return this.ourCustomWebAssembly.Location;
					else
						return null;

				case CustomAssemblyTypes.CRM:
					if (this.ourCustomCRMAssembly != null)
						return this.ourCustomCRMAssembly.Location;
					else
						return null;

				case CustomAssemblyTypes.API:
					if (this.ourCustomAPIAssembly != null)     
						return this.ourCustomAPIAssembly.Location;
					else
						return null;

				default:
					return null;
			}
		}

		#endregion

		public Assembly CustomCoreAssembly
		{
			get
			{
				return ourCustomCoreAssembly;
			}
		}
		public Assembly CustomWindowsAssembly
		{
			get
			{
				return ourCustomWindowsAssembly;
			}
		}
		public Assembly CustomWebAssembly
		{
			get
			{
				return ourCustomWebAssembly;
			}
		}
		public Assembly CustomCRMAssembly
		{
			get
			{
				return ourCustomCRMAssembly;
			}
		}
		public Assembly CustomCMSAssembly
		{
			get
			{
				return ourCustomCMSAssembly;
			}
		}
		public Assembly CustomAPIAssembly
		{
			get
			{
				return ourCustomAPIAssembly;
			}
		}
		public Assembly CustomServerAssembly
		{
			get
			{
				return ourCustomServerAssembly;
			}
		}
		#endregion

		#region Start/Stop

		#region EndpointName

		public string EndpointName
		{
			get
			{
				return ourEndpointName;
			}
		}

		#endregion

		/// <summary>
		/// Passes the SQL-logging and client-tracing settings to TraceManager before the regular
		/// Start runs, so they are in place when the instance becomes current.
		/// </summary>
		public void Start(string theEndpointName, bool theSqlLoggingIsActivated, bool theClientTracingIsActivated, int theClientTracingBufferSize)
		{
			TraceManager.TELNEREXSetServerCapabilities(theSqlLoggingIsActivated, theClientTracingIsActivated, theClientTracingBufferSize);
			Start(theEndpointName);
		}

		public void Start(string theEndpointName)
		{
			ourEndpointName = theEndpointName;

			// Registers this instance as the process-wide current one, which the static Current,
			// GetCurrent and Menu read.
			ourCurrent = this;

			// Version of the assembly that holds this class, not of any subclass or custom
			// assembly.
			ourCoreAssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

			// The handler lets names that refer to custom assemblies loaded with Assembly.LoadFile
			// be resolved; each call to Start adds one more subscription.
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

#pragma warning disable 0618
            #region LOG asmbly
            // The logger starts only when the LogPath setting exists and is not empty;
            // ourLoggerStarted records that for Stop.
            string aLogPath = ConfigurationManager.AppSettings["LogPath"];
			if (aLogPath != null)
			{
				if (aLogPath != "")
				{
					Taldaro.Logger.Core.Logger.Start(new FileLogWriter(aLogPath));
					ourLoggerStarted = true;
				}
			}
			#endregion
        }

		/// <summary>
		/// Stops the file logger only if Start started it.
		/// </summary>
		protected void Stop()
		{
			if (ourLoggerStarted)
			{
				Taldaro.Logger.Core.Logger.Stop();
			}
		}

		#region Current

		/// <summary>
		/// Null until some instance calls Start.
		/// </summary>
		public static BoundApplication Current
		{
			get
			{
				return ourCurrent;
			}
		}

		/// <summary>
		/// Returns the static current instance, which is not necessarily this one.
		/// </summary>
		public BoundApplication GetCurrent()
		{
			return ourCurrent; 
		}
		#endregion

		#endregion

		#region Connect

		/// <summary>
		/// Normalises the server text into a full URI and connects a new ProvisioningClient to it.
		/// Every failure, including exceptions from a malformed or null server, comes back as false
		/// with a message.
		/// </summary>
		public bool ConnectToProvisioningServer(string theUserName, string thePassword, string theServer, ClientBase.AuthenticationModes theAuthenticationModes, out string theErrorMessage)
		{
			try
			{
				// Runs before any connection attempt, so the certificate checks apply to this
				// connection.
				ClientBase.ActivateCertificateValidation();

				string aServer = theServer;
				string aUserName = theUserName;
				string aPassword = thePassword;
				ClientBase.AuthenticationModes aAuthenticationModes = theAuthenticationModes;
				ClientBase.ConnectionResultTypes aResult = ClientBase.ConnectionResultTypes.NotConnected;

				Uri aUri = new Uri((aServer.ToLower().StartsWith("http") ? "" : "https://") + aServer);
				string aScheme = aUri.Scheme.ToLower();
				string aHost = aUri.Host.ToLower();
				// An empty path becomes /default.
				string aPath = aUri.LocalPath == "/" ? "/default" : aUri.LocalPath.ToLower();
				int aPort = aUri.IsDefaultPort ? ((aScheme == "http") ? 6002 : 6003) : aUri.Port;
				aUri = new Uri(aScheme + "://" + aHost + ":" + aPort + aPath);

				ProvisioningClient aClient = new ProvisioningClient();

				// The client's own error message is passed straight out; the connection result
				// value is not inspected.
				if (!aClient.Connect(aUri, aAuthenticationModes, aUserName, aPassword, out aResult, out theErrorMessage))
				{
					return false;
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = "Si è verificato un errore imprevisto: " + Environment.NewLine + e.Message;
				return false;
			}
		}

		/// <summary>
		/// Authenticates against the provisioning service and, on success, wires up the database:
		/// the returned key and vector are stored on this instance through the setters, and the
		/// connection string goes to SqlServerDriver.
		/// </summary>
		public bool GetDBConnectionData(string theUserName, string thePassword, ClientBase.AuthenticationModes theAuthenticationModes, out string theErrorMessage)
		{
			try
			{
				string aUserName = theUserName;
				string aPassword = thePassword;
				ClientBase.AuthenticationModes aAuthenticationModes = theAuthenticationModes;
				SESS.AuthenticationResultTypes aAuthenticationResult = SESS.AuthenticationResultTypes.NotAuthenticated;

				string aDBConnectionString = null;
				string aDatabaseSymmetricKey = null;
				string aDatabaseInitializationVector = null;

				// A false return means the call itself failed; its message is returned unchanged.
				if (!ProvisioningClient.GetDBConnectionData(aAuthenticationModes, aUserName, aPassword, out aAuthenticationResult, out aDBConnectionString, out aDatabaseSymmetricKey, out aDatabaseInitializationVector, out theErrorMessage))
				{
					return false;
				}

				// The four failure results get fixed messages. Any other result, such as a
				// successful one, falls through to storing the connection data.
				switch (aAuthenticationResult)
				{
					case SESS.AuthenticationResultTypes.UnknownUsernameOrPassword:
						theErrorMessage = "Nome utente o password errati!";
						return false;
					case SESS.AuthenticationResultTypes.UserLocked:
						theErrorMessage = "Utente bloccato!";
						return false;
					case SESS.AuthenticationResultTypes.EmergencyExpired:
						theErrorMessage = "L'autenticazione Windows in emergenza è scaduta!";
						return false;
					case SESS.AuthenticationResultTypes.NotAuthenticated:
						theErrorMessage = "myErrorMessage";
						return false;
				}

				// Because the setters fill the cache, the DatabaseSymmetricKey and
				// DatabaseInitializationVector getters return these server values, when they are
				// non-null, instead of attribute or app-setting ones.
				this.SetDatabaseSymmetricKey(aDatabaseSymmetricKey);
				this.SetInitializationVector(aDatabaseInitializationVector);

				SqlServerDriver.SetBaseConnectionString(aDBConnectionString);

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = "Si è verificato un errore imprevisto: " + Environment.NewLine + e.Message;
				return false;
			}
		}

		/// <summary>
		/// Picks the provisioning login call for the authentication mode, then maps the login
		/// result to true or to a fixed error message. The warning is filled only for Windows
		/// emergency logins.
		/// </summary>
		public bool Login(string theUserName, string thePassword, ClientBase.AuthenticationModes theAuthenticationModes, out string theWarningMessage, out string theErrorMessage)
		{
			try
			{
					SESS.LoginResultTypes aLoginResult = SESS.LoginResultTypes.NotAuthenticated;
					string aUserFullName = null;

					theWarningMessage = null;

					switch (theAuthenticationModes)
					{
						case ClientBase.AuthenticationModes.Beltevan:
							if (!ProvisioningClient.LoginWithBeltevanAuthentication(theUserName, thePassword, out aLoginResult, out aUserFullName, out theErrorMessage))
							{
								return false;
							}

							break;

						case ClientBase.AuthenticationModes.PIN:
							if (!ProvisioningClient.LoginWithPINAuthentication(theUserName, thePassword, out aLoginResult, out aUserFullName, out theErrorMessage))
							{
								return false;
							}

							break;

						// An emergency login also returns the days left. The warning is built from
						// that count and uses the singular word only when exactly one day remains.
						case ClientBase.AuthenticationModes.WindowsEmergency:
							int aRemainingDays = -1;

							if (!ProvisioningClient.LoginWithWindowsEmergencyAuthentication(theUserName, thePassword, out aLoginResult, out aRemainingDays, out aUserFullName, out theErrorMessage))
							{
								return false;
							}

							theWarningMessage = "La password di Windows è scaduta e deve essere cambiata. Puoi fare login con la vecchia password ancora per " + aRemainingDays.ToString() + " " + (aRemainingDays == 1 ? "giorno" : "giorni") + ".";

							break;

						// Any other mode, Windows authentication included, uses the Windows login,
						// which receives only the password and returns no user full name.
						default:
							if (!ProvisioningClient.LoginWithWindowsAuthentication(thePassword, out aLoginResult, out theErrorMessage))
							{
								return false;
							}

							break;
					}

					// Only Authenticated returns true. NotAuthenticated returns false with
					// whatever message the login call set, and unlisted results also return false.
					// A warning set above is kept even when the result is a failure.
					switch (aLoginResult)
					{
						case SESS.LoginResultTypes.Authenticated:
							return true;

						case SESS.LoginResultTypes.NotAuthenticated:
							return false;
						case SESS.LoginResultTypes.PasswordExpired:
							theErrorMessage = "Password scaduta!";
							return false;
						case SESS.LoginResultTypes.UnknownUsernameOrPassword:
							theErrorMessage = "Nome utente o password errati!";
							return false;
						case SESS.LoginResultTypes.UserLocked:
							theErrorMessage = "Utente bloccato!";
							return false;
						case SESS.LoginResultTypes.DuplicateMachineConfiguration:
							theErrorMessage = "Configurazione client duplicata!";
							return false;
					}
					return false;
				
			}
			catch (Exception e)
			{
				theErrorMessage = "Si è verificato un errore imprevisto: " + Environment.NewLine + e.Message;
				theWarningMessage = null;
				return false;
			}
		}

		public bool ConnectToFileServer(string theUserName, string thePassword, string theServer, ClientBase.AuthenticationModes theAuthenticationModes, out string theErrorMessage)
		{
			try
			{
				string aServer = theServer;
				string aUserName = theUserName;
				string aPassword = thePassword;
				ClientBase.AuthenticationModes aAuthenticationModes = theAuthenticationModes;
				ClientBase.ConnectionResultTypes aResult = ClientBase.ConnectionResultTypes.NotConnected;

				Uri aUri = new Uri((aServer.ToLower().StartsWith("http")
									? ""
									: "https://") + aServer);
				string aScheme = aUri.Scheme.ToLower();
				string aHost = aUri.Host.ToLower();
				string aPath = aUri.LocalPath == "/" ? "/default" : aUri.LocalPath.ToLower();
				int aPort = aUri.IsDefaultPort
							? ((aScheme == "http") ?
							6002 : 6003)
							: aUri.Port;

				aUri = new Uri(aScheme + "://" + aHost + ":" + aPort + aPath);

				FileClient aClient = new FileClient();

				if (!aClient.Connect(aUri, aAuthenticationModes, aUserName, aPassword, out aResult, out theErrorMessage))
				{
					return false;
				}
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = "Si è verificato un errore imprevisto: " + Environment.NewLine + e.Message;
				return false;
			}
		}

		#endregion

		#region Disconnect

		/// <summary>
		/// Closes the file client first, then the provisioning client. Each is skipped when it has
		/// no current instance, so calling this with nothing connected does nothing.
		/// </summary>
		public void Disconnect()
		{
			if (FileClient.Current != null)
			{
				FileClient.Current.Disconnect();
			}

			if (ProvisioningClient.Current != null)
			{
				ProvisioningClient.Current.Disconnect();
			}
		}

		#endregion

		#region GetSiteInfo

		/// <summary>
		/// Returns true whenever no exception is thrown: if ClientBase cannot supply the info, both
		/// strings get a placeholder and the error is cleared. Only an exception yields false, with
		/// both strings null.
		/// </summary>
		public bool GetConnectionInfo(out string theSiteInfo, out string theServerInfo, out ErrorMessage theErrorMessage)
		{
			try
			{
				bool aIsEncrypted = false;

				if (!ClientBase.GetConnectionInfo(out theSiteInfo, out theServerInfo, out aIsEncrypted, out theErrorMessage))
				{
					theSiteInfo = "[Errore]";
					theServerInfo = "[Errore]";
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theSiteInfo = null;
				theServerInfo = null;
				return false;
			}
		}

		#endregion

		#region ConnectToProfilingServer
		/// <summary>
		/// Same flow as ConnectToProvisioningServer, including certificate validation and the
		/// 6002/6003 port defaults, but connects a ProfilingClient.
		/// </summary>
		public bool ConnectToProfilingServer(string theUserName, string thePassword, string theServer, ClientBase.AuthenticationModes theAuthenticationModes, out string theErrorMessage)
		{
			try
			{
				ClientBase.ActivateCertificateValidation();

				string aServer = theServer;
				string aUserName = theUserName;
				string aPassword = thePassword;
				ClientBase.AuthenticationModes aAuthenticationModes = theAuthenticationModes;
				ClientBase.ConnectionResultTypes aResult = ClientBase.ConnectionResultTypes.NotConnected;

				Uri aUri = new Uri((aServer.ToLower().StartsWith("http") ? "" : "https://") + aServer);
				string aScheme = aUri.Scheme.ToLower();
				string aHost = aUri.Host.ToLower();
				string aPath = aUri.LocalPath == "/" ? "/default" : aUri.LocalPath.ToLower();
				int aPort = aUri.IsDefaultPort ? ((aScheme == "http") ? 6002 : 6003) : aUri.Port;
				aUri = new Uri(aScheme + "://" + aHost + ":" + aPort + aPath);

				ProfilingClient aClient = new ProfilingClient();

				if (!aClient.Connect(aUri, aAuthenticationModes, aUserName, aPassword, out aResult, out theErrorMessage))
				{
					return false;
				}

				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = "Si è verificato un errore imprevisto: " + Environment.NewLine + e.Message;
				return false;
			}
		}

		#endregion

		#region SetEndpointName

		/// <summary>
		/// Replaces the endpoint name recorded by Start without re-registering the instance as
		/// current.
		/// </summary>
		public void SetEndpointName(string theEndpointName)
		{
			ourEndpointName = theEndpointName;
		}

		#endregion

		#region ManageCustomAssemblies

		/// <summary>
		/// Template entry point: the work is done by OnManageCustomAssemblies, which does nothing
		/// and succeeds unless a subclass overrides it; an override can call ManageCustomAssembly
		/// for each type it needs.
		/// </summary>
		public bool ManageCustomAssemblies(out ErrorMessage theErrorMessage)
		{
			return OnManageCustomAssemblies(out theErrorMessage);
		}

		protected virtual bool OnManageCustomAssemblies(out ErrorMessage theErrorMessage)
		{
			theErrorMessage = null;

			return true;
		}

		/// <summary>
		/// Syncs one custom assembly type with the provisioning server. It reads the remote file
		/// name and version and finds the local copy. It keeps that copy when the name and the
		/// major, minor and build numbers match; otherwise it downloads the remote file. The result
		/// is loaded and stored with SetCustomAssembly. It needs an active session and, outside web
		/// clients, a current provisioning client. Any exception becomes an ErrorMessage.
		/// </summary>
		protected bool ManageCustomAssembly(CustomAssemblyTypes theAssemblyType, out ErrorMessage theErrorMessage)
		{
			try
			{
				string aLocalFilename = null;
				string aLocalDirectory;

				#region Local
				//se sono in locale, cerco sempre sul file system lato server 
				if (ERPIsWebClient)
					aLocalDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); //server
				else 
				aLocalDirectory = Path.Combine(ClientBase.GetHostHeaderFolder(ProvisioningClient.Current), "Custom" + theAssemblyType.ToString() + "Assembly");

				// Created on first use, so the directory listing below cannot fail because the
				// folder is missing.
				if (!Directory.Exists(aLocalDirectory))
				{
					Directory.CreateDirectory(aLocalDirectory);
				}
				#endregion
				#region Remote
				string aErrorMessage = null;
				string aRemoteFileName = null;
				int aMajorVersion = 0;
				int aMinorVersion = 0;
				int aBuildVersion = 0;

				// A null remote file name means the server has no assembly of this type; further
				// down, that case removes the local copies.
				if (!ProvisioningClient.GetCustomAssemblyInfo(SESS.ActiveSession.ID_RGD, theAssemblyType, out aRemoteFileName, out aMajorVersion, out aMinorVersion, out aBuildVersion, out aErrorMessage))
				{
					theErrorMessage = new ErrorMessage(aErrorMessage);
					return false;
				}

				// Accepts only a bare file name. Empty text, "." or "..", and anything with a
				// directory part, where Path.GetFileName differs from the input, are rejected
				// before the name is combined with a local path.
				if (aRemoteFileName != null
				 && (aRemoteFileName.Length == 0
				  || aRemoteFileName == "."
				  || aRemoteFileName == ".."
				  || Path.GetFileName(aRemoteFileName) != aRemoteFileName))
				{
					theErrorMessage = new ErrorMessage("Nome file dell'assembly non valido: " + aRemoteFileName);
					return false;
				}
				#endregion

				string[] aLocalDirectories = null;

				#region Locale - Local File Name
				// Web clients keep a single file named like the remote one directly in the local
				// folder; it counts as installed only if that file exists.
				if (ERPIsWebClient)
				{
					if (aRemoteFileName != null && File.Exists(Path.Combine(aLocalDirectory, aRemoteFileName)))
					{
						aLocalFilename = Path.Combine(aLocalDirectory, aRemoteFileName);
					}
				}
				else
				{ 
					// Other clients keep one numbered subfolder per downloaded version. The last
					// entry returned by GetDirectories is taken as current, and its file is used
					// only when that folder holds exactly one file.
					aLocalDirectories = Directory.GetDirectories(aLocalDirectory);
					if (aLocalDirectories.Length != 0)
					{
						string[] aLocalFilenames = Directory.GetFiles(aLocalDirectories[aLocalDirectories.Length - 1]);
						if (aLocalFilenames.Length == 1)
						{
							aLocalFilename = aLocalFilenames[0];
						}
					}
				}
				#endregion
				#region Confronto tra locale e remoto

				bool aDeletedAssembly = false;

				if (aRemoteFileName != null)
				{
					if (aLocalFilename != null) //c'è installato in locale, confronto la versione con quella remota
					{
						// The name check ignores case, and the revision part of the version is not
						// compared.
						FileVersionInfo aLocalFileInfo = FileVersionInfo.GetVersionInfo(aLocalFilename);
						if (aRemoteFileName.ToLower() == Path.GetFileName(aLocalFilename).ToLower()
						 && aLocalFileInfo.FileMajorPart == aMajorVersion
						 && aLocalFileInfo.FileMinorPart == aMinorVersion
						 && aLocalFileInfo.FileBuildPart == aBuildVersion)
						{
							if (aDeletedAssembly)
							{
								string aFilename = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Path.GetFileName(aLocalFilename));

								if (File.Exists(aFilename))
								{
									SetCustomAssembly(theAssemblyType, Assembly.LoadFile(aFilename));
								}
							}
							else
							{
								// Versions match, so the local copy is loaded as it is, with no
								// download.
								SetCustomAssembly(theAssemblyType, Assembly.LoadFile(aLocalFilename));
							}

							// Keeps only the current folder: the loop stops one short of the end,
							// so every older version folder is removed. A folder that cannot be
							// deleted is left in place without failing the call.
							if (!ERPIsWebClient)
							{
								//cancello eventuali altre versioni
								for (int i = 0; i < aLocalDirectories.Length - 1; i++)
								{
									try
									{
										Directory.Delete(aLocalDirectories[i], true);
									}
									catch { }
								}
							}
						}
						else
						{
							if (aDeletedAssembly)
							{
								string aFilename = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Path.GetFileName(aLocalFilename));

								if (File.Exists(aFilename))
								{
									SetCustomAssembly(theAssemblyType, Assembly.LoadFile(aFilename));
								}
							}
							else
							{
								string aNewFilename = null;
								// The web copy is replaced in place: the old file is deleted, and
								// the download writes a file with the same name.
								if (ERPIsWebClient)
								{
									aNewFilename = Path.Combine(aLocalDirectory, aRemoteFileName);
									if (File.Exists(aNewFilename)) //lo cancello
										File.Delete(aNewFilename);
								}
								else
								{ 
									// The current folder name is parsed as a number, and the next
									// one is formatted with nine digits, so folder 000000004 gives
									// 000000005. A folder name that is not a number throws and
									// ends the call with an error.
									int aDirectoryNumber = Convert.ToInt32(Path.GetFileName(Path.GetDirectoryName(aLocalFilename)));
									aNewFilename = Path.Combine(aLocalDirectory, (aDirectoryNumber + 1).ToString("000000000"));
									aNewFilename = Path.Combine(aNewFilename, aRemoteFileName);
								}

								// On download failure the method returns with the download error,
								// and the existing folders are left untouched.
								if (!DownloadRemoteAssembly(theAssemblyType, aNewFilename, out theErrorMessage))
								{
									return false;
								}

								SetCustomAssembly(theAssemblyType, Assembly.LoadFile(aNewFilename));
							}

							// The list was taken before the download, so it does not contain the
							// new folder. Every listed folder, the superseded current one
							// included, is removed, and failures are ignored.
							if (!ERPIsWebClient)
							{
								//cancello eventuali altre versioni
								for (int i = 0; i < aLocalDirectories.Length; i++)
								{
									try
									{
										Directory.Delete(aLocalDirectories[i], true);
									}
									catch { }
								}
							}
						}
					}
					else //non c'è installato in locale, lo scarico
					{
						string aNewFilename = null;

						// Nothing is installed locally. The web path is the remote name in the
						// local folder; other clients get the number after the last listed folder,
						// or 000000001 when there are none.
						if (ERPIsWebClient)
						{ 
							aNewFilename = Path.Combine(aLocalDirectory, aRemoteFileName);
						}
						else
						{ 
						int aDirectoryNumber = aLocalDirectories.Length != 0 ? Convert.ToInt32(Path.GetFileName(aLocalDirectories[aLocalDirectories.Length - 1])) : 0;
						aNewFilename = Path.Combine(aLocalDirectory, (aDirectoryNumber + 1).ToString("000000000"));
						aNewFilename = Path.Combine(aNewFilename, aRemoteFileName);
					}
						if (!DownloadRemoteAssembly(theAssemblyType, aNewFilename, out theErrorMessage))
						{
							return false;
						}

						// The loaded assembly becomes the stored one for this type, which also
						// makes it available to the AssemblyResolve handler by name.
						SetCustomAssembly(theAssemblyType, Assembly.LoadFile(aNewFilename));
					}
				}
				else //non ho un assembly remoto
				{
					// No remote assembly exists. Non-web clients drop every local version folder,
					// and the stored assembly for this type is not cleared.
					if (!ERPIsWebClient)
					{
				//cancello eventuali file in locale
				for (int i = 0; i < aLocalDirectories.Length; i++)
				{
					try
					{
						Directory.Delete(aLocalDirectories[i], true);
					}
					catch { }
				}
			}
				}

				#endregion

				theErrorMessage = null;
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Fetches the assembly bytes for the session's ID_RGD and writes them to the given path,
		/// creating the parent folder first. FileMode.Create overwrites an existing file, and
		/// FileShare.None blocks other access while writing.
		/// </summary>
		private bool DownloadRemoteAssembly(CustomAssemblyTypes theAssemblyType, string theFilename, out ErrorMessage theErrorMessage)
		{
			try
			{
				byte[] aData = null;
				string aErrorMessage = null;

				if (!ProvisioningClient.GetCustomAssemblyData(SESS.ActiveSession.ID_RGD, theAssemblyType, out aData, out aErrorMessage))
				{
					theErrorMessage = new ErrorMessage(aErrorMessage);
					return false;
				}

				Directory.CreateDirectory(Path.GetDirectoryName(theFilename));

				using (FileStream aStream = new FileStream(theFilename, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					using (BinaryWriter aWriter = new BinaryWriter(aStream))
					{
						aWriter.Write(aData);
					}
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				return false;
			}
		}

		/// <summary>
		/// Compares the requested simple name, ignoring version, culture and key, with each stored
		/// custom assembly in a fixed order and returns the first match. Without a match it returns
		/// null, leaving resolution to other handlers or to failure. Only requests that carry a
		/// requesting assembly are checked this way.
		/// </summary>
		private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			if (args.RequestingAssembly != null)
			{
				string aRequestingAssemblyName = new AssemblyName(args.Name).Name;

				if (this.CustomCoreAssembly != null)
				{
					if (aRequestingAssemblyName == this.CustomCoreAssembly.GetName().Name)
					{
						return this.CustomCoreAssembly;
					}
				}

				if (this.CustomWindowsAssembly != null)
				{
					if (aRequestingAssemblyName == this.CustomWindowsAssembly.GetName().Name)
					{
						return this.CustomWindowsAssembly;
					}
				}

				if (this.CustomWebAssembly != null)
				{
					if (aRequestingAssemblyName == this.CustomWebAssembly.GetName().Name)
					{
						return this.CustomWebAssembly;
					}
				}

				if (this.CustomCRMAssembly != null)
				{
					if (aRequestingAssemblyName == this.CustomCRMAssembly.GetName().Name)
					{
						return this.CustomCRMAssembly;
					}
				}

				if (this.CustomCMSAssembly != null)
				{
					if (aRequestingAssemblyName == this.CustomCMSAssembly.GetName().Name)
					{
						return this.CustomCMSAssembly;
					}
				}

				if (this.CustomAPIAssembly != null)
				{
					if (aRequestingAssemblyName == this.CustomAPIAssembly.GetName().Name)
					{
						return this.CustomAPIAssembly;
					}
				}

				if (this.CustomServerAssembly != null)
				{
					if (aRequestingAssemblyName == this.CustomServerAssembly.GetName().Name)
					{
						return this.CustomServerAssembly;
					}
				}

				return null;
			}

			return args.RequestingAssembly;
		}

		#endregion

		#region ManageMenus

		/// <summary>
		/// Reads the menu from the static current instance, not from this one. It is null until
		/// ManageMenu runs on that instance, and it throws if Start was never called.
		/// </summary>
		public string Menu
		{
			get
			{
				return Current.ourMenu;
			}
		}

		/// <summary>
		/// Same template pattern as ManageCustomAssemblies: OnManageMenus succeeds without doing
		/// anything unless it is overridden, and an override can call ManageMenu.
		/// </summary>
		public bool ManageMenus(out ErrorMessage theErrorMessage)
		{
			return OnManageMenus(out theErrorMessage);
		}

		protected virtual bool OnManageMenus(out ErrorMessage theErrorMessage)
		{
			theErrorMessage = null;

			return true;
		}

		/// <summary>
		/// Loads the menu XML for the given type and keeps its text for Menu. Without a
		/// provisioning client it comes from the platform source; otherwise it comes from the
		/// server for the session's ID_RGD.
		/// </summary>
		protected bool ManageMenu(MenuTypes theMenuType, out ErrorMessage theErrorMessage)
		{
			XmlDocument aMenu = null;
			string aErrorMessage = null;

			// Not provisioned (the local site start): the menu that ships with the platform.
			if (ProvisioningClient.Current == null)
			{
				if (!MenuSource.GetMenu(theMenuType, out aMenu, out theErrorMessage))
				{
					return false;
				}
			}
			else if (!ProvisioningClient.GetMenu(SESS.ActiveSession.ID_RGD, theMenuType, out aMenu, out aErrorMessage))
			{
				theErrorMessage = new ErrorMessage(aErrorMessage);
				return false;
			}

			// Only a successful load reaches this point, so a failure leaves the previous menu
			// text unchanged.
			ourMenu = aMenu.OuterXml;
			theErrorMessage = null;
			return true;
		}

		#endregion
	}
}
