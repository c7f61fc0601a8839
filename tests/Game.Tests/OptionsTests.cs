/*
 * Tests, run through EngineHost's simulated frames and input, that the options window opened with
 * Y from the reign selection window toggles music and sound effects, lights the selected row,
 * cycles the language, applies resolution and fullscreen, and binds the jump and attack keys.
 * Tests that write the save run inside SaveTests.KeepingTheSave and read it back through
 * SaveTests.Saved() to prove each change was stored. ToReignWindow and BindJAndK are internal so
 * that PauseTests can reuse them. The shared "Game" collection keeps xUnit from running these
 * tests in parallel with the other tests in that collection.
 */
using UnityEngine;
using Xunit;

[Collection("Game")]
public class OptionsTests
{
    [Fact]
    public void OptionsFromTheReignWindowTurnOffTheSoundsAndChangeTheLanguageAndSaveThem()
    {
        GameWorld.Fresh();
        SaveTests.KeepingTheSave(() =>
        {
            MainMenuManager menu = ToReignWindow();
            EngineHost.TapButton("Y");
            EngineHost.RunSeconds(0.5f);
            // The casts assume the reign panel is a SelectReignWindow whose Options is an
            // OptionsWindow; if either cast fails it throws and the test fails.
            OptionsWindow options = (OptionsWindow)((SelectReignWindow)menu.SelectReignPanel).Options;
            Assert.True(options.IsActive);

            // Music is the row selected first: the stick toggles it.
            EngineHost.SetAxis("Horizontal", 1f);
            EngineHost.Frame();
            EngineHost.SetAxis("Horizontal", 0f);
            // Music off is checked at each place it reaches: the game flag, MasterAudio's master
            // playlist volume, every PlaylistController (Assert.All also passes when none exist)
            // and the label.
            Assert.False(GameManager.Instance.MusicOn);
            Assert.Equal(0f, MasterAudio.Instance.masterPlaylistVolume);
            Assert.All(Object.FindObjectsOfType<PlaylistController>(), p => Assert.Equal(0f, p.PlaylistVolume));
            Assert.Equal("OFF", options.MusicLabel.text);

            // The stick pushed down and right moves to the FX row without toggling it; right alone toggles it.
            EngineHost.RunSeconds(0.5f);
            EngineHost.SetAxis("Vertical", -1f);
            EngineHost.SetAxis("Horizontal", 1f);
            EngineHost.Frame();
            Assert.Same(options.FxButton, UICamera.selectedObject);
            Assert.True(options.FxSelected.activeSelf);
            Assert.False(options.MusicSelected.activeSelf);
            Assert.True(GameManager.Instance.FxOn);
            // Both axes rest for one frame before the lone right push, so that push is read apart
            // from the diagonal one that only moved the row.
            EngineHost.SetAxis("Vertical", 0f);
            EngineHost.SetAxis("Horizontal", 0f);
            EngineHost.Frame();
            EngineHost.SetAxis("Horizontal", 1f);
            EngineHost.Frame();
            EngineHost.SetAxis("Horizontal", 0f);
            Assert.False(GameManager.Instance.FxOn);
            Assert.Equal(0f, NGUITools.soundVolume);
            // A sound played after the change comes back at volume 0, so the FX setting reaches
            // new sounds as well as NGUI's volume.
            Assert.Equal(0f, GameManager.Instance.AudioManager.PlayFX(menu.GetFxEmitteR(), "Notification").volume);

            // A row selected another way (a pointer press; the language row is hidden, only the game could select
            // it) is lit, and the row left is not.
            EngineHost.RunSeconds(0.5f);
            UICamera.selectedObject = options.FullScreenButton;
            EngineHost.Frame();
            Assert.True(options.FullScreenSelected.activeSelf);
            Assert.False(options.FxSelected.activeSelf);
            // Passing through the hidden language row and then leaving it must leave LangSelected
            // off.
            UICamera.selectedObject = options.Languajebutton;
            EngineHost.Frame();
            UICamera.selectedObject = options.ResolutionButton;
            EngineHost.Frame();
            Assert.True(options.ResolutionSelected.activeSelf);
            Assert.False(options.LangSelected.activeSelf);

            // The language row is hidden while the window is open; its calls cycle the languages.
            options.PrevLanguaje();
            Assert.Equal(Languajes.Italian, GameManager.Instance.CurrentLanguaje);
            Assert.Equal("Italian", Localization.language);
            Assert.Equal("ITALIANO", options.LanguajeLabel.text);
            Assert.Equal("NO", options.MusicLabel.text);
            Assert.Equal(Languajes.Italian, (Languajes)SaveTests.Saved().CurrentLanguaje);
            options.NextLanguaje();
            Assert.Equal("English", Localization.language);
            Assert.Equal("ENGLISH", options.LanguajeLabel.text);

            // After the round trip, the final save keeps both toggles off and the language back on
            // English.
            SaveStruct saved = SaveTests.Saved();
            Assert.False(saved.MusicOn);
            Assert.False(saved.FxOn);
            Assert.Equal(Languajes.English, (Languajes)saved.CurrentLanguaje);
            Assert.Empty(EngineHost.Errors);

            // The next start loads the save: the menu music stays off once its playlists are switched on.
            GameWorld.Fresh();
            PlayerProgression.LoadData();
            TestScenes.Boot();
            Assert.Equal(0f, MasterAudio.Instance.masterPlaylistVolume);
            Assert.All(Object.FindObjectsOfType<PlaylistController>(), p => Assert.Equal(0f, p.PlaylistVolume));
        });
    }

    [Fact]
    public void ResolutionAndFullScreenApplyThroughTheScreenOnY()
    {
        GameWorld.Fresh();
        MainMenuManager menu = ToReignWindow();
        EngineHost.TapButton("Y");
        EngineHost.RunSeconds(0.5f);
        OptionsWindow options = (OptionsWindow)((SelectReignWindow)menu.SelectReignPanel).Options;
        // The label starts at 1280 X 720, the windowed size that the last line of this test
        // restores.
        Assert.Equal("1280 X 720", options.ResolutionLabel.text);

        // One click each moves the resolution to 1920 X 1080 and fullscreen to ON, but Screen
        // stays 1280 wide: the choices change only the labels until Y is pressed.
        options.ResolutionButton.SendMessage("OnClick");
        options.FullScreenButton.SendMessage("OnClick");
        Assert.Equal("1920 X 1080", options.ResolutionLabel.text);
        Assert.Equal("ON", options.FullScreenLabel.text);
        Assert.Equal(1280, Screen.width);

        EngineHost.TapButton("Y");
        Assert.Equal(1920, Screen.width);
        Assert.Equal(1080, Screen.height);
        Assert.True(Screen.fullScreen);

        // A window size that no listed resolution matches is kept when none is chosen: Y applies the fullscreen.
        GameWorld.Fresh();
        Screen.SetResolution(800, 600, false);
        menu = ToReignWindow();
        EngineHost.TapButton("Y");
        EngineHost.RunSeconds(0.5f);
        ((OptionsWindow)((SelectReignWindow)menu.SelectReignPanel).Options).FullScreenButton.SendMessage("OnClick");
        EngineHost.TapButton("Y");
        Assert.Equal(800, Screen.width);
        Assert.True(Screen.fullScreen);
        Assert.Empty(EngineHost.Errors);
        // Restores the 1280 x 720 window that this test's first assertion expects on its next run.
        Screen.SetResolution(1280, 720, false);
    }

    [Fact]
    public void AKeyPressBindsJumpAndAttackAndSavesThem()
    {
        GameWorld.Fresh();
        SaveTests.KeepingTheSave(() =>
        {
            KeyboardConfig keys = OpenKeyboardConfig();
            BindJAndK(keys);

            // Both keys land in GameManager, in the row labels, and in the save as the int of
            // their KeyCode.
            Assert.Equal(KeyCode.J, GameManager.Instance.jumpKey);
            Assert.Equal(KeyCode.K, GameManager.Instance.attackKey);
            Assert.Equal("J", keys.jumpLabel.text);
            Assert.Equal("K", keys.attackLabel.text);
            Assert.Equal((int)KeyCode.J, SaveTests.Saved().JumpKey);
            Assert.Equal((int)KeyCode.K, SaveTests.Saved().AttackKey);
        });
    }

    [Fact]
    public void ArrowsEscapeAndTheOtherActionsKeyAreRefused()
    {
        GameWorld.Fresh();
        SaveTests.KeepingTheSave(() =>
        {
            KeyboardConfig keys = OpenKeyboardConfig();
            // The current attack key is kept so it can be offered to the jump row as the other
            // action's key.
            KeyCode attack = GameManager.Instance.attackKey;
            keys.jumpButton.SendMessage("OnClick");
            // Each refused key is pressed and given a frame, and after every one jump must stay on
            // its default, Space.
            foreach (KeyCode refused in new[] { KeyCode.UpArrow, KeyCode.LeftArrow, attack })
            {
                EngineHost.TapKey(refused);
                EngineHost.Frame();
                Assert.Equal(KeyCode.Space, GameManager.Instance.jumpKey);
            }

            // The row waits until it is chosen again; then an accepted key binds it.
            keys.jumpButton.SendMessage("OnClick");
            keys.jumpButton.SendMessage("OnClick");
            EngineHost.TapKey(KeyCode.W);
            EngineHost.Frame();
            Assert.Equal(KeyCode.W, GameManager.Instance.jumpKey);

            // Escape is refused too (and closes the options).
            keys.attackButton.SendMessage("OnClick");
            EngineHost.TapKey(KeyCode.Escape);
            EngineHost.Frame();
            // Attack keeps its key both in memory and in the save.
            Assert.Equal(attack, GameManager.Instance.attackKey);
            Assert.Equal(attack, (KeyCode)SaveTests.Saved().AttackKey);
        });
    }

    // From the start to the reign window, as the player goes.
    internal static MainMenuManager ToReignWindow()
    {
        MainMenuManager menu = TestScenes.Boot();
        TestScenes.ToReignWindow();
        Assert.True(menu.SelectReignPanel.IsActive);
        return menu;
    }

    // Jump bound to J and attack to K: each row clicked, then its key pressed.
    internal static void BindJAndK(KeyboardConfig keys)
    {
        keys.jumpButton.SendMessage("OnClick");
        EngineHost.TapKey(KeyCode.J);
        EngineHost.Frame();
        keys.attackButton.SendMessage("OnClick");
        EngineHost.TapKey(KeyCode.K);
        EngineHost.Frame();
    }

    /// <summary>
    /// Opens the options with Y from the reign window and returns its KeyboardConfig. It first
    /// checks that jump is still on Space, the default the refusal test relies on.
    /// </summary>
    static KeyboardConfig OpenKeyboardConfig()
    {
        MainMenuManager menu = ToReignWindow();
        EngineHost.TapButton("Y");
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(KeyCode.Space, GameManager.Instance.jumpKey);
        return ((SelectReignWindow)menu.SelectReignPanel).Options.GetComponentInChildren<KeyboardConfig>();
    }
}
