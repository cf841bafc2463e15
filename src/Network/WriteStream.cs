namespace Network
{
    /// <summary>
    /// Bit packer over a buffer of uint words. Values are written from the lowest bit up and words
    /// go out little-endian, so the first 8 bits written are the first byte of GetData.
    /// </summary>
    public class WriteStream
    {
        uint[] buffer;
        ulong scratch;
        int scratchBits;
        int wordIndex;
        int bitsWritten;

        /// <summary>
        /// Starts writing at the beginning of buffer; its length in words bounds the packet.
        /// </summary>
        public void Start(uint[] buffer)
        {
            this.buffer = buffer;
            scratch = 0;
            scratchBits = 0;
            wordIndex = 0;
            bitsWritten = 0;
        }

        /// <summary>
        /// Writes the low bits (1 to 32) of value. Throws SerializeException past the end of the
        /// buffer.
        /// </summary>
        public void WriteBits(uint value, int bits)
        {
            if (bits <= 0)
                return;
            if (bitsWritten + bits > buffer.Length * 32)
                throw new SerializeException("write past end of buffer (" + buffer.Length * 4 + " bytes)");
            if (bits < 32)
                value &= (1u << bits) - 1;
            scratch |= (ulong)value << scratchBits;
            scratchBits += bits;
            bitsWritten += bits;
            if (scratchBits >= 32)
            {
                buffer[wordIndex++] = (uint)scratch;
                scratch >>= 32;
                scratchBits -= 32;
            }
        }

        public void WriteBool(bool value)
        {
            WriteBits(value ? 1u : 0u, 1);
        }

        /// <summary>
        /// Writes value in as few bits as min..max needs. A value outside the range throws
        /// SerializeException.
        /// </summary>
        public void WriteInt(int value, int min, int max)
        {
            if (value < min || value > max)
                throw new SerializeException("value " + value + " out of range [" + min + ", " + max + "]");
            WriteBits((uint)((long)value - min), Util.BitsRequired(min, max));
        }

        /// <summary>
        /// Flushes the last partial word into the buffer. Call before GetData.
        /// </summary>
        public void Finish()
        {
            if (scratchBits > 0)
                buffer[wordIndex] = (uint)scratch;
        }

        /// <summary>
        /// A new array with the bytes written so far, the last byte padded with zero bits.
        /// </summary>
        public byte[] GetData()
        {
            byte[] data = new byte[(bitsWritten + 7) / 8];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)(buffer[i >> 2] >> ((i & 3) * 8));
            }
            return data;
        }
    }
}
