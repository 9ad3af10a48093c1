// Stand-in for NGUI 2.x (the Unity UI plug-in): the controls and containers (UISlider, UIInput,
// UIImageButton, UIButton, UIAnchor, UIGrid, UIPanel, UIDraggablePanel, UIDragPanelContents) and
// the position tween. Input arrives as NGUI's messages (OnClick, OnPress(bool)) sent by the host.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public Transform thumb;
    public GameObject eventReceiver;
    [SerializeField] float rawValue = 1f;

    // Every assignment (clamped to 0..1) is reported to eventReceiver as OnSliderChange(float),
    // at once, as a drag on the slider would be.
    public float sliderValue
    {
        get { return rawValue; }
        set
        {
            rawValue = Mathf.Clamp01(value);
            if (eventReceiver != null)
                eventReceiver.SendMessage("OnSliderChange", rawValue, SendMessageOptions.DontRequireReceiver);
        }
    }
}

public class UIInput : MonoBehaviour
{
    public string text = "";
}

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;

    void Awake()
    {
        if (target == null)
            target = GetComponentInChildren<UISprite>();
    }

    void OnPress(bool isPressed)
    {
        if (target != null)
            target.spriteName = isPressed ? pressedSprite : normalSprite;
    }
}

// Colour feedback for a pressed button; nothing to show headless.
public class UIButton : MonoBehaviour
{
}

// Keeps a widget at a screen edge; the screen never changes size here.
public class UIAnchor : MonoBehaviour
{
}

public class UIGrid : MonoBehaviour
{
    // The game names its grid items so that name order is display order (e.g. "03", "00007. Car").
    public bool sorted = true;

    // Places the active children a cell (NGUI's default 200) apart along x, in name order when
    // sorted (ties keep child order).
    public void Reposition()
    {
        List<Transform> items = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.active)
                items.Add(child);
        }
        if (sorted)
            items = items.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();

        int x = 0;
        foreach (Transform t in items)
        {
            float z = t.localPosition.z;
            t.localPosition = new Vector3(200f * x, 0f, z);
            ++x;
        }
    }
}

public class UIPanel : MonoBehaviour
{
    // Clip area in the panel's space: centre x, y and size z (width), w (height); 0 size = none.
    public Vector4 clipRange;

    // Draw calls are rebuilt from the widgets; nothing is drawn here.
    public void UpdateDrawcalls()
    {
    }
}

[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
    public UIPanel mPanel
    {
        get { return GetComponent<UIPanel>(); }
    }

    // Bounds of the widgets below the panel, in the panel's space (a widget's scale is its size).
    public Bounds bounds
    {
        get
        {
            bool any = false;
            float xMin = 0f, xMax = 0f, yMin = 0f, yMax = 0f;
            Vector3 k = transform.lossyScale;
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
            {
                Vector3 p = Transform.Divide(w.transform.position - transform.position, k);
                Vector3 s = Transform.Divide(w.transform.lossyScale, k);
                float x = p.x, y = p.y;
                float ex = Mathf.Abs(s.x) * 0.5f, ey = Mathf.Abs(s.y) * 0.5f;
                xMin = any ? Mathf.Min(xMin, x - ex) : x - ex;
                xMax = any ? Mathf.Max(xMax, x + ex) : x + ex;
                yMin = any ? Mathf.Min(yMin, y - ey) : y - ey;
                yMax = any ? Mathf.Max(yMax, y + ey) : y + ey;
                any = true;
            }
            return new Bounds(new Vector3((xMin + xMax) * 0.5f, (yMin + yMax) * 0.5f, 0f), new Vector3(xMax - xMin, yMax - yMin, 0f));
        }
    }

    // There are no scroll bars to move; the bounds are measured each time they are asked for.
    public void UpdateScrollbars(bool recalculateBounds)
    {
    }

    // Moves the content so it stays inside the clip area (smaller content) or covers it (larger
    // content); the clip area moves the other way so that it stays where it is on screen.
    public void RestrictWithinBounds(bool instant)
    {
        UIPanel panel = mPanel;
        if (panel == null || panel.clipRange.z <= 0f || panel.clipRange.w <= 0f)
            return;
        Bounds b = bounds;
        if (b.size.x == 0f && b.size.y == 0f)
            return;
        Vector4 clip = panel.clipRange;
        float dx = Constrain(b.center.x - b.extents.x, b.center.x + b.extents.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f);
        float dy = Constrain(b.center.y - b.extents.y, b.center.y + b.extents.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f);
        if (dx == 0f && dy == 0f)
            return;
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(pos.x + dx, pos.y + dy, pos.z);
        panel.clipRange = new Vector4(clip.x - dx, clip.y - dy, clip.z, clip.w);
    }

    static float Constrain(float contentMin, float contentMax, float viewMin, float viewMax)
    {
        if (contentMax - contentMin <= viewMax - viewMin)
        {
            if (contentMin < viewMin)
                return viewMin - contentMin;
            if (contentMax > viewMax)
                return viewMax - contentMax;
        }
        else
        {
            if (contentMin > viewMin)
                return viewMin - contentMin;
            if (contentMax < viewMax)
                return viewMax - contentMax;
        }
        return 0f;
    }
}

// Marks an object whose drags scroll the UIDraggablePanel above it.
public class UIDragPanelContents : MonoBehaviour
{
}

public class UITweener : MonoBehaviour
{
    public GameObject eventReceiver;
    public string callWhenFinished;
    public float duration = 1f;
    protected float startTime;

    // Runs on real time, as NGUI's tweens do, so pausing the game does not stop them. When the
    // duration is over the tween stops and calls callWhenFinished on eventReceiver.
    void Update()
    {
        float elapsed = Time.realtimeSinceStartup - startTime;
        float factor = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        Sample(factor);
        if (factor >= 1f)
        {
            enabled = false;
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
    }

    protected virtual void Sample(float factor)
    {
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localPosition = from + (to - from) * factor;
    }

    // Moves go from where it is now to pos (local position) over duration seconds.
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = go.GetComponent<TweenPosition>();
        if (tween == null)
            tween = go.AddComponent<TweenPosition>();
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.duration = duration;
        tween.startTime = Time.realtimeSinceStartup;
        tween.enabled = true;
        return tween;
    }
}
