using System;
using UnityEngine;

/// <summary>
/// One entry of a sound manager's fxSounds list: the code a sound is played by, its clip and the
/// volume it is played at.
/// </summary>
[Serializable]
public class SoundName
{
    public string key;
    public AudioClip audioClip;
    [Range(0f, 1f)]
    public float volume = 1f;
}
