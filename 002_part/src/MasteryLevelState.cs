using System;
using UnityEngine;

/// <summary>
/// How one mastery level shows: one object once it is achieved, another until then.
/// </summary>
[Serializable]
public class MasteryLevelState
{
    public GameObject StateAchieved;
    public GameObject StateUnachieved;
}
