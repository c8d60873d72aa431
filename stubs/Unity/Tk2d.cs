// Stand-in for 2D Toolkit (tk2d, global namespace): sprites, text meshes and UI items, written
// from the game's calls. Nothing is drawn: each keeps what the scripts set, for a host to read,
// and a host presses a tk2dUIItem to raise its events.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    /// <summary>The sprite names the collection holds; when empty, any name is accepted.</summary>
    public List<string> spriteNames = new List<string>();
}

public class tk2dBaseSprite : MonoBehaviour
{
    [field: SerializeField]
    public Color color { get; set; } = Color.white;

    /// <summary>The collection of the last SetSprite.</summary>
    [field: SerializeField]
    public tk2dSpriteCollectionData Collection { get; private set; }

    /// <summary>The sprite name of the last SetSprite.</summary>
    [field: SerializeField]
    public string SpriteName { get; private set; }

    /// <summary>False, with an error, for a name that the collection does not hold.</summary>
    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        if (newCollection != null && newCollection.spriteNames.Count > 0 && !newCollection.spriteNames.Contains(spriteName))
        {
            Debug.LogError("SetSprite: no sprite \"" + spriteName + "\" in collection " + newCollection.name);
            return false;
        }
        Collection = newCollection;
        SpriteName = spriteName;
        return true;
    }

    internal override void Added()
    {
        Require<MeshFilter>();
        Require<MeshRenderer>();
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    [field: SerializeField]
    public Vector2 dimensions { get; set; }
}

/// <summary>The text shown is what text holds; Commit has nothing to rebuild here.</summary>
public class tk2dTextMesh : MonoBehaviour
{
    [field: SerializeField]
    public string text { get; set; } = "";

    [field: SerializeField]
    public Vector3 scale { get; set; } = Vector3.one;

    [field: SerializeField]
    public Color color { get; set; } = Color.white;

    public void Commit()
    {
    }

    internal override void Added()
    {
        Require<MeshFilter>();
        Require<MeshRenderer>();
    }
}

/// <summary>
/// A touchable item. The host presses it: Down raises OnDown, Up raises OnUp then OnClick, Press
/// does both. An item that is not active and enabled cannot be pressed (the calls return false).
/// </summary>
public class tk2dUIItem : MonoBehaviour
{
    private bool pressed;

    public event Action OnDown;

    public event Action OnUp;

    public event Action OnClick;

    public bool Press() => Down() && Up();

    public bool Down()
    {
        if (!isActiveAndEnabled)
        {
            return false;
        }
        pressed = true;
        OnDown?.Invoke();
        return true;
    }

    /// <summary>Releases an item that Down pressed; it then counts as a click.</summary>
    public bool Up()
    {
        if (!pressed)
        {
            return false;
        }
        pressed = false;
        OnUp?.Invoke();
        OnClick?.Invoke();
        return true;
    }
}
