/*
 * Tracks crowd happiness as a count capped at maxHappiness and drives four speaker-stack lights on
 * both sides of a venue, one light per band. _Light_4 comes on from 1 (from 0 at start), _Light_3
 * from 7, _Light_2 from 14 and _Light_1 at maxHappiness. Initialise must be called with the loaded
 * venue first: it finds the light objects, sets each light from startHappiness and only then lets
 * Update run. AddHappiness and MinusHappiness move the count, play cheers or boos and flip a
 * per-light flag. Update pulses every flagged light, while a light is darkened directly when its
 * flag is cleared.
 */
using UnityEngine;
using Gameplay;
	public class HappinessController : MonoBehaviour {
	
		int happinessCount=0;

		public int startHappiness = 10;
		/// <summary>
		/// Top band threshold and upper limit for AddHappiness; the lower bands use the fixed
		/// thresholds 14, 7 and 1.
		/// </summary>
		public int maxHappiness = 21;
		
		public float lightIntensityMin = 0;
		public float lightIntensityMax = 1f;
		
		GameObject speakerLightsLeft = null;
		GameObject speakerLightsRight = null;	
		
		public AudioClip crowdHigh;
		public AudioClip crowdMed;
		public AudioClip crowdLow;
		/// <summary>
		/// Every decrement picks one of these at random, so the array needs at least one clip.
		/// </summary>
		public AudioClip[] boos;

		public int HappinessCount
		{
		  get { return happinessCount; }
		}

		bool lightOneOn=false;
		bool lightTwoOn=false;
		bool lightThreeOn=false;
		bool lightFourOn=false;
		
		/// <summary>
		/// Stays false until Initialise has found the speaker lights, so Update does not touch them
		/// before they are set.
		/// </summary>
		bool mayUpdate=false;
		
		void Start () {
		
		}
		
		public void Initialise(GameObject loadedVenue){			
			happinessCount = startHappiness;
			
			speakerLightsLeft = GUIHelper.FindGameObjectByName(loadedVenue.transform, "SM_SpeakerStackLightsLeft");
			speakerLightsRight = GUIHelper.FindGameObjectByName(loadedVenue.transform, "SM_SpeakerStackLightsRight");
			
			// With the defaults, startHappiness 10 leaves _Light_1 and _Light_2 at the minimum and
			// turns _Light_3 and _Light_4 on.
			if(startHappiness >= maxHappiness)
			{
				speakerLightsLeft.renderer.material.SetFloat("_Light_1", lightIntensityMax);
				speakerLightsRight.renderer.material.SetFloat("_Light_1", lightIntensityMax);
				lightOneOn = true;
			}
			else 
			{
				speakerLightsLeft.renderer.material.SetFloat("_Light_1", lightIntensityMin);
				speakerLightsRight.renderer.material.SetFloat("_Light_1", lightIntensityMin);
				lightOneOn = false;
			}
			
			if(startHappiness >= 14)
			{
				speakerLightsLeft.renderer.material.SetFloat("_Light_2", lightIntensityMax);
				speakerLightsRight.renderer.material.SetFloat("_Light_2", lightIntensityMax);
				lightTwoOn = true;
			}
			else 
			{
				speakerLightsLeft.renderer.material.SetFloat("_Light_2", lightIntensityMin);
				speakerLightsRight.renderer.material.SetFloat("_Light_2", lightIntensityMin);
				lightTwoOn = false;
			}
			
			if(startHappiness >= 7)
			{
				speakerLightsLeft.renderer.material.SetFloat("_Light_3", lightIntensityMax);
				speakerLightsRight.renderer.material.SetFloat("_Light_3", lightIntensityMax);
				lightThreeOn = true;
			}
			else 
			{
				speakerLightsLeft.renderer.material.SetFloat("_Light_3", lightIntensityMin);
				speakerLightsRight.renderer.material.SetFloat("_Light_3", lightIntensityMin);
				lightThreeOn = false;
			}
			
			// Any non-negative start turns this light on, including 0.
			if(startHappiness >= 0)
			{
				speakerLightsLeft.renderer.material.SetFloat("_Light_4", lightIntensityMax);
				speakerLightsRight.renderer.material.SetFloat("_Light_4", lightIntensityMax);
				lightFourOn = true;
			}
			else 
			{
				speakerLightsLeft.renderer.material.SetFloat("_Light_4", lightIntensityMin);
				speakerLightsRight.renderer.material.SetFloat("_Light_4", lightIntensityMin);
				lightFourOn = false;
			}			

			mayUpdate = true;
		}
		
		void Update () {
			
			if(mayUpdate)
			{
				if(lightOneOn == true)
				{
					// Sin(Time.time * 3) + 1.1 swings between 0.1 and 2.1, so a lit light pulses
					// instead of holding lightIntensityMax, and all lit lights pulse in the same
					// phase.
					speakerLightsLeft.renderer.material.SetFloat("_Light_1", Mathf.Sin(Time.time * 3) + 1.1f);
					speakerLightsRight.renderer.material.SetFloat("_Light_1", Mathf.Sin(Time.time * 3) + 1.1f);
				}
				
				if(lightTwoOn == true)
				{
					speakerLightsLeft.renderer.material.SetFloat("_Light_2", Mathf.Sin(Time.time * 3) + 1.1f);
					speakerLightsRight.renderer.material.SetFloat("_Light_2", Mathf.Sin(Time.time * 3) + 1.1f);
				}
				
				if(lightThreeOn == true)
				{
					speakerLightsLeft.renderer.material.SetFloat("_Light_3", Mathf.Sin(Time.time * 3) + 1.1f);
					speakerLightsRight.renderer.material.SetFloat("_Light_3", Mathf.Sin(Time.time * 3) + 1.1f);
				}
				
				if(lightFourOn == true)
				{
					speakerLightsLeft.renderer.material.SetFloat("_Light_4", Mathf.Sin(Time.time * 3) + 1.1f);
					speakerLightsRight.renderer.material.SetFloat("_Light_4", Mathf.Sin(Time.time * 3) + 1.1f);
				}
			}
		}
		
		public void AddHappiness(){
			// Only the highest band reached is checked, which is enough because the count rises by
			// one and so enters each band exactly at its threshold: 13 to 14 plays crowdMed and
			// flags _Light_2.
			if(happinessCount < maxHappiness)
			{
				// If MinusHappiness(int) left the count negative, each step up to 0 matches no
				// branch below and plays no sound.
				happinessCount += 1;
				
				// No intensity is written here; the next Update frame lights the newly flagged
				// light.
				if(happinessCount >= maxHappiness)
				{
					audio.PlayOneShot(crowdHigh);
					lightOneOn = true;
				}
				else if(happinessCount >= 14)
				{					
					audio.PlayOneShot(crowdMed);
					lightTwoOn = true;
				}
				else if(happinessCount >= 7)
				{
					audio.PlayOneShot(crowdLow);
					lightThreeOn = true;
				}
				else if(happinessCount >= 1)
				{					
					audio.PlayOneShot(crowdLow);
					lightFourOn = true;
				}
			}
		}
		
		public void MinusHappiness(){
			if (happinessCount > 0)
			{
				happinessCount -= 1;
				
				// The first matching test picks the band just left: 14 to 13 darkens _Light_2, 7
				// to 6 darkens _Light_3 and 1 to 0 darkens _Light_4. A drop inside a band, such as
				// 10 to 9, re-darkens the already dark light above it and still boos.
				if(happinessCount < 1)
				{
					// Intensity is set directly because Update stops writing a light once its flag
					// is false, so the light would otherwise keep its last pulse value.
					speakerLightsLeft.renderer.material.SetFloat("_Light_4", lightIntensityMin);
					speakerLightsRight.renderer.material.SetFloat("_Light_4", lightIntensityMin);
					audio.PlayOneShot(boos[Random.Range(0, boos.Length)]);
					lightFourOn = false;
				}
				else if(happinessCount < 7)
				{
					speakerLightsLeft.renderer.material.SetFloat("_Light_3", lightIntensityMin);
					speakerLightsRight.renderer.material.SetFloat("_Light_3", lightIntensityMin);
					audio.PlayOneShot(boos[Random.Range(0, boos.Length)]);
					lightThreeOn = false;
				}
				else if(happinessCount < 14)
				{
					speakerLightsLeft.renderer.material.SetFloat("_Light_2", lightIntensityMin);
					speakerLightsRight.renderer.material.SetFloat("_Light_2", lightIntensityMin);
					audio.PlayOneShot(boos[Random.Range(0, boos.Length)]);
					lightTwoOn = false;
				}
				else if(happinessCount < maxHappiness)
				{
					speakerLightsLeft.renderer.material.SetFloat("_Light_1", lightIntensityMin);
					speakerLightsRight.renderer.material.SetFloat("_Light_1", lightIntensityMin);
					audio.PlayOneShot(boos[Random.Range(0, boos.Length)]);
					lightOneOn = false;
				}
			}
		}
		
		public void MinusHappiness(int amount){
			// Only the count before the subtraction is checked, so a large amount can push it
			// below zero, after which further calls do nothing.
			if (happinessCount > 0)
			{
				// This can drop several bands at once or go below zero, so every band above the
				// new count goes dark; only the band reached boos.
				happinessCount -= amount;
				
				// From 15 minus 10 the count is 5: _Light_3, _Light_2 and _Light_1 go dark,
				// _Light_4 stays lit, and only the _Light_3 block boos. From 3 minus 5 the count
				// is -2: all four go dark and only this block boos.
				if(happinessCount < 1)
				{
					speakerLightsLeft.renderer.material.SetFloat("_Light_4", lightIntensityMin);
					speakerLightsRight.renderer.material.SetFloat("_Light_4", lightIntensityMin);
					audio.PlayOneShot(boos[Random.Range(0, boos.Length)]);
					lightFourOn = false;
				}
				if(happinessCount < 7)
				{
					speakerLightsLeft.renderer.material.SetFloat("_Light_3", lightIntensityMin);
					speakerLightsRight.renderer.material.SetFloat("_Light_3", lightIntensityMin);
					if(happinessCount >= 1)
						audio.PlayOneShot(boos[Random.Range(0, boos.Length)]);
					lightThreeOn = false;
				}
				if(happinessCount < 14)
				{
					speakerLightsLeft.renderer.material.SetFloat("_Light_2", lightIntensityMin);
					speakerLightsRight.renderer.material.SetFloat("_Light_2", lightIntensityMin);
					if(happinessCount >= 7)
						audio.PlayOneShot(boos[Random.Range(0, boos.Length)]);
					lightTwoOn = false;
				}
				// Entered whenever the new count is below maxHappiness, so _Light_1 goes dark on
				// nearly every call.
				if(happinessCount < maxHappiness)
				{
					speakerLightsLeft.renderer.material.SetFloat("_Light_1", lightIntensityMin);
					speakerLightsRight.renderer.material.SetFloat("_Light_1", lightIntensityMin);
					if(happinessCount >= 14)
						audio.PlayOneShot(boos[Random.Range(0, boos.Length)]);
					lightOneOn = false;
				}
			}
		}
	}
