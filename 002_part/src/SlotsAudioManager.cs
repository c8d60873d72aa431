using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's audio: clips played over the machine sounds, and the mixer snapshot in use. There is
/// no audio device here, so both are recorded.
/// </summary>
public class SlotsAudioManager : MonoBehaviour
{
    private static SlotsAudioManager instance;

    public static SlotsAudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("SlotsAudioManager").AddComponent<SlotsAudioManager>();
            }
            return instance;
        }
    }

    public List<string> Played = new List<string>();

    public string Snapshot { get; private set; }

    public void Play(AudioClip clip, float volume, float delay, float duration)
    {
        Played.Add(clip.name);
    }

    /// <summary>
    /// Moves the mixer to the named snapshot over the given seconds.
    /// </summary>
    public void ChangeMixerSnapshot(string snapshot, float seconds)
    {
        Snapshot = snapshot;
    }
}
