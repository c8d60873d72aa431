using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

/// <summary>
/// The special offers, read from SpecialOffers.json in the data folder; a relative image address is
/// under the remote base. An offer is made at most once a session.
/// </summary>
public class SpecialOfferManager
{
    private static SpecialOfferManager instance;
    private List<SpecialOffer> m_offers;
    private readonly HashSet<string> m_made = new HashSet<string>();

    public static SpecialOfferManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SpecialOfferManager();
            }
            return instance;
        }
    }

    public List<SpecialOffer> Offers
    {
        get
        {
            if (m_offers == null)
            {
                string path = Path.Combine(ConfigManager.Instance.DataFolder, "SpecialOffers.json");
                m_offers = File.Exists(path) ? JsonSerializer.Deserialize<List<SpecialOffer>>(File.ReadAllText(path)) : new List<SpecialOffer>();
                foreach (SpecialOffer offer in m_offers.Where(o => !string.IsNullOrEmpty(o.ImageURL) && !o.ImageURL.Contains("://")))
                {
                    offer.ImageURL = Path.Combine(PlatformConstants.REMOTE_GAME_BASE, offer.ImageURL);
                }
            }
            return m_offers;
        }
    }

    /// <summary>
    /// The trigger's offers that fire now.
    /// </summary>
    public List<SpecialOffer> GetFiringOffers<TTrigger, TParams>(TParams p)
    {
        LowCreditsTriggerParams lowCredits = p as LowCreditsTriggerParams;
        return Offers.Where(o => o.Trigger == typeof(TTrigger).Name && lowCredits != null && lowCredits.Fires(o.Threshold)).ToList();
    }

    /// <summary>
    /// The offer to make now, or null; it is not made again this session.
    /// </summary>
    public SpecialOffer GetActiveOffer<TTrigger, TParams>(TParams p)
    {
        SpecialOffer offer = GetFiringOffers<TTrigger, TParams>(p).FirstOrDefault(o => !m_made.Contains(o.Name));
        if (offer != null)
        {
            m_made.Add(offer.Name);
        }
        return offer;
    }
}
