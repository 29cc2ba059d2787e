/*
 * Runs a TCP listener on a background thread and keeps a pool of associations, one per socket, for
 * connections accepted from remote hosts and connections opened on request. It is driven by an up
 * connector. The constructor subscribes to its events so the up connector can ask for an outbound
 * connection, a stream, the local address or a close, and each accepted connection is reported
 * back to it on its own thread. Start must come before Stop. StopTCPIPTraffic only sets the stop
 * flag, which makes the accept loop exit and new outbound connections fail.
 */
using D360V4.Core;
using Taldaro.Logger.Core;
using System;
using System.Threading;

using System.Net;
using System.Net.Sockets;

namespace D360V4.Service.TCPIP
{
	internal class TCPIPService
	{
		/// <summary>
		/// Starts true, so CreateClient refuses connections until Start clears it. ListenForClients
		/// checks it before and after each accept.
		/// </summary>
		private bool ourStopServer = true;
		private			TcpListener					ourTcpServer;
		private			Thread						ourTcpServerThread;


		private	PresentationAddress				ourLocalAddress;
				internal PresentationAddress	LocalAddress	{get{return(ourLocalAddress);}}


		private bool ourIsStarted;
		internal	bool				IsStarted	{get{return(ourIsStarted);}}
		/// <summary>
		/// Serializes Start and Stop, so each one's check of ourIsStarted and the changes that
		/// follow it happen together.
		/// </summary>
		private Object ourStartedLock = new Object();

		private AssociationPool ourAssociationPool; 

		private ITCPIPUpConnector ourTCPIPUpConnector;


		/// <summary>
		/// Exceptions during setup are logged and swallowed, so a failed construction still yields
		/// an object that may lack some of its event subscriptions.
		/// </summary>
		internal TCPIPService(ITCPIPUpConnector theTCPIPUpConnector,PresentationAddress theLocalAddress)
			{try{

			Logger.LogEvent(LogLevels.INFORMATION,"{75E8F0CD-C9A4-4826-94D4-1DE60B69E97E}",
				LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_TCPIP,"Initializing TCPIPService",
				new string[]{"theLocalAddress="+theLocalAddress.IPAddress+":"+theLocalAddress.Port});


			ourLocalAddress = theLocalAddress;

			ourTCPIPUpConnector = theTCPIPUpConnector;

			ourAssociationPool = new AssociationPool(D360V4.Core.LogModules.SERVICE_TCPIP_APPPOOL);

			// From here on the up connector can call into this service. The pool and the local
			// address are set before this point so those handlers have what they need.
			ourTCPIPUpConnector.MustCloseTCPIPAssociation += new MustCloseTCPIPAssociationEventHandler(ourTCPIPUpConnector_MustCloseTCPIPAssociation);

			ourTCPIPUpConnector.MustCreateTCPIPAssociation += new MustCreateTCPIPAssociationEventHandler(ourTCPIPUpConnector_MustCreateTCPIPAssociation);

			ourTCPIPUpConnector.NeedStream += new NeedStreamEventHandler(ourTCPIPUpConnector_NeedStream);

			ourTCPIPUpConnector.NeedLocalAddress +=new NeedLocalAddressEventHandler(ourTCPIPUpConnector_NeedLocalAddress);


				}catch(Exception x){
					Logger.LogEvent(LogLevels.FATAL,"{195B26DF-524D-4f32-9B23-1D12110C3E68}",
						LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_TCPIP,x.Message);
				}}




		internal bool Start(out string theErrorMessage)
			{try{
			Logger.LogEvent(LogLevels.INFORMATION,"{1D9143DB-CB6D-437b-B84B-E2BEE8E37256}",
				LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_TCPIP,"Starting TCPIPService");

			// A second Start returns false with a message instead of creating another listener on
			// the same address.
			lock(ourStartedLock)
			{if(ourIsStarted)
			 {   theErrorMessage = "TCP/IP service has been already started.";
			     return(false);
			 }

			// IPAddress.Parse throws on a malformed address string. The catch below turns that
			// into a false return carrying the exception's message.
			ourTcpServer = new TcpListener(
							IPAddress.Parse(ourLocalAddress.IPAddress),ourLocalAddress.Port);
			ourTcpServer.Start();

			// Cleared before the thread starts; otherwise the accept loop would see true and
			// return at once.
			ourStopServer = false;
			ourTcpServerThread = new Thread(new ThreadStart(ListenForClients));
			ourTcpServerThread.Start();

			ourIsStarted = true;
			theErrorMessage = "";

			Logger.LogEvent(LogLevels.WARNING, "{3690505A-A63E-4fb6-997E-42DE2DB47333}",
				LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_TCPIP, "TCPIPService has been started");
			return(true);
			}

				}catch(Exception x){
					Logger.LogEvent(LogLevels.FATAL,"{ADB257E3-2368-48f1-89F4-97BF2F8636D1}",
						LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_TCPIP,x.Message);
					theErrorMessage = x.Message;
					return(false);
				}}




		/// <summary>
		/// Only sets the flag. The listening thread stays blocked in AcceptTcpClient until the next
		/// connection arrives, which it then closes before returning, and CreateClient starts
		/// refusing. Stop is still needed to release the listener and the pool.
		/// </summary>
		internal void StopTCPIPTraffic()
			{try{
			Logger.LogEvent(LogLevels.INFORMATION,"{B8645392-5DF9-4f66-9501-020D23610256}",
				LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_TCPIP,"Stopping TCPIP traffic");

			ourStopServer = true;

				}catch(Exception x){
					Logger.LogEvent(LogLevels.FATAL,"{BEA3F04A-26D6-4620-A91A-972FDE9BFBBA}",
						LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_TCPIP,x.Message);
				}}




		internal void Stop()
			{try{
			Logger.LogEvent(LogLevels.INFORMATION,	"{4E612538-8ECF-4a75-AB84-C41DDB6DB5FB}",
				LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_TCPIP, "Stopping TCPIPService");

			// Calling Stop before Start throws here, but the outer catch only logs it, so the
			// caller sees no exception.
			lock(ourStartedLock)
			{if(!ourIsStarted)
		   {   throw new InvalidOperationException("TCP/IP Service has not been started.");
		   }

			// Associations are removed first, then the listener is stopped. The listening thread
			// is then aborted and joined, so it has ended before the listener reference is
			// cleared.
			ourAssociationPool.RemoveAll();
			ourTcpServer.Stop();
			ourTcpServerThread.Abort();
			ourTcpServerThread.Join();
			ourTcpServer = null;

			ourIsStarted = false;
			}


			Logger.LogEvent(LogLevels.WARNING, "{13379897-31A0-4511-8D14-3CB085031A6D}",
				LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_TCPIP,"TCPIPService has been stopped");

				}catch(Exception x){
					Logger.LogEvent(LogLevels.FATAL,"{038888CE-7438-477e-9C64-C5CF0446C372}",
						LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_TCPIP,x.Message);
				}}




		/// <summary>
		/// Outbound path: connects to the remote address and, on success, pools a Requestor
		/// association under the id chosen by the up connector. On failure it returns false with
		/// CreateClient's message.
		/// </summary>
		private bool ourTCPIPUpConnector_MustCreateTCPIPAssociation(PresentationAddress theRemoteAddress, 
													int theAssociationId, out string theErrorMessage)
			{try{
			Logger.LogEvent(LogLevels.INFORMATION,	"{CD0547AE-C238-4b93-9E72-69C186FE235A}",
				LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_TCPIP,"Creating TCPIPAssociation",
				new string[]{"theRemoteAddress="+theRemoteAddress.IPAddress+":"+theRemoteAddress.Port,
								"theAssociationId="+theAssociationId});

			TcpClient tempTcpClient = null;
			if(CreateClient(theRemoteAddress, out tempTcpClient , out theErrorMessage))
			{   //A new TCPIPAssociation is created
				TCPIPAssociation tempTCPIPAssociation = 
										new TCPIPAssociation(AssociationRoles.Requestor, tempTcpClient);
				ourAssociationPool.Add(tempTCPIPAssociation,theAssociationId);

				return(true);
			}
			else
			{   return(false);
			}

				}catch(Exception x){
					Logger.LogEvent(LogLevels.FATAL,"{E9CBB75F-E6FF-43a9-8217-A02D913D6897}",
						LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_TCPIP,x.Message);
					theErrorMessage = x.Message;
					return(false);
				}}




		/// <summary>
		/// Looks up the association by id and removes it from the pool. Any exception here is only
		/// logged and is not reported to the up connector.
		/// </summary>
		private void ourTCPIPUpConnector_MustCloseTCPIPAssociation(int theAssociationId)
			{try{
			Logger.LogEvent(LogLevels.INFORMATION, "{69A5F24E-A724-416e-898E-77BC8B35AFC7}",
				LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_TCPIP,"Closing TCPIPAssociation",
				new string[]{"theAssociationId="+theAssociationId});

			TCPIPAssociation tempTCPIPAssociation = 
							       (TCPIPAssociation)ourAssociationPool.GetAssociation(theAssociationId);
			ourAssociationPool.Remove(tempTCPIPAssociation);

				}catch(Exception x){
					Logger.LogEvent(LogLevels.FATAL,"{45E28CA5-C345-48c7-B423-4A9457EA5E43}",
						LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_TCPIP,x.Message);
				}}




		/// <summary>
		/// Unlike the create and close handlers, this one rethrows lookup failures to the up
		/// connector after logging them, and theStream is then left unassigned.
		/// </summary>
		private void ourTCPIPUpConnector_NeedStream(int theAssociationId, out TCPIPNetworkStream theStream)
			{try{
			Logger.LogEvent(LogLevels.INFORMATION,"{995E91E8-E160-4c6e-942D-7283A382A453}",
				LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_TCPIP,"Retrieving stream",
				new string[]{"theAssociationId="+theAssociationId});

			TCPIPAssociation tempTCPIPAssociation = 
								(TCPIPAssociation)ourAssociationPool.GetAssociation(theAssociationId);

			theStream = tempTCPIPAssociation.Stream;

				}catch(Exception x){
					Logger.LogEvent(LogLevels.FATAL,"{F0553108-9277-4600-8C15-1E23A265A0A4}",
						LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_TCPIP,x.Message);
					throw x;
				}}





		private void ourTCPIPUpConnector_NeedLocalAddress(out PresentationAddress theAddress)
			{try{
			Logger.LogEvent(LogLevels.INFORMATION,"{2A99A0B3-4ECF-43dd-88FC-8235435EE02A}",
				LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_TCPIP,"Retrieving local address");

			theAddress = ourLocalAddress;

				}catch(Exception x){
					Logger.LogEvent(LogLevels.FATAL,"{FB146588-F793-449f-B33B-3E9FD3E2ADFA}",
						LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_TCPIP,x.Message);
					throw x;
				}}




		/// <summary>
		/// Runs on its own thread for each accepted connection. The id arrives boxed as Object
		/// because ParameterizedThreadStart requires that, and it is unboxed to int for the pool
		/// and the up connector.
		/// </summary>
		private void ourTCPIPUpConnector_CreateULInboundAssociation(Object theAssociationId)
			{try{
			Logger.LogEvent(LogLevels.INFORMATION,"{C1B8DC70-4516-49d6-AC21-BE6DD3C3F542}",
				LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_TCPIP,
				"Creating Inbound ULAssociation to up connector",
				new string[]{"theAssociationId="+theAssociationId});

				TCPIPAssociation tempTCPIPAssociation = 
								(TCPIPAssociation)ourAssociationPool.GetAssociation((int)theAssociationId);
				ourTCPIPUpConnector.CreateULInboundAssociation((int)theAssociationId,
															tempTCPIPAssociation.RemoteAddress);

				}catch(Exception x){
					Logger.LogEvent(LogLevels.FATAL,"{9F5F89E2-5B3D-48c4-97E2-52DF7EE605CF}",
						LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_TCPIP,x.Message);
				}}




		/// <summary>
		/// Runs on the thread made by Start until the stop flag is set. Stop's Abort arrives here
		/// as a ThreadAbortException, which is logged as a normal termination.
		/// </summary>
		private void ListenForClients()
			{try{
			Logger.LogEvent(LogLevels.INFORMATION,	"{C3F94F65-081D-4c6c-AC02-5985FA5E665D}",
				LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_TCPIP,"Listening for clients");

			while(!ourStopServer)
			{
				// Socket errors are caught on each pass so the loop keeps accepting. Only error
				// code 10004 sets the stop flag and ends the loop; any other socket error goes
				// round again.
				try{
				  TcpClient newTcpClient = ourTcpServer.AcceptTcpClient();

				  // If a stop was requested while the thread was blocked, the just-accepted client
				  // is closed and the thread returns without pooling it.
				  if(newTcpClient!=null)
				  {if(ourStopServer)
				   {   newTcpClient.Close();
				       return;
				   }

				   IPEndPoint remoteEndpoint = (IPEndPoint)newTcpClient.Client.RemoteEndPoint;
				   Logger.LogEvent(LogLevels.DEBUG,"{9D42A44D-66FE-486a-AE7F-3ABFFB89E0F7}",
					 LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_TCPIP,"New connection from remote host",
					 new string[]{"IpAddress="+remoteEndpoint.Address,
					 "Port="+remoteEndpoint.Port});

				   //A new TCPIPAssociation is created
				   TCPIPAssociation tempTCPIPAssociation = 
								new TCPIPAssociation(AssociationRoles.Acceptor, newTcpClient);
				   // Added without an id, unlike the outbound path where the up connector supplies
				   // one. The id handed to the new thread is read back from the association
				   // afterwards.
				   ourAssociationPool.Add(tempTCPIPAssociation);

				   // The up connector is told on a separate thread, so its handling does not hold
				   // up the next accept.
				   Thread tempThread =
					   new Thread(new ParameterizedThreadStart(
					   ourTCPIPUpConnector_CreateULInboundAssociation));

				   tempThread.Start(tempTCPIPAssociation.AssociationId);

				  }
				}
				catch(SocketException x)
				{  if(x.ErrorCode==10004)
				   {   ourStopServer = true;
				   }
				}
			}

				}catch(ThreadAbortException)
				{   Logger.LogEvent(LogLevels.INFORMATION, "{BC5CE683-EB2E-401e-A8D6-E92B23D8140D}",
						LogCodes.THREAD_TERMINATED, LogModules.SERVICE_TCPIP, "Listening thread has been terminated");
				}catch(Exception x){
					Logger.LogEvent(LogLevels.FATAL,"{5B237684-7ECA-4c12-9C43-2C7D596EF754}",
						LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_TCPIP,x.Message);
				}}



		private bool CreateClient(PresentationAddress theRemoteAddress,out TcpClient theTcpClient,
													out string theErrorMessage)
			{try{

			// Refuses outbound connections while the stop flag is set, which is also the state
			// before the first Start.
			if(ourStopServer)
			{   theErrorMessage = "TCPIPService stop in progress";
				theTcpClient = null;

				return(false);
			}


			Logger.LogEvent(LogLevels.INFORMATION,	"{CF131721-27D8-44b6-A180-68C3AA350205}",
				LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_TCPIP,"Creating TCPIPClient",
					new string[]{"theRemoteAddress="+theRemoteAddress.IPAddress+":"+theRemoteAddress.Port});


			// Connect blocks until the connection is made or it throws. A throw is caught below
			// and returned as false with a null client.
			theTcpClient = new TcpClient(AddressFamily.InterNetwork);

			theTcpClient.Connect(IPAddress.Parse(theRemoteAddress.IPAddress),theRemoteAddress.Port);
			Logger.LogEvent(LogLevels.DEBUG, "{3CCEDEF8-6EBD-4394-8937-B6E064B23682}",
				LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_TCPIP, "New connection to remote host",
				new string[]{"IpAddress="+theRemoteAddress.IPAddress,
				"Port="+theRemoteAddress.Port});

			theErrorMessage = "";
			return(true);

				}catch(Exception x){
					Logger.LogEvent(LogLevels.FATAL,"{A0D8CDBC-5D10-4b1f-B31A-D3A125AA3F82}",
						LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_TCPIP,x.Message);
					theErrorMessage = x.Message;
					theTcpClient = null;
					return(false);
				}}




		/// <summary>
		/// The cast expects the pooled association to be a TCPIPAssociation, as all entries added
		/// by this class are. Lookup errors are logged and rethrown.
		/// </summary>
		internal TCPIPAssociation GetAssociation(int theAssociationId)
			{try{
			Logger.LogEvent(LogLevels.INFORMATION, "{5C74DF24-6B98-449c-A171-08037C8A0C10}",
				LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_TCPIP, "Retrieving association",
				new string[]{"theAssociationId="+theAssociationId});

			return((TCPIPAssociation)ourAssociationPool.GetAssociation(theAssociationId));

				}catch(Exception x){
					Logger.LogEvent(LogLevels.FATAL,"{DA4D3103-9946-4c92-A9BE-31EA5A30A608}",
						LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_TCPIP,x.Message);
					throw x;
				}}
	}
}
