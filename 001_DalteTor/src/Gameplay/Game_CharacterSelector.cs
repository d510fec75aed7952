/*
 * Spawns the player character at this object's position when the scene wakes, picking the prefab
 * from the active profile's equipped theme and dressing it with the equipped costume's material.
 * Theme and costume IDs from the profile are turned into asset names through the two lookup
 * tables, then matched by name against the prefab and material lists set in the inspector. The
 * spawned character's animation controller is handed to the scene's BeatTrackHandler, so that
 * handler must already be in the scene when Awake runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
	public class Game_CharacterSelector : MonoBehaviour
	{
		/// <summary>
		/// Searched by GameObject name: each name produced by characterReference must match an
		/// entry here for the lookup to find a prefab.
		/// </summary>
		public List<GameObject> characterPrefabs = new List<GameObject>();
		public List<Material> costumeMaterials = new List<Material>();
		
		// Trails
		private GameObject trailLeft;
		private GameObject trailRight;
		
		/// <summary>
		/// Maps a theme item ID (the profile's equipped item whose ID starts with "t") to the name
		/// of the prefab to spawn; an ID missing from this table makes the dictionary indexer throw
		/// KeyNotFoundException.
		/// </summary>
		private Dictionary<string,string> characterReference = new Dictionary<string,string>
		{
			{"themeDefault","Char_Default"},
			{"themeRetro","Char_Disco"},
			{"themeDisco","Char_Retro"},
			{"themeStreet","Char_Street"},
			{"themeDubFX","Char_DubFX"}
		};
		
		/// <summary>
		/// Maps a costume item ID (the equipped item whose ID starts with "c") to the name of a
		/// material in costumeMaterials.
		/// </summary>
		private Dictionary<string,string> costumeReference = new Dictionary<string,string>
		{
			{"clothesDefault1","MAT_Default_01"},
			{"clothesDefault2","MAT_Default_02"},
			{"clothesDefault3","MAT_Default_03"},
			{"clothesDefault4","MAT_Default_04"},
			
			{"clothesDisco1","MAT_Retro_01"},
			{"clothesDisco2","MAT_Retro_02"},
			{"clothesDisco3","MAT_Retro_03"},
			{"clothesDisco4","MAT_Retro_04"},
			
			{"clothesRetro1","MAT_Disco_01"},
			{"clothesRetro2","MAT_Disco_02"},
			{"clothesRetro3","MAT_Disco_03"},
			{"clothesRetro4","MAT_Disco_04"},
			
			{"clothesStreet1","MAT_Street_01"},
			{"clothesStreet2","MAT_Street_02"},
			{"clothesStreet3","MAT_Street_03"},
			{"clothesStreet4","MAT_Street_04"},
			
			{"clothesDub1","Dub_FX_Base"}
		};
		
		void Awake()
		{
            // GetActiveItem("t") returns the first unlocked item whose ID starts with "t" and is
            // equipped, e.g. "themeDefault" after ProfileManager.SetInitialShopItems has run.
            string tempSkinID = ProfileManager.Instance.ActiveProfile.GetActiveItem("t").ID;

            GameObject tempPrefab = null;

            if(tempSkinID != null)
            {
                tempPrefab = characterPrefabs.Find(obj => obj.name == characterReference[tempSkinID] );

            } else {

                 tempPrefab = characterPrefabs.Find(obj => obj.name ==  characterReference["themeDefault"] );
            }

            // Position comes from this selector object; rotation comes from the prefab itself.
            GameObject tempCharacter = (GameObject)Instantiate(tempPrefab, gameObject.transform.position, tempPrefab.transform.rotation);

            GameAnimationController anim = tempCharacter.GetComponent<GameAnimationController>();

            // FindObjectOfType scans the loaded scene and returns the first BeatTrackHandler it
            // finds.
            BeatTrackHandler tempHandler = (BeatTrackHandler)FindObjectOfType(typeof(BeatTrackHandler));
		    tempHandler.SetCharacterAnimController(anim);

            Material tempMat = null;

            // The costume is looked up only when a theme ID exists; otherwise tempMat stays null
            // and the character keeps its prefab materials.
            if(tempSkinID != null)
            {
                tempMat = costumeMaterials.Find(obj => obj.name == costumeReference[ProfileManager.Instance.ActiveProfile.GetActiveItem("c").ID]);
            }
			
            if (tempMat != null)
            {
                
                // Each theme has its own clothing mesh name. The first four branches use
                // GameObject.Find, which searches the whole scene by name, while the DubFX branch
                // searches only under the spawned character.
                if(tempSkinID == "themeDefault")
                {
					GameObject tempClothes = GameObject.Find("default_high");
					SkinnedMeshRenderer smr = (SkinnedMeshRenderer)tempClothes.GetComponentInChildren(typeof(SkinnedMeshRenderer));
					smr.material = tempMat;
                }

                else if(tempSkinID == "themeDisco")
                {
					GameObject tempClothes = GameObject.Find("retro_high");
					SkinnedMeshRenderer smr = (SkinnedMeshRenderer)tempClothes.GetComponentInChildren(typeof(SkinnedMeshRenderer));
					smr.material = tempMat;
                }
				
				else if(tempSkinID == "themeRetro")
                {
					GameObject tempClothes = GameObject.Find("disco_high");
					SkinnedMeshRenderer smr = (SkinnedMeshRenderer)tempClothes.GetComponentInChildren(typeof(SkinnedMeshRenderer));
					smr.material = tempMat;
                }
				
				else if(tempSkinID == "themeStreet")
                {
					GameObject tempClothes = GameObject.Find("cool_high");
					SkinnedMeshRenderer smr = (SkinnedMeshRenderer)tempClothes.GetComponentInChildren(typeof(SkinnedMeshRenderer));
					smr.material = tempMat;
                }

                else if (tempSkinID == "themeDubFX")
                {
                    GameObject tempClothes = GUIHelper.FindGameObjectByName(tempCharacter.transform, "DUBFX");
                    SkinnedMeshRenderer smr = (SkinnedMeshRenderer)tempClothes.GetComponent(typeof(SkinnedMeshRenderer));
                    smr.material = tempMat;
                }
            }
		}
	}
}
