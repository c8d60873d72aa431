/// <summary>
/// The app's mission settings, from MissionAppConfig.json in the data folder: the energy a first
/// extension costs, what each extension adds to the next one's cost, and the share of a mission's
/// spins or time an extension gives back.
/// </summary>
public class MissionAppConfig
{
    public int EnergyCost { get; set; }
    public int EnergyCostStep { get; set; }
    public double EnergyExtendRatio { get; set; }
}
