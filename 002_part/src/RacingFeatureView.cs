using System.Linq;
using Engine;
using UnityEngine;

/// <summary>
/// Shows the race beside the spins: how far each runner has come towards the goal.
/// </summary>
public class RacingFeatureView : MonoBehaviour
{
    public tk2dTextMesh ProgressText;

    public void UpdateProgressView()
    {
        RacingFeature race = GetComponent<SimpleMachineView>().Machine.GetFeature<RacingFeature>();
        ProgressText.text = string.Join("  ", race.Contenders.Select((c, i) => (i == 0 ? "You" : "Runner" + i) + " " + c.Distance.ToString("0.#") + "/" + race.Goal));
    }
}
