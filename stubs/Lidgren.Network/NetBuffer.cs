// Stands in for Lidgren.Network's NetBuffer: a growable byte buffer written by Write and read
// back in the same order by the Read methods.
using System;
using System.Net;
using System.Text;

namespace Lidgren.Network
{
    public class NetBuffer
    {
        /// <summary>
        /// Every value in this stub is written and read as whole bytes, and Position counts bytes.
        /// Lidgren's NetBuffer packs values bit by bit and counts its read position in bits.
        /// </summary>
        internal byte[] Data = new byte[32];
        /// <summary>Bytes written so far.</summary>
        internal int LengthBytes;
        /// <summary>Next byte to read.</summary>
        internal int Position;

        public NetBuffer()
        {
        }

        internal NetBuffer(byte[] source, int count)
        {
            Data = new byte[Math.Max(count, 1)];
            Buffer.BlockCopy(source, 0, Data, 0, count);
            LengthBytes = count;
        }

        #region Writing
        public void Write(byte source)
        {
            EnsureCapacity(1);
            Data[LengthBytes++] = source;
        }

        /// <summary>UTF-8, after its byte length as a 7-bit variable-length number; null is written as empty.</summary>
        public void Write(string source)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(source ?? "");
            WriteVariableUInt32((uint)bytes.Length);
            WriteBytes(bytes, 0, bytes.Length);
        }

        internal void WriteBytes(byte[] source, int offset, int count)
        {
            EnsureCapacity(count);
            Buffer.BlockCopy(source, offset, Data, LengthBytes, count);
            LengthBytes += count;
        }

        internal void WriteUInt16(ushort source)
        {
            Write((byte)source);
            Write((byte)(source >> 8));
        }

        internal void WriteUInt32(uint source)
        {
            WriteUInt16((ushort)source);
            WriteUInt16((ushort)(source >> 16));
        }

        internal void WriteInt64(long source)
        {
            WriteUInt32((uint)source);
            WriteUInt32((uint)(source >> 32));
        }

        internal void WriteVariableUInt32(uint source)
        {
            while (source >= 0x80)
            {
                Write((byte)(source | 0x80));
                source >>= 7;
            }
            Write((byte)source);
        }

        /// <summary>Address length, address bytes, then the port.</summary>
        internal void Write(IPEndPoint source)
        {
            byte[] address = source.Address.GetAddressBytes();
            Write((byte)address.Length);
            WriteBytes(address, 0, address.Length);
            WriteUInt16((ushort)source.Port);
        }

        private void EnsureCapacity(int extra)
        {
            if (LengthBytes + extra <= Data.Length)
                return;
            byte[] grown = new byte[Math.Max(Data.Length * 2, LengthBytes + extra)];
            Buffer.BlockCopy(Data, 0, grown, 0, LengthBytes);
            Data = grown;
        }

        /// <summary>Empties the buffer for reuse.</summary>
        internal void Reset()
        {
            LengthBytes = 0;
            Position = 0;
        }

        internal byte[] ToArray()
        {
            byte[] result = new byte[LengthBytes];
            Buffer.BlockCopy(Data, 0, result, 0, LengthBytes);
            return result;
        }
        #endregion

        #region Reading
        public byte ReadByte()
        {
            CheckRead(1);
            return Data[Position++];
        }

        public string ReadString()
        {
            int length = (int)ReadVariableUInt32();
            CheckRead(length);
            string result = Encoding.UTF8.GetString(Data, Position, length);
            Position += length;
            return result;
        }

        public IPEndPoint ReadIPEndPoint()
        {
            byte[] address = ReadBytes(ReadByte());
            return new IPEndPoint(new IPAddress(address), ReadUInt16());
        }

        internal byte[] ReadBytes(int count)
        {
            CheckRead(count);
            byte[] result = new byte[count];
            Buffer.BlockCopy(Data, Position, result, 0, count);
            Position += count;
            return result;
        }

        internal ushort ReadUInt16()
        {
            return (ushort)(ReadByte() | (ReadByte() << 8));
        }

        internal uint ReadUInt32()
        {
            return ReadUInt16() | ((uint)ReadUInt16() << 16);
        }

        internal long ReadInt64()
        {
            return ReadUInt32() | ((long)ReadUInt32() << 32);
        }

        internal uint ReadVariableUInt32()
        {
            uint result = 0;
            for (int shift = 0; shift < 35; shift += 7)
            {
                byte part = ReadByte();
                result |= (uint)(part & 0x7F) << shift;
                if ((part & 0x80) == 0)
                    return result;
            }
            throw new NetException("Malformed variable-length number in buffer");
        }

        internal int RemainingBytes { get { return LengthBytes - Position; } }

        private void CheckRead(int count)
        {
            if (count < 0 || Position + count > LengthBytes)
                throw new NetException("Attempted to read past the end of the buffer");
        }
        #endregion
    }
}
