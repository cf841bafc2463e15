namespace Network
{
    /// <summary>
    /// Fixed ring of preallocated entries keyed by a 32-bit sequence number (16-bit sequences are
    /// stored widened). A slot is sequence % size, so a newer sequence overwrites the one size
    /// before it.
    /// </summary>
    public class SequenceBuffer32<T> where T : class, ISequenceBuffer32Entry, new()
    {
        public T[] Entries;
        uint[] sequences;
        bool[] exists;

        public SequenceBuffer32(int size)
        {
            Entries = new T[size];
            sequences = new uint[size];
            exists = new bool[size];
            for (int i = 0; i < size; i++)
            {
                Entries[i] = new T();
            }
        }

        /// <summary>
        /// Claims the slot of this sequence and returns its entry, which keeps its old contents
        /// for the caller to overwrite.
        /// </summary>
        public T Insert(uint sequence)
        {
            int index = (int)(sequence % (uint)Entries.Length);
            sequences[index] = sequence;
            exists[index] = true;
            return Entries[index];
        }

        /// <summary>
        /// The entry stored under exactly this sequence, or null.
        /// </summary>
        public T Find(uint sequence)
        {
            int index = (int)(sequence % (uint)Entries.Length);
            if (exists[index] && sequences[index] == sequence)
                return Entries[index];
            return null;
        }

        public void Remove(uint sequence)
        {
            int index = (int)(sequence % (uint)Entries.Length);
            if (exists[index] && sequences[index] == sequence)
                exists[index] = false;
        }

        public void Reset()
        {
            for (int i = 0; i < exists.Length; i++)
            {
                exists[i] = false;
            }
        }
    }
}
