/*
 * Wraps a .NET Stream and keeps its own byte position, which the readers and writers use for end
 * offsets and trap positions. Reads and writes advance that counter by the bytes actually moved.
 * Setting Position seeks the base stream and is allowed only when that stream can seek. Read
 * returns fewer bytes than asked when the data runs out, and an empty array at end of stream.
 */
using System.IO;

namespace D360V4.Core.Data.IO
{
    /// <summary>The generic stream class for the generic stream object.</summary>
    public class GenericStream
    {
        private Stream ourBaseStream;
        /// <summary>
        /// Starts at -1 and is replaced by the base position only when the stream can seek;
        /// otherwise reads and writes advance it from -1.
        /// </summary>
        private long ourPosition = -1;

        /// <summary>Gets the BaseStream property.</summary>
        public Stream BaseStream { get { return ourBaseStream; } }

        /// <summary>Gets or sets the Position property.</summary>
        public long Position
        {
            get { return ourPosition; } 
            set
            {
                if (BaseStream.CanSeek)
                {
                    // The base stream is moved first, so if that seek throws the counter keeps its
                    // old value.
                    BaseStream.Position = value;
                    ourPosition = value;
                }
                else
                {
                    throw new System.NotSupportedException();
                }
            }
        }

        /// <summary>Constructor.</summary>
        public GenericStream(Stream theStream)
        {
            ourBaseStream = theStream;
            if (BaseStream.CanSeek == true)
            {
                ourPosition = BaseStream.Position;
            }
        }

        /// <summary>Closes the stream.</summary>
        public void Close()
        {
            BaseStream.Close();
        }

        /// <summary>Writes the specified byte Value.</summary>
        public virtual void Write(byte[] theBytes)
        {
            BaseStream.Write(theBytes, 0, theBytes.Length);
            ourPosition += theBytes.Length;
        }

        /// <summary>Writes the specified byte Value.</summary>
        public virtual void WriteByte(byte theByte)
        {
            BaseStream.WriteByte(theByte);
            ourPosition += 1;
        }

        /// <summary>Reads the specified number of bytes.</summary>
        public virtual byte[] Read(long theByteCount)
        {
            long aByteCount = theByteCount;
            if (BaseStream.CanSeek && aByteCount > 0)
            {
                // On a seekable stream the request is clamped to the bytes left; for example,
                // asking for 100 bytes with 40 left reads 40.
                long aRemainingBytes = System.Math.Max(0L, BaseStream.Length - BaseStream.Position);
                aByteCount = System.Math.Min(aByteCount, aRemainingBytes);
            }

            long aTotalBytesRead = 0;
            // Reads go in chunks of at most 64 MiB, and the result buffer starts no larger than
            // that. It grows by doubling, capped at the request, only as data arrives: for
            // example, 200 MiB on a non-seekable stream grows the buffer to 64, then 128, then 200
            // MiB.
            int aMaximumAllocatedBytesToRead = (1024*1024*64);
            byte[] aResultBuffer = new byte[System.Math.Min(aByteCount, (long)aMaximumAllocatedBytesToRead)];

            while (aTotalBytesRead < aByteCount)
            {
                int aCurrentReadableBytes = aByteCount - aTotalBytesRead > aMaximumAllocatedBytesToRead ? aMaximumAllocatedBytesToRead : (int)(aByteCount - aTotalBytesRead);
                byte[] aCurrentBuffer = new byte[aCurrentReadableBytes];
                int aCurrentBytesRead = BaseStream.Read(aCurrentBuffer, 0, aCurrentReadableBytes);
                if (aCurrentBytesRead == 0)
                {
                    break;
                }
                if (aTotalBytesRead + aCurrentBytesRead > aResultBuffer.Length)
                {
                    long aNewLength = System.Math.Min(aByteCount, System.Math.Max(aResultBuffer.Length * 2L, aTotalBytesRead + aCurrentBytesRead));
                    byte[] aGrownBuffer = new byte[aNewLength];
                    System.Array.Copy(aResultBuffer, 0, aGrownBuffer, 0, aTotalBytesRead);
                    aResultBuffer = aGrownBuffer;
                }
                System.Array.Copy(aCurrentBuffer, 0, aResultBuffer, aTotalBytesRead, aCurrentBytesRead);
                aTotalBytesRead += aCurrentBytesRead;
                ourPosition += aCurrentBytesRead;
            }

            // Trims the buffer to the bytes read, so a short read returns a shorter array.
            if (aTotalBytesRead != aResultBuffer.Length)
            {
                byte[] returnBuffer = new byte[aTotalBytesRead];
                System.Array.Copy(aResultBuffer, 0, returnBuffer, 0, aTotalBytesRead);
                return returnBuffer;
            }
            return aResultBuffer;
        }
    }
}
