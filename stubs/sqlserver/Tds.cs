// Stand-in for SQL Server (not the real server): TDS 7.4 packets, tokens and data types, as far as
// System.Data.SqlClient (Mono 6.8, .NET Framework 4.8) uses them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>One TDS message: its packet type, its status bits of the first packet and its payload.</summary>
    public sealed class TdsMessage
    {
        public byte Type;
        public byte Status;
        public byte[] Data;
    }

    /// <summary>Reads and writes TDS packets on a socket.</summary>
    public sealed class TdsStream
    {
        private readonly Stream ourStream;
        private readonly object ourWriteLock = new object();
        public int PacketSize = 4096;

        public TdsStream(Stream theStream) { ourStream = theStream; }

        /// <summary>Reads packets up to the end of a message; null at end of stream.</summary>
        public TdsMessage Read()
        {
            var aData = new MemoryStream();
            var aHeader = new byte[8];
            TdsMessage aMessage = null;
            while (true)
            {
                if (!Fill(aHeader)) return null;
                int aLength = (aHeader[2] << 8) | aHeader[3];
                var aBody = new byte[aLength - 8];
                if (!Fill(aBody)) return null;
                aMessage ??= new TdsMessage { Type = aHeader[0], Status = aHeader[1] };
                aData.Write(aBody, 0, aBody.Length);
                if ((aHeader[1] & 1) != 0) break;
            }
            aMessage.Data = aData.ToArray();
            return aMessage;
        }

        private bool Fill(byte[] theBuffer)
        {
            for (int i = 0; i < theBuffer.Length;)
            {
                int n = ourStream.Read(theBuffer, i, theBuffer.Length - i);
                if (n <= 0) return false;
                i += n;
            }
            return true;
        }

        /// <summary>Sends a message split into packets of the negotiated size.</summary>
        public void Write(byte theType, byte[] theData)
        {
            lock (ourWriteLock)
            {
                int aMax = PacketSize - 8, anOffset = 0;
                byte aPacketId = 1;
                do
                {
                    int aLength = Math.Min(aMax, theData.Length - anOffset);
                    bool isLast = anOffset + aLength >= theData.Length;
                    var aPacket = new byte[aLength + 8];
                    aPacket[0] = theType;
                    aPacket[1] = (byte)(isLast ? 1 : 0);
                    aPacket[2] = (byte)((aLength + 8) >> 8);
                    aPacket[3] = (byte)(aLength + 8);
                    // Bytes 4 and 5 of the header stay zero in this stub, unlike SQL Server, which
                    // puts the session's SPID there.
                    aPacket[6] = aPacketId++;
                    Buffer.BlockCopy(theData, anOffset, aPacket, 8, aLength);
                    ourStream.Write(aPacket, 0, aPacket.Length);
                    anOffset += aLength;
                } while (anOffset < theData.Length);
                ourStream.Flush();
            }
        }
    }

    /// <summary>A SQL Server data type as TDS describes it (TYPE_INFO), with its value encoding.</summary>
    public sealed class SqlType
    {
        public byte Code;          // TDS type token
        public int MaxLength;      // bytes; 0xFFFF with PLP (max) types
        public byte Precision, Scale;
        public string Name;        // T-SQL name, e.g. "varchar"
        private bool ourIsFixed;   // a fixed-length TDS type: its value comes without a length

        /// <summary>
        /// Every character column and text value is described with this one collation in this stub,
        /// unlike SQL Server, which sends each column's own collation.
        /// </summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
        public static readonly Encoding Ansi;

        static SqlType()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Ansi = Encoding.GetEncoding(1252);
        }

        public bool IsPlp => MaxLength == 0xFFFF && (Code == 0xA7 || Code == 0xE7 || Code == 0xA5);
        public bool IsLong => Code == 0x23 || Code == 0x63 || Code == 0x22;
        public bool IsUnicode => Code == 0xE7 || Code == 0xEF || Code == 0x63;
        public bool IsString => Code == 0xA7 || Code == 0xAF || Code == 0x23 || IsUnicode;
        public bool IsBinary => Code == 0xA5 || Code == 0xAD || Code == 0x22;

        /// <summary>The type of a T-SQL name with its arguments (length "max" as -1).</summary>
        public static SqlType FromName(string theName, int theArg1 = 0, int theArg2 = 0)
        {
            string aName = theName.ToLowerInvariant();
            int aLength = theArg1 == -1 ? 0xFFFF : theArg1 == 0 ? 1 : theArg1;
            switch (aName)
            {
                case "tinyint": return new SqlType { Code = 0x26, MaxLength = 1, Name = aName };
                case "smallint": return new SqlType { Code = 0x26, MaxLength = 2, Name = aName };
                case "int": return new SqlType { Code = 0x26, MaxLength = 4, Name = aName };
                case "bigint": return new SqlType { Code = 0x26, MaxLength = 8, Name = aName };
                case "bit": return new SqlType { Code = 0x68, MaxLength = 1, Name = aName };
                case "real": return new SqlType { Code = 0x6D, MaxLength = 4, Name = aName };
                case "float": return new SqlType { Code = 0x6D, MaxLength = 8, Name = aName };
                case "money": return new SqlType { Code = 0x6E, MaxLength = 8, Name = aName };
                case "smallmoney": return new SqlType { Code = 0x6E, MaxLength = 4, Name = aName };
                case "decimal": case "numeric":
                    return new SqlType { Code = 0x6A, MaxLength = 17, Precision = (byte)(theArg1 == 0 ? 18 : theArg1), Scale = (byte)theArg2, Name = "decimal" };
                case "smalldatetime": return new SqlType { Code = 0x6F, MaxLength = 4, Name = aName };
                case "datetime": return new SqlType { Code = 0x6F, MaxLength = 8, Name = aName };
                case "date": return new SqlType { Code = 0x28, MaxLength = 3, Name = aName };
                case "time": return new SqlType { Code = 0x29, Scale = (byte)(theArg1 == 0 ? 7 : theArg1), Name = aName };
                case "datetime2": return new SqlType { Code = 0x2A, Scale = (byte)(theArg1 == 0 ? 7 : theArg1), Name = aName };
                case "datetimeoffset": return new SqlType { Code = 0x2B, Scale = (byte)(theArg1 == 0 ? 7 : theArg1), Name = aName };
                case "uniqueidentifier": return new SqlType { Code = 0x24, MaxLength = 16, Name = aName };
                case "char": return new SqlType { Code = 0xAF, MaxLength = aLength, Name = aName };
                case "varchar": return new SqlType { Code = 0xA7, MaxLength = theArg1 == 0 ? 8000 : aLength, Name = aName };
                case "nchar": return new SqlType { Code = 0xEF, MaxLength = aLength * 2, Name = aName };
                case "nvarchar": case "sysname": return new SqlType { Code = 0xE7, MaxLength = theArg1 == -1 ? 0xFFFF : theArg1 == 0 ? 8000 : aLength * 2, Name = "nvarchar" };
                case "text": return new SqlType { Code = 0x23, MaxLength = int.MaxValue, Name = aName };
                case "ntext": return new SqlType { Code = 0x63, MaxLength = int.MaxValue - 1, Name = aName };
                case "image": return new SqlType { Code = 0x22, MaxLength = int.MaxValue, Name = aName };
                case "binary": return new SqlType { Code = 0xAD, MaxLength = aLength, Name = aName };
                case "varbinary": return new SqlType { Code = 0xA5, MaxLength = theArg1 == 0 ? 8000 : aLength, Name = aName };
                default: throw new SqlError(2715, "Column, parameter, or variable: cannot find data type " + theName + ".");
            }
        }

        /// <summary>Reads a TYPE_INFO (RPC parameters).</summary>
        public static SqlType ReadTypeInfo(BinaryReader theReader)
        {
            var aType = new SqlType { Code = theReader.ReadByte() };
            aType.ourIsFixed = aType.Code == 0x30 || aType.Code == 0x32 || aType.Code == 0x34 || aType.Code == 0x38 || aType.Code == 0x7F || aType.Code == 0x3B || aType.Code == 0x3E || aType.Code == 0x3D;
            switch (aType.Code)
            {
                case 0x30: aType.MaxLength = 1; aType.Code = 0x26; break;   // fixed types are read as their nullable forms
                case 0x34: aType.MaxLength = 2; aType.Code = 0x26; break;
                case 0x38: aType.MaxLength = 4; aType.Code = 0x26; break;
                case 0x7F: aType.MaxLength = 8; aType.Code = 0x26; break;
                case 0x32: aType.MaxLength = 1; aType.Code = 0x68; break;
                case 0x3B: aType.MaxLength = 4; aType.Code = 0x6D; break;
                case 0x3E: aType.MaxLength = 8; aType.Code = 0x6D; break;
                case 0x3D: aType.MaxLength = 8; aType.Code = 0x6F; break;
                case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: aType.MaxLength = theReader.ReadByte(); break;
                case 0x6A: case 0x6C: aType.MaxLength = theReader.ReadByte(); aType.Precision = theReader.ReadByte(); aType.Scale = theReader.ReadByte(); aType.Code = 0x6A; break;
                case 0x28: aType.MaxLength = 3; break;
                case 0x29: case 0x2A: case 0x2B: aType.Scale = theReader.ReadByte(); break;
                case 0xA5: case 0xAD: aType.MaxLength = theReader.ReadUInt16(); break;
                // The parameter's collation is skipped and the value is always decoded as code
                // page 1252 in this stub, unlike SQL Server, which decodes it by that collation.
                case 0xA7: case 0xAF: case 0xE7: case 0xEF: aType.MaxLength = theReader.ReadUInt16(); theReader.ReadBytes(5); break;
                case 0x22: aType.MaxLength = theReader.ReadInt32(); break;
                case 0x23: case 0x63: aType.MaxLength = theReader.ReadInt32(); theReader.ReadBytes(5); break;
                default: throw new SqlError(8009, "The incoming tabular data stream (TDS) remote procedure call (RPC) protocol stream is incorrect. Type 0x" + aType.Code.ToString("X2") + " is not supported.");
            }
            aType.Name = aType.GuessName();
            return aType;
        }

        private string GuessName()
        {
            switch (Code)
            {
                case 0x26: return MaxLength == 1 ? "tinyint" : MaxLength == 2 ? "smallint" : MaxLength == 4 ? "int" : "bigint";
                case 0x68: return "bit";
                case 0x6D: return MaxLength == 4 ? "real" : "float";
                case 0x6E: return MaxLength == 4 ? "smallmoney" : "money";
                case 0x6A: return "decimal";
                case 0x6F: return MaxLength == 4 ? "smalldatetime" : "datetime";
                case 0x28: return "date";
                case 0x29: return "time";
                case 0x2A: return "datetime2";
                case 0x2B: return "datetimeoffset";
                case 0x24: return "uniqueidentifier";
                case 0xA5: return "varbinary";
                case 0xAD: return "binary";
                case 0xA7: return "varchar";
                case 0xAF: return "char";
                case 0xE7: return "nvarchar";
                case 0xEF: return "nchar";
                case 0x22: return "image";
                case 0x23: return "text";
                default: return "ntext";
            }
        }

        /// <summary>Reads a value of this type (RPC parameters); DBNull for NULL.</summary>
        public object ReadValue(BinaryReader theReader)
        {
            byte[] aBytes;
            if (ourIsFixed)
            {
                aBytes = theReader.ReadBytes(MaxLength);
            }
            else if (IsPlp)
            {
                ulong aTotal = theReader.ReadUInt64();
                if (aTotal == ulong.MaxValue) return DBNull.Value;
                var aBuffer = new MemoryStream();
                for (uint aChunk; (aChunk = theReader.ReadUInt32()) != 0;) aBuffer.Write(theReader.ReadBytes((int)aChunk));
                aBytes = aBuffer.ToArray();
            }
            else if (IsLong)
            {
                int aLength = theReader.ReadInt32();
                if (aLength == -1) return DBNull.Value;
                aBytes = theReader.ReadBytes(aLength);
            }
            else if (Code >= 0xA0)
            {
                int aLength = theReader.ReadUInt16();
                if (aLength == 0xFFFF) return DBNull.Value;
                aBytes = theReader.ReadBytes(aLength);
            }
            else
            {
                int aLength = theReader.ReadByte();
                if (aLength == 0) return DBNull.Value;
                aBytes = theReader.ReadBytes(aLength);
            }
            return Decode(aBytes);
        }

        private object Decode(byte[] theBytes)
        {
            switch (Code)
            {
                case 0x26:
                    return theBytes.Length == 1 ? (object)theBytes[0] : theBytes.Length == 2 ? BitConverter.ToInt16(theBytes) : theBytes.Length == 4 ? BitConverter.ToInt32(theBytes) : (object)BitConverter.ToInt64(theBytes);
                case 0x68: return theBytes[0] != 0;
                case 0x6D: return theBytes.Length == 4 ? (double)BitConverter.ToSingle(theBytes) : BitConverter.ToDouble(theBytes);
                case 0x6E:
                    return theBytes.Length == 4 ? BitConverter.ToInt32(theBytes) / 10000m
                        : (((long)BitConverter.ToInt32(theBytes, 0) << 32) | BitConverter.ToUInt32(theBytes, 4)) / 10000m;
                case 0x6A:
                {
                    var aMagnitude = new BigInteger(theBytes.AsSpan(1), true);
                    decimal aValue = (decimal)aMagnitude / Pow10(Scale);
                    return theBytes[0] == 1 ? aValue : -aValue;
                }
                case 0x6F:
                    if (theBytes.Length == 4)
                        return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(theBytes, 0)).AddMinutes(BitConverter.ToUInt16(theBytes, 2));
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(theBytes, 0)).AddTicks((long)Math.Round(BitConverter.ToUInt32(theBytes, 4) * (TimeSpan.TicksPerSecond / 300.0)));
                case 0x28: return DateTime.MinValue.AddDays(Int24(theBytes, 0));
                case 0x29: return TimeSpan.FromTicks(Time(theBytes, theBytes.Length));
                case 0x2A: return DateTime.MinValue.AddDays(Int24(theBytes, theBytes.Length - 3)).AddTicks(Time(theBytes, theBytes.Length - 3));
                case 0x2B:
                {
                    var aUtc = DateTime.MinValue.AddDays(Int24(theBytes, theBytes.Length - 5)).AddTicks(Time(theBytes, theBytes.Length - 5));
                    var anOffset = TimeSpan.FromMinutes(BitConverter.ToInt16(theBytes, theBytes.Length - 2));
                    return new DateTimeOffset(aUtc + anOffset, anOffset);
                }
                case 0x24: return new Guid(theBytes);
                case 0xA5: case 0xAD: case 0x22: return theBytes;
                default: return IsUnicode ? Encoding.Unicode.GetString(theBytes) : Ansi.GetString(theBytes);
            }
        }

        private static int Int24(byte[] theBytes, int theOffset) => theBytes[theOffset] | (theBytes[theOffset + 1] << 8) | (theBytes[theOffset + 2] << 16);

        private long Time(byte[] theBytes, int theLength)
        {
            long aUnits = 0;
            for (int i = theLength - 1; i >= 0; i--) aUnits = (aUnits << 8) | theBytes[i];
            for (int i = Scale; i < 7; i++) aUnits *= 10;
            return aUnits;
        }

        private static decimal Pow10(int theExponent)
        {
            decimal aValue = 1;
            for (int i = 0; i < theExponent; i++) aValue *= 10;
            return aValue;
        }

        /// <summary>Writes TYPE_INFO (column metadata, return values).</summary>
        public void WriteTypeInfo(BinaryWriter theWriter)
        {
            theWriter.Write(Code);
            switch (Code)
            {
                case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: theWriter.Write((byte)MaxLength); break;
                case 0x6A: theWriter.Write((byte)17); theWriter.Write(Precision); theWriter.Write(Scale); break;
                case 0x29: case 0x2A: case 0x2B: theWriter.Write(Scale); break;
                case 0xA5: case 0xAD: theWriter.Write((ushort)MaxLength); break;
                case 0xA7: case 0xAF: case 0xE7: case 0xEF: theWriter.Write((ushort)MaxLength); theWriter.Write(Collation); break;
                case 0x22: theWriter.Write(MaxLength); break;
                case 0x23: case 0x63: theWriter.Write(MaxLength); theWriter.Write(Collation); break;
            }
        }

        /// <summary>Writes a value of this type (rows, return values), converting it first.</summary>
        public void WriteValue(BinaryWriter theWriter, object theValue)
        {
            bool isNull = theValue == null || theValue is DBNull;
            byte[] aBytes = isNull ? null : Encode(theValue);
            if (IsPlp)
            {
                if (isNull) { theWriter.Write(ulong.MaxValue); return; }
                theWriter.Write((ulong)aBytes.Length);
                if (aBytes.Length > 0) { theWriter.Write(aBytes.Length); theWriter.Write(aBytes); }
                theWriter.Write(0);
            }
            else if (IsLong)
            {
                if (isNull) { theWriter.Write((byte)0); return; }
                theWriter.Write((byte)16);
                // The text pointer and timestamp are all zeros in this stub, unlike SQL Server,
                // which sends real ones.
                theWriter.Write(new byte[16 + 8]);     // text pointer and timestamp
                theWriter.Write(aBytes.Length);
                theWriter.Write(aBytes);
            }
            else if (Code >= 0xA0)
            {
                if (isNull) { theWriter.Write((ushort)0xFFFF); return; }
                theWriter.Write((ushort)aBytes.Length);
                theWriter.Write(aBytes);
            }
            else
            {
                if (isNull) { theWriter.Write((byte)0); return; }
                theWriter.Write((byte)aBytes.Length);
                theWriter.Write(aBytes);
            }
        }

        private byte[] Encode(object theValue)
        {
            theValue = Convert(theValue);
            switch (Code)
            {
                case 0x26:
                    return MaxLength == 1 ? new[] { (byte)theValue } : MaxLength == 2 ? BitConverter.GetBytes((short)theValue)
                        : MaxLength == 4 ? BitConverter.GetBytes((int)theValue) : BitConverter.GetBytes((long)theValue);
                case 0x68: return new[] { (byte)((bool)theValue ? 1 : 0) };
                case 0x6D: return MaxLength == 4 ? BitConverter.GetBytes((float)(double)theValue) : BitConverter.GetBytes((double)theValue);
                case 0x6E:
                {
                    long aUnits = (long)decimal.Round((decimal)theValue * 10000m);
                    if (MaxLength == 4) return BitConverter.GetBytes((int)aUnits);
                    var aBytes = new byte[8];
                    BitConverter.GetBytes((int)(aUnits >> 32)).CopyTo(aBytes, 0);
                    BitConverter.GetBytes((uint)aUnits).CopyTo(aBytes, 4);
                    return aBytes;
                }
                case 0x6A:
                {
                    decimal aValue = decimal.Round((decimal)theValue, Scale, MidpointRounding.AwayFromZero);
                    var aMagnitude = new BigInteger(Math.Abs(aValue) * Pow10(Scale));
                    var aBytes = new byte[17];
                    aBytes[0] = (byte)(aValue < 0 ? 0 : 1);
                    aMagnitude.ToByteArray(true).CopyTo(aBytes, 1);
                    return aBytes;
                }
                case 0x6F:
                {
                    var aValue = (DateTime)theValue;
                    var aDays = (aValue.Date - new DateTime(1900, 1, 1)).Days;
                    if (MaxLength == 4)
                    {
                        var aShort = new byte[4];
                        BitConverter.GetBytes((ushort)aDays).CopyTo(aShort, 0);
                        BitConverter.GetBytes((ushort)Math.Round(aValue.TimeOfDay.TotalMinutes)).CopyTo(aShort, 2);
                        return aShort;
                    }
                    var aBytes = new byte[8];
                    BitConverter.GetBytes(aDays).CopyTo(aBytes, 0);
                    BitConverter.GetBytes((uint)Math.Round(aValue.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond)).CopyTo(aBytes, 4);
                    return aBytes;
                }
                case 0x28: return DateBytes((DateTime)theValue);
                case 0x29: return TimeBytes(((TimeSpan)theValue).Ticks);
                case 0x2A: { var aValue = (DateTime)theValue; return Concat(TimeBytes(aValue.TimeOfDay.Ticks), DateBytes(aValue)); }
                case 0x2B:
                {
                    var aValue = (DateTimeOffset)theValue;
                    return Concat(Concat(TimeBytes(aValue.UtcDateTime.TimeOfDay.Ticks), DateBytes(aValue.UtcDateTime)), BitConverter.GetBytes((short)aValue.Offset.TotalMinutes));
                }
                case 0x24: return ((Guid)theValue).ToByteArray();
                case 0xA5: case 0xAD: case 0x22: return (byte[])theValue;
                default:
                {
                    string aText = (string)theValue;
                    if (Code == 0xAF || Code == 0xEF) aText = aText.PadRight(IsUnicode ? MaxLength / 2 : MaxLength);
                    return IsUnicode ? Encoding.Unicode.GetBytes(aText) : Ansi.GetBytes(aText);
                }
            }
        }

        private static byte[] Concat(byte[] theFirst, byte[] theSecond)
        {
            var aBytes = new byte[theFirst.Length + theSecond.Length];
            theFirst.CopyTo(aBytes, 0);
            theSecond.CopyTo(aBytes, theFirst.Length);
            return aBytes;
        }

        private static byte[] DateBytes(DateTime theValue)
        {
            int aDays = (theValue.Date - DateTime.MinValue).Days;
            return new[] { (byte)aDays, (byte)(aDays >> 8), (byte)(aDays >> 16) };
        }

        private byte[] TimeBytes(long theTicks)
        {
            for (int i = Scale; i < 7; i++) theTicks /= 10;
            int aLength = Scale <= 2 ? 3 : Scale <= 4 ? 4 : 5;
            var aBytes = new byte[aLength];
            for (int i = 0; i < aLength; i++) aBytes[i] = (byte)(theTicks >> (8 * i));
            return aBytes;
        }

        /// <summary>Converts a value to the CLR type of this SQL type, as SQL Server's implicit conversions do.</summary>
        public object Convert(object theValue)
        {
            if (theValue == null || theValue is DBNull) return DBNull.Value;
            try
            {
                switch (Code)
                {
                    case 0x26:
                    {
                        object aValue = theValue is bool aBool ? (aBool ? 1 : 0) : theValue is string aText ? long.Parse(aText.Trim(), System.Globalization.CultureInfo.InvariantCulture) : theValue;
                        return MaxLength == 1 ? System.Convert.ToByte(aValue) : MaxLength == 2 ? System.Convert.ToInt16(aValue) : MaxLength == 4 ? System.Convert.ToInt32(aValue) : (object)System.Convert.ToInt64(aValue);
                    }
                    // Any string other than "0", "false" or "true" gives true in this stub, unlike
                    // SQL Server, which fails to convert a string such as 'abc' to bit.
                    case 0x68: return theValue is string aBit ? (aBit.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) || (aBit.Trim() != "0" && !aBit.Trim().Equals("false", StringComparison.OrdinalIgnoreCase))) : System.Convert.ToDecimal(theValue) != 0;
                    case 0x6D: return System.Convert.ToDouble(theValue, System.Globalization.CultureInfo.InvariantCulture);
                    case 0x6E: case 0x6A: return System.Convert.ToDecimal(theValue is bool b ? (b ? 1 : 0) : theValue, System.Globalization.CultureInfo.InvariantCulture);
                    case 0x6F: case 0x28: case 0x2A:
                        return theValue is DateTimeOffset aOffset ? aOffset.DateTime : theValue is DateOnly aDate ? aDate.ToDateTime(TimeOnly.MinValue) : System.Convert.ToDateTime(theValue, System.Globalization.CultureInfo.InvariantCulture);
                    case 0x29: return theValue is TimeOnly aTime ? aTime.ToTimeSpan() : theValue is TimeSpan ? theValue : TimeSpan.Parse(theValue.ToString());
                    case 0x2B: return theValue is DateTime aDateTime ? new DateTimeOffset(aDateTime, TimeSpan.Zero) : theValue;
                    case 0x24: return theValue is Guid ? theValue : Guid.Parse(theValue.ToString().Trim());
                    case 0xA5: case 0xAD: case 0x22: return theValue is byte[] ? theValue : Ansi.GetBytes(theValue.ToString());
                    default: return Text(theValue);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                // Every failed conversion raises error 245 here, and the message leaves out the
                // source type. SQL Server names the source type in error 245 and raises other
                // numbers for some targets, such as 241 for date and time strings and 8169 for
                // uniqueidentifier.
                throw new SqlError(245, "Conversion failed when converting the value '" + Text(theValue) + "' to data type " + Name + ".");
            }
        }

        /// <summary>A value as SQL Server shows it as text (upper-case GUIDs, invariant numbers).</summary>
        public static string Text(object theValue)
        {
            switch (theValue)
            {
                case Guid aGuid: return aGuid.ToString().ToUpperInvariant();
                case bool aBool: return aBool ? "1" : "0";
                case DateTime aDate: return aDate.ToString("yyyy-MM-dd HH:mm:ss.fffffff", System.Globalization.CultureInfo.InvariantCulture);
                case IFormattable aValue: return aValue.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
                case byte[] aBytes: return "0x" + System.Convert.ToHexString(aBytes);
                default: return theValue.ToString();
            }
        }
    }

    /// <summary>An error to send as a SQL Server ERROR token.</summary>
    public sealed class SqlError : Exception
    {
        public readonly int Number;
        public readonly byte Class;
        public SqlError(int theNumber, string theMessage, byte theClass = 16) : base(theMessage) { Number = theNumber; Class = theClass; }
    }

    /// <summary>Builds a response: tokens written into one message.</summary>
    public sealed class TokenWriter
    {
        public readonly MemoryStream Buffer = new MemoryStream();
        public readonly BinaryWriter Out;
        public TokenWriter() { Out = new BinaryWriter(Buffer, Encoding.Unicode); }

        public void BVarChar(string theText) { Out.Write((byte)(theText ?? "").Length); Out.Write(Encoding.Unicode.GetBytes(theText ?? "")); }
        public void UsVarChar(string theText) { Out.Write((ushort)theText.Length); Out.Write(Encoding.Unicode.GetBytes(theText)); }

        /// <summary>DONE (0xFD), DONEPROC (0xFE) or DONEINPROC (0xFF).</summary>
        public void Done(byte theToken, ushort theStatus, ushort theCommand, long theRowCount)
        {
            Out.Write(theToken);
            Out.Write(theStatus);
            Out.Write(theCommand);
            Out.Write(theRowCount);
        }

        public void EnvChange(byte theType, byte[] theNew, byte[] theOld)
        {
            Out.Write((byte)0xE3);
            Out.Write((ushort)(3 + theNew.Length + theOld.Length));
            Out.Write(theType);
            Out.Write((byte)theNew.Length); Out.Write(theNew);
            Out.Write((byte)theOld.Length); Out.Write(theOld);
        }

        public void EnvChange(byte theType, string theNew, string theOld)
        {
            var aNew = Encoding.Unicode.GetBytes(theNew);
            var anOld = Encoding.Unicode.GetBytes(theOld);
            Out.Write((byte)0xE3);
            Out.Write((ushort)(3 + aNew.Length + anOld.Length));
            Out.Write(theType);
            Out.Write((byte)theNew.Length); Out.Write(aNew);
            Out.Write((byte)theOld.Length); Out.Write(anOld);
        }

        /// <summary>ERROR (0xAA) or INFO (0xAB) token.</summary>
        public void Message(byte theToken, int theNumber, byte theClass, string theText, string theServer, int theLine)
        {
            var aBody = new TokenWriter();
            aBody.Out.Write(theNumber);
            // The state is always 1 and the procedure name is always empty in this stub, unlike
            // SQL Server, which sends the error's actual state and procedure.
            aBody.Out.Write((byte)1);
            aBody.Out.Write(theClass);
            aBody.UsVarChar(theText);
            aBody.BVarChar(theServer);
            aBody.BVarChar("");
            aBody.Out.Write(theLine);
            Out.Write(theToken);
            Out.Write((ushort)aBody.Buffer.Length);
            Out.Write(aBody.Buffer.ToArray());
        }

        /// <summary>COLMETADATA (0x81).</summary>
        public void ColumnMetadata(IList<(string Name, SqlType Type)> theColumns)
        {
            Out.Write((byte)0x81);
            Out.Write((ushort)theColumns.Count);
            foreach (var (aName, aType) in theColumns)
            {
                Out.Write(0);                      // user type
                // Every column is reported as nullable with user type 0 in this stub, unlike SQL
                // Server, which reports each column's real nullability.
                Out.Write((ushort)0x0009);         // nullable, read/write unknown
                aType.WriteTypeInfo(Out);
                // The table name of text, ntext and image columns is always the one-part name "t"
                // in this stub, unlike SQL Server, which sends the column's actual table name.
                if (aType.IsLong) { Out.Write((byte)1); UsVarChar("t"); }
                BVarChar(aName);
            }
        }

        public void Row(IList<(string Name, SqlType Type)> theColumns, object[] theValues)
        {
            Out.Write((byte)0xD1);
            for (int i = 0; i < theColumns.Count; i++) theColumns[i].Type.WriteValue(Out, theValues[i]);
        }

        public byte[] ToArray() { Out.Flush(); return Buffer.ToArray(); }
    }
}
