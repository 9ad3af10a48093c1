// Stand-in for MTools (the maker's helper library): MBinaryReader/MBinaryWriter, binary files
// in little-endian order. int = 4 bytes, float = 4 bytes (IEEE single). A string is an int
// count of chars followed by that many chars, each a 2-byte UTF-16 code unit; Write(string) and
// WriteCharArrayAsString write it, ReadString and ReadCharArrayAsString read it, ReadCharArray(n)
// reads n such chars. A null string is written as an empty one.
using System.IO;
using System.Text;

namespace MTools
{
    public class MBinaryReader
    {
        private BinaryReader mReader;

        // false when the file is missing or cannot be opened
        public bool Open(string path)
        {
            Close();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return false;
            }
            try
            {
                mReader = new BinaryReader(File.OpenRead(path));
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public bool IsOpen() => mReader != null;

        public void Close()
        {
            if (mReader != null)
            {
                mReader.Dispose();
                mReader = null;
            }
        }

        public int ReadInt() => mReader.ReadInt32();

        public float ReadFloat() => mReader.ReadSingle();

        public char[] ReadCharArray(int length)
        {
            char[] chars = new char[length];
            for (int i = 0; i < length; i++)
            {
                chars[i] = (char)mReader.ReadUInt16();
            }
            return chars;
        }

        public string ReadCharArrayAsString()
        {
            int length = ReadInt();
            if (length < 0)
            {
                throw new IOException("MBinaryReader: negative string length");
            }
            return new string(ReadCharArray(length));
        }

        public string ReadString() => ReadCharArrayAsString();
    }

    public class MBinaryWriter
    {
        private BinaryWriter mWriter;
        private bool mBinaryStrings;

        // Creates or truncates the file at path. binary: strings in the binary string format
        // (GameFile passes true); false writes them as plain UTF-8 text with no length, for the
        // text reports of PrintTotalObjectInfo. createDirectory: create a missing parent folder
        // (both callers pass true); when false and the folder is missing, Open fails.
        public bool Open(string path, bool binary, bool createDirectory)
        {
            Close();
            try
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(path));
                if (createDirectory)
                {
                    Directory.CreateDirectory(dir);
                }
                mWriter = new BinaryWriter(File.Create(path));
                mBinaryStrings = binary;
                return true;
            }
            catch (System.Exception)
            {
                mWriter = null;
                return false;
            }
        }

        public bool isOpen() => mWriter != null;

        public void Close()
        {
            if (mWriter != null)
            {
                mWriter.Dispose();
                mWriter = null;
            }
        }

        public void Write(int v) => mWriter.Write(v);

        public void Write(float v) => mWriter.Write(v);

        public void Write(string v)
        {
            v = v ?? string.Empty;
            if (!mBinaryStrings)
            {
                mWriter.Write(Encoding.UTF8.GetBytes(v));
                return;
            }
            mWriter.Write(v.Length);
            for (int i = 0; i < v.Length; i++)
            {
                mWriter.Write((ushort)v[i]);
            }
        }

        public void WriteCharArrayAsString(string v) => Write(v);
    }
}
