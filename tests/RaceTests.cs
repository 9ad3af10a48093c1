using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// J5 the drag race and J8 world championships, through the example: the first championship race
// (after a red light and a retry) is won; a tuning test race runs alone with nitro. Then, in this
// process, the rules: clutch and shifts, times and shift points on every car; the finish
// decisions; the ghost's replay; bundle loading.
public class RaceTests
{
    public const string ToChampionships = "wait 30\ntap Race\nwait 1\ntap WorldChampionships\nwait 1\n";

    // Car 1's race as a player drives it: the intro (2 s); the accelerator held for 1.1 s (the
    // engine revs) and let go; the launch just after the green (1.7 s after the first touch); then
    // upshifts in the perfect band, 3.6, 6.6 and 11.3 s after the launch; the finish and the 3 s
    // before the results.
    public const string Launch = "wait 3\npress Accelerator\nwait 1.1\nrelease Accelerator\nwait 0.6\ntap Upshift\n";
    public const string Upshifts = "wait 3.6\ntap Upshift\nwait 3\ntap Upshift\nwait 4.7\ntap Upshift\n";
    public const string Race = Launch + Upshifts + "wait 10\n";

    // A launch half a second into the staging crosses the line before the green: a red light; the
    // race runs to the finish.
    public const string RedLight = "wait 3\npress Accelerator\nwait 0.5\ntap Upshift\nwait 2\ntap Upshift\nwait 3\ntap Upshift\nwait 4.7\ntap Upshift\nwait 12\n";

    static float Seconds(string screen, string label) =>
        float.Parse(Regex.Match(screen, "text " + label + @": (-?[\d.]+)s\n").Groups[1].Value, CultureInfo.InvariantCulture);

    static int[] LaunchRPMs(string output) =>
        Regex.Matches(output, @"firstShiftRPMs: (\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();

    [Fact]
    public void ChampionshipRaceRedLightThenWin()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        GameRunner.Run(GarageTests.FirstCar, save);
        // The red light, then a retry: 1 s into the staging there is no clock yet, the green
        // starts it, the launch and three graded upshifts win against the ghost.
        string output = GameRunner.Run(ToChampionships + "show\ntap Game\n" + RedLight.Replace("wait 3\npress", "wait 3\nshow\npress") + "show\ntap m_pNextButton\n"
            + Race.Replace("wait 1.1\nrelease Accelerator\nwait 0.6\n", "wait 1\nshow\nwait 0.1\nrelease Accelerator\nwait 0.6\nshow\n")
                .Replace("tap Upshift\nwait 3\n", "tap Upshift\nwait 0.5\nshow\nwait 2.5\n") + "show\n", save);
        Assert.DoesNotContain("Exception:", output);
        Assert.DoesNotContain("race data not saved", output);
        string[] screens = GarageTests.Screens(output);
        Assert.Contains("text m_pNextRaceClassLocationLabel: Next Race: Palm Beach Race 1\\nClass 1\n", screens[0]);
        // Both cars on the line with their drivers' names; no nitro button without the upgrade.
        Assert.Contains("panel: Game\n", screens[1]);
        Assert.Contains("text playerName: Racer1001\ntext playerName: Jake\nbutton Accelerator\nbutton Upshift\nbutton Downshift\n", screens[1]);
        Assert.DoesNotContain("button Nitros", screens[1]);
        Assert.Contains("text m_pGearCounter: N\n", screens[1]);

        Assert.Contains("panel: Results\n", screens[2]);
        Assert.Contains("text m_pWinLossResult: REDLIGHTED\n", screens[2]);
        Assert.True(Seconds(screens[2], "m_pPlayerReaction") < 0f);
        Assert.Contains("text m_NextButtonLabel: RETRY\n", screens[2]);

        Assert.Contains("audio beep: playing\n", screens[3]);
        Assert.DoesNotContain("m_pTimeCounter", screens[3]);
        Assert.Contains("text m_pTimeCounter: ", screens[4]);
        Assert.Contains("text m_pGearCounter: N\n", screens[4]);
        Assert.Contains("text m_pGearCounter: 2\n", screens[5]);
        // Holding the accelerator revved the engine before each launch (idle is 1000 RPM).
        Assert.All(LaunchRPMs(output), rpm => Assert.InRange(rpm, 1500, 7000));
        Assert.Equal(2, LaunchRPMs(output).Length);

        string results = screens[6];
        Assert.Contains("text m_pWinLossResult: YOU WON!\n", results);
        Assert.Contains("text m_pPerfectShifts: 3/3\n", results);
        Assert.Contains("text m_pOpponentName: Jake\n", results);
        float player = Seconds(results, "m_pPlayerTime"), opponent = Seconds(results, "m_pOpponentTime");
        Assert.True(player < opponent, results);
        Assert.InRange(Seconds(results, "m_pPlayerElapsed"), 14.5f, 16.5f);
        Assert.Equal(player, Seconds(results, "m_pPlayerReaction") + Seconds(results, "m_pPlayerElapsed"), 2);
    }

    // A new player has no car: the championship opens, and its race asks for a car of the class.
    [Fact]
    public void ChampionshipWithoutACarStartsNoRace()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        string output = GameRunner.Run(ToChampionships + "tap Button1\ntap Game\nwait 1\nshow\n", save);
        Assert.DoesNotContain("Exception:", output);
        Assert.Contains("text m_pTitleLabel: Your current car's class is too low\\n to face the next challenger.", GameRunner.LastScreen(output));
    }

    [Fact]
    public void TuningTestRaceRunsAloneWithNitroOnce()
    {
        using GameRunner.SaveDir save = GameRunner.NewSaveDir();
        // Tuning access ($2400) and nitro level 1 ($300) from the $3000 left after the car.
        string output = GameRunner.Run(GarageTests.FirstCar + "tap Upgrade\nwait 1\ntap Button1\ntap Tune\ntap Button1\nwait 1\nkey escape\nwait 1\n"
            + "tap Nitro\ntap Upgrade\ntap Button1\n", save);
        Assert.DoesNotContain("Exception:", output);
        // The race runs the aerodynamics set on screen. Nitro tapped 1 s after the second upshift,
        // and again once its sound has ended.
        output = GameRunner.Run("wait 30\ntap Garage\nwait 1\ntap Upgrade\nwait 1\ntap Tune\nwait 1\ntype DownForce/m_pSlider 0.6\ntap RaceQuarter\n"
            + Race.Replace("wait 3\npress", "wait 3\nshow\npress").Replace("tap Upshift\nwait 3\n", "tap Upshift\nwait 1\ntap Nitros\nwait 0.1\nshow\nwait 1.5\ntap Nitros\nwait 0.1\nshow\nwait 0.3\n") + "show\n", save);
        Assert.DoesNotContain("Exception:", output);
        Assert.DoesNotContain("race data not saved", output);
        string[] screens = GarageTests.Screens(output);
        Assert.Contains("text playerName: Racer1001\nbutton Accelerator\nbutton Upshift\nbutton Downshift\nbutton Nitros\n", screens[0]);
        Assert.Contains("audio nitro: playing\n", screens[1]);
        Assert.DoesNotContain("audio nitro", screens[2]);
        Assert.Contains("panel: Results\n", screens[3]);
        Assert.Contains("text m_pWinLossResult: TUNING RACE\n", screens[3]);
        Assert.Contains("text m_pOpponentName: N/A\n", screens[3]);
        Assert.InRange(Seconds(screens[3], "m_pPlayerElapsed"), 14.5f, 16.5f);
        Assert.Equal(0.6f, SavedCars.Read(save).Single().Tuning[(int)PlayerCar.eTuning.DownForce], 3);
    }
}

[Collection(InProcess.Name)]
public class RaceRuleTests
{
    const float Step = 0.01f;

    static DataCar Car(string id) => DataManager.Instance.GetCars().GetCar(id);

    // A local AI's car (the sheet's gear ratios) at the given upgrade levels.
    static PlayerCar Setup(params (PlayerCar.eUpgrades part, int level)[] levels)
    {
        PlayerCar car = new PlayerCar { isAi = true };
        foreach ((PlayerCar.eUpgrades part, int level) in levels)
            car.Upgrades[(int)part] = level;
        return car;
    }

    static Engine Launched(DataCar car, PlayerCar setup, float launchRPM)
    {
        Engine engine = new Engine();
        engine.InitEngine(car, setup, launchRPM, null);
        engine.Shift(1);
        return engine;
    }

    // Seconds from the launch to the quarter mile; `shift` says when to shift up.
    static float Quarter(DataCar car, PlayerCar setup, Func<Engine, bool> shift, bool nitro = false)
    {
        Engine engine = Launched(car, setup, car.fInitialShiftRPM);
        if (nitro)
            engine.StartNitro(null);
        float t = 0f;
        while (engine.currentPosition < 402.335f)
        {
            if (!engine.isShifting && !engine.isInMaxGear && shift(engine))
                engine.Shift(1);
            engine.UpdateEngine(Step);
            t += Step;
            Assert.True(t < 60f);
        }
        return t;
    }

    static void Run(Engine engine, float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds / Step); i++)
            engine.UpdateEngine(Step);
    }

    static float Rpm(Engine engine) => engine.GetCurrentEngineInterval().fRPMs;

    [Fact]
    public void StockTimesArePlausibleAndUpgradesAndNitroAreFaster()
    {
        PlayerCar power = Setup((PlayerCar.eUpgrades.Engine, 5), (PlayerCar.eUpgrades.Turbo, 5), (PlayerCar.eUpgrades.Efficiency, 5), (PlayerCar.eUpgrades.Intake, 5),
            (PlayerCar.eUpgrades.Weight, 5), (PlayerCar.eUpgrades.Tires, 5), (PlayerCar.eUpgrades.Nitro, 5));
        for (int id = 1; id <= 20; id++)
        {
            DataCar car = Car(id.ToString());
            float stock = Quarter(car, Setup(), e => e.canAiShift);
            float upgraded = Quarter(car, power, e => e.canAiShift);
            float nitro = Quarter(car, power, e => e.canAiShift, true);
            // Class 1 cars run 15-16 s, class 10 cars under 10 s.
            Assert.InRange(stock, id == 1 ? 15.2f : 8.5f, id == 1 ? 16f : 16.5f);
            Assert.True(upgraded < stock - 0.5f, car.Name);
            Assert.True(nitro < upgraded, car.Name);
        }
    }

    // GamePanel grades a shift perfect within StatBonus[2] RPM of the peak-torque RPM and late above
    // it. On every car the best shift is perfect, shifting at the peak beats sitting on the rev
    // limiter, and both beat an early shift.
    [Fact]
    public void ShiftingInThePerfectBandBeatsShiftingLateOrEarly()
    {
        float band = PanelManager.Instance.designerTools.StatBonus[2].m_ShiftThreshold;
        for (int id = 1; id <= 20; id++)
        {
            DataCar car = Car(id.ToString());
            float peak = DataManager.Instance.GetTorqueManager().GetTorqueCurve(car.iTorqueID).GetRPMAtHighestTorque();
            float redline = car.fMaxEngineRPMs;
            float AtRpm(float rpm) => Quarter(car, Setup(), e => Rpm(e) >= rpm);
            float limited = 0f;
            float late = Quarter(car, Setup(), e =>
            {
                limited = Rpm(e) >= redline - 20f ? limited + Step : 0f;
                return limited >= 0.25f;
            });
            float top = AtRpm(peak + band - 1f), atPeak = AtRpm(peak), early = AtRpm(peak - 2f * band), atLimiter = AtRpm(redline - 20f);
            Assert.True(peak + band < redline - 20f, car.Name + ": the limiter is graded late");
            Assert.True(top <= atLimiter + 0.03f, car.Name + ": the fastest shift is perfect");
            Assert.True(atPeak < late, car.Name + ": at the peak " + atPeak + ", late " + late);
            Assert.True(top < late && top < early && atPeak < early, car.Name);
        }
    }

    // An upshift has no drive for the disengage time, then the next gear takes the drive over the
    // re-engage time; a shift asked for meanwhile follows it; there is no gear past the last.
    [Fact]
    public void ShiftsTakeTheClutchTimes()
    {
        DataCar car = Car("1");
        Engine engine = Launched(car, Setup(), car.fInitialShiftRPM);
        Run(engine, 3f);
        engine.Shift(1);
        engine.Shift(1);
        Run(engine, car.fClutchDisengage - Step);
        EngineInterval open = engine.GetCurrentEngineInterval();
        Assert.True(engine.isShifting);
        Assert.Equal(1, open.iGear);
        Assert.Equal(0f, open.fClutchEngagement);
        Assert.Equal(0f, open.fTorqueAxle);
        Run(engine, Step + car.fClutchReengage / 2f);
        Assert.Equal(2, engine.currentGear);
        Assert.InRange(engine.GetCurrentEngineInterval().fClutchEngagement, 0.4f, 0.6f);
        Run(engine, car.fClutchReengage / 2f + car.fClutchDisengage + Step);
        Assert.Equal(3, engine.currentGear);
        Run(engine, car.fClutchReengage);
        Assert.False(engine.isShifting);
        engine.Shift(-1);
        Run(engine, car.fClutchDisengage + car.fClutchReengage + Step);
        Assert.Equal(2, engine.currentGear);
        for (int i = 0; i < car.iMaxGear + 2; i++)
        {
            engine.Shift(1);
            Run(engine, 1f);
        }
        Assert.Equal(car.iMaxGear, engine.currentGear);
        Assert.True(engine.isInMaxGear);
    }

    static GamePanel Panel() => EngineHost.RootObjects().SelectMany(r => r.GetComponentsInChildren<GamePanel>()).LastOrDefault();

    // A heads-up race of car 1 (AI-driven, so the debug race setup's AI drives the player too)
    // against the same stock car; returns the outcome the results screen gets.
    static LastRaceInformation Race(Constants.CHOOSE_CAR_RACE_MODE mode)
    {
        LastRaceInformation.Instance.SetRaceInfo(LastRaceInformation.RACE_TYPE.DEBUG, 0, 0, 0, null);
        Constants.CurrentRaceMode = mode;
        PanelManager.Instance.OpenPanel(PanelManager.PanelNames.Game);
        EngineHost.RunSeconds(3f);
        Panel().m_pAcceleratorButton.SendMessage("OnPress", true);
        for (int i = 0; i < 40 && PanelManager.Instance.CurrentPanel.mPanelName != PanelManager.PanelNames.Results; i++)
            EngineHost.RunSeconds(1f);
        Assert.Equal(PanelManager.PanelNames.Results, PanelManager.Instance.CurrentPanel.mPanelName);
        return LastRaceInformation.Instance;
    }

    // Both cars finishing in the same frame: the opponent is judged first, so the player loses by
    // the 1 ms GamePanel adds; a world-record race calls it a tie. A faster car wins.
    [Fact]
    public void DeadHeatGoesToTheOpponentOrTiesAWorldRecord()
    {
        DesignerTools.DesignerRaceSetup setup = PanelManager.Instance.designerTools.RaceSetup;
        PlayerCar car = PlayerInfo.Car;
        setup.useAIforPlayerCar = true;
        try
        {
            LastRaceInformation info = Race(Constants.CHOOSE_CAR_RACE_MODE.None);
            Assert.False(info.m_bPlayerWon || info.m_bPlayerTied || info.m_bRedLighted);
            Assert.Equal(info.m_fOpponentTime + 0.001f, info.m_fPlayerTime, 4);

            info = Race(Constants.CHOOSE_CAR_RACE_MODE.WorldRecords);
            Assert.True(info.m_bPlayerTied);
            Assert.False(info.m_bPlayerWon);
            Assert.Equal(info.m_fOpponentTime, info.m_fPlayerTime, 4);

            car.Upgrades[(int)PlayerCar.eUpgrades.Engine] = 5;
            info = Race(Constants.CHOOSE_CAR_RACE_MODE.None);
            Assert.True(info.m_bPlayerWon);
            Assert.True(info.m_fPlayerTime < info.m_fOpponentTime - 0.1f);
        }
        finally
        {
            setup.useAIforPlayerCar = false;
            car.isAi = false;
            car.Upgrades[(int)PlayerCar.eUpgrades.Engine] = 0;
            Constants.CurrentRaceMode = Constants.CHOOSE_CAR_RACE_MODE.None;
        }
    }

    static T Placeholder<T>(GameObject parent) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    // A ghost replays its recorded inputs at their race-clock times, all ten of them, and then
    // drives on.
    [Fact]
    public void GhostReplaysAllTenInputsAndDrivesOn()
    {
        DataCar car = Car("1");
        float[] times = car.fAI_ShiftTimes;
        int[] types = car.fAI_ShiftTypes;
        GameObject go = new GameObject("Ghost");
        try
        {
            GameCar ghost = go.AddComponent<GameCar>();
            ghost.carWheelLeft = Placeholder<UISprite>(go);
            ghost.carWheelRight = Placeholder<UISprite>(go);
            ghost.carFrame = Placeholder<UISprite>(go);
            car.fAI_ShiftTimes = Enumerable.Range(1, 10).Select(i => (float)i).ToArray();
            car.fAI_ShiftTypes = new[] { 0, 0, 0, 0, 1, 0, 1, 0, 1, 0 };
            ghost.StartDriving(car, new PlayerCar { isAi = true, isUsingAICarData = true, Tuning = (float[])PlayerInfo.Car.Tuning.Clone() }, car.fInitialShiftRPM, false);
            float clock = 0f;
            int[] gears = new int[12];
            for (int second = 0; second < 12; second++)
            {
                for (int i = 0; i < 100; i++, clock += Step)
                    ghost.UpdateEngine(Step, clock);
                gears[second] = ghost.currentGear;
            }
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 3, 4, 3, 4, 3, 4, 4 }, gears);
        }
        finally
        {
            car.fAI_ShiftTimes = times;
            car.fAI_ShiftTypes = types;
            UnityEngine.Object.Destroy(go);
        }
    }
}

// Bundle loading, in this process, on bundles of the tests' own in the save folder: each is a
// GameObject named after it that lists the GameObjects `assets` when there are any. The first
// request of each test starts a load, so the next ones wait their turn.
[Collection(InProcess.Name)]
public class BundleLoadTests
{
    readonly GameInProcess game;

    public BundleLoadTests(GameInProcess game) => this.game = game;

    static AssetManager2 Bundles => AssetManager2.Instance;

    string Bundle(string folder, string name, params string[] assets)
    {
        Directory.CreateDirectory(Path.Combine(game.Save, folder));
        File.WriteAllText(Path.Combine(game.Save, folder, name + ".bytes"), name);
        EngineHost.RegisterBundle(name, () =>
        {
            GameObject root = new GameObject(name);
            if (assets.Length > 0)
                root.AddComponent<AssetBundleBase>().assets.AddRange(assets.Select(a => (UnityEngine.Object)new GameObject(a)));
            return root;
        });
        return name;
    }

    // A bundle asked for twice, before it reaches the queue and while it waits there, loads once
    // and answers every caller; listed again once loaded, it answers at once.
    [Fact]
    public void EveryRequestIsAnsweredAndABundleLoadsOnce()
    {
        List<object> got = new List<object>();
        AssetManager2.OnLoadStatus note = (name, data, state) => got.Add(data);
        Bundles.LoadAssetBundle(Bundle("Bundles", "q1"), null, null);
        Bundles.LoadAssetBundle(Bundle("Bundles", "q2"), null, note);
        Bundles.LoadAssetBundle("q2", null, note);
        Bundles.LoadAssetBundle(Bundle("Bundles", "q3"), null, note);
        EngineHost.Frame();
        EngineHost.Frame();
        Bundles.LoadAssetBundle("q3", null, note);
        EngineHost.RunSeconds(0.5f);
        Bundles.LoadAssetBundlesList(new[] { "q3" }, note);
        object q2 = Bundles.LoadAssetBundle("q2", null), q3 = Bundles.LoadAssetBundle("q3", null);
        Assert.Equal(new[] { q2, q2, q3, q3, q3 }, got);
    }

    // A bundle replaced on its channel before its turn came is released once it has loaded.
    [Fact]
    public void ABundleReplacedOnItsChannelIsReleased()
    {
        object first = null;
        Bundles.LoadAssetBundle(Bundle("Bundles", "c0"), null, null);
        Bundles.LoadAssetBundle(Bundle("Bundles", "c1"), null, "Test", true, (name, data, state) => first = data);
        Bundles.LoadAssetBundle(Bundle("Bundles", "c2"), null, "Test", true, null);
        EngineHost.RunSeconds(0.5f);
        Assert.NotNull(first);
        Assert.True((GameObject)first == null);
    }

    // A bundle that lists its assets hands each request the asset it names, or else the first one,
    // whether it answers once loaded or at once.
    [Fact]
    public void AListedBundleHandsOutTheAssetAskedFor()
    {
        object named = null, unnamed = null;
        Bundles.LoadAssetBundle(Bundle("Bundles", "l0"), null, null);
        Bundles.LoadAssetBundle(Bundle("Bundles", "l1", "first", "second"), "second", (name, data, state) => named = data);
        Bundles.LoadAssetBundle("l1", null, (name, data, state) => unnamed = data);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("second", ((GameObject)named).name);
        Assert.Equal("first", ((GameObject)unnamed).name);
        Assert.Same(unnamed, Bundles.LoadAssetBundle("l1", null));
    }

    // The older AssetManager: two loads started together each get their own bundle's asset.
    [Fact]
    public void TwoLoadsStartedTogetherGetTheirOwnAssets()
    {
        AssetManager manager = new GameObject("AssetManager").AddComponent<AssetManager>();
        UnityEngine.Object a = null, b = null;
        manager.LoadAsset(Bundle("Resources/Bundles", "o1"), "o1", asset => a = asset);
        manager.LoadAsset(Bundle("Resources/Bundles", "o2"), "o2", asset => b = asset);
        EngineHost.RunSeconds(0.5f);
        UnityEngine.Object.Destroy(manager.gameObject);
        Assert.Equal("o1", a?.name);
        Assert.Equal("o2", b?.name);
    }
}
