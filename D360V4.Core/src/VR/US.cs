/*
 * Converts DICOM unsigned 16-bit values between raw bytes and ushort, at two bytes per value in
 * machine byte order through BitConverter. Reading takes whole two-byte groups. Writing calls
 * Validate on each number and concatenates the numbers' bytes. The constructors store the encoded
 * bytes in the inherited _Value, and VM and ToUShort read them from there.
 */
using System;

namespace D360V4.Core.Data.VR
{
	/// <summary>
	/// EN - Provides definitions for VR type US
	/// US - Unsigned Short
	/// </summary>
	/// <remarks> 
	/// English source: Part 5: Table 6.2-1. DICOM Value Representations
	/// </remarks>
	public class US : VRBase, IVR
	{
		/// <summary>
		/// Maximum value representation length of US
		/// </summary>
		public const ushort MAXIMUM_VALUE = 65535;

		/// <summary>
		/// Minimum value representation length of US
		/// </summary>
		public const ushort MINIMUM_VALUE = 0;

		public static int GetVM(byte[] theValue)
		{
			// An odd trailing byte is not counted, so 5 bytes give 2.
			return theValue.Length / 2;
		}

		public static ushort ToUShort(byte[] theValue)
		{
			return BitConverter.ToUInt16(theValue, 0);
		}

		public static ushort[] ToUShortArray(byte[] theValue)
		{
			var _array = new ushort[theValue.Length / 2];

			for (int i = 0; i < theValue.Length; i += 2)
			{
				_array[i / 2] = BitConverter.ToUInt16(theValue, i);
			}

			return _array;
		}

		public static byte[] FromUShort(ushort theValue)
		{
			Validate(theValue);
			return BitConverter.GetBytes(theValue);
		}

		public static byte[] FromUShortArray(ushort[] theValue)
		{
			var _array = new byte[theValue.Length * 2];

			for (int i = 0; i < theValue.Length; i++)
			{
				Validate(theValue[i]);
				BitConverter.GetBytes(theValue[i]).CopyTo(_array, i * 2);
			}

			return _array;
		}

		public static void Validate(ushort theValue)
		{
			// The bounds span the full ushort range, so every value passes.
			if (theValue > MAXIMUM_VALUE || theValue < MINIMUM_VALUE)
				throw new VRValidationException("Value out of range (" + MINIMUM_VALUE.ToString() + "-" + MAXIMUM_VALUE.ToString() + ")");
		}

		#region IVR Members

		public ValueRepresentations VR
		{
			get { return ValueRepresentations.US; }
		}

		public int VM
		{
			get { return GetVM(_Value); }
		}

		public US()
		{ }

		public US(ushort theValue)
		{ _Value = FromUShort(theValue); }

		public US(byte[] theValue)
		{
			// Two or three bytes count as one value, rebuilt from the first two bytes. Any other
			// length takes the array path.
			if (GetVM(theValue) == 1)
				_Value = FromUShort(ToUShort(theValue));
			else
				_Value = FromUShortArray(ToUShortArray(theValue));
		}

		public ushort ToUShort()
		{ return ToUShort(_Value); }

		#endregion
	}
}
