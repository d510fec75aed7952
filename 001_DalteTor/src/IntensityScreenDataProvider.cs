/*
 * Builds the intensity choices for the track stored on GameManager. It creates one menu item for
 * each WorkoutIntensity level, Low, Medium and High, shown as Easy, Medium and Hard. Each item
 * gets a description and is appended to the inherited menuItems list, which is then returned.
 */
using UnityEngine;
using System.Collections.Generic;

public class IntensityScreenDataProvider : VerticalScreenDataProvider
{
	public override List<VerticalMenuItem> GetItems ()
	{
		ProfileTrack currentTrack = Singleton<GameManager>.Instance.CurrentTrackData;
		
		// Intensity entries need a chosen track, which TrackScreenDataProvider's OnPressed
		// supplies by setting CurrentTrackData; without one the screen throws an exception.
		if(currentTrack == null)
		{
			throw new System.Exception("No Track Data");
		}
		
		VerticalMenuItem easyMenuItem = new VerticalMenuItem("Easy");
		UpdateStats(easyMenuItem, currentTrack, BeatPlacer.Data.WorkoutIntensity.Low);
		
		easyMenuItem.DescriptionText = "A nice simple workout to get some blood pumping and throw some punches. ";
		// Items are appended as Easy, Medium, Hard, and the returned list keeps that order.
		menuItems.Add(easyMenuItem);
		
		VerticalMenuItem mediumMenuItem = new VerticalMenuItem("Medium");
		UpdateStats(mediumMenuItem, currentTrack, BeatPlacer.Data.WorkoutIntensity.Medium);
		
		mediumMenuItem.DescriptionText = "A good workout for everyday life. Some tricky combinations and patterns for you to learn and master.";
		menuItems.Add(mediumMenuItem);
		
		VerticalMenuItem hardMenuItem = new VerticalMenuItem("Hard");
		UpdateStats(hardMenuItem, currentTrack, BeatPlacer.Data.WorkoutIntensity.High);
		
		hardMenuItem.DescriptionText = "Where champions are made. Fast beats with lots of punches and combinations. Are you up for the challenge?";
		menuItems.Add(hardMenuItem);
		
		return menuItems;
	}
	
	private void UpdateStats (VerticalMenuItem menuItem, ProfileTrack trackData, BeatPlacer.Data.WorkoutIntensity intensity)
	{
	}
}
