/*
 * Uses a PointSelector on the same object as a one-axis slider. Update polls the selector's X
 * value and, when it differs from fValue, stores it, calls onValueChanged and moves the crosshair.
 * SetValue stores the value before pushing it to the selector, so no change is reported unless the
 * selector's X then differs.
 */
using UnityEngine;

public class Slider : MonoBehaviour
{
    #region Members

    private PointSelector selector;

    public tk2dSprite crosshair;

    public float fValue = 0.5f; 
    #endregion

    public bool bHorizontal = true;

    public ValueChanged onValueChanged;

    #region Public Methods

    /// <summary>
    /// Initialize and Start both fetch the selector lazily, so whichever runs first does it once.
    /// </summary>
    public void Initialize(ValueChanged changed, float fVal)
    {
        if (selector == null)
        {
            selector = gameObject.GetComponent<PointSelector>();
            selector.Initialize();
        }
        selector.viewCamera = TK2DScreenManager.Instance.GUIManagerObject;
        this.onValueChanged = changed;
        SetValue(fVal);
    }

    public void SetValue(float fVal)
    {
        fValue = fVal;
        selector.SetValue(fVal, 0.5f);
        UpdateCrosshair();
    }

    private void UpdateCrosshair()
    {
        Vector3 hit = selector.GetWorldhit();
        // Only x follows the hit; y is pinned to 0 and z to a small negative offset.
        hit.z = -0.25f;
        hit.y = 0.0f;
        crosshair.transform.localPosition = hit;
    }

    #region Delegates

    public delegate void ValueChanged(float fVal);
    #endregion

    #region Mono Behavior Methods

    void Start()
    {
        if (selector == null)
        {
            selector = gameObject.GetComponent<PointSelector>();
            selector.Initialize();
        }
    }

    void Update()
    {
        float x = selector.fValueX;
        if (x != fValue)
        {
            fValue = x;
            if (onValueChanged != null)
            {
                this.onValueChanged.Invoke(fValue);
            }
            UpdateCrosshair();
        }
    }

    #endregion

    #endregion
}
