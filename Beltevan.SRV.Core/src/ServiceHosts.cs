using System;
using System.Collections.Generic;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

using Beltevan.SDK.Core.Platform;

using Taldaro.Licence.Core;
using Taldaro.Logger.Core;

namespace Beltevan.SRV.Core
{
	/// <summary>
	/// Opens one WCF ServiceHost per server type and host header, with plain and secure endpoints
	/// taken from configuration, and keeps them so Stop can close them all.
	/// </summary>
	public class ServiceHosts
	{
		//*Definition of a service host
		public class ServerDefinition
		{
			public Type ServerType { get; set; }
			public Type ServerContract { get; set; }
		}
		
		/// <summary>
		/// Replies to a FaultException a server throws with its own text, as .NET's dispatcher does (Mono's gives
		/// the text of a declared fault contract only, else "internal error"); other failures keep the default.
		/// </summary>
		public class FaultTextBehavior : IServiceBehavior, IErrorHandler
		{
			public void AddBindingParameters( ServiceDescription theDescription, ServiceHostBase theHost, System.Collections.ObjectModel.Collection< ServiceEndpoint > theEndpoints, BindingParameterCollection theParameters )
			{
			}

			public void ApplyDispatchBehavior( ServiceDescription theDescription, ServiceHostBase theHost )
			{
				foreach ( ChannelDispatcher aDispatcher in theHost.ChannelDispatchers )
				{
					aDispatcher.ErrorHandlers.Add( this );
				}
			}

			public void Validate( ServiceDescription theDescription, ServiceHostBase theHost )
			{
			}

			public bool HandleError( Exception theError )
			{
				return false;
			}

			public void ProvideFault( Exception theError, MessageVersion theVersion, ref Message theFault )
			{
				if ( theError is FaultException )
				{
					theFault = Message.CreateMessage( theVersion, MessageFault.CreateFault( new FaultCode( "Receiver" ), theError.Message ), null );
				}
			}
		}

		//*List of all current service hosts
		public static List< ServiceHost > ourServiceHosts = new List< ServiceHost >();

		//*Does service have an active listener ?
		public static bool ourRunning = false;
		
		//*AppServer has a listener
		public static bool Running { get { return ourRunning; } }

		//*Starts a listener
		public static bool Start( ServerDefinition[] theServers, out ErrorMessage theErrorMessage )
		{
			try
			{
				ServiceHostConfigurationSection aServiceConfigSection = (ServiceHostConfigurationSection)ConfigurationManager.GetSection("ServiceHostConfigurationSection");
				
				string anHttpUriString = aServiceConfigSection.HttpConfiguration.Uri;
				string anHttpsUriString = aServiceConfigSection.HttpsConfiguration.Uri;
				string anHttpsCertificateThumbprint = aServiceConfigSection.HttpsConfiguration.CertificateThumbprint;
				
				// An empty URI turns a channel off; HTTPS needs a certificate thumbprint, so the
				// check fails before any listener is opened.
				if ( anHttpsUriString != "" )
				{
					if ( anHttpsCertificateThumbprint == "" ) throw new Exception( "Certificate for https channel has not been specified" );
				}
				
				//*Start services
				foreach ( ServerDefinition aServer in theServers)
				{
					foreach ( string aHostName in Endpoints.GetHostHeaders() )
					{
						//create endpoint contract implementator
						ServiceHost aServiceHost = new ServiceHost(aServer.ServerType);
						
						//*Basic Http - no credentials
						if ( anHttpUriString != "" )
						{
							string anHttpUri = new Uri( new Uri(anHttpUriString), aHostName + "/" +  aServer.ServerType.Name.ToLower() ).ToString();

							//*Beltevan default binding (web services client / pec service client)
							BasicHttpBinding anBeltevanBasicHttpBinding = new BasicHttpBinding( BasicHttpSecurityMode.None );
							// Every binding uses the message encoding of the MessageEncoding setting
							// (ClientBase.MessageEncoding, the clients' own: MTOM unless it says Text)
							// and 1 GiB (1073741824-byte) limits on messages, arrays and strings so
							// large documents fit; a change should be made to all of them together.
							anBeltevanBasicHttpBinding.MessageEncoding = ClientBase.MessageEncoding;
							anBeltevanBasicHttpBinding.MaxReceivedMessageSize = 1073741824;
							anBeltevanBasicHttpBinding.ReaderQuotas.MaxArrayLength = 1073741824;
							anBeltevanBasicHttpBinding.ReaderQuotas.MaxStringContentLength = 1073741824;
							anBeltevanBasicHttpBinding.MaxBufferSize = 1073741824;
							anBeltevanBasicHttpBinding.MaxBufferPoolSize = 1073741824;

							// Each binding gets its own path suffix because endpoints on one host
							// need distinct addresses.
							aServiceHost.AddServiceEndpoint(aServer.ServerContract, anBeltevanBasicHttpBinding, anHttpUri + "/beltevan");

							//*Windows SSO binding (windows SSO client)
							BasicHttpBinding aWindowsSSOBinding = new BasicHttpBinding( BasicHttpSecurityMode.TransportCredentialOnly );
							aWindowsSSOBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
							aWindowsSSOBinding.MessageEncoding = ClientBase.MessageEncoding;
							aWindowsSSOBinding.MaxReceivedMessageSize = 1073741824;
							aWindowsSSOBinding.ReaderQuotas.MaxArrayLength = 1073741824;
							aWindowsSSOBinding.ReaderQuotas.MaxStringContentLength = 1073741824;
							aWindowsSSOBinding.MaxBufferPoolSize = 1073741824;
							aWindowsSSOBinding.MaxBufferSize = 1073741824;

							aServiceHost.AddServiceEndpoint(aServer.ServerContract, aWindowsSSOBinding, anHttpUri + "/windows_sso");
						}


						//*Secure Http Using Thumbprint
						if ( anHttpsUriString != "" )
						{
							string anHttpsUri = new Uri( new Uri(anHttpsUriString), aHostName + "/" +  aServer.ServerType.Name.ToLower() ).ToString();

							//*Beltevan secure binding (web services client / pec service client)
							WSHttpBinding anBeltevanWSHttpBinding = new WSHttpBinding( SecurityMode.Transport );
							// Only the transport is secured here; the client sends no credentials.
							anBeltevanWSHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
							anBeltevanWSHttpBinding.MessageEncoding = ClientBase.MessageEncoding;
							anBeltevanWSHttpBinding.MaxReceivedMessageSize = 1073741824;
							anBeltevanWSHttpBinding.ReaderQuotas.MaxArrayLength = 1073741824;
							anBeltevanWSHttpBinding.ReaderQuotas.MaxStringContentLength = 1073741824;
							anBeltevanWSHttpBinding.MaxBufferPoolSize = 1073741824;
							
							aServiceHost.AddServiceEndpoint(aServer.ServerContract, anBeltevanWSHttpBinding, anHttpsUri + "/ssl_beltevan" );

							//*Windows secure SSO binding (windows SSO client)
							WSHttpBinding aWindowsSSOSecuredBinding = new WSHttpBinding( SecurityMode.Transport );
							aWindowsSSOSecuredBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
							aWindowsSSOSecuredBinding.MessageEncoding = ClientBase.MessageEncoding;
							aWindowsSSOSecuredBinding.MaxReceivedMessageSize = 1073741824;
							aWindowsSSOSecuredBinding.ReaderQuotas.MaxArrayLength = 1073741824;
							aWindowsSSOSecuredBinding.ReaderQuotas.MaxStringContentLength = 1073741824;
							aWindowsSSOSecuredBinding.MaxBufferPoolSize = 1073741824;
							
							aServiceHost.AddServiceEndpoint(aServer.ServerContract, aWindowsSSOSecuredBinding, anHttpsUri + "/ssl_windows_sso" );
							
							//*Windows messagecedential binding (basic https client)
							WSHttpBinding aWindowsSecuredBinding = new WSHttpBinding( SecurityMode.TransportWithMessageCredential );
							
							// TransportWithMessageCredential carries a user name and password
							// inside the message over HTTPS.
							aWindowsSecuredBinding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;
							aWindowsSecuredBinding.MessageEncoding = ClientBase.MessageEncoding;
							aWindowsSecuredBinding.MaxReceivedMessageSize = 1073741824;
							aWindowsSecuredBinding.ReaderQuotas.MaxArrayLength = 1073741824;
							aWindowsSecuredBinding.ReaderQuotas.MaxStringContentLength = 1073741824;
							aWindowsSecuredBinding.MaxBufferPoolSize = 1073741824;

							// SetCertificate throws if no LocalMachine\My certificate matches the
							// thumbprint, and Start then closes what it had opened.
							aServiceHost.AddServiceEndpoint(aServer.ServerContract, aWindowsSecuredBinding, anHttpsUri + "/ssl_windows" );
							
							//check certificate thumbprint
							aServiceHost.Credentials.ServiceCertificate.SetCertificate( StoreLocation.LocalMachine, StoreName.My, X509FindType.FindByThumbprint, anHttpsCertificateThumbprint );
						}

						//Metadata (wsdl)
						ServiceMetadataBehavior aServiceMetadataBehavior = new ServiceMetadataBehavior();
						// Metadata publishing is off on both schemes, so WSDL is not served.
						aServiceMetadataBehavior.HttpGetEnabled = false;
						aServiceMetadataBehavior.HttpsGetEnabled = false;
						
						aServiceHost.Description.Behaviors.Add(aServiceMetadataBehavior);

						//Faults thrown by a server reach the client with their text
						aServiceHost.Description.Behaviors.Add(new FaultTextBehavior());
						
						//Error detail
						aServiceHost.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = false;
						// Find assumes a ServiceDebugBehavior is already present on the
						// description; a null result would throw here.
						aServiceHost.Description.Behaviors.Find<ServiceDebugBehavior>().HttpHelpPageEnabled = false; //*avoid limitations for mun authorities (do not permit wsdl retrieval)
						aServiceHost.Description.Behaviors.Find<ServiceDebugBehavior>().HttpsHelpPageEnabled = false; //*avoid limitations for mun authorities (do not permit wsdl retrieval)
						
						//*Open listener
						aServiceHost.Open();

						//*Watch the service host
						ourServiceHosts.Add( aServiceHost );
					}
				}

				// Set only once every host for every server has opened.
				ourRunning = true;

				theErrorMessage = null; 
				
				return true;
			}
			catch( Exception aException )
			{
				// On any failure every already opened host is closed, so a partial start leaves no
				// listeners.
				theErrorMessage = new ErrorMessage( aException );
				
				Stop();
				
				return false;
			}
		}
		
		//*Close all service hosts (listeners)
		public static void Stop()
		{
			// Close errors are swallowed so one faulted host does not keep the others open.
			foreach (ServiceHost anItem in ourServiceHosts) 
			{ 
				try 
				{ 
					anItem.Close(); 
				} 
				catch 
				{ 
				} 
			}
			
			// Clearing lets a later Start begin from an empty list.
			ourServiceHosts.Clear();
			
			ourRunning = false;
		}
	}
}
