/*
 * Training menu: builds Beginner, Amateur and Pro buttons, each of which starts a race of length
 * 0.5 in the linked race HUD. All three share the ID RACE_PRESS_ID, so OnClick cannot tell them
 * apart and each opens the same race. The HUD is created under this screen's transform after this
 * screen hides itself.
 */
using UnityEngine;

public class Screen_Training : IBaseScreen
{
    public IBaseScreen linkRaceHUD;
    public SlicedButton button;

    private string[] ButtonNames = { "Beginner", "Amateur", "Pro" };
    /// <summary>
    /// Top button at 90% of the screen height; rows step down by 15% of the height.
    /// </summary>
    private Vector2 menuStartingPos = new Vector2(GUIManager.screenWidth * 0.3f, GUIManager.screenHeight - GUIManager.screenHeight * 0.1f);
    private float menuSpacing = GUIManager.screenHeight * 0.15f;
    private const int RACE_PRESS_ID = 1;
    private GameScreen goGameScreen;

    #region public interface
    public override void Initialize(IBaseScreen parent)
    {
        if (isInited)
        {
            Debug.Log("Scene_Race: already inited");
            return;
        }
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
                // Every difficulty gets the same ID, so the choice is not passed on to the race.
                thisButton.ID = RACE_PRESS_ID;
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
            // Only ID 1 acts; Initialize never assigns any of the other cases.
            case 1:
                this.gameObject.SetActiveRecursively(false);
                // linkRaceHUD must carry a GameScreen, or the as cast yields null.
                goGameScreen = Instantiate(linkRaceHUD) as GameScreen;
                // The length is set before SetParent and Initialize, the opposite order from
                // Screen_RaceSelect.
                goGameScreen.SetRaceLength(0.5f);
                goGameScreen.SetParent(this);
                goGameScreen.Initialize(this);
                goGameScreen.gameObject.transform.parent = this.gameObject.transform;
                goGameScreen.gameObject.SetActiveRecursively(true);
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                break;
        }
    }
    #endregion
}
