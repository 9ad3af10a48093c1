/*
 * Wraps a PanelButton's click callback so each click first stores leaderboardName in PanelManager
 * and then calls the saved handler; without a PanelButton, nothing is wrapped.
 */
using UnityEngine;

public class SetLeaderboardNameState : MonoBehaviour 
{
	public string leaderboardName;
    public PanelButton.HandleClick oldHandler;
    PanelButton button;
	void Start () 
	{
		button = GetComponent<PanelButton>();
        if(button)
        {
            oldHandler = button.m_pCallback;
            button.Initialize(HandleClickWithState);
        }
    }

    public void HandleClickWithState(int nClick, int nValue)
    {
        PanelManager.Instance.leaderboardNameSelected = leaderboardName;
        print(leaderboardName);
        if(oldHandler != null)
        {
        oldHandler(nClick, nValue);
        }
    }
}
