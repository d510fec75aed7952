using UnityEngine;

/// <summary>
/// The ring's speakers: each beat of the track shakes them once.
/// </summary>
public class SpeakerAnimScript : MonoBehaviour {

	public void PlayShudder()
	{
		iTween.PunchScale(gameObject, new Vector3(0.05f, 0.05f, 0f), 0.2f);
	}
}
