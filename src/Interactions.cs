/*
 * Keeps a symmetric interaction table between cubes: one Entry per cube id, each holding a byte
 * flag per other cube id set to 1 or 0. AddInteraction and RemoveInteraction update both cubes'
 * entries, so a pair always reads the same from either side. Ids must be below NumCubes, or the
 * array access throws.
 */
using UnityEngine;

public class Interactions
{
    public class Entry
    {
        protected MultiplayerContextConfiguration configuration;

        public byte[] interactions;

        public Entry(MultiplayerContextConfiguration configuration)
        {
            // One flag per cube, all 0 (no interaction) until set.
            interactions = new byte[configuration.NumCubes];
        }

        public void AddInteraction(ushort id)
        {
            interactions[id] = 1;
        }

        public void RemoveInteraction(ushort id)
        {
            interactions[id] = 0;
        }
    }

    Entry[] entries;

    protected MultiplayerContextConfiguration configuration;

    public Interactions(MultiplayerContextConfiguration configuration)
    {
        this.configuration = configuration;
        
        entries = new Entry[configuration.NumCubes];
        for (int i = 0; i < configuration.NumCubes; i++)
        {
            if (entries[i] != null) continue;

            entries[i] = new Entry(configuration);
        }
    }

    /// <summary>
    /// Marks id1 in id2's entry and id2 in id1's entry; setting an existing pair again leaves it at
    /// 1.
    /// </summary>
    public void AddInteraction(ushort id1, ushort id2)
    {
        if (entries[id1] != null) entries[id1].AddInteraction(id2);
        if (entries[id2] != null) entries[id2].AddInteraction(id1);

    }

    public void RemoveInteraction(ushort id1, ushort id2)
    {
        if (entries[id1] != null) entries[id1].RemoveInteraction(id2);
        if (entries[id2] != null) entries[id2].RemoveInteraction(id1);

    }

    /// <summary>
    /// Returns the live Entry rather than a copy, so a caller's changes alter the table.
    /// </summary>
    public Entry GetInteractions(int cubeId)
    {
        return entries[cubeId];
    }
}
