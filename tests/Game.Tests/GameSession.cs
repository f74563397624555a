using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game started through the host, on a data folder of its own, as a new process would start it.
/// </summary>
public class GameSession
{
    public string DataDir { get; }
    public GameHost Host { get; private set; }

    public GameSession(string dataDir = null)
    {
        DataDir = dataDir ?? Directory.CreateTempSubdirectory("dino-game-").FullName;
        // Purchases are unpaid unless the test's own call says otherwise, after the session starts.
        UnityEngine.Purchasing.StoreStandIn.Pays = false;
        UnityEngine.Social.SignedIn = false;
        Start();
    }

    /// <summary>
    /// Quits and starts again on the same data folder.
    /// </summary>
    public void Restart()
    {
        Host.Shutdown();
        Start();
    }

    public static IncrementalState Incremental => Game.Instance.Incremental;

    public static BigNum Amount(IncrementalCurrency currency)
    {
        return Game.Instance.Incremental.GetAmount(currency).Amount;
    }

    /// <summary>
    /// A new game changed by setup, saved and started again.
    /// </summary>
    public static GameSession Restarted(Action setup)
    {
        var session = new GameSession();
        setup();
        Game.Instance.SaveIncremental();
        session.Restart();
        return session;
    }

    /// <summary>
    /// The berry bush built with the given taps, its create view closed.
    /// </summary>
    public void BuildBerryBush(double taps)
    {
        Incremental.IncrementAmount(new IncrementalAmount(IncrementalCurrency.Taps, taps));
        Run("tap WorldEarth");
        Run("click WorldEarth/SiteWorkplace1/BuildHud/BuildButton");
        Run("click Canvas/BuildingCreate/CloseButton");
    }

    /// <summary>
    /// No building pays out during the next frames, so a balance only changes by the player's action.
    /// </summary>
    public static void NoPayout()
    {
        foreach (var building in Incremental.Buildings)
            building.SecondsSinceLastGeneration = 0;
    }

    /// <summary>
    /// Every world of the game, the inactive ones too, which the engine's lookups skip.
    /// </summary>
    public static List<WorldBehaviour> Worlds()
    {
        return (List<WorldBehaviour>)typeof(Game).GetField("worlds", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.Instance);
    }

    /// <summary>
    /// What the game logs while run runs; run sees the lines as they come.
    /// </summary>
    public static List<string> Log(Action<List<string>> run)
    {
        var log = new List<string>();
        Application.LogCallback record = (text, stack, type) => log.Add(text);
        Application.logMessageReceived += record;
        try { run(log); }
        finally { Application.logMessageReceived -= record; }
        return log;
    }

    public string Run(string command)
    {
        return Host.Run(command);
    }

    void Start()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        HostLoop.Reset();
        // A new process reads the save from disk again.
        SaveManager.Current = null;
        Host = new GameHost();
        Assert.True(Host.Boot(), "the game did not get ready");
    }
}
