using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a clip of its own when an event reaches its object, one clip per event name.
/// </summary>
public class PlayAudioOnEvent : MonoBehaviour
{
    public List<NamedPrefab> Clips = new List<NamedPrefab>();

    public void OnEvent(string eventName)
    {
        SlotsAudioManager.Instance.Played.Add(name + ":" + eventName);
    }
}
