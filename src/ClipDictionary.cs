using System;
using UnityEngine;

/// <summary>
/// A sound played when a monitor reaches the given sprite-sheet frame.
/// </summary>
[Serializable]
public class ClipDictionary
{
    public int Frame;

    public AudioClip Clip;
}
