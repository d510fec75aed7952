/*
 * Collects every LightningSettings in the scene at Start. Each OnGUI shows a toolbar labelled "Arc
 * 0", "Arc 1" and so on, and calls DrawGUI on the selected arc.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class LightningManager : MonoBehaviour
{
	private List<LightningSettings> arcs;
	private int selected;

	public void Start()
	{
		arcs = (FindObjectsOfType(typeof(LightningSettings)) as LightningSettings[]).ToList();
	}

	public void OnGUI()
	{
		GUILayout.BeginArea(new Rect(Screen.width - 270, 5, 260, 25));
		var arcNames = new List<string>();
		foreach(var arc in arcs)
		{
			arcNames.Add("Arc " + arcs.IndexOf(arc));
		}
		selected = GUILayout.Toolbar(selected, arcNames.ToArray());
		GUILayout.EndArea();
		
		arcs[selected].DrawGUI();

	}
}
