// Stand-in for the NBT library: the tags, each written and read in the standard binary NBT format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NBT.Tags
{
    /// <summary>
    /// Tag is the base of five tag kinds (byte, int, string, int array and compound), with ids 1,
    /// 3, 8, 11 and 10. Ints and string lengths are written big-endian, so 258 becomes 00 00 01 02,
    /// and strings are UTF-8 after a two-byte length. A compound writes each entry as id byte, name
    /// and payload, then a zero byte; ReadPayload reads ids until that zero, recursing into each
    /// child. Short input throws EndOfStreamException, an unknown id throws InvalidDataException,
    /// and the explicit casts throw when Value is another type.
    /// </summary>
    public abstract class Tag
    {
        public abstract object Value { get; }

        internal abstract byte Id { get; }

        public virtual Tag this[string name]
        {
            get { throw new InvalidOperationException("Tag nemá pomenované položky."); }
        }

        public virtual Tag this[int index]
        {
            get { throw new InvalidOperationException("Tag nemá položky."); }
        }

        public static explicit operator int(Tag tag) { return (int)tag.Value; }
        public static explicit operator byte(Tag tag) { return (byte)tag.Value; }
        public static explicit operator string(Tag tag) { return (string)tag.Value; }
        public static explicit operator int[](Tag tag) { return (int[])tag.Value; }

        internal abstract void WritePayload(BinaryWriter writer);

        internal static void WriteInt(BinaryWriter writer, int value)
        {
            writer.Write(new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
        }

        internal static int ReadInt(BinaryReader reader)
        {
            byte[] b = ReadBytes(reader, 4);
            return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
        }

        internal static void WriteString(BinaryWriter writer, string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            writer.Write(new byte[] { (byte)(bytes.Length >> 8), (byte)bytes.Length });
            writer.Write(bytes);
        }

        internal static string ReadString(BinaryReader reader)
        {
            byte[] length = ReadBytes(reader, 2);
            return Encoding.UTF8.GetString(ReadBytes(reader, (length[0] << 8) | length[1]));
        }

        private static byte[] ReadBytes(BinaryReader reader, int count)
        {
            byte[] bytes = reader.ReadBytes(count);
            if (bytes.Length != count)
                throw new EndOfStreamException("Súbor NBT je neúplný.");
            return bytes;
        }

        internal static Tag ReadPayload(BinaryReader reader, byte id)
        {
            switch (id)
            {
                case 1: return new TagByte(ReadBytes(reader, 1)[0]);
                case 3: return new TagInt(ReadInt(reader));
                case 8: return new TagString(ReadString(reader));
                case 10:
                    TagCompound compound = new TagCompound();
                    for (byte child = ReadBytes(reader, 1)[0]; child != 0; child = ReadBytes(reader, 1)[0])
                    {
                        string name = ReadString(reader);
                        compound.Add(name, ReadPayload(reader, child));
                    }
                    return compound;
                case 11:
                    int[] values = new int[ReadInt(reader)];
                    for (int i = 0; i < values.Length; i++)
                        values[i] = ReadInt(reader);
                    return new TagIntArray(values);
                default:
                    throw new InvalidDataException("Neznámy typ tagu NBT: " + id);
            }
        }
    }

    public class TagByte : Tag
    {
        private byte value;

        public TagByte(byte value) { this.value = value; }

        public override object Value { get { return value; } }
        internal override byte Id { get { return 1; } }
        internal override void WritePayload(BinaryWriter writer) { writer.Write(value); }
    }

    public class TagInt : Tag
    {
        private int value;

        public TagInt(int value) { this.value = value; }

        public override object Value { get { return value; } }
        internal override byte Id { get { return 3; } }
        internal override void WritePayload(BinaryWriter writer) { WriteInt(writer, value); }
    }

    public class TagString : Tag
    {
        private string value;

        public TagString(string value) { this.value = value; }

        public override object Value { get { return value; } }
        internal override byte Id { get { return 8; } }
        internal override void WritePayload(BinaryWriter writer) { WriteString(writer, value); }
    }

    public class TagIntArray : Tag
    {
        private int[] value;

        public TagIntArray(int[] value) { this.value = value; }

        public override object Value { get { return value; } }
        internal override byte Id { get { return 11; } }

        internal override void WritePayload(BinaryWriter writer)
        {
            WriteInt(writer, value.Length);
            foreach (int item in value)
                WriteInt(writer, item);
        }
    }

    public class TagCompound : Tag, IEnumerable<KeyValuePair<string, Tag>>
    {
        private List<KeyValuePair<string, Tag>> entries = new List<KeyValuePair<string, Tag>>();

        public override object Value { get { return this; } }
        internal override byte Id { get { return 10; } }
        public int Count { get { return entries.Count; } }

        public override Tag this[string name]
        {
            get
            {
                int i = IndexOf(name);
                if (i < 0)
                    throw new KeyNotFoundException("Tag " + name + " neexistuje.");
                return entries[i].Value;
            }
        }

        public override Tag this[int index]
        {
            get { return entries[index].Value; }
        }

        /// <summary>
        /// Adds the tag, or replaces the tag of that name in its place.
        /// </summary>
        public void Add(string name, Tag tag)
        {
            int i = IndexOf(name);
            if (i < 0)
                entries.Add(new KeyValuePair<string, Tag>(name, tag));
            else
                entries[i] = new KeyValuePair<string, Tag>(name, tag);
        }

        private int IndexOf(string name)
        {
            return entries.FindIndex(e => e.Key == name);
        }

        internal override void WritePayload(BinaryWriter writer)
        {
            foreach (KeyValuePair<string, Tag> entry in entries)
            {
                writer.Write(entry.Value.Id);
                WriteString(writer, entry.Key);
                entry.Value.WritePayload(writer);
            }
            writer.Write((byte)0);
        }

        public IEnumerator<KeyValuePair<string, Tag>> GetEnumerator() { return entries.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
