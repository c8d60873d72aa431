/// <summary>
/// An offer from SpecialOffers.json in the data folder: made when its Trigger (the trigger's type
/// name) fires under Threshold, shown with its dialog prefab and image, and selling Credits for
/// Price under Sku.
/// </summary>
public class SpecialOffer
{
    public string Name { get; set; }
    public string Trigger { get; set; }
    public double Threshold { get; set; }
    public string PrefabName { get; set; }
    public string ImageURL { get; set; }
    public string Sku { get; set; }
    public double Price { get; set; }
    public double Credits { get; set; }
    public string Notification { get; set; }
}
