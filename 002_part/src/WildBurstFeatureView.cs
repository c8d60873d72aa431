using System.Collections.Generic;
using Engine;
using UnityEngine;

/// <summary>
/// Shows a machine's wild bursts: the cells the last burst turned wild.
/// </summary>
public class WildBurstFeatureView : MonoBehaviour
{
    public List<Point> WildBurstVFXPoints = new List<Point>();
}
