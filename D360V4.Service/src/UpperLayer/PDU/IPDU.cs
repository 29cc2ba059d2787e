/*
 * Common shape of a DICOM upper-layer PDU: its type, 32-bit length, and a text dump.
 */
using System.Collections.Generic;

namespace D360V4.Service.UpperLayer.PDU
{
	public interface IPDU
	{
		PDUTypes PDUType { get; }

		uint Length { get; }

		List<string> Dump();
	}

	/// <summary>
	/// Values are the PDU type codes from the DICOM upper layer; UNRECOGNIZED (0) covers any other
	/// code.
	/// </summary>
	public enum PDUTypes
	{
		UNRECOGNIZED = 0,
		A_ASSOCIATE_RQ = 0x01,
		A_ASSOCIATE_AC = 0x02,
		A_ASSOCIATE_RJ = 0x03,
		P_DATA_TF = 0x04,
		A_RELEASE_RQ = 0x05,
		A_RELEASE_RP = 0x06,
		A_ABORT = 0x07,
	}
}
