using UnityEngine;

/// <summary>
/// Plays the menu music on a loop across the menus; gameplay stops it while a track plays.
/// </summary>
public class MusicManager : GameObjectSingleton<MusicManager>
{
	public AudioClip menuMusic;

	private AudioSource musicSource;

	/// <summary>
	/// From 0 (silent) to 1.
	/// </summary>
	public float MusicVolume
	{
		get { return musicSource.volume; }
		set { musicSource.volume = value; }
	}

	public override void Init()
	{
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;
		StartPlayingTrack();
	}

	public void StartPlayingTrack()
	{
		musicSource.clip = menuMusic;
		musicSource.Play();
	}

	public void StopPlayingTrack()
	{
		musicSource.Stop();
	}
}
