/*
 * Reports clicks on a settings button to a callback set by Initialize, passing the button's Action
 * value; before Initialize, a click only plays the tap sound.
 */
using UnityEngine;

public class SettingsMenuButtons : MonoBehaviour
{
    public enum SettingsMenuOptions
    {
        ResetWorldChamp,
        ChangeName,
        Credits
    };

    public delegate void HandleClickCallback(SettingsMenuOptions action);
    
     public SettingsMenuOptions Action;

    private HandleClickCallback handleClickCallback;

    public void Initialize(HandleClickCallback callback)
    {
        handleClickCallback = callback;
    }

    public void OnClick()
    {
        AudioManager.Play("button_tap");

        if (handleClickCallback != null)
            handleClickCallback(Action);
    }
}
