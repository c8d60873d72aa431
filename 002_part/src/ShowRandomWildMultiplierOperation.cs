/*
 * Shows the random wild multiplier for a spin. After the feature view's start delay it copies the
 * multiplier into the view and activates it, then holds for the end delay. Skipping or completing
 * starts the view's deactivation with the same multiplier.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowRandomWildMultiplierOperation : MachineViewOperation
{
    #region Properties

    private Engine.RandomWildMultiplierDisplayMechanic DisplayMechanic { get; set; }

    private RandomWildMultiplierFeatureView FeatureView { get; set; }

    #endregion

    #region Constructor

    public ShowRandomWildMultiplierOperation(
        SimpleMachineView view,
        Engine.RandomWildMultiplierDisplayMechanic displayMechanic
    ): base(view)
    {
        Skippable = true;

        DisplayMechanic = displayMechanic;
        // The feature view is looked up only once, here, and may be null; every later step checks
        // for that.
        FeatureView = View.GetComponent<RandomWildMultiplierFeatureView>();
    }

    #endregion

    #region Operation

    protected override System.Collections.IEnumerator Process()
    {
        if (DisplayMechanic != null && FeatureView != null && DisplayMechanic.IsActiveInSpin)
        {
            yield return new WaitForSeconds(FeatureView.StartDelay);
            DisplayStart();

            yield return new WaitForSeconds(FeatureView.EndDelay);
        }
    }

    #endregion

    #region Protected

    private void DisplayStart()
    {
        // The checks run again because this follows a wait. If the mechanic is no longer active in
        // the spin, the operation completes without showing anything.
        if (DisplayMechanic == null || FeatureView == null || !DisplayMechanic.IsActiveInSpin)
        {
            Complete();
            return;
        }

        FeatureView.Multiplier = DisplayMechanic.Multiplier;
        FeatureView.Activate();
    }

    /// <summary>
    /// Starts deactivating the feature view.
    /// </summary>
    protected override void OnSkippedOrCompleted()
    {
        if (DisplayMechanic != null && FeatureView != null && DisplayMechanic.IsActiveInSpin)
        {
            FeatureView.Multiplier = DisplayMechanic.Multiplier;
            FeatureView.StartDeactivate(true);
        }
    }

    #endregion
}
