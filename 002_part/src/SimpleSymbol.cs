using Engine;
using UnityEngine;

/// <summary>
/// One symbol on a reel: the reel-strip stop it shows, drawn with the symbol's art.
/// </summary>
public class SimpleSymbol : MonoBehaviour
{
    private WeightedSymbol m_weightedSymbol;

    public tk2dSpriteCollectionData ArtSet { get; set; }

    /// <summary>
    /// Picks a variant of the symbol's art, such as "_spin".
    /// </summary>
    public string ImageSuffix { get; set; }

    /// <summary>
    /// Setting the stop shows its symbol's art.
    /// </summary>
    public WeightedSymbol WeightedSymbol
    {
        get { return m_weightedSymbol; }
        set
        {
            m_weightedSymbol = value;
            tk2dSprite sprite = GetComponentInChildren<tk2dSprite>(true);
            if (sprite != null && value != null)
            {
                sprite.SetSprite(ArtSet, value.Symbol.ArtAsset + ImageSuffix);
            }
        }
    }

    public Symbol Symbol
    {
        get { return m_weightedSymbol != null ? m_weightedSymbol.Symbol : null; }
    }

    public string SymbolName
    {
        get { return Symbol != null ? Symbol.Name : null; }
    }

    /// <summary>
    /// The row of the reel's window this symbol shows in, 0 at the top.
    /// </summary>
    public int VisibleIndex { get; set; }

    /// <summary>
    /// How far a piece of a tall symbol sits from the tall symbol's centre, in symbol heights:
    /// the top piece of three is one height above it.
    /// </summary>
    public float CalculateSymbolOffset(int totalPieces, int subPiecePosition)
    {
        if (totalPieces <= 1)
        {
            return 0f;
        }
        return (totalPieces - 1) / 2f - subPiecePosition;
    }
}
