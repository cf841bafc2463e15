/*
 * Dictionary-like store kept as two parallel lists so Unity can serialize it; index i of keys
 * pairs with index i of values. Every lookup is a linear scan. Set and Remove keep the pairing by
 * touching the same index in both lists.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SerializedDictionary<Key, Value>
{
    [SerializeField] private List<Key> keys = new List<Key>();
    [SerializeField] private List<Value> values = new List<Value>();

    public int Count { get { return keys.Count; } }

    public void Remove(Key key)
    {
        if (!keys.Contains(key))
            return;

        int i = keys.IndexOf(key);

        keys.RemoveAt(i);
        values.RemoveAt(i);
    }

    public bool TryGetValue(Key key, out Value value)
    {
        // If the lists ever differ in length, the pairing is lost, so both are wiped and the
        // lookup reports a miss. Get does not run this check.
        if (keys.Count != values.Count)
        {
            keys.Clear();
            values.Clear();

            value = default(Value);

            return false;
        }

        if (!keys.Contains(key))
        {
            value = default(Value);
            return false;
        }

        int i = keys.IndexOf(key);
        value = values[i];

        return true;
    }

    public Value Get(Key key)
    {
        if (!keys.Contains(key))
            return default(Value);

        int i = keys.IndexOf(key);

        return values[i];
    }

    public void Set(Key key, Value value)
    {
        if (!keys.Contains(key))
        {
            keys.Add(key);
            values.Add(value);

            return;
        }

        int i = keys.IndexOf(key);

        values[i] = value;
    }
}
