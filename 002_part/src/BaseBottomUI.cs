/*
 * Runs the bottom control bar of a slot machine screen. It wires tk2d buttons to handlers on the
 * scene's UILogic and on the given BaseMachineSpecificUI, reskins the art from a machine's sprite
 * collection, and keeps the bet, win and info texts up to date. InitOverrideUI must run before
 * anything else, because it caches UI and BaseUI, the info text's original scale and the full size
 * of the progress bar, and later methods read all of these. SetSpinButtonState switches the spin
 * button between its default, free spin and autospin looks, and sets a lock that stops the
 * autospin checkbox from toggling during free spins. The challenge methods show or hide the timed
 * and daily panels and ask the scene's SimpleMachineRoot to adjust for them. The virtual methods
 * at the end return neutral values so subclasses can add their own behaviour.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class BaseBottomUI : MonoBehaviour
{
    #region EDITOR PROPERTIES
    [Header("UI ELEMENTS")]
    public tk2dUIItem SpinButton;
    public tk2dUIItem InfoButton;
    public tk2dTextMesh InfoText;

    public tk2dUIItem BetAddButton;
    public tk2dUIItem BetSubtractButton;
    public tk2dTextMesh BetDisplay;
    public tk2dTextMesh WinDisplay;

    public GameObject AutoSpinContainer;
    public tk2dUIItem AutoSpinCheckbox;
    public GameObject AutoSpinCheck;

    public GameObject TurboSpinContainer;
    public tk2dUIItem TurboSpinCheckbox;
    public GameObject TurboSpinCheck;

    [Header("ART")]
    public tk2dSprite BGArt;
    public tk2dSlicedSprite BetAddArt;
    public tk2dSprite BetAddIconArt;
    public tk2dSlicedSprite BetSubArt;
    public tk2dSprite BetSubIconArt;
    public tk2dSlicedSprite InfoButtonArt;
    public tk2dSlicedSprite SpinButtonArt;
    public tk2dSlicedSprite SpinButtonArtAutospin;
    public tk2dSprite SpinButtonIconArt;
    public tk2dSprite SpinButtonIconArtAutospin;
    public tk2dTextMesh SpinButtonAutospinText;
    public tk2dSlicedSprite AutoSpinButtonArt;
    public tk2dSprite AutoSpinButtonIconArt;
    public tk2dSlicedSprite TurboSpinButtonArt;
    public tk2dSprite TurboSpinButtonIconArt;
    public tk2dSlicedSprite TimedChallegeBG;
    public tk2dSlicedSprite TimedChallegeButton;
    public tk2dSlicedSprite TimedChallegeBar;
    public tk2dSlicedSprite TimedChallegeGlow;
    public tk2dSlicedSprite DailyChallegeBG;
    public tk2dSlicedSprite DailyChallegeButton;

    [Header("TIMED CHALLENGES")]
    public GameObject ChallengeContainer;
    public tk2dUIItem ChallengeUI;
    public GameObject ChallengeProgressBar;
    public tk2dTextMesh ChallengeProgressPercent;
    public tk2dTextMesh ChallengeIneligibleText;
    public tk2dSlicedSprite ChallengeProgressSprite;
    public tk2dSlicedSprite ChallengeProgressGlow;
    /// <summary>
    /// Full size of the progress fill sprite, captured in InitOverrideUI before any resize. It
    /// stays zero when there is no fill sprite, and SetChallengeProgress then skips resizing.
    /// </summary>
    protected Vector2 ChallengeProgressBarDimensions;
    protected double ChallengeGoal;

    [Header("DAILY CHALLENGES")]
    public GameObject DailyChallengeContainer;
    public tk2dUIItem DailyChallenge;
    public tk2dTextMesh DailyChallengeCompleted;
    public tk2dTextMesh DailyChallengeTotal;
    public tk2dTextMesh DailyChallengeMinBet;
    #endregion


    #region OBJECT PROPERTIES
    protected UILogic UI;
    protected BaseMachineSpecificUI BaseUI;
    /// <summary>
    /// Set true only by the "freespin" state. While it is true, AutoSpinCheckbox_OnClick changes
    /// neither the check mark nor the auto spin mode.
    /// </summary>
    private bool m_lockAutoSpin = false;

    private const float m_infoTextScaleSmaller = 0.1f;
    /// <summary>
    /// Horizontal scale of InfoText as it was at init. UpdateInfoText scales from this value, not
    /// from the current scale, so repeated calls never shrink the text further.
    /// </summary>
    private float m_originalInfoTextScale { get; set; }
    /// <summary>
    /// Overwritten at the end of InitOverrideUI with the resolved info text, so the initial value
    /// only lasts until init.
    /// </summary>
    public string m_defaultInfoDesc = "256 WAYS TO WIN";
    /// <summary>
    /// Last text passed to UpdateInfoText. The "default" and "autospin" states put InfoText back to
    /// it after "freespin" has replaced it with a free spin count.
    /// </summary>
    private string m_defaultInfoText { get; set; }
    /// <summary>
    /// The running pop animation, kept so the next PopInfoText can finish it first.
    /// </summary>
    private Sequence InfoTextSequence { get; set; }
    #endregion

    #region INIT
    /// <summary>
    /// Event handlers are added with +=, so calling this twice subscribes every handler twice.
    /// InfoText, TurboSpinContainer and UserManager.Instance.User are used without null checks, and
    /// AutoSpinCheck must be set whenever AutoSpinCheckbox is.
    /// </summary>
    public virtual void InitOverrideUI(BaseMachineSpecificUI baseUI, string infoText, GenericMachineBuilder builder = null)
    {
        UI = FindObjectOfType( typeof(UILogic)) as UILogic;
        BaseUI = baseUI;

        // Without a builder or a UI sprite collection, the art assigned in the editor is left
        // unchanged.
        if(builder != null )
        {
            tk2dSpriteCollectionData uiCollection= builder.MachineData.UISpriteCollectionData;
            if(uiCollection != null )
            {
                BGArt.SetSprite(uiCollection,"BG");
                BetAddArt.SetSprite(uiCollection,"button_rectangle_other");
                BetAddIconArt.SetSprite(uiCollection,"icon_bet_up");
                BetSubArt.SetSprite(uiCollection,"button_rectangle_other");
                BetSubIconArt.SetSprite(uiCollection,"icon_bet_down");
                InfoButtonArt.SetSprite(uiCollection,"button_rectangle_other");
                SpinButtonArt.SetSprite(uiCollection,"button_rectangle_spin");
                SpinButtonIconArt.SetSprite(uiCollection,"text_spin");
                AutoSpinButtonArt.SetSprite(uiCollection,"frame_bevel_dialog");
                AutoSpinButtonIconArt.SetSprite(uiCollection,"icon_check");
                TurboSpinButtonArt.SetSprite(uiCollection,"frame_bevel_dialog");
                TurboSpinButtonIconArt.SetSprite(uiCollection,"icon_check");
                TimedChallegeBG.SetSprite(uiCollection,"frame_bevel_dialog");
                TimedChallegeButton.SetSprite(uiCollection,"frame_bevel_dialog");
                TimedChallegeBar.SetSprite(uiCollection,"progressbar_fill");
                TimedChallegeGlow.SetSprite(uiCollection,"progressbar_glow");
                DailyChallegeBG.SetSprite(uiCollection,"frame_bevel_dialog");
                DailyChallegeButton.SetSprite(uiCollection,"frame_bevel_dialog");
             }
        }

        // Multicast order matters here: UILogic's handler runs before the machine-specific one on
        // both press and release.
        if (SpinButton != null)
        {
            SpinButton.OnDown += UI.UISpin_Down;
            SpinButton.OnDown += BaseUI.OnSpinDown;
            SpinButton.OnUp += UI.UISpin_Up;
            SpinButton.OnUp += BaseUI.OnSpinUp;
        }

        if(SpinButtonAutospinText != null)
        {
            SpinButtonAutospinText.gameObject.SetActive(false);
        }

        if (InfoButton != null)
        {
            InfoButton.OnUp += UI.ShowHelpDialog;
        }

        if (BetAddButton != null)
        {
            BetAddButton.OnDown += UI.UIAddBet;
        }

        if (BetSubtractButton != null)
        {
            BetSubtractButton.OnDown += UI.UISubBet;
        }

        //Initialize Info Text
        m_originalInfoTextScale = InfoText.scale.x;
        // The original scale has already been read just above, before UpdateInfoText rescales the
        // text. A null or empty argument falls back to whatever text the mesh already holds.
        if (infoText == null || infoText == "")
        {
            infoText = InfoText.text;
        }
        UpdateInfoText(infoText);
        UpdateWinDisplay("0");
        // The bet display starts from the user's stored bet amount, formatted with no decimals.
        UpdateBetDisplay(Util.CreditFormat(UserManager.Instance.User.BetAmount, false, false, Util.DecimalFormat.NoDecimals));

        // Both challenge panels start hidden. Their click handlers are hooked only here, so
        // showing or hiding them later never re-subscribes.
        if (ChallengeContainer != null)
        {
            if (ChallengeUI != null )
            {
                ChallengeUI.OnClick += ChallengeUI_OnClick;
                ChallengeUI.gameObject.SetActive(false);
            }

            if (ChallengeProgressSprite != null)
            {
                ChallengeProgressBarDimensions = ChallengeProgressSprite.dimensions;
            }
            ChallengeContainer.gameObject.SetActive(false);
        }

        if (DailyChallengeContainer != null)
        {
            if (DailyChallenge != null)
            {
                DailyChallenge.OnClick += DailyChallengeOnClick;
            }
            DailyChallengeContainer.gameObject.SetActive(false);
        }

        // Tells the machine root that no challenge panel is showing at start.
        ShiftSlotMachine(false);

        TurboSpinContainer.gameObject.SetActive(false);

        if (AutoSpinCheckbox != null)
        {
            AutoSpinCheck.SetActive(false);
            // OnClick is added before the spin handlers, so the autospin mode is set or stopped
            // before UISpin_Down and OnSpinDown run for the same press.
            AutoSpinCheckbox.OnDown += AutoSpinCheckbox_OnClick;
            AutoSpinCheckbox.OnDown += UI.UISpin_Down;
            AutoSpinCheckbox.OnDown += BaseUI.OnSpinDown;
            AutoSpinCheckbox.OnUp += UI.UISpin_Up;
            AutoSpinCheckbox.OnUp += BaseUI.OnSpinUp;
        }

        if(SpinButtonIconArtAutospin != null)
        {
            SpinButtonIconArtAutospin.gameObject.SetActive(false);
        }

        if(SpinButtonArtAutospin != null)
        {
            SpinButtonArtAutospin.gameObject.SetActive(false);
        }

        m_defaultInfoDesc = infoText;
    }

    /// <summary>
    /// The text is stored in m_defaultInfoText at the same time it is shown, and the z scale is
    /// always set to 0. For example, with an original scale of 1.0, a 25-character text gets scale
    /// 0.9, while a 20-character text stays at 1.0.
    /// </summary>
    public void UpdateInfoText(string text)
    {
        InfoText.text = m_defaultInfoText = text;

        // Long texts show at ninety percent of the stored original scale, however often this is
        // called.
        if(text.Length > 20)
        {
            InfoText.scale = new Vector3(m_originalInfoTextScale * 0.9f, m_originalInfoTextScale * 0.9f, 0);
        }
        else
        {
            InfoText.scale = new Vector3(m_originalInfoTextScale, m_originalInfoTextScale, 0);
        }
    }

    public virtual void UpdateBetDisplay(string text)
    {
        BetDisplay.text = text;
    }

    /// <summary>
    /// Only the exact string "0" blanks the display. A string such as "0.00" is still shown.
    /// </summary>
    public virtual void UpdateWinDisplay(string text)
    {
        if (text == "0")
        {
            WinDisplay.text = string.Empty;
        }
        else
        {
            WinDisplay.text = text;
        }
    }

    /// <summary>
    /// The check mark's own active state is the only record of the toggle, and it decides whether
    /// auto spin is started or stopped.
    /// </summary>
    void AutoSpinCheckbox_OnClick()
    {
        if (!m_lockAutoSpin)
        {
            AutoSpinCheck.SetActive(!AutoSpinCheck.activeSelf);

            if (AutoSpinCheck.activeSelf)
            {
                UI.SetAutoSpin();
            }
            else
            {
                UI.StopAutoSpin();
            }
        }
    }

    void ChallengeUI_OnClick()
    {
        BaseUI.ChallengeUI_OnClick();
    }

    /// <summary>
    /// ChallengeContainer and ChallengeUI must both be set before this is called. The machine root
    /// is shifted to match the visibility.
    /// </summary>
    public void ShowChallengeUI(bool showUI)
    {
        ChallengeContainer.gameObject.SetActive(showUI);
        ChallengeUI.gameObject.SetActive(showUI);
        ShiftSlotMachine(showUI);
    }

    /// <summary>
    /// minBet is formatted with N0, so it is rounded with group separators; under en-US, 2500
    /// appears as "2,500". The hide branch leaves the glow in whatever state it already had.
    /// </summary>
    public void ShowChallengeProgress(bool showUI, double minBet = 0 )
    {
        if (showUI)
        {
            if (ChallengeProgressGlow != null)
            {
                ChallengeProgressGlow.gameObject.SetActive(true);
            }
            ChallengeProgressBar.SetActive(true);
            ChallengeProgressPercent.gameObject.SetActive(true);
            ChallengeIneligibleText.gameObject.SetActive(false);
        }
        else
        {
            ChallengeProgressBar.SetActive(false);
            ChallengeProgressPercent.gameObject.SetActive(false);
            ChallengeIneligibleText.gameObject.SetActive(true);
            ChallengeIneligibleText.text = string.Format("A MINIMUM BET OF {0:N0} IS REQUIRED FOR THE TIMED CHALLENGE", minBet);
        }
    }

    /// <summary>
    /// Only the alpha changes; the glow is always tinted white.
    /// </summary>
    public void SetChallengeGlowAlpha(float value)
    {
        if (ChallengeProgressGlow != null)
        {
            ChallengeProgressGlow.color = new Color(1, 1, 1, value);
        }
    }

    /// <summary>
    /// percentToCompletion is a fraction. With a 200-wide bar, 0.375 gives a fill 75 wide and the
    /// text "37%", because Math.Floor(37.5) is 37. The value is not clamped, so 1.2 gives a fill
    /// 240 wide and "120%". Commit makes the text mesh rebuild right away.
    /// </summary>
    public void SetChallengeProgress(float percentToCompletion)
    {
        if (ChallengeProgressBarDimensions.x > 0)
        {
            ChallengeProgressSprite.dimensions = new Vector2(ChallengeProgressBarDimensions.x * percentToCompletion, ChallengeProgressBarDimensions.y);
            // The glow, where there is one, is resized to match the fill.
            if (ChallengeProgressGlow != null)
            {
                ChallengeProgressGlow.dimensions = new Vector2(ChallengeProgressBarDimensions.x * percentToCompletion, ChallengeProgressBarDimensions.y);
            }
        }
        if (ChallengeProgressPercent != null)
        {
            ChallengeProgressPercent.text = string.Format("{0:N0}%", Math.Floor(percentToCompletion * 100));
            ChallengeProgressPercent.Commit();
        }
    }

    /// <summary>
    /// Shows the daily panel in place of the timed one. For example, (2, 5) displays "2" and "/5",
    /// and the machine root is shifted for a visible panel.
    /// </summary>
    public void UpdateDailyChallenges(int completedDaily, int dailyRequiredNum)
    {
        ChallengeContainer.SetActive(false);
        DailyChallengeContainer.SetActive(true);
        DailyChallengeCompleted.text = completedDaily + string.Empty;
        DailyChallengeTotal.text = "/" + dailyRequiredNum;
        ShiftSlotMachine(true);
    }

    /// <summary>
    /// Does nothing when there is no daily container.
    /// </summary>
    public void HideDailyChallenges()
    {
        if (DailyChallengeContainer != null)
        {
            DailyChallengeContainer.SetActive(false);
            ShiftSlotMachine(false);
        }
    }

    /// <summary>
    /// Updates Daily Challenge Min Bet Title Text
    /// </summary>
    public void UpdateDailyMinBetText(string text)
    {
        DailyChallengeMinBet.text = text;
    }

    /// <summary>
    /// Only a ClassicMachineSpecificUI receives the click; for any other BaseUI type, the click has
    /// no effect.
    /// </summary>
    void DailyChallengeOnClick()
    {
        if (BaseUI is ClassicMachineSpecificUI)
        {
            (BaseUI as ClassicMachineSpecificUI).DailyChallengeOnClick();
        }
    }

    /// <summary>
    /// The root is looked up on every call. If the scene has no SimpleMachineRoot, nothing happens.
    /// </summary>
    void ShiftSlotMachine(bool isChallengeUIActive)
    {
        var root = FindObjectOfType<SimpleMachineRoot>();
        if (root != null)
            root.AdjustUIForChallenges(isChallengeUIActive);
    }

    /// <summary>
    /// A state string other than the three cases changes nothing. freeSpinText and bet are read
    /// only in the relevant case, and bet is never read in the code shown.
    /// </summary>
    public virtual void SetSpinButtonState(string state, string freeSpinText = "", double bet = 0)
    {
        switch(state)
        {
            case "default":
                InfoText.text = m_defaultInfoText;
                if(SpinButtonAutospinText != null ) {
                    SpinButtonIconArt.transform.localPosition = new Vector3(.005f,.005f,-1f);
                    SpinButtonAutospinText.gameObject.SetActive(false);
                }

                if( SpinButtonIconArtAutospin != null ) { SpinButtonIconArt.gameObject.SetActive(true); SpinButtonIconArtAutospin.gameObject.SetActive(false);}
                if( SpinButtonArtAutospin != null ) { SpinButtonArt.gameObject.SetActive(true); SpinButtonArtAutospin.gameObject.SetActive(false);}
               
                m_lockAutoSpin = false;
                AutoSpinCheck.SetActive(false);
                break;
            // The spin icon is raised from y .005 to .025, presumably to make room for the
            // autospin text. The lock is set and the check mark forced on, so the player cannot
            // untick auto spin during free spins.
            case "freespin":
                InfoText.text = freeSpinText + " Free Spins";
                PopInfoText();
                if(SpinButtonAutospinText != null ) {
                    SpinButtonIconArt.transform.localPosition = new Vector3(.005f,.025f,-1f);
                    SpinButtonAutospinText.gameObject.SetActive(true);
                }

                if( SpinButtonIconArtAutospin != null ) { SpinButtonIconArt.gameObject.SetActive(false); SpinButtonIconArtAutospin.gameObject.SetActive(true);}
                if( SpinButtonArtAutospin != null ) { SpinButtonArt.gameObject.SetActive(false); SpinButtonArtAutospin.gameObject.SetActive(true);}

                m_lockAutoSpin = true;
                AutoSpinCheck.SetActive(true);
                break;
            // Uses the same autospin art as "freespin", but restores the default info text and
            // leaves the lock off, so unticking the checkbox still stops auto spin.
            case "autospin":
                InfoText.text = m_defaultInfoText;

                if(SpinButtonAutospinText != null ) {
                    SpinButtonIconArt.transform.localPosition = new Vector3(.005f,.005f,-1f);
                    SpinButtonAutospinText.gameObject.SetActive(false);
                }

                if( SpinButtonIconArtAutospin != null ) { SpinButtonIconArt.gameObject.SetActive(false); SpinButtonIconArtAutospin.gameObject.SetActive(true);}
                if( SpinButtonArtAutospin != null ) { SpinButtonArt.gameObject.SetActive(false); SpinButtonArtAutospin.gameObject.SetActive(true);}

                m_lockAutoSpin = false;
                AutoSpinCheck.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Completing the previous sequence first means the position and scale read below are resting
    /// values rather than values caught mid-animation.
    /// </summary>
    private void PopInfoText()
    {
        if(InfoTextSequence != null)
        {
            InfoTextSequence.Complete();
        }

        if(InfoText != null )
        {
            float origZ = InfoText.transform.localPosition.z;
            float targetZ = origZ - 1;

            float origHeight = InfoText.transform.localPosition.y;
            float targetHeight = origHeight + .4f;
            // A random tilt between -10 and 10 degrees about z, so each pop leans a little
            // differently.
            Vector3 targetRot = new Vector3(0,0,UnityEngine.Random.Range(-10f,10f));
            Vector3 origScale = InfoText.scale;
            Vector3 targetScale = new Vector3(origScale.x * 1.3f,origScale.y * 1.3f,origScale.z * 1.3f);

            InfoTextSequence = new Sequence();

            // The zero-length tween turns the text green at once. Append and Insert return the
            // sequence's total duration, so fadeInTime is 0 and moveTime becomes 0.5 after the
            // half-second move is inserted.
            float fadeInTime = InfoTextSequence.Append(HOTween.To(InfoText, 0, new TweenParms().Prop("color", new Color(0,1,0,1))));
            float moveTime = InfoTextSequence.Insert(fadeInTime, HOTween.To(InfoText.transform, .5f, new TweenParms().Prop("localPosition", new Vector3(InfoText.transform.localPosition.x,targetHeight,targetZ)).Ease(EaseType.EaseOutExpo)));
                            InfoTextSequence.Insert(fadeInTime, HOTween.To(InfoText, .3f, new TweenParms().Prop("scale", targetScale).Ease(EaseType.EaseOutExpo)));
                            InfoTextSequence.Insert(fadeInTime, HOTween.To(InfoText.transform, .5f, new TweenParms().Prop("localRotation", targetRot).Ease(EaseType.EaseInElastic)));

                            // From 0.5 s the rotation snaps back, and the scale, position and
                            // white color return over 0.2 s, so a pop lasts about 0.7 s.
                            InfoTextSequence.Insert(moveTime, HOTween.To(InfoText.transform, 0, new TweenParms().Prop("localRotation", new Vector3(0,0,0))));
                            InfoTextSequence.Insert(moveTime, HOTween.To(InfoText, .2f, new TweenParms().Prop("scale", origScale).Ease(EaseType.EaseInExpo)));
                            InfoTextSequence.Insert(moveTime, HOTween.To(InfoText.transform, .2f, new TweenParms().Prop("localPosition", new Vector3(InfoText.transform.localPosition.x,origHeight,origZ)).Ease(EaseType.EaseInExpo)));
                            InfoTextSequence.Insert(moveTime, HOTween.To(InfoText, .2f, new TweenParms().Prop("color", new Color(1,1,1,1)).Ease(EaseType.Linear)));

            InfoTextSequence.Play();
        }
    }

    /// <summary>
    /// Empty hooks for subclasses that animate credit changes.
    /// </summary>
    public virtual void StartUpdateCreditsAnimations(double amount) { }
    public virtual void StopUpdateCreditsAnimations() { }
   
    /// <summary>
    /// Returning false tells callers to ignore the two methods below.
    /// </summary>
    public virtual bool HasSpecificMachineScale()
    {
        return false;
    }

    /// <summary>
    /// Base machines use identity scale.
    /// </summary>
    public virtual Vector3 GetSpecificMachineScale(SimpleMachineRoot.ScaleOptions scales)
    {
        return new Vector3(1,1,1);
    }

    /// <summary>
    /// Base machines use no position offset.
    /// </summary>
    public virtual Vector3 GetSpecificMachinePosition(SimpleMachineRoot.ScaleOptions scales)
    {
        return new Vector3(0,0,0);
    }

    /// <summary>
    /// Returning false means AddWinAnimationToQueue is not expected to add anything.
    /// </summary>
    public virtual bool HasSpecificWinAnimation()
    {
        return false;
    }

    /// <summary>
    /// Empty in the base class; a subclass can add its win animation steps to the queue here.
    /// </summary>
    public virtual void AddWinAnimationToQueue(SimpleMachineView view, MachineOperationQueue queue, float pauseTime)
    {
    }

    #endregion
}
