using System;
using UnityEngine;

public class WorldChampionshipsPanel : IBasePanel {
    #region U I - E L E M E N T S //----------------------|

    /// <summary>
    /// Holds the sprite names for each state of the race progress icons and the class pins. They
    /// are set in the Inspector.
    /// </summary>
    [System.Serializable]
    public class SpriteNames
    {
        public string m_RaceProgress_Complete;
        public string m_RaceProgress_Incomplete;
        public string m_RaceProgress_InProgress;
        public string m_RacePinState_Complete;
        public string m_RacePinState_Incomplete;
        public string m_RacePinState_InProgress;
    };

    public SpriteNames m_SpriteNamesOfStates;

    public UISprite[] m_pRaceProgressIcon;
    public UILabel[] m_pRaceProgressLabel;
    public UISprite[] m_pRacePins;

    public UILabel m_pCityLabel;
    public UILabel m_pClassLabel;
    public UISprite m_pClassLocationFlagLabel;
    public UILabel m_pNextRaceClassLocationLabel;

    public UILabel m_pCarNameLabel;
    public UILabel m_pUserLabel;
    public UISprite m_pCarSprite;

    #endregion    //------------------------------------|

    // ----( P R I V A T E   V A R I A B L E S )--------
    #region P R I V A T E   V A R I A B L E S //---------|

    PlayerCar m_pCar;
    ChampProgression m_CurLevelInfo;

    NotificationDialogInfo m_NotificationDialogInfo;
    IDialog m_NotificationDialog;

    #endregion    //------------------------------------|

    /*------------------------------------------------------|
    |     D I A L O G   C A L L B A C K S    |
    |------------------------------------------------------*/
    private void NotificationDialogButtonClicked(int nButton) {
        AudioManager.Play("button_tap");
        m_pPanelManager.CloseDialog(m_NotificationDialog);
        m_NotificationDialog = null;
    }

    /*------------------------------------------------------|
    |     I N C O M I N G    C A L L B A C K S      |
    |------------------------------------------------------*/
    // ----------( T u r n    O n )----------------
    public override void TurnOn() {
        // Progress is read again every time the panel is shown, so a finished race moves the icons
        // and pins forward.
        base.TurnOn();

        FetchCurLevelInfo();
        SetupPanel(m_CurLevelInfo);

        BringInTopBar(true, true);
        RemoveBottomBar();
        RemoveTip();
    }

    /*------------------------------------------------|
    |          P r e   B u i l t     C a l l b a c k s     |
    |------------------------------------------------*/
    // ----------( I n i t i a l i z e )------------
    public override void Initialize(PanelManager pPanelManager) {
        base.Initialize(pPanelManager);

        // Bring out top and bottom bar
        BringInTopBar(true, true);
        RemoveBottomBar();
        RemoveTip();

        string curCarId = PlayerInfo.SelectedCarID;
        m_pCar = DataManager.Instance.GetPlayerCars().GetCar(curCarId);

        // Sets car icon
        if (m_pCar != null)
        {
            Color newColor;
            newColor.r = (float)m_pCar.Colors[0] / 256;
            newColor.g = (float)m_pCar.Colors[1] / 256;
            newColor.b = (float)m_pCar.Colors[2] / 256;
            newColor.a = 1f;
            m_pCarSprite.color = newColor;
            m_pCarSprite.spriteName = m_pCar.dCar.Sprite;
        }

        // SetupPanel fills the car's class and name only when there is a car, as the color block
        // above does.
        FetchCurLevelInfo();
        SetupPanel(m_CurLevelInfo);

        // Set up notification dialo.
        m_NotificationDialogInfo = new NotificationDialogInfo();
        m_NotificationDialogInfo.Initialize("Your current car's class is too low\n to face the next challenger.",
                                            NotificationDialogButtonClicked);

        if (!InfoGuideManager.Instance.IsFirstTimeEventDone(Constants.FirstTimeEvents.WorldChamp))
        {
            InfoGuideManager.Instance.DisplayFirstTimeEvent(Constants.FirstTimeEvents.WorldChamp, FirstTimeCallback);
        }
    }

    private void FirstTimeCallback()
    { 
        InfoGuideManager.Instance.SetFirstTimeEventDone(Constants.FirstTimeEvents.WorldChamp); 
    }

    /*------------------------------------------------------|
    |     I N P U T    F U N C T I O N S    |
    |------------------------------------------------------*/
    public override void HandleClick(int nClick, int nValue) {

        // Play click sound.
        if (nClick == (int)Constants.CLICK_TYPE.CLICK_BUTTON) {
            AudioManager.Play("button_tap");

            // The championship race is only started from the Game button. Other values simply open
            // the named panel.
            if (nValue == (int)PanelManager.PanelNames.Game) {
                // Check car class level is adequate for next race.
                int nextRaceClass = m_CurLevelInfo.iClass;
                // A car whose class is at least the class of the next race can enter, for example
                // a class 3 car against a class 2 or class 3 race. A lower class, or no car, gets a
                // notification, shown only once until it is closed.
                if (m_pCar == null || nextRaceClass > m_pCar.classLvl) {
                    // Notify user that they do not have an adequate car to race against the next challenger.
                    if (m_NotificationDialog == null) {
                        m_NotificationDialog = m_pPanelManager.OpenDialog(m_NotificationDialogInfo, DialogManager.DialogTypes.Notification);
                    }
                    return;
                }

                // START NEXT MINOR RACE
                AICarData opponent = GhostManager.Instance.GetAICar(m_CurLevelInfo.iAICarDataID);
                // iTrackLength is passed as the race length, and the opponent comes from the ghost
                // data by ID.
                LastRaceInformation.Instance.SetRaceInfo(LastRaceInformation.RACE_TYPE.WORLD, m_CurLevelInfo.iTrackLength, m_CurLevelInfo.iHardReward, m_CurLevelInfo.iSoftReward, opponent, m_CurLevelInfo);
                Constants.CurrentRaceMode = Constants.CHOOSE_CAR_RACE_MODE.WorldChamp;
                // Go to race.
                PanelManager.PanelNames panelName = (PanelManager.PanelNames)nValue;
                Open(panelName);
            } else {
                PanelManager.PanelNames panelName = (PanelManager.PanelNames)nValue;
                Open(panelName);
            }
        } else if (nClick == (int)Constants.CLICK_TYPE.BACK_BUTTON) {
            AudioManager.Play("button_tap");
            GoBack();
        }

    }   //-------------------------------------(  Handle Click  )-----|

    /*------------------------------------------------------|
    |     F e t c h   C u r   L e v e l   I n f o     |
    |------------------------------------------------------*/

    private void FetchCurLevelInfo()
    {
        // A null result is only logged. SetupPanel, called right after, reads it without a check.
        m_CurLevelInfo = ProgressionManager.Instance.GetCurWorldChampInfo();
        if (m_CurLevelInfo == null)
        {
            Debug.Log("WorldChampionshipPanel: could not get info of current level.");
        }
    }
    /*------------------------------------------------------|
    |     S e t u p   P a n e l     |
    |------------------------------------------------------*/

    private void SetupPanel(ChampProgression stageInfo)
    {
        // Setup panel with info of current level.
        int classIndex = stageInfo.iClass - 1;
        int curRaceIndex = stageInfo.iRaceNumber - 1;

        // The city and flag tables are indexed by the 1-based class, so entry 0 of them is not
        // used by this panel.
        m_pCityLabel.text = Constants.RACE_COUNTRY_CITY[classIndex + 1];
        m_pClassLocationFlagLabel.spriteName = Constants.RACE_COUNTRY_SPRITE_NAME[classIndex + 1];
        m_pNextRaceClassLocationLabel.text = "Next Race: " + m_CurLevelInfo.sID + "\nClass " + (classIndex + 1);
        if (m_pCar != null)
        {
            m_pClassLabel.text = "CLASS " + m_pCar.classLvl;
            m_pCarNameLabel.text = m_pCar.dCar.Name;
        }
        m_pUserLabel.text = FuriousSoaring.Instance.UserName;

        string raceLengthName = null;
        int[] raceDistances = ProgressionManager.Instance.GetCurStageDistances();
        // The distance array must be at least as long as the progress icon and label arrays.
        for (int i = 0; i < m_pRaceProgressIcon.Length; i++)
        {
            // Checks iTrackLength against the text table, not raceDistances[i]. When it fails, the
            // label keeps its old text.
            if (m_CurLevelInfo.iTrackLength < Constants.RACE_LENGTH_TEXT.Length)
            {
                raceLengthName = Constants.RACE_LENGTH_TEXT[raceDistances[i]];
                m_pRaceProgressLabel[i].text = raceLengthName + "\nmi";
            }

            // Races before the current one show as complete, the current one as in progress, and
            // later ones as incomplete.
            if (i == curRaceIndex)
            {
                m_pRaceProgressIcon[i].spriteName = m_SpriteNamesOfStates.m_RaceProgress_InProgress;
            }
            else if (i < curRaceIndex)
            {
                m_pRaceProgressIcon[i].spriteName = m_SpriteNamesOfStates.m_RaceProgress_Complete;
            }
            else if (i > curRaceIndex)
            {
                m_pRaceProgressIcon[i].spriteName = m_SpriteNamesOfStates.m_RaceProgress_Incomplete;
            }
        }
        
        for (int i = 0; i < m_pRacePins.Length; i++)
        {
            // Pins follow the same rule by class: earlier classes complete, the current class in
            // progress, later classes incomplete.
            if (classIndex == i)
            {
                m_pRacePins[i].spriteName = m_SpriteNamesOfStates.m_RacePinState_InProgress;
            }
            else if (i < classIndex)
            {
                m_pRacePins[i].spriteName = m_SpriteNamesOfStates.m_RacePinState_Complete;
            }
            else if (i > classIndex)
            {
                m_pRacePins[i].spriteName = m_SpriteNamesOfStates.m_RacePinState_Incomplete;
            }
        }

    }

} // end of WorldChampionshipsPanel Class
