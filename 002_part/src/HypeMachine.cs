/// <summary>
/// A machine view whose reels tease before they stop, with voice lines counting the bonus symbols.
/// </summary>
public class HypeMachine : SimpleMachineView
{
    /// <summary>
    /// Whether landing bonus symbols only calls out their count.
    /// </summary>
    public bool OnlyPlaySymbolLandVOAudioOverride { get; set; }
}
