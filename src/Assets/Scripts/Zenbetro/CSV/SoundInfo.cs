/*
 * Serializable row pairing a sound's key and name with its clip, volumn, loop and maxCount.
 */
using System;
using UnityEngine;

/// <summary>
/// Sounds by Const.SoundType
/// </summary>
[Serializable]
public class CSVSoundInfo
{
    public int key;
    public string name;
    public float volumn;
    public bool loop;
    public int maxCount;
    public AudioClip clip;
}
