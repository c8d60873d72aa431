using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Engine;

/// <summary>
/// Moves the player's challenges on with each spin and shows them: the timed challenge's bar, the
/// daily challenges' count, and their dialogs. The challenges are read from Challenges.json in the
/// data folder; the player's progress is saved as Challenges.json beside the player.
/// </summary>
public class ChallengeManager
{
    private const string FILE = "Challenges.json";
    private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions() { IncludeFields = true, WriteIndented = true };

    private static ChallengeManager instance;
    private List<Challenge> m_challenges;
    private Dictionary<string, ChallengeData> m_progress;
    private string m_progressFolder;

    public static ChallengeManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ChallengeManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// The timed challenge in play: the first one not yet redeemed.
    /// </summary>
    public Challenge ActiveChallenge
    {
        get { return GetChallenges().FirstOrDefault(c => !c.Repeatable && !FetchOrCreateUserData(UserManager.Instance.User, c).Redeemed); }
    }

    public DialogView CurrentChallengeDialog { get; private set; }

    public List<Challenge> GetChallenges()
    {
        if (m_challenges == null)
        {
            string path = Path.Combine(ConfigManager.Instance.DataFolder, FILE);
            m_challenges = File.Exists(path) ? JsonSerializer.Deserialize<List<Challenge>>(File.ReadAllText(path)) : new List<Challenge>();
        }
        return m_challenges;
    }

    /// <summary>
    /// The player's progress on a challenge; a daily challenge starts again each day.
    /// </summary>
    public ChallengeData FetchOrCreateUserData(User user, Challenge challenge)
    {
        Dictionary<string, ChallengeData> progress = Progress();
        ChallengeData data;
        if (!progress.TryGetValue(challenge.Key, out data) || (challenge.Repeatable && data.Completed && data.CompletedTime.Date != DateTime.Now.Date))
        {
            data = new ChallengeData() { Key = challenge.Key, ChallengeName = challenge.Name, Reward = challenge.Reward };
            progress[challenge.Key] = data;
        }
        return data;
    }

    /// <summary>
    /// Completed and waiting for its reward to be collected.
    /// </summary>
    public bool IsCompleted(Challenge challenge)
    {
        ChallengeData data = FetchOrCreateUserData(UserManager.Instance.User, challenge);
        return data.Completed && !data.Redeemed;
    }

    public bool IsDailyChallengesCompleted(User user)
    {
        return user.HasFlag(DailyDoneFlag());
    }

    /// <summary>
    /// Moves the timed challenge, and the daily ones when they are on, by the spin, then shows
    /// them.
    /// </summary>
    public void OnSpinResult(Spin spin, SlotConfig config, UILogic ui)
    {
        User user = UserManager.Instance.User;
        bool daily = UserManager.Instance.GetExperiment("DailyChallenges") == 1;
        foreach (Challenge challenge in GetChallenges().Where(c => c == ActiveChallenge || (daily && c.Repeatable)))
        {
            ChallengeData data = FetchOrCreateUserData(user, challenge);
            if (data.Completed || spin.BetAmount < challenge.MinBet)
            {
                continue;
            }

            data.Progress += challenge.Action == "Win" ? spin.GetCreditsAwarded() : 1;
            if (data.Progress >= challenge.Goal)
            {
                data.Completed = true;
                data.CompletedTime = DateTime.Now;
            }
        }
        UpdateChallengeUI(ui);
    }

    /// <summary>
    /// Shows the timed challenge's bar, or the daily challenges' count when they are on.
    /// </summary>
    public void UpdateChallengeUI(UILogic ui)
    {
        BaseBottomUI bottom = ui.CurrentSlotMachineUI.BottomUI;
        User user = UserManager.Instance.User;
        if (UserManager.Instance.GetExperiment("DailyChallenges") == 1)
        {
            List<Challenge> dailies = GetChallenges().Where(c => c.Repeatable).ToList();
            bottom.UpdateDailyChallenges(dailies.Count(c => FetchOrCreateUserData(user, c).Completed), GameConfig.Instance.ManagedGameConfig.DailyChallengeRequiredNum);
            bottom.UpdateDailyMinBetText("MIN BET " + Util.CreditFormat(dailies.Select(c => c.MinBet).DefaultIfEmpty(0).Min(), false, true, Util.DecimalFormat.NoDecimals));
            return;
        }

        Challenge active = ActiveChallenge;
        bottom.ShowChallengeUI(active != null);
        if (active != null)
        {
            bottom.ShowChallengeProgress(user.BetAmount >= active.MinBet, active.MinBet);
            bottom.SetChallengeProgress((float)Math.Min(1, FetchOrCreateUserData(user, active).Progress / active.Goal));
        }
    }

    /// <summary>
    /// Opens a challenge's dialog: "completion" collects a completed challenge's reward (with no
    /// challenge, it closes the day's daily challenges); any other context introduces the challenge
    /// on that machine. onClosed runs as the dialog closes.
    /// </summary>
    public void InitChallengeDialog(UILogic ui, Challenge challenge, string context, Action onClosed, bool isDaily = false)
    {
        User user = UserManager.Instance.User;
        DialogView dialog = ui.DialogManager.CreateDialog<DialogView>("ChallengeDialog");
        if (context == "completion" && challenge == null)
        {
            dialog.Title = "Daily challenges complete";
            dialog.Text = "You completed today's challenges.";
            dialog.AddButton("ok", () => { user.SetFlag(DailyDoneFlag()); dialog.Close(); });
        }
        else if (context == "completion")
        {
            dialog.Title = (isDaily ? "Daily challenge" : "Challenge") + " complete";
            dialog.Text = challenge.Name + ": collect " + challenge.Reward.Count + " " + challenge.Reward.Name;
            dialog.AddButton("collect", () =>
            {
                ChallengeData data = FetchOrCreateUserData(user, challenge);
                if (!data.Redeemed)
                {
                    data.Redeemed = true;
                    user.UpdateResource(challenge.Reward.DeepCopy());
                    user.Stats.ChallengesCompleted++;
                }
                dialog.Close();
            });
        }
        else
        {
            dialog.Title = "New challenge on " + context;
            dialog.Text = challenge.Name + " (" + (challenge.Action == "Win" ? "win " : "spin ") + challenge.Goal + " at a bet of " + challenge.MinBet + " or more)";
            dialog.AddButton("ok", () => { user.SetFlag("ChallengeDialogSeen_" + challenge.Key); dialog.Close(); });
        }

        if (onClosed != null)
        {
            dialog.OnDialogClosed += onClosed;
        }
        CurrentChallengeDialog = dialog;
        ui.DialogManager.Queue(dialog);
    }

    /// <summary>
    /// Writes the player's progress beside the player's save.
    /// </summary>
    public void Save()
    {
        File.WriteAllText(Path.Combine(UserManager.Instance.SaveFolder, FILE), JsonSerializer.Serialize(Progress(), JsonOptions));
    }

    private Dictionary<string, ChallengeData> Progress()
    {
        string folder = UserManager.Instance.SaveFolder;
        if (m_progress == null || m_progressFolder != folder)
        {
            string path = Path.Combine(folder, FILE);
            m_progress = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, ChallengeData>>(File.ReadAllText(path), JsonOptions) : new Dictionary<string, ChallengeData>();
            m_progressFolder = folder;
            m_challenges = null;
        }
        return m_progress;
    }

    private static string DailyDoneFlag()
    {
        return "DailyChallengesDone_" + DateTime.Now.ToString("yyyyMMdd");
    }
}
