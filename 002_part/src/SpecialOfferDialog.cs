using System.Collections;
using UnityEngine;

/// <summary>
/// Shows a special offer with its image. Its buy button asks the store to charge the offer's
/// price, and grants the offer's credits only if the store says it was paid.
/// </summary>
public class SpecialOfferDialog : DialogView
{
    public SpecialOffer Offer { get; private set; }

    public Texture2D Image { get; private set; }

    /// <summary>
    /// Gets the offer's dialog ready before it is made; its prefab is made plain, so there is
    /// nothing to load.
    /// </summary>
    public static IEnumerator LoadSpecialOfferDialog(SpecialOffer offer)
    {
        yield break;
    }

    public void Initialize(SpecialOffer offer, object context, Texture2D image)
    {
        Offer = offer;
        Image = image;
        Title = offer.Name;
        Text = Util.CreditFormat(offer.Credits, false, true, Util.DecimalFormat.NoDecimals) + " credits for $" + offer.Price;
        AddButton("buy", Buy);
        AddButton("close", Close);
    }

    private void Buy()
    {
        if (Billing.BillingService.Instance.Purchase(Offer.Sku, Offer.Price))
        {
            UserManager.Instance.User.Credits += Offer.Credits;
            UserManager.Instance.User.Stats.PayerStatus = true;
            Close();
        }
        else
        {
            Text = "The purchase did not go through.";
        }
    }
}
