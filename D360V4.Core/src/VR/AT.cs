/*
 * Converts DICOM attribute tag values between raw bytes and pairs of 16-bit unsigned integers, at
 * four bytes per tag. ToUShortPair and ToUShortPairArray read the bytes with BitConverter in
 * machine byte order. FromUShortPair and FromUShortPairArray call Validate on each pair and write
 * the bytes back the same way. Instances keep the encoded bytes in the inherited _Value: the
 * constructors fill it through one of these round trips, and VM and ToUShortPair read it back.
 */
using System;

namespace D360V4.Core.Data.VR
{
	/// <summary>
	/// EN - Provides definitions for VR type AT
	/// AT - Attribute Tag
	/// </summary>
	/// <remarks> 
	/// English source: Part 5: Table 6.2-1. DICOM Value Representations
	/// </remarks>
	public class AT : VRBase, IVR
	{
		/// <summary>
		/// Maximum value representation length of AT
		/// </summary>
		public const ushort MAXIMUM_VALUE = 65535;

		/// <summary>
		/// Minimum value representation length of AT
		/// </summary>
		public const ushort MINIMUM_VALUE = 0;

		public static int GetVM(byte[] theValue)
		{
			// Counts whole four-byte tags and ignores leftover bytes, so 10 bytes give 2.
			return theValue.Length / 4;
		}

		public static ushort[] ToUShortPair(byte[] theValue)
		{
			return new ushort[] { BitConverter.ToUInt16(theValue, 0), BitConverter.ToUInt16(theValue, 2) };
		}

		public static ushort[][] ToUShortPairArray(byte[] theValue)
		{
			var _array = new ushort[theValue.Length / 4][];

			for (int i = 0; i < theValue.Length; i += 4)
			{
				// Bytes i and i+1 give the first number of the pair, and bytes i+2 and i+3 give
				// the second.
				_array[i / 4] = new ushort[] { BitConverter.ToUInt16(theValue, i), BitConverter.ToUInt16(theValue, i + 2) };
			}

			return _array;
		}

		public static byte[] FromUShortPair(ushort[] theValue)
		{
			Validate(theValue);
			
			return new byte[] { 
								BitConverter.GetBytes(theValue[0])[0],
								BitConverter.GetBytes(theValue[0])[1], 
								BitConverter.GetBytes(theValue[1])[0],
								BitConverter.GetBytes(theValue[1])[1]
							  };
		}

		public static byte[] FromUShortPairArray(ushort[][] theValue)
		{
			var _array = new byte[theValue.Length * 4];

			for (int i = 0; i < theValue.Length; i++)
			{
				Validate(theValue[i]);

				var _value = new byte[] {
											BitConverter.GetBytes(theValue[i][0])[0],
											BitConverter.GetBytes(theValue[i][0])[1], 
											BitConverter.GetBytes(theValue[i][1])[0],
											BitConverter.GetBytes(theValue[i][1])[1]
								  };

				_value.CopyTo(_array, i * 4);
			}

			return _array;
		}

		public static void Validate(ushort[] theValue)
		{
			if (theValue.Length != 2)
				throw new VRValidationException("Value must be a pair of 16-bit unsigned integers");

			// For ushort elements these bounds cover the whole type, so only the length check
			// above can reject a pair.
			if (theValue[0] > MAXIMUM_VALUE || theValue[0] < MINIMUM_VALUE || theValue[1] > MAXIMUM_VALUE || theValue[1] < MINIMUM_VALUE)
				throw new VRValidationException("Value out of range (" + MINIMUM_VALUE.ToString() + "-" + MAXIMUM_VALUE.ToString() + ")");
		}

		#region IVR Members

		public ValueRepresentations VR
		{
			get { return ValueRepresentations.AT; }
		}

		public int VM
		{
			get { return GetVM(_Value); }
		}

		public AT()
		{ }

		public AT(ushort[] theValue)
		{ _Value = FromUShortPair(theValue); }
		
		public AT(byte[] theValue)
		{
			// A value of 4 to 7 bytes is treated as one tag and rebuilt from its first four bytes.
			// Any other length goes through the array conversion.
			if (GetVM(theValue) == 1)
				_Value = FromUShortPair(ToUShortPair(theValue));
			else
				_Value = FromUShortPairArray(ToUShortPairArray(theValue)); 
		}

		public ushort[] ToUShortPair()
		{ return ToUShortPair(_Value); }

		#endregion
	}
}
