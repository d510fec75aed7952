/*
 * Shows the active profile's chosen character and costume each time this component is enabled. The
 * active items fetched with "t" and "c" give IDs that the two dictionaries map to a prefab name in
 * characterPrefabs and a material name in costumeMaterials. DisplayCharacter puts the material on
 * that character's skinned mesh, shows only that character, and briefly turns off the 3D camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProfileStatsCharacterEnabler : MonoBehaviour {
	
	public Camera camera3D;
	public List<GameObject> characterPrefabs = new List<GameObject>();
	public List<Material> costumeMaterials = new List<Material>();
	
	/// <summary>
	/// Maps a character ID to the name of a prefab in characterPrefabs; an ID missing here makes
	/// the lookup in DisplayCharacter throw.
	/// </summary>
	private Dictionary<string,string> characterReference = new Dictionary<string, string> {
		{"themeDefault","ParentDefault"},
		{"themeDisco","ParentDisco"},
		{"themeRetro","ParentRetro"},
		{"themeStreet","ParentStreet"},
		{"themeDubFX","ParentDubFX"},
	};
	
	/// <summary>
	/// Maps a costume ID to the name of a material in costumeMaterials, matched by name at runtime;
	/// an unlisted ID also throws.
	/// </summary>
	private Dictionary<string,string> costumeReferenceWithKey = new Dictionary<string, string> {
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
		{"clothesDub1","Dub_FX_Base"},
	};
	
	void Start () {
	}
	
	void OnEnable()
	{
		// Runs on every enable, so changes made elsewhere show up the next time the object is
		// turned on.
		DisplayCharacter(Singleton<ProfileManager>.Instance.ActiveProfile.GetActiveItem("t").ID, Singleton<ProfileManager>.Instance.ActiveProfile.GetActiveItem("c").ID);
	}
	
	void DisplayCharacter(string characterID, string costumeID)
	{
		GameObject currentChar = null;
		if (characterID != null) {
			// A null character ID falls back to the default entry; a name with no matching prefab
			// leaves currentChar null.
			currentChar = characterPrefabs.Find(obj => obj.name == characterReference[characterID]);
		}else{
			currentChar = characterPrefabs.Find(obj => obj.name == characterReference["themeDefault"]);
		}
		
		Material currentCostume = null;
		if (costumeID != null) {	
			// With no costume ID, or no material of that name, the character keeps its current
			// material.
			currentCostume = costumeMaterials.Find(obj => obj.name == costumeReferenceWithKey[costumeID]);
		}
		if (currentCostume != null) {
			// Each character has its own child mesh that takes the costume. A costume is only
			// applied to the five character IDs listed here; no ID means the default character.
			if(characterID=="themeDefault" || characterID==null)
			{
				// The named child must exist and carry a SkinnedMeshRenderer; setting material
				// rather than sharedMaterial changes this renderer only.
				GameObject myGameObject = GUIHelper.FindGameObjectByName(currentChar.transform,"default_high");
				SkinnedMeshRenderer renderer = (SkinnedMeshRenderer)myGameObject.GetComponent(typeof(SkinnedMeshRenderer));
				renderer.material = currentCostume;
				
			}else if(characterID=="themeDisco"){
				GameObject myGameObject = GUIHelper.FindGameObjectByName(currentChar.transform,"retro_high");
				SkinnedMeshRenderer renderer = (SkinnedMeshRenderer)myGameObject.GetComponent(typeof(SkinnedMeshRenderer));
				renderer.material = currentCostume;
				
			}else if(characterID=="themeRetro"){
				GameObject myGameObject = GUIHelper.FindGameObjectByName(currentChar.transform,"disco_high");
				SkinnedMeshRenderer renderer = (SkinnedMeshRenderer)myGameObject.GetComponent(typeof(SkinnedMeshRenderer));
				renderer.material = currentCostume;
				
			}else if(characterID=="themeStreet"){
				GameObject myGameObject = GUIHelper.FindGameObjectByName(currentChar.transform,"cool_high");
				SkinnedMeshRenderer renderer = (SkinnedMeshRenderer)myGameObject.GetComponent(typeof(SkinnedMeshRenderer));
				renderer.material = currentCostume;
				
			}else if(characterID=="themeDubFX"){
				GameObject myGameObject = GUIHelper.FindGameObjectByName(currentChar.transform,"DUBFX");
				SkinnedMeshRenderer renderer = (SkinnedMeshRenderer)myGameObject.GetComponent(typeof(SkinnedMeshRenderer));
				renderer.material = currentCostume;
			}
		}
		// Hide the character shown last time, so only the active one is displayed
		foreach (GameObject character in characterPrefabs) {
			character.SetActive(false);
		}
		currentChar.SetActive(true);
		
		// Hack to make the 3D renderer update correctly
		StartCoroutine(Flicker3DCamera());
	}
	
	/// <summary>
	/// Turns the 3D camera off for 0.1 seconds and back on; WaitForSeconds uses scaled time, so
	/// with Time.timeScale at zero the camera stays off.
	/// </summary>
	IEnumerator Flicker3DCamera()
	{
		camera3D.enabled = false;
		yield return new WaitForSeconds(0.1f);
		camera3D.enabled = true;
	}
}
