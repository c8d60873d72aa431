using UnityEngine;

/// <summary>
/// A symbol's animation, with a still copy of the symbol (_staticGameObject) shown in its place
/// while it does not play.
/// </summary>
public class SymbolAnimation : MonoBehaviour
{
    public GameObject _staticGameObject;
    public GameObject _animatedGameObject;

    /// <summary>
    /// Shows the still copy instead of the animation, or the animation again; showStaticOnly
    /// keeps the still copy showing on its own.
    /// </summary>
    public void MakeStatic(bool animate, bool showStaticOnly)
    {
        if (_animatedGameObject != null)
        {
            _animatedGameObject.SetActive(animate);
        }
        if (_staticGameObject != null)
        {
            _staticGameObject.SetActive(!animate || !showStaticOnly);
        }
    }
}
