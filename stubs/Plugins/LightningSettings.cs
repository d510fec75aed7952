// Stand-in for the lightning-shader plug-in's LightningSettings (one lightning arc's tuning panel).
// DrawGUI lays out a slider per shader float of the arc's material, under the top-right toolbar, and
// writes each slider's value back to the material. The slider range (0 to 1) is the stand-in's own.
using UnityEngine;

public partial class LightningSettings : MonoBehaviour
{
	private static readonly string[] shaderFloats =
	{
		"_Brightness_Min", "_Brightness_Max", "_ElectricitySharpness", "_NoiseMotionRate", "_NoiseFrequency", "_NoiseScale"
	};

	public void DrawGUI()
	{
		Material material = renderer.material;
		GUILayout.BeginArea(new Rect(Screen.width - 270, 35, 260, GUILayout.RowHeight * shaderFloats.Length));
		foreach (string property in shaderFloats)
		{
			material.SetFloat(property, GUILayout.HorizontalSlider(material.GetFloat(property), 0f, 1f));
		}
		GUILayout.EndArea();
	}
}
