using System.Collections.Generic;
using Engine;
using UnityEngine;

/// <summary>
/// Shows a machine's wild bursts: the burst on each point, and a wild on each cell a burst
/// covers, kept until the next spin clears them.
/// </summary>
public class WildBurstFeatureView : MonoBehaviour
{
    public SimpleTransition BurstTransition;
    public float SpawnInterval;

    private readonly List<GameObject> m_instances = new List<GameObject>();

    /// <summary>
    /// The cells that show a burst's wild.
    /// </summary>
    public List<Point> WildBurstVFXPoints { get; private set; } = new List<Point>();

    public void AddVFX(GameObject element, Point point)
    {
        m_instances.Add(element);
        WildBurstVFXPoints.Add(point);
    }

    public void CleanUp()
    {
        foreach (GameObject instance in m_instances)
        {
            Destroy(instance);
        }
        m_instances.Clear();
        WildBurstVFXPoints.Clear();
    }
}
