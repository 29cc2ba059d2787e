using System;

namespace D360V4.Core.Data.VR
{
	/// <summary>
	/// EN - Provides definitions for VR type SS
	/// SS - Signed Short
	/// </summary>
	/// <remarks> 
	/// English source: Part 5: Table 6.2-1. DICOM Value Representations
	/// </remarks>
	public class SS : VRBase, IVR
	{
		public static int GetVM(byte[] theValue)
		{
			// Two bytes per value. An odd trailing byte is ignored.
			return theValue.Length / 2;
		}

		public static short ToShort(byte[] theValue)
		{
			return BitConverter.ToInt16(theValue, 0);
		}

		public static short[] ToShortArray(byte[] theValue)
		{
			var _array = new short[theValue.Length / 2];

			for (int i = 0; i + 1 < theValue.Length; i += 2)
			{
				_array[i / 2] = BitConverter.ToInt16(theValue, i);
			}

			return _array;
		}

		public static byte[] FromShort(short theValue)
		{
			// BitConverter uses machine byte order, as the readers and writers expect.
			return BitConverter.GetBytes(theValue);
		}

		public static byte[] FromShortArray(short[] theValue)
		{
			var _array = new byte[theValue.Length * 2];

			for (int i = 0; i < theValue.Length; i++)
			{
				BitConverter.GetBytes(theValue[i]).CopyTo(_array, i * 2);
			}

			return _array;
		}

		#region IVR Members

		public ValueRepresentations VR
		{
			get { return ValueRepresentations.SS; }
		}

		public int VM
		{
			get { return GetVM(_Value); }
		}

		public SS()
		{ }

		public SS(short theValue)
		{ _Value = FromShort(theValue); }

		public SS(byte[] theValue)
		{
			if (GetVM(theValue) == 1)
				_Value = FromShort(ToShort(theValue));
			else
				_Value = FromShortArray(ToShortArray(theValue));
		}

		public short ToShort()
		{ return ToShort(_Value); }

		#endregion
	}
}
