/*
 * Button that swaps its tk2d sprite between up and down frames and raises events when outside code
 * calls it, not from its own touch handling. QuickButtonPress shows the down frame and raises
 * ButtonPressedEvent at once. After pressedWaitTime seconds it restores the up frame and raises
 * ButtonPressedDoneEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScrollableButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(ScrollableButton source);
    public event ButtonHandlerDelegate ButtonPressedEvent;
    public event ButtonHandlerDelegate ButtonPressedDoneEvent;

    private tk2dBaseSprite sprite;

    public string buttonDownSprite = "button_down";
    public string buttonUpSprite = "button_up";

    /// <summary>
    /// Stays -1 when there is no sprite or the name is empty, and any frame swap is then skipped.
    /// </summary>
    private int buttonDownSpriteId = -1;
    private int buttonUpSpriteId = -1;

    public float pressedWaitTime = 0.3f;

    void OnEnable()
    {
        // Start runs after the first OnEnable, so on the first enable the IDs are still -1 and
        // nothing happens; later enables reset the frame to up.
        if (buttonUpSpriteId != -1)
        {
            sprite.spriteId = buttonUpSpriteId;
        }
    }

    void Start()
    {
        sprite = GetComponent<tk2dBaseSprite>();
        if (sprite)
        {
            if (buttonDownSprite.Length > 0)
            {
                buttonDownSpriteId = sprite.GetSpriteIdByName(buttonDownSprite);
            }
            if (buttonUpSprite.Length > 0)
            {
                buttonUpSpriteId = sprite.GetSpriteIdByName(buttonUpSprite);
            }
        }
    }

    IEnumerator coQuickButtonPress()
    {
        if (ButtonPressedEvent != null)
        {
            ButtonPressedEvent(this);
        }

        yield return new WaitForSeconds(pressedWaitTime);

        if (buttonUpSpriteId != -1)
        {
            sprite.spriteId = buttonUpSpriteId;
        }

        if (ButtonPressedDoneEvent != null)
        {
            ButtonPressedDoneEvent(this);
        }
    }

    public void ButtonDown()
    {
        if (buttonDownSpriteId != -1)
        {
            sprite.spriteId = buttonDownSpriteId;
        }
    }

    public void ButtonUp()
    {
        if (buttonUpSpriteId != -1)
        {
            sprite.spriteId = buttonUpSpriteId;
        }
    }

    public void QuickButtonPress()
    {
        this.ButtonDown();
        this.StartCoroutine(this.coQuickButtonPress());
    }
}
