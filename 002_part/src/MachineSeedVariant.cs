using System.Collections.Generic;

/// <summary>
/// Seeds picked for machines' features, keyed by machine then feature.
/// </summary>
public class MachineSeedVariant
{
    public Dictionary<string, Dictionary<string, uint[]>> Seeds = new Dictionary<string, Dictionary<string, uint[]>>();

    public uint[] GetFeatureSeeds(string machineName, string feature)
    {
        Dictionary<string, uint[]> features;
        uint[] seeds;
        return Seeds.TryGetValue(machineName, out features) && features.TryGetValue(feature, out seeds) ? seeds : null;
    }
}
