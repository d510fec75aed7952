/*
 * Holds one vertical menu entry's label, description, stats and press callback, filled in by the
 * screen data providers.
 */
using UnityEngine;

public class VerticalMenuItem
{
	public delegate void OnPressedHandler();
	
	public VerticalMenuItem.OnPressedHandler OnPressed;
	
	public VerticalMenuItem (string name)
	{
		Name = name;
		
		// -1 marks stats not yet filled; TrackScreenDataProvider's UpdateItem replaces them with
		// totals starting from zero.
		TotalScore = -1;
		PersonalBest = -1;
		TotalTime = -1;
		TotalCalories = -1f;
		
		DescriptionText = string.Empty;
	}
	
	public string Name
	{
		get;
		set;
	}
	
	public int TotalScore
	{
		get;
		set;
	}
	
	public int PersonalBest
	{
		get;
		set;
	}
	
	public int TotalTime
	{
		get;
		set;
	}
	
	public float TotalCalories
	{
		get;
		set;
	}
	
	public string DescriptionText
	{
		get;
		set;
	}
}
