/*
 * Tests the level-loading path from the test-menu buttons and GameManager's load calls, each of
 * which passes through the "GenericLoadingScreen" scene registered here before it reaches its
 * target scene. Every test begins with GameWorld.Fresh(), and target scenes are either registered
 * with EngineHost or only checked by name through Application.loadedLevelName. Tests that move
 * GameManager's current reign and level set them back to 1 and 1 at the end. The last two tests
 * cover the test-menu state swap and the item layout, which need no scene load.
 */
using System;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class LoaderTests
{
    // The "GenericLoadingScreen" scene as it is laid out: one object with the LoadingScreen.
    static void RegisterLoadingScreen()
    {
        // The builder runs whenever the scene is loaded, so every load gets a new LoadingScreen
        // carrying a skin and a 1024x768 background.
        EngineHost.RegisterScene("GenericLoadingScreen", () =>
        {
            LoadingScreen screen = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
            screen.skin = new GUISkin();
            screen.BackgroundTexture = new Texture2D(1024, 768);
        });
    }

    // Runs a load from the game's call through the loading screen, and gives the scene it ends in.
    static string SceneLoadedBy(Action load)
    {
        load();
        // Five frames are enough in these tests for the loading screen to hand over to the target
        // scene, so the name read next is the target's and not "GenericLoadingScreen".
        EngineHost.RunFrames(5);
        return Application.loadedLevelName;
    }

    /// <summary>
    /// GameManager.Instance outlives a single test, so tests that load levels end here and leave
    /// reign 1, level 1 for the next test in the collection.
    /// </summary>
    static void PutBackCurrentLevel()
    {
        GameManager.Instance.CurrentReign = 1;
        GameManager.Instance.CurrentLevel = 1;
    }

    [Fact]
    public void TheTestMenuSelectsAReignAndItsLevelButtonLoadsThatLevelThroughTheLoadingScreen()
    {
        GameWorld.Fresh();
        RegisterLoadingScreen();
        EngineHost.RegisterScene("R3L4", () => new GameObject("R3L4 start"));
        NGUITEST_UIButtonSelectReign reign = null;
        EngineHost.Construct(() =>
        {
            reign = new GameObject("Reign3").AddComponent<NGUITEST_UIButtonSelectReign>();
            reign.reingNumber = 3;
            reign.label = new GameObject("ReignLabel");
            reign.label.AddComponent<UILabel>();
            // Button at index i carries level i + 1, so levelButtons[3] below asks for level 4,
            // and with reign 3 the scene "R3L4".
            for (int i = 0; i < NGUITEST_UIButtonSelectReign.numberOfLevels; i++)
            {
                reign.levelButtons[i] = new GameObject("Level" + (i + 1));
                reign.levelButtons[i].AddComponent<NGUITEST_UIButtonGhangeLevel>().level = i + 1;
            }
        });
        reign.SendMessage("OnClick");
        Assert.Equal("Reign 3", reign.label.GetComponent<UILabel>().text);

        reign.levelButtons[3].SendMessage("OnClick");
        // The first frame after the click shows only the loading screen, the second draws its
        // "Loading..." text, and four more reach the target.
        EngineHost.Frame();
        Assert.Equal("GenericLoadingScreen", Application.loadedLevelName);
        EngineHost.Frame();
        Assert.Contains("Loading...", EngineHost.GuiText);
        EngineHost.RunFrames(4);

        Assert.Equal("R3L4", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("R3L4 start"));
        // The loading screen does not survive into the target scene, and the load records reign 3
        // and level 4 as current.
        Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(LoadingScreen)));
        Assert.Equal(3, GameManager.Instance.CurrentReign);
        Assert.Equal(4, GameManager.Instance.CurrentLevel);
        Assert.Empty(EngineHost.Errors);
        PutBackCurrentLevel();
    }

    [Fact]
    public void LevelFourteenLoadsTheTitanAndLevelZeroTheTownOfTheReignAsked()
    {
        GameWorld.Fresh();
        RegisterLoadingScreen();
        GameManager game = GameManager.Instance;

        // Ordinary levels map to "R{reign}L{level}", e.g. (2, 3) gives "R2L3"; level 14 of reign 3
        // gives its titan scene "Titan3Rocker", and level 0 gives the reign's town.
        Assert.Equal("R2L3", SceneLoadedBy(() => game.LoadLevel(2, 3)));
        Assert.Equal("Titan3Rocker", SceneLoadedBy(() => game.LoadLevel(3, 14)));
        Assert.Equal("Town1", SceneLoadedBy(() => game.LoadLevel(1, 0)));
        // The async overload takes 16 for the titan.
        Assert.Equal("Titan3Rocker", SceneLoadedBy(() => game.LoadLevelAsync(3, 16)));
        Assert.Equal("Town1", SceneLoadedBy(() => game.LoadLevelAsync(1, 0)));
        // LoadTitan and LoadTown take no arguments and read the reign from actual_reign, which is
        // set just before each call.
        Assert.Equal("Titan1Gaga", SceneLoadedBy(() => { game.actual_reign = 1; game.LoadTitan(); }));
        Assert.Equal("Town3", SceneLoadedBy(() => { game.actual_reign = 3; game.LoadTown(); }));
        PutBackCurrentLevel();
    }

    [Fact]
    public void NextLevelGoesOnInTheReignAndWrapsAfterLevel13OfTheFirstTwoReigns()
    {
        GameWorld.Fresh();
        RegisterLoadingScreen();
        GameManager game = GameManager.Instance;
        // Each case sets actual_reign and actual_level before NextLevel, so it does not depend on
        // where the previous load left the game. E.g. (1, 5) gives "R1L6", (1, 13) moves on to
        // "R2L1", (2, 13) goes back to "R1L1", and (3, 13) gives "GRUNT".
        Func<int, int, string> next = (reign, level) =>
            SceneLoadedBy(() => { game.actual_reign = reign; game.actual_level = level; game.NextLevel(); });

        Assert.Equal("R1L6", next(1, 5));
        Assert.Equal("R2L1", next(1, 13));
        Assert.Equal("R1L1", next(2, 13));
        Assert.Equal("GRUNT", next(3, 13));
    }

    [Fact]
    public void TheTestChangeStateButtonSwapsTheBackgroundAndTheStates()
    {
        GameWorld.Fresh();
        NGUITEST_UIButtonChangeState button = null;
        EngineHost.Construct(() =>
        {
            button = new GameObject("ToStore").AddComponent<NGUITEST_UIButtonChangeState>();
            button.ToBG = "store-background";
            button.background = new GameObject("Background");
            button.background.AddComponent<UISprite>();
            button.stateFrom = new GameObject("Map");
            button.stateTo = new GameObject("Store");
            // stateTo starts inactive, so the assertion after the click shows that the click
            // activated it.
            button.stateTo.SetActive(false);
        });

        button.SendMessage("OnClick");

        Assert.Equal("store-background", button.background.GetComponent<UISprite>().spriteName);
        Assert.False(button.stateFrom.activeSelf);
        Assert.True(button.stateTo.activeSelf);
    }

    [Fact]
    public void TheTestLayoutPlacesItsItemsUpToTheFirstEmptyEntry()
    {
        GameWorld.Fresh();
        GameObject first = new GameObject("First"), second = new GameObject("Second"), later = new GameObject("Later");
        EngineHost.Construct(() =>
        {
            NGUITEST_UILayout layout = new GameObject("Layout").AddComponent<NGUITEST_UILayout>();
            layout.items[0] = new NGUITEST_UILayout.ItemLayout { target = first, position = new Vector3(1, 2, 0), scale = Vector3.one * 2 };
            layout.items[1] = new NGUITEST_UILayout.ItemLayout { target = second, position = new Vector3(-1, 0, 0), scale = Vector3.one };
            // items[2] stays empty, so the entry at index 3 is never reached; "Later" keeps its
            // default position of zero and scale of one.
            layout.items[3] = new NGUITEST_UILayout.ItemLayout { target = later, position = new Vector3(5, 5, 5), scale = Vector3.one * 3 };
        });

        // One frame lets the layout apply its entries.
        EngineHost.Frame();

        Assert.Equal(new Vector3(1, 2, 0), first.transform.position);
        Assert.Equal(Vector3.one * 2, first.transform.localScale);
        Assert.Equal(new Vector3(-1, 0, 0), second.transform.position);
        Assert.Equal(Vector3.zero, later.transform.position);
        Assert.Equal(Vector3.one, later.transform.localScale);
    }
}
