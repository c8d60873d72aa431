using System.Collections.Generic;

/// <summary>
/// Plays a machine's sounds. There is no audio device here, so a sound is recorded: the sounds
/// played in order, and the ones still playing (all but one-shots, until they are stopped).
/// </summary>
public class SimpleSound
{
    public SimpleSound(string machineName)
    {
        MachineName = machineName;
        Played = new List<string>();
        Playing = new HashSet<string>();
    }

    public string MachineName { get; private set; }

    public List<string> Played { get; private set; }

    public HashSet<string> Playing { get; private set; }

    public void Play(Sound sound)
    {
        Play(sound, true, -1);
    }

    /// <summary>
    /// index picks one of the cue's variants (a reel's own stop sound); -1 is the default one.
    /// </summary>
    public void Play(Sound sound, bool oneShot, int index)
    {
        Play(index >= 0 ? sound + "_" + index : sound.ToString(), oneShot, false);
    }

    public void Play(string sound)
    {
        Play(sound, true, false);
    }

    /// <summary>
    /// stopOthers ends the sounds still playing before this one starts.
    /// </summary>
    public void Play(string sound, bool oneShot, bool stopOthers)
    {
        if (string.IsNullOrEmpty(sound))
        {
            return;
        }

        if (stopOthers)
        {
            Playing.Clear();
        }

        Played.Add(sound);
        if (!oneShot)
        {
            Playing.Add(sound);
        }
    }

    public void Stop(Sound sound)
    {
        Playing.RemoveWhere(s => s == sound.ToString() || s.StartsWith(sound + "_"));
    }
}
