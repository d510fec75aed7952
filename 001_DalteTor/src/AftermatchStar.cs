/*
 * Animates one report star. Start caches the star sprite's authored scale and shrinks the sprite
 * to almost nothing. Activate later tweens it back to that scale after a delay, and DoShake then
 * shakes it and plays the star sound.
 */
using UnityEngine;

public class AftermatchStar : MonoBehaviour {

    private GameObject starObject;
    private GameObject starBackground;
    public AudioClip starSound;

    private Vector3 starCachedScale = Vector3.one;

	// Use this for initialization
	void Start () {
	    
        starObject = GUIHelper.FindGameObjectByName(transform, "Sprite_Star");
        starBackground = GUIHelper.FindGameObjectByName(transform, "Sprite_Back");

        // Activate must run after Start; otherwise it tweens to the default Vector3.one instead of
        // the authored scale.
        starCachedScale = starObject.transform.localScale;

        starObject.transform.localScale = new Vector3(0.01f, 0.01f, 1);
	}

    public void Activate(float delay)
    {
        // When the grow finishes, iTween calls DoShake by name on this object, which is how the
        // private method is reached.
        iTween.ScaleTo(starObject, iTween.Hash(
                                        "scale", starCachedScale,
                                        "time", 0.25f,
                                        "delay", delay,
                                        "easeType", iTween.EaseType.easeInExpo,
                                        "onComplete", "DoShake",
                                        "onCompleteTarget", gameObject));
    }

    private void DoShake()
    {
        iTween.ShakePosition(starObject, iTween.Hash(
                                        "amount", new Vector3(0.05f, 0.05f, 0.0f),
                                        "time", 0.3f));

        audio.PlayOneShot(starSound);
    }
}
