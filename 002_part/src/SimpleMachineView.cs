using System.Collections.Generic;
using System.Linq;
using Engine;
using UnityEngine;

/// <summary>
/// The reels of one machine of the machine root, with what the operations of its spins share:
/// the last spin, the win display count, and the effects they spawn.
/// </summary>
public class SimpleMachineView : SimpleMachineFeature
{
    private readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

    public ISlotMachine Machine { get; private set; }

    public List<SimpleReelView> Reels { get; private set; }

    public FeatureActionResult LastSpinResult { get; set; }

    /// <summary>
    /// Counts the win displays shown, so a delayed clear can tell whether a newer win showed.
    /// </summary>
    public int CurrentWinDisplay { get; set; }

    /// <summary>
    /// Set by an operation skipped near its end: the player wants the next spin at once.
    /// </summary>
    public bool AutoSpinHint { get; set; }

    public UXConfig UXData { get; set; }

    public GameObject ReelAnticipationPrefab { get; set; }

    public GameObject PrefabOnBonusWin { get; set; }

    /// <summary>
    /// The image that pops up over the machine, as for a replay.
    /// </summary>
    public GameObject GUIGraphic { get; set; }

    /// <summary>
    /// The sorting order that symbols draw at, and the one winning symbols' effects draw at.
    /// </summary>
    public int SymbolSortOrder { get; set; }
    public int WinningSymbolSortOrderOverride { get; set; }

    /// <summary>
    /// The machine's bonus symbol: its first symbol of the bonus type.
    /// </summary>
    public string BonusSymbolName
    {
        get
        {
            Symbol bonus = Machine.Config.Symbols.FirstOrDefault(s => s.Type == MachineConfig.MACHINE_TYPE_BONUS);
            return bonus != null ? bonus.Name : null;
        }
    }

    /// <summary>
    /// The fewest bonus symbols that pay: the least count of the bonus symbol's payouts.
    /// </summary>
    public int MinBonusTriggerCount
    {
        get
        {
            IEnumerable<int> counts = Machine.Config.Payouts.Where(p => p.IsBonus).Select(p => p.Count);
            return counts.Any() ? counts.Min() : 0;
        }
    }

    public List<NamedPrefab> SymbolAnticipations { get; private set; }

    public List<GameObject> SymbolVFXInstances { get; private set; }

    public List<GameObject> FlushVFXInstances { get; private set; }

    public List<GameObject> MissionCollectVFXInstances { get; private set; }

    public List<FlushSpawnDatum> FinalFlushSpawnData { get; private set; }

    /// <summary>
    /// The symbols of the last spin's winning lines and scatters.
    /// </summary>
    public List<SymbolWithPosition> WinningSymbolsWithPosition
    {
        get
        {
            List<SymbolWithPosition> symbols = new List<SymbolWithPosition>();
            foreach (Winning winning in LastSpinResult.Spin.Result.Winnings)
            {
                if (winning is WinningLine)
                {
                    symbols.AddRange((winning as WinningLine).GetWinningPaylineSymbols(true));
                }
                else if (winning is WinningScatter)
                {
                    symbols.AddRange((winning as WinningScatter).Symbols);
                }
            }
            return symbols;
        }
    }

    /// <summary>
    /// Builds the machine's reels from its config: one reel view a reel of the layout.
    /// </summary>
    public void Init(SimpleMachineRoot root, ISlotMachine machine, tk2dSpriteCollectionData artSet)
    {
        Root = root;
        Machine = machine;
        Reels = new List<SimpleReelView>();
        SymbolAnticipations = new List<NamedPrefab>();
        SymbolVFXInstances = new List<GameObject>();
        FlushVFXInstances = new List<GameObject>();
        MissionCollectVFXInstances = new List<GameObject>();
        FinalFlushSpawnData = new List<FlushSpawnDatum>();

        for (int reel = 0; reel < machine.Config.ReelCount; ++reel)
        {
            GameObject reelObject = new GameObject("Reel" + reel);
            reelObject.transform.SetParent(transform, false);
            reelObject.transform.localPosition = new Vector3(reel, 0, 0);
            SimpleReelView reelView = reelObject.AddComponent<SimpleReelView>();
            reelView.Init(reel, machine.Config.Layout[reel], machine.Config.VisibleSymbolsPerReel, artSet);
            Reels.Add(reelView);
        }
    }

    /// <summary>
    /// The machine's art and sound by path. The art is not shipped, so each path gives a blank
    /// placeholder of the asked type, made once.
    /// </summary>
    public T LoadAsset<T>(string path) where T : Object
    {
        Object asset;
        if (!m_assets.TryGetValue(path, out asset))
        {
            if (typeof(T) == typeof(GameObject))
            {
                asset = UnityLoop.MakePrefab(new GameObject(path));
            }
            else if (typeof(T) == typeof(AudioClip))
            {
                asset = AudioClip.Create(path, 0, 1, 44100, false);
            }
            m_assets[path] = asset;
        }
        return asset as T;
    }

    public bool IsSecondaryMachine()
    {
        return Machine != Root.Logic.PrimaryMachine;
    }

    /// <summary>
    /// Draws an effect in among the symbols.
    /// </summary>
    public void PutGameObjectInSymbolSortOrder(GameObject go)
    {
        foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>())
        {
            renderer.sortingOrder = SymbolSortOrder;
        }
    }

    /// <summary>
    /// Whether the machine runs a locked-reels feature.
    /// </summary>
    public bool LockedReelsFeature()
    {
        return Machine.GetFeature<Engine.LockedReelsFeature>() != null;
    }

    /// <summary>
    /// Plays one of the machine's clips; stopOthers ends the sounds still playing first.
    /// </summary>
    public void PlayMachineAudio(string machineName, string clipName, string mixerGroup, bool stopOthers = false)
    {
        Root.Sound.Play(clipName, true, stopOthers);
    }
}
