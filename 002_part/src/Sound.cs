/// <summary>
/// The machine's own sound cues.
/// </summary>
public enum Sound
{
    ReelSpin,
    ReelStop,
    Features,
    Mission,
    HypeTease,
    HypeBurst
}
