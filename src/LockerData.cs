/*
 * Serializable table of locker item values, one Item per category holding one int per item. The
 * constructor sizes each category from typesLenght, which needs at least typesCount entries, and
 * starts every value at zero.
 */
using UnityEngine;
using System;

[System.Serializable]
public class LockerData
{
    [Serializable]
    public class Item
    {
        public int[] item;
    }
    public Item[] type;

    public LockerData(int typesCount, int[] typesLenght)
    {
        type = new Item[typesCount];
        for (int i = 0; i < typesCount; i++)
        {
            type[i] = new Item();
            type[i].item = new int[typesLenght[i]];
            for (int j = 0; j < typesLenght[i]; j++)
            {
                type[i].item[j] = 0;
            }
        }
    }
}
