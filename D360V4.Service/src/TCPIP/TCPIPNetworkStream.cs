/*
 * Wraps a TcpClient's network stream so that each successful write or read raises an event with
 * the byte count and, when the data is at most 32 bytes, the bytes themselves. Larger transfers
 * are reported with an empty array. Failures are logged and passed on to the caller.
 */
using Taldaro.Logger.Core;
using System;
using System.Net.Sockets;
using D360V4.Core.Data.IO;
using D360V4.Core;


namespace D360V4.Service.TCPIP
{
	public class TCPIPNetworkStream : GenericStream
	{
		/// <summary>
		/// Largest payload passed to listeners as an abstract. Longer payloads are reported by
		/// count only: a 33-byte read raises BytesReceived(33, empty array).
		/// </summary>
		private static int ourAbstractLegth = 32;
		internal delegate void IOEventHandler(int theByteCount,byte[] theAbstract);
		internal event IOEventHandler BytesReceived;
		internal event IOEventHandler BytesSent;

		/// <summary>
		/// The stream is taken from the client once, at construction, and every read and write goes
		/// through it.
		/// </summary>
		internal TCPIPNetworkStream(TcpClient theTcpClient) : base(theTcpClient.GetStream())
		{
			
		}

		/// <summary>
		/// The event fires only after base.Write returns. Since the event is invoked without a null
		/// check, an exception here is logged and then rethrown to the caller, as a read failure is.
		/// </summary>
		public override void Write(byte[] theBytes)
			{try{
			base.Write(theBytes);

			if(theBytes.Length <= ourAbstractLegth)
				BytesSent(theBytes.Length,theBytes);
			else
				BytesSent(theBytes.Length,new byte[0]);

				}catch(Exception x){
					Logger.LogEvent(LogLevels.FATAL,"{D4F13977-361E-4778-AE39-16523DA87C4B}",
						LogCodes.UNEXPECTED_METHOD_EXCEPTION, D360V4.Core.LogModules.ASSOC_TCPIP,x.Message);
					throw;
				}}


		public override void WriteByte(byte theByte)
			{try{
			base.WriteByte(theByte);

			// A single byte is always within the 32-byte limit, so it is always passed on as a
			// one-element array.
			BytesSent(1,new byte[]{theByte});	

				}catch(Exception x){
					Logger.LogEvent(LogLevels.FATAL,"{D81E68C4-7443-4163-AC1A-83BCCA93D2B7}",
						LogCodes.UNEXPECTED_METHOD_EXCEPTION, D360V4.Core.LogModules.ASSOC_TCPIP,x.Message);
					throw;
				}}


		public override byte[] Read(long theByteCount)
			{try{
			byte[] tempBytes = base.Read(theByteCount);
			int tempByteCount = tempBytes.Length;

			if(tempByteCount<=ourAbstractLegth)
				BytesReceived(tempByteCount,tempBytes);
			else
				BytesReceived(tempByteCount,new byte[0]);

			return(tempBytes);

				}catch(Exception x){
					Logger.LogEvent(LogLevels.FATAL,"{3587DF20-425B-41e9-A78C-9601075A2073}",
						LogCodes.UNEXPECTED_METHOD_EXCEPTION, D360V4.Core.LogModules.ASSOC_TCPIP,x.Message);
					throw x;
				}}

	}
}
