using UnityEngine;

/// <summary>
/// The scene object that runs coroutines for code that is not a component itself. It makes
/// itself on first use.
/// </summary>
public class UnityRunner : MonoBehaviour
{
    private static UnityRunner instance;

    public static UnityRunner Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("UnityRunner").AddComponent<UnityRunner>();
            }
            return instance;
        }
    }
}
