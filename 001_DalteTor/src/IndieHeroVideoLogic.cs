using System.Linq;
using UnityEngine;

/// <summary>
/// This logic file refers to the intro video seen from bitsummit, detailing the Indie hero graphic, and launching the Hero Strength game
/// </summary>
public class IndieHeroVideoLogic : MonoBehaviour
{


    private UITexture guiTexture;
    public MovieTexture movieTexture;
    public GameObject uiRootObj;

    private float startTime;
    private float elapsedTime;

    void Awake()
    {
        guiTexture = GetComponent<UITexture>();

        // The height is fixed at 768 units and the width follows the screen aspect; a 1920x1080
        // screen gives about 1365.
        float width = 768f * Screen.width / Screen.height;
        // The movie is scaled by the same factor on both axes, so its aspect ratio is kept.
        float scaleFactor = width / movieTexture.width;

        Vector3 videoScale = new Vector3(width, movieTexture.height * scaleFactor, 1f);
        gameObject.transform.localScale = videoScale;
    }

    void Start()
    {
        guiTexture.mainTexture = movieTexture;
        startTime = Time.time;
        movieTexture.Play();
        audio.Play();
    }

    void Update()
    {
        // Elapsed time only advances while the movie plays.
        if (movieTexture.isPlaying)
        {
            elapsedTime = Time.time - startTime;
        }

        // Leaves for the Beatboxer scene after 11 seconds of playback.
        if (elapsedTime >= 11f)
        {
            movieTexture.Stop();
            Application.LoadLevel("Video_Beatboxer_Scene");
        }
    }
}
