using System.Collections;

/// <summary>
/// Shows an entire transition/animation.
/// Possibilities include card transitions and big win animations
/// If the operation isn't passed a transition just complete the oepration
/// </summary>
public class ShowTransitionOperation : MachineOperation
{
    #region Constructor
    public ShowTransitionOperation(SimpleTransition transition, SimpleMachineView view = null, bool endAutoSpin = false)
    {
        AutoComplete = false;
        Transition = transition;
        View = view;
        EndAutoSpin = endAutoSpin;
    }
    #endregion

    #region Properties

    private SimpleTransition Transition { get; set; }

    /// <summary>End autospins or not. </summary>
    private bool EndAutoSpin { get; set; }

    /// <summary>The machine view whose autospins can be stopped. </summary>
    private SimpleMachineView View { get; set; }

    #endregion

    #region Operation

    protected override IEnumerator Process()
    {
        if (Transition == null)
        {
            Complete();
            yield break;
        }

        // Show the transition UI and wait until a call to Complete()
        if (View != null && EndAutoSpin)
        {
            View.Root.StopAutospin();
        }
        // Assigning rather than adding replaces any handler already set on the transition.
        Transition.OnComplete = TransitionComplete;
        Transition.Trigger();
    }

    #endregion

    #region Protected

    /// <summary>
    /// Called when the trasition is complete.
    /// </summary>
    protected virtual void TransitionComplete()
    {
        Complete();
    }

    #endregion
}
