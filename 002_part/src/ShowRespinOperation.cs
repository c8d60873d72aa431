/*
 * Manages the VFX for reels locked by a respin buff. A reel whose buff still has turns and no
 * recorded VFX gets a reel-background effect plus an effect on its center symbol, both recorded in
 * a static per-reel list. Reels whose buff has no turns left are cleared after a short wait.
 * SpawnedObjects outlives each operation and is shared with HideRespinOperation, which clears
 * every reel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Engine;
using UnityEngine;

/// <summary>
/// Shows the VFX for locked respin reels and clears them when the respins end.
/// </summary>
public class ShowRespinOperation : MachineViewOperation
{
    #region Constructor

    public ShowRespinOperation(SimpleMachineView view)
        : base(view)
    {
        BlocksUIActions = true;
        Skippable = false;
        SkipBlock = true;

        AutoComplete = true;

        // since gameobject list is static and can't be serialized we need to add enough lists to house all of the game objects
        int numberToAdd = view.Machine.Config.Layout.Count - SpawnedObjects.Count;
        if (numberToAdd > 0)
        {
            for (int i = 0; i < view.Machine.Config.Layout.Count; i++)
            {
                SpawnedObjects.Add(new List<GameObject>());
            }
        }
    }

    #endregion

    #region Operation

    protected override IEnumerator Process()
    {
        SlotConfig config = View.Machine.Config;

        List<int> reelsToClear = new List<int>();
        // displays or hides VFX for locked reels
        LockedReelBuff[] lockedReels = UserManager.Instance.User.BuffManager.GetLockedReels(config.Name);
        // Integer division picks the middle row: 3 visible symbols give row 1, and 4 give row 2.
        int centerLine = config.VisibleSymbolsPerReel/2;
        for (int reelIndex = 0; reelIndex < View.Reels.Count; reelIndex++)
        {
            if (lockedReels.Length > 0)
            {
                // Only the first buff found for a reel index is used.
                LockedReelBuff buff = lockedReels.FirstOrDefault(b => b.ReelIndex == reelIndex);
                if (buff != null)
                {
                    // not a respin win, spawn the 'respin_start' VFX
                    if (buff.TurnsRemaining > 0 && SpawnedObjects[reelIndex].Count == 0)
                    {
                        // spawn the animation occuring behind the reel
                        GameObject prefab = View.LoadAsset<GameObject>(config.Name + "Animations/VFX_Respin_Reel");
                        // A missing reel prefab also skips the symbol effect, because that effect
                        // is only spawned inside this branch.
                        if (prefab != null)
                        {
                            GameObject vfxContainer = Util.InstantiateOnParent(prefab, View.Reels[reelIndex].transform);
                            // Recording the object here makes the empty-list check skip this reel
                            // on later respins, and lets the clearing loop find it.
                            SpawnedObjects[reelIndex].Add(vfxContainer);

                            // reset local position to center of parent
                            vfxContainer.transform.localPosition = Vector3.zero;

                            // spawn the animation at the center of the reel  
                            SimpleSymbol centerSymbol = View.Reels[reelIndex].GetSymbolAtIndex(centerLine);
                            // The symbol effect's path is built from the center symbol's art asset
                            // name with its "symbol_" prefix removed.
                            string path = config.Name + "Animations/VFX_Respin_" + centerSymbol.Symbol.ArtAsset.Replace("symbol_", string.Empty);
                            GameObject symbolVFXPrefab = View.LoadAsset<GameObject>(path);
                            if (symbolVFXPrefab != null)
                            {
                                GameObject symbolVFX = Util.InstantiateOnParent(symbolVFXPrefab, centerSymbol.transform);
                                SpawnedObjects[reelIndex].Add(symbolVFX);
                                PlayAudioOnEvent audioSwitch = symbolVFX.GetComponent<PlayAudioOnEvent>();
                                if (audioSwitch != null)
                                {
                                    audioSwitch.OnEvent("Respin");
                                }
                            }
                        }
                        else
                        {
                            Debug.LogWarning("missing Animations/VFX_Respin_Reel");
                        }
                    }

                    // remove removed spawned children
                    if (buff.TurnsRemaining == 0)
                    {
                        reelsToClear.Add(reelIndex);
                    }
                }
            }
        }

        // Clearing runs after this 0.02 s wait, not in the same pass as spawning.
        yield return new WaitForSeconds(0.02f);
        foreach (int index in reelsToClear)
        {
            foreach (GameObject go in SpawnedObjects[index])
            {
                if (go != null)
                {
                    // This is the same teardown as HideRespinOperation, limited to reels whose
                    // buff has run out. Emptying the list lets a later respin spawn on that reel
                    // again.
                    go.transform.parent = null;
                    UnityEngine.Object.Destroy(go);
                }
            }
            SpawnedObjects[index].Clear();
        }
    }

    #endregion

    #region Public
    public static List<List<GameObject>> SpawnedObjects = new List<List<GameObject>>();
    #endregion
}
