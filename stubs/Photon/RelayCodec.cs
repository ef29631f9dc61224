// Stand-in for Photon PUN classic: the wire format shared by the relay and its clients (length-prefixed frames of typed values).
using System;
using System.IO;
using UnityEngine;

namespace Photon.Relay
{
    /// <summary>
    /// A message is an object[] whose first element is the operation name. Values keep their type:
    /// null, bool, byte, short, int, long, float, double, string, Vector2, Vector3, Quaternion,
    /// typed arrays of those and object[] (nested).
    /// </summary>
    internal static class RelayCodec
    {
        const byte NULL = 0, BOOL = 1, BYTE = 2, SHORT = 3, INT = 4, LONG = 5, FLOAT = 6, DOUBLE = 7,
                   STRING = 8, VECTOR2 = 9, VECTOR3 = 10, QUATERNION = 11, ARRAY = 12, ANY = 255;

        static readonly Type[] Types = { null, typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(long),
            typeof(float), typeof(double), typeof(string), typeof(Vector2), typeof(Vector3), typeof(Quaternion) };

        static byte TagOf(Type t)
        {
            int i = Array.IndexOf(Types, t);
            return i > 0 ? (byte)i : ANY;
        }

        public static void WriteFrame(Stream stream, object[] message)
        {
            var body = new MemoryStream();
            var w = new BinaryWriter(body);
            WriteValue(w, message);
            w.Flush();
            byte[] frame = new byte[4 + body.Length];
            BitConverter.TryWriteBytes(frame.AsSpan(0, 4), (int)body.Length);
            body.Position = 0;
            body.Read(frame, 4, (int)body.Length);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>Reads one frame; null at the end of the stream.</summary>
        public static object[] ReadFrame(BinaryReader r)
        {
            int length;
            try { length = r.ReadInt32(); }
            catch (EndOfStreamException) { return null; }
            if (length < 0 || length > 1 << 26) throw new InvalidDataException("Not a Photon relay frame");
            var body = new BinaryReader(new MemoryStream(r.ReadBytes(length)));
            return ReadValue(body) as object[];
        }

        static void WriteValue(BinaryWriter w, object v)
        {
            if (v == null) { w.Write(NULL); return; }
            if (v is Array a)
            {
                byte elem = TagOf(a.GetType().GetElementType());
                w.Write(ARRAY); w.Write(elem); w.Write(a.Length);
                if (v is byte[] bytes) { w.Write(bytes); return; }
                foreach (object e in a)
                {
                    if (elem == ANY) WriteValue(w, e); else WriteRaw(w, elem, e);
                }
                return;
            }
            byte tag = TagOf(v.GetType());
            // Any other type throws here, unlike PUN, whose serializer also takes Hashtable and
            // Dictionary values and types registered with PhotonPeer.RegisterType, such as
            // PhotonPlayer.
            if (tag == ANY) throw new ArgumentException("Photon stand-in cannot serialize a " + v.GetType().Name);
            w.Write(tag);
            WriteRaw(w, tag, v);
        }

        static void WriteRaw(BinaryWriter w, byte tag, object v)
        {
            switch (tag)
            {
                case BOOL: w.Write((bool)v); break;
                case BYTE: w.Write((byte)v); break;
                case SHORT: w.Write((short)v); break;
                case INT: w.Write((int)v); break;
                case LONG: w.Write((long)v); break;
                case FLOAT: w.Write((float)v); break;
                case DOUBLE: w.Write((double)v); break;
                case STRING: w.Write(v != null); if (v != null) w.Write((string)v); break;
                case VECTOR2: var v2 = (Vector2)v; w.Write(v2.x); w.Write(v2.y); break;
                case VECTOR3: var v3 = (Vector3)v; w.Write(v3.x); w.Write(v3.y); w.Write(v3.z); break;
                case QUATERNION: var q = (Quaternion)v; w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); break;
            }
        }

        static object ReadValue(BinaryReader r)
        {
            byte tag = r.ReadByte();
            if (tag == NULL) return null;
            if (tag != ARRAY) return ReadRaw(r, tag);
            byte elem = r.ReadByte();
            int n = r.ReadInt32();
            if (elem == BYTE) return r.ReadBytes(n);
            Array a = Array.CreateInstance(elem == ANY ? typeof(object) : Types[elem], n);
            for (int i = 0; i < n; i++) a.SetValue(elem == ANY ? ReadValue(r) : ReadRaw(r, elem), i);
            return a;
        }

        static object ReadRaw(BinaryReader r, byte tag)
        {
            switch (tag)
            {
                case BOOL: return r.ReadBoolean();
                case BYTE: return r.ReadByte();
                case SHORT: return r.ReadInt16();
                case INT: return r.ReadInt32();
                case LONG: return r.ReadInt64();
                case FLOAT: return r.ReadSingle();
                case DOUBLE: return r.ReadDouble();
                case STRING: return r.ReadBoolean() ? r.ReadString() : null;
                case VECTOR2: return new Vector2(r.ReadSingle(), r.ReadSingle());
                case VECTOR3: return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case QUATERNION: return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                default: throw new InvalidDataException("Unknown value tag " + tag);
            }
        }
    }
}
