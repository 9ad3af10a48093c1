// The race screen (GamePanel) and the world championship screen. The race: two GameCar children,
// the player's first (GamePanel takes them in scene order), each with its playerName label; the
// GameButton controls named after their action (Accelerator, Upshift, Downshift, Nitros); the
// three mini shift lights; the minimap's player and opponent sliders with their thumbs; the HUD
// labels, sprites, staging lights and the background parent come from the generic rule, except the
// speed unit and shift light sprites: their art shows a word, here a label on the sprite. The
// championship: the five race icons and distance labels of the current country, the ten class
// pins, the state sprite names and the Game button that starts the next race.
using UnityEngine;
using Names = PanelManager.PanelNames;
using Actions = GameButton.GameActions;

class RacePanels : PanelPlaceholder
{
    public override Names[] Panels => new[] { Names.Game, Names.WorldChampionships };

    public override void Build(IBasePanel panel)
    {
        if (panel is GamePanel game)
            Game(game);
        else
            Championships((WorldChampionshipsPanel)panel);
    }

    static void Game(GamePanel game)
    {
        GameObject go = game.gameObject;
        Placeholders.Child<GameCar>(go, "PlayerGameCar");
        Placeholders.Child<GameCar>(go, "OpponentGameCar");
        game.m_pAcceleratorButton = Button(go, Actions.Accelerator);
        game.m_pUpshiftButton = Button(go, Actions.Upshift);
        game.m_pDownshiftButton = Button(go, Actions.Downshift);
        game.m_pNitroButton = Button(go, Actions.Nitros);
        game.m_pAcceleratorSprite = Placeholders.Child<UISprite>(game.m_pAcceleratorButton.gameObject, "m_pAcceleratorSprite");
        game.m_pUpshiftSprite = Placeholders.Child<UISprite>(game.m_pUpshiftButton.gameObject, "m_pUpshiftSprite");
        game.m_pNitrosImage = Placeholders.Child<UISprite>(game.m_pNitroButton.gameObject, "m_pNitrosImage");
        game.m_pMiniShiftIndicator = new[]
        {
            Placeholders.Child<UISprite>(go, "MiniShiftGreat"), Placeholders.Child<UISprite>(go, "MiniShiftPerfect"), Placeholders.Child<UISprite>(go, "MiniShiftLate")
        };
        game.m_pMPH = Worded(go, "m_pMPH", "MPH");
        game.m_pKPH = Worded(go, "m_pKPH", "KPH");
        game.m_pGetReady = Worded(go, "m_pGetReady", "GET READY");
        game.m_pShiftNow = Worded(go, "m_pShiftNow", "SHIFT NOW");
        game.m_pLate = Worded(go, "m_pLate", "LATE");
        GameMinimap minimap = Placeholders.Child<GameMinimap>(go, "GameMinimap");
        foreach (UISlider slider in new[] { minimap.m_pPlayerDisplay, minimap.m_pOpponentDisplay })
        {
            slider.sliderValue = 0f;
            slider.thumb = Placeholders.Child(slider.gameObject, "Thumb").transform;
        }
    }

    static UISprite Worded(GameObject parent, string name, string word)
    {
        UISprite sprite = Placeholders.Child<UISprite>(parent, name);
        sprite.gameObject.AddComponent<UILabel>().text = word;
        return sprite;
    }

    static GameButton Button(GameObject parent, Actions action)
    {
        GameButton button = Placeholders.Child<GameButton>(parent, action.ToString());
        button.Action = action;
        return button;
    }

    static void Championships(WorldChampionshipsPanel champ)
    {
        GameObject go = champ.gameObject;
        champ.m_SpriteNamesOfStates = new WorldChampionshipsPanel.SpriteNames
        {
            m_RaceProgress_Complete = "race_complete", m_RaceProgress_Incomplete = "race_incomplete", m_RaceProgress_InProgress = "race_inprogress",
            m_RacePinState_Complete = "pin_complete", m_RacePinState_Incomplete = "pin_incomplete", m_RacePinState_InProgress = "pin_inprogress"
        };
        champ.m_pRaceProgressIcon = new UISprite[5];
        champ.m_pRaceProgressLabel = new UILabel[5];
        for (int i = 0; i < 5; i++)
        {
            champ.m_pRaceProgressIcon[i] = Placeholders.Child<UISprite>(go, "RaceIcon" + (i + 1));
            champ.m_pRaceProgressLabel[i] = Placeholders.Child<UILabel>(champ.m_pRaceProgressIcon[i].gameObject, "RaceLength" + (i + 1));
        }
        champ.m_pRacePins = new UISprite[Constants.MAX_CLASS_LEVEL];
        for (int i = 0; i < champ.m_pRacePins.Length; i++)
            champ.m_pRacePins[i] = Placeholders.Child<UISprite>(go, "ClassPin" + (i + 1));
        Placeholders.Child<PanelButton>(go, "Game").PanelTarget = Names.Game;
    }
}
