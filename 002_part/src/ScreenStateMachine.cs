/// <summary>
/// Which of the game's screens is up.
/// </summary>
public class ScreenStateMachine
{
    public ScreenBehavior CurrentScreen { get; private set; }

    public void ChangeScreen(ScreenBehavior screen)
    {
        CurrentScreen = screen;
    }
}
