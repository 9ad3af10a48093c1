/*
 * Race menu: builds buttons for Career, Training, Multiplayer and Friends, and opens the matching
 * linked screen when one is released. Each button gets ID i + 1, and OnClick maps IDs 1 to 4 to
 * the four link prefabs. It hides this screen and instantiates the chosen one under its transform,
 * with this screen as parent. Initialize runs once; repeat calls only log.
 */
using UnityEngine;

public class Screen_Race : IBaseScreen
{
    /// <summary>
    /// Each prefab must hold the screen type OnClick casts it to: Screen_Career, Screen_Training,
    /// Screen_Multiplayer and Screen_Friends.
    /// </summary>
    public IBaseScreen linkCareer;
    public IBaseScreen linkTraining;
    public IBaseScreen linkMultiplayer;
    public IBaseScreen linkFriends;
    public SlicedButton button;

    private string[] ButtonNames = { "Career", "Training", "Multiplayer", "Friends" };
    /// <summary>
    /// Top button at 30% across and 90% of the screen height; each later row is lower by
    /// menuSpacing.
    /// </summary>
    private Vector2 menuStartingPos = new Vector2(GUIManager.screenWidth * 0.3f, GUIManager.screenHeight - GUIManager.screenHeight * 0.1f);
    /// <summary>
    /// Example: a 720-pixel-high screen gives 108 between rows, so the rows sit at 648, 540, 432
    /// and 324.
    /// </summary>
    private float menuSpacing = GUIManager.screenHeight * 0.15f;
    private Screen_Career goCareer;
    private Screen_Training goTraining;
    private Screen_Multiplayer goMultiplayer;
    private Screen_Friends goFriends;

    #region public interface
    public override void Initialize(IBaseScreen parent)
    {
        if (isInited)
        {
            Debug.Log("Screen_Race: already inited");
            return;
        }
        this.gameObject.name = "Screen Race";
        base.Initialize(parent);
        if (button != null)
        {
            for (int i = 0; i < ButtonNames.Length; ++i)
            {
                SlicedButton thisButton = Instantiate(button) as SlicedButton;
                thisButton.SetPosition(menuStartingPos.x, menuStartingPos.y - (menuSpacing * i), 2.0f);
                thisButton.name = ButtonNames[i] + " Button";
                thisButton.textMesh.text = ButtonNames[i];
                thisButton.textMesh.Commit();
                // IDs begin at 1 to line up with OnClick's cases.
                thisButton.ID = i + 1;
                thisButton.transform.parent = offset.transform;
                // These buttons respond on release through ButtonUpEvent, while the main menu's
                // buttons use ButtonPressedEvent.
                thisButton.ButtonUpEvent += OnClick;
                thisButton.SetDimensionsByText(20, 10);
            }
        }
        //Test to make sure prefabs are connected
        if (!linkCareer || !linkTraining || !linkMultiplayer || !linkFriends)
        {
            Debug.Log("Scene_Race: missing a scene prefab.");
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

        // The cast assumes every sender is a BaseButton.
        BaseButton _button = button as BaseButton;
        // IDs 0 and 5 do nothing; 5 is never assigned here because only four buttons are built.
        switch (_button.ID)
        {
            case 0:
                break;
            case 1:
                //hide our current part
                this.gameObject.SetActiveRecursively(false);
                // Every destination takes the same steps: hide this screen, create the child, set
                // its parent, initialize it, attach it under this transform, and activate it.
                goCareer = Instantiate(linkCareer) as Screen_Career;
                goCareer.SetParent(this);
                goCareer.Initialize(this);
                goCareer.gameObject.transform.parent = this.gameObject.transform;
                goCareer.gameObject.SetActiveRecursively(true);
                break;
            case 2:
                //hide our current part
                this.gameObject.SetActiveRecursively(false);
                goTraining = Instantiate(linkTraining) as Screen_Training;
                goTraining.SetParent(this);
                goTraining.Initialize(this);
                goTraining.gameObject.transform.parent = this.gameObject.transform;
                goTraining.gameObject.SetActiveRecursively(true);
                break;
            case 3:
                //hide our current part
                this.gameObject.SetActiveRecursively(false);
                goMultiplayer = Instantiate(linkMultiplayer) as Screen_Multiplayer;
                goMultiplayer.SetParent(this);
                goMultiplayer.Initialize(this);
                goMultiplayer.gameObject.transform.parent = this.gameObject.transform;
                goMultiplayer.gameObject.SetActiveRecursively(true);
                break;
            case 4:
                //hide our current part
                this.gameObject.SetActiveRecursively(false);
                goFriends = Instantiate(linkFriends) as Screen_Friends;
                goFriends.SetParent(this);
                goFriends.Initialize(this);
                goFriends.gameObject.transform.parent = this.gameObject.transform;
                goFriends.gameObject.SetActiveRecursively(true);
                break;
            case 5:
                break;

        }
    }
    #endregion
}
