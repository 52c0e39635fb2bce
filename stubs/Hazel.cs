// Stand-in for the game's network library (Hazel): messages are real bytes, written with a
// MessageWriter and read back with a MessageReader.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hazel
{
    public enum SendOption : byte { None, Reliable }

    public class MessageWriter
    {
        private readonly List<byte> buffer = new List<byte>();
        private readonly Action<byte[]> send;
        public MessageWriter(Action<byte[]> send) { this.send = send; }
        public void Write(byte value) => buffer.Add(value);
        public void Write(byte[] bytes) => buffer.AddRange(bytes);
        public void EndMessage() => send(buffer.ToArray());
    }

    public class MessageReader
    {
        private readonly byte[] buffer;
        private int position;
        public MessageReader(byte[] buffer) { this.buffer = buffer; }
        public byte ReadByte() => buffer[position++];
        public bool ReadBoolean() => ReadByte() != 0;
        public byte[] ReadRest() => buffer.Skip(position).ToArray();
    }
}
