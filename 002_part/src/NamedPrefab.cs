using System;
using UnityEngine;

/// <summary>
/// A prefab that a view looks up by name.
/// </summary>
[Serializable]
public class NamedPrefab
{
    public string Name;
    public GameObject Prefab;
    public bool AlwaysShowOnLine;
}
