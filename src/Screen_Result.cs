/*
 * Race result screen: shows a win or loss and the player and opponent times from gameStats, then
 * saves stats. gameStats must be assigned before Initialize, which reads it to choose the title
 * and texts. The back button is relabelled Next, and StatsManager saves after Initialize has
 * filled in the texts.
 */
using UnityEngine;

public class Screen_Result : IBaseScreen
{
    public SlicedButton button;
    public tk2dTextMesh resultTypeTitle;
    public tk2dTextMesh gameTimeText;
    public tk2dTextMesh playerTimeText;
    public tk2dTextMesh enemyTimeText;

    /// <summary>
    /// Outcome of one race; only WonGame and the two times are read here.
    /// </summary>
    public class GameStats
    {
        public bool WonGame;
        public float fPlayerTime;
        public float fEnemyTime;
        public float fPlayerMaxSpeed;
        public float fEnemyMaxSpeed;
    };

    #region public interface
    public override void Initialize(IBaseScreen parent)
    {
        if (isInited)
        {
            Debug.Log("Screen_Result: already inited");
            return;
        }
        base.Initialize(parent);
        if (backButton != null && backButton.textMesh != null)
        {
            backButton.textMesh.text = "Next";
            backButton.textMesh.Commit();
        }

        // The assigned title is replaced by a fresh copy of itself, so the field points at the
        // copy from here on.
        if (resultTypeTitle != null)
        {
            resultTypeTitle = Instantiate(resultTypeTitle) as tk2dTextMesh;
            if (gameStats.WonGame)
            {
                resultTypeTitle.text = "You Win!";
            }
            else
            {
                resultTypeTitle.text = "You Lose.";
            }
            resultTypeTitle.name = "textmesh";
            if (offset != null)
            {
                resultTypeTitle.transform.parent = offset.transform;
            }
            // The title sits 45% across and 75% up the screen, converted to UI camera space.
            resultTypeTitle.transform.position = GUIManager.ConvertScreenToUICamera(GUIManager.screenWidth * 0.45f, GUIManager.screenHeight * 0.75f, 100f);
            resultTypeTitle.Commit();
        }

        // The player time row sits above the opponent row: 50% against 40% of the screen height.
        playerTimeText.transform.position = GUIManager.ConvertScreenToUICamera(GUIManager.screenWidth * 0.375f, GUIManager.screenHeight * 0.5f, 100f);
        enemyTimeText.transform.position = GUIManager.ConvertScreenToUICamera(GUIManager.screenWidth * 0.375f, GUIManager.screenHeight * 0.4f, 100f);
        if (!gameStats.WonGame)
        {
            // Times show two decimals: 12.3456 is printed as 12.35.
            enemyTimeText.text = string.Format("Opponent Time: {0:0.00}", gameStats.fEnemyTime);
            enemyTimeText.Commit();
            playerTimeText.text = string.Format("Player Time: {0:0.00}", gameStats.fPlayerTime);
            playerTimeText.Commit();
        }
        else
        {
            playerTimeText.text = string.Format("Player Time: {0:0.00}", gameStats.fPlayerTime);
            playerTimeText.Commit();
            // On a win, an opponent time of exactly 0 is shown as DNF instead of a number; on a
            // loss, both times are printed as they are.
            if (gameStats.fEnemyTime == 0)
            {
                enemyTimeText.text = "Opponent Time: DNF";
            }
            else
            {
                enemyTimeText.text = string.Format("Opponent Time: {0:0.00}", gameStats.fEnemyTime);
            }
            enemyTimeText.Commit();
        }

        //Update stats
        UpdatePlayerStats();

        isInited = true;
    }

    void UpdatePlayerStats()
    {
        StatsManager.Instance.Save();
    }

    public void SetResult(string WinOrLose)
    {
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
        BaseButton _button = button as BaseButton;
        switch (_button.ID)
        {
            case 0:
            	break;
            case 1:
                break;
        }
    }
    #endregion
    /// <summary>
    /// Must be set before Initialize runs, because Initialize dereferences it.
    /// </summary>
    public GameStats gameStats;
}
