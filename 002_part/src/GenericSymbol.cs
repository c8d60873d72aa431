using System.Collections;
using UnityEngine;

/// <summary>
/// A reel symbol drawn by a sprite that can be tinted and hidden.
/// </summary>
public class GenericSymbol : SimpleSymbol
{
    public tk2dSprite OriginalSprite;

    public void SetOriginalSpriteSymbolVisibility(bool visible)
    {
        if (OriginalSprite != null)
        {
            OriginalSprite.gameObject.SetActive(visible);
        }
    }

    public void SetTint(Color color)
    {
        if (OriginalSprite != null)
        {
            OriginalSprite.color = color;
        }
    }

    /// <summary>
    /// Moves the tint to the colour over the given seconds.
    /// </summary>
    public void SetTintOverTime(Color color, float seconds)
    {
        if (OriginalSprite != null)
        {
            StartCoroutine(Tint(OriginalSprite.color, color, seconds));
        }
    }

    private IEnumerator Tint(Color from, Color to, float seconds)
    {
        for (float elapsed = 0; elapsed < seconds; elapsed += Time.deltaTime)
        {
            float t = elapsed / seconds;
            SetTint(new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t));
            yield return null;
        }
        SetTint(to);
    }
}
