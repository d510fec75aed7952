using System;
using BeatPlacer.Data;

/// <summary>
/// The game being set up or played: its mode, track and workout, and the active profile's play
/// session.
/// </summary>
public class GameManager : Singleton<GameManager>
{
	private ProfileSession currentProfileSession;
	private Profile sessionProfile;

	public GameplayMode CurrentGameplayMode { get; set; }

	public ProfileTrack CurrentTrackData { get; set; }

	public WorkoutMode CurrentWorkoutMode { get; set; }

	public int ConsecutiveWins { get; set; }

	public string CurrentTrackIDString
	{
		get { return CurrentTrackData.ID; }
	}

	/// <summary>
	/// The first read for a profile starts its session now and adds it to the profile's sessions;
	/// the games played until another profile is chosen add to it.
	/// </summary>
	public ProfileSession CurrentProfileSession
	{
		get
		{
			Profile profile = Singleton<ProfileManager>.Instance.ActiveProfile;
			if (profile != sessionProfile)
			{
				sessionProfile = profile;
				currentProfileSession = new ProfileSession();
				currentProfileSession.StartDateTime = DateTime.Now;
				profile.Sessions.Add(currentProfileSession);
			}
			return currentProfileSession;
		}
	}

	/// <summary>
	/// No screen chooses the workout yet, so games start in the first real mode.
	/// </summary>
	protected override void Init()
	{
		CurrentWorkoutMode = WorkoutMode.Endurance;
	}
}
