/// <summary>
/// The state machine a screen belongs to. The screens that set it are not part of this source,
/// so ScreenBehavior only hands it on.
/// </summary>
public class ScreenStateMachine
{
}
