/*
 * Animates the brightness of a disco floor's lights by writing floats named _Light_1 to _Light_4
 * into two materials. Start creates four LightStructure entries per material, each with random
 * bounds. Update steps each entry once per frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DiscoFloorHandler : MonoBehaviour
{
	public Material discoFloor1; //set in editor
	public Material discoFloor2; //set in editor

	private const int NUM_SHADER_1_FLOATS = 4;
	private const int NUM_SHADER_2_FLOATS = 4;

	private List<LightStructure> floorLight = new List<LightStructure>();

	/// <summary>
	/// Owns one shader float. Its brightness moves up and down between minBrightness and
	/// maxBrightness by a fixed step each frame.
	/// </summary>
	private class LightStructure
	{
		private Material matShader;
		private string lightNameInShader;
		private float maxBrightness;
		private float minBrightness;
		private float currentBrightness;
		private float discoLightSpeed;
		private bool increasingIntensity;


		public LightStructure(Material shaderIn, int num, float maxBrightnessIn, float minBrightnessIn, float discoLightSpeedIn)
		{
			matShader = shaderIn;
			lightNameInShader = "_Light_" + num.ToString();
			maxBrightness = maxBrightnessIn;
			minBrightness = minBrightnessIn;
			discoLightSpeed = discoLightSpeedIn;

			// Every light starts at 1, which is at or below its maximum of at least 1, so each
			// first rises.
			currentBrightness = 1;
			increasingIntensity = true;
		}

		public void Update()
		{
			if (increasingIntensity)
			{
				// A fixed step per call, so the speed depends on frame rate. With a maximum of
				// 1.2, brightness climbs from 1 for about 21 frames, is clamped to 1.2 and then
				// turns downward.
				currentBrightness += 0.01f;
			}
			else
			{
				currentBrightness -= 0.01f;
			}

			if (currentBrightness > maxBrightness)
			{
				currentBrightness = maxBrightness;
				increasingIntensity = false;
			}
			else if (currentBrightness < minBrightness)
			{					
				Debug.Log("Minimum! " + currentBrightness);
				currentBrightness = minBrightness;
				increasingIntensity = true;
			}

			matShader.SetFloat(lightNameInShader, currentBrightness);
		}
	}

	// Use this for initialization
	void Start()
	{
		//Create Disco Lights
		for (int i = 1; i < (NUM_SHADER_1_FLOATS + 1); i++)
		{
			// The maximum is drawn from 1 to 1.5 and the minimum from 0.2 to 0.7, so each light's
			// range is different but never inverted.
			floorLight.Add(new LightStructure(discoFloor1, i, UnityEngine.Random.Range(1f, 1.5f), UnityEngine.Random.Range(0.2f, 0.7f), 2f));
		}
		for (int i = 1; i < (NUM_SHADER_2_FLOATS + 1); i++)
		{
			floorLight.Add(new LightStructure(discoFloor2, i, UnityEngine.Random.Range(1f, 1.5f), UnityEngine.Random.Range(0.2f, 0.7f), 2f));
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		for (int i = 0; i < floorLight.Count; i++)
		{
			floorLight[i].Update();
		}
	}
}
