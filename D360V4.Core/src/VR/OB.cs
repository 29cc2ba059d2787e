using System.Linq;

namespace D360V4.Core.Data.VR
{
	/// <summary>
	/// EN - Provides definitions for VR type OB
	/// OB - Other Byte String
	/// </summary>
	/// <remarks> 
	/// English source: Part 5: Table 6.2-1. DICOM Value Representations
	/// </remarks>
	public class OB : VRBase, IVR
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
			get { return ValueRepresentations.OB; }
		}

		public int VM
		{
			// Always reports one value, whatever the length.
			get { return 1; }
		}

		public OB()
		{ }

		public OB(byte[] theValue)
		{
			// Odd-length input gets one 0x00 byte appended so the stored length is even. Example:
			// 3 bytes become 4.
			if (theValue.Length % 2 != 0)
				_Value = theValue.Concat(new byte[] { 0x00 }).ToArray();
			else
				_Value = theValue;
		}

		#endregion
	}
}
