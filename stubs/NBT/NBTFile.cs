// Stand-in for the NBT library: a file holding one named root compound, uncompressed.
using System.IO;
using NBT.Tags;

namespace NBT.IO
{
    public class NBTFile
    {
        public TagCompound RootTag { get; private set; }

        public NBTFile()
        {
            RootTag = new TagCompound();
        }

        public void Load(string path)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                if (reader.ReadByte() != 10)
                    throw new InvalidDataException("Súbor NBT nezačína tagom compound.");
                Tag.ReadString(reader);
                RootTag = (TagCompound)Tag.ReadPayload(reader, 10);
            }
        }

        public void Save(string path)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write((byte)10);
                Tag.WriteString(writer, "");
                RootTag.WritePayload(writer);
            }
        }
    }
}
