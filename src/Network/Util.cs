namespace Network
{
    public static class Util
    {
        /// <summary>
        /// True when s1 is newer than s2 in 16-bit sequence space, across wrap-around: 1 is newer
        /// than 65535, and 40000 is not newer than 5 (more than half the space apart).
        /// </summary>
        public static bool SequenceGreaterThan(ushort s1, ushort s2)
        {
            return ((s1 > s2) && (s1 - s2 <= 32768)) ||
                   ((s1 < s2) && (s2 - s1 > 32768));
        }

        public static bool SequenceLessThan(ushort s1, ushort s2)
        {
            return SequenceGreaterThan(s2, s1);
        }

        /// <summary>
        /// How many sequences current is ahead of baseline, counting forward across wrap-around:
        /// (10, 5) gives 5 and (3, 65534) gives 5.
        /// </summary>
        public static int BaselineDifference(ushort current, ushort baseline)
        {
            if (current >= baseline)
                return current - baseline;
            return current + 65536 - baseline;
        }

        /// <summary>
        /// Number of bits needed to write any value from 0 to range (0 needs none).
        /// </summary>
        public static int BitsRequired(uint range)
        {
            int bits = 0;
            while (range != 0)
            {
                bits++;
                range >>= 1;
            }
            return bits;
        }

        public static int BitsRequired(int min, int max)
        {
            return BitsRequired((uint)((long)max - min));
        }
    }
}
