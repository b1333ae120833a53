using System;
using UnityEngine;

/// <summary>
/// Effect prefabs by Const.EffectType
/// </summary>
[Serializable]
public class CSVEffectInfo
{
    /// <summary>
    /// Unity serializes these public fields by name, so renaming one loses values already stored.
    /// </summary>
    public int key;
    public string name;
    public GameObject prefab;
}
