using System.Collections;
using System.Linq;
using Engine;
using UnityEngine;

/// <summary>
/// The part of a machine's UI that is its own: it sets up the bottom UI and counts the win
/// display up to each win.
/// </summary>
public class BaseMachineSpecificUI : MonoBehaviour
{
    public BaseBottomUI BottomUI;
    public string InfoText;
    public float JackpotBannerSeconds = 2f;
    public MachineMasteryUIWidget MasteryWidget;

    private double m_winFrom;
    private double m_winTarget;
    private float m_winSeconds;
    private float m_winElapsed;

    /// <summary>
    /// The win the display shows now, while it counts up.
    /// </summary>
    public double DisplayedWin { get; private set; }

    /// <summary>
    /// How long a win counts up, by its size against the bet: 1 second under the bet, then 1.5 under
    /// three bets, 2.5 under a big win, and 4 for a big win.
    /// </summary>
    public static float GetRollupSecondsForMultiplier(double winRatio, SlotConfig config)
    {
        if (winRatio < 1)
        {
            return 1f;
        }
        if (winRatio < 3)
        {
            return 1.5f;
        }
        return config != null && winRatio < config.BigWinThreshold ? 2.5f : 4f;
    }

    public virtual void Init(SimpleMachineRoot root)
    {
        root.UI.CurrentSlotMachineUI = this;
        BottomUI.InitOverrideUI(this, InfoText);
        if (MasteryWidget != null)
        {
            MasteryWidget.Init(root.MachineName);
        }
    }

    public virtual void OnSpinDown()
    {
    }

    public virtual void OnSpinUp()
    {
    }

    /// <summary>
    /// Opens the timed challenge's dialog: its completion dialog once it is completed, its intro
    /// before.
    /// </summary>
    public virtual void ChallengeUI_OnClick()
    {
        Challenge challenge = ChallengeManager.Instance.ActiveChallenge;
        if (challenge != null)
        {
            ChallengeManager.Instance.InitChallengeDialog(FindObjectOfType<UILogic>(), challenge, ChallengeManager.Instance.IsCompleted(challenge) ? "completion" : FindObjectOfType<SimpleMachineRoot>().GetMachineName(), UpdateChallengeUI);
        }
    }

    public void UpdateChallengeUI()
    {
        ChallengeManager.Instance.UpdateChallengeUI(FindObjectOfType<UILogic>());
    }

    /// <summary>
    /// Counts the display to amount, or by amount on top of the last win with showDelta, over
    /// seconds (0 takes the roll-up time for the win); instant shows it at once.
    /// </summary>
    public void UpdateWin(double amount, bool showDelta, bool instant, float seconds = 0f)
    {
        m_winFrom = DisplayedWin;
        m_winTarget = showDelta ? m_winTarget + amount : amount;
        m_winElapsed = 0f;
        double bet = UserManager.Instance.User.BetAmount;
        m_winSeconds = seconds > 0 ? seconds : GetRollupSecondsForMultiplier(bet > 0 ? m_winTarget / bet : 0, null);
        if (instant)
        {
            CompleteUpdateWin();
        }
    }

    public void CompleteUpdateWin()
    {
        m_winElapsed = m_winSeconds;
        ShowWin(m_winTarget);
    }

    /// <summary>
    /// Counts the won jackpot's meter down into the win over the given seconds, then calls onDone.
    /// The pot starts to fill again from empty.
    /// </summary>
    public void DrainJackpot(float seconds, System.Action onDone)
    {
        StartCoroutine(Drain(seconds, onDone));
    }

    /// <summary>
    /// Shows the jackpot's tier and amount over the info text for a while, then calls onDone.
    /// </summary>
    public void ShowProgressiveJackpotWin(System.Action onDone)
    {
        StartCoroutine(ShowJackpot(onDone));
    }

    private WinningProgressiveJackpot LastJackpot(out SimpleMachineRoot root)
    {
        root = FindObjectOfType<SimpleMachineRoot>();
        return root.CurrentView.LastSpinResult.Spin.Result.Winnings.OfType<WinningProgressiveJackpot>().First();
    }

    private IEnumerator Drain(float seconds, System.Action onDone)
    {
        SimpleMachineRoot root;
        WinningProgressiveJackpot jackpot = LastJackpot(out root);
        Engine.User.JackpotData pot = root.GetJackpotPot(jackpot.JackpotType);
        double full = pot.Value;
        for (float elapsed = 0; elapsed < seconds; elapsed += Time.deltaTime)
        {
            pot.Value = full * (1 - elapsed / seconds);
            yield return null;
        }
        pot.Value = 0;
        onDone();
    }

    private IEnumerator ShowJackpot(System.Action onDone)
    {
        SimpleMachineRoot root;
        WinningProgressiveJackpot jackpot = LastJackpot(out root);
        string info = BottomUI.InfoText.text;
        BottomUI.InfoText.text = jackpot.JackpotType + " " + Util.CreditFormat(jackpot.Payout.Amount, false, true, Util.DecimalFormat.NoDecimals);
        yield return new WaitForSeconds(JackpotBannerSeconds);
        BottomUI.InfoText.text = info;
        onDone();
    }

    public void StartUpdateCreditsAnimations(double amount)
    {
        BottomUI.StartUpdateCreditsAnimations(amount);
    }

    private void Update()
    {
        if (m_winElapsed < m_winSeconds)
        {
            m_winElapsed += Time.deltaTime;
            double share = Mathf.Clamp01(m_winElapsed / m_winSeconds);
            ShowWin(m_winFrom + (m_winTarget - m_winFrom) * share);
        }
    }

    private void ShowWin(double amount)
    {
        DisplayedWin = amount;
        BottomUI.UpdateWinDisplay(Util.CreditFormat(amount, false, false, Util.DecimalFormat.NoDecimals));
    }
}
