using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part around the game, as Unity's player would do it: the data folder, the resources the game loads
/// by path, the first scene, and the frames.
/// </summary>
public static class GameHost
{
    public const string MenuScene = "Menu";

    /// <summary>
    /// The data files the game ships, copied next to the game's assembly.
    /// </summary>
    public static string ResourcesFolder
    {
        get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
    }

    /// <summary>
    /// Sets the data folder and registers the resources and the first scene. The game itself starts when the
    /// first scene is loaded.
    /// </summary>
    public static void Prepare(string dataPath)
    {
        EngineHost.DataPath = dataPath;
        EngineHost.RegisterResource("MissionsPackList", LoadMissionsPackList);
        // The world-loading screens the menu instantiates when it has none at hand.
        for (int world = 1; world <= 3; world++)
        {
            string name = "LoadingWorld_" + world;
            EngineHost.RegisterResource("LoadingScreens/" + name, () => global::MenuScene.LoadingWorld(name).gameObject);
        }
        EngineHost.RegisterScene(MenuScene, global::MenuScene.Build);
    }

    /// <summary>
    /// The missions list as the game's editor tool builds it: MissionCategories reading the shipped XML.
    /// </summary>
    static UnityEngine.Object LoadMissionsPackList()
    {
        GameObject list = new GameObject("MissionsPackList");
        MissionCategories categories = list.AddComponent<MissionCategories>();
        string previous = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(ResourcesFolder);
        try
        {
            categories.LoadToEditor();
        }
        finally
        {
            Directory.SetCurrentDirectory(previous);
        }
        return list;
    }
}
