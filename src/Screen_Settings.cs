/*
 * Settings hub: builds three buttons and opens the visual, audio or controls sub-screen chosen. It
 * moves the default back button position before base initialization, then creates buttons with IDs
 * 1 to 3 in the order of ButtonNames. OnClick uses the ID minus one as the index into linkScreens,
 * hides itself and instantiates that prefab under its own transform.
 */
using UnityEngine;

public class Screen_Settings : IBaseScreen
{
    /// <summary>
    /// Order matters: index 0 must be a Screen_Visual, 1 a Screen_Audio and 2 a Screen_Controls, to
    /// match the casts in OnClick.
    /// </summary>
    public IBaseScreen[] linkScreens;
    public SlicedButton button;

    private string[] ButtonNames = { "Visual", "Audio and Vibration", "Game and Controls" };
    private Screen_Visual goVisual;
    private Screen_Audio goAudio;
    private Screen_Controls goControls;

    public override void Initialize(IBaseScreen parent)
    {
        if (isInited)
        {
            Debug.Log("Screen_Settings: already inited");
            return;
        }
        this.gameObject.name = "Screen Settings";
        // Set before base.Initialize, which places the back button at this position.
        defaultBackButtonPos = new Vector2(GUIManager.screenWidth * 0.9f, GUIManager.screenHeight * 0.1f);
        base.Initialize(parent);
        if (button != null)
        {
            for (int i = 0; i < ButtonNames.Length; ++i)
            {
                SlicedButton thisButton = Instantiate(button) as SlicedButton;
                // Relative rows at 0.3, 0.45 and 0.6 hold Visual, then Audio and Vibration, then
                // Game and Controls.
                thisButton.SetRelativePosition(0.35f, 0.3f + (0.15f * i));
                thisButton.name = ButtonNames[i] + " Button";
                thisButton.textMesh.text = ButtonNames[i];
                thisButton.textMesh.Commit();
                // ID i + 1 pairs with linkScreens[i] in OnClick; for example, Audio and Vibration
                // gets ID 2 and opens linkScreens[1].
                thisButton.ID = i + 1;
                thisButton.transform.parent = offset.transform;
                thisButton.ButtonUpEvent += OnClick;
                thisButton.SetDimensionsByText(20, 10);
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

    public void OnClick(tk2dButton button)
    {
        AudioManager.Play("button_tap");
        BaseButton _button = button as BaseButton;
        switch (_button.ID)
        {
            case 0:
                break;
            case 1:
                //hide our current part
                this.gameObject.SetActiveRecursively(false);
                // Each case hides this screen, creates the sub-screen, sets its parent,
                // initializes it, attaches it under this transform and activates it.
                goVisual = Instantiate(linkScreens[0]) as Screen_Visual;
                goVisual.SetParent(this);
                goVisual.Initialize(this);
                goVisual.gameObject.transform.parent = this.gameObject.transform;
                goVisual.gameObject.SetActiveRecursively(true);
                break;
            case 2:
                //hide our current part
                this.gameObject.SetActiveRecursively(false);
                goAudio = Instantiate(linkScreens[1]) as Screen_Audio;
                goAudio.SetParent(this);
                // Screen_Audio builds its toggles in Start, so they do not exist right after this
                // Initialize call.
                goAudio.Initialize(this);
                goAudio.gameObject.transform.parent = this.gameObject.transform;
                goAudio.gameObject.SetActiveRecursively(true);
                break;
            case 3:
                //hide our current part
                this.gameObject.SetActiveRecursively(false);
                goControls = Instantiate(linkScreens[2]) as Screen_Controls;
                goControls.SetParent(this);
                goControls.Initialize(this);
                goControls.gameObject.transform.parent = this.gameObject.transform;
                goControls.gameObject.SetActiveRecursively(true);
                break;
        }
    }
}
