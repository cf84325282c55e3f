/*
 * Plays the game's sounds and its one music track, each the clip Resources/Sounds/<name>, through
 * AudioSources on its own object, which GetInstance makes on first use. A one-shot source goes away
 * once its clip has ended; PlayTrack replaces the music. DisableSounds mutes every source, the music
 * included, and keeps new ones muted until EnableSounds.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
	private static AudioPlayer _instance;

	private AudioSource _track;
	private bool _soundsEnabled = true;

	public static AudioPlayer GetInstance()
	{
		if (_instance == null)
		{
			_instance = new GameObject("AudioPlayer").AddComponent<AudioPlayer>();
		}
		return _instance;
	}

	public AudioSource PlaySound(string name, float volume)
	{
		return PlaySound(name, false, volume);
	}

	public AudioSource PlaySound(string name, bool loop, float volume)
	{
		AudioSource source = Play(name, loop, volume);
		if (!loop)
		{
			Destroy(source, source.clip.length);
		}
		return source;
	}

	public void PlayTrack(string name, bool loop, float volume)
	{
		if (_track != null)
		{
			_track.Stop();
			Destroy(_track);
		}
		_track = Play(name, loop, volume);
	}

	public void DisableSounds()
	{
		SetSoundsEnabled(false);
	}

	public void EnableSounds()
	{
		SetSoundsEnabled(true);
	}

	private void SetSoundsEnabled(bool enabled)
	{
		_soundsEnabled = enabled;
		foreach (AudioSource source in GetComponents<AudioSource>())
		{
			source.mute = !enabled;
		}
	}

	private AudioSource Play(string name, bool loop, float volume)
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = Resources.Load<AudioClip>("Sounds/" + name);
		source.loop = loop;
		source.volume = volume;
		source.mute = !_soundsEnabled;
		source.Play();
		return source;
	}
}
