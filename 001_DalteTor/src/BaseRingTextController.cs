/*
 * Plays a short animation for a ring message. Each request first resets the text to position 0 and
 * the scale cached in Awake. It then tweens the BaseRingTextMesh's textXPosition from 0 to a
 * target chosen per message type over 0.25 s. When that finishes, it waits 0.25 s and slides the
 * text on to twice that value, while the object grows to 1.15 times its size. The iTween callbacks
 * are given by method name, and each one writes the tweened value into the mesh.
 */
using UnityEngine;

public class BaseRingTextController : MonoBehaviour
{
    private BaseRingTextMesh baseRingTextMesh = null;
    private Vector3 cachedScale = Vector3.one;

	// Use this for initialization
	void Awake()
	{
        baseRingTextMesh = GetComponent<BaseRingTextMesh>();
        // The scale is captured before any ScaleTo runs, so SetToStart always returns to the
        // original size and not to the 1.15× size left by the previous message.
        cachedScale = transform.localScale;

        SetToStart();
	}

    public void PlayAnimationForMessage(BaseRingMessageType messageType)
    {
        SetToStart();

        float textXPosition = 0.0f;

        // A message type not listed here keeps the target at 0, so the first tween runs from 0 to
        // 0.
        switch (messageType)
        {
            case BaseRingMessageType.Perfect:
                textXPosition = 0.81f;
                break;
            case BaseRingMessageType.Missed:
                textXPosition = 0.79f;
                break;
            case BaseRingMessageType.Nice:
                textXPosition = 0.72f;
                break;
            case BaseRingMessageType.Ok:
                textXPosition = 0.64f;
                break;
        }

        baseRingTextMesh.messageType = messageType;

        // Stops earlier tweens on this object, so a message that arrives mid-animation does not
        // leave an old tween still writing position or scale.
        iTween.Stop(this.gameObject);

        iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f,
                                               "to", textXPosition,
                                               "time", 0.25f,
                                               "onupdate", "OnTweenUpdate",
                                               "oncomplete", "OnAnimInComplete"));
    }

    private void OnTweenUpdate(float val)
    {
        baseRingTextMesh.textXPosition = val;
    }

    private void OnAnimInComplete()
    {
        // The slide starts wherever the first tween ended. For Perfect, that is a slide from 0.81
        // to 1.62.
        iTween.ValueTo(gameObject, iTween.Hash("from", baseRingTextMesh.textXPosition,
                                               "to", baseRingTextMesh.textXPosition * 2.0f,
                                               "time", 0.25f,
                                               "onupdate", "OnTweenUpdate",
                                               "delay", 0.25f));

        // The scale is relative to the current localScale, which SetToStart has just restored, so
        // it ends at cachedScale × 1.15.
        iTween.ScaleTo(gameObject, transform.localScale * 1.15f, 0.25f);
    }

    private void SetToStart()
    {
        UpdateTextPosition(0.0f);
        transform.localScale = cachedScale;
    }

    private void UpdateTextPosition(float position)
    {
        if (baseRingTextMesh != null)
        {
            baseRingTextMesh.textXPosition = position;
        }
    }
}
