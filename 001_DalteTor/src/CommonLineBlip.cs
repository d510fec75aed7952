/*
 * Moves this object back and forth between two local points at constant speed, with each iTween
 * leg starting the other when it completes. The points' X values are scaled by the current aspect
 * ratio relative to 16:9 and recomputed whenever the screen size changes.
 */
using UnityEngine;

public class CommonLineBlip : MonoBehaviour
{
    public Vector3[] pathPoints = new Vector3[2];

    private Vector3[] transformedPathPoints = new Vector3[2];
    private float lastScreenWidth;
    private float lastScreenHeight;

    void Start()
    {
        OnScreenChanged();
    }
    void MoveToRight()
    {
        iTween.MoveTo(gameObject, iTween.Hash("position", transformedPathPoints[1], "speed", 50.0f, "isLocal", true, "onComplete", "MoveToLeft", "easeType", iTween.EaseType.linear));
    }

    void MoveToLeft()
    {
        iTween.MoveTo(gameObject, iTween.Hash("position", transformedPathPoints[0], "speed", 50.0f, "isLocal", true, "onComplete", "MoveToRight", "easeType", iTween.EaseType.linear));
    }

    void Update()
    {
        // The stored sizes start at 0, so the first Update also counts as a change and restarts
        // the path right after Start.
        if (lastScreenWidth != Screen.width || lastScreenHeight != Screen.height)
        {
            OnScreenChanged();
        }
        lastScreenWidth = Screen.width;
        lastScreenHeight = Screen.height;
    }

    void OnScreenChanged()
    {
        // 16:9 reference: on 4:3 the scale is 1.333 / 1.778 = 0.75, so an X of 100 becomes 75.
        float aspect = 1.77777778f;
        float currentAspect = (float)Screen.width / (float)Screen.height;

        float scale = currentAspect / aspect;

        for (int i = 0; i < 2; ++i)
        {
            transformedPathPoints[i] = new Vector3(pathPoints[i].x * scale, pathPoints[i].y, pathPoints[i].z);
        }

        // Each recompute snaps back to the first point before heading toward the second.
        gameObject.transform.localPosition = transformedPathPoints[0];

        MoveToRight();
    }
}
