/*
 * Makes a set of BaseButtons act as a single-choice group. Initialize hooks each button's press
 * event to OnClick, which selects the pressed button, deselects the rest and records its ID, then
 * forwards the press to an optional caller callback. Selection is tracked by button ID, not array
 * index, so IDs should be unique within a group. SetSelected only changes the buttons' look, and
 * GetSelected keeps returning the ID last recorded by a click.
 */
using UnityEngine;

public class ButtonGroup
{
    #region Members

    public BaseButton[] buttons;

    /// <summary>
    /// Stays -1 until the first click, so GetSelectedBtn finds nothing unless some button has ID
    /// -1.
    /// </summary>
    private int nSelected = -1;

    private OnClickOver subOnClick;

    #endregion

    #region Public Methods

    public void Initialize(BaseButton[] btns, OnClickOver click)
    {
        buttons = btns;
        subOnClick = click;

        if (buttons != null)
        {
            foreach (BaseButton btn in buttons)
            {
                btn.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(OnClick);
                btn.Initialize();
            }
        }
    }

    public void OnClick(tk2dButton button)
    {
        if (buttons != null)
        {
            foreach (BaseButton btn in buttons)
            {
                if (btn != button)
                {
                    btn.Deselect();
                }
                else
                {
                    btn.Select();
                    nSelected = btn.ID;
                }
            }
        }
        if (subOnClick != null)
        {
            // Runs after the group's own selection update, so the callback already sees the new
            // selected ID.
            subOnClick.Invoke(button);
        }
    }

    public int GetSelected()
    {
        return nSelected;
    }

    public BaseButton GetSelectedBtn()
    {
        if (buttons != null)
        {
            foreach (BaseButton btn in buttons)
            {
                // Returns the first match, so with duplicate IDs the later buttons are never
                // returned.
                if (btn.ID == nSelected)
                {
                    return btn;
                }
            }
        }
        return null;
    }

    public void SetSelected(int nSelectedID)
    {
        if (buttons != null)
        {
            foreach (BaseButton btn in buttons)
            {
                if (btn.ID == nSelectedID)
                {
                    btn.Select();
                }
                else
                {
                    btn.Deselect();
                }
            }
        }
    }

    #region Delegates
    public delegate void OnClickOver(tk2dButton button);
    #endregion

    #endregion  
}
