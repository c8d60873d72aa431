using UnityEngine;

/// <summary>
/// Base of a machine's screens under the machine root.
/// </summary>
public class SimpleMachineFeature : MonoBehaviour
{
    public SimpleMachineRoot Root { get; set; }

    /// <summary>
    /// Whether this screen plays the machine's progressive jackpot.
    /// </summary>
    public bool IsProgressive { get; set; }

    /// <summary>
    /// Set when the player is to leave this screen, as when a mission is over.
    /// </summary>
    public bool ShouldExit { get; set; }
}
