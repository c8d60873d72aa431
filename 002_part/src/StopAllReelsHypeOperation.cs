/*
 * Stops the spinning reels one at a time. When the spin result carries hype data and no quick stop
 * was asked for, it first plays a tease on each reel the data flags. Process walks the reels in
 * order. Each tease coroutine speeds up, slows down or bursts one reel (or, for MultiBurst, every
 * reel from the current one on) and stops it itself, while unflagged reels get the plain StopAt
 * after the step wait. Each stopped reel then goes through OnReelStopped, which plays a hit sound
 * and a voice-over based on how many bonus symbols have landed so far in this operation.
 */
using Engine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Stop all the initially spinning reels. Can be skipped by jumping reel instantly to the stop
/// before the next reel stops.
/// </summary>
public class StopAllReelsHypeOperation : StopAllReelsOperation
{
    /// <summary>
    /// Sound player created for this machine's name; the tease and burst sounds pass an audio index
    /// to Play.
    /// </summary>
    SimpleSound SoundFX;

    /// <summary>
    /// Running total of bonus symbols seen on the visible rows of every reel this operation has
    /// stopped; PlayVOBonusCount picks its voice line from it.
    /// </summary>
    private int CurrentBonusCount { get; set; }

    public StopAllReelsHypeOperation(SimpleMachineView view, float secondsBetweenStops = 0.5f)
        : base(view, secondsBetweenStops)
    {
        // AutoComplete is off; Process itself calls Complete only on the error path below.
        HighlightBonusSymbols = true;
        AutoComplete = false;
        Skippable = false;

        SoundFX = new SimpleSound(View.Machine.Config.Name);
    }

    protected override IEnumerator Process()
    {
        Spin spinResult = View.LastSpinResult.Spin;
        if (spinResult == null || View.Reels.Count == 0)
        {
            Debug.LogError("Unable to stop reels. Unknown reel or stop position");
            Complete();
            yield break;
        }
        
        SetupReelListeners();
        
        HypeResults hypeResults = spinResult.Result.HypeResults;
        // The hype path paces reels with WaitForSeconds after each reel, while the plain path
        // below uses wall-clock times that QuickStop can cut short.
        if (hypeResults != null && false == QuickStop)
        {
            for (int nReelIndex = 0; nReelIndex < View.Reels.Count; ++nReelIndex)
            {
                SimpleReelView reelView = View.Reels[nReelIndex];

                // Five seconds unless the results give a positive HypeSeconds.
                float hypeTime = 5f;
                bool playHype = true;

                if (hypeResults.HypeSeconds > 0)
                {
                    hypeTime = hypeResults.HypeSeconds;
                }

                if (hypeResults.ReelHypes != null)
                {
                    // play hype routine?
                    if (hypeResults.ReelHypes[nReelIndex] == true)
                    {
                        if (hypeResults.HypeType == "Slow")
                        {
                            // Each tease coroutine stops the reel itself, which is why playHype
                            // stays true and the plain StopAt below is skipped for this reel.
                            yield return DoSlowTease(reelView, spinResult, hypeTime, nReelIndex);
                        }
                        else if (hypeResults.HypeType == "Fast")
                        {
                            yield return DoFastTease(reelView, spinResult, hypeTime, nReelIndex);
                        }
                        else if (hypeResults.HypeType == "Burst")
                        {
                            yield return DoTeaseBurst(reelView, spinResult, hypeTime, nReelIndex);
                        }
                        else if (hypeResults.HypeType == "MultiBurst")
                        {
                            // MultiBurst teases and stops this reel and every one after it
                            // together, so the loop is left here without the usual step wait.
                            yield return DoTeaseMultiBurst(spinResult, hypeTime, nReelIndex);
                            break;
                        }
                        else
                        {
                            // Any other HypeType, including a differently spelled one, ends the
                            // stop sequence with an exception.
                            throw new System.NotImplementedException("The specified hype type is not implemented or possibly mispelled: " + hypeResults.HypeType);
                        }
                    }
                    else
                    {
                        playHype = false;
                    }
                }
                else
                {
                    playHype = false;
                }

                // The step wait comes after a tease but before a plain stop, so an unteased reel
                // lands StopTimeSeconds after the previous reel's turn ended.
                yield return new WaitForSeconds(StopTimeSeconds);

                // standard stop code path
                if (playHype == false)
                {
                    reelView.StopAt(spinResult.Result.FinalPositions[nReelIndex]); 
                }
            }
        }
        else
        {
            // Prepare for the next reel stop
            NextStopTime = System.DateTime.Now + System.TimeSpan.FromSeconds(StopTimeSeconds);

            // The first reel is stopped immediately; each later reel waits until StopTimeSeconds
            // have passed since the previous stop, or until QuickStop is set, after which the rest
            // stop with no wait.
            for (int nReelIndex = 0; nReelIndex < View.Reels.Count; ++nReelIndex)
            {
                SimpleReelView reelView = View.Reels[nReelIndex];
                reelView.StopAt(spinResult.Result.FinalPositions[nReelIndex]);

                // Wait until it's time to stop the next reel
                while (false == QuickStop && System.DateTime.Now < NextStopTime)
                {
                    yield return null;
                }

                // Prepare for the next reel stop
                NextStopTime = System.DateTime.Now + System.TimeSpan.FromSeconds(StopTimeSeconds);
            }
        }
    }

    IEnumerator DoSlowTease(SimpleReelView reelView, Spin result, float hypeTime, int reelIndex)
    {
        SoundFX.Play(Sound.HypeTease, false, 1);
        reelView.SetSymbolImageSuffix(string.Empty);
        LoadVFX("VFX_hype_slow", reelView.transform);

        // speedScale climbs by 0.05 over 10 steps of hypeTime/10 each. With the default 5 s, the
        // reel runs at 0.05, 0.10 … 0.50 of its speed for half a second per step, then is set back
        // to full speed and stopped.
        float speedScale = 0;
        int increments = 10;

        for (int i = 0; i < increments; i++)
        {
            speedScale += 0.05f;
            reelView.ScaleSpeed(speedScale, true);
            yield return new WaitForSeconds(hypeTime / increments);
        }
        reelView.ScaleSpeed(1.0f, true);
        reelView.StopAt(result.Result.FinalPositions[reelIndex]); 
    }
    
    IEnumerator DoFastTease(SimpleReelView reelView, Spin result, float hypeTime, int reelIndex)
    {
        SoundFX.Play(Sound.HypeTease, false, 0);
        LoadVFX("VFX_hype_fast", reelView.transform);

        float speedScale = 0;
        int increments = 10;
        reelView.SetSymbolImageSuffix(string.Empty);

        for (int i = 0; i < increments; i++)
        {
            // From the sixth step on, the symbols use their "_spin" images while speedScale climbs
            // in 0.5 steps from 0.5 up to 5.0.
            if (i == 5)
            {
                reelView.SetSymbolImageSuffix("_spin");
            }

            speedScale += 0.5f;
            reelView.ScaleSpeed(speedScale, true);
            yield return new WaitForSeconds(hypeTime / increments);
        }

        reelView.SetSymbolImageSuffix(string.Empty);
        // The reel is placed one position before its final stop and then told to stop there, the
        // same landing that the burst teases use.
        reelView.SetPosition(result.Result.FinalPositions[reelIndex] - 1);
        reelView.StopAt(result.Result.FinalPositions[reelIndex]); 
    }

    IEnumerator DoTeaseBurst(SimpleReelView reelView, Spin result, float hypeTime, int reelIndex)
    {
        LoadVFX("VFX_hype_burst", reelView.transform);

        // Random.Range with integer bounds excludes the upper one, so 2, 3 or 4 bursts are played.
        int numBursts = Random.Range(2, 5);
        float playTime = 0;
        float slowTime = 0.25f;
        float fastTime = 1.0f;

        for (int i = 0; i < numBursts; i++)
        {
            reelView.SetSymbolImageSuffix(string.Empty);
            reelView.ScaleSpeed(0.01f, true);

            yield return new WaitForSeconds(slowTime);

            SoundFX.Play(Sound.HypeBurst, true, i);

            reelView.SetSymbolImageSuffix("_spin");
            reelView.ScaleSpeed(3, true);

            yield return new WaitForSeconds(fastTime);

            // Each burst lasts 1.25 s. With hypeTime 2, the second burst brings playTime to 2.5
            // and ends the loop. With the default 5 s, all chosen bursts play, since four only
            // reach 5.0, which is not above it.
            playTime += slowTime + fastTime;
            if (playTime > hypeTime)
            {
                break;
            }
        }

        reelView.SetSymbolImageSuffix(string.Empty);
        reelView.SetPosition(result.Result.FinalPositions[reelIndex] - 1);
        reelView.StopAt(result.Result.FinalPositions[reelIndex]); 
    }

    IEnumerator DoTeaseMultiBurst(Spin result, float hypeTime, int startingReelIndex)
    {
        float playTime = 0;
        float slowTime = 0.25f;
        float fastTime = 1.0f;

        SimpleReelView reelView = null;
        // The burst count is drawn once and shared by every reel from startingReelIndex to the
        // last, so they all pulse in step.
        int numBursts = Random.Range(2, 5);

        // first activate all the burst vfx
        for (int reelIndex = startingReelIndex; reelIndex < View.Reels.Count; reelIndex++)
        {
            reelView = View.Reels[reelIndex];
            LoadVFX("VFX_hype_burst", reelView.transform);
        }

        yield return new WaitForSeconds(1.0f);

        // loop thru all the burst
        for (int i = 0; i < numBursts; i++)
        {
            // set all the reels to dampen, and play a slow begin sound
            for (int reelIndex = startingReelIndex; reelIndex < View.Reels.Count; reelIndex++)
            {
                reelView = View.Reels[reelIndex];
                reelView.SetSymbolImageSuffix(string.Empty);
                reelView.ScaleSpeed(0.01f, true);
            }            

            yield return new WaitForSeconds(slowTime);

            // pump all the reels back up to to play the fast burst sound and speed of the reels
            for (int reelIndex = startingReelIndex; reelIndex < View.Reels.Count; reelIndex++)
            {
                reelView = View.Reels[reelIndex];
                reelView.SetSymbolImageSuffix("_spin");
                reelView.ScaleSpeed(3, true);
            }

            // One burst sound, at index 5, plays for the whole group rather than one per reel.
            SoundFX.Play(Sound.HypeBurst, true, 5);

            yield return new WaitForSeconds(fastTime);

            playTime += slowTime + fastTime;
            if (playTime > hypeTime)
            {
                break;
            }
        }

        // pop back to normal position
        for (int reelIndex = startingReelIndex; reelIndex < View.Reels.Count; reelIndex++)
        {
            // All reels of the group are stopped together here; the hype loop in Process has
            // already broken out, so none of them gets a plain stop.
            reelView = View.Reels[reelIndex];
            reelView.SetPosition(result.Result.FinalPositions[reelIndex] - 1);
            reelView.StopAt(result.Result.FinalPositions[reelIndex]);
        }
        
        yield return null;
    }
    
    GameObject LoadVFX(string vfx, Transform reelLocation)
    {
        // The effect is looked up by its bare name first and then under "VFX/". The instance is
        // parented under the reel and added to AnticipationInstances, while the prefab itself is
        // returned.
        GameObject prefab = View.LoadAsset<GameObject>(vfx);

        if (prefab == null)
        {
            prefab = View.LoadAsset<GameObject>("VFX/" + vfx);            
        }

        if (prefab != null)
        {
            AnticipationInstances.Add(Util.InstantiateOnParent(prefab, reelLocation));
            return prefab;
        }
        else
        {
            // A missing effect throws, and since each tease loads its effect before moving the
            // reel, the exception ends that tease and the stop sequence that yielded it.
            throw new System.Exception("VFX not found: " + vfx);
        }
    }

    protected override void OnReelStopped(SimpleReelView reelView)
    {
        // The base handling runs first, then the hit sound and the bonus voice-over for the reel
        // that just landed.
        base.OnReelStopped(reelView);

        PlayHypeHitSound(reelView);
        PlayVOBonusCount(reelView);
    }

    private void PlayHypeHitSound(SimpleReelView reelView)
    {
        HypeResults hypeResults = View.LastSpinResult.Spin.Result.HypeResults;
        if (hypeResults != null)
        {
            HypeMachine hypeMachineView = View as HypeMachine;

            bool isBonusStopped = false;
            // The scan stops at the first visible row holding the machine's bonus symbol, so the
            // hit sound plays at most once per reel, and only when HitSound is set.
            for (int i = 0; i < reelView.VisibleSymbolHeight; i++)
            {
                // only for visible symbols
                if (i >= 0 && i <= reelView.VisibleSymbolHeight)
                {
                    foreach (Symbol symbol in hypeResults.Symbols)
                    {
                        if (reelView.GetSymbolAtIndex(i).SymbolName == hypeMachineView.BonusSymbolName)
                        {
                            isBonusStopped = true;
                            break;
                        }
                    }

                    if (isBonusStopped)
                    {
                        // if machine has hit sounds play them
                        if (!string.IsNullOrEmpty(hypeResults.HitSound))
                        {
                            View.PlayMachineAudio(
                                View.Machine.Config.Name,
                                hypeResults.HitSound,
                                string.Empty);
                        }

                        break;
                    }
                }
            }
        }
    }

    private void PlayVOBonusCount(SimpleReelView reelView)
    {
        //check for BonusSymbol match, if yes increase the bonus count and VO for the count
        bool playSound = false;
        // Every visible bonus symbol on the reel adds one, so a reel showing two of them raises
        // the count by two but triggers only one voice line.
        for (int r = 0; r < reelView.VisibleSymbolHeight; r++)
        {
            if (reelView.GetSymbolAtIndex(r).SymbolName == View.BonusSymbolName)
            {
                CurrentBonusCount++;
                playSound = true;
            }
        }

        if (playSound && false == QuickStop)
        {
            // The count is padded to two digits, so 3 becomes "03" and is passed along with
            // "vo_number_" when that line plays.
            string zeroPadded = string.Format("{0:00}", CurrentBonusCount);

            // Only HypeMachine views get any voice-over; other views still count bonuses but stay
            // silent.
            if (View is HypeMachine)
            {
                //check whether the machine only plays the symbol land VO
                if (((HypeMachine)View).OnlyPlaySymbolLandVOAudioOverride == true)
                {
                    View.PlayMachineAudio(
                        View.Machine.Config.Name,
                        "vo_number_",
                        zeroPadded
                        );
                }
                else if (CurrentBonusCount >= View.MinBonusTriggerCount)
                {
                    //hype machines have two options choose randomly
                    if (Random.Range(0, 2) == 0)
                    {
                        // Random.Range(0, 2) yields 0 or 1, so this line and "vo_awesome" each
                        // play half the time once the count reaches MinBonusTriggerCount.
                        View.PlayMachineAudio(
                            View.Machine.Config.Name,
                            "vo_congrats",
                            string.Empty
                            );
                    }
                    else
                    {
                        View.PlayMachineAudio(
                            View.Machine.Config.Name,
                            "vo_awesome",
                            string.Empty
                            );
                    }
                }
                else
                {
                    // Example: with MinBonusTriggerCount 3, a first bonus leaves 2 to go and plays
                    // "vo_bonus_2more", and a second leaves 1 and plays "vo_bonus_1more". Neither
                    // hint plays when the reel is the last one.
                    int bonusesRemaining = View.MinBonusTriggerCount - CurrentBonusCount;

                    if (bonusesRemaining == 2 && View.Reels[View.Reels.Count - 1] != (reelView))
                    {
                        View.PlayMachineAudio(
                            View.Machine.Config.Name,
                            "vo_bonus_2more",
                            string.Empty
                            );
                    }
                    else if (bonusesRemaining == 1 && View.Reels[View.Reels.Count - 1] != (reelView))
                    {
                        View.PlayMachineAudio(
                            View.Machine.Config.Name,
                            "vo_bonus_1more",
                            string.Empty
                        );
                    }
                    else if(View.IsSecondaryMachine())
                    {
                        // On the last reel, or with any other remaining count, only a secondary
                        // machine speaks the count; a primary machine plays nothing.
                        View.PlayMachineAudio(
                        View.Machine.Config.Name,
                        "vo_number_",
                        zeroPadded
                        );
                    }
                }
            }
        }
    }
}
