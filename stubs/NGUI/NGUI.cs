// Stand-in for the NGUI plug-in (about version 2.x): the widgets keep what is set on them (no
// atlas, font or drawing), panels, anchors and stretches hold their camera, tweens run their value
// over time, and NGUITools adds children and finds parents.
using UnityEngine;

public partial class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    /// <summary>
    /// Pixel sizes come from the atlas or font, which the stand-in does not hold: the scale stays.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
    }
}

public partial class UILabel : UIWidget
{
    public string text = string.Empty;
}

public partial class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}

public partial class UISlicedSprite : UISprite
{
}

public partial class UIFilledSprite : UISprite
{
    public float fillAmount = 1f;
}

public partial class UITexture : UIWidget
{
    public Texture mainTexture;
}

public partial class UIPanel : MonoBehaviour
{
    public void Refresh()
    {
    }
}

public partial class UIRoot : MonoBehaviour
{
}

public partial class UIAnchor : MonoBehaviour
{
    public Camera uiCamera;
    public UIPanel panelContainer;
}

public partial class UIStretch : MonoBehaviour
{
    public Camera uiCamera;

    void Update()
    {
    }
}

public partial class UIDraggablePanel : MonoBehaviour
{
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
    }
}

/// <summary>
/// Text entry: the host types into text; Submit sends OnSubmit to the event receiver, as NGUI does on
/// Return.
/// </summary>
public partial class UIInput : MonoBehaviour
{
    public string text = string.Empty;
    public bool selected;
    public GameObject eventReceiver;
    public string functionName = "OnSubmit";

    public void Submit()
    {
        GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
        receiver.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
    }
}

public abstract partial class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        PingPong
    }

    public Style style = Style.Once;
    public float duration = 1f;

    private float factor;

    void Update()
    {
        factor += duration > 0f ? Time.deltaTime / duration : 1f;
        if (style == Style.Once && factor >= 1f)
        {
            Sample(1f);
            enabled = false;
            return;
        }
        Sample(style == Style.PingPong ? Mathf.PingPong(factor, 1f) : Mathf.Repeat(factor, 1f));
    }

    protected abstract void Sample(float factor);

    protected void Restart(float seconds)
    {
        duration = seconds;
        factor = 0f;
        enabled = true;
    }
}

public partial class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}

public partial class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void Sample(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.color = Color.Lerp(from, to, factor);
        }
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tween = go.GetComponent<TweenColor>() ?? go.AddComponent<TweenColor>();
        UIWidget widget = go.GetComponent<UIWidget>();
        tween.from = widget != null ? widget.color : Color.white;
        tween.to = color;
        tween.style = Style.Once;
        tween.Restart(duration);
        return tween;
    }
}

public static partial class NGUITools
{
    /// <summary>
    /// A copy of prefab under parent, keeping the prefab's local position, rotation and scale.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.name = prefab.name;
        Vector3 position = prefab.transform.localPosition;
        go.transform.parent = parent.transform;
        go.transform.localPosition = position;
        go.transform.localRotation = prefab.transform.localRotation;
        go.transform.localScale = prefab.transform.localScale;
        go.layer = parent.layer;
        return go;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
