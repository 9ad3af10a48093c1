/*
 * Forwards its inspector-set FriendButtonOptions value to the FriendsPanel given in Initialize.
 * Clicks before that only log a message.
 */
using UnityEngine;

public class FriendButton : MonoBehaviour
{
    public enum FriendButtonOptions
    {
        AddFriend,
        RemoveFriend,
        Refresh,
		AddInviteCode
    }

    private FriendsPanel m_Panel;
    /// <summary>
    /// Chosen per button in the inspector and passed unchanged to ButtonClicked.
    /// </summary>
    public FriendButtonOptions Action;

    public void Initialize(FriendsPanel pPanel)
    {
        m_Panel = pPanel;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void OnClick()
    {
        if (m_Panel != null)
        {
            m_Panel.ButtonClicked(Action);
        }
        else
        {
            Debug.Log("Panel link is null!");
        }
    }
}
