namespace D360V4.Core.Data.VR
{
    /// <summary>
    /// Common part of the value representation classes: the encoded value bytes, in the machine's
    /// byte order, as the readers decode and the writers encode them.
    /// </summary>
    public abstract class VRBase
    {
        /// <summary>The encoded value; null until a constructor sets it.</summary>
        protected byte[] _Value;

        /// <summary>The encoded value, padded to even length by the constructors.</summary>
        public byte[] Value
        {
            get { return _Value; }
        }

        /// <summary>
        /// True when there is no value: no bytes at all, or, for the text types, only spaces and
        /// NUL padding.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (_Value == null || _Value.Length == 0)
                {
                    return true;
                }

                IVR aVR = this as IVR;
                if (aVR != null && !VRConverter.IsText(aVR.VR))
                {
                    return false;
                }

                foreach (byte aByte in _Value)
                {
                    if (aByte != 0x20 && aByte != 0x00)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}
