/*
 * Wraps the sibling PanelButton's click callback: Start saves it and installs
 * HandleClickWithState, which records raceType in PanelManager and then forwards the click.
 */
using UnityEngine;


[RequireComponent(typeof(PanelButton))]
public class SetChooseCarState : MonoBehaviour 
{
    public PanelManager.PanelNames raceType;
    public PanelButton.HandleClick oldHandler;
    PanelButton button;
	void Start () 
	{
        button = GetComponent<PanelButton>();
        oldHandler = button.m_pCallback;
        button.Initialize(HandleClickWithState);
	}

    public void HandleClickWithState(int nClick, int nValue)
    {
        PanelManager.Instance.raceTypeSelected = raceType;

        oldHandler(nClick, nValue);
    }
}
