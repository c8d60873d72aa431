/// <summary>
/// A machine's own art.
/// </summary>
public class MachineData
{
    public tk2dSpriteCollectionData UISpriteCollectionData { get; set; }
}
