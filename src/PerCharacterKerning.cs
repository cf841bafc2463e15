/*
 * Serializable pair of a character, kept as a string, and its kerning value.
 */
using System;
using UnityEngine;

[Serializable]
public class PerCharacterKerning
{
    public PerCharacterKerning(string character, float kerning)
    {
        this.First = character;
        this.Second = kerning;
    }

    public PerCharacterKerning(char character, float kerning)
    {
        this.First = string.Empty + character;
        this.Second = kerning;
    }

    /// <summary>
    /// Returns First's first character; an empty First throws.
    /// </summary>
    public char GetChar()
    {
        return this.First[0];
    }

    public float GetKerningValue()
    {
        return this.Second;
    }

    public string First = string.Empty;

    public float Second;
}
