using System.Linq;

namespace D360V4.Core.Data.VR
{
	/// <summary>
	/// EN - Provides definitions for VR type OW
	/// OW - Other Word String: 16-bit words, swapped word by word by the readers and writers
	/// </summary>
	/// <remarks> 
	/// English source: Part 5: Table 6.2-1. DICOM Value Representations
	/// </remarks>
	public class OW : VRBase, IVR
	{
		/// <summary>
		/// Performs no checks, so any string passes.
		/// </summary>
		public static void Validate(string theValue)
		{
		}

		#region IVR Members

		public ValueRepresentations VR
		{
			get { return ValueRepresentations.OW; }
		}

		public int VM
		{
			// Always reports one value, whatever the length.
			get { return 1; }
		}

		public OW()
		{ }

		public OW(byte[] theValue)
		{
			// Words are two bytes: odd-length input gets one 0x00 byte appended.
			if (theValue.Length % 2 != 0)
				_Value = theValue.Concat(new byte[] { 0x00 }).ToArray();
			else
				_Value = theValue;
		}

		#endregion
	}
}
