/*
 * Unity screen component that switches the audio mixer to the bonus play snapshot each time it is
 * enabled, and can shake itself with a short tween sequence.
 */
using Holoville.HOTween;
using UnityEngine;

public class ScreenBehavior : MonoBehaviour
{
    public ScreenStateMachine GetStateMachine()
    {
        return StateMachine;
    }

    private void OnEnable()
    {
        ChangeSnapshot();
    }

    public virtual void ChangeSnapshot()
    {
        SlotsAudioManager.Instance.ChangeMixerSnapshot("Bonus play mode", 1f);
    }

    public void Shake(float delay)
    {
        Sequence sequence = new Sequence();
        sequence.AppendInterval(delay);
        Vector3 position = transform.position;
        for (int i = 0; i < 3; i++)
        {
            // Three random jumps of up to 10 units in x and y, 0.1 seconds each, follow the delay;
            // a last tween returns the screen to the position captured before the loop.
            Vector3 offset = Random.insideUnitSphere;
            offset.z = 0f;
            offset.x *= 10f;
            offset.y *= 10f;
            sequence.Append(HOTween.To(transform, 0.1f, new TweenParms().Prop("position", position + offset)));
        }
        sequence.Append(HOTween.To(transform, 0.1f, new TweenParms().Prop("position", position)));
        sequence.Play();
    }

    protected ScreenStateMachine StateMachine;

    public string ScreenType;
}
