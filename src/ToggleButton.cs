/*
 * BaseButton that flips between on and off each time it is pressed. It builds one sprite name from
 * prefabName plus onString or offString and uses it for the up, down and pressed frames.
 * Initialize stores a Toggled callback and hooks the press event. Each press plays a tap sound,
 * inverts State and reports the button ID and new state to the callback.
 */
using UnityEngine;

public class ToggleButton : BaseButton
{
    #region Members

    private bool m_bState = false;
    public bool State
    {
        get { return this.m_bState; }
        private set { this.m_bState = value; }
    }

    public Toggled m_dToggled;

    public string onString = "on";
    public string offString = "off";
    public string prefabName = "btn_toggle_";

    #endregion

    #region Methods

    /// <summary>
    /// Unlike SelectedButton, this always refreshes the image and notifies the callback, even when
    /// the state is unchanged.
    /// </summary>
    public bool ChangeState(bool newState)
    {
        State = newState;
        UpdateImage();

        if (m_dToggled != null)
        {
            m_dToggled.Invoke(ID, State);
        }

        return this.State;
    }

    public bool ChangeState()
    {
        return ChangeState(!State);
    }

    public void UpdateImage()
    {
        if (State)
        {
            // Example: with the default fields, on gives "btn_toggle_on" and off gives
            // "btn_toggle_off".
            buttonDownSprite = (prefabName + onString);
            buttonUpSprite = buttonDownSprite;
            buttonPressedSprite = buttonDownSprite;
        }
        else
        {
            buttonDownSprite = (prefabName + offString);
            buttonUpSprite = buttonDownSprite;
            buttonPressedSprite = buttonDownSprite;
        }
        if (this.sprite != null) UpdateSpriteIds();
        else Debug.Log("SPRITE NOT SET!");
    }

    #endregion

    #region Public Methods

    public void Initialize(Toggled toggled)
    {
        base.Initialize();
        m_dToggled = toggled;
        base.ButtonPressedEvent += new ButtonHandlerDelegate(OnClick);
    }

    #endregion

    #region Delegates

    public delegate void Toggled(int nID,bool bState);
    #endregion

    /// <summary>
    /// The sprite is fetched before UpdateImage so the frame IDs can be refreshed, and then the up
    /// frame for the current state is shown.
    /// </summary>
    public override void Start()
    {
        base.Start();
        sprite = gameObject.GetComponent<tk2dBaseSprite>();
        UpdateImage();
        if (sprite)
        {
            sprite.spriteId = sprite.GetSpriteIdByName(buttonUpSprite);
        }
    }

    #region Sub-Methods

    void OnClick(tk2dButton button)
    {
        AudioManager.Play("button_tap");
        this.ChangeState();
    }
    #endregion
}
