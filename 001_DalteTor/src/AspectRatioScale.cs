/*
 * Switches this object's X scale between two configured values depending on whether the screen
 * aspect is below 1.4, and rechecks every frame.
 */
using UnityEngine;

/// <summary>
/// Allows different scaling to occur at certain orientation changes
/// </summary>
public class AspectRatioScale : MonoBehaviour
{
    public float wideAspectScale = 1;
    public float narrowAspectScale = 1;

    /// <summary>
    /// Starting at 1 means the first frame applies a scale unless the screen is exactly square.
    /// </summary>
    private float previousAspectRatio = 1;

    void Start()
    {

    }

    void Update()
    {
        float aspect = (float)Screen.width / (float)Screen.height;

        if (aspect != previousAspectRatio)
        {
            // E.g. 1024x768 (1.33) takes the narrow scale and 1920x1080 (1.78) takes the wide one;
            // Y and Z are kept.
            if (aspect < 1.4f)
            {
                transform.localScale = new Vector3(narrowAspectScale, transform.localScale.y, transform.localScale.z);
            }
            else
            {
                transform.localScale = new Vector3(wideAspectScale, transform.localScale.y, transform.localScale.z);
            }

            previousAspectRatio = aspect;
        }
    }
}
