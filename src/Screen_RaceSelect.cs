/*
 * Race-distance picker: lays out one button per distance and, when one is released, opens the race
 * HUD with the matching length. Button IDs are zero-based indexes shared by RACE_NAMES and
 * RACE_LENGTH, so the two arrays must stay in the same order. The HUD is created under this
 * screen's transform after this screen hides itself.
 */
using UnityEngine;

public class Screen_RaceSelect : IBaseScreen {
    public IBaseScreen linkRaceHUD;
    public SlicedButton button;

    private const int MAX_NUM_RACES = 3;
    private const int MAX_RACES_COLUMNS = 1;
    private const int MAX_RACES_ROWS = 3;
    /// <summary>
    /// Race lengths, indexed by button ID and kept in step with RACE_NAMES.
    /// </summary>
    private float[] RACE_LENGTH = { 0.25f, 0.5f, 1.0f };
    private string[] RACE_NAMES = { "1/4 mi", "1/2 mi", "1 mi" };
    private Vector2 raceStartingPos = new Vector2(GUIManager.screenWidth * 0.3f, GUIManager.screenHeight * 0.85f);
    private float raceColSpacing = GUIManager.screenHeight * 0.5f;
    private float raceRowSpacing = GUIManager.screenHeight * 0.15f;
    private GameScreen goRaceHUD;

    #region functions
    /// <summary>
    /// Creates one distance button whose ID is the index into RACE_NAMES and RACE_LENGTH.
    /// </summary>
    void CreateMilesObj(string stageName, float x, float y, int id)
    {
        SlicedButton thisButton = Instantiate(button) as SlicedButton;
        thisButton.SetPosition(x, y, 2.0f);
        thisButton.name = stageName;
        thisButton.textMesh.text = stageName;
        thisButton.textMesh.Commit();
        thisButton.ID = id;
        thisButton.transform.parent = offset.transform;
        thisButton.ButtonUpEvent += OnClick;
        thisButton.SetDimensionsByText(20, 10);
    }
    #endregion

    #region public interface
    public override void Initialize(IBaseScreen parent)
    {
        if (isInited)
        {
            Debug.Log("Screen_RaceSelect: already inited");
            return;
        }
        base.Initialize(parent);
        if (button != null)
        {
            int cur_race = 1;
            int nextLimit = 0;
            for (int i = 0; i < MAX_NUM_RACES; ++i)
            {
                // Trace with 3 races and 1 column: row 0 gives nextLimit 3, clamped to 1, so one
                // button with ID 0; rows 1 and 2 likewise give one button each, with IDs 1 and 2.
                nextLimit = MAX_NUM_RACES - cur_race + 1;
                if (nextLimit >= MAX_RACES_COLUMNS)
                    nextLimit = MAX_RACES_COLUMNS;
                for (int j = 0; j < nextLimit; ++j)
                {
                    // x grows by raceColSpacing per column, and y falls by raceRowSpacing per row.
                    CreateMilesObj(RACE_NAMES[cur_race - 1], raceStartingPos.x + (raceColSpacing * j), raceStartingPos.y - (raceRowSpacing * i), cur_race - 1);
                    ++cur_race;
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

    public void OnClick(tk2dButton button)
    {
        AudioManager.Play("car_start");
        BaseButton _button = button as BaseButton;
        switch (_button.ID)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                this.gameObject.SetActiveRecursively(false);
                goRaceHUD = Instantiate(linkRaceHUD) as GameScreen;
                goRaceHUD.SetParent(this);
                goRaceHUD.Initialize(this);
                // The ID picks the length: the 1/2 mi button, ID 1, passes 0.5. Here SetRaceLength
                // runs after Initialize.
                goRaceHUD.SetRaceLength(RACE_LENGTH[_button.ID]);
                goRaceHUD.gameObject.transform.parent = this.gameObject.transform;
                goRaceHUD.gameObject.SetActiveRecursively(true);
                break;
            case 4:
                break;
        }
    }
    #endregion
}
