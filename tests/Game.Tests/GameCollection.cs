using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static singletons (GameManager loads the save once per process), so every test runs in this one
// collection, one at a time, on one data folder.
[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameWorld>
{
}

/// <summary>
/// The run's data folder and the host's registrations; Fresh() gives each test an empty engine.
/// </summary>
public class GameWorld
{
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public GameWorld()
    {
        Directory.CreateDirectory(DataPath);
        EngineHost.Reset();
        GameHost.Prepare(DataPath);
    }

    public static string SaveFile
    {
        get { return Path.Combine(DataPath, "SaveFiles", "playerInfo.data"); }
    }

    /// <summary>
    /// Clears every object and input, registers the host's part again and gives the game back its audio manager,
    /// which the clearing destroyed.
    /// </summary>
    public static void Fresh()
    {
        EngineHost.Reset();
        GameHost.Prepare(DataPath);
        GameManager.Instance.InitializeAudio(false);
    }
}
