/*
 * Routes an on-screen driving control to its GamePanel: clicks pass the action to HandleClicks,
 * and press changes pass through only for the accelerator.
 */
using UnityEngine;

public class GameButton : MonoBehaviour {

    public enum GameActions { Upshift, Downshift, Accelerator, Nitros };
    public GameActions Action;
    GamePanel m_pParent;

    public void Initialize(GamePanel pParent)
    {
        m_pParent = pParent;
    }

    public void OnClick()
    {
        if(m_pParent != null)
            m_pParent.HandleClicks(Action);
    }

    /// <summary>
    /// Only the Accelerator forwards press and release, letting the panel track whether it is held
    /// down.
    /// </summary>
    public void OnPress(bool isDown)
    {
        if (Action == GameActions.Accelerator)
        {
            m_pParent.AcceleratorIsDown(isDown);
        }
    }
}
