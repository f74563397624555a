using System;
using System.IO;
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
