using System;
using System.Collections;
using System.Collections.Generic;
using Engine;
using UnityEngine;

/// <summary>
/// One reel: a strip of stops and a window of VisibleSymbolHeight symbols whose top row shows the
/// stop at Position. A spinning reel moves its strip every frame; told where to stop, it lands on
/// that stop on its next frame and raises OnReelStopped.
/// </summary>
public class SimpleReelView : MonoBehaviour
{
    /// <summary>
    /// How many stops a spin speed of 1 moves in a second.
    /// </summary>
    private const float STOPS_PER_SECOND = 10f;

    private readonly List<SimpleSymbol> m_symbols = new List<SimpleSymbol>();
    private int? m_stopPosition;
    private float m_spinSpeed;

    public event Action<SimpleReelView> OnReelStopped;

    public int ReelIndex { get; private set; }

    public int VisibleSymbolHeight
    {
        get { return m_symbols.Count; }
    }

    public WeightedReelLayout Layout { get; private set; }

    /// <summary>
    /// The stop in the window's top row, as a fraction while the reel turns.
    /// </summary>
    public float Position { get; private set; }

    public bool IsSpinning { get; private set; }

    public float Speed { get; private set; }

    /// <summary>
    /// Lays out the reel's window: one symbol view a row, showing the strip from stop 0.
    /// </summary>
    public void Init(int reelIndex, WeightedReelLayout layout, int visibleSymbols, tk2dSpriteCollectionData artSet)
    {
        ReelIndex = reelIndex;
        Layout = layout;
        for (int row = 0; row < visibleSymbols; ++row)
        {
            GameObject symbolObject = new GameObject("Symbol" + row);
            symbolObject.transform.SetParent(transform, false);
            symbolObject.transform.localPosition = new Vector3(0, -row, 0);
            GenericSymbol symbol = symbolObject.AddComponent<GenericSymbol>();
            symbol.OriginalSprite = symbolObject.AddComponent<tk2dSprite>();
            symbol.ArtSet = artSet;
            symbol.VisibleIndex = row;
            m_symbols.Add(symbol);
        }
        ShowPosition(0);
    }

    public void Spin(float speed, Spin spin)
    {
        Speed = m_spinSpeed = speed;
        IsSpinning = true;
        m_stopPosition = null;
    }

    public void StopAt(int position)
    {
        m_stopPosition = position;
    }

    /// <summary>
    /// Changes the spinning speed by a factor; resetFirst goes back to the spin's own speed first.
    /// </summary>
    public void ScaleSpeed(float scale, bool resetFirst)
    {
        Speed = (resetFirst ? m_spinSpeed : Speed) * scale;
    }

    /// <summary>
    /// The bounce after a stop. Nothing is drawn here, so the bounce is over at once.
    /// </summary>
    public void FollowCurve(AnimationCurve curve, Action onDone)
    {
        onDone();
    }

    /// <summary>
    /// Shows the stop in the window's top row at once.
    /// </summary>
    public void SetPosition(int position)
    {
        ShowPosition(position);
    }

    /// <summary>
    /// Draws the symbols with their art's variant of that suffix ("_spin" is the blurred one), or
    /// the plain art with an empty suffix.
    /// </summary>
    public void SetSymbolImageSuffix(string suffix)
    {
        SymbolImageSuffix = suffix;
        ShowPosition(Position);
    }

    public string SymbolImageSuffix { get; private set; }

    /// <summary>
    /// Where a row of the window sits on the reel, along its height.
    /// </summary>
    public float GetVisibleStopPosition(int visibleIndex)
    {
        return -visibleIndex;
    }

    /// <summary>
    /// Shakes the reel sideways by amount, in the direction given, for the given seconds.
    /// </summary>
    public void ShakeReel(float amount, float seconds, int direction)
    {
        StartCoroutine(Shake(amount * direction, seconds));
    }

    private IEnumerator Shake(float offset, float seconds)
    {
        Vector3 home = transform.localPosition;
        for (float elapsed = 0; elapsed < seconds; elapsed += Time.deltaTime)
        {
            offset = -offset;
            transform.localPosition = new Vector3(home.x + offset, home.y, home.z);
            yield return null;
        }
        transform.localPosition = home;
    }

    public List<SimpleSymbol> GetSymbolViews()
    {
        return m_symbols;
    }

    /// <summary>
    /// The symbol in a row of the window, or null for a row outside it.
    /// </summary>
    public SimpleSymbol GetSymbolAtIndex(int visibleIndex)
    {
        return visibleIndex >= 0 && visibleIndex < m_symbols.Count ? m_symbols[visibleIndex] : null;
    }

    /// <summary>
    /// Slides the stopped reel by shift stops, one stop every stepDelay seconds, then calls onDone.
    /// </summary>
    public void Shift(int shift, int reelIndex, SimpleMachineView view, float stepDelay, float speed, Action onDone)
    {
        StartCoroutine(ShiftSteps(shift, stepDelay, onDone));
    }

    private IEnumerator ShiftSteps(int shift, float stepDelay, Action onDone)
    {
        for (int step = 0; step < Math.Abs(shift); ++step)
        {
            yield return new WaitForSeconds(stepDelay);
            ShowPosition(Position + Math.Sign(shift));
        }
        onDone();
    }

    private void Update()
    {
        if (m_stopPosition.HasValue)
        {
            IsSpinning = false;
            ShowPosition(m_stopPosition.Value);
            m_stopPosition = null;
            if (OnReelStopped != null)
            {
                OnReelStopped(this);
            }
            return;
        }

        if (IsSpinning)
        {
            ShowPosition(Position + Speed * STOPS_PER_SECOND * Time.deltaTime);
        }
    }

    private void ShowPosition(float position)
    {
        Position = ((position % Layout.Count) + Layout.Count) % Layout.Count;
        int top = (int)Position;
        for (int row = 0; row < m_symbols.Count; ++row)
        {
            m_symbols[row].ImageSuffix = SymbolImageSuffix;
            m_symbols[row].WeightedSymbol = Layout[(top + row) % Layout.Count];
        }
    }
}
