/*
 * Stores GameObjects under string keys in two parallel lists that the editor can fill like a
 * dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class VTextContainer : MonoBehaviour
{
    // an easy way to make a dictionary in the editor
    // http://answers.unity3d.com/questions/15355/editing-a-dictionarystring-gameobject-in-the-edito.html
    public List<string> _keys;
    public List<GameObject> _values;

	public VTextContainer ()
	{
			_keys = new List<string> ()
		{
			"HOME",
			"AWAY"
		};

		_values = new List<GameObject> ();
	}

    /// <summary>
    /// Returns the value at the first matching key's index, or null if the key is absent or its
    /// value is missing or null; keys HOME and AWAY with one value give null for "AWAY".
    /// </summary>
    public GameObject obtainPrefab(string name)
    {
        for (int i = 0; i < _keys.Count; i++)
        {
            if (_keys [i] == name) {
                if (i < _values.Count && _values [i] != null) {
                    return _values [i];
                }
                return null;
            }
        }
        return null;
    }
}
