/*
 * Lists the selectable tracks, here the single Dub FX - Made entry. Its stats are filled from the
 * profile's per-intensity mode stats, and pressing it stores the track on GameManager for the
 * intensity screen to read.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackScreenDataProvider : VerticalScreenDataProvider
{
	
	public override List<VerticalMenuItem> GetItems ()
	{
		VerticalMenuItem madeMenuItem = new VerticalMenuItem("Dub FX - Made");
		ProfileTrack trackData = Singleton<ProfileManager>.Instance.ActiveProfile.GetTrackByIDString("DUB_FX_MADE");
		UpdateItem(madeMenuItem, trackData);
		menuItems.Add(madeMenuItem);
		
		return menuItems;
	}
	
	private void UpdateItem (VerticalMenuItem menuItem, ProfileTrack trackData)
	{
		// Combine stats for all intensities for a given track
		menuItem.TotalScore = 0;
		// Zeroing overwrites VerticalMenuItem's -1 defaults, so null track data or a track with no
		// mode stats shows zeros.
		menuItem.TotalTime = 0;
		menuItem.PersonalBest = 0;
		menuItem.TotalCalories = 0f;
		
		if (trackData != null)
		{
			foreach (ProfileTrackModeStats modeStat in trackData.TrackModeStats)
			{
				menuItem.TotalScore += modeStat.TotalScore;
				// Seconds are truncated per mode before summing, so two modes of 10.7 seconds give
				// 20, not 21.
				menuItem.TotalTime += (int)modeStat.TotalTimeSeconds;
				// PersonalBest is the highest BestScore across modes, not a sum; bests of 120 and
				// 300 give 300.
				if (modeStat.BestScore > menuItem.PersonalBest)
				{
					menuItem.PersonalBest = modeStat.BestScore;
				}
				menuItem.TotalCalories += modeStat.TotalCalories;
			}
			
			// With null track data OnPressed is never assigned, so pressing the item leaves
			// CurrentTrackData unchanged.
			menuItem.OnPressed = delegate() {
				Singleton<GameManager>.Instance.CurrentTrackData = trackData;
			};
		}
	}
}
