using UnityEngine;

/// <summary>
/// NGUI on/off button. A click flips the state and reports the new state through onClickDelegate;
/// ChangeState sets the state from code and does not call the delegate (callers set several toggles
/// from inside their own delegates). The state shows as the name of the sprite (the UISprite on
/// this object unless one is set): onSprite or offSprite.
/// </summary>
public class UIToggleButton : MonoBehaviour
{
    public delegate void OnClickDelegate(bool isOn);

    public UILabel label;
    public UISprite sprite;
    public string onSprite = "toggle_on";
    public string offSprite = "toggle_off";

    [SerializeField]
    private bool m_bIsOn = false;

    public OnClickDelegate onClickDelegate;

    public bool isOn
    {
        get { return m_bIsOn; }
    }

    public void ChangeState(bool state)
    {
        m_bIsOn = state;
        UpdateSprite();
    }

    void Awake()
    {
        if (label == null)
        {
            label = GetComponentInChildren<UILabel>();
        }
        if (sprite == null)
        {
            sprite = GetComponent<UISprite>();
        }
        UpdateSprite();
    }

    void OnClick()
    {
        ChangeState(!m_bIsOn);
        if (onClickDelegate != null)
        {
            onClickDelegate(m_bIsOn);
        }
    }

    private void UpdateSprite()
    {
        if (sprite != null)
        {
            sprite.spriteName = m_bIsOn ? onSprite : offSprite;
        }
    }
}
