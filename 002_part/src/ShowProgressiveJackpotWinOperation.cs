/*
 * Plays a jackpot win animation for the given tier on a progressive machine and holds the queue
 * for a set time. The constructor picks the animation and its duration, and Process spawns it,
 * waits and completes. Skip delays completion by one second through a separate coroutine. Skipping
 * or completing destroys the spawned instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ShowProgressiveJackpotWinOperation : MachineViewOperation
{
    public ShowProgressiveJackpotWinOperation(SimpleMachineView view, string jackpotTier, float manualTime)
        : base(view)
    {
        Skippable = true;
        SkipBlock = true;
        AutoComplete = true;

        // On a non-progressive machine m_animationToUse stays null, and Process completes at once.
        // It also stays null for any tier other than the three named here, or for a tier whose
        // prefab is unset.
        if (View.Root.IsProgressive)
        {
            if (jackpotTier == "MiniJackpot" && View.Root.MiniJackpotWinAnimation.Prefab != null)
            {
                m_animationToUse = View.Root.MiniJackpotWinAnimation;
            }
            else if (jackpotTier == "MajorJackpot" && View.Root.MajorJackpotWinAnimation.Prefab != null)
            {
                m_animationToUse = View.Root.MajorJackpotWinAnimation;
            }
            else if (jackpotTier == "GrandJackpot" && View.Root.GrandJackpotWinAnimation.Prefab != null)
            {
                m_animationToUse = View.Root.GrandJackpotWinAnimation;
            }

            if (m_animationToUse != null)
            {
                // manualTime is only kept when an animation was chosen. A value of zero or less
                // completes the operation right after the animation spawns.
                m_animationDuration = manualTime;
            }
        }
    }

    protected override IEnumerator Process()    
    {
        if (m_animationToUse != null)
        {
            m_animationInstance = Util.InstantiateOnParent(m_animationToUse.Prefab, View.transform);

            if (m_animationDuration > 0)
            {
                yield return new WaitForSeconds(m_animationDuration);
            }
        }

        Complete();
    }

    public override bool Skip()
    {
        if (m_animationInstance == null)
        {
            return base.Skip();
        }
        else
        {
            // A second Skip while the delayed skip is pending does nothing, so only one
            // DelayedSkip coroutine ever starts.
            if (m_isSkipped)
            {
                return false;
            }
            else
            {
                m_isSkipped = true;
                // The animation keeps playing for one more second, and then DelayedSkip calls
                // OnSkipped and Complete itself. Skip returns false in both branches.
                UnityRunner.Instance.StartCoroutine(DelayedSkip(1f));
                return false;
            }
        }
    }

    private IEnumerator DelayedSkip(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        OnSkipped();
        Complete();
    }

    protected override void OnSkippedOrCompleted()
    {
        if (m_animationInstance != null)
        {
            UnityEngine.Object.Destroy(m_animationInstance);
            m_animationInstance = null;
        }
    }
    
    private GameObject m_animationInstance;
    private bool m_isSkipped;

    private readonly SimpleMachineRoot.WinAnimation m_animationToUse;
    private readonly float m_animationDuration;
}
