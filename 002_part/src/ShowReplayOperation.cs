/*
 * Plays the replay cue in one of two modes. By default it plays the machine's replay sound and
 * shakes every reel, with neighbouring reels shaking in opposite directions. With isShowPopImage
 * it shows the view's GUI graphic with a second sound and a HOTween chain that grows, rises and
 * shrinks it. Process yields one frame and does not wait for the sound, the shake or the tweens.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// Shows a replay animation and has all of the reels shake.
/// It also plays a sound to go along with the animation to alert the user that a replay has occured.
/// </summary>
public class ShowReplayOperation : MachineViewOperation
{
    private bool IsShowPopImage;
    #region Constructor

    public ShowReplayOperation(SimpleMachineView view, bool isShowPopImage = false)
        : base(view)
    {
        BlocksUIActions = true;
        Skippable = false;
        IsShowPopImage = isShowPopImage;
    }

    #endregion

    #region Operation

    protected override IEnumerator Process()
    {
        AudioClip replaySound = null;
        if (!IsShowPopImage)
        {
            // Asset paths are the config name followed by a relative path; a missing clip only
            // skips the sound.
            replaySound = View.LoadAsset<AudioClip>(Config.Name + "Audio/ReplaySound");
            if (replaySound != null)
            {
                SlotsAudioManager.Instance.Play(replaySound, 1f, 0f, replaySound.length);
            }

            // shake the reels in opposite directions for a number of seconds
            for (int i = 0; i < View.Reels.Count; i++)
            {
                // Odd-indexed reels shake with direction 1 and even-indexed reels with -1, so
                // reels 0, 1 and 2 shake -1, 1 and -1.
                if (i % 2 == 1)
                {
                    View.Reels[i].ShakeReel(0.1f, 1f, 1);
                }
                else 
                {
                    View.Reels[i].ShakeReel(0.1f, 1f, -1);
                }
            }
        }
        else if (View.GUIGraphic != null && IsShowPopImage)
        {
            View.GUIGraphic.SetActive(true);
            float popImagePosX = 0f;
            // If either experiment flag equals 1, the pop image moves 4 units along x; otherwise
            // it stays at x 0.
            if(UserManager.Instance.GetExperiment("TournamentsV2")==1 || UserManager.Instance.GetExperiment("RTTournaments") == 1)
            {
                popImagePosX = 4.0f;
            }

            replaySound = View.LoadAsset<AudioClip>(Config.Name + "Audio/ReplaySound1");
            if (replaySound != null)
            {
                SlotsAudioManager.Instance.Play(replaySound, 1f, 0f, replaySound.length);
            }

            View.GUIGraphic.transform.localPosition = new Vector3(popImagePosX, 0, -25);
            // Starting at zero scale hides the graphic until the first tween scales it to 2 in 0.2
            // s.
            View.GUIGraphic.transform.localScale = new Vector3(0, 0, 0);

            HOTween.To(View.GUIGraphic.transform, 0.2f, new TweenParms()
                .Prop("localScale", new Vector3(2f, 2f, 1f))
                .Ease(EaseType.Linear)
                .OnComplete(() =>
                {
                    // The rise target is read when this callback runs, so the graphic climbs 3
                    // units from its position after scaling over 1.5 s. It then shrinks back to
                    // zero in 0.2 s.
                    HOTween.To(View.GUIGraphic.transform, 1.5f, new TweenParms()
                        .Prop("localPosition", new Vector3(View.GUIGraphic.transform.localPosition.x, View.GUIGraphic.transform.localPosition.y + 3f, View.GUIGraphic.transform.localPosition.z))
                        .Ease(EaseType.Linear)
                        .OnComplete(() => {
                            HOTween.To(View.GUIGraphic.transform, 0.2f, new TweenParms()
                                .Prop("localScale", new Vector3(0f, 0f, 0f))
                                .Ease(EaseType.Linear)
                                .OnComplete(() =>
                                {

                                })
                            );
                        }));
                })
            );
        }

        yield return null;
    }

    #endregion
}
