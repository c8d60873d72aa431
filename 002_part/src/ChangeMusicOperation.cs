/*
 * Switches the machine music to the given clip, duration, mixer group and looping in
 * OnSkippedOrCompleted, so the change happens whether the operation runs or is skipped; the base
 * Process completes at once.
 */
using UnityEngine;
using UnityEngine.Audio;

public class ChangeMusicOperation : MachineOperation
{
	public ChangeMusicOperation(SimpleMachineFeature feature, AudioClip music, float durationSeconds
			, AudioMixerGroup mixerGroup = null
			, bool loopMusic = true
		)
	{
		Feature = feature;
		Skippable = true;

		Music = music;
		DurationSeconds = durationSeconds;
		MixerGroup = mixerGroup;
		LoopMusic = loopMusic;
	}

	private AudioClip Music
	{
		get;
		set;
	}

	private float DurationSeconds
	{
		get;
		set;
	}

	private SimpleMachineFeature Feature
	{
		get;
		set;
	}
	private AudioMixerGroup MixerGroup
	{
		get;
		set;
	}
	private bool LoopMusic
	{
		get;
		set;
	}

	protected override void OnSkippedOrCompleted()
	{
		// The machine's idle timer is reset before the new music starts.
		Feature.Root.ResetIdleElapsedTime();
		Feature.Root.PlayMachineMusic(Music, DurationSeconds, MixerGroup, LoopMusic);
	}
}
