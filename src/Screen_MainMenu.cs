/*
 * Main menu: builds a title text, five navigation buttons and a name-change button, and opens
 * child screens. OnClick maps button IDs 1 to 5 to the linked Race, Garage, Settings, Stats and
 * currency prefabs, hiding this menu and instantiating the chosen screen under its transform. The
 * name-change button opens a shared dialog whose callbacks keep dialogIsUp current; while it is
 * set, menu clicks are ignored, and back dismisses the dialog. As an IGameFile, the menu registers
 * with a GameFile at the end of Initialize and saves at once, and its Write stores a single int.
 */
using UnityEngine;

public class Screen_MainMenu : IBaseScreen, IGameFile
{
    /// <summary>
    /// Prefabs for the child screens; each must carry the screen type OnClick casts it to, or the
    /// as cast yields null.
    /// </summary>
    public IBaseScreen linkRace;
    public IBaseScreen linkGarage;
    public IBaseScreen linkSettings;
    public IBaseScreen linkStats;
    public IBaseScreen linkCurrency;
    public SlicedButton button;

    /// <summary>
    /// The last instance opened for each link; a later click of the same button replaces the
    /// reference.
    /// </summary>
    private Screen_Race goRace;
    private Screen_GarageMain goGarage;
    private Screen_Settings goSettings;
    private Screen_Stats goStats;
    private Screen_CurrencyStore goCurrency;
    private tk2dTextMesh mTextMesh;

    private string[] ButtonNames = { "Race", "Garage", "Settings", "Stats", "Get $$$" };
    /// <summary>
    /// Top button centre: 30% across and at 90% of the screen height.
    /// </summary>
    private Vector2 startingPos = new Vector2(GUIManager.screenWidth * 0.3f, GUIManager.screenHeight - GUIManager.screenHeight * 0.1f);
    /// <summary>
    /// Example: on a 640-pixel-high screen, startingPos.y is 576 and the spacing 96, so the five
    /// buttons sit at 576, 480, 384, 288 and 192.
    /// </summary>
    private float buttonSpacing = GUIManager.screenHeight * 0.15f;

    private DialogBoxDelegate dialogDelegate;
    /// <summary>
    /// Set and cleared only by the dialog's bring-up and dismiss callbacks.
    /// </summary>
    private bool dialogIsUp = false;

    public void DialogOnDismiss()
    {
        Debug.Log("MainMenu: OnDismiss");
        dialogIsUp = false;
    }
    public void DialogOnBringUp()
    {
        Debug.Log("MainMenu: OnBringUp");
        dialogIsUp = true;
    }
    public void DialogOnClick()
    {
        AudioManager.Play("confirm");
        // Null or empty input closes the dialog without renaming.
        if ((dialogDelegate.InputText == null) || (dialogDelegate.InputText == string.Empty))
        {
            Debug.Log("MainMenu: input is invalid");
            GUIManager.Instance.Dialog_OnDismiss();
            return;
        }
        NameChange(dialogDelegate.InputText);
        GUIManager.Instance.Dialog_OnDismiss();
    }
    public void DialogOnClickCancel()
    {
        AudioManager.Play("back_button");
        GUIManager.Instance.Dialog_OnDismiss();
    }

    #region public interface
    public override void Initialize(IBaseScreen parent)
    {
        if (isInited)
        {
            Debug.Log("Screen_MainMenu: already inited");
            return;
        }
        base.Initialize(parent);
        this.gameObject.name = "Screen Main Menu";
        // The title is a copy of titleMesh placed under offset; NameChange later rewrites its
        // text.
        mTextMesh = Instantiate(titleMesh) as tk2dTextMesh;
        mTextMesh.transform.parent = offset.transform;
        mTextMesh.transform.position = new Vector3(0.9f, 0.6f, 0);
        if (button != null)
        {
            for (int i = 0; i < ButtonNames.Length; ++i)
            {
                SlicedButton thisButton = Instantiate(button) as SlicedButton;
                thisButton.Initialize();
                thisButton.SetPosition(startingPos.x, startingPos.y - (buttonSpacing * i), 2.0f);
                thisButton.name = ButtonNames[i] + " Button";
                thisButton.textMesh.text = ButtonNames[i];
                thisButton.textMesh.Commit();
                // IDs start at 1 to match OnClick's cases: Race is 1 and Get $$$ is 5.
                thisButton.ID = i + 1;
                thisButton.transform.parent = offset.transform;
                thisButton.ButtonPressedEvent += OnClick;
                thisButton.SetDimensions(200, 70);
            }
        }
        // The name-change button is wired to OnChangeNameClick, not OnClick, so its ID 5 never
        // reaches OnClick's switch.
        SlicedButton tapButton = Instantiate(button) as SlicedButton;
        tapButton.SetRelativePosition(0.815f, 0.25f);
        tapButton.name = "Change Button";
        tapButton.textMesh.text = "Change Name";
        tapButton.textMesh.Commit();
        tapButton.ID = 5; //override our ordering
        tapButton.transform.parent = offset.transform;
        tapButton.ButtonPressedEvent += OnChangeNameClick;
        tapButton.SetDimensionsByText(20, 10);

        //Init delegate
        dialogDelegate = new DialogBoxDelegate();
        // One delegate is built here and reused each time the dialog is opened.
        dialogDelegate.SetupDelegate("Change Name", string.Empty, "Ok", "Cancel");

        //set callbacks
        dialogDelegate.DialogConnectCallback(DialogOnBringUp, DialogOnDismiss, DialogOnClick, DialogOnClickCancel);


        //Test to make sure prefabs are connected
        if (!linkRace || !linkGarage || !linkSettings || !linkStats)
        {
            Debug.Log("Scene_MainMenu: missing a scene prefab.");
        }

        isInited = true;

        GameFile saveme = new GameFile(ResourceUtils.GetVersionedWritePath("SaveFile.sav", "Saves"));
        saveme.RegisterInterface(this);
        saveme.SaveFile();
    }

	public void NameChange(string name) {
		// Null or empty names leave the title unchanged.
		if(name != null && name != string.Empty) {
			mTextMesh.text = name;
			mTextMesh.Commit();
		}
	}

    public void OnChangeNameClick(tk2dButton button)
    {
        AudioManager.Play("button_tap");
        // The dialog is placed at the screen centre and driven by the shared delegate, so its
        // buttons call back into this menu.
        GUIManager.Instance.SetupDialog(GUIManager.screenWidth * .5f, GUIManager.screenHeight * .5f, 300, 300, 0.1f, 0f, .4f, dialogDelegate, true);
        GUIManager.Instance.Dialog_BringUp();
    }

    public string FileID()
    {
        return "SMenuMain";
    }

    public void Read(GameFile.GameFileReader file)
    {
    }

    public void Write(GameFile.GameFileWriter file)
    {
        // Write stores only the value -1; Read consumes nothing.
        int folder = -1;
        file.Write(folder);
    }

    public override void Update()
    {
        base.Update();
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

    public override void OnBack(tk2dButton button)
    {
        // An open dialog is closed first so it does not outlive the menu.
        if (dialogIsUp == true)
            GUIManager.Instance.Dialog_OnDismiss();
        base.OnBack(button);
    }

    public void OnClick(tk2dButton button)
    {
        AudioManager.Play("button_tap");
        // Menu buttons are ignored while the name dialog is open.
        if (dialogIsUp)
        {
            return;
        }
        BaseButton _button = button as BaseButton;
        // ID 0 does nothing; IDs 1 to 5 each open one linked screen.
        switch (_button.ID)
        {
            case 0:
                break;
            case 1:
                //hide our current part
                this.gameObject.SetActiveRecursively(false);
                // Each case follows the same order: hide this menu, create the child, give it this
                // menu as parent, initialize it, attach it under this transform, and activate it
                // last.
                goRace = Instantiate(linkRace) as Screen_Race;
                goRace.SetParent(this);
                goRace.Initialize(this);
                goRace.gameObject.transform.parent = this.gameObject.transform;
                goRace.gameObject.SetActiveRecursively(true);
                break;
            case 2:
                //hide our current part
                this.gameObject.SetActiveRecursively(false);
                goGarage = Instantiate(linkGarage) as Screen_GarageMain;
                goGarage.SetParent(this);
                goGarage.Initialize(this);
                goGarage.gameObject.transform.parent = this.gameObject.transform;
                goGarage.gameObject.SetActiveRecursively(true);
                break;
            case 3:
                //hide our current part
                this.gameObject.SetActiveRecursively(false);
                goSettings = Instantiate(linkSettings) as Screen_Settings;
                goSettings.SetParent(this);
                goSettings.Initialize(this);
                goSettings.gameObject.transform.parent = this.gameObject.transform;
                goSettings.gameObject.SetActiveRecursively(true);
                break;
            case 4:
                //hide our current part
                this.gameObject.SetActiveRecursively(false);
                goStats = Instantiate(linkStats) as Screen_Stats;
                goStats.SetParent(this);
                goStats.Initialize(this);
                goStats.gameObject.transform.parent = this.gameObject.transform;
                goStats.gameObject.SetActiveRecursively(true);
                break;
            case 5:
                //hide our current part
                this.gameObject.SetActiveRecursively(false);
                goCurrency = Instantiate(linkCurrency) as Screen_CurrencyStore;
                goCurrency.SetParent(this);
                goCurrency.Initialize(this);
                goCurrency.gameObject.transform.parent = this.gameObject.transform;
                goCurrency.gameObject.SetActiveRecursively(true);
                break;
        }
    }
    #endregion
}
