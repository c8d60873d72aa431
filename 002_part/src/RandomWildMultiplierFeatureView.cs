using UnityEngine;

/// <summary>
/// Shows the random multiplier the spin's wilds paid with: a banner that comes up with the
/// multiplier and goes when the spin's show ends.
/// </summary>
public class RandomWildMultiplierFeatureView : MonoBehaviour
{
    public float StartDelay;
    public float EndDelay;
    public GameObject Banner;
    public tk2dTextMesh MultiplierText;

    public int Multiplier { get; set; }

    public void Activate()
    {
        MultiplierText.text = "x" + Multiplier;
        Banner.SetActive(true);
    }

    /// <summary>
    /// Takes the banner down; showFinal leaves the spin's multiplier on it as it goes.
    /// </summary>
    public void StartDeactivate(bool showFinal)
    {
        if (showFinal)
        {
            MultiplierText.text = "x" + Multiplier;
        }
        Banner.SetActive(false);
    }
}
