/*
 * Converts DICOM unsigned 32-bit values between raw bytes and uint, at four bytes per value in
 * machine byte order through BitConverter. Reading takes whole four-byte groups. Writing calls
 * Validate on each number and concatenates the numbers' bytes. The constructors store the encoded
 * bytes in the inherited _Value, and VM and ToUInt read them from there.
 */
using System;

namespace D360V4.Core.Data.VR
{
  /// <summary>
  /// EN - Provides definitions for VR type UL
  /// UL - Unsigned Long
  /// </summary>
  /// <remarks> 
  /// English source: Part 5: Table 6.2-1. DICOM Value Representations
  /// </remarks>
  public class UL : VRBase, IVR
  {
    /// <summary>
    /// Maximum value representation length of UL
    /// </summary>
    public const uint MAXIMUM_VALUE = 4294967295;

    /// <summary>
    /// Minimum value representation length of UL
    /// </summary>
    public const uint MINIMUM_VALUE = 0;

    public static int GetVM(byte[] theValue)
    {
      // Bytes beyond a multiple of four are not counted, so 6 bytes give 1.
      return theValue.Length / 4;
    }

    public static uint ToUInt(byte[] theValue)
    {
      // Reads only the first four bytes; any further bytes are ignored.
      return BitConverter.ToUInt32(theValue, 0);
    }

    public static uint[] ToUIntArray(byte[] theValue)
    {
      var _array = new uint[theValue.Length / 4];

      for (int i = 0; i < theValue.Length; i += 4)
      {
        _array[i / 4] = BitConverter.ToUInt32(theValue, i);
      }

      return _array;
    }

    public static byte[] FromUInt(uint theValue)
    {
      Validate(theValue);
      return BitConverter.GetBytes(theValue);
    }

    public static byte[] FromUIntArray(uint[] theValue)
    {
      var _array = new byte[theValue.Length * 4];

      for (int i = 0; i < theValue.Length; i++)
      {
        Validate(theValue[i]);
        BitConverter.GetBytes(theValue[i]).CopyTo(_array, i * 4);
      }

      return _array;
    }

    public static void Validate(uint theValue)
    {
      // The bounds span the full uint range, so every value passes.
      if (theValue > MAXIMUM_VALUE || theValue < MINIMUM_VALUE)
        throw new VRValidationException("Value out of range (" + MINIMUM_VALUE.ToString() + "-" + MAXIMUM_VALUE.ToString() + ")");
    }

    #region IVR Members

    public ValueRepresentations VR
    {
      get { return ValueRepresentations.UL; }
    }

    public int VM
    {
      get { return GetVM(_Value); }
    }

    public UL()
    { }

    public UL(uint theValue)
    { _Value = FromUInt(theValue); }

    public UL(byte[] theValue)
    {
      // Four to seven bytes count as one value, rebuilt from the first four bytes. Any other
      // length takes the array path.
      if (GetVM(theValue) == 1)
        _Value = FromUInt(ToUInt(theValue));
      else
        _Value = FromUIntArray(ToUIntArray(theValue));
    }

    public uint ToUInt()
    { return ToUInt(_Value); }

    #endregion
  }
}
