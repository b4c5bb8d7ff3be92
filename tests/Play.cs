/*
 * Base class for the game tests, which drives scenes through the engine host and reads back the
 * screen as text. Each test gets a fresh PlayerPrefs file, empty BillingStandIn lists, cleared
 * input and unpaused audio, and its console output is captured in a buffer. Dispose puts the
 * console back, deletes the prefs file and fails the test if the engine logged any errors. Start,
 * Do and Wait each return the screen after acting, and Game goes from the main menu into a running
 * game.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the example's scenes as a player does; PlayerPrefs in a temp file, cleared for each test
public abstract class Play : IDisposable
{
    /// <summary>
    /// Runs once before the first test instance is built, so scenes are registered before any Start
    /// call.
    /// </summary>
    static Play() => Scenes.Register();

    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected Play()
    {
        // A new GUID per test keeps one test's saved values from reaching another.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        BillingStandIn.paid.Clear();
        BillingStandIn.owned.Clear();
        Input.SetMouse(null);
        Input.SetTouch(null);
        Input.SetAxes(0, 0);
        AudioListener.pause = false;
        // Output searches this buffer; it is only restored in Dispose.
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(PlayerPrefs.path);
        Assert.Empty(Engine.errors);
    }

    protected string Output => output.ToString();

    protected string Start(string scene)
    {
        Engine.Start(scene);
        return Host.Screen();
    }

    protected string Do(string command)
    {
        // Any non-null result from Host.Do fails the test at the command that caused it.
        Assert.Null(Host.Do(command));
        return Host.Screen();
    }

    /// <summary>
    /// Invariant formatting keeps the decimal point, so 1.1 is sent as "wait 1.1" whatever the
    /// culture.
    /// </summary>
    protected string Wait(float seconds) => Do(FormattableString.Invariant($"wait {seconds}"));

    protected string Game()
    {
        // Set before Start so it is already saved when the menu scene loads.
        PlayerPrefs.SetInt("SeenHelp", 1);
        Start("Main Menu");
        Do("Main Menu Manager.BeginGame");
        return Wait(1.1f);
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static int Pref(string key) => PlayerPrefs.GetInt(key);
}
