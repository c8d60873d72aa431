using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The levels of one mastery tier, shown while the player is in that tier.
/// </summary>
public class MachineMasterySet : MonoBehaviour
{
    public string MasterySetName;
    public List<MasteryLevelState> Levels = new List<MasteryLevelState>();
}
