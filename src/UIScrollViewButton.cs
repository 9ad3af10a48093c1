using UnityEngine;

/// <summary>
/// A button inside a scrolling NGUI list; scrollView is the list's UIDragPanelContents, set by the
/// list that creates the button, so that drags starting on the button scroll the list.
/// </summary>
public class UIScrollViewButton : MonoBehaviour
{
    public UIDragPanelContents scrollView;
}
