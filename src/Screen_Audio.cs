/*
 * Settings screen with three toggles for sound effects, music and vibration. Start loads the
 * stored settings, builds one toggle per entry of the parallel ButtonNames and ButtonSettings
 * arrays, and sets each toggle from the stored value at its setting index. AudioChanged writes
 * each change into that in-memory copy, and OnBack saves it through DataManager before leaving.
 * Start must have run before any toggle fires, because AudioChanged writes into the settings that
 * Start loads.
 */
using UnityEngine;

public class Screen_Audio : IBaseScreen
{
    public BaseButton button;
    public ToggleButton toggleButton;

    public GameObject garageDialog;

    /// <summary>
    /// Filled in Start, in the same order as ButtonNames.
    /// </summary>
    private ToggleButton[] settingsButtons = null;
    private string[] ButtonNames = { "Sound", "Music", "Vibration" };
    /// <summary>
    /// Parallel to ButtonNames: entry i is the setting whose index becomes toggle i's ID.
    /// </summary>
    private Constants.eSettings[] ButtonSettings = { Constants.eSettings.SoundEffects,
                                                     Constants.eSettings.Music,
                                                     Constants.eSettings.Vibration };
    private DataSettings settings = null;

    #region public interface
    public override void Initialize(IBaseScreen parent)
    {
        if (isInited)
        {
            Debug.Log("Screen_Audio: already inited");
            return;
        }
        this.gameObject.name = "Screen Audio";
        base.Initialize(parent);
        isInited = true;
    }

    public override void Start()
    {
        base.Start();
        settings = DataManager.Instance.LoadSettings();
        settingsButtons = new ToggleButton[ButtonNames.Length];
        // Both prefab fields must be assigned; otherwise no toggles are built and the array stays
        // full of nulls.
        if (button != null && toggleButton != null)
        {
            for (int i = 0; i < ButtonNames.Length; ++i)
            {
                ToggleButton thisButton = Instantiate(toggleButton) as ToggleButton;
                // Each toggle reports to AudioChanged with its own ID, the index of its setting,
                // and its new state.
                thisButton.Initialize(AudioChanged);
                thisButton.ID = (int)ButtonSettings[i];
                thisButton.name = ButtonNames[i];
                thisButton.textMesh.text = ButtonNames[i];
                thisButton.textMesh.Commit();
                thisButton.transform.parent = offset.transform;
                thisButton.textMesh.transform.position = new Vector3(-1.3f, -0.05f, -1);

                // Rows are 0.2 apart in relative height: Sound at 0.25, Music at 0.45, Vibration
                // at 0.65.
                thisButton.SetRelativePosition(0.7f, 0.25f + (0.2f * i));
                thisButton.ChangeState(settings.settings[thisButton.ID]);
                settingsButtons[i] = thisButton;
            }
        }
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

    public override void Update()
    {
        base.Update();
    }

    public void AudioChanged(int nID, bool bState)
    {
        // The ID is the setting's index; sound and music also take effect at once.
        settings.settings[nID] = bState;
        // Vibration has no branch here; its value is only stored, and it is saved on back.
        if (nID == (int)Constants.eSettings.SoundEffects)
        {
            AudioManager.Instance.EnableSFX(bState);
        }
        else if (nID == (int)Constants.eSettings.Music)
        {
            AudioManager.Instance.EnableMusic(bState);
        }
    }

    public override void OnBack(tk2dButton button)
    {
        // Saving comes before base.OnBack so the changes are written before the screen is left.
        DataManager.Instance.SaveSettings(settings);
        base.OnBack(button);
    }
    #endregion
}
