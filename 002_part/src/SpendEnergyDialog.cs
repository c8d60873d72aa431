using System;

/// <summary>
/// Offers to spend the player's energy, a game resource, on more of a mission. Spending needs the
/// energy; without it the offer stays open until the player says no.
/// </summary>
public class SpendEnergyDialog : DialogView
{
    public const string ENERGY = "Energy";

    public int EnergyCost { get; private set; }

    public void Init(int energyCost, string title, string outText, string missionText, string purchaseText, Action onPurchase, Action onRetry)
    {
        EnergyCost = energyCost;
        Title = outText;
        Text = missionText + " " + string.Format(purchaseText, energyCost).Replace("\n", " ");
        AddButton("spend", () =>
        {
            Engine.User user = UserManager.Instance.User;
            if (user.GetResource(ENERGY).Count < energyCost)
            {
                Text = "Not enough energy: " + energyCost + " needed, " + user.GetResource(ENERGY).Count + " held.";
                return;
            }
            user.UpdateResource(new Engine.Resource() { Name = ENERGY, Count = -energyCost });
            onPurchase();
            Close();
        });
        AddButton("no", Close);
    }
}
