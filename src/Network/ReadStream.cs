namespace Network
{
    /// <summary>
    /// Reads what WriteStream wrote: the bytes are gathered into uint words (little-endian) and
    /// values are taken from the lowest bit up. Reading past the end of the data throws
    /// SerializeException.
    /// </summary>
    public class ReadStream
    {
        uint[] words = new uint[0];
        int totalBits;
        int bitsRead;

        /// <summary>
        /// Starts reading at the beginning of data. The array may be longer than the packet (a
        /// receive buffer); packets are self-delimiting.
        /// </summary>
        public void Start(byte[] data)
        {
            int numWords = (data.Length + 3) / 4;
            if (words.Length < numWords + 1)
                words = new uint[numWords + 1];
            for (int i = 0; i < words.Length; i++)
            {
                words[i] = 0;
            }
            for (int i = 0; i < data.Length; i++)
            {
                words[i >> 2] |= (uint)data[i] << ((i & 3) * 8);
            }
            totalBits = data.Length * 8;
            bitsRead = 0;
        }

        public uint ReadBits(int bits)
        {
            if (bits <= 0)
                return 0;
            if (bitsRead + bits > totalBits)
                throw new SerializeException("read past end of data (" + totalBits / 8 + " bytes)");
            int word = bitsRead >> 5;
            int offset = bitsRead & 31;
            ulong both = words[word] | ((ulong)words[word + 1] << 32);
            uint value = (uint)(both >> offset);
            if (bits < 32)
                value &= (1u << bits) - 1;
            bitsRead += bits;
            return value;
        }

        public bool ReadBool()
        {
            return ReadBits(1) != 0;
        }

        /// <summary>
        /// Reads a value written with WriteInt(value, min, max); a value above max throws
        /// SerializeException (corrupt data).
        /// </summary>
        public int ReadInt(int min, int max)
        {
            long value = (long)min + ReadBits(Util.BitsRequired(min, max));
            if (value > max)
                throw new SerializeException("value " + value + " out of range [" + min + ", " + max + "]");
            return (int)value;
        }

        /// <summary>
        /// Ends reading; nothing is held open, so the next Start may follow at once.
        /// </summary>
        public void Finish()
        {
        }
    }
}
