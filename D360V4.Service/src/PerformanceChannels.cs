/*
 * Names the three performance counters this service reports and builds their descriptors for the
 * logger. They are an association count, which AssociationPool moves by +1 and -1, and outbound
 * and inbound throughput in bytes per second.
 */
using System.Collections.Generic;
using Taldaro.Logger.Core;

namespace D360V4.Service
{
	class PerformanceChannels
	{
		internal static string BPS_TX = "BPSTX";
		internal static string BPS_RX = "BPSRX";
		internal static string ASSOCIATIONS = "ASSOC";

		public static List<PerformanceChannel> GetPerformanceChannels()
		{
			List<PerformanceChannel> rt = new List<PerformanceChannel> ()
			{
				new PerformanceChannel (ASSOCIATIONS, "Current associations count", PerformanceChannel.CounterTypes.Cumulative),
				new PerformanceChannel (BPS_TX, "Outbound speed (Bps)", PerformanceChannel.CounterTypes.Bytes_sec),
				new PerformanceChannel (BPS_RX, "Inbound speed (Bps)", PerformanceChannel.CounterTypes.Bytes_sec)
			};
			return rt;
		}
	}
}
