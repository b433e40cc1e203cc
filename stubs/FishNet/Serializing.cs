// Stand-in for FishNet (networking library): Writer and Reader over real little-endian bytes.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;
using FishNet.Managing;
using FishNet.Serializing.Generated;
using UnityEngine;

namespace FishNet.Serializing
{
    public class Writer
    {
        private byte[] buffer = new byte[64];

        public int Position { get; set; }
        public int Length { get; private set; }
        public NetworkManager NetworkManager { get; set; }

        public void Reset()
        {
            Position = 0;
            Length = 0;
        }

        public byte[] GetBuffer() => buffer;
        public ArraySegment<byte> GetArraySegment() => new ArraySegment<byte>(buffer, 0, Length);

        private Span<byte> Reserve(int count)
        {
            if (Position + count > buffer.Length)
            {
                Array.Resize(ref buffer, Math.Max(buffer.Length * 2, Position + count));
            }
            var span = new Span<byte>(buffer, Position, count);
            Position += count;
            if (Position > Length)
            {
                Length = Position;
            }
            return span;
        }

        public void WriteByte(byte value) => Reserve(1)[0] = value;
        public void WriteSByte(sbyte value) => WriteByte((byte)value);
        public void WriteBoolean(bool value) => WriteByte(value ? (byte)1 : (byte)0);
        public void WriteBytes(byte[] value, int offset, int count) => new ReadOnlySpan<byte>(value, offset, count).CopyTo(Reserve(count));
        public void WriteInt16(short value) => BinaryPrimitives.WriteInt16LittleEndian(Reserve(2), value);
        public void WriteUInt16(ushort value) => BinaryPrimitives.WriteUInt16LittleEndian(Reserve(2), value);
        public void WriteInt32(int value) => BinaryPrimitives.WriteInt32LittleEndian(Reserve(4), value);
        public void WriteUInt32(uint value) => BinaryPrimitives.WriteUInt32LittleEndian(Reserve(4), value);
        public void WriteInt64(long value) => BinaryPrimitives.WriteInt64LittleEndian(Reserve(8), value);
        public void WriteUInt64(ulong value) => BinaryPrimitives.WriteUInt64LittleEndian(Reserve(8), value);
        public void WriteSingle(float value) => BinaryPrimitives.WriteSingleLittleEndian(Reserve(4), value);
        public void WriteDouble(double value) => BinaryPrimitives.WriteDoubleLittleEndian(Reserve(8), value);

        public void WriteString(string value)
        {
            if (value == null)
            {
                WriteInt32(-1);
                return;
            }
            var bytes = Encoding.UTF8.GetBytes(value);
            WriteInt32(bytes.Length);
            WriteBytes(bytes, 0, bytes.Length);
        }

        public void WriteVector2(Vector2 value)
        {
            WriteSingle(value.x);
            WriteSingle(value.y);
        }

        public void WriteVector3(Vector3 value)
        {
            WriteSingle(value.x);
            WriteSingle(value.y);
            WriteSingle(value.z);
        }

        public void WriteQuaternion(Quaternion value)
        {
            WriteSingle(value.x);
            WriteSingle(value.y);
            WriteSingle(value.z);
            WriteSingle(value.w);
        }

        public void WriteList<T>(List<T> value)
        {
            if (value == null)
            {
                WriteInt32(-1);
                return;
            }
            WriteInt32(value.Count);
            foreach (var item in value)
            {
                Write(item);
            }
        }

        public void Write<T>(T value)
        {
            object v = value;
            switch (v)
            {
                case Enum e: WriteInt64(Convert.ToInt64(e)); return;
                case byte b: WriteByte(b); return;
                case sbyte sb: WriteSByte(sb); return;
                case bool bo: WriteBoolean(bo); return;
                case short s: WriteInt16(s); return;
                case ushort us: WriteUInt16(us); return;
                case int i: WriteInt32(i); return;
                case uint ui: WriteUInt32(ui); return;
                case long l: WriteInt64(l); return;
                case ulong ul: WriteUInt64(ul); return;
                case float f: WriteSingle(f); return;
                case double d: WriteDouble(d); return;
                case Vector2 v2: WriteVector2(v2); return;
                case Vector3 v3: WriteVector3(v3); return;
                case Quaternion q: WriteQuaternion(q); return;
            }
            if (typeof(T) == typeof(string))
            {
                WriteString((string)v);
                return;
            }
            GeneratedSerializers.GetWriter<T>()(this, value);
        }
    }

    public class Reader
    {
        private readonly byte[] buffer;
        private readonly int offset;

        public int Position { get; set; }
        public int Length { get; }
        public int Remaining => Length - Position;
        public NetworkManager NetworkManager { get; set; }

        public Reader(byte[] bytes, NetworkManager networkManager = null) : this(new ArraySegment<byte>(bytes), networkManager)
        {
        }

        public Reader(ArraySegment<byte> segment, NetworkManager networkManager = null)
        {
            buffer = segment.Array;
            offset = segment.Offset;
            Length = segment.Count;
            NetworkManager = networkManager;
        }

        private ReadOnlySpan<byte> Take(int count)
        {
            if (count < 0 || Position + count > Length)
            {
                throw new EndOfStreamException($"Reader: cannot read {count} bytes at {Position} of {Length}.");
            }
            var span = new ReadOnlySpan<byte>(buffer, offset + Position, count);
            Position += count;
            return span;
        }

        public byte ReadByte() => Take(1)[0];
        public sbyte ReadSByte() => (sbyte)ReadByte();
        public bool ReadBoolean() => ReadByte() != 0;
        public byte[] ReadBytes(int count) => Take(count).ToArray();
        public short ReadInt16() => BinaryPrimitives.ReadInt16LittleEndian(Take(2));
        public ushort ReadUInt16() => BinaryPrimitives.ReadUInt16LittleEndian(Take(2));
        public int ReadInt32() => BinaryPrimitives.ReadInt32LittleEndian(Take(4));
        public uint ReadUInt32() => BinaryPrimitives.ReadUInt32LittleEndian(Take(4));
        public long ReadInt64() => BinaryPrimitives.ReadInt64LittleEndian(Take(8));
        public ulong ReadUInt64() => BinaryPrimitives.ReadUInt64LittleEndian(Take(8));
        public float ReadSingle() => BinaryPrimitives.ReadSingleLittleEndian(Take(4));
        public double ReadDouble() => BinaryPrimitives.ReadDoubleLittleEndian(Take(8));

        public string ReadString()
        {
            var size = ReadInt32();
            return size < 0 ? null : Encoding.UTF8.GetString(Take(size));
        }

        public Vector2 ReadVector2() => new Vector2(ReadSingle(), ReadSingle());
        public Vector3 ReadVector3() => new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
        public Quaternion ReadQuaternion() => new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());

        public int ReadList<T>(ref List<T> collection)
        {
            var count = ReadInt32();
            if (count < 0)
            {
                collection = null;
                return count;
            }
            if (collection == null)
            {
                collection = new List<T>(count);
            }
            else
            {
                collection.Clear();
            }
            for (var i = 0; i < count; i++)
            {
                collection.Add(Read<T>());
            }
            return count;
        }

        public T Read<T>()
        {
            var type = typeof(T);
            if (type.IsEnum)
            {
                return (T)Enum.ToObject(type, ReadInt64());
            }
            object v;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte: v = ReadByte(); break;
                case TypeCode.SByte: v = ReadSByte(); break;
                case TypeCode.Boolean: v = ReadBoolean(); break;
                case TypeCode.Int16: v = ReadInt16(); break;
                case TypeCode.UInt16: v = ReadUInt16(); break;
                case TypeCode.Int32: v = ReadInt32(); break;
                case TypeCode.UInt32: v = ReadUInt32(); break;
                case TypeCode.Int64: v = ReadInt64(); break;
                case TypeCode.UInt64: v = ReadUInt64(); break;
                case TypeCode.Single: v = ReadSingle(); break;
                case TypeCode.Double: v = ReadDouble(); break;
                case TypeCode.String: v = ReadString(); break;
                default:
                    if (type == typeof(Vector2)) v = ReadVector2();
                    else if (type == typeof(Vector3)) v = ReadVector3();
                    else if (type == typeof(Quaternion)) v = ReadQuaternion();
                    else return GeneratedSerializers.GetReader<T>()(this);
                    break;
            }
            return (T)v;
        }
    }
}
