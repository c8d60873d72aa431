using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a machine's locked reels: the effects over the locked reels, and how the reels sound
/// and tease while locked.
/// </summary>
public class LockedReelsFeatureView : MonoBehaviour
{
    public bool DisableDefaultReelSpinSoundDuringRespin;
    public bool DisableAnticipationDuringRespin;

    /// <summary>
    /// The effects shown as a locked run ended.
    /// </summary>
    public List<GameObject> EndVFXInstances = new List<GameObject>();

    public Engine.LockedReelsFeature MachineFeature
    {
        get { return GetComponent<SimpleMachineView>().Machine.GetFeature<Engine.LockedReelsFeature>(); }
    }

    /// <summary>
    /// Ends the effects of a finished locked run before the next spin starts.
    /// </summary>
    public void CompleteEndVFXEarly()
    {
        foreach (GameObject instance in EndVFXInstances)
        {
            Destroy(instance);
        }
        EndVFXInstances.Clear();
    }
}
