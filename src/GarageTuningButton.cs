using UnityEngine;

/// <summary>
/// Button that reports its set tuning action through a callback when clicked.
/// </summary>
public class GarageTuningButton : MonoBehaviour
{
    public TuningActions Action;

    /** 
      *Allows us to get the button that is clicked
      **/
    public enum TuningActions
    {
        LeftBtn,
        RightBtn,
        Load,
        Save,
        RaceHalf,
        RaceQuarter
    }
    private ClickCallback m_ClickCallback;

    public void Initialize(ClickCallback callback)
    {
        m_ClickCallback = callback;
    }

    public delegate void ClickCallback(GarageTuningButton.TuningActions actions);

    /** 
     *We cant pass params thru UButton clicked buttons? or we cant change their values
     *Only read the button that was clicked. So i did this.
     **/
    public void OnClick()
    {
        if (m_ClickCallback != null)
        {
            m_ClickCallback(Action);
        }
    }
}
