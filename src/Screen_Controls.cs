/*
 * Settings screen showing toggles for multitouch, downshift and unit options. Unlike the audio
 * screen, it loads settings and builds its toggles inside Initialize, guarded by isInited so a
 * second call adds nothing. OnBack saves the loaded settings through DataManager before the base
 * screen handles the return.
 */
using UnityEngine;

public class Screen_Controls : IBaseScreen
{
    public BaseButton button;
    public ToggleButton toggleButton;

    public GameObject garageDialog;

    private ToggleButton[] settingsButtons = null;
    private string[] ButtonNames = { "Multitouch", "No Downshift", "Metric Units" };
    private DataSettings settings = null;

    #region public interface
    public override void Initialize(IBaseScreen parent)
    {
        if (isInited)
        {
            Debug.Log("Screen_Controls: already inited");
            return;
        }
        this.gameObject.name = "Screen Controls";
        base.Initialize(parent);
        settings = DataManager.Instance.LoadSettings();
        // Sized to ButtonNames; the slots stay null if either prefab field is unassigned.
        settingsButtons = new ToggleButton[ButtonNames.Length];
        if (button != null && toggleButton != null)
        {
            for (int i = 0; i < ButtonNames.Length; ++i)
            {
                ToggleButton thisButton = Instantiate(toggleButton) as ToggleButton;
                // Unlike Screen_Audio, no ID is assigned to these toggles, so each keeps whatever
                // ID the prefab holds.
                thisButton.Initialize(OnControlsChanged);
                thisButton.name = ButtonNames[i];
                thisButton.textMesh.text = ButtonNames[i];
                thisButton.textMesh.Commit();
                thisButton.transform.parent = offset.transform;
                thisButton.textMesh.transform.position = new Vector3(-1.3f, -0.05f, -1);
                // Rows are 0.2 apart: 0.2, 0.4 and 0.6 of the relative height.
                thisButton.SetRelativePosition(0.7f, 0.2f + (0.2f * i));
                settingsButtons[i] = thisButton;
                // The image is refreshed only when settings loaded as a non-null object.
                if (settings != null)
                {
                    thisButton.UpdateImage();
                }
            }
        }
        isInited = true;
    }

    public void OnEnable()
    {
        if (offset != null)
        {
            offset.SetActiveRecursively(true);
        }
    }

    public override void Unload()
    {

    }

    public override void SceneUpdate()
    {
    }

    public void OnControlsChanged(int nID, bool bState)
    {

    }

    public override void OnBack(tk2dButton button)
    {
        DataManager.Instance.SaveSettings(settings);
        base.OnBack(button);
    }
    #endregion
}
