using Network;

/// <summary>
/// The cube states of the last Size packets of one connection, by packet sequence: what was sent
/// (to find the states of an acked packet) or what was received (to rebuild deltas against a
/// baseline). An entry counts only under the reset sequence it was added with.
/// </summary>
public class DeltaBuffer
{
    public const int Size = 256;

    class Entry : ISequenceBuffer32Entry
    {
        public ushort resetSequence;
        public int numCubes;
        public int[] cubeLookup;                // index into cubeIds/cubeState by cube id, -1 if absent
        public int[] cubeIds;
        public CubeState[] cubeState;
    }

    SequenceBuffer32<Entry> packets = new SequenceBuffer32<Entry>(Size);

    public DeltaBuffer(MultiplayerContextConfiguration configuration)
    {
        foreach (Entry entry in packets.Entries)
        {
            entry.cubeLookup = new int[configuration.NumCubes];
            entry.cubeIds = new int[configuration.NumCubes];
            entry.cubeState = new CubeState[configuration.NumCubes];
        }
    }

    /// <summary>
    /// Starts an empty entry for this packet, replacing whatever the slot held.
    /// </summary>
    public bool AddPacket(ushort sequence, ushort resetSequence)
    {
        Entry entry = packets.Insert(sequence);
        entry.resetSequence = resetSequence;
        entry.numCubes = 0;
        for (int i = 0; i < entry.cubeLookup.Length; i++)
        {
            entry.cubeLookup[i] = -1;
        }
        return true;
    }

    /// <summary>
    /// Adds (or replaces) one cube's state in the entry of this packet. False when the packet was
    /// not added or the cube id is out of range.
    /// </summary>
    public bool AddCubeState(ushort sequence, int cubeId, ref CubeState cubeState)
    {
        Entry entry = packets.Find(sequence);
        if (entry == null || cubeId < 0 || cubeId >= entry.cubeLookup.Length)
            return false;
        int index = entry.cubeLookup[cubeId];
        if (index < 0)
        {
            index = entry.numCubes++;
            entry.cubeLookup[cubeId] = index;
            entry.cubeIds[index] = cubeId;
        }
        entry.cubeState[index] = cubeState;
        return true;
    }

    public bool GetCubeState(ushort sequence, ushort resetSequence, int cubeId, ref CubeState cubeState)
    {
        Entry entry = packets.Find(sequence);
        if (entry == null || entry.resetSequence != resetSequence || cubeId < 0 || cubeId >= entry.cubeLookup.Length)
            return false;
        int index = entry.cubeLookup[cubeId];
        if (index < 0)
            return false;
        cubeState = entry.cubeState[index];
        return true;
    }

    /// <summary>
    /// The cubes stored for this packet; the arrays belong to the buffer and hold numCubes
    /// entries that are valid until the slot is reused.
    /// </summary>
    public bool GetPacketData(ushort sequence, ushort resetSequence, out int numCubes, out int[] cubeIds, out CubeState[] cubeState)
    {
        Entry entry = packets.Find(sequence);
        if (entry == null || entry.resetSequence != resetSequence)
        {
            numCubes = 0;
            cubeIds = null;
            cubeState = null;
            return false;
        }
        numCubes = entry.numCubes;
        cubeIds = entry.cubeIds;
        cubeState = entry.cubeState;
        return true;
    }

    public void Reset()
    {
        packets.Reset();
    }
}
