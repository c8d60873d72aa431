using Engine;
using UnityEngine;

/// <summary>
/// The dialog that shows the player's place when the race reaches its goal; its collect button
/// pays the place's prize.
/// </summary>
public class RacingFeatureDialogView : MonoBehaviour
{
    public GameObject EndGoalReachedDialog;
    public tk2dTextMesh PlacementText;
    public tk2dUIItem CollectButton;

    public bool PrizeCollected { get; private set; }

    private void Start()
    {
        CollectButton.OnClick += Collect;
    }

    public void ShowEndGoalReachedDialog(int placement)
    {
        PrizeCollected = false;
        PlacementText.text = "You finished #" + placement;
        EndGoalReachedDialog.SetActive(true);
    }

    private void Collect()
    {
        RacingFeature race = GetComponent<SimpleMachineView>().Machine.GetFeature<RacingFeature>();
        UserManager.Instance.User.Credits += race.GetPrize();
        EndGoalReachedDialog.SetActive(false);
        PrizeCollected = true;
    }
}
