using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;

// The tests that call the game's classes in the test process share one game: the game's
// singletons are static per process, so it is booted once, on one save folder set before anything
// is built, and its tests run alone, one after another.
[CollectionDefinition(Name, DisableParallelization = true)]
public class InProcess : ICollectionFixture<GameInProcess>
{
    public const string Name = "game in this process";
}

// The example's scenes at the main menu, the invariant culture, car 1 bought and selected, no
// tutorial.
public sealed class GameInProcess : IDisposable
{
    public readonly GameRunner.SaveDir Save = GameRunner.NewSaveDir();

    public GameInProcess()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        EngineHost.SaveDirectory = Save;
        Assembly example = Assembly.Load("Example");
        example.GetType("Scenes").GetMethod("Register").Invoke(null, null);
        example.GetType("Bundles").GetMethod("Register").Invoke(null, null);
        EngineHost.LoadScene("Boot");
        EngineHost.RunSeconds(30f);
        DataManager.Instance.GetPlayerCars().BuyCar("1");
        PlayerInfo.SelectedCarID = "1";
        StatsManager.Instance.m_bNewUser = false;
    }

    public void Dispose()
    {
        EngineHost.Quit();
        Save.Dispose();
    }
}
