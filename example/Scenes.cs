// The game's three scenes as the Unity player would load them: Boot (the logo) loads Splash (the
// splash screens, then the loading screen), which loads Game (the managers and the menu UI).
// Textures are blank placeholders of the art's size.
using System;
using System.Linq;
using UnityEngine;

static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("Boot", Boot);
        EngineHost.RegisterScene("Splash", Splash);
        EngineHost.RegisterScene("Game", Game);
    }

    static Texture2D Blank(int width, int height)
    {
        return new Texture2D(width, height, TextureFormat.RGB24, false);
    }

    static void Boot()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        BootLoader boot = new GameObject("BootLoader").AddComponent<BootLoader>();
        boot.bootSceneName = "Splash";
        boot.bootBackground = Blank(960, 640);
        boot.bootLogoTexture = Blank(512, 256);
        boot.relativeLogoRect = new Rect(-1f, -1f, 0f, 0f);
    }

    static void Splash()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        BootLoaderSplash splash = new GameObject("BootLoaderSplash").AddComponent<BootLoaderSplash>();
        splash.bootSceneName = "Game";
        splash.splashScreenArray = new[] { new SplashScreenData { displayTime = 2f, screenRect = new Rect(-1f, -1f, 0f, 0f) } };
        splash.loadingScreenBackground = Blank(960, 640);
        splash.loadingBarTexture = Blank(600, 24);
        splash.loadingBarForgroundTexture = Blank(600, 24);
    }

    static void Game()
    {
        new GameObject("StateMachine").AddComponent<Instantiate_Loading>();
        new GameObject("SMSystemUpdate").AddComponent<SMSystemUpdate>();
        new GameObject("DatabaseInitializer").AddComponent<DatabaseInitializer>();
        Audio(new GameObject("AudioManager").AddComponent<AudioManager>());

        GameObject camera = new GameObject("UI Camera");
        GUIManager gui = camera.AddComponent<GUIManager>();
        gui.uiCamera = camera.AddComponent<Camera>();
        gui.blackBars = Placeholders.Child(camera, "blackBars");

        // Templates are kept out of the running scene, as prefabs are: live objects under an
        // inactive holder, copied by the PanelManager and the DialogManager.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.active = false;
        MenuUI(Placeholders.Child(camera, "PanelManager"), prefabs);
    }

    // The PanelManager with its designer values and dialogs; the shared bars start hidden and
    // panels bring them in. The back and shop buttons and the money readout are on the top bar.
    static void MenuUI(GameObject go, GameObject prefabs)
    {
        PanelManager pm = go.AddComponent<PanelManager>();
        pm.designerTools = go.AddComponent<DesignerTools>();
        pm.m_pPanels = Enum.GetValues(typeof(PanelManager.PanelNames)).Cast<PanelManager.PanelNames>()
            .Where(n => n != PanelManager.PanelNames.BLANK).Select(n => Placeholders.Panel(prefabs, n)).ToArray();
        pm.m_pDialogManager = Placeholders.Child<DialogManager>(go, "m_pDialogManager");
        pm.m_pDialogManager.m_pDialogs = Dialogs.Build(prefabs);
        Placeholders.Fill(pm);

        pm.m_pBackButton.Action = PanelButton.ButtonActions.GoBack;
        pm.m_pCurrencyShopButton.Action = PanelButton.ButtonActions.PopUpShop;
        pm.m_pCurrencyShopButton.PanelTarget = PanelManager.PanelNames.CurrencyShop;
        foreach (Component c in new Component[] { pm.m_pBackButton, pm.m_pCurrencyShopButton, pm.m_pMoneyReadout })
            c.transform.parent = pm.m_pTopBar.transform;
        // The spinner's art shows as a text, so that `show` tells when it is up.
        Placeholders.Child<UILabel>(pm.m_pLoadSpinner.gameObject, "Spinner").text = "Loading...";
        foreach (Component c in new Component[] { pm.m_pTopBar.transform, pm.m_pBottomBar.transform, pm.m_pTipText, pm.m_pTipSprite, pm.m_pLoadSpinner })
            c.gameObject.SetActiveRecursively(false);
    }

    // Every sound and music track the code plays by name, as clips that keep state only (a sound
    // lasts a second).
    static readonly string[] Sounds =
    {
        "back_button", "beep", "button_press_negative", "button_press_positive", "button_tap", "car_squeal", "car_start",
        "car_stop", "confirm", "gear_change", "gear_shift_down", "gear_shift_up", "negative2", "nitro", "purchase_car2",
        "purchase_part", "tune_UI", "tuning_button", "wrench", "camaro_idle", "japanese_idle", "german_idle",
        "car_driving_loop_2", "japanese_driving", "german_driving", "japanese_start", "german_start"
    };

    static void Audio(AudioManager audio)
    {
        audio.ambienceSource = audio.gameObject.AddComponent<AudioSource>();
        audio.builtinMusicClips = new[] { "menu_music" }
            .Select(n => new AudioManager.Music { clip = new AudioClip { name = n } }).ToList();
        audio.builtinSoundClips = Sounds
            .Select(n => new AudioManager.Sound { soundName = n, clips = new[] { new AudioClip { name = n, length = 1f } } }).ToList();
    }
}
